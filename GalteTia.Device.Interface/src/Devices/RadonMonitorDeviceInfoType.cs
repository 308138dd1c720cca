/*
 * Holds one in-memory record of a radon monitor. It covers identity, calibration, lock and contact
 * details, measurement settings, sensor readings, status bytes and clock, plus hardware and
 * firmware details for a controller board and two detector boards through the nested cBoardInfo
 * class. Almost every property only stores and returns its backing field. Two kinds of property
 * are coupled. Units, Delay, Interval and Duration each pair a three-element array with three
 * scalars. Time and Date each pair a three-element array with per-field scalars whose setters also
 * write the array. Init assigns defaults to the board, system and lock sections and leaves
 * everything else as it was.
 */
using System;

namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// Every string field stays null until Init or a setter assigns it. Numeric fields start at
    /// zero. Arrays start at their fixed lengths with all elements zero.
    /// </summary>
    public class RadonMonitorDeviceInfoType
    {
        /// <summary>
        /// Each Device PCBA (Board) in the Device has a PCBA Info Structure.
        /// </summary>
        public cBoardInfo ControllerPCBA = new cBoardInfo();
        /// <summary>
        /// Both detector boards are created along with the object, as ControllerPCBA is. Init only
        /// resets their properties, so if one of these public fields is replaced with null, Init
        /// throws NullReferenceException.
        /// </summary>
        public cBoardInfo Detector1PCBA = new cBoardInfo();
        public cBoardInfo Detector2PCBA = new cBoardInfo();
        
        /// <summary>
        /// Each Device has Device Information.
        /// </summary>
        private string m_strUnitID;
        private string m_strSerialNumber;
        private string m_strCalibrationDate;
        /// <summary>
        /// The array starts with twelve slots. Init writes indexes 0 through 11, so any array
        /// assigned through CalibrationFactors must hold at least 12 elements.
        /// </summary>
        private float[] m_fltCalibrationFactors = new float[12];
        private float m_fltHumiditySlope;
        private float m_fltHumidityF0;
        private float m_fltPreFactor;
        private ushort m_ushVersion;
        private string m_strCompanyName;
        private string m_strAddress1;
        private string m_strAddress2;
        private string m_strCity;
        private string m_strState;
        private string m_strZipcode;
        private string m_strPhone;
        private string m_strLicense;
        private string m_strPinNumber;
        private ushort m_usTimeout;
        private bool m_bLockStatus;
        /// <summary>
        /// Each of the four groups (Units, Delay, Interval, Duration) keeps a three-slot array
        /// beside three scalars. The scalars decide the values, because every get of the array
        /// property refills the array from them.
        /// </summary>
        private int[] m_intUnits = new int[3];
        private int m_intUnitsCurrent;
        private int m_intUnits1;
        private int m_intUnits2;
        private int[] m_intDelay = new int[3];
        private int m_intDelayCurrent;
        private int m_intDelay1;
        private int m_intDelay2;
        private int[] m_intInterval = new int[3];
        private int m_intIntervalCurrent;
        private int m_intInterval1;
        private int m_intInterval2;
        private int[] m_intDuration = new int[3];
        private int m_intDurationCurrent;
        private int m_intDuration1;
        private int m_intDuration2;
        private float m_fltTemperature;
        private float m_fltPressure;
        private float m_fltHumidity;
        private float m_fltBatteryVoltage;
        private ushort m_usTPSupplyVoltage;
        private ushort m_usExternalSupplyVoltage;
        /// <summary>
        /// The lengths 4 and 5 apply only to the initial arrays. The SystemErrorBytes and
        /// SystemStatus setters store the caller's array, whatever its length.
        /// </summary>
        private byte[] m_bytSystemErrorBytes = new byte[4];
        private byte[] m_bytSystemStatus = new byte[5];
        private byte m_bytTestCompletionStatus;
        /// <summary>
        /// Index 0, 1 and 2 of Time hold hour, minute and second, and those of Date hold month, day
        /// and year, because that is where the Hour/Min/Sec and Month/Day/Year setters write.
        /// </summary>
        private ushort[] m_usTime = new ushort[3];
        private ushort m_usHour;
        private ushort m_usMin;
        private ushort m_usSec;
        private ushort[] m_usDate = new ushort[3];
        private ushort m_usMonth;
        private ushort m_usDay;
        private ushort m_usYear;

        #region Properties
        public string UnitID
        {
            get
            {
                return m_strUnitID;
            }
            set
            {
                m_strUnitID = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                return m_strSerialNumber;
            }
            set
            {
                m_strSerialNumber = value;
            }
        }
        public string CalibrationDate
        {
            get
            {
                return m_strCalibrationDate;
            }
            set
            {
                m_strCalibrationDate = value;
            }
        }

        public float[] CalibrationFactors
        {
            get
            {
                return m_fltCalibrationFactors;
            }
            set
            {
                // The setter keeps the caller's reference, so later changes to that array show up
                // here and the reverse. It makes no copy and checks no length.
                m_fltCalibrationFactors = value;
            }
        }

        public float HumiditySlope
        {
            get
            {
                return m_fltHumiditySlope;
            }
            set
            {
                m_fltHumiditySlope = value;
            }
        }

        public float HumidityF0
        {
            get
            {
                return m_fltHumidityF0;
            }
            set
            {
                m_fltHumidityF0 = value;
            }
        }

        public float PreFactor
        {
            get
            {
                return m_fltPreFactor;
            }
            set
            {
                m_fltPreFactor = value;
            }
        }

        public ushort Version
        {
            get
            {
                return m_ushVersion;
            }
            set
            {
                m_ushVersion = value;
            }
        }

        public string CompanyName
        {
            get
            {
                return m_strCompanyName;
            }
            set
            {
                m_strCompanyName = value;
            }
        }

        public string Address1
        {
            get
            {
                return m_strAddress1;
            }
            set
            {
                m_strAddress1 = value;
            }
        }

        public string Address2
        {
            get
            {
                return m_strAddress2;
            }
            set
            {
                m_strAddress2 = value;
            }
        }

        public string City
        {
            get
            {
                return m_strCity;
            }
            set
            {
                m_strCity = value;
            }
        }

        public string State
        {
            get
            {
                return m_strState;
            }
            set
            {
                m_strState = value;
            }
        }

        public string Zipcode
        {
            get
            {
                return m_strZipcode;
            }
            set
            {
                m_strZipcode = value;
            }
        }

        public string Phone
        {
            get
            {
                return m_strPhone;
            }
            set
            {
                m_strPhone = value;
            }
        }

        public string License
        {
            get
            {
                return m_strLicense;
            }
            set
            {
                m_strLicense = value;
            }
        }

        public string PinNumber
        {
            get
            {
                return m_strPinNumber;
            }
            set
            {
                m_strPinNumber = value;
            }
        }

        public ushort Timeout
        {
            get
            {
                return m_usTimeout;
            }
            set
            {
                m_usTimeout = value;
            }
        }

        public bool LockStatus
        {
            get
            {
                return m_bLockStatus;
            }
            set
            {
                m_bLockStatus = value;
            }
        }

        /// <summary>
        /// The getter overwrites the array from UnitsCurrent, Units1 and Units2 and returns the
        /// same array instance each time. The setter writes the scalars as well.
        /// </summary>
        public int[] Units
        {
            get
            {
                m_intUnits[0] = m_intUnitsCurrent;
                m_intUnits[1] = m_intUnits1;
                m_intUnits[2] = m_intUnits2;
                // A caller holding an earlier result sees it change whenever a later get runs. For
                // example, after UnitsCurrent = 5 and another get of Units, the old reference
                // reads 5 at index 0.
                return m_intUnits;
            }
            set
            {
                // The value must have at least three elements. A null value throws
                // NullReferenceException, and a shorter one throws IndexOutOfRangeException.
                m_intUnitsCurrent = m_intUnits[0] = value[0];
                m_intUnits1 = m_intUnits[1] = value[1];
                m_intUnits2 = m_intUnits[2] = value[2];
            }
        }

        public int UnitsCurrent
        {
            get
            {
                return m_intUnitsCurrent;
            }
            set
            {
                // Setting a scalar leaves m_intUnits out of date only until the next get of Units,
                // which copies the scalar back in.
                m_intUnitsCurrent = value;
            }
        }

        public int Units1
        {
            get
            {
                return m_intUnits1;
            }
            set
            {
                m_intUnits1 = value;
            }
        }

        public int Units2
        {
            get
            {
                return m_intUnits2;
            }
            set
            {
                m_intUnits2 = value;
            }
        }

        /// <summary>
        /// Works the same way as Units. The getter refreshes the one shared array from
        /// DelayCurrent, Delay1 and Delay2. The setter needs at least three elements and ignores
        /// any past index 2.
        /// </summary>
        public int[] Delay
        {
            get
            {
                m_intDelay[0] = m_intDelayCurrent;
                m_intDelay[1] = m_intDelay1;
                m_intDelay[2] = m_intDelay2;
                return m_intDelay;
            }
            set
            {
                m_intDelayCurrent = m_intDelay[0] = value[0];
                m_intDelay1 = m_intDelay[1] = value[1];
                m_intDelay2 = m_intDelay[2] = value[2];
            }
        }

        public int DelayCurrent
        {
            get
            {
                return m_intDelayCurrent;
            }
            set
            {
                m_intDelayCurrent = value;
            }
        }

        public int Delay1
        {
            get
            {
                return m_intDelay1;
            }
            set
            {
                m_intDelay1 = value;
            }
        }

        public int Delay2
        {
            get
            {
                return m_intDelay2;
            }
            set
            {
                m_intDelay2 = value;
            }
        }

        /// <summary>
        /// Works the same way as Units. The array is rebuilt from IntervalCurrent, Interval1 and
        /// Interval2 on each get, and the setter reads only indexes 0 to 2.
        /// </summary>
        public int[] Interval
        {
            get
            {
                m_intInterval[0] = m_intIntervalCurrent;
                m_intInterval[1] = m_intInterval1;
                m_intInterval[2] = m_intInterval2;
                return m_intInterval;
            }
            set
            {
                m_intIntervalCurrent = m_intInterval[0] = value[0];
                m_intInterval1 = m_intInterval[1] = value[1];
                m_intInterval2 = m_intInterval[2] = value[2];
            }
        }

        public int IntervalCurrent
        {
            get
            {
                return m_intIntervalCurrent;
            }
            set
            {
                m_intIntervalCurrent = value;
            }
        }

        public int Interval1
        {
            get
            {
                return m_intInterval1;
            }
            set
            {
                m_intInterval1 = value;
            }
        }

        public int Interval2
        {
            get
            {
                return m_intInterval2;
            }
            set
            {
                m_intInterval2 = value;
            }
        }

        /// <summary>
        /// Works the same way as Units. The array is rebuilt from DurationCurrent, Duration1 and
        /// Duration2 on each get, and the setter reads only indexes 0 to 2.
        /// </summary>
        public int[] Duration
        {
            get
            {
                m_intDuration[0] = m_intDurationCurrent;
                m_intDuration[1] = m_intDuration1;
                m_intDuration[2] = m_intDuration2;
                return m_intDuration;
            }
            set
            {
                m_intDurationCurrent = m_intDuration[0] = value[0];
                m_intDuration1 = m_intDuration[1] = value[1];
                m_intDuration2 = m_intDuration[2] = value[2];
            }
        }

        public int DurationCurrent
        {
            get
            {
                return m_intDurationCurrent;
            }
            set
            {
                m_intDurationCurrent = value;
            }
        }

        public int Duration1
        {
            get
            {
                return m_intDuration1;
            }
            set
            {
                m_intDuration1 = value;
            }
        }

        public int Duration2
        {
            get
            {
                return m_intDuration2;
            }
            set
            {
                m_intDuration2 = value;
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

        public float BatteryVoltage
        {
            get
            {
                return m_fltBatteryVoltage;
            }
            set
            {
                m_fltBatteryVoltage = value;
            }
        }

        public ushort TPSupplyVoltage
        {
            get
            {
                return m_usTPSupplyVoltage;
            }
            set
            {
                m_usTPSupplyVoltage = value;
            }
        }

        public ushort ExternalSupplyVoltage
        {
            get
            {
                return m_usExternalSupplyVoltage;
            }
            set
            {
                m_usExternalSupplyVoltage = value;
            }
        }

        public byte[] SystemErrorBytes
        {
            get
            {
                // The getter returns the stored array itself, so writing an element through it
                // changes the stored bytes directly.
                return m_bytSystemErrorBytes;
            }

            set
            {
                // The setter swaps in the caller's reference. A null is accepted here, and any
                // later indexing through SystemErrorBytes then throws.
                m_bytSystemErrorBytes = value;
            }
        }

        public byte[] SystemStatus
        {
            get
            {
                return m_bytSystemStatus;
            }
            set
            {
                m_bytSystemStatus = value;
            }
        }

        public byte TestCompletionStatus
        {
            get
            {
                return m_bytTestCompletionStatus;
            }
            set
            {
                m_bytTestCompletionStatus = value;
            }
        }

        public ushort[] Time
        {
            get
            {
                // The getter returns the backing array itself, which is why Hour, Min and Sec can
                // write into it through Time[i].
                return m_usTime;
            }
            set
            {
                // The setter copies the first three elements into the existing array and does not
                // keep the caller's array. A null value throws ArgumentNullException, and fewer
                // than three elements throw ArgumentException. The Hour, Min and Sec fields are
                // not updated, so after Time = {10, 20, 30} the Hour getter still returns its
                // earlier value.
                Array.Copy(value, m_usTime, 3);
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
                // This keeps Time[0] in step with Hour. The write reaches m_usTime because the
                // Time getter returns that array.
                Time[0] = value;
            }
        }

        public ushort Min
        {
            get
            {
                return m_usMin;
            }
            set
            {
                m_usMin = value;
                Time[1] = value;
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
                Time[2] = value;
            }
        }

        public ushort[] Date
        {
            get
            {
                return m_usDate;
            }
            set
            {
                // The setter copies three elements into the existing array, with the same null and
                // length rules as Time. Month, Day and Year keep their own fields and are not
                // changed by it.
                Array.Copy(value, m_usDate, 3);
            }
        }

        public ushort Month
        {
            get
            {
                return m_usMonth;
            }
            set
            {
                m_usMonth = value;
                // This keeps Date[0] in step with Month. Day and Year do the same for indexes 1
                // and 2.
                Date[0] = value;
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
                Date[1] = value;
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
                Date[2] = value;
            }
        }
        #endregion

        /// <summary>
        /// Initialize the whole class to its default values
        /// </summary>
        public void Init()
        {
            // Controller PCBA Information
            this.ControllerPCBA.HardwareRevision = "";
            // All three boards get the same reset: an empty HardwareRevision and both firmware
            // versions at zero.
            this.ControllerPCBA.FirmwareAppVersion = 0;
            this.ControllerPCBA.FirmwareBBVersion = 0;
            // Detector 1 PCBA Information
            this.Detector1PCBA.HardwareRevision = "";
            this.Detector1PCBA.FirmwareAppVersion = 0;
            this.Detector1PCBA.FirmwareBBVersion = 0;
            // Detector 2 PCBA Information
            this.Detector2PCBA.HardwareRevision = "";
            this.Detector2PCBA.FirmwareAppVersion = 0;
            this.Detector2PCBA.FirmwareBBVersion = 0;

            // System Information
            this.UnitID = "";
            // Init does not touch the Units, Delay, Interval and Duration values, Timeout, the
            // sensor readings, the supply voltages, the status bytes or Time and Date. They keep
            // whatever they held.
            this.SerialNumber = "0123456789";
            this.CalibrationDate = "07/31/2010";
            // The loop covers exactly 12 indexes, so a shorter array assigned to
            // CalibrationFactors throws IndexOutOfRangeException here. Every factor gets the same
            // value, 2.7.
            for (int i = 0; i < 12; i++)
                this.CalibrationFactors[i] = (float)2.7;
            this.HumiditySlope = (float)0.0377;
            this.HumidityF0 = (float)15373.0;
            this.PreFactor = (float)0.0;
            this.Version = 100;

            // Lock Information
            this.LockStatus = false;
            this.CompanyName = "Company Name";
            this.Address1 = "None";
            this.Address2 = "None";
            this.City = "None";
            this.State = "None";
            this.Zipcode = "00000";
            this.Phone = "321-123-4567";
            this.License = "None";
            this.PinNumber = "1111";
        }

        /// <summary>
        /// Each Device Board has information about its PCBA.
        /// </summary>
        public class cBoardInfo
        {
            /// <summary>
            /// HardwareRevision starts null and both firmware versions start at zero until set.
            /// Init sets the revision to an empty string rather than null.
            /// </summary>
            private string m_strHardwareRevision;
            private ushort m_usFirmwareBBVersion;
            private ushort m_usFirmwareAppVersion;

            public string HardwareRevision
            {
                get
                {
                    return m_strHardwareRevision;
                }
                set
                {
                    m_strHardwareRevision = value;
                }
            }

            /// <summary>
            /// Both firmware versions are unsigned 16-bit, so they run from 0 to 65535.
            /// </summary>
            public ushort FirmwareBBVersion
            {
                get
                {
                    return m_usFirmwareBBVersion;
                }
                set
                {
                    m_usFirmwareBBVersion = value;
                }
            }
            public ushort FirmwareAppVersion
            {
                get
                {
                    return m_usFirmwareAppVersion;
                }
                set
                {
                    m_usFirmwareAppVersion = value;
                }
            }
        }
    }
}
