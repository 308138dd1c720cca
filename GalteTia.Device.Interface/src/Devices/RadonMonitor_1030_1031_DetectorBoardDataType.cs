/*
 * Stores one set of values from a 1030/1031 detector board: six detector counts, a status flags
 * byte and a high voltage monitor value. Each property only stores and returns its field, with no
 * scaling, no range check and no link between properties.
 */
namespace GalteTia.Device.Interface.Devices
{
    public class RadonMonitor_1030_1031_DetectorBoardDataType
    {
        /// <summary>
        /// The six counts are separate ushort fields with no array view, so code that loops over
        /// them must name each property. Each runs from 0 to 65535.
        /// </summary>
        private ushort m_usDetectorCount1;
        private ushort m_usDetectorCount2;
        private ushort m_usDetectorCount3;
        private ushort m_usDetectorCount4;
        private ushort m_usDetectorCount5;
        private ushort m_usDetectorCount6;
        /// <summary>
        /// StatusFlags is kept as a raw byte, and this class gives no meaning to its bits.
        /// </summary>
        private byte m_bStatusFlags;
        /// <summary>
        /// HighVoltageMonitor is stored as the unsigned 16-bit value it is given, with no unit
        /// conversion here.
        /// </summary>
        private ushort m_usHighVoltageMonitor;

        public ushort DetectorCount1
        {
            get
            {
                return m_usDetectorCount1;
            }
            set
            {
                m_usDetectorCount1 = value;
            }
        }

        public ushort DetectorCount2
        {
            get
            {
                return m_usDetectorCount2;
            }
            set
            {
                m_usDetectorCount2 = value;
            }
        }

        public ushort DetectorCount3
        {
            get
            {
                return m_usDetectorCount3;
            }
            set
            {
                m_usDetectorCount3 = value;
            }
        }

        public ushort DetectorCount4
        {
            get
            {
                return m_usDetectorCount4;
            }
            set
            {
                m_usDetectorCount4 = value;
            }
        }

        public ushort DetectorCount5
        {
            get
            {
                return m_usDetectorCount5;
            }
            set
            {
                m_usDetectorCount5 = value;
            }
        }

        public ushort DetectorCount6
        {
            get
            {
                return m_usDetectorCount6;
            }
            set
            {
                m_usDetectorCount6 = value;
            }
        }

        public byte StatusFlags
        {
            get
            {
                return m_bStatusFlags;
            }
            set
            {
                m_bStatusFlags = value;
            }
        }

        public ushort HighVoltageMonitor
        {
            get
            {
                return m_usHighVoltageMonitor;
            }
            set
            {
                m_usHighVoltageMonitor = value;
            }
        }
    }
}
