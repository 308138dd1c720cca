/*
 * Holds the header data for 1028/1029 readings: a data point count, a timestamp split into Year,
 * Day, Hour and Sec, and two count totals. Each property just stores and returns its field.
 */
namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// A DataHeaderType that pertains to Radon Monitor type 1028/1029
    /// </summary>
    public class RadonMonitor_1028_1029_HeaderType
    {
        /// <summary>
        /// DataPointCount is unsigned 16-bit, so it can state at most 65535 points.
        /// </summary>
        private ushort m_usDataPointCount;
        private ushort m_usYear;
        private ushort m_usDay;
        private ushort m_usHour;
        private ushort m_usSec;
        /// <summary>
        /// The two count fields are uint, holding 0 to 4294967295, which is wider than the ushort
        /// fields around them. Their setters store the value unchanged.
        /// </summary>
        private uint m_usEPACounts1;
        private uint m_usEPACounts2;

        public ushort DataPointCount
        {
            get
            {
                return m_usDataPointCount;
            }
            set
            {
                m_usDataPointCount = value;
            }
        }

        public ushort Year
        {
            get
            {
                return m_usYear;
            }
            set
            {
                m_usYear = value;
            }
        }

        public ushort Day
        {
            get
            {
                return m_usDay;
            }
            set
            {
                m_usDay = value;
            }
        }

        public ushort Hour
        {
            get
            {
                return m_usHour;
            }
            set
            {
                m_usHour = value;
            }
        }

        public ushort Sec
        {
            get
            {
                return m_usSec;
            }
            set
            {
                m_usSec = value;
            }
        }

        public uint EPACounts1
        {
            get
            {
                return m_usEPACounts1;
            }
            set
            {
                m_usEPACounts1 = value;
            }
        }

        public uint EPACounts2
        {
            get
            {
                return m_usEPACounts2;
            }
            set
            {
                m_usEPACounts2 = value;
            }
        }
    }
}
