/*
 * Drives a two-board electrometer over a serial or USB port. Each command is either a prebuilt
 * frame or a packet from BuildPacket, sent with SendReceive inside lock(this), and each reply is
 * parsed at fixed byte offsets through the shared ByteConverter. GetDeviceInfo chooses the tick
 * length and sets the firmware-state and checksum flags that later steps rely on, and
 * GetFactoryCalibration supplies the ACf factors that every current and charge formula multiplies
 * by. SendQuickUpdate3 is the polled core: it turns the device's running totals into per-update
 * increments, checks for overflow and current type, computes current and charge, applies
 * background correction, steps the State machine and filters the display current. FirmwareDownload
 * runs an unlock, write, lock and execute sequence on each board, and a few helpers address a
 * separate device at 0xFB through the same port.
 */
using System;
using System.Linq;
using GalteTia.Device.Interface.Common;
using GalteTia.Device.Interface.Communications;
using FTD2XX_NET;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// Driver for the two-board electrometer. The interface board answers at ID 0xFE and the analog
    /// channels board at 0xFD. Most methods lock on this instance and do nothing unless IsConnected
    /// is true, so they return an empty array or NotSuccessful when no port is open.
    /// </summary>
    public sealed class PCElectrometerDevice : DeviceBase
    {
        //Random member variables
        public byte SourceID;
        /// <summary>
        /// Shared scratch overlay for converting between bytes and numbers. Every parser calls
        /// SetToDefault, loads bytes and reads a typed view, and every writer sets a typed view and
        /// copies bytes out. The code treats byte1 as the low byte, so copying byte2 and then byte1
        /// puts a 16-bit value on the wire big-endian. Every method that touches it does so inside
        /// lock(this), because two threads sharing the one overlay would mix each other's bytes.
        /// </summary>
        private ByteConverterType ByteConverter;


        //Device info
        public DeviceInfoType PCInterFaceBoardDeviceInfo; //Address 0xFE - Interface Board (Confusing having an address as a field so here is a reminding comment)
        /// <summary>
        /// GetDeviceInfo fills this holder only when it is passed in, as GetSerialNum and
        /// GetSerialNumByID do on first use. U_TIME and the firmware flags follow whichever board
        /// answered GetDeviceInfo last.
        /// </summary>
        public DeviceInfoType AnalogChannelsBoardDeviceInfo; //Address 0xFD - Analog Channels (Confusing having an address as a field so here is a reminding comment)

        

        //Electrometer Info
        public ElectrometerSettingsType ElectrometerSettings;
        public ElectrometerConstantsType ElectrometerConstants;
        public System.Collections.ArrayList ElectrometerReadings; //Keep looking at the sensor info types to match temp pressure and hv.



        //Sensor Info
        public SensorInfoType SensorInfo; //temperature pressure and hv
        /// <summary>
        /// Used by GetCurrentTemperature when the Manual source is selected.
        /// SetCurrentTemperatureUnitsAll writes the same units here as on the two sensor
        /// temperatures.
        /// </summary>
        public TemperatureType ManualTemperature;
        /// <summary>
        /// Used by GetCurrentPressure in Manual mode. SetCurrentPressureUnitsAll writes the same
        /// units here and to SensorInfo.Pressure.
        /// </summary>
        public PressureType ManualPressure;
        public enum eCurrentTemperatureDevice { Internal=0, External=1, Manual=2 };
        /// <summary>
        /// Starts as Internal, the enum's zero value, until SetCurrentTemperatureDevice changes it.
        /// GetCurrentTemperature switches on it, and the test recorder stores whatever that
        /// returns.
        /// </summary>
        private eCurrentTemperatureDevice CurrentTemperatureDevice;
        public enum eCurrentPressureDevice { Device=0, Manual=1 }; //PC ELECTROMETER DOES NOT IMPLEMENT HARDWARE PRESSURE SENSORS!!!!!!
        /// <summary>
        /// Starts as Device, the zero value, so GetCurrentPressure reads SensorInfo.Pressure until
        /// Manual is chosen.
        /// </summary>
        private eCurrentPressureDevice CurrentPressureDevice;

        //Calibration info
        public CalibrationSettingsType FactoryCalibration;
        /// <summary>
        /// Filled by GetLaboratoryCalibration. Its calibration factors are not copied into ACf,
        /// unlike the factory factors, so they play no part in the computed current or charge.
        /// </summary>
        public LabCalibrationSettingsType LaboratoryCalibration;

        //Class for warmup time
        public bool everSeenTimedMeasure;

        //Update Info
        public bool newUpdate; //ME : Thread to update or monitor
        /// <summary>
        /// The session state machine uses 0 = warm-up, 1 = pause (background collection), 2 =
        /// open/idle, 3 = measuring and 4 = block (waiting for high voltage to settle).
        /// SendQuickUpdate3 both reads and changes it.
        /// </summary>
        public int State; //= MEASURING(3), PAUSE(1), BACKGROUND(4), WARM-UP(0) and OPEN(2).
        public double input1Charge; //Absolute Charge chan 0
        public double input1Current; //Absolute Current chan 0
        public double input2Charge; //Absolute Charge chan 1
        public double input2Current; //Absolute Current chan 1
        /// <summary>
        /// SendQuickUpdate3 sets these only while State is 3. Each stays true until StartMeasuring
        /// or StartMeasuring2 clears it, so it reports any overflow seen since the last start
        /// rather than in the latest update.
        /// </summary>
        public bool Overflowflag0; //used for overclock detection
        public bool Overflowflag1; //used for overclock detection
        /// <summary>
        /// SendQuickUpdate3 tests for 0, 1 and 2 in turn. Any other value leaves DispCurrent as it
        /// was, so the display holds its last value.
        /// </summary>
        public byte FilterMethod; //0 = none, 1 = exponential, 2 = transcendental
        /// <summary>
        /// Written at the end of each processed update. The test recorder stores it before it is
        /// refreshed, so each tMD row carries the session time of the update before it.
        /// </summary>
        public double LastSessTimeSecs; //should have session time here or device has session time.
        /// <summary>
        /// In block state 4 it is compared with the newest high-voltage reading at each 2 s check
        /// and then replaced by that reading.
        /// </summary>
        public double HV_previous; //updated in block 4 to check to see if HV is stable
        /// <summary>
        /// Session-relative seconds at which the next high-voltage check falls due. State 4
        /// compares rem_time[1] with it and adds 2 after each check.
        /// </summary>
        public double HV_time; //time between HV checks. Updated in block 4 to check to see if HV is stable

        /// <summary>
        /// Length of one update tick in seconds. GetDeviceInfo picks 0.08 ms or 0.1 ms from the
        /// application version, and every current and charge formula divides by it.
        /// </summary>
        private double U_TIME_80 = .08e-3;
        private double U_TIME_100 = .1e-3;
        /// <summary>
        /// When true, SendQuickUpdate3 writes one row of tMD per processed update until
        /// updateNumber reaches testDataSize.
        /// </summary>
        public bool inTestMode = false; //used for debugging purposes
        /// <summary>
        /// Index of the next tMD row. It only grows, so recording stops after testDataSize rows
        /// unless a caller sets it back to 0.
        /// </summary>
        public int updateNumber = 0; //used for debugging purposes
        //Used to print stop start commands status
        public RichTextBox rtbTextBox;

        /// <summary>
        /// FirmwareDownload sets it true before the two board uploads and false after them,
        /// whatever their result.
        /// </summary>
        public bool doingFirmwareDownload;

        /// <summary>
        /// GetDeviceInfo sets these five flags from one status bit each: calibration bit 0, ADCL
        /// bit 1, K/L values bit 2, bucket DAC bit 3 and pulse height bit 4.
        /// </summary>
        public bool boolCalibration_CRC_Good; //Should toggle High for bad check (Popup user it happend)
        public bool boolADCL_CRC_Good; //Should toggle High for bad check (Popup user it happend)
        public bool boolK_L_Values_CRC_Good; //Should toggle High for bad check (Popup user it happend)
        public bool boolBucketDAC_CRC_Good; //Should toggle High for bad check (Popup user it happend)
        public bool boolPulseHeight_CRC_Good; //Should toggle HIGH for bad check (Popup user it happend)

        /// <summary>
        /// After each 38-byte GetDeviceInfo reply, exactly one of fwAppRunning and fwBootRunning is
        /// true. UploadMushFile reads fwAppRunning to decide whether to send the bootloader execute
        /// command first.
        /// </summary>
        public bool fwAppRunning; //Need to know so Software can run calls properly. if fwApp HIGH fwboot should toggle LOW
        public bool fwBootRunning; //Same as above but freip logic


        /// <summary>
        /// Device timer value of the last reply SendQuickUpdate3 processed. A reply is processed
        /// only when its timer differs from this by more than 0.0001 s, so polling faster than the
        /// device period returns without touching any state. For example, with 12.5 stored, a reply
        /// of 12.50005 is skipped and a reply of 13.0 is processed.
        /// </summary>
        public decimal updateTime;

        /// <summary>
        /// The device reports running totals. These cur/prev pairs let each quick update work with
        /// the increment since the previous update. StartMeasuring and StartMeasuring2 zero the
        /// prev values so the first increment is counted from zero.
        /// </summary>
        private long currTm0;
        private long prevTm0;
        /// <summary>
        /// The update counts are uint. If a device total drops below the stored previous value, as
        /// when the device restarts its counters without a call to StartMeasuring, currMs0 −
        /// prevMs0 wraps to a value near 2^32 in the default unchecked context.
        /// </summary>
        private uint currMs0;
        private uint prevMs0;
        private int currTb0;
        private int prevTb0;
        private uint currBs0;
        private uint prevBs0;

        private long currTm1;
        private long prevTm1;
        private uint currMs1;
        private uint prevMs1;
        private int currTb1;
        private int prevTb1;
        private uint currBs1;
        private uint prevBs1;

        /// <summary>
        /// The pulse counters use the same cur/prev scheme. currPc0 is a single pulse count shared
        /// by both channels, while the pulse sizes are kept per channel.
        /// </summary>
        private uint currPc0;
        private uint prevPc0;
        private long currPs0;
        private long prevPs0;
        private long currPs1;
        private long prevPs1;
        /// <summary>
        /// Timed-measurement totals. Once everSeenTimedMeasure is set, their increments replace the
        /// free-running totals in the charge calculation.
        /// </summary>
        private int currTimeM0;
        private int prevTimeM0;
        private int currTimeM1;
        private int prevTimeM1;

        private bool WrongModeFlag; //used to notifiec user that they have chosen the wrong mode
        /// <summary>
        /// When true and State is neither 1 nor 4, SendQuickUpdate3 runs the beam on/off logic
        /// using AA_Threshold and AA_TimeInterval. It starts false.
        /// </summary>
        private bool AutoStartStop; //used to force automatic start/stop detection
        /// <summary>
        /// Indices 0 and 1 hold the per-channel background in raw counts per second. During pause,
        /// indices 2 and 3 first collect raw sums and then hold the background converted by ACf and
        /// ECONST.
        /// </summary>
        public double[] RawBackground = new double[4];
        /// <summary>
        /// Background-corrected current per channel from the latest processed update, or 0 when
        /// that period had no updates. The display filter and the auto start/stop logic both read
        /// it.
        /// </summary>
        public double[] RealCurrent = new double[2];
        /// <summary>
        /// Filtered copy of RealCurrent for display. It is set to 0 when a pause finishes, so the
        /// filter restarts from zero.
        /// </summary>
        public double[] DispCurrent = new double[2];
        /// <summary>
        /// rem_time[0] is a duration in seconds that this class reads but never writes. rem_time[1]
        /// is rewritten during pause and counted up in block state 4. tot_time sums each channel's
        /// update counts during pause.
        /// </summary>
        public double[] rem_time = new double[2];
        public double[] tot_time = new double[2];
        /// <summary>
        /// Accumulated charge per channel. It grows only in state 3 and is cleared when auto start
        /// moves from state 2 to 3, or when block state ends with the voltage on target.
        /// StartMeasuring does not clear it.
        /// </summary>
        public double[] RealCharge = new double[2];


        /// <summary>
        /// Per-channel tallies of periods that look continuous or pulsed. A channel's tallies are
        /// reset when its increment falls to 2700 counts or less.
        /// </summary>
        private int contcount0; //used for automatic current type determination
        private int pulsecount0; //used for automatic current type determination
        private int contcount1; //used for automatic current type determination
        private int pulsecount1; //used for automatic current type determination
        /// <summary>
        /// Selects the current and charge formulas. It starts false, so the pulsed formulas apply
        /// until automatic detection sets it.
        /// </summary>
        private bool ContinuousCurrent; //flag for Automatic current setting
        /// <summary>
        /// When true, SendQuickUpdate3 sets ContinuousCurrent on each update from that update's
        /// tallies. It starts false.
        /// </summary>
        private bool AutomaticCurrentType; //allow for automatic determination of Continuous vs. Pulsed.
        /// <summary>
        /// While true, SendQuickUpdate3 skips the current calculation and the warm-up exit. It
        /// starts false.
        /// </summary>
        private bool FirstUpdate; //used to set things at the beginning of session
        /// <summary>
        /// Device timer in seconds from the last processed reply. It times the warm-up and the auto
        /// start/stop hold-off.
        /// </summary>
        private double SessTimeSecs;
        /// <summary>
        /// Counts processed updates in a byte, so it wraps from 255 to 0 in the default unchecked
        /// context.
        /// </summary>
        private byte Updates;
        /// <summary>
        /// Per-channel K and L values. ReadKandL fills them, and SetKLValues copies them in once
        /// the device answers.
        /// </summary>
        public int[] K = new int[2];
        public int[] L = new int[2];
        /// <summary>
        /// Must not exceed the 101 rows of tMD. A larger value lets the test recorder index past
        /// the array, which throws IndexOutOfRangeException.
        /// </summary>
        public int testDataSize = 101;
        /// <summary>
        /// Each row holds the session time, then channel 0 updates, total, bucket updates and
        /// buckets, then the same four for channel 1, then pressure, temperature and high voltage.
        /// </summary>
        public double[,] tMD = new double[101,12];
        public double[,] testVoltageData = new double[4,2];
        /// <summary>
        /// Last period in milliseconds passed to SetUpdatePeriodMS. It scales AutoBcg_limit.
        /// </summary>
        public short pceUpdatePeriod = 500;
        /// <summary>
        /// bcNone clears all four RawBackground entries on every processed update before they are
        /// used, so no background is subtracted from current or charge. bcAutomatic turns on the
        /// quiet-signal background search in states 2 and 3.
        /// </summary>
        public ebcType bcType = ebcType.bcNone;
        /// <summary>
        /// Running sums for the automatic background: autoBCG adds raw totals and autoBCGtimer adds
        /// update counts, per channel. Both are zeroed after each recompute and whenever an update
        /// is not quiet.
        /// </summary>
        private double[] autoBCG = new double[2];
        private double[] autoBCGtimer = new double[2];
        /// <summary>
        /// Set only by SetUpdatePeriodMS. Until then it is 0, and because a magnitude is never
        /// below 0, the automatic background collects nothing.
        /// </summary>
        private double AutoBcg_limit;
        /// <summary>
        /// Seconds of quiet signal to gather before automatic background is recomputed.
        /// autoBCGtimer * U_TIME is compared against it.
        /// </summary>
        private int AutoBcg_counter = 30;
        /// <summary>
        /// Scale applied in SetUpdatePeriodMS to get AutoBcg_limit, the quiet-signal level below
        /// which data counts as background.
        /// </summary>
        private double AutoBcg_limitSetting = 0.75;

        /// <summary>
        /// Calibration multiplier per channel, which GetFactoryCalibration copies from the factory
        /// factors. It starts at 0, so current and charge stay 0 until it is set.
        /// </summary>
        public double[] ACf = new double[2];

        /// <summary>
        /// Filled by TestMode4 with the 20 readings returned by the test command.
        /// </summary>
        public int[] Mode4Data = new int[20];

        /// <summary>
        /// Last value passed to SetHighVoltage, stored before the command is sent. Block state 4
        /// measures the voltage reading against it.
        /// </summary>
        private int RequestedHVTarget;
        /// <summary>
        /// Ticks left in the timed measurement window. In state 3, once everSeenTimedMeasure is
        /// set, each update's N+B is subtracted from it.
        /// </summary>
        private long TimeMeasurementUpdateCounter;
        /// <summary>
        /// Share of the period's background that is subtracted from charge: 1 inside the window,
        /// the remaining fraction in the update where the window ends, and 0 after that.
        /// </summary>
        private double BCG_factor;
        /// <summary>
        /// Chooses the divisor in SetUpdatePeriodMS: 0.1 when true and 0.08 when false. It starts
        /// true, and GetDeviceInfo sets it together with U_TIME.
        /// </summary>
        private bool DoSQU_3 = true;
        /// <summary>
        /// Seconds per device tick, used by every current, charge, background and filter formula.
        /// It is 0.08 ms until GetDeviceInfo makes its choice.
        /// </summary>
        private double U_TIME=.08e-3;
        /// <summary>
        /// Auto start/stop settings. A current magnitude above AA_Threshold turns the beam on, and
        /// AA_TimeInterval seconds below it returns to state 2.
        /// </summary>
        private double AA_TimeInterval=5.0;
        /// <summary>
        /// Current magnitude, in the same units as RealCurrent, above which the beam counts as on.
        /// </summary>
        private double AA_Threshold=33.0;
        /// <summary>
        /// Session time at which the beam was last seen to drop. It starts at 0, so with auto
        /// start/stop on and the beam still off, every update after 5 s of session time sets State
        /// 2.
        /// </summary>
        private double AA_Time;
        /// <summary>
        /// True from an above-threshold update until the next update in which both channels are
        /// below the threshold.
        /// </summary>
        private bool AA_BeamON = false;



        /// <summary>
        /// Prebuilt frames with fixed checksums. SendReceive(ID, ...) overwrites byte 5 (the
        /// destination), so those frames are changed in place for later callers.
        /// </summary>
        private static byte[] cmdAck = new byte[] { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFE, 0x00, 0x00, 0x03, 0x61 };
        private static byte[] cmdNoComply = new byte[] { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFE, 0x00, 0x01, 0x13, 0x40 };
        private static byte[] cmdStopMeasuring = new byte[] { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFD, 0x00, 0x22, 0x5E, 0x11 };
        private static byte[] cmdStartMeasuring = new byte[] { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFD, 0x00, 0x23, 0x4E, 0x30 };
        private static byte[] cmdSendQuickUpdate = new byte[] { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFD, 0x00, 0x24, 0x3E, 0xD7 };
        private static byte[] cmdElecReadSettings = new byte[] { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFD, 0x00, 0x25, 0x2E, 0xF6 };
        private static byte[] cmdTransducerSensorRead = new byte[] { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFE, 0x00, 0x29, 0xB6, 0x2A };
        private static byte[] cmdElectrometerReadConstants = new byte[] { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFD, 0x00, 0x2C, 0xBF, 0xDF };
        private static byte[] cmdSendQuickUpdate2 = new byte[] { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFD, 0x00, 0x2E, 0x9F, 0x9D };
        private static byte[] cmdSendQuickUpdate3 = new byte[] { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFD, 0x00, 0x33, 0x5C, 0x01 };
        private static byte[] cmdClearCalibration = new byte[] { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFD, 0x00, 0x30, 0x6C, 0x62 };
        private static byte[] cmdGetFactoryCalibration = new byte[] { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFD, 0x00, 0x32, 0x4C, 0x20 };
        private static byte[] cmdGetLaboratoryCalibration = new byte[] { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFD, 0x00, 0x81, 0xDB, 0x98 };
        /// <summary>
        /// Command bytes for frames built at run time with BuildPacket. The ones declared uint are
        /// cast to byte at every use.
        /// </summary>
        private static byte cmdGetStatus = 3;
        private static byte cmdSetSerialNumber = 7;
        private static byte cmdSetRevision = 11;
        private static uint cmdSetElectrometerThreshold = 38;
        private static uint cmdSetDACValue = 42;
        private static uint cmdSetHighVoltageTarget = 43;
        private static uint cmdSetElectrometerConstants = 45;
        private static uint cmdSetUpdatePeriod = 47;
        private static uint cmdSetStoreFactoryCalibration = 49;
        private static byte cmdGetDeviceInfo = 2;
        private static byte cmdStartMeasuring2 = 52;
        private static byte cmdTestDAC2 = 58;
        private static byte cmdGetElectrometerConstants3 = 59;
        private static byte cmdSetElectrometerConstants3 = 60;
        private static byte cmdGetElectrometerKLConstants = 61;
        private static byte cmdSetElectrometerKLConstants = 62;
        private static byte cmdSetBucketDACAll = 63;
        private static byte cmdSetStoreLaboratoryCalibration = 0x80;

        /// <summary>
        /// Sector numbers and actions for the firmware loader. A sector control data byte is
        /// (sector &lt;&lt; 1) | action, so unlocking the bootloader sends 3 &lt;&lt; 1 | 1 = 7.
        /// </summary>
        internal static byte bSectorRamCode = 0;
        internal static byte bSectorApplication = 1;
        internal static byte bSectorBootloader = 3;
        internal static byte bSectorActionLock = 0;
        internal static byte bSectorActionUnlock = 1;

        /// <summary>
        /// Command bytes used only by UploadMushFile.
        /// </summary>
        internal static byte bCmdWriteMemory = 5;
        internal static byte bCmdSectorControl = 9;
        internal static byte bCmdSectorExecute = 10;

        /// <summary>
        /// Prebuilt query frame for the device at 0xFB, which Get1DSPosition sends unchanged.
        /// </summary>
        private static byte[] cmd1DSGetPosition = new byte[] { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFB, 0x00, 0xE5, 0x45, 0x1A };
        /// <summary>
        /// Command bytes for the 0xFB device, built into packets by Set1DSSpeed and Move1DS.
        /// </summary>
        private static byte cmd1DSSetSpeed = 0xE3;
        private static byte cmd1DSMove = 0xE4;

        private double frequency = System.Diagnostics.Stopwatch.Frequency;
        private System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();

        /// <summary>
        /// Counts-to-units factor used in every current and charge formula. It is 1/65.536, so
        /// 65536 raw counts give 1000.
        /// </summary>
        public double ECONST = 0.0152587890625;
        /// <summary>
        /// Holds the increments of the latest processed update from SendQuickUpdate3, with the sign
        /// flipped on the fields the device counts negative. It is overwritten on each processed
        /// update. In state 3, once a timed measurement has been seen, its total fields hold the
        /// timed values.
        /// </summary>
        public PCEUpdate Upd = new PCEUpdate();

        /// <summary>
        /// Largest change in volts between two high-voltage samples 2 s apart that block state 4
        /// accepts as settled.
        /// </summary>
        private double HV_const = .2; //constant to check HV change during block 4

        /// <summary>
        /// Minimum session seconds before warm-up (state 0) moves to state 2.
        /// </summary>
        private int WARMUP_PERIOD = 1; //Seconds



        /// <summary>
        /// Constructor
        /// </summary>
        public PCElectrometerDevice()
            : base()
        {
            TRC.MODULE_INIT("PCElectometerDevice()");
            Init();
            // IsBusy starts false, so SetDACValues and SetKLValues do not stop measuring first.
            IsBusy = false;
            PCInterFaceBoardDeviceInfo.ID = 0xFE;
            AnalogChannelsBoardDeviceInfo.ID = 0xFD;
            
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="PortType">The type of port to use for communication</param>
        public PCElectrometerDevice(PortType PortType)
            : this()
        {
            TRC.MODULE_INIT("PCElectometerDevice(ePortType)");
            // Port types other than these two create no port, so m_port keeps whatever the base
            // set. The timeouts below are set in every case.
            if (PortType == PortType.USBComm)
            {
                USBCommFTDI USBCom = new USBCommFTDI();
                USBCom.BaudRate = 115200;
                // Both port kinds use protocol Four, and BuildPacket always builds with
                // BuildPacketV4.
                USBCom.PortProtocol.CurrentProtocol = Protocol.Four;
                m_port = USBCom;
            }
            else if (PortType == PortType.RS232Comm)
            {
                // The serial port name starts as COM6 at 115200 baud. IsAttached and
                // IsAttached_Real can change the name later.
                RS232Comm RS232Comm = new RS232Comm("COM6", 115200);
                RS232Comm.PortProtocol.CurrentProtocol = Protocol.Four;
                m_port = RS232Comm;
            }

            // UploadMushFile later changes ReadTimeout to 60 or 4000 for single steps and restores
            // the saved value when a step fails.
            ReadTimeout = 1000;
            WriteTimeout = 1000;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commport">The RS232 port to communicate with</param>
        public PCElectrometerDevice(RS232Comm commport)
            : this()
        {
            TRC.MODULE_INIT("PCElectometerDevice(RS232Comm)");
            SetRS232CommPort(commport);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commport">The UBS port to communicate with</param>
        public PCElectrometerDevice(USBCommFTDI commport)
            : this()
        {
            TRC.MODULE_INIT("PCElectometerDevice(USBComm)");
            // The USB port is used as given. Baud rate, timeouts, flow control and latency are
            // applied only by OpenDevice.
            m_port = commport;
        }







        /// <summary>
        /// Allocates fresh sensor, settings and calibration holders. The parameterless constructor
        /// calls it before setting the board IDs, because it replaces both device info objects.
        /// </summary>
        public void Init()
        {
            ElectrometerReadings = new System.Collections.ArrayList();
            SensorInfo = new SensorInfoType();
            PCInterFaceBoardDeviceInfo = new DeviceInfoType();
            AnalogChannelsBoardDeviceInfo = new DeviceInfoType();
            ElectrometerSettings = new ElectrometerSettingsType();
            ManualTemperature = new TemperatureType();
            ManualPressure = new PressureType();
            FactoryCalibration = new CalibrationSettingsType();
            LaboratoryCalibration = new LabCalibrationSettingsType();
        }


        #region Port related methods
        /// <summary>
        /// Unlike the serial overload, this closes the old port without checking IsConnected first.
        /// </summary>
        public void ChangePort(ref USBCommFTDI commport)
        {
            TRC.MODULE_INIT("ChangPort(USBComm)");
            ClosePort();
            // With IsBusy cleared, SetDACValues and SetKLValues do not send StopMeasuring through
            // the new port first.
            IsBusy = false;
            m_port = commport;   
        }

        /// <summary>
        /// Closes the old port only when connected, clears IsBusy and stores the new port without
        /// opening it.
        /// </summary>
        public void ChangePort(ref RS232Comm commport)
        {
            TRC.MODULE_INIT("ChangePort(RS232Comm)");
            if (this.IsConnected)
            {
                ClosePort();
            }
            IsBusy = false;
            m_port = commport;
        }

        /// <summary>
        /// Opens the FTDI device and configures it. The open only counts as good if the interface
        /// board answers GetDeviceInfo with the expected product code; otherwise false is returned
        /// and the port stays open.
        /// </summary>
        public bool OpenDevice(USBCommFTDI.eOpenBy OpenBy, Int32 WhichOne, string WhichOneString)
        {
            bool OpenGood;
            OpenGood = GetUSBCommFTDI().OpenDevice(OpenBy, WhichOne, WhichOneString);
            if (OpenGood == true)
            {
                GetUSBCommFTDI().BaudRate = 115200;
                GetUSBCommFTDI().ReadTimeout = 1000;
                GetUSBCommFTDI().WriteTimeout = 1000;
                GetUSBCommFTDI().FlowControl = USBCommFTDI.eFlowControl.Off;
                // Latency 4 ms keeps the short request/reply frames from waiting on the FTDI
                // default latency timer.
                GetUSBCommFTDI().Latency = 4;
                // This GetDeviceInfo call also sets U_TIME, DoSQU_3 and the firmware-state and
                // checksum flags, so a good open leaves the driver ready for update polling.
                if (this.GetDeviceInfo(ref PCInterFaceBoardDeviceInfo) == CommandReturn.DataReturned)
                {
                    // A reply that parses but carries a different product code also makes the open
                    // count as failed.
                    if (0x01014016 != PCInterFaceBoardDeviceInfo.ProductCode)
                    {
                        OpenGood = false;
                    }
                }
                else
                {
                    OpenGood = false;
                }
            }
            return OpenGood;
        }

        #region Send and Receive

        /// <summary>
        /// Byte 5 of a frame is the destination ID. The shared static command array is modified
        /// before sending, and the checksum bytes are not recomputed here.
        /// </summary>
        public byte[] SendReceive(byte ID, byte[] command, ref uint Length)
        {
            // For example, SendAck(0xFD) leaves cmdAck addressed to 0xFD, so a later
            // IsPCElectrometerConnected sends its acknowledge to 0xFD rather than 0xFE.
            command[5] = ID;
            return SendReceive(command, ref Length);
        }
        /// <summary>
        /// Sends a command and current checksum info to the device, returns the reply from the device
        /// </summary>
        /// <param name="command">The serial packet as a byte array to send, minus check sum</param>
        /// <returns>Reply from device or empty byte array.  Use port status to determine if there was a problem.</returns>
        public byte[] SendReceive(byte[] command, ref uint Length)
        {
            TRC.MODULE_INIT("PCElectometerDevice.SendRecieve()");
            try
            {
                byte[] received = new byte[0];
                // With no open port the exception is thrown before Length is written, so the
                // caller's Length keeps its old value.
                if (m_port != null && m_port.IsOpen==true)
                {
                    received = m_port.SendReceive(command);
                    // Length takes the port's FrameLength rather than received.Length. The
                    // calibration readers and Get1DSDeviceInfo test this value.
                    Length = m_port.FrameLength;
                    return received;
                }
                throw new Exception("PCElectometerDevice.SendRecieve() Exception: No Port is Open");
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Sends the acknowledge frame to ID under the lock and returns the raw reply, which is
        /// empty when nothing is connected.
        /// </summary>
        public byte[] SendAck(byte ID)
        {
            TRC.MODULE_INIT("PCElectometerDevice.SendAck()");
            byte[] received = new byte[0];
            uint Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    received = this.SendReceive(ID,cmdAck, ref Length);
                    END_TIMING("SendAck");
                }
            }
            return received;
        }

        /// <summary>
        /// Works like SendAck but sends the no-comply frame, which is also readdressed in place.
        /// </summary>
        public byte[] SendNoComply(byte ID)
        {
            TRC.MODULE_INIT("PCElectometerDevice.SendAck()");
            byte[] received = new byte[0];
            uint Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    received = this.SendReceive(ID,cmdNoComply, ref Length);
                    END_TIMING("No Comply");
                }
            }
            return received;
        }

        #endregion

        /// <summary>
        /// Retrieves the basic device info from the device, serial number, firmware version Ectra
        /// </summary>
        /// <param name="DeviceInfo">The device we are talking to</param>
        /// <returns>status of success or not</returns>
        public CommandReturn GetDeviceInfo(ref DeviceInfoType DeviceInfo)
        {
            TRC.MODULE_INIT("PCElectometerDevice.GetDeviceInfo()");
            byte[] received = new byte[0];
            byte[] ThirdDataByte = new byte[1];
            byte[] command;

            CommandReturn Retval = CommandReturn.NotSuccessful;
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    command = BuildPacket((byte)0, (byte)0, (byte)DeviceInfo.ID, (byte)0, cmdGetDeviceInfo, ThirdDataByte);
                    received = this.SendReceive(command, ref Length);
                    // Only an exact 38-byte reply is parsed. Any other length returns
                    // NotSuccessful and leaves DeviceInfo, U_TIME and all the flags as they were.
                    if (m_port.Status == TransferStatus.Success && received.Length == 38)
                    {
                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[4]; ByteConverter.byte2 = received[5]; ByteConverter.byte3 = received[6]; ByteConverter.byte4 = received[7];
                        // The four bytes are loaded in wire order, and ChangeEndian reorders them
                        // before the 32-bit view is read. The next four fields repeat this pattern
                        // on their own byte groups.
                        ByteConverter.ChangeEndian();
                        DeviceInfo.Endianness = (uint)ByteConverter.uint1;

                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[8]; ByteConverter.byte2 = received[9]; ByteConverter.byte3 = received[10]; ByteConverter.byte4 = received[11];
                        ByteConverter.ChangeEndian();
                        DeviceInfo.ProductCode = (uint)ByteConverter.uint1;

                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[12]; ByteConverter.byte2 = received[13]; ByteConverter.byte3 = received[14]; ByteConverter.byte4 = received[15];
                        ByteConverter.ChangeEndian();
                        DeviceInfo.BootVer = (uint)ByteConverter.uint1;

                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[16]; ByteConverter.byte2 = received[17]; ByteConverter.byte3 = received[18]; ByteConverter.byte4 = received[19];
                        ByteConverter.ChangeEndian();
                        DeviceInfo.AppVer = (uint)ByteConverter.uint1;

                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[20]; ByteConverter.byte2 = received[21]; ByteConverter.byte3 = received[22]; ByteConverter.byte4 = received[23];
                        ByteConverter.ChangeEndian();
                        DeviceInfo.SerialNumber = (uint)ByteConverter.uint1;

                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[24]; ByteConverter.byte2 = received[25]; ByteConverter.byte3 = received[26]; ByteConverter.byte4= received[27];
                        // ChangeEndianShort splits the status word into two 16-bit halves instead
                        // of producing one 32-bit value.
                        ByteConverter.ChangeEndianShort();
                        DeviceInfo.PredefinedErrorStatusBits = (ushort)ByteConverter.ushort2;
                        DeviceInfo.ApplicationSpecificErrorStatusBits = (ushort)ByteConverter.ushort1;
                        DeviceInfo.FirmwareFlagRetrieved = true;
                        // The hardware revision is two ASCII characters taken from bytes 28 and
                        // 29, in that order.
                        DeviceInfo.HardwareRevision = ((char)received[28]).ToString();
                        DeviceInfo.HardwareRevision += ((char)received[29]).ToString();
                        // Application versions above 0x01000100 use the 0.1 ms tick, and older
                        // ones use 0.08 ms. All later current math follows this choice, so
                        // GetDeviceInfo must run before measuring.
                        if (DeviceInfo.AppVer > (uint)0x01000100)
                        {
                            DoSQU_3 = true;
                            U_TIME = U_TIME_100;
                        }
                        else
                        {
                            // An application version of exactly 0x01000100 lands here, because the
                            // test above is strictly greater than.
                            DoSQU_3 = false;
                            U_TIME = U_TIME_80;
                        }

                        // Bits 30 and 31 of the big-endian status word (bytes 24-27) are bits 14
                        // and 15 of its upper half, ApplicationSpecificErrorStatusBits.
                        UInt16 Onebits = (UInt16)Math.Pow((double)2, (double)14);
                        UInt16 TwoBits = (UInt16)Math.Pow((double)2, (double)15);
                        bool BootRunning = (DeviceInfo.ApplicationSpecificErrorStatusBits & Onebits) != 0 ? true : false;
                        bool AppRunning = (DeviceInfo.ApplicationSpecificErrorStatusBits & TwoBits) != 0 ? true : false;

                        // Both flags are cleared first, so after this block exactly one of them is
                        // true.
                        fwAppRunning = false;
                        fwBootRunning = false;

                        // The bootloader counts as running only when both bits are set. Either bit
                        // alone, or neither, is read as the application running.
                        if (BootRunning == true && AppRunning == true)
                        {
                            fwBootRunning = true;
                        }
                        else
                        {
                            fwAppRunning = true;
                        }

                        // Status bits 0 through 4 flag bad checksums in stored tables. A clear bit
                        // means that table is good.
                        Onebits = (UInt16)Math.Pow((double)2, (double)0);
                        boolCalibration_CRC_Good = (DeviceInfo.PredefinedErrorStatusBits & Onebits) == 0 ? true : false;

                        Onebits = (UInt16)Math.Pow((double)2, (double)1);
                        boolADCL_CRC_Good = (DeviceInfo.PredefinedErrorStatusBits & Onebits) == 0 ? true : false;

                        Onebits = (UInt16)Math.Pow((double)2, (double)2);
                        boolK_L_Values_CRC_Good = (DeviceInfo.PredefinedErrorStatusBits & Onebits) == 0 ? true : false;

                        Onebits = (UInt16)Math.Pow((double)2, (double)3);
                        boolBucketDAC_CRC_Good = (DeviceInfo.PredefinedErrorStatusBits & Onebits) == 0 ? true : false;

                        Onebits = (UInt16)Math.Pow((double)2, (double)4);
                        boolPulseHeight_CRC_Good = (DeviceInfo.PredefinedErrorStatusBits & Onebits) == 0 ? true : false;

                        Retval = CommandReturn.DataReturned;
                    }
                    else
                    {
                        Retval = CommandReturn.NotSuccessful;
                    }

                    END_TIMING("GetDeviceInfo");
                }
            }
            return Retval;
        }



        /// <summary>
        /// Retrieves the status bits from the device
        /// </summary>
        /// <param name="Device">The device we are talking to</param>
        /// <returns>status of success or not</returns>
        public CommandReturn GetStatus(ref DeviceInfoType Device)
        {
            TRC.MODULE_INIT("PCElectometerDevice.GetStatus()");
            byte[] received = new byte[0];
            byte[] ThirdDataByte = new byte[1];
            byte[] command;

            CommandReturn Retval = CommandReturn.NotSuccessful;
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    command = BuildPacket((byte)0, (byte)0, (byte)Device.ID, (byte)0, cmdGetStatus, ThirdDataByte);
                    received = this.SendReceive(command, ref Length);
                    // GetStatus accepts only a 30-byte reply and reads the status word from bytes
                    // 4–7, not 24–27. It refreshes the two bit fields but not the checksum or
                    // firmware-state flags that GetDeviceInfo derives from them.
                    if (m_port.Status == TransferStatus.Success && received.Length == 30)
                    {
                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[4]; ByteConverter.byte2 = received[5]; ByteConverter.byte3 = received[6]; ByteConverter.byte4 = received[7];
                        ByteConverter.ChangeEndianShort();
                        Device.PredefinedErrorStatusBits = (ushort)ByteConverter.ushort2;
                        Device.ApplicationSpecificErrorStatusBits = (ushort)ByteConverter.ushort1;
                        Device.FirmwareFlagRetrieved = true;
                        Retval = CommandReturn.DataReturned;
                    }
                    else
                    {
                        Retval = CommandReturn.NotSuccessful;
                    }

                    END_TIMING("GetStatus");
                }
            }
            return Retval;
        }


        /// <summary>
        /// Verifies the serial number by checking whether the device is attached
        /// </summary>
        /// <returns>Success boolean</returns>
        public override bool VerifySerialNumber()
        {
            TRC.MODULE_INIT("PCElectometerDevice.VerifySerialNumber()");
            bool MatchGood = false;

            // IsAttached sends GetDeviceInfo only when a port is connected, and returns true when
            // none is.
            MatchGood = IsAttached(PortName);

            return MatchGood;
        }

        /// <summary>
        /// Gets the serial number of the database array
        /// </summary>
        /// <returns>Array of serial numbers inside of an array class</returns>
        public override Array GetSerialNum()
        {
            TRC.MODULE_INIT("PCElectometerDevice.GetSerialNum()");
            BEGIN_TIMING();
            // Each board is queried only until its FirmwareFlagRetrieved is set, and after that
            // the cached serials are returned without traffic. A failed query leaves the flag
            // false, so the next call tries again.
            if (this.PCInterFaceBoardDeviceInfo.FirmwareFlagRetrieved == false)
            {
                this.GetDeviceInfo(ref PCInterFaceBoardDeviceInfo);
            }
            if (this.AnalogChannelsBoardDeviceInfo.FirmwareFlagRetrieved == false)
            {
                this.GetDeviceInfo(ref AnalogChannelsBoardDeviceInfo);
            }
            uint[] serial = new uint[1];
            // Only the interface board's serial is returned, although the analog board may be
            // queried as well.
            serial[0] = this.PCInterFaceBoardDeviceInfo.SerialNumber;
            END_TIMING("GetSerialNum");
            return serial;
        }

        /// <summary>
        /// Gets the serial number of the database array
        /// </summary>
        /// <returns>Array of serial numbers inside of an array class</returns>
        public Array GetSerialNumByID(byte ID)
        {
            TRC.MODULE_INIT("PCElectometerDevice.GetSerialNumByID()");
            BEGIN_TIMING();
            if (this.PCInterFaceBoardDeviceInfo.FirmwareFlagRetrieved == false)
            {
                this.GetDeviceInfo(ref PCInterFaceBoardDeviceInfo);
            }
            if (this.AnalogChannelsBoardDeviceInfo.FirmwareFlagRetrieved == false)
            {
                this.GetDeviceInfo(ref AnalogChannelsBoardDeviceInfo);
            }
            uint[] serial = new uint[1];

            // An ID that matches neither board returns serial 0.
            if (ID == PCInterFaceBoardDeviceInfo.ID)
            {
                serial[0] = this.PCInterFaceBoardDeviceInfo.SerialNumber;
            }
            else if (ID == AnalogChannelsBoardDeviceInfo.ID)
            {
                serial[0] = this.AnalogChannelsBoardDeviceInfo.SerialNumber;
            }

            END_TIMING("GetSerialNumByID");
            return serial;
        }

        /// <summary>
        /// Stops Measuring
        /// </summary>
        public override byte[] StopMeasuring() //Stops any background mode and actual measuring operations
        {
            TRC.MODULE_INIT("PCElectometerDevice.StopMeasuring()");
            byte[] received = new byte[0];
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    // The state is set to pause before the command is sent, so it changes even if
                    // the device does not answer.
                    State = 1;
                    BEGIN_TIMING();
                    received = this.SendReceive(cmdStopMeasuring, ref Length);
                    END_TIMING("StopMeasuring");
                }
            }
            return received;
        }

        /// <summary>
        /// Start Measuring
        /// </summary>
        public override byte[] StartMeasuring()
        {
            TRC.MODULE_INIT("PCElectometerDevice.StartMeasuring()");
            byte[] received = new byte[0];
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    //Initial all the real time counter variables to 0
                    prevTm0 = 0;
                    prevMs0 = 0;
                    prevTb0 = 0;
                    prevBs0 = 0;

                    prevTm1 = 0;
                    prevMs1 = 0;
                    prevTb1 = 0;
                    prevBs1 = 0;

                    prevPc0 = 0;
                    prevPs0 = 0;
                    prevPs1 = 0;
                    prevTimeM0 = 0;
                    prevTimeM1 = 0;
                    // RealCharge, the background arrays, the current-type tallies and FirstUpdate
                    // are not reset here, so charge keeps adding to its previous total.
                    everSeenTimedMeasure=false;

                    Overflowflag0 = false;
                    Overflowflag1 = false;
                    // State 3 is set before the command goes out, so it holds even if the device
                    // does not answer.
                    this.State = 3; //MEASURING
                    BEGIN_TIMING();
                    received = this.SendReceive(cmdStartMeasuring, ref Length);
                    END_TIMING("StartMeasuring");
                }
            }
            return received;
        }

        /// <summary>
        /// Starts a timed measurement. numSecs is sent in 0.1 ms units as a big-endian 32-bit value
        /// in data bytes 1–4. For example, 10 s gives 100000. The same counter reset as
        /// StartMeasuring happens first.
        /// </summary>
        public CommandReturn StartMeasuring2(double numSecs)
        {
            byte [] received;
            byte[] data = new byte[13];
            byte[] command;
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    //Initial all the real time counter variables to 0
                    prevTm0 = 0;
                    prevMs0 = 0;
                    prevTb0 = 0;
                    prevBs0 = 0;

                    prevTm1 = 0;
                    prevMs1 = 0;
                    prevTb1 = 0;
                    prevBs1 = 0;

                    prevPc0 = 0;
                    prevPs0 = 0;
                    prevPs1 = 0;
                    prevTimeM0 = 0;
                    prevTimeM1 = 0;
                    everSeenTimedMeasure=false;

                    Overflowflag0 = false;
                    Overflowflag1 = false;
                    this.State = 3; //MEASURING

                    // A float holds whole numbers exactly only up to 16777216, so times beyond
                    // about 1677.7 s are rounded to float precision before Floor.
                    float fTime = (float)(numSecs/.0001);
                    long lTime = (long)System.Math.Floor(fTime);

                    data[0] = 0;
                    ByteConverter.SetToDefault();
                    ByteConverter.long1 = lTime;
                    // data[0] stays 0 and bytes 1–4 carry the tick count, highest byte first. The
                    // packet declares 5 data bytes out of the 13-byte buffer.
                    data[1] = ByteConverter.byte4; data[2] = ByteConverter.byte3; data[3] = ByteConverter.byte2; data[4] = ByteConverter.byte1;  

                    command = this.BuildPacket((byte)5, SourceID, (byte)AnalogChannelsBoardDeviceInfo.ID, (byte)0, cmdStartMeasuring2, data);
                    received = this.SendReceive(command, ref Length);
                    // Byte 3 of a reply is the protocol return code. Replies of 4 bytes or fewer
                    // are treated as failures.
                    if (received.Length > 4)
                        return (CommandReturn)(received[3]);
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            return CommandReturn.NotSuccessful;
        }


        /// <summary>
        /// Checks whether the PC electrometer answers an acknowledge
        /// </summary>
        public CommandReturn IsPCElectrometerConnected()
        {
            TRC.MODULE_INIT("PCElectometerDevice.PCEConnected()");
            byte[] received = new byte[0];
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    // cmdAck goes out with whatever byte 5 last held: 0xFE at start, or the ID
                    // from the latest SendAck.
                    received = this.SendReceive(cmdAck, ref Length);
                    END_TIMING("PCEConnected");
                    if (received.Length > 4)
                        return (CommandReturn)(received[3]);
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            return CommandReturn.NotSuccessful;
        }

        /// <summary>
        /// Returns the raw counts from the device and other device info
        /// </summary>
        /// <returns>Array of ushorts inside an array class</returns>
        public override Array GetRawCounts()
        {
            TRC.MODULE_INIT("PCElectometerDevice.GetRawCounts()");
            byte[] received = new byte[0];
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    // Returns the raw reply to the first quick-update frame without parsing it or
                    // changing any state. The reply is empty when nothing is connected.
                    received = this.SendReceive(cmdSendQuickUpdate, ref Length);
                    END_TIMING("GetRawCounts");
                }
            }
            return received;
        }

        /// <summary>
        /// Send the quick update test
        /// </summary>
        /// <returns>Compiled quick update read</returns>
        public PCEUpdate SendQuickUpdate2()
        {
            TRC.MODULE_INIT("PCElectometerDevice.SendQuickUpdate2()");
            byte[] received = new byte[0];
            UInt32 Length = 0;
            PCEUpdate NewUpdate = new PCEUpdate();
            BEGIN_TIMING();
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    received = this.SendReceive(cmdSendQuickUpdate2, ref Length);
                    // Only a 50-byte reply is parsed, and the result is returned as is. Unlike
                    // SendQuickUpdate3, no increments, currents or states are updated.
                    if (m_port.Status == TransferStatus.Success && received.Length == 50)
                    {
                        NewUpdate.CopyType2(received, true);
                        END_TIMING("SendQuickUpdate2");
                    }
                    else
                    {
                        return NewUpdate;
                    }
                }
            }
            END_TIMING("SendUpdate Null");
            return NewUpdate;

        }

        /// <summary>
        /// Sends Info Update
        /// </summary>
        /// <returns>The raw update read from the device</returns>
       public PCEUpdate SendQuickUpdate3()
        {
            TRC.MODULE_INIT("PCElectometerDevice.SendQuickUpdate3()");
            byte[] received = new byte[0];
            UInt32 Length = 0;
            PCEUpdate NewUpdate = new PCEUpdate();
            double CurrentMeasurement;
            double CurrentMeasurement1;
            double bk;  // background correction
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    // Only an exact 79-byte reply is processed. Anything else returns an empty
                    // PCEUpdate and leaves all state unchanged.
                    received = this.SendReceive(cmdSendQuickUpdate3, ref Length);
                    if (m_port.Status == TransferStatus.Success && received.Length == 79)
                    {
                        NewUpdate.CopyType3LowCurrent(received, true, null);
                        if (NewUpdate.PCETimerSeconds != updateTime &&
                            (Math.Abs(NewUpdate.PCETimerSeconds - updateTime) > 0.0001m))
                        {
                            //There is an update!!!
                            newUpdate = true;

                            // Both session clocks come from the device timer, not the PC clock.
                            SessTimeSecs = (double)NewUpdate.PCETimerSeconds; //in Seconds.
                            this.updateTime = NewUpdate.PCETimerSeconds;
                            // Device timer minus the timer just stored. Both come from the same
                            // reply.
                            this.Upd.PCETimer = (NewUpdate.PCETimer - this.updateTime);
                            //Get the real time immit registers first and then process past minus current

                            currTm0 = NewUpdate.Channel0TotalMeasurement;
                            currMs0 = NewUpdate.Channel0NumberOfUpdates;
                            currTb0 = NewUpdate.Channel0NumberOfBuckets;
                            currBs0 = NewUpdate.Channel0NumberOfUpdatesBucketCharge;

                            currTm1 = NewUpdate.Channel1TotalMeasurement;
                            currMs1 = NewUpdate.Channel1NumberOfUpdates;
                            currTb1 = NewUpdate.Channel1NumberOfBuckets;
                            currBs1 = NewUpdate.Channel1NumberOfUpdatesBucketCharge;

                            currPc0 = NewUpdate.PulseCount;
                            currPs0 = NewUpdate.Channel0PulseSize;
                            currPs1 = NewUpdate.Channel1PulseSize;
                            currTimeM0 = NewUpdate.Channel0_TimedMeasurement;
                            currTimeM1 = NewUpdate.Channel1_TimedMeasurement;
                            // Increments since the last processed update. These must be taken
                            // before the prev values are overwritten below.
                            this.Upd.Channel0TotalMeasurement = currTm0 - prevTm0;
                            this.Upd.Channel0NumberOfUpdates = currMs0 - prevMs0;
                            this.Upd.Channel0NumberOfBuckets = currTb0 - prevTb0;
                            this.Upd.Channel0NumberOfUpdatesBucketCharge = currBs0 - prevBs0;

                            this.Upd.Channel1TotalMeasurement = currTm1 - prevTm1;
                            this.Upd.Channel1NumberOfUpdates = currMs1 - prevMs1;
                            this.Upd.Channel1NumberOfBuckets = currTb1 - prevTb1;
                            this.Upd.Channel1NumberOfUpdatesBucketCharge = currBs1 - prevBs1;

                            this.Upd.PulseCount = currPc0 - prevPc0;
                            this.Upd.Channel0PulseSize = currPs0 - prevPs0;
                            this.Upd.Channel1PulseSize = currPs1 - prevPs1;
                            this.Upd.Channel0_TimedMeasurement = currTimeM0 - prevTimeM0;
                            this.Upd.Channel1_TimedMeasurement = currTimeM1 - prevTimeM1;
                            // TimedMeasure is copied as a flag rather than differenced.
                            this.Upd.TimedMeasure = NewUpdate.TimedMeasure;
                            if (this.Upd.TimedMeasure == true)
                                everSeenTimedMeasure = true;

                            // From here on, prev holds this reply's totals, so the next reply's
                            // increment starts where this one ended.
                            prevTm0 = currTm0;
                            prevMs0 = currMs0;
                            prevTb0 = currTb0;
                            prevBs0 = currBs0;

                            prevTm1 = currTm1;
                            prevMs1 = currMs1;
                            prevTb1 = currTb1;
                            prevBs1 = currBs1;

                            prevPc0 = currPc0;
                            prevPs0 = currPs0;
                            prevPs1 = currPs1;
                            prevTimeM0 = currTimeM0;
                            prevTimeM1 = currTimeM1;


                            // The device counts negative for positive charge, so measurement,
                            // bucket and pulse increments are negated. Update counts keep their
                            // sign.
                            this.Upd.Channel0TotalMeasurement *= -1;
                            this.Upd.Channel1TotalMeasurement *= -1;

                            this.Upd.Channel0_TimedMeasurement *= -1;
                            this.Upd.Channel1_TimedMeasurement *= -1;
                            this.Upd.Channel0NumberOfBuckets *= -1;
                            this.Upd.Channel1NumberOfBuckets *= -1;
                            this.Upd.Channel0PulseSize *= -1;
                            this.Upd.Channel1PulseSize *= -1;

                            //Set the background to 0 if the no correction setting is turned on
                            if (bcType == ebcType.bcNone)
                            {
                                RawBackground[0] = 0;
                                RawBackground[1] = 0;
                                RawBackground[2] = 0;
                                RawBackground[3] = 0;
                            }

                            //The Test Data
                            if (inTestMode == true && updateNumber<testDataSize)
                            {
                                tMD[updateNumber,0] = LastSessTimeSecs;
                                tMD[updateNumber,1] = (double)this.Upd.Channel0NumberOfUpdates;
                                tMD[updateNumber,2] = (double)this.Upd.Channel0TotalMeasurement;
                                tMD[updateNumber,3] = (double)this.Upd.Channel0NumberOfUpdatesBucketCharge;
                                tMD[updateNumber,4] = (double)this.Upd.Channel0NumberOfBuckets;

                                tMD[updateNumber,5] = (double)this.Upd.Channel1NumberOfUpdates;
                                tMD[updateNumber,6] = (double)this.Upd.Channel1TotalMeasurement;
                                tMD[updateNumber,7] = (double)this.Upd.Channel1NumberOfUpdatesBucketCharge;
                                tMD[updateNumber,8] = (double)this.Upd.Channel1NumberOfBuckets;

                                tMD[updateNumber,9] = (double)this.GetCurrentPressure();
                                tMD[updateNumber,10] = (double)this.GetCurrentTemperature();
                                tMD[updateNumber,11] = (double)this.SensorInfo.GetHighVoltageVolts();
                                updateNumber+=1;
                            }

                            //Overflow Calculations
                            if (this.State == 3) //3 = MEASURING 
                            {
                                // Double division does not throw. A period with no updates
                                // therefore gives NaN, the test is false and the flag is left
                                // alone.
                                try
                                {
                                    // More than 10% of this period's updates spent in bucket
                                    // charge flags channel 0 overflow. For example, 600 bucket
                                    // updates with 5000 normal updates gives 600/5600 ≈ 0.107,
                                    // which trips the flag. The flag stays set until the next
                                    // start.
                                    if((double)this.Upd.Channel0NumberOfUpdatesBucketCharge/((double)this.Upd.Channel0NumberOfUpdatesBucketCharge+(double)this.Upd.Channel0NumberOfUpdates)>.1)
                                        this.Overflowflag0 = true;
                                }
                                catch
                                {

                                }
                                // An average pulse larger than 90% of the TLow–TMLow span also
                                // counts as overflow.
                                if((double)this.Upd.PulseCount > 0 && Math.Abs((this.Upd.Channel0PulseSize / (double)this.Upd.PulseCount))
                                    > Math.Abs((this.ElectrometerSettings.TLow - this.ElectrometerSettings.TMLow) * 0.9))
                                    this.Overflowflag0 = true;
                                // Channel 1 repeats the checks with its own bucket and pulse-size
                                // totals but with the same PulseCount as channel 0.
                                try
                                {
                                    if ((double)this.Upd.Channel1NumberOfUpdatesBucketCharge / 
                                        ((double)this.Upd.Channel1NumberOfUpdatesBucketCharge + (double)this.Upd.Channel1NumberOfUpdates) > .1)
                                        this.Overflowflag1 = true;
                                }
                                catch
                                {

                                }
                                // For example, with TLow = −1000 and TMLow = −200 the limit is 0.9
                                // × 800 = 720. A pulse-size total of 8000 over 10 pulses averages
                                // 800, which sets the flag.
                                if ((double)this.Upd.PulseCount > 0 && Math.Abs((this.Upd.Channel1PulseSize / (double)this.Upd.PulseCount))
                                    > Math.Abs((this.ElectrometerSettings.TLow - this.ElectrometerSettings.TMLow) * 0.9))
                                    this.Overflowflag1 = true;
                            }

                            //Check current type
                            if (this.State != 0 && this.State != 4)
                            {
                                //PCE5
                                if (Math.Abs(this.Upd.Channel0TotalMeasurement) > 2700)
                                {
                                    // A period counts only when the channel total exceeds 2700
                                    // counts. With no pulses it counts as continuous. Otherwise a
                                    // ratio PulseSize·N/T/(Xfer+1)/PulseCount above 2 counts as
                                    // pulsed, so 3000·5000/10000/1/100 = 15 is pulsed. Xfer is
                                    // unsigned, so Xfer+1 is at least 1.
                                    if (this.Upd.PulseCount == 0)
                                        contcount0++;
                                    else if (Math.Abs((double)this.Upd.Channel0PulseSize * (double)this.Upd.Channel0NumberOfUpdates / 
                                        this.Upd.Channel0TotalMeasurement/(ElectrometerSettings.Xfer + 1) / (double)this.Upd.PulseCount) > 2) 
                                        pulsecount0++;
                                    else
                                        contcount0++;
                                }
                                else
                                {
                                    // A quiet period clears both tallies, so only consecutive busy
                                    // periods build toward the wrong-mode limit.
                                    pulsecount0 = 0;
                                    contcount0 = 0;
                                }
                                //PCE5
                                if (Math.Abs(this.Upd.Channel1TotalMeasurement) > 2700)
                                {
                                    if (this.Upd.PulseCount == 0)
                                        contcount1++;
                                    else if (Math.Abs((double)this.Upd.Channel1PulseSize * (double)this.Upd.Channel1NumberOfUpdates / 
                                        this.Upd.Channel1TotalMeasurement/(ElectrometerSettings.Xfer + 1) / (double)this.Upd.PulseCount) > 2)
                                        pulsecount1++;
                                    else
                                        contcount1++;
                                }
                                else
                                {
                                    pulsecount1 = 0;
                                    contcount1 = 0;
                                }
                                // In automatic mode each update decides the current type afresh
                                // from this period's counts and then clears the counters. The
                                // wrong-mode checks below therefore see only zeros.
                                if (AutomaticCurrentType == true) //find out if the measurements are pulsed or contiunous
                                {
                                    // If either channel looks pulsed, both channels use the pulsed
                                    // formulas.
                                    if (pulsecount0 > contcount0 || pulsecount1 > contcount1) //pulse mode seems true for either input
                                    {
                                        ContinuousCurrent = false;
                                    }
                                    else
                                    {
                                        ContinuousCurrent = true;
                                    }
                                    contcount0 = 0;
                                    contcount1 = 0;
                                    pulsecount0 = 0;
                                    pulsecount1 = 0;
                                }
                                // In manual mode, more than two continuous or pulsed periods
                                // against the chosen type set WrongModeFlag. Agreeing periods
                                // clear the counters.
                                if (contcount0 > 2 || contcount1 > 2)  //2 out of 8 updates show continuous - this is seriously contiuous
                                {
                                    if (ContinuousCurrent == true)
                                    {
                                        pulsecount0 = 0;
                                        pulsecount1 = 0;
                                        contcount0 = 0;
                                        contcount1 = 0;
                                    }
                                    else
                                    {
                                        WrongModeFlag = true;
                                    }
                                }

                                if (pulsecount0 > 2 || pulsecount1 > 2) //2 out of 8 updates shows pulsed mode - quite serious.
                                {
                                    if (ContinuousCurrent == false)
                                    {
                                        pulsecount0 = 0;
                                        pulsecount1 = 0;
                                        contcount0 = 0;
                                        contcount1 = 0;

                                    }
                                    else
                                    {
                                        WrongModeFlag = true;
                                    }

                                }
                            }

                            //Now for the Main event  - Calculate the current and charge
                            if (FirstUpdate == false)
                            {
                                //Note that real current is the current after Background treatment
                                //Channel 0
                                if (this.Upd.Channel0NumberOfUpdates > 0)
                                {
                                    try
                                    {
                                        // Continuous current is ACf·ECONST·(T − N·U·Bg)/(N·U); the
                                        // (N+B) factors cancel. Pulsed current divides by (N+B)·U,
                                        // so bucket time counts as measuring time. For example,
                                        // with ACf = 1, T = 65536, N = 5000, B = 0, Bg = 0 and U =
                                        // 0.1 ms, the result is 1000/0.5 = 2000.
                                        if (this.ContinuousCurrent == true)
                                        {
                                            // With background, N·U·Bg counts come off T before
                                            // scaling. N = 5000, U = 0.1 ms and Bg = 20000
                                            // counts/s remove 10000 of 65536 counts, and with ACf
                                            // = 1 the current becomes 55536·ECONST/0.5 ≈ 1694.8.
                                            CurrentMeasurement = ACf[0] * ECONST * ((double)this.Upd.Channel0NumberOfUpdates + (double)this.Upd.Channel0NumberOfUpdatesBucketCharge) 
                                                / (double)this.Upd.Channel0NumberOfUpdates * ((double)this.Upd.Channel0TotalMeasurement
                                                - ((double)this.Upd.Channel0NumberOfUpdates) * U_TIME * RawBackground[0]) / ((double)this.Upd.Channel0NumberOfUpdates + (double)this.Upd.Channel0NumberOfUpdatesBucketCharge)
                                                 / U_TIME;
                                        }
                                        else//pulsed detectors:
                                        {
                                            // For example, with ACf = 1, T = 65536, N = 4000, B =
                                            // 1000, no background and U = 0.1 ms, the pulsed
                                            // result is 1000/(5000·0.0001) = 2000. The continuous
                                            // formula gives 1000/(4000·0.0001) = 2500 for the same
                                            // data.
                                            CurrentMeasurement = ACf[0] * ECONST * ((double)this.Upd.Channel0TotalMeasurement - ((double)this.Upd.Channel0NumberOfUpdates) * U_TIME 
                                                * RawBackground[0])
                                                /((double)this.Upd.Channel0NumberOfUpdates +(double)this.Upd.Channel0NumberOfUpdatesBucketCharge) / U_TIME;
                                        }
                                        this.RealCurrent[0] = CurrentMeasurement;
                                    }
                                    catch
                                    {
                                        this.RealCurrent[0] = 0;
                                    }
                                }
                                else
                                {
                                    this.RealCurrent[0] = 0;
                                }
                                //Channel 1
                                if (this.Upd.Channel1NumberOfUpdates > 0)
                                {
                                    try
                                    {
                                        if (this.ContinuousCurrent == true)
                                        {
                                            CurrentMeasurement1 = ACf[1] * ECONST * ((double)this.Upd.Channel1NumberOfUpdates + (double)this.Upd.Channel1NumberOfUpdatesBucketCharge) 
                                                / (double)this.Upd.Channel1NumberOfUpdates * ((double)this.Upd.Channel1TotalMeasurement
                                                - ((double)this.Upd.Channel1NumberOfUpdates) * U_TIME * RawBackground[1]) / ((double)this.Upd.Channel1NumberOfUpdates + (double)this.Upd.Channel1NumberOfUpdatesBucketCharge)
                                                 / U_TIME;
                                        }
                                        else//pulsed detectors:
                                        {
                                            CurrentMeasurement1 = ACf[1] * ECONST * ((double)this.Upd.Channel1TotalMeasurement - ((double)this.Upd.Channel1NumberOfUpdates) * U_TIME 
                                                * RawBackground[1])
                                                / ((double)this.Upd.Channel1NumberOfUpdates + (double)this.Upd.Channel1NumberOfUpdatesBucketCharge) / U_TIME;
                                        }
                                        this.RealCurrent[1] = CurrentMeasurement1;
                                    }
                                    catch
                                    {
                                        this.RealCurrent[1] = 0;
                                    }
                                }
                                else
                                {
                                    this.RealCurrent[1] = 0;
                                }
                            }
                            //Here goes Auto beam On/Beam Off

                            if (this.AutoStartStop == true && this.State != 1 && this.State != 4) //!= PAUSE or BACKGROUND
                            {
                                // Only a change from off to on acts here. A period above the
                                // threshold on either channel sets state 3, and charge is cleared
                                // first only when coming from state 2. From warm-up state 0 it
                                // moves straight to 3 without clearing.
                                if (AA_BeamON == false)
                                {
                                    if (Math.Abs(this.RealCurrent[0]) > AA_Threshold || Math.Abs(this.RealCurrent[1]) > AA_Threshold)
                                    {
                                        AA_BeamON = true;
                                        if (State == 2)
                                        {
                                            this.RealCharge[0] = 0.0;
                                            this.RealCharge[1] = 0.0;
                                        }
                                        State = 3;
                                    }
                                }
                                // Both channels must be below the threshold to turn the beam off,
                                // and AA_Time records when that happened.
                                if (AA_BeamON == true && Math.Abs(this.RealCurrent[0]) < AA_Threshold && Math.Abs(this.RealCurrent[1]) < AA_Threshold)
                                {
                                    AA_BeamON = false;
                                    AA_Time = SessTimeSecs;
                                }
                                // After the beam drops below the threshold, the state returns to
                                // open once AA_TimeInterval seconds have passed since the drop.
                                if (AA_BeamON == false && SessTimeSecs - AA_Time > AA_TimeInterval)
                                {
                                    State = 2;
                                }
                            }

                            //Here goes Auto Background Correction
                            if (this.bcType == ebcType.bcAutomatic)
                            {
                                // Automatic background runs only in the open and measuring states.
                                // Pause and block leave the sums untouched.
                                if (State == 2 || State == 3)
                                {
                                    // A period is quiet when both channels' uncalibrated current
                                    // is below AutoBcg_limit. For example, T = 20 counts over N =
                                    // 5000 ticks at 0.1 ms gives 20·ECONST/0.0001/5000 ≈ 0.61,
                                    // which passes a 0.75 limit. With N = 0 the division gives
                                    // infinity or NaN, and the period is not quiet.
                                    if (Math.Abs((double)this.Upd.Channel0TotalMeasurement) * ECONST / U_TIME / ((double)this.Upd.Channel0NumberOfUpdates) < AutoBcg_limit
                                         && Math.Abs((double)this.Upd.Channel1TotalMeasurement) * ECONST / U_TIME / ((double)this.Upd.Channel1NumberOfUpdates) <AutoBcg_limit)
                                    {
                                        autoBCG[0] = autoBCG[0] + (double)this.Upd.Channel0TotalMeasurement;
                                        autoBCG[1] = autoBCG[1] + (double)this.Upd.Channel1TotalMeasurement;
                                        autoBCGtimer[0] = autoBCGtimer[0] + (double)this.Upd.Channel0NumberOfUpdates;
                                        autoBCGtimer[1] = autoBCGtimer[1] + (double)this.Upd.Channel1NumberOfUpdates;
                                        // The sums become a background once more than
                                        // AutoBcg_counter seconds of quiet ticks have gathered. At
                                        // the 0.1 ms tick that is about 60 half-second updates.
                                        if (autoBCGtimer[0] * U_TIME > AutoBcg_counter)
                                        {
                                            if(autoBCGtimer[0] > 0 && autoBCGtimer[1] > 0)
                                            {
                                                // For example, autoBCG[0] = 6000 counts over 300000
                                                // ticks at 0.1 ms gives 6000/30 = 200 counts/s in
                                                // RawBackground[0]. With ACf = 1, RawBackground[2] =
                                                // 200·ACf·ECONST ≈ 3.05.
                                                RawBackground[0] = autoBCG[0] / (U_TIME * autoBCGtimer[0]);
                                                RawBackground[2] = RawBackground[0] * ACf[0] * ECONST;
                                                RawBackground[1] = autoBCG[1] / (U_TIME * autoBCGtimer[1]);
                                                RawBackground[3] = RawBackground[1] * ACf[1] * ECONST;
                                            }

                                            autoBCG[0] = 0;
                                            autoBCG[1] = 0;
                                            autoBCGtimer[0] = 0;
                                            autoBCGtimer[1] = 0;

                                        }
                                    }
                                    else
                                    {
                                        // Any noisy period throws away what has been collected, so
                                        // the quiet stretch must be unbroken.
                                        autoBCG[0] = 0;
                                        autoBCG[1] = 0;
                                        autoBCGtimer[0] = 0;
                                        autoBCGtimer[1] = 0;
                                    }
                                }
                            }

                            //Check if First update is complete and move from WARM_UP to MEASURING
                            if (State == 0 && SessTimeSecs >= WARMUP_PERIOD && FirstUpdate == false)
                            {
                                // Leaving warm-up clears the per-channel background at indices 0
                                // and 1, but not the converted values at 2 and 3.
                                State = 2;
                                RawBackground[0] = 0; 
                                RawBackground[1] = 0;
                            }
                            else if (State == 1) // State == PAUSE MODE
                            {
                                // The pause keeps summing while the collected time U·tot_time[0]
                                // has not passed rem_time[0]. StopMeasuring sets state 1 without
                                // clearing rem_time, tot_time or RawBackground[2] and [3], so
                                // these must be prepared before a pause if the sums are to start
                                // from zero. With rem_time[0] = 10 s and 5000 ticks per update,
                                // roughly 20 updates are summed.
                                if (rem_time[0] - U_TIME * tot_time[0] >= 0)
                                {
                                    RawBackground[2] = RawBackground[2] + (double)this.Upd.Channel0TotalMeasurement;
                                    tot_time[0] = tot_time[0] + (double)this.Upd.Channel0NumberOfUpdates;
                                    RawBackground[3] = RawBackground[3] + (double)this.Upd.Channel1TotalMeasurement;
                                    tot_time[1] += (double)this.Upd.Channel1NumberOfUpdates;
                                }
                                else
                                {
                                    // With no collected ticks the background is set to 0 instead
                                    // of dividing by zero.
                                    if (tot_time[0] > 0)
                                    {
                                        // This uses the same counts-per-second conversion as the
                                        // automatic background, applied to the pause sums.
                                        RawBackground[0] = RawBackground[2] / (U_TIME * tot_time[0]);
                                        RawBackground[2] = RawBackground[0] * ACf[0] * ECONST;
                                    }
                                    else
                                    {
                                        RawBackground[0] = 0;
                                        RawBackground[2] = 0;
                                    }
                                    if (tot_time[1] > 0)
                                    {
                                        RawBackground[1] = RawBackground[3] / (U_TIME * tot_time[1]);
                                        RawBackground[3] = RawBackground[1] * ACf[1] * ECONST;
                                    }
                                    else
                                    {
                                        RawBackground[1] = 0;
                                        RawBackground[3] = 0;
                                    }
                                    // Finishing the pause moves to open state 2 and restarts the
                                    // display filter from zero.
                                    State = 2;
                                    DispCurrent[0] = 0;
                                    DispCurrent[1] = 0;

                                }
                                // rem_time[1] becomes rem_time[0] minus the whole seconds
                                // collected so far, so 10 − Floor(3.7) gives 7. Block state 4
                                // later counts rem_time[1] up toward rem_time[0].
                                rem_time[1] = rem_time[0] - Math.Floor(U_TIME * tot_time[0]);

                            }
                            // Charge accumulates only while measuring. When a timed measurement
                            // has been seen, the timed totals replace the free-running ones.
                            // BCG_factor then applies background only for the part of the period
                            // inside TimeMeasurementUpdateCounter, clamped at 0.
                            if (State == 3)
                            {
                                if (everSeenTimedMeasure == true)
                                {
                                    this.Upd.Channel0TotalMeasurement = this.Upd.Channel0_TimedMeasurement;
                                    this.Upd.Channel1TotalMeasurement = this.Upd.Channel1_TimedMeasurement;
                                    // For example, with 3000 ticks left and N+B = 5000, BCG_factor
                                    // is 0.6 and the counter drops to −2000. The next update gives
                                    // a negative fraction, which is clamped to 0.
                                    if (TimeMeasurementUpdateCounter > (this.Upd.Channel0NumberOfUpdates + this.Upd.Channel0NumberOfUpdatesBucketCharge))
                                    {
                                        TimeMeasurementUpdateCounter -= (this.Upd.Channel0NumberOfUpdates + this.Upd.Channel0NumberOfUpdatesBucketCharge);
                                        BCG_factor = 1.0;
                                    }
                                    else
                                    {
                                        BCG_factor = ((double)TimeMeasurementUpdateCounter /((double)this.Upd.Channel0NumberOfUpdates + (double)this.Upd.Channel0NumberOfUpdatesBucketCharge));
                                        if (BCG_factor < 0)
                                            BCG_factor = 0;
                                        TimeMeasurementUpdateCounter -= (this.Upd.Channel0NumberOfUpdates + this.Upd.Channel0NumberOfUpdatesBucketCharge);
                                    }
                                }
                                else
                                {
                                    // Without a timed measurement, the full background is
                                    // subtracted.
                                    BCG_factor = 1.0;
                                }


                                if (this.ContinuousCurrent == true)
                                {
                                    try
                                    {

                                        // Continuous mode scales the charge up by (N+B)/N to cover
                                        // bucket time. Pulsed mode below adds the charge directly.
                                        // If N is 0, the division gives infinity or NaN rather
                                        // than an exception.
                                        this.RealCharge[0] = this.RealCharge[0]
                                            +((double)this.Upd.Channel0NumberOfUpdates + (double)this.Upd.Channel0NumberOfUpdatesBucketCharge) / (double)this.Upd.Channel0NumberOfUpdates
                                            * ACf[0] * ECONST * ((double)this.Upd.Channel0TotalMeasurement - (double)this.Upd.Channel0NumberOfUpdates * U_TIME * RawBackground[0] * BCG_factor);
                                        this.RealCharge[1] = this.RealCharge[1]
                                            + ((double)this.Upd.Channel1NumberOfUpdates + (double)this.Upd.Channel1NumberOfUpdatesBucketCharge) / 
                                            (double)this.Upd.Channel1NumberOfUpdates
                                            * ACf[1] * ECONST * ((double)this.Upd.Channel1TotalMeasurement - (double)this.Upd.Channel1NumberOfUpdates * U_TIME * RawBackground[1] * BCG_factor);
                                    }
                                    catch
                                    {

                                    }
                                }
                                else
                                {
                                    // Pulsed charge adds the corrected counts without the (N+B)/N
                                    // scale-up. For example, ACf = 1, T = 65536, N = 4000, B =
                                    // 1000 and no background add 1000 here, against 1250 in the
                                    // continuous branch.
                                    try {
                                        this.RealCharge[0] = this.RealCharge[0] + ACf[0] * ECONST * ((double)this.Upd.Channel0TotalMeasurement - (double)this.Upd.Channel0NumberOfUpdates * U_TIME * RawBackground[0] * BCG_factor);
                                        this.RealCharge[1] = this.RealCharge[1] + ACf[1] * ECONST * ((double)this.Upd.Channel1TotalMeasurement - (double)this.Upd.Channel1NumberOfUpdates * U_TIME * RawBackground[1] * BCG_factor);
                                    }
                                    catch
                                    {

                                    }
	                            }
                            }
                            // Block state waits for high voltage. Every 2 s of session time the
                            // voltage is compared with the previous sample. Once the change is
                            // under HV_const, the state goes to open, and if the voltage is within
                            // 10% or 5 V of the target the charge is cleared. Otherwise the
                            // voltage is set to 0. The same happens when rem_time runs out.
                            if (State == 4) //block state
                            {
                                // While rem_time[1] has not passed rem_time[0], it counts up by
                                // each update's N+B ticks converted to seconds. HV_time is
                                // compared against this running value.
                                if (rem_time[0] - rem_time[1] >= 0)
                                {
                                    rem_time[1] = rem_time[1] + ((double)this.Upd.Channel0NumberOfUpdates + (double)this.Upd.Channel0NumberOfUpdatesBucketCharge) * U_TIME;
                                    if (rem_time[1] > HV_time)
                                    {
                                        HV_time = HV_time + 2;
                                        if (Math.Abs(HV_previous - SensorInfo.GetHighVoltageVolts()) < HV_const)
                                        {
                                            // For example, with a 1000 V target a 950 V reading is
                                            // within 10% and clears the charge. With a 30 V
                                            // target, a 26 V reading passes only through the 5 V
                                            // rule.
                                            if (Math.Abs(RequestedHVTarget - SensorInfo.GetHighVoltageVolts()) < Math.Abs(.1*RequestedHVTarget) || Math.Abs(RequestedHVTarget - SensorInfo.GetHighVoltageVolts()) < 5)
                                            {
                                                State = 2; //Measuring MODE
                                                RealCharge[0] = 0;
                                                RealCharge[1] = 0;
                                            }
                                            else
                                            {
                                                // SetHighVoltage takes lock(this) again on the same
                                                // thread, which Monitor allows. It also sets
                                                // RequestedHVTarget to 0.
                                                this.SetHighVoltage((byte)PCInterFaceBoardDeviceInfo.ID, 0);
                                                State=2;
                                            }
                                        }
                                        HV_previous = SensorInfo.GetHighVoltageVolts();
                                    }
                                }
                                else
                                {
                                    SetHighVoltage((byte)PCInterFaceBoardDeviceInfo.ID, 0);
                                    State = 2; //Measuring MODE
                                }
                            }

                            // The Filtering Algorithms for dispcurrent
                            if (FilterMethod == 0)
                            {
                                // Method 0 shows the corrected current unfiltered.
                                DispCurrent[0] = RealCurrent[0];
                                DispCurrent[1] = RealCurrent[1];
                            }
                            double TAU = 200.0;
                            // Exponential display filter with a 200 s time constant. For example,
                            // a 0.5 s period gives bk = 1 − e^(−0.0025) ≈ 0.0025 per update.
                            if (FilterMethod == 1)
                            {
                                bk = 1.0 - Math.Exp((-((double)this.Upd.Channel0NumberOfUpdates + (double)this.Upd.Channel0NumberOfUpdatesBucketCharge) * U_TIME / TAU));
                                DispCurrent[0] = DispCurrent[0] + bk * (RealCurrent[0] - DispCurrent[0]);
                                DispCurrent[1] = DispCurrent[1] + bk * (RealCurrent[1] - DispCurrent[1]);
                            }
                            // Adaptive filter constants. The base X + a·atan(...) lies between
                            // about 0.011 and 1.0, and the exponent is positive, so bk stays
                            // between 0 and 1. A shorter period raises the exponent and gives a
                            // smaller step. For a 0.5 s period the exponent is 1: a gap equal to
                            // CNST gives atan(0) = 0 and bk = 0.50548, and a gap of 1.2475 gives
                            // about 0.98.
                            double X = 0.50548;
                            double a = 0.314821;
                            double b = 13.90285;
                            double CNST = 0.2475;

                            // Adaptive filter. The gain rises with the gap between real and
                            // displayed current on channel 0 and is raised to a power set by the
                            // period length. Channel 1 uses channel 0's gain.
                            if (FilterMethod == 2)
                            {
                                bk = Math.Pow((X + a * Math.Atan(b * (Math.Abs(RealCurrent[0] - DispCurrent[0]) - CNST))), (.5 / (((double)this.Upd.Channel0NumberOfUpdates + (double)this.Upd.Channel0NumberOfUpdatesBucketCharge) * U_TIME)));
                                DispCurrent[0] = DispCurrent[0] + bk * (RealCurrent[0] - DispCurrent[0]);
                                DispCurrent[1] = DispCurrent[1] + bk * (RealCurrent[1] - DispCurrent[1]);
                            }
                            //Update those variables!!! in prep for for update events
                            newUpdate = true;
                            LastSessTimeSecs = SessTimeSecs;
                            Updates++;
                            // FirstUpdate is cleared after two processed updates. Until then no
                            // current is computed.
                            if (Updates >= 2) //If we been through 2 cycles then firstupdate done
                            {
                                FirstUpdate = false;
                            }
                        }
                    }
                    else
                    {
                        END_TIMING("SendQuickUpdate3");
                    }
                    // The parsed reply is returned even when its timer matched the last one and
                    // nothing was processed.
                    return NewUpdate;
                }
            }
            END_TIMING("SendUpdate Null");
            return NewUpdate;

        }



        /// <summary>
        /// Sets the current pressure units of all the options at once.  All place are being written to.
        /// </summary>
        /// <param name="NewCurrentUnits">The units to be set to typically (mmHg, hpa, kpa) etc</param>
        public void SetCurrentPressureUnitsAll(string NewCurrentUnits)
        {
            SensorInfo.Pressure.CurrentUnits = NewCurrentUnits;
            ManualPressure.CurrentUnits = NewCurrentUnits;
        }

        /// <summary>
        /// Sets the current temperature units all at once (where this object holds temp)
        /// </summary>
        /// <param name="NewCurrentUnits">The new temperature units, C or F</param>
        public void SetCurrentTemperatureUnitsAll(string NewCurrentUnits)
        {
            SensorInfo.InternalTemperature.CurrentUnits = NewCurrentUnits;
            SensorInfo.ExternalTemperature.CurrentUnits = NewCurrentUnits;
            ManualTemperature.CurrentUnits = NewCurrentUnits;
        }

        /// <summary>
        /// Sets the current temperature device to use
        /// </summary>
        /// <param name="NewCurrentDevice">eCurrentTemperatureDevice value</param>
        public void SetCurrentTemperatureDevice(eCurrentTemperatureDevice NewCurrentDevice)
        {
            CurrentTemperatureDevice = NewCurrentDevice;
        }

        /// <summary>
        /// Gets the current temperature using the setting of the Current Temperature Device
        /// </summary>
        /// <returns>double value of temperature in C</returns>
        public double GetCurrentTemperature()
        {
            switch (CurrentTemperatureDevice)
            {
                case eCurrentTemperatureDevice.External:
                    return this.SensorInfo.ExternalTemperature.TemperatureCU();
                case eCurrentTemperatureDevice.Internal:
                    return this.SensorInfo.InternalTemperature.TemperatureCU();
                case eCurrentTemperatureDevice.Manual:
                    return this.ManualTemperature.TemperatureCU();
            }
            // Reached only for a value outside the three defined members.
            return 0;
        }

        /// <summary>
        /// Sets the current pressure device mode.
        /// </summary>
        /// <param name="NewCurrentDevice"></param>
        public void SetCurrentPressureDevice(eCurrentPressureDevice NewCurrentDevice)
        {
            CurrentPressureDevice = NewCurrentDevice;
        }

        /// <summary>
        /// Gets the most current pressure from device or manual setting.
        /// </summary>
        /// <returns></returns>
        public double GetCurrentPressure()
        {
            switch (CurrentPressureDevice)
            {
                case eCurrentPressureDevice.Device:
                    return this.SensorInfo.Pressure.PressureCU();
                case eCurrentPressureDevice.Manual:
                    return this.ManualPressure.PressureCU();
            }
            return 0;
        }


        /// <summary>
        /// Accepts only a 16-byte reply, which it parses into SensorInfo.
        /// </summary>
        public CommandReturn GetSensorReadings(byte ID)
        {
            TRC.MODULE_INIT("PCElectometerDevice.GetSensorReadings()");
            byte[] received = new byte[0];
            CommandReturn Retval = CommandReturn.NotSuccessful;
            UInt32 Length=0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    // cmdTransducerSensorRead is readdressed in place to ID before it is sent.
                    received = this.SendReceive(ID, cmdTransducerSensorRead, ref Length);
                    if (m_port.Status == TransferStatus.Success && received.Length == 16)
                    {
                        // On any other reply, SensorInfo keeps its previous readings, which
                        // GetCurrentTemperature and GetCurrentPressure go on using.
                        this.SensorInfo.Copy(received, true);

                        END_TIMING("GetSensorReadings");
                        Retval = CommandReturn.DataReturned;
                    }
                    else
                    {
                        Retval = CommandReturn.NotSuccessful;
                    }
                }
            }
            return Retval;
        }



        /// <summary>
        /// Element 0 = internal temperature, element 1 = external temperature
        /// </summary>
        /// <returns></returns>
        public override Array GetTemperatureData()
        {
            double[] NewArray = new double[2];
            TRC.MODULE_INIT("PCElectometerDevice.GetTemperatureData()");
            BEGIN_TIMING();

            //Temperature
            if (GetSensorReadings((byte)this.PCInterFaceBoardDeviceInfo.ID) == CommandReturn.DataReturned)
            {
                NewArray[0] = (double)this.SensorInfo.InternalTemperature.TemperatureCU();
                NewArray[1] = (double)this.SensorInfo.ExternalTemperature.TemperatureCU();
            }
            else
            {
                NewArray[0] = 0;
                NewArray[1] = 0;
            }

            END_TIMING("GetTemperatureData");

            return NewArray;
        }

        /// <summary>
        /// Element 0 = pressure
        /// </summary>
        /// <returns></returns>
        public override Array GetPressureData()
        {
            double[] NewArray = new double[1];
            TRC.MODULE_INIT("PCElectometerDevice.GetPressureData()");
            BEGIN_TIMING();

            //This device has no hardware pressure sensors
            if (GetSensorReadings((byte)this.PCInterFaceBoardDeviceInfo.ID) == CommandReturn.DataReturned)
            {
                // Pressure is parsed from the same 16-byte reply as the temperatures, and a failed
                // read yields 0.
                NewArray[0] = (double)this.SensorInfo.Pressure.PressureCU();
            }
            else
            {
                NewArray[0] = 0;
            }
            END_TIMING("GetPressureData");
            return NewArray;


        }
        #endregion

        #region ElectrometerConstants

        /// <summary>
        /// Retrieves the Electrometer Constants;
        /// </summary>
        /// <returns></returns>
        public CommandReturn GetElectrometerConstants(ref ElectrometerConstantsType ValuesToGet)
        {
            TRC.MODULE_INIT("PCElectometerDevice.GetElectrometerConstants()");
            byte[] received = new byte[0];
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    // The constants frame is sent as built, to the analog board.
                    received = this.SendReceive(cmdElectrometerReadConstants, ref Length);

                    ByteConverter.SetToDefault();
                    ValuesToGet.DischargePulseTime = received[4];
                    ValuesToGet.ASTDelay = received[5];
                    ValuesToGet.PulseDelayCheck = received[6];
                    ValuesToGet.NULLDacEnable = received[7];
                    ByteConverter.byte1 = received[9];
                    ByteConverter.byte2 = received[8];
                    // The pulse count is big-endian at bytes 8–9, so bytes 0x01, 0x2C give 300.
                    ValuesToGet.PulsesToMeasureBeforeUpdate = ByteConverter.ushort1;
                    END_TIMING("GetElectrometerConstants");
                    if (received.Length > 4)
                        return (CommandReturn)(received[3]);
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            return CommandReturn.NotSuccessful;
        }
        /// <summary>
        /// Three big-endian signed thresholds at bytes 4–9. The ref values change only when the
        /// reply is longer than 4 bytes.
        /// </summary>
        public CommandReturn GetElectrometerConstants3(byte ID, ref short sCH0ADCThreshold, ref short sCH1ADCThreshold, ref short sDeltaThreshold)
        {
            TRC.MODULE_INIT("PCElectometerDevice.GetElectrometerConstants3()");
            byte[] received = new byte[0];
            UInt32 Length = 0;

            byte[] data = new byte[1];
            byte[] command;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();

                    data[0] = 0;

                    command = this.BuildPacket((byte)0, SourceID, ID, (byte)0, (byte)cmdGetElectrometerConstants3, data);
                    received = this.SendReceive(command, ref Length);
                    // Each threshold is big-endian, so bytes 0xFF, 0x38 give −200.
                    if (received.Length > 4)
                    {
                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[5];
                        ByteConverter.byte2 = received[4];
                        sCH0ADCThreshold = ByteConverter.short1;

                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[7];
                        ByteConverter.byte2 = received[6];
                        sCH1ADCThreshold = ByteConverter.short1;

                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[9];
                        ByteConverter.byte2 = received[8];
                        sDeltaThreshold = ByteConverter.short1;
                        END_TIMING("GetElectrometerConstants3");
                        return (CommandReturn)received[3];
                    }
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            return CommandReturn.NotSuccessful;
        }

        /// <summary>
        /// Reads the analog board's settings into ElectrometerSettings. On success it returns Ack
        /// rather than the device's return code.
        /// </summary>
        public CommandReturn GetElectrometerSettings()
        {
            TRC.MODULE_INIT("PCElectometerDevice.GetElectrometerSettings()");
            byte[] received = new byte[0];
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    received = this.SendReceive(cmdElecReadSettings, ref Length);
                    // Reads up to byte 31, so a 30- or 31-byte reply that passes this length check
                    // would throw on the last field. Settings are big-endian 16-bit pairs from
                    // byte 4 on.
                    if (received.Length > 4 && received.Length >= 30)
                    {
                        // SetToDefault is called only once here. Each pair then overwrites byte1
                        // and byte2, which is all a 16-bit view reads.
                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[5];
                        ByteConverter.byte2 = received[4];
                        ElectrometerSettings.Ch0PBAmp = (ushort)ByteConverter.ushort1;
                        ByteConverter.byte1 = received[7];
                        ByteConverter.byte2 = received[6];
                        ElectrometerSettings.Ch0NBAmp = (ushort)ByteConverter.ushort1;

                        ByteConverter.byte1 = received[9];
                        ByteConverter.byte2 = received[8];
                        ElectrometerSettings.Ch1PBAmp = (ushort)ByteConverter.ushort1;
                        ByteConverter.byte1 = received[11];
                        ByteConverter.byte2 = received[10];
                        ElectrometerSettings.Ch1NBAmp = (ushort)ByteConverter.ushort1;

                        ByteConverter.byte1 = received[13];
                        ByteConverter.byte2 = received[12];
                        // TLow, together with TMLow read below, sets the pulse-size overflow limit
                        // in SendQuickUpdate3.
                        ElectrometerSettings.TLow = (short)ByteConverter.short1;
                        ByteConverter.byte1 = received[15];
                        ByteConverter.byte2 = received[14];
                        ElectrometerSettings.THigh = (short)ByteConverter.short1;

                        ByteConverter.byte1 = received[17];
                        ByteConverter.byte2 = received[16];
                        ElectrometerSettings.SampsPerSamp = (ushort)ByteConverter.ushort1;
                        ByteConverter.byte1 = received[19];
                        ByteConverter.byte2 = received[18];
                        ElectrometerSettings.SnapChans = (ushort)ByteConverter.ushort1;

                        //Add the high voltage settings
                        ByteConverter.byte1 = received[21];
                        ByteConverter.byte2 = received[20];
                        ElectrometerSettings.HV_Set = (short)ByteConverter.short1;

                        ByteConverter.byte1 = received[23];
                        ByteConverter.byte2 = received[22];
                        ElectrometerSettings.TMLow = (short)ByteConverter.short1;
                        ByteConverter.byte1 = received[25];
                        ByteConverter.byte2 = received[24];
                        ElectrometerSettings.TMHigh = (short)ByteConverter.short1;
                        ByteConverter.byte1 = received[27];
                        ByteConverter.byte2 = received[26];
                        ElectrometerSettings.dV = (ushort)ByteConverter.ushort1;
                        ByteConverter.byte1 = received[29];
                        ByteConverter.byte2 = received[28];
                        // Xfer feeds the pulsed-versus-continuous ratio in SendQuickUpdate3.
                        ElectrometerSettings.Xfer = (ushort)ByteConverter.ushort1;
                        ByteConverter.byte1 = received[31];
                        ByteConverter.byte2 = received[30];
                        ElectrometerSettings.HVPer = (short)ByteConverter.short1;

                        END_TIMING("GetElectrometerSettings");
                        return CommandReturn.Ack;
                    }
                }
            }
            return CommandReturn.NotSuccessful;
        }


        #endregion
        #region Factory Calibration

        public override Array GetVersion()
        {
            TRC.MODULE_INIT("PCElectometerDevice.GetVersion()");
            uint[] NewArray = new uint[1];
            // Each call queries the interface board, which also refreshes U_TIME, DoSQU_3 and the
            // firmware flags as a side effect.
            if (this.GetDeviceInfo(ref this.PCInterFaceBoardDeviceInfo) == CommandReturn.DataReturned)
            {
                NewArray[0] = PCInterFaceBoardDeviceInfo.AppVer;
            }
            else
            {
                NewArray[0] = 0;
            }
            return NewArray;
        }
        #endregion

        /// <summary>
        /// Four big-endian signed 32-bit values: K0, L0, K1, L1. Needs at least 20 bytes.
        /// </summary>
        public CommandReturn ReadKandL(byte ID)
        {
            byte[] received = new byte[0];
            UInt32 Length = 0;
            byte[] data = new byte[1];
            byte[] command;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();

                    data[0] = 0;
                    command = this.BuildPacket((byte)0, SourceID, ID, (byte)0, (byte)cmdGetElectrometerKLConstants, data);
                    received = this.SendReceive(command, ref Length);
                    END_TIMING("ReadKandL");
                    // K and L change only for a reply of 20 bytes or more. A shorter reply returns
                    // NotSuccessful and leaves them alone.
                    if (received.Length > 4 && received.Length >= 20)
                    {
                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[4]; ByteConverter.byte2 = received[5]; ByteConverter.byte3 = received[6]; ByteConverter.byte4 = received[7];
                        ByteConverter.ChangeEndian();
                        this.K[0] = (int)ByteConverter.int1;

                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[8]; ByteConverter.byte2 = received[9]; ByteConverter.byte3 = received[10]; ByteConverter.byte4 = received[11];
                        ByteConverter.ChangeEndian();
                        this.L[0] = (int)ByteConverter.int1;

                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[12]; ByteConverter.byte2 = received[13]; ByteConverter.byte3 = received[14]; ByteConverter.byte4 = received[15];
                        ByteConverter.ChangeEndian();
                        this.K[1] = (int)ByteConverter.int1;

                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[16]; ByteConverter.byte2 = received[17]; ByteConverter.byte3 = received[18]; ByteConverter.byte4 = received[19];
                        ByteConverter.ChangeEndian();
                        this.L[1] = (int)ByteConverter.int1;
                        return (CommandReturn)received[3];
                    }
                }
            }
            return CommandReturn.NotSuccessful;
        }

        /// <summary>
        /// Sends one bucket DAC value to the chosen DAC in 3 data bytes; for example, 291 goes out
        /// as 0x01, 0x23 after the selector. Unlike SetDACValues, it leaves ElectrometerSettings
        /// unchanged.
        /// </summary>
        public CommandReturn SetBucketDac(byte ID, ElectrometerSettingsType.Dac WhichDac, short DACValue)
        {
            byte[] received;
            byte[] data = new byte[13];
            byte[] command;
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    // The DAC selector goes first, then the value big-endian.
                    ByteConverter.SetToDefault();
                    ByteConverter.short1 = DACValue;
                    data[0] = (byte)WhichDac;
                    data[1] = ByteConverter.byte2;
                    data[2] = ByteConverter.byte1;
                    command = this.BuildPacket((byte)3, SourceID, ID, (byte)0, (byte)cmdSetDACValue, data);
                    received = this.SendReceive(command, ref Length);
                    if (received.Length > 4)
                        return (CommandReturn)(received[3]);
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            return CommandReturn.NotSuccessful;
        }

        /// <summary>
        /// Allows the setting of the electrometer constants
        /// </summary>
        /// <param name="ID">Device id to send to</param>
        /// <param name="ValuesToSet">The structure that holds all the values to set</param>
        /// <returns>Command return object</returns>
        public CommandReturn SetElectrometerConstants(byte ID, ElectrometerConstantsType ValuesToSet)
        {
            TRC.MODULE_INIT("PCElectometerDevice.SetElectrometerConstants()");
            byte[] received;
            byte[] data = new byte[13];
            byte[] command;
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    ByteConverter.SetToDefault();
                    // The pulse count goes big-endian into data bytes 4 and 5, so 300 becomes
                    // 0x01, 0x2C.
                    ByteConverter.ushort1 = ValuesToSet.PulsesToMeasureBeforeUpdate;
                    data[0] = ValuesToSet.DischargePulseTime;
                    data[1] = ValuesToSet.ASTDelay;
                    data[2] = (byte)ValuesToSet.PulseDelayCheck;
                    data[3] = ValuesToSet.NULLDacEnable;
                    data[4] = ByteConverter.byte2;
                    data[5] = ByteConverter.byte1;
                
                    command = this.BuildPacket((byte)5, SourceID, ID, (byte)0, (byte)cmdSetElectrometerConstants, data);
                    received = this.SendReceive(command, ref Length);
                    END_TIMING("SetElectrometerConstants");
                    if (received.Length > 4)
                        return (CommandReturn)(received[3]);
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            return CommandReturn.NotSuccessful;
        }

        /// <summary>
        /// Writes the three signed thresholds that GetElectrometerConstants3 reads, each
        /// big-endian, in 6 data bytes.
        /// </summary>
        public CommandReturn SetElectrometerConstants3(byte ID, short sCH0ADCThreshold, short sCH1ADCThreshold, short sDeltaThreshold)
        {
            TRC.MODULE_INIT("PCElectometerDevice.SetElectrometerConstants3()");
            byte[] received;
            byte[] data = new byte[13];
            byte[] command;
            UInt32 Length=0;
            CommandReturn Retval = CommandReturn.NotSuccessful;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    ByteConverter.SetToDefault(); 
                    ByteConverter.short1 = sCH0ADCThreshold;
                    data[0] = ByteConverter.byte2; data[1] = ByteConverter.byte1;

                    ByteConverter.short1 = sCH1ADCThreshold;
                    data[2] = ByteConverter.byte2; data[3] = ByteConverter.byte1;

                    ByteConverter.short1 = sDeltaThreshold;
                    data[4] = ByteConverter.byte2; data[5] = ByteConverter.byte1; 

                    command = this.BuildPacket((byte)6, SourceID, ID, (byte)0, (byte)cmdSetElectrometerConstants3, data);
                    received = this.SendReceive(command, ref Length);
                    END_TIMING("SetElectrometerConstants3");
                    if (received.Length>4)
                        Retval = (CommandReturn)(received[3]);
                }   
            }
            return Retval;
        }

        #region Set Device Stuff

        /// <summary>
        /// Sets the High Voltage Reference
        /// </summary>
        public CommandReturn SetHighVoltage(byte ID, short VoltageValue)
        {
            byte[] received;
            byte[] data = new byte[13];
            byte[] command;
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    ByteConverter.SetToDefault();
                    ByteConverter.short1 = VoltageValue;
                    data[0] = ByteConverter.byte2;
                    data[1] = ByteConverter.byte1;
                    // Stored before sending, so block state 4 compares against this value even if
                    // the device refuses it. For example, −500 goes out as 0xFE, 0x0C.
                    RequestedHVTarget = VoltageValue;
                    command = this.BuildPacket((byte)2, SourceID, ID, (byte)0, (byte)cmdSetHighVoltageTarget, data);
                    received = this.SendReceive(command, ref Length);
                    if (received.Length > 4)
                        return (CommandReturn)(received[3]);
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            return CommandReturn.NotSuccessful;
        }

        /// <summary>
        /// Writes the thresholds and then the four bucket DACs to the analog board. Any threshold
        /// result other than NotSuccessful, including a device error code, lets the DAC step run.
        /// </summary>
        public CommandReturn SetElectrometerSettings()
        {
            CommandReturn retval = CommandReturn.NotSuccessful;
            DeviceInfoType DeviceInfo = this.AnalogChannelsBoardDeviceInfo;
            retval = SetThresholds(DeviceInfo, ElectrometerSettings);
            if (CommandReturn.NotSuccessful != retval)
            {
                ushort[] DACp = new ushort[2];
                ushort[] DACn = new ushort[2];
                DACp[0] = ElectrometerSettings.Ch0PBAmp;
                DACp[1] = ElectrometerSettings.Ch1PBAmp;
                DACn[0] = ElectrometerSettings.Ch0NBAmp;
                DACn[1] = ElectrometerSettings.Ch1NBAmp;

                // SetDACValues stops a busy device first and, once a reply arrives, copies the
                // values back into ElectrometerSettings.
                retval = SetDACValues(DeviceInfo.ID, DACp, DACn);
            }

            return retval;
        }

        /// <summary>
        /// Sets the threshold values for the device
        /// </summary>
        /// <param name="Device">Device to address in the electrometer system</param>
        /// <returns>Success</returns>
        public CommandReturn SetThresholds(DeviceInfoType Device, ElectrometerSettingsType ElectrometerSettings)
        {
            byte[] received;
            byte[] data = new byte[13];
            byte[] command;
            UInt32 Length=0;
            CommandReturn Retval = CommandReturn.NotSuccessful;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    // The parameter named ElectrometerSettings hides the field of the same name
                    // inside this method. Six 16-bit values go out big-endian: negative soft,
                    // positive soft, negative hard and positive hard thresholds, then minimum
                    // pulse height, then pulse delay check.
                    ByteConverter.SetToDefault();
                    ByteConverter.short1 = ElectrometerSettings.NegativeSoftThreshold;
                    data[0] = ByteConverter.byte2; data[1] = ByteConverter.byte1;

                    ByteConverter.short1 = ElectrometerSettings.PositiveSoftThreshold;
                    data[2] = ByteConverter.byte2; data[3] = ByteConverter.byte1;

                    ByteConverter.short1 = ElectrometerSettings.NegativeHardThreshold;
                    data[4] = ByteConverter.byte2; data[5] = ByteConverter.byte1;

                    ByteConverter.short1 = ElectrometerSettings.PositiveHardThreshold;
                    data[6] = ByteConverter.byte2; data[7] = ByteConverter.byte1;

                    ByteConverter.ushort1 = ElectrometerSettings.MinimumPulseHeight;
                    data[8] = ByteConverter.byte2; data[9] = ByteConverter.byte1;
                    //The following lines accommodate PCE5 and PCENEXT
                   
                    ByteConverter.ushort1 = ElectrometerSettings.PulseDelayCheck;
                    data[10] = ByteConverter.byte2; data[11] = ByteConverter.byte1;
                  

                    command = this.BuildPacket((byte)12, SourceID, (byte)Device.ID, (byte)0, (byte)cmdSetElectrometerThreshold, data);
                    received = this.SendReceive(command, ref Length);
                    if (received.Length > 4)
                        Retval = (CommandReturn)(received[3]);
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            return Retval;
        }

        
        /// <summary>
        /// Sets the update period of the device
        /// </summary>
        /// <param name="ID">Device id</param>
        /// <param name="PeriodValue">OLD period value*10000</param>
        /// <returns>Success</returns>
        public CommandReturn SetUpdatePeriod(byte ID, short PeriodValue)
        {
            TRC.MODULE_INIT("PCElectometerDevice.SetUpdatePeriod()");
            byte[] received;
            byte[] data = new byte[13];
            byte[] command;
            UInt32 Length=0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    ByteConverter.SetToDefault();
                    ByteConverter.short1 = PeriodValue;
                    // For example, 5000 goes out as 0x13, 0x88.
                    data[0] = ByteConverter.byte2; data[1] = ByteConverter.byte1;
                    command = this.BuildPacket((byte)2, SourceID, ID, (byte)0, (byte)cmdSetUpdatePeriod, data);
                    received = this.SendReceive(command, ref Length);
                    END_TIMING("SetUpdatePeriod");
                    if (received.Length > 4)
                        return (CommandReturn)(received[3]);
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            return CommandReturn.NotSuccessful;
        }

        /// <summary>
        /// Converts milliseconds to device ticks. For example, 500 ms / 0.1 gives 5000. The limit
        /// scales as √(500 / pceUpdatePeriod), so 500 gives a limit of 0.75 and 200 gives
        /// √2.5·0.75 ≈ 1.19. A period of 0 gives an infinite limit.
        /// </summary>
        public CommandReturn SetUpdatePeriodMS(byte ID, short PeriodValue)
        {
            short TranslatedPeriodValue;
            if (!DoSQU_3)
            {
                // For example, 500 ms gives 6250 ticks at 0.08 ms. Periods above about 2621 ms
                // here, or about 3276 ms with the 0.1 ms divisor, do not fit in a short.
                TranslatedPeriodValue = (short) ((double)PeriodValue / 0.08);
            }
            else
            {
                TranslatedPeriodValue = (short) ((double)PeriodValue / 0.1);
            }
            // The period and the limit are stored before the device answers, so they change even
            // if the command fails.
            pceUpdatePeriod = PeriodValue;
            AutoBcg_limit = Math.Sqrt(500.0 / pceUpdatePeriod) * AutoBcg_limitSetting;
            return SetUpdatePeriod(ID, (short)TranslatedPeriodValue);
        }

        /// <summary>
        /// These overrides send nothing and return an empty array.
        /// </summary>
        public override byte[] SetCapsIntegrate()
        {
            TRC.MODULE_INIT("PCElectometerDevice.SetCapsIntegrate()");
            byte[] received = new byte[0];
            return received;
        }

        public override byte[] SetCapsDischarge()
        {
            TRC.MODULE_INIT("PCElectometerDevice.SetCapsDischarge()");
            byte[] received = new byte[0];
            return received;
        }

        public override byte[] SetGain()
        {
            TRC.MODULE_INIT("PCElectometerDevice.SetGain()");
            byte[] received = new byte[0];
            return received;
        }

        public override byte[] SetBeamDelay(int onDelay, int offDelay)
        {
            TRC.MODULE_INIT("PCElectometerDevice.SetBeamDelay()");
            byte[] received = new byte[0];
            return received;
        }

        public override byte[] SetBeamThreshold(int onThreshold, int offThreshold)
        {
            TRC.MODULE_INIT("PCElectometerDevice.SetBeamThreshold()");
            byte[] received = new byte[0];
            return received;
        }

        /// <summary>
        /// Sets the Serial Number of the device
        /// </summary>
        /// <param name="serialNumber">Serial number to set</param>
        /// <returns>Device response array with elements - Success at end of array is signified with an Ack which is translated to a true on the caller side.</returns>
        public CommandReturn SetSerialNumber(uint ID, uint serialNumber)
        {
            TRC.MODULE_INIT("PCElectometerDevice.SetSerialNumber()");
            byte[] received;
            byte[] data = new byte[13];
            byte[] command;
            UInt32 Length=0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    ByteConverter.SetToDefault();
                    // The serial goes out big-endian, so 123456 becomes 00 01 E2 40. ID is cast to
                    // byte, so only its low 8 bits address the device.
                    ByteConverter.uint1 = serialNumber;
                    data[0] = ByteConverter.byte4;
                    data[1] = ByteConverter.byte3; data[2] = ByteConverter.byte2; data[3] = ByteConverter.byte1;
                    command = this.BuildPacket((byte)4, SourceID, (byte)ID, (byte)0, cmdSetSerialNumber, data);
                    received = this.SendReceive(command, ref Length);
                    END_TIMING("SetSerialNumber");
                    if (received.Length > 4)
                        return (CommandReturn)(received[3]);
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            return CommandReturn.NotSuccessful;
        }

        /// <summary>
        /// Sets the Revision number of the device
        /// </summary>
        /// <param name="ID">Device id to send to</param>
        /// <param name="revision">Revision number in ASCII</param>
        /// <returns>Device response array with elements - Success at end of array is signified with an Ack which is translated to a true on the caller side.</returns>
        public CommandReturn SetRevision(uint ID, string revision)
        {
            TRC.MODULE_INIT("PCElectometerDevice.SetRevision()");
            byte[] received;
            byte[] data = new byte[13];
            byte[] command;
            UInt32 Length=0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    // Only the first two characters are sent. A revision shorter than two
                    // characters throws.
                    char[] revchars = new char[4];
                    revchars = revision.ToCharArray();
                    data[0] = (byte)revchars[0]; data[1] = (byte)revchars[1];
                    command = this.BuildPacket((byte)2, SourceID, (byte)ID, (byte)0, cmdSetRevision, data);
                    received = this.SendReceive(command, ref Length);
                    END_TIMING("SetRevision");
                    if (received.Length > 4)
                        return (CommandReturn)(received[3]);
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            return CommandReturn.NotSuccessful;
        }

        /// <summary>
        /// Sets the DAC hardward thresholds and the update the current bucket dac values in the 1DPC NEXT Device
        /// </summary>
        /// <param name="ID">Device id to send to</param>
        /// <param name="DACp">Byte array that contains the positive dac values</param>
        /// <param name="DACn">Byte array that contains the negative dac values</param>
        /// <returns>Success</returns>
        public CommandReturn SetDACValues(uint ID, ushort[] DACp, ushort[] DACn)
        {
            TRC.MODULE_INIT("PCElectometerDevice.SetDACValues()");
            byte[] received;
            byte[] data = new byte[16];
            byte[] command;
            UInt32 Length=0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    // StopMeasuring re-enters the lock and sets State to 1, so a busy device is
                    // left in pause after the DACs are written.
                    if (IsBusy == true)
                    {
                        StopMeasuring();
                    }
                    BEGIN_TIMING();
                    ByteConverter.SetToDefault();
                    ByteConverter.ushort1 = DACp[0];
                    // Four 16-bit values go out big-endian, in the order channel 0 positive,
                    // channel 0 negative, channel 1 positive, channel 1 negative. Both arrays need
                    // at least two elements.
                    data[0] = ByteConverter.byte2; data[1] = ByteConverter.byte1;
                    ByteConverter.ushort1 = DACn[0];
                    data[2] = ByteConverter.byte2; data[3] = ByteConverter.byte1;

                    
                    ByteConverter.ushort1 = DACp[1];
                    data[4] = ByteConverter.byte2; data[5] = ByteConverter.byte1;
                    ByteConverter.ushort1 = DACn[1];
                    data[6] = ByteConverter.byte2; data[7] = ByteConverter.byte1;

                    command = this.BuildPacket((byte)8, SourceID, (byte)ID, (byte)0, cmdSetBucketDACAll, data);
                    received = this.SendReceive(command, ref Length);
                    END_TIMING("SetDACValues");
                    // ElectrometerSettings is updated whenever the reply is longer than 4 bytes,
                    // whatever return code it carries.
                    if (received.Length > 4)
                    {
                        //Update the members
                        this.ElectrometerSettings.Ch0PBAmp = DACp[0];
                        this.ElectrometerSettings.Ch0NBAmp = DACn[0];
                        this.ElectrometerSettings.Ch1PBAmp = DACp[1];
                        this.ElectrometerSettings.Ch1NBAmp = DACn[1];

                        return (CommandReturn)(received[3]);
                    }
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            return CommandReturn.NotSuccessful;
        }

        /// <summary>
        /// Sets the K and L constants of both channels
        /// </summary>
        /// <param name="ID">Device id to send to</param>
        /// <param name="localK">K values of channel 0 and 1</param>
        /// <param name="localL">L values of channel 0 and 1</param>
        /// <returns>Success</returns>
        public CommandReturn SetKLValues(uint ID, int[] localK, int[] localL)
        {
            TRC.MODULE_INIT("PCElectometerDevice.SetKLValues()");
            byte[] received;
            byte[] data = new byte[16];
            byte[] command; 
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                     // As in SetDACValues, a busy device is stopped and left in pause.
                     if (IsBusy == true)
                    {
                        StopMeasuring();
                    }

                    BEGIN_TIMING();
                    ByteConverter.SetToDefault();
                    ByteConverter.int1 = localK[0];
                    // K0, L0, K1 and L1 go out as big-endian 32-bit values, in the same order
                    // ReadKandL reads them back.
                    data[0] = ByteConverter.byte4; data[1] = ByteConverter.byte3; data[2] = ByteConverter.byte2; data[3] = ByteConverter.byte1;
                    ByteConverter.int1 = localL[0];
                    data[4] = ByteConverter.byte4; data[5] = ByteConverter.byte3; data[6] = ByteConverter.byte2; data[7] = ByteConverter.byte1;


                    ByteConverter.int1 = localK[1];
                    data[8] = ByteConverter.byte4; data[9] = ByteConverter.byte3; data[10] = ByteConverter.byte2; data[11] = ByteConverter.byte1;

                    ByteConverter.int1 = localL[1];
                    data[12] = ByteConverter.byte4; data[13] = ByteConverter.byte3; data[14] = ByteConverter.byte2; data[15] = ByteConverter.byte1;
                    command = this.BuildPacket((byte)16, SourceID, (byte)ID, (byte)0, cmdSetElectrometerKLConstants, data);
                    received = this.SendReceive(command, ref Length);
                    END_TIMING("SetKLValues");
                    if (received.Length > 4)
                    {
                        //Update the members
                        K[0] = localK[0];
                        L[0] = localL[0];
                        K[1] = localK[1];
                        L[1] = localL[1];

                        return (CommandReturn)(received[3]);
                    }
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            return CommandReturn.NotSuccessful;
        }
        #endregion

        #region IsAttached

        /// <summary>
        /// This function attempts to determine if the device in question is attached by using the simple GetSerialNumber routine
        /// </summary>
        /// <param name="portName">String name of the port to talk to RS232Comm has portnames</param>
        /// <returns>Is attached success or fail</returns>
        public override bool IsAttached(string portName)
        {
            TRC.MODULE_INIT("PCElectometerDevice.IsAttached(" + portName + ")");
            lock (this)
            {
                // When no port is connected, nothing is sent and the method falls through to
                // return true.
                if (this.IsConnected == true)
                {
                    // The port name is changed on the connected port before the query is sent.
                    m_port.PortName = portName;
                    try
                    {
                        CommandReturn Retval = this.GetDeviceInfo(ref this.PCInterFaceBoardDeviceInfo);
                        if (Retval == CommandReturn.DataReturned)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception e)
                    {
                        TRC.TRACE("PCElectometerDevice.IsAttached(" + portName + ")", "Caught exception: " + e.Message + ". Return false.");
                        // The port is closed before the exception is passed on to the caller.
                        if (this.IsConnected == true)
                        {
                            m_port.Close();
                        }
                        throw;
                    }
                }
            }
            TRC.TRACE("PCElectometerDevice.IsAttached(" + portName + ")", "Device attached. Return true.");
            return true;
        }

        /// <summary>
        /// Closes any open port, renames it and then tries to read the serial and version to check
        /// which device is attached.
        /// </summary>
        public bool IsAttached_Real(string portName)
        {
            TRC.MODULE_INIT("PCElectometerDevice.IsAttached(" + portName + ")");
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    m_port.Close();
                }
                m_port.PortName = portName;
                try
                {
                    // GetSerialNum and GetVersion return uint arrays, so this byte[] cast throws
                    // and ends in the catch.
                    byte[] SerialNum = (byte[])(object)(GetSerialNum());
                    byte[] FWVer = (byte[])(object)(GetVersion());
                    if (SerialNum.Length > 7)
                    {
                        // The serial is bytes 4–7 read big-endian, so 00 00 30 39 gives 12345.
                        UInt64 ActualSerialNum = (ulong)SerialNum[7] + ((ulong)SerialNum[6]*256) + ((ulong)SerialNum[5]*256*256) + ((ulong)SerialNum[4]*256*256*256);
                        // ModelNum is bytes 6–7 as a 16-bit value divided by 1000 with integer
                        // division, so 6123 gives 6.
                        UInt16 ModelNum = (ushort)((FWVer[7] + (FWVer[6] * 256))/1000);
                        UInt16 FWNum = (ushort)(FWVer[5] + (FWVer[4] * 256));

                        if (ModelNum == 6)
                        {
                            //Found DQA2 but this is a 1DPc class instance.
                            TRC.TRACE("PCElectometerDevice.IsAttached(" + portName + ")", "Dqa2 device found. Return false.");
                            return false;
                        }

                        this.FirmwareVersion = FWNum.ToString();
                        // A stored serial of 0 accepts any device. Otherwise the two serials must
                        // match.
                        if (this.SerialNumber != 0 && this.SerialNumber != ActualSerialNum)
                        {
                            return false;
                        }
                        this.SerialNumber = ActualSerialNum;
                    }
                    else
                    {
                        TRC.TRACE("PCElectometerDevice.IsAttached(" + portName + ")", "No valid serial number found. Return false.");
                        return false;
                    }
                }
                catch (Exception e)
                {
                    TRC.TRACE("PCElectometerDevice.IsAttached(" + portName + ")", "Caught exception: " + e.Message + ". Return false.");
                    if (this.IsConnected == true)
                    {
                        m_port.Close();
                    }
                    throw;
                }
            }
            TRC.TRACE("PCElectometerDevice.IsAttached(" + portName + ")", "Device attached. Return true.");
            return true;
        }

        #endregion



        /// <summary>
        /// Returns device name
        /// </summary>
        /// <returns>Name of Device</returns>
        public override string DeviceName()
        {
            TRC.MODULE_INIT("PCElectometerDevice.DeviceName()");
            return "PCElectrometer";
        }


        /// <summary>
        /// Returns type number section of device serial number
        /// </summary>
        /// <returns></returns>
        public override string DeviceType()
        {
            TRC.MODULE_INIT("PCElectometerDevice.DeviceType()");
            return "1014";
        }

        /// <summary>
        /// Redirects to a start measuring
        /// </summary>
        /// <returns>Byte array for the device return</returns>
        public override byte[] StartBackground()
        {
            TRC.MODULE_INIT("PCElectometerDevice.StartBackground()");
            // Starting the background runs the normal start, which sets State 3 rather than pause.
            return this.StartMeasuring();
        }

        
        /// <summary>
        /// Gets the factory calibration constant of the device.
        /// </summary>
        /// <returns>Raw device reply</returns>
        public override Array GetFactoryCalibration()
        {
            TRC.MODULE_INIT("PCElectometerDevice.GetFactoryCalibration()");
            byte[] received = new byte[0];
            UInt32 Length=0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    received = this.SendReceive(cmdGetFactoryCalibration, ref Length);
                    END_TIMING("GetFactoryCalibration");
                    // Length is the port frame length. The last byte read here is byte 243, inside
                    // the 246 required.
                    if (Length >= 246)
                    {
                        // Defaults are set first and then overwritten by the parsed values.
                        this.FactoryCalibration.dblCalibrationFactors[0] = 1;
                        this.FactoryCalibration.dblCalibrationFactors[1] = 1;

                        this.FactoryCalibration.calDate = System.DateTime.Today;
                        this.FactoryCalibration.calTime = System.DateTime.Now;
                        this.FactoryCalibration.calDateTime = System.DateTime.Now;
                        this.FactoryCalibration.calComments = "";

                        this.ByteConverter.SetToDefault();
                        this.ByteConverter.byte1 = received[4];
                        this.ByteConverter.byte2 = received[5];
                        this.ByteConverter.byte3 = received[6];
                        this.ByteConverter.byte4 = received[7];

                        // The factor bytes are read in wire order with no ChangeEndian call,
                        // unlike the GetDeviceInfo fields. Any 0xFF among them makes the factor
                        // fall back to 1.
                        this.FactoryCalibration.dblCalibrationFactors[0] = this.ByteConverter.float1;
                        if (received[4] == 255 || received[5] == 255 || received[6] == 255 || received[7] == 255) this.FactoryCalibration.dblCalibrationFactors[0] = 1;
                        this.ByteConverter.SetToDefault();
                        this.ByteConverter.byte1 = received[8];
                        this.ByteConverter.byte2 = received[9];
                        this.ByteConverter.byte3 = received[10];
                        this.ByteConverter.byte4 = received[11];
                        this.FactoryCalibration.dblCalibrationFactors[1] = this.ByteConverter.float1;
                        if (received[8] == 255 || received[9] == 255 || received[10] == 255 || received[11] == 255) this.FactoryCalibration.dblCalibrationFactors[1] = 1;
                        // Copying the factors into ACf is what makes them take part in every
                        // current and charge formula.
                        this.ACf[0] = this.FactoryCalibration.dblCalibrationFactors[0];
                        this.ACf[1] = this.FactoryCalibration.dblCalibrationFactors[1];

                        this.ByteConverter.SetToDefault();
                        this.ByteConverter.byte1 = received[12];
                        this.ByteConverter.byte2 = received[13];
                        this.ByteConverter.byte3 = received[14];
                        this.ByteConverter.byte4 = received[15];
                        this.ByteConverter.byte5 = received[16];
                        this.ByteConverter.byte6 = received[17];
                        this.ByteConverter.byte7 = received[18];
                        this.ByteConverter.byte8 = received[19];
                        // DateTime.FromOADate throws ArgumentException for an out-of-range value,
                        // and this reader has no catch around it.
                        this.FactoryCalibration.calDateTime = System.DateTime.FromOADate(this.ByteConverter.double1);
                        // The whole days give the date and the fraction gives the time of day.
                        Int32 iDate = (Int32)this.ByteConverter.double1;
                        this.FactoryCalibration.calDate = System.DateTime.FromOADate((double)iDate);
                        this.FactoryCalibration.calTime = System.DateTime.FromOADate(this.ByteConverter.double1 - iDate);
                        string sTemp;
                        
                        // Each reply byte becomes one char, so any zero bytes stay in calComments
                        // as NUL characters.
                        sTemp = new string(new char[224]); //sizeof(dataComment) = 224
                        char[] cTemp;
                        cTemp = sTemp.ToCharArray();
                        for (int i = 0; i < 224; i++)
                        {
                            cTemp[i] = (char)received[20 + i];
                        }
                        string sStringy = new string(cTemp);
                        this.FactoryCalibration.calComments = sStringy;
                    }
                }
            }

            // Returns the raw reply whether or not it was long enough to parse.
            return received;
        }
        /// <summary>
        /// Stores the given factory calibration to the device
        /// </summary>
        /// <param name="CalibrationInfo">Byte array to store to device!</param>
        /// <param name="ByteCount">Number of bytes to store, pads rest with zeros if needed</param>
        /// <returns>success or does it</returns>
        public byte[] StoreFactoryCalibration(byte[] CalibrationInfo, UInt32 ByteCount)
        {
            byte[] received;
            byte[] command;
            UInt32 Length=0;
            // ClearCalibration runs first under its own lock. This method itself takes no lock and
            // does not check IsConnected, so BuildPacket throws when no port is open.
            ClearCalibration();
            command = this.BuildPacket((UInt16)ByteCount, SourceID, (byte)AnalogChannelsBoardDeviceInfo.ID, (byte)0, (byte)cmdSetStoreFactoryCalibration, CalibrationInfo);
            // SendReceive overwrites Length with the port's frame length.
            Length = (UInt32)command.Length;
            received = this.SendReceive(command, ref Length);
            return received;
        }

        /// <summary>
        /// Clears the device calibration
        /// </summary>
        /// <returns>Success</returns>
        public Array ClearCalibration()
        {
            TRC.MODULE_INIT("PCElectometerDevice.ClearCalibration()");
            byte[] received = new byte[0];
            UInt32 Length=0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    received = this.SendReceive(cmdClearCalibration, ref Length);
                    END_TIMING("ClearCalibration");
                }
            }
            return received;
        }

        /// <summary>
        /// Lab Calibration Function - Gets read values
        /// </summary>
        /// <returns>Success</returns>
        public Array GetLaboratoryCalibration()
        {
            TRC.MODULE_INIT("PCElectometerDevice.GetLaboratoryCalibration()");
            byte[] received = new byte[0];
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    received = this.SendReceive(cmdGetLaboratoryCalibration, ref Length);
                    END_TIMING("GetLaboratoryCalibration");
                    // Needs 22 bytes. A date containing any 0xFF byte becomes DateTime.MinValue,
                    // and a date that fails to convert becomes the current time.
                    if (Length >= 22)
                    {
                        this.LaboratoryCalibration.dblCalibrationFactors[0] = 1;
                        this.LaboratoryCalibration.dblCalibrationFactors[1] = 1;

                        this.LaboratoryCalibration.calDate = System.DateTime.Today;
                        this.LaboratoryCalibration.calTime = System.DateTime.Now;
                        this.LaboratoryCalibration.calDateTime = System.DateTime.Now;
                        this.ByteConverter.SetToDefault();
                        this.ByteConverter.byte1 = received[4];
                        this.ByteConverter.byte2 = received[5];
                        this.ByteConverter.byte3 = received[6];
                        this.ByteConverter.byte4 = received[7];
                        this.LaboratoryCalibration.dblCalibrationFactors[0] = this.ByteConverter.float1;

                        if (received[4] == 255 || received[5] == 255 || received[6] == 255 || received[7] == 255) this.LaboratoryCalibration.dblCalibrationFactors[0] = 1;
                        this.ByteConverter.SetToDefault();
                        this.ByteConverter.byte1 = received[8];
                        this.ByteConverter.byte2 = received[9];
                        this.ByteConverter.byte3 = received[10];
                        this.ByteConverter.byte4 = received[11];
                        this.LaboratoryCalibration.dblCalibrationFactors[1] = this.ByteConverter.float1;

                        if (received[8] == 255 || received[9] == 255 || received[10] == 255 || received[11] == 255) this.LaboratoryCalibration.dblCalibrationFactors[1] = 1;
                        this.ByteConverter.SetToDefault();
                        this.ByteConverter.byte1 = received[12];
                        this.ByteConverter.byte2 = received[13];
                        this.ByteConverter.byte3 = received[14];
                        this.ByteConverter.byte4 = received[15];
                        this.ByteConverter.byte5 = received[16];
                        this.ByteConverter.byte6 = received[17];
                        this.ByteConverter.byte7 = received[18];
                        this.ByteConverter.byte8 = received[19];

                        if (received[12] == 255 || received[13] == 255 || received[14] == 255 || received[15] == 255 || received[16] == 255 || received[17] == 255 || received[18] == 255 || received[19] == 255)
                        {
                            this.LaboratoryCalibration.calDateTime = System.DateTime.MinValue;
                        }
                        else
                        {
                            try
                            {
                                this.LaboratoryCalibration.calDateTime = System.DateTime.FromOADate(this.ByteConverter.double1);
                            }
                            catch
                            {
                                this.LaboratoryCalibration.calDateTime = System.DateTime.Now;
                            }

                        }
                        // calDate takes the date part. calTime comes from ToLocalTime, which
                        // shifts a parsed value of Unspecified kind as if it were UTC but leaves
                        // DateTime.Now, which is of Local kind, unchanged.
                        this.LaboratoryCalibration.calDate = this.LaboratoryCalibration.calDateTime.Date;
                        this.LaboratoryCalibration.calTime = this.LaboratoryCalibration.calDateTime.ToLocalTime();
                    }
                }
            }
            return received;
        }

        /// <summary>
        /// Stores the given Lab calibration to the device
        /// </summary>
        /// <param name="CalibrationInfo">Byte array to store to device, pads rest with zeros if needed</param>
        /// <returns>success or does it</returns>
        public byte[] StoreLaboratoryCalibration(byte[] CalibrationInfo, UInt32 ByteCount)
        {
            byte[] received;
            byte[] command;
            UInt32 Length = 0;
            // Unlike StoreFactoryCalibration, this does not clear the calibration first.
            command = this.BuildPacket((UInt16)ByteCount, SourceID, (byte)AnalogChannelsBoardDeviceInfo.ID, (byte)0, cmdSetStoreLaboratoryCalibration, CalibrationInfo);
            Length = (UInt32)command.Length;
            received = this.SendReceive(command, ref Length);
            return received;
        }

        #region Test Functions
        /// <summary>
        /// This function sets the device in test mode and records 20 pulses for a given bucket dac setting
        /// note, DAC values are set in here and need to be returned back to where they were 
        /// </summary>
        /// <param name="ID">Device ID</param>
        /// <param name="chan">T4 ADC Channel to use (ch 0 or ch1)</param>
        /// <param name="threshold">ADC threshold (counts) to use, 16 bit input, output, but threshold is only 12 bits</param>
        /// <param name="initDACval">Initial DAC value to use, must be 12 bits</param>
        /// <param name="DACinc">Amount the tester increments the DAC between readings</param>
        /// <returns>Success or not</returns>
        public CommandReturn TestMode4(byte ID, char chan, short threshold, short initDACval, short DACinc)
        {
            TRC.MODULE_INIT("PCElectometerDevice.TestMode4()");
            byte[] received;
            byte[] data = new byte[13];
            byte[] command; 
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    ByteConverter.SetToDefault();
                    // Compares with the character codes 0 and 1, not '0' and '1'. Anything else is
                    // sent as channel 0.
                    if (chan != 0 && chan != 1) chan = '\0'; //force 0 if not 0 or 1
                    data[0] = (byte)chan;
                    ByteConverter.short1 = threshold;
                    // For example, a threshold of 2048 goes out as 0x08, 0x00. The three values
                    // fill data bytes 1–6 after the channel byte, 7 bytes in all.
                    data[1] = ByteConverter.byte2; data[2] = ByteConverter.byte1;
                    ByteConverter.short1 = initDACval;
                    data[3] = ByteConverter.byte2; data[4] = ByteConverter.byte1;
                    ByteConverter.short1 = DACinc;
                    data[5] = ByteConverter.byte2; data[6] = ByteConverter.byte1;
                    command = this.BuildPacket((byte)7, SourceID, ID, (byte)0, (byte)cmdTestDAC2, data);
                    received = this.SendReceive(command, ref Length);
                    END_TIMING("TestMode4");
                    if (received.Length > 4)
                    {
                        // Twenty big-endian 32-bit readings from byte 4. Success also requires
                        // byte 3 to echo the command number.
                        if (received.Length >= 84)  //Data should be 80 bytes
                        {
                            for (int i = 0; i < 20; i++)
                            {
                                ByteConverter.SetToDefault();
                                // Bytes are loaded from the end of each 4-byte group toward its
                                // start, so each reading is read big-endian.
                                ByteConverter.byte1 = received[i * 4 + 7];
                                ByteConverter.byte2 = received[i * 4 + 6];
                                ByteConverter.byte3 = received[i * 4 + 5];
                                ByteConverter.byte4 = received[i * 4 + 4];
                                Mode4Data[i] = ByteConverter.int1;
                            }
                            if (received[3] == cmdTestDAC2)
                                return CommandReturn.DataReturned;
                            else
                                return CommandReturn.NotSuccessful;
                        }
                        else
                        {
                            return CommandReturn.NotSuccessful;
                        }
                    }
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            return CommandReturn.NotSuccessful;
        }

        #endregion

        #region Testing Code
        /// <summary>
        /// Used for testing code
        /// </summary>
        public void Test()
        {
            // Runs Do_CRC16_CCITT over each prebuilt frame, leaving out its last two bytes. Any
            // return value is discarded.
            GalteTia.Device.Interface.Communications.CommProtocol Protocol = new GalteTia.Device.Interface.Communications.CommProtocol();
            Protocol.PacketVerifier.Do_CRC16_CCITT(cmdAck, (ushort)(cmdAck.Length - 2));
            Protocol.PacketVerifier.Do_CRC16_CCITT(cmdNoComply, (ushort)(cmdNoComply.Length - 2));
            Protocol.PacketVerifier.Do_CRC16_CCITT(cmdStopMeasuring, (ushort)(cmdStopMeasuring.Length - 2));
            Protocol.PacketVerifier.Do_CRC16_CCITT(cmdStartMeasuring, (ushort)(cmdStartMeasuring.Length - 2));
            Protocol.PacketVerifier.Do_CRC16_CCITT(cmdSendQuickUpdate, (ushort)(cmdSendQuickUpdate.Length - 2));
            Protocol.PacketVerifier.Do_CRC16_CCITT(cmdElecReadSettings, (ushort)(cmdElecReadSettings.Length - 2));
            Protocol.PacketVerifier.Do_CRC16_CCITT(cmdTransducerSensorRead, (ushort)(cmdTransducerSensorRead.Length - 2));
            Protocol.PacketVerifier.Do_CRC16_CCITT(cmdElectrometerReadConstants, (ushort)(cmdElectrometerReadConstants.Length - 2));
            Protocol.PacketVerifier.Do_CRC16_CCITT(cmdSendQuickUpdate2, (ushort)(cmdSendQuickUpdate2.Length - 2));
            Protocol.PacketVerifier.Do_CRC16_CCITT(cmdSendQuickUpdate3, (ushort)(cmdSendQuickUpdate3.Length - 2));
            Protocol.PacketVerifier.Do_CRC16_CCITT(cmdClearCalibration, (ushort)(cmdClearCalibration.Length - 2));
            Protocol.PacketVerifier.Do_CRC16_CCITT(cmdGetFactoryCalibration, (ushort)(cmdGetFactoryCalibration.Length - 2));
            Protocol.PacketVerifier.Do_CRC16_CCITT(cmdGetLaboratoryCalibration, (ushort)(cmdGetLaboratoryCalibration.Length - 2));
        }
        #endregion

        #region Timing Code
        /// <summary>
        /// Restarts the shared stopwatch, so a nested call also restarts it for the outer caller.
        /// </summary>
        private void BEGIN_TIMING()
        {
            stopWatch.Stop();
            stopWatch.Reset();
            stopWatch.Start();
        }

        /// <summary>
        /// Reads the elapsed ticks into a local variable only.
        /// </summary>
        private void END_TIMING(string methodName)
        {
            long l = stopWatch.ElapsedTicks;
        }
        #endregion

        /// <summary>
        /// Stops measuring, flashes the analog board (0xFD) and then the interface board (0xFE)
        /// from the same file, and restarts measuring whatever the result. Blocks the calling
        /// thread for the whole transfer.
        /// </summary>
        public void FirmwareDownload(string FileName)
        {
            int ret;
            int ret2;
            if (rtbTextBox != null)
                rtbTextBox.SelectionFont = new Font("Times New Roman", 10, FontStyle.Regular);
            PostTextBoxMessage(Color.White, "Updating PCE device firmware...\n");

            // StopMeasuring sets State 1 before the uploads. The StartMeasuring call at the end
            // sets State 3 and resets the previous counters.
            StopMeasuring();
            doingFirmwareDownload = true;

            // The analog board is flashed before the interface board, and a failure on the first
            // does not stop the attempt on the second.
            ret = UploadMushFile(FileName, 0xFD);
            ret2 = UploadMushFile(FileName, 0xFE);

            if (ret == 0 && ret2 == 0)
                PostTextBoxMessage(Color.White, "PCE device Firmware update complete...\n");
            else
                PostTextBoxMessage(Color.Red, "PCE device Firmware update FAILED...\n");

            doingFirmwareDownload = false;
            StartMeasuring();
        }
        /// <summary>
        /// Handles the firmware upload of a firmware file
        /// </summary>
        /// <returns>Success</returns>
        private int UploadMushFile(string FileName, int ID)
        {
            int ret = 0; //Return status 0 = good
            UInt32 Length = 0;
            byte[] data = new byte[64];
            byte[] command;
            byte[] received;

            PostTextBoxMessage(Color.White, "Beginning firmware update for Board ID " + ID + "\n");
            // A missing or unreadable file throws from the FileStream constructor before anything
            // is sent.
            FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read);
            

            int fileLength = (int)fs.Length;
            // The image must be exactly 139264 bytes. Shorter files fail early, and longer ones
            // fail the read-size check.
            int expectedLength = 139264;
            if (fileLength < expectedLength)
            {
                PostTextBoxMessage(Color.Red, "Firmware file is the wrong size\n");
                ret = 1;
                return ret;
            }

            byte[] mushfile = new byte[expectedLength];
            int p = 0;
            int n;
            // Reads until the buffer is full. If the file still has bytes, the buffer doubles and
            // reading goes on, so p ends as the full file length.
            while ((n = fs.Read(mushfile, p, mushfile.Length - p)) > 0)
            {
                p += n;
                if (p == mushfile.Length)
                {
                    // Reading one more byte shows whether the file is longer than the buffer.
                    int c = fs.ReadByte();
                    if (c == -1)    //'fs' read all bytes
                        break;
                    //'fs' has more bytes to read, resize buffer:

                    byte[] mushfile2 = new byte[mushfile.Length * 2];
                    Array.Copy(mushfile, mushfile2, mushfile.Length);
                    mushfile2[p] = (byte)c;
                    mushfile = mushfile2;
                    p += 1;
                }
            }

            // A file longer than 139264 bytes ends here, because p counts every byte read.
            if (p != expectedLength)
            {
                PostTextBoxMessage(Color.Red, "error reading Firmware file - read the wrong size\n");
                ret = 2;
                return ret;
            }



            lock (this)
            {
                if (this.IsConnected == true)
                {
                    // Each error path below restores this timeout before returning.
                    int OldTime = this.ReadTimeout;
                    // The bootloader is entered only if GetDeviceInfo last reported the
                    // application running. The short 60 ms timeout suits a board that resets
                    // instead of replying. Error code 0x08 is accepted as a normal answer to that
                    // reset.
                    if (this.fwAppRunning == true)
                    {
                        PostTextBoxMessage(Color.Green, "Sector Execute Command (Bootloader) ... ");

                        data[0] = bSectorBootloader; // Sector 3 is bootloader

                        this.ReadTimeout = 60;
                        command = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorExecute, data);

                        received = SendReceive(command, ref Length);

                        if (received.Length > 4)
                        {
                            // Code 0, or code 1 with error byte 0x08, counts as the bootloader
                            // having started.
                            if (received[3] == (byte)0x00) // Return Code from packet protocol
                            {
                                //DWELL
                            }
                            else if (received[3] == (byte)0x01)
                            {
                                if (received[7] == (byte)0x08)// Special Return Code Error code
                                {
                                    //DWELL
                                }
                                else
                                {
                                    PostTextBoxMessage(Color.Red, "error with Sector Execute Command\n");
                                    ret = 3;
                                    this.ReadTimeout = OldTime;
                                    return ret;
                                }
                            }
                            else
                            {
                                PostTextBoxMessage(Color.Red, "error with Sector Execute Command\n");
                                ret = 3;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }
                            
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Execute Command\n");
                            ret = 4;
                            this.ReadTimeout = OldTime;
                            return ret;
                        }

                        PostTextBoxMessage(Color.White, "Success\n");
                    }

                    // Busy-waits 3 s for the board to settle. The lock is held and the UI does not
                    // repaint during the wait.
                    Int64 StartTime = System.Environment.TickCount + 3000;
                    do
                    {

                    }
                    while (System.Environment.TickCount < StartTime);

                    // Unlocking the RAM-code sector sends (0 << 1) | 1 = 1.
                    data[0] = (byte)((bSectorRamCode << 1) | bSectorActionUnlock);  // Sector 0 is RAM programming area, Action 1 is unlock

                    // Sector control replies get the longer 4000 timeout.
                    this.ReadTimeout = 4000;
                    PostTextBoxMessage(Color.Green, "Sector Control Command (RamCode unlock) ... ");
                    command = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorControl, data);

                    received = SendReceive(command, ref Length);

                    if (received.Length > 4)
                    {
                        // Return code 3 carries the sector lock bits in byte 5. An NCOMP reply
                        // (code 1 with detail 1) is accepted as done.
                        if (received[3] == (byte)0x03)// Return Code from packet protocol 
                        {
                            // Bit 4 of the lock-bits byte, mask 0x10, must be set after the
                            // unlock.
                            byte return0 = received[5];         //sector lock bits
                            byte return1 = (byte)(Math.Pow((double)2, (double)4));   //ramcode bit mask
                            if ((return1 & return0) == return1) //did we unlock the ramcode sector?
                            {
                                //SUCCESS
                            }
                            else
                            {
                                PostTextBoxMessage(Color.Red, "RamCode sector not unlocked\n");
                                ret = 5;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }

                        }
                        else if(received[3] == (byte)0x01)
                        {
                            if (received[7] == (byte)0x01)// Special Return Code Error code - NCOMP
                            {
                                PostTextBoxMessage(Color.Yellow, "(NCOMP) ");
                                //SUCCESS
                            }
                            else
                            {
                                PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                                ret = 6;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                            ret = 6;
                            this.ReadTimeout = OldTime;
                            return ret;
                        }
                        
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                        ret = 7;
                        this.ReadTimeout = OldTime;
                        return ret;
                    }
                    PostTextBoxMessage(Color.White, "Success\n");

                    Int64 StartTime2 = System.Environment.TickCount + 3000;
                    do
                    {

                    }
                    while (System.Environment.TickCount < StartTime2);

                    PostTextBoxMessage(Color.Green, "Downloading firmware (part 1) ... ");
                    //WRITE RAM 5872
                    UInt64 i1, a1;
                    UInt64 p1;
                    // Part 1 copies 5872 bytes from file offset 1296 to address 9488 in 32-byte
                    // blocks. A block whose bytes sum to 0x1FE0 (32 × 0xFF) is skipped as blank.
                    // A write that gets no reply or an error reply stops the download.
                    for (i1 = 0, a1 = 9488; i1 < 5872; i1 += 32, a1 += 32)
                    {
                        data[0] = 0x00;
                        data[1] = 0x00;

                        // Only a 16-bit address is sent, and bytes 0 and 1 stay zero. For example,
                        // 9488 goes out as 00 00 25 10.
                        data[2] = (byte)((a1 >> 8) & 0xFF);
                        data[3] = (byte)(a1 & 0xFF);

                        char n1;
                        // All blocks are 32 bytes except the last, which holds the remaining 16
                        // bytes, since 5872 = 183·32 + 16.
                        if ((i1 + 32) < 5872)
                            n1 = (char)32;
                        else
                            n1 = (char)(5872 - i1);

                        p1 = 0;
                        // The loop copies each byte into the packet and adds it to p1 in the same
                        // step.
                        for (ulong j1 = 0; j1 < n1; p1 += data[4 + j1] = mushfile[1296 + i1 + j1], j1++) ;

                        // Only a full 32-byte block can reach 0x1FE0. The 16-byte tail sums to at
                        // most 0xFF0, so it is always written.
                        if (p1 != 0x1FE0)
                        {
                            // The data length is the 4 address bytes plus the block, which is 36
                            // for a full block.
                            command = BuildPacket((byte)(4 + n1), SourceID, (byte)ID, 0, bCmdWriteMemory, data);
                            received = SendReceive(command, ref Length);
                            // Return code 1 fails the download, and any other code is accepted.
                            if (received.Length <= 4 || received[3] == (byte)0x01)
                            {
                                PostTextBoxMessage(Color.Red, "error with Write Memory Command\n");
                                ret = 25;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }
                        }
                    }
                    PostTextBoxMessage(Color.White, "Success\n");

                    Int64 StartTime3 = System.Environment.TickCount + 3000;
                    do
                    {

                    }
                    while (System.Environment.TickCount < StartTime3);

                    // Locking sends (0 << 1) | 0 = 0, and success needs bit 4 clear in the reply.
                    data[0] = (byte)(bSectorRamCode << 1);  //sector 0 is Ram Programming area, 0 is sector lock
                    this.ReadTimeout = 4000;
                    PostTextBoxMessage(Color.Green, "Sector Control Command (RamCode lock) ... ");
                    command = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorControl, data);

                    received = SendReceive(command, ref Length);

                    if (received.Length > 4)
                    {
                        if (received[3] == (byte)0x03)// Return Code from packet protocol 
                        {    
                            byte return0 = received[5];		    //sector lock bits
                            byte return1 = (byte)(Math.Pow((double)2, (double)4));   //ramcode bit mask
                            if ((return1 & return0) == 0) //did we lock the sector?
                            {
                                //SUCCESS
                            }
                            else
                            {
                                PostTextBoxMessage(Color.Red, "RamCode sector not locked\n");
                                ret = 8;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }
                        }
                        else if(received[3] == (byte)0x01)
                        {
                            if (received[7] == (byte)0x01)// Special Return Code Error code - NCOMP
                            {
                                PostTextBoxMessage(Color.Yellow, "(NCOMP) ");
                                //SUCCESS
                            }
                            else
                            {
                                PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                                ret = 9;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                            ret = 9;
                            this.ReadTimeout = OldTime;
                            return ret;
                        }
                        
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                        ret = 10;
                        this.ReadTimeout = OldTime;
                        return ret;
                    }
                    PostTextBoxMessage(Color.White, "Success\n");

                    Int64 StartTime4 = System.Environment.TickCount + 3000;
                    do
                    {

                    }
                    while (System.Environment.TickCount < StartTime4);

                    // Executes sector 0 with the 60 timeout. Any reply longer than 4 bytes is
                    // accepted, whatever its code.
                    data[0] = bSectorRamCode;
                    this.ReadTimeout = 60;
                    PostTextBoxMessage(Color.Green, "Sector Execute Command (RamCode) ... ");
                    command = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorExecute, data);

                    received = SendReceive(command, ref Length);


                    if (received.Length > 4)
                    {
                        //DWELL and should be in the ram code now....
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Execute Command\n");
                        ret = 11;
                        this.ReadTimeout = OldTime;
                        return ret;
                    }

                    PostTextBoxMessage(Color.White, "Success\n");

                    Int64 StartTime5 = System.Environment.TickCount + 3000;
                    do
                    {

                    }
                    while (System.Environment.TickCount < StartTime5);

                    //////////////BOOT SECTOR PART!
                    data[0] = (byte)((bSectorBootloader << 1) | bSectorActionUnlock); // Sector 3 is bootloader
                    this.ReadTimeout = 4000;

                    PostTextBoxMessage(Color.Green, "Sector Control Command (Bootloader unlock) ... ");
                    command = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorControl, data);

                    received = SendReceive(command, ref Length);

                    if (received.Length > 4)
                    {
                        if (received[3] == (byte)0x03)// Return Code from packet protocol
                        {
                            byte return0 = received[5];         //sector lock bits
                            // The bootloader sector uses bit 7, mask 0x80, of the lock-bits byte.
                            byte return1 =  (byte)(Math.Pow((double)2, (double)7));   //bootsector bit mask
                            if ((return1 & return0) == return1) //did we unlock the bootloader sector?
                            {
                                //SUCCESS
                            }
                            else
                            {
                                PostTextBoxMessage(Color.Red, "Bootloader sector not unlocked\n");
                                ret = 12;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }

                        }
                        else if (received[3] == (byte)0x01)
                        {
                            if (received[7] == (byte)0x01)// Special Return Code Error code - NCOMP
                            {
                                PostTextBoxMessage(Color.Yellow, "(NCOMP) ");
                                //SUCCESS
                            }
                            else
                            {
                                PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                                ret = 13;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                            ret = 13;
                            this.ReadTimeout = OldTime;
                            return ret;
                        }
                        
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                        ret = 14;
                        this.ReadTimeout = OldTime;
                        return ret;
                    }
                    PostTextBoxMessage(Color.White, "Success\n");

                    Int64 StartTime6 = System.Environment.TickCount + 3000;
                    do
                    {

                    }
                    while (System.Environment.TickCount < StartTime6);

                    PostTextBoxMessage(Color.Green, "Downloading firmware (part 2) ... ");
                    //WRITE BOOTLOADER
                    UInt64 i2, a2, p2;
                    // Part 2 copies 7168 bytes from file offset 131072 to address 0xE000 onward.
                    for (i2 = 0, a2 = 0xE000; i2 < 7168; i2 += 32, a2 += 32)
                    {
                        data[0] = 0x00;
                        data[1] = 0x00;

                        // Blocks run from 0xE000 to 0xFBE0 as 224 full 32-byte blocks, so the
                        // 16-bit address always fits.
                        data[2] = (byte)((a2 >> 8) & 0xFF);
                        data[3] = (byte)(a2 & 0xFF);

                        char n2;
                        if ((i2 + 32) < 7168)
                            n2 = (char)32;
                        else
                            n2 = (char)(7168 - i2);

                        p2 = 0;
                        for (ulong j2 = 0; j2 < n2; p2 += data[4 + j2] = mushfile[131072 + i2 + j2], j2++) ;

                        if (p2 != 0x1FE0)
                        {
                            command = BuildPacket((byte)(4 + n2), SourceID, (byte)ID, 0, bCmdWriteMemory, data);
                            received = SendReceive(command, ref Length);
                            if (received.Length <= 4 || received[3] == (byte)0x01)
                            {
                                PostTextBoxMessage(Color.Red, "error with Write Memory Command\n");
                                ret = 26;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }
                        }
                    }

                    PostTextBoxMessage(Color.White, "Success\n");

                    Int64 StartTime7 = System.Environment.TickCount + 3000;
                    do
                    {

                    }
                    while (System.Environment.TickCount < StartTime7);

                    // Locking the bootloader sends 3 << 1 = 6 and needs bit 7 clear in the reply.
                    data[0] = (byte)(bSectorBootloader << 1);  //sector 3 is bootloader, 0 is sector lock
                    this.ReadTimeout = 4000;
                    PostTextBoxMessage(Color.Green, "Sector Control Command (Bootloader lock) ... ");
                    command = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorControl, data);

                    received = SendReceive(command, ref Length);

                    if (received.Length > 4)
                    {
                        if (received[3] == (byte)0x03)// Return Code from packet protocol 
                        {    
                            byte return0 = received[5];		    //sector lock bits
                            byte return1 = (byte)(Math.Pow((double)2, (double)7));   //bootsector bit mask
                            if ((return1 & return0) == 0) //did we lock the sector?
                            {
                                //SUCCESS
                            }
                            else
                            {
                                PostTextBoxMessage(Color.Red, "Bootloader sector not locked\n");
                                ret = 15;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }

                        }
                        else if(received[3] == (byte)0x01)
                        {
                            if (received[7] == (byte)0x01)// Special Return Code Error code - NCOMP
                            {
                                PostTextBoxMessage(Color.Yellow, "(NCOMP) ");
                                //SUCCESS
                            }
                            else
                            {
                                PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                                ret = 16;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                            ret = 16;
                            this.ReadTimeout = OldTime;
                            return ret;
                        }
                        
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                        ret = 17;
                        this.ReadTimeout = OldTime;
                        return ret;
                    }
                    PostTextBoxMessage(Color.White, "Success\n");

                    Int64 StartTime8 = System.Environment.TickCount + 3000;
                    do
                    {

                    }
                    while (System.Environment.TickCount < StartTime8);


                    /////APP SECTOR PART!
                    data[0] = (byte)((bSectorApplication << 1) | bSectorActionUnlock); // Sector 1 is Application, 1 is to unlock
                    this.ReadTimeout = 4000;

                    PostTextBoxMessage(Color.Green, "Sector Control Command (Application unlock) ... ");
                    command = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorControl, data);

                    received = SendReceive(command, ref Length);

                    if (received.Length > 4)
                    {
 
                        if (received[3] == (byte)0x03)// Return Code from packet protocol 
                        {
                            byte return0 = received[5];         //sector lock bits
                            byte return1 =  (byte)(Math.Pow((double)2, (double)5));   //application sector bit mask
                            if ((return1 & return0) == return1) //did we unlock the application sector?
                            {
                                //SUCCESS
                            }
                            else
                            {
                                PostTextBoxMessage(Color.Red, "Application sector not unlocked\n");
                                ret = 17;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }

                        }
                        else if (received[3] == (byte)0x01)
                        {
                            if (received[7] == (byte)0x01)// Special Return Code Error code - NCOMP
                            {
                                PostTextBoxMessage(Color.Yellow, "(NCOMP) ");
                                //SUCCESS
                            }
                            else
                            {
                                PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                                ret = 18;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                            ret = 18;
                            this.ReadTimeout = OldTime;
                            return ret;
                        }
                        
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                        ret = 19;
                        this.ReadTimeout = OldTime;
                        return ret;
                    }
                    PostTextBoxMessage(Color.White, "Success\n");

                    Int64 StartTime9 = System.Environment.TickCount + 3000;
                    do
                    {

                    }
                    while (System.Environment.TickCount < StartTime9);

                    PostTextBoxMessage(Color.Green, "Downloading firmware (part 3) ... ");
                    UInt64 i3, p3, c;
                    // Part 3 copies 121856 bytes from file offset 8192. The first 16 KB goes to
                    // address 16384, each following 16 KB window goes to its own 0x3n8000 base,
                    // and the last part goes to 0xC000. Addresses are sent as 32-bit big-endian.
                    for (i3 = 0; i3 < 121856; i3 += 32)
                    {
                        // For example, i3 = 20000 falls in the second window and maps to 20000 −
                        // 16384 + 0x388000 = 0x388E20. The last 7168 bytes go to 0xC000 through
                        // 0xDBFF.
                        if (i3 < 16384)
                            c = (ulong)(i3 + 16384);
                        else if (i3 < 32768)
                            c = (ulong)(i3 - 16384 + 0x388000);
                        else if (i3 < 49152)
                            c = (ulong)(i3 - 32768 + 0x398000);
                        else if (i3 < 65536)
                            c = (ulong)(i3 - 49152 + 0x3A8000);
                        else if (i3 < 81920)
                            c = (ulong)(i3 - 65536 + 0x3B8000);
                        else if (i3 < 98304)
                            c = (ulong)(i3 - 81920 + 0x3C8000);
                        else if (i3 < 114688)
                            c = (ulong)(i3 - 98304 + 0x3D8000);
                        else
                            c = (ulong)(i3 - 114688 + 0xc000); //48k

                        // Unlike parts 1 and 2, all four address bytes are used here, highest
                        // first.
                        data[0] = (byte)((c >> 24) & 0xFF);
                        data[1] = (byte)((c >> 16) & 0xFF);
                        data[2] = (byte)((c >> 8) & 0xFF);
                        data[3] = (byte)(c & 0xFF);

                        char n3;
                        // 121856 is 3808 blocks of 32, so every block here is full and can be
                        // skipped as blank.
                        if ((i3 + 32) < 121856)
                            n3 = (char)32;
                        else
                            n3 = (char)(121856 - i3);

                        p3 = 0;
                        for (ulong j3 = 0; j3 < n3; p3 += data[4 + j3] = mushfile[8192 + i3 + j3], j3++) ;

                      
                        if (p3 != 0x1FE0)
                        {
                            command = BuildPacket((byte)(4 + n3), SourceID, (byte)ID, 0, bCmdWriteMemory, data);
                            received = SendReceive(command, ref Length);
                            if (received.Length <= 4 || received[3] == (byte)0x01)
                            {
                                PostTextBoxMessage(Color.Red, "error with Write Memory Command\n");
                                ret = 27;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }
                        }
                    }

                    PostTextBoxMessage(Color.White, "Success\n");

                    Int64 StartTime10 = System.Environment.TickCount + 3000;
                    do
                    {

                    }
                    while (System.Environment.TickCount < StartTime10);

                    // Locking the application sends 1 << 1 = 2 and needs bit 5 clear in the reply.
                    data[0] = (byte)(bSectorApplication << 1);  //sector 1 is application, 0 is sector lock
                    this.ReadTimeout = 4000;
                    PostTextBoxMessage(Color.Green, "Sector Control Command (Application lock) ... ");
                    command = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorControl, data);

                    received = SendReceive(command, ref Length);

                    if (received.Length > 4)
                    {
                        if (received[3] == (byte)0x03)// Return Code from packet protocol 
                        {    
                            byte return0 = received[5];		    //sector lock bits
                            byte return1 =(byte)(Math.Pow((double)2, (double)5));   //applicaitons sector bit mask
                            if ((return1 & return0) == 0) //did we lock the sector?
                            {
                                //SUCCESS
                            }
                            else
                            {
                                PostTextBoxMessage(Color.Red, "Application sector not locked\n");
                                ret = 20;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }
                        }
                        else if (received[3] == (byte)0x01)
                        {
                            if (received[7] == (byte)0x01)// Special Return Code Error code - NCOMP
                            {
                                PostTextBoxMessage(Color.Yellow, "(NCOMP) ");
                                //SUCCESS
                            }
                            else
                            {
                                PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                                ret = 21;
                                this.ReadTimeout = OldTime;
                                return ret;
                            }
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                            ret = 21;
                            this.ReadTimeout = OldTime;
                            return ret;
                        }
                        
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Control Command\n");
                        ret = 22;
                        this.ReadTimeout = OldTime;
                        return ret;
                    }
                    PostTextBoxMessage(Color.White, "Success\n");

                    // Executes the application sector with the short 60 timeout.
                    data[0] = bSectorApplication;
                    this.ReadTimeout = 60;
                    PostTextBoxMessage(Color.Green, "Sector Execute Command (Application) ... ");
                    command = BuildPacket(1, SourceID, (byte)ID, 0, bCmdSectorExecute, data);

                    received = SendReceive(command, ref Length);


                    if (received.Length > 4)
                    {
                        // A running application answers the execute command with code 0.
                        if (received[3] == (byte)0x00) // Return Code from packet protocol, execute is same no matter if bootloader or not
                        {
                            //SUCCESS
                        }
                        else
                        {
                            PostTextBoxMessage(Color.Red, "error with Sector Execute Command\n");
                            ret = 23;
                            this.ReadTimeout = OldTime;
                            return ret;
                        }
                        
                    }
                    else
                    {
                        PostTextBoxMessage(Color.Red, "error with Sector Execute Command\n");
                        ret = 24;
                        this.ReadTimeout = OldTime;
                        return ret;
                    }

                    PostTextBoxMessage(Color.White, "Success\n");

                    Int64 StartTime11 = System.Environment.TickCount + 3000;
                    do
                    {

                    }
                    while (System.Environment.TickCount < StartTime11);

                    PostTextBoxMessage(Color.White, "Board ID " + ID + " Firmware update successful\n");
                }
            }
            // When no port is connected the whole sequence is skipped and ret stays 0, which
            // FirmwareDownload reports as complete.
            return ret;
        }

        /// <summary>
        /// Writes the label, the first size characters as hex numbers and the note as one coloured
        /// line, then sets the colour back to white. For example, 'A' shows as 41.
        /// </summary>
        void ShowHexBytes(char[] label, char[] dat, int size, char[] note, Color tColor)
        {
            if (rtbTextBox != null)
            {
                string displaytext = "";
                rtbTextBox.SelectionColor = tColor;
                displaytext += new string(label);
                for (int i = 0; i < size; ++i)
                    displaytext += String.Format("{0:X} ", (int)dat[i]);
                displaytext += new string(note);
                displaytext += "\n";
                rtbTextBox.SelectedText = displaytext;
                rtbTextBox.SelectionColor = Color.White;
                rtbTextBox.Update();
            }
        }

        /// <summary>
        /// Inserts the message at the current selection in the given colour. Update repaints the
        /// control at once, so the text appears before the next blocking step.
        /// </summary>
        private void PostTextBoxMessage(Color textColor, string message)
        {
            if (rtbTextBox != null)
            {
                rtbTextBox.SelectionColor = textColor;
                rtbTextBox.SelectedText = message;
                rtbTextBox.Update();
            }
        }

        #region Vtable filler
        /// <summary>
        /// Builds a packet through the protocol of the open port. IsConnected must return true.
        /// </summary>
        /// <param name="number2Send">The number of data bytes contained in the dataToSend byte array</param>
        /// <param name="source">The source header of the packet (used for all software packets = 0)</param>
        /// <param name="destination">Designates the type of device you are trying to communicate with</param>
        /// <param name="relay">This is used to relay packets to different levels in the system</param>
        /// <param name="command">The command to be sent</param>
        /// <param name="dataToSend">Data to send if any that pertains to specific commands</param>
        /// <returns>Packet as byte array</returns>
        public byte[] BuildPacket(UInt16 number2Send, byte source, byte destination, byte relay, byte command, byte[] dataToSend)
        {
            TRC.MODULE_INIT("PCElectometerDevice.BuildPacket()");
            try
            {
                // The port's exact runtime type is compared, so a subclass of either port type
                // falls through to the exception.
                if (this.IsConnected == true && m_port.GetType() == typeof(RS232Comm))
                {
                    return this.GetRS232CommPort().PortProtocol.BuildPacketV4(number2Send, source, destination, relay, command, dataToSend);
                }
                else if (this.IsConnected == true && m_port.GetType() == typeof(USBCommFTDI))
                {
                    return this.GetUSBCommFTDI().PortProtocol.BuildPacketV4(number2Send, source, destination, relay, command, dataToSend);
                }
                throw new Exception("PCElectometerDevice.BuildPacket() Exception: No Port is Open");

            }
            catch(Exception)
            {
                throw;
            }
        }
        #endregion

        #region 1DS functions
        /// <summary>
        /// Reads device info from the device at 0xFB into Info. Unlike GetDeviceInfo, it checks the
        /// frame length rather than the reply length, and it leaves U_TIME and the firmware flags
        /// alone.
        /// </summary>
        public CommandReturn Get1DSDeviceInfo(ref DeviceInfoType Info)
        {
            TRC.MODULE_INIT("OneDWaterTankDevice.GetDeviceInfo()");
            byte[] received = new byte[0];
            byte[] ThirdDataByte = new byte[1];
            byte[] command;

            CommandReturn Retval = CommandReturn.NotSuccessful;
            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    BEGIN_TIMING();
                    // The 1DS helpers address the fixed ID 0xFB through this same port.
                    command = BuildPacket((byte)0, (byte)0, (byte)0xFB, (byte)0, cmdGetDeviceInfo, ThirdDataByte);
                    received = SendReceive(command, ref Length);
                    if (Length >= 38) 
                    {
                        this.ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[4]; ByteConverter.byte2 = received[5]; ByteConverter.byte3 = received[6]; ByteConverter.byte4 = received[7];
                        ByteConverter.ChangeEndian();
                        Info.Endianness = (uint)ByteConverter.uint1;

                        this.ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[8]; ByteConverter.byte2 = received[9]; ByteConverter.byte3 = received[10]; ByteConverter.byte4 = received[11];
                        ByteConverter.ChangeEndian();
                        Info.ProductCode = (uint)ByteConverter.uint1;

                        this.ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[12]; ByteConverter.byte2 = received[13]; ByteConverter.byte3 = received[14]; ByteConverter.byte4 = received[15];
                        ByteConverter.ChangeEndian();
                        Info.BootVer = (uint)ByteConverter.uint1;

                        this.ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[16]; ByteConverter.byte2 = received[17]; ByteConverter.byte3 = received[18]; ByteConverter.byte4 = received[19];
                        ByteConverter.ChangeEndian();
                        Info.AppVer = (uint)ByteConverter.uint1;

                        this.ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[20]; ByteConverter.byte2 = received[21]; ByteConverter.byte3 = received[22]; ByteConverter.byte4 = received[23];
                        ByteConverter.ChangeEndian();
                        Info.SerialNumber = (uint)ByteConverter.uint1;

                        this.ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[24]; ByteConverter.byte2 = received[25]; ByteConverter.byte3 = received[26]; ByteConverter.byte4 = received[27];
                        ByteConverter.ChangeEndianShort();
                        Info.PredefinedErrorStatusBits = (ushort)ByteConverter.ushort2;
                        Info.ApplicationSpecificErrorStatusBits = (ushort)ByteConverter.ushort1;
                        Info.FirmwareFlagRetrieved = true;

                        // The two revision characters are taken in the opposite order from
                        // GetDeviceInfo.
                        Info.HardwareRevision = ((char)received[29]).ToString();
                        Info.HardwareRevision = Info.HardwareRevision + ((char)received[28]).ToString();

                        Retval = CommandReturn.DataReturned;

                        END_TIMING("GetDeviceInfo");
                    }
                }
            }
            return Retval;
        }
        public decimal Get1DSPosition()
        {
            TRC.MODULE_INIT("OneDWaterTankDevice.GetPosition()");
            byte[] received;
            UInt32 Length;
            decimal Value = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    received = new byte[0];
                    Length = 0;
                    received = SendReceive(cmd1DSGetPosition, ref Length);
                    // A reply of 10 bytes or more is read as a float from bytes 4–7 after
                    // ChangeEndian, and a shorter one returns 0. A NaN or infinite float makes the
                    // decimal conversion throw OverflowException.
                    if (received.Length >= 10)
                    {
                        ByteConverter.SetToDefault();
                        ByteConverter.byte1 = received[4]; ByteConverter.byte2 = received[5]; ByteConverter.byte3 = received[6]; ByteConverter.byte4 = received[7];
                        ByteConverter.ChangeEndian();
                        Value = (decimal)(float)ByteConverter.float1;
                        END_TIMING("GetPosition");
                    }
                    return Value;
                }
            }
            END_TIMING("GetPosition Empty");
            return Value;
        }
        /// <summary>
        /// Sends a target position to the 0xFB device. The array named received is the outgoing
        /// data buffer, and the reply lands in data.
        /// </summary>
        public CommandReturn Move1DS(decimal PositionToMoveTo)
        {
            TRC.MODULE_INIT("Move.SendPosition(DataFormat,PositionToMoveTo)");
            byte[] received = new byte[13];
            byte[] data = new byte[0];

            UInt32 Length = 0;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    ByteConverter.SetToDefault();
                    // The position is sent in hundredths as a signed 16-bit value. For example,
                    // 12.34 gives 1234. Values beyond about ±327 wrap.
                    ByteConverter.short1 = (short)(PositionToMoveTo * 100);
                    received[0] = ByteConverter.byte2;
                    received[1] = ByteConverter.byte1;
                   
                    // Two data bytes are declared: the high byte and then the low byte of the
                    // position.
                    byte[] command = this.BuildPacket((byte)2, (byte)0, 0xFB, 0, cmd1DSMove, received);
                    data = SendReceive(command, ref Length);
                    END_TIMING("Move");
                    if (data.Length > 4)
                        return (CommandReturn)(data[3]);
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            END_TIMING("Move Not Complete");
            return CommandReturn.NotSuccessful;
        }
        public CommandReturn Set1DSSpeed(decimal speed)
        {
            TRC.MODULE_INIT("OneDWaterTankDevice.SetSpeed");
            byte[] received = new byte[0];
            byte[] data;

            UInt32 Length;
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    data = new byte[1];
                    Length = 0;
                    // The speed is sent in hundredths rounded up, as one byte. For example, 0.5
                    // gives 50.
                    data[0] = (byte)Math.Ceiling(speed * 100);
                    // Speeds above 2.55 do not fit in the single byte.
                    byte[] command = this.BuildPacket((byte)1, (byte)0, 0xFB, 0, cmd1DSSetSpeed, data);
                    received = SendReceive(command, ref Length);
                    if (received.Length > 4)
                        return (CommandReturn)(received[3]);
                    else
                        return CommandReturn.NotSuccessful;
                }
            }
            END_TIMING("SetSpeed Empty");
            return CommandReturn.NotSuccessful;
        }
        #endregion
    }
}
