/*
 * Holds the header data for a 1030/1031 test: a test number, the record count, a timestamp split
 * into byte fields, twelve count totals and four index bytes. The properties only store and return
 * their fields. EPACounts is the only member that hands out a reference to stored data.
 */
namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// Describes the Header data of data received from RadonMonitor type 1030 or 1031.
    /// </summary>
    public class RadonMonitor_1030_1031_HeaderType
    {
        private byte    m_bTestNumber;
        /// <summary>
        /// NumberOfDataRecords is unsigned 16-bit, so one header can count at most 65535 records.
        /// </summary>
        private ushort  m_usNumberOfDataRecords;
        private byte    m_bSec;
        private byte    m_bMin;
        private byte    m_bHour;
        private byte    m_bDayOfMonth;
        private byte    m_bMonth;
        /// <summary>
        /// Every time field is a single byte, so Year holds only 0 to 255 and cannot carry a
        /// four-digit year. Turning it into a calendar year is left to the caller.
        /// </summary>
        private byte    m_bYear;

        /// <summary>
        /// The array starts with twelve slots. The EPACounts setter replaces this reference with
        /// the caller's array without copying it or checking its length, so the length is twelve
        /// only until that setter runs.
        /// </summary>
        private uint[] m_uiEPACounts = new uint[12];

        /// <summary>
        /// The four index bytes are stored as given. Nothing here checks them against a range or
        /// uses them to look anything up.
        /// </summary>
        private byte    m_bUnitsIndex;
        private byte    m_bDelayIndex;
        private byte    m_bIntervalIndex;
        private byte    m_bDurationIndex;

        public byte TestNumber
        {
            get
            {
                return m_bTestNumber;
            }
            set
            {
                m_bTestNumber = value;
            }
        }

        public ushort NumberOfDataRecords
        {
            get
            {
                return m_usNumberOfDataRecords;
            }
            set
            {
                m_usNumberOfDataRecords = value;
            }
        }

        public byte Sec
        {
            get
            {
                return m_bSec;
            }
            set
            {
                m_bSec = value;
            }
        }

        public byte Min
        {
            get
            {
                return m_bMin;
            }
            set
            {
                m_bMin = value;
            }
        }

        public byte Hour
        {
            get
            {
                return m_bHour;
            }
            set
            {
                m_bHour = value;
            }
        }

        public byte DayOfMonth
        {
            get
            {
                return m_bDayOfMonth;
            }
            set
            {
                m_bDayOfMonth = value;
            }
        }

        public byte Month
        {
            get
            {
                return m_bMonth;
            }
            set
            {
                m_bMonth = value;
            }
        }

        public byte Year
        {
            get
            {
                return m_bYear;
            }
            set
            {
                m_bYear = value;
            }
        }

        public uint[] EPACounts
        {
            get
            {
                // The getter returns the stored array itself, so a caller's writes into it change
                // this header.
                return m_uiEPACounts;
            }
            set
            {
                m_uiEPACounts = value;
            }
        }

        public byte UnitsIndex
        {
            get
            {
                return m_bUnitsIndex;
            }
            set
            {
                m_bUnitsIndex = value;
            }
        }

        public byte DelayIndex
        {
            get
            {
                return m_bDelayIndex;
            }
            set
            {
                m_bDelayIndex = value;
            }
        }

        public byte IntervalIndex
        {
            get
            {
                return m_bIntervalIndex;
            }
            set
            {
                m_bIntervalIndex = value;
            }
        }

        public byte DurationIndex
        {
            get
            {
                return m_bDurationIndex;
            }
            set
            {
                m_bDurationIndex = value;
            }
        }
    }
}
