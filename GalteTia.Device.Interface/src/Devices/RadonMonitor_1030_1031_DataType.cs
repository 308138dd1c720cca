/*
 * Stores one 1030/1031 reading record: a test number, a record number, twelve alpha counts,
 * temperature, pressure, humidity and a flags byte. The twelve counts are held twice, in the
 * scalars Alpha1 through Alpha12 and in the twelve-slot m_usAlphaValues array. Each AlphaN setter
 * writes both its scalar and array slot N-1. The AlphaValues setter copies a whole array in and
 * then runs every AlphaN setter. The other properties only store and return their fields.
 */
using System;

namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// A device reading obtained from RadonMonitor type 1030/1031.
    /// </summary>
    public class RadonMonitor_1030_1031_DataType
    {
        private byte    m_bTestNumber;
        private ushort  m_usRecordNumber;
        private ushort  m_usAlpha1;
        private ushort  m_usAlpha2;
        private ushort  m_usAlpha3;
        private ushort  m_usAlpha4;
        private ushort  m_usAlpha5;
        private ushort  m_usAlpha6;
        private ushort  m_usAlpha7;
        private ushort  m_usAlpha8;
        private ushort  m_usAlpha9;
        private ushort  m_usAlpha10;
        private ushort  m_usAlpha11;
        private ushort  m_usAlpha12;
        private ushort  m_usTemperature;
        private ushort  m_usPressure;
        private ushort  m_usHumidity;
        private byte    m_bytFlags;
        /// <summary>
        /// Slot i mirrors Alpha(i+1); for example, Alpha3 lives at index 2. The array is created
        /// once and never replaced, because the AlphaValues setter copies into it.
        /// </summary>
        private ushort[] m_usAlphaValues = new ushort[12];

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

        public ushort RecordNumber
        {
            get
            {
                return m_usRecordNumber;
            }
            set
            {
                m_usRecordNumber = value;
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
                // Writing the array slot here keeps AlphaValues consistent with the single
                // setters. Each of the twelve setters repeats this line with its own index.
                m_usAlphaValues[0] = value;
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
                m_usAlphaValues[1] = value;
            }
        }

        public ushort Alpha3
        {
            get
            {
                return m_usAlpha3;
            }
            set
            {
                m_usAlpha3 = value;
                m_usAlphaValues[2] = value;
            }
        }

        public ushort Alpha4
        {
            get
            {
                return m_usAlpha4;
            }
            set
            {
                m_usAlpha4 = value;
                m_usAlphaValues[3] = value;
            }
        }

        public ushort Alpha5
        {
            get
            {
                return m_usAlpha5;
            }
            set
            {
                m_usAlpha5 = value;
                m_usAlphaValues[4] = value;
            }
        }

        public ushort Alpha6
        {
            get
            {
                return m_usAlpha6;
            }
            set
            {
                m_usAlpha6 = value;
                m_usAlphaValues[5] = value;
            }
        }

        public ushort Alpha7
        {
            get
            {
                return m_usAlpha7;
            }
            set
            {
                m_usAlpha7 = value;
                m_usAlphaValues[6] = value;
            }
        }

        public ushort Alpha8
        {
            get
            {
                return m_usAlpha8;
            }
            set
            {
                m_usAlpha8 = value;
                m_usAlphaValues[7] = value;
            }
        }

        public ushort Alpha9
        {
            get
            {
                return m_usAlpha9;
            }
            set
            {
                m_usAlpha9 = value;
                m_usAlphaValues[8] = value;
            }
        }
        public ushort Alpha10
        {
            get
            {
                return m_usAlpha10;
            }
            set
            {
                m_usAlpha10 = value;
                m_usAlphaValues[9] = value;
            }
        }

        public ushort Alpha11
        {
            get
            {
                return m_usAlpha11;
            }
            set
            {
                m_usAlpha11 = value;
                m_usAlphaValues[10] = value;
            }
        }

        public ushort Alpha12
        {
            get
            {
                return m_usAlpha12;
            }
            set
            {
                m_usAlpha12 = value;
                m_usAlphaValues[11] = value;
            }
        }

        /// <summary>
        /// An array of alpha scintillations that testPoint is composed of.
        /// </summary>
        public ushort[] AlphaValues
        {
            get
            {
                // The getter returns the live array. Writing AlphaValues[0] = 7 changes the array
                // but leaves Alpha1 returning its old value. Set values through Alpha1 or through
                // the AlphaValues setter to keep both in step.
                return m_usAlphaValues;
            }
            set
            {
                // Because the copy runs first, a null value throws ArgumentNullException and an
                // array shorter than 12 throws ArgumentException before any scalar changes.
                // Elements past index 11 are ignored, and the caller's array is not kept.
                Array.Copy(value, m_usAlphaValues, 12);
                // Each AlphaN setter writes its array slot again with the same value. The array is
                // therefore unchanged by these calls, and the scalars catch up with it.
                this.Alpha1 = value[0];
                this.Alpha2 = value[1];
                this.Alpha3 = value[2];
                this.Alpha4 = value[3];
                this.Alpha5 = value[4];
                this.Alpha6 = value[5];
                this.Alpha7 = value[6];
                this.Alpha8 = value[7];
                this.Alpha9 = value[8];
                this.Alpha10 = value[9];
                this.Alpha11 = value[10];
                this.Alpha12 = value[11];
            }
        }

        /// <summary>
        /// Temperature, Pressure and Humidity are unsigned 16-bit here, not float as in the
        /// 1028/1029 record. This class applies no scaling to them.
        /// </summary>
        public ushort Temperature
        {
            get
            {
                return m_usTemperature;
            }
            set
            {
                m_usTemperature = value;
            }
        }

        public ushort Pressure
        {
            get
            {
                return m_usPressure;
            }
            set
            {
                m_usPressure = value;
            }
        }
        public ushort Humidity
        {
            get
            {
                return m_usHumidity;
            }
            set
            {
                m_usHumidity = value;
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
