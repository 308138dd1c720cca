/*
 * Stores one reading record: a block number, two alpha counts, temperature, pressure, humidity and
 * a flags byte. Each property only stores and returns its field, with no conversion or range
 * check. rm_1028_1029_ReadingCollection is a List of this type.
 */
using System;

namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// A type of device reading that is obtained with RadonMonitor type 1028/1029.
    /// </summary>
    public class RadonMonitor_1028_1029_DataType
    {
        private ushort m_usBlockNumber;
        /// <summary>
        /// The alpha counts are unsigned 16-bit, from 0 to 65535. A wider result must be cast by
        /// the caller, and it wraps in an unchecked context.
        /// </summary>
        private ushort m_usAlpha1;
        private ushort m_usAlpha2;
        private float m_fltTemperature;
        private float m_fltPressure;
        private float m_fltHumidity;
        /// <summary>
        /// Flags is kept as a raw byte, and this class interprets none of its bits.
        /// </summary>
        private byte m_bytFlags;

        public ushort BlockNumber
        {
            get
            {
                return m_usBlockNumber;
            }
            set
            {
                m_usBlockNumber = value;
            }
        }

        public ushort Alpha1
        {
            get
            {
                return m_usAlpha1;
            }
            set
            {
                m_usAlpha1 = value;
            }
        }

        public ushort Alpha2
        {
            get
            {
                return m_usAlpha2;
            }
            set
            {
                m_usAlpha2 = value;
            }
        }
        public float Temperature
        {
            get
            {
                return m_fltTemperature;
            }
            set
            {
                m_fltTemperature = value;
            }
        }

        public float Pressure
        {
            get
            {
                return m_fltPressure;
            }
            set
            {
                m_fltPressure = value;
            }
        }
        public float Humidity
        {
            get
            {
                return m_fltHumidity;
            }
            set
            {
                m_fltHumidity = value;
            }
        }
        public byte Flags
        {
            get
            {
                return m_bytFlags;
            }
            set
            {
                m_bytFlags = value;
            }
        }
    }
}
