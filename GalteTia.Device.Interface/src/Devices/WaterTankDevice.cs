namespace GalteTia.Device.Interface.Devices
{
    using GalteTia.Device.Interface.Common;
    using GalteTia.Device.Interface.Communications;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO.Ports;
    using System.Linq;
    using System.Reflection;
    using System.Threading;

    public abstract class WaterTankDevice
    {
        #region C# Events and Delegates

        public virtual event OnReadingsCompletedDelegate ReadingsCompleted
        {
            add
            {
                m_readingsCompleted += value;
            }
            remove
            {
                m_readingsCompleted -= value;
            }
        }

        public delegate void OnReadingCollectedDelegate(ReadingCollection currentReadings);

        public delegate void OnReadingsCompletedDelegate(ReadingCollection readings);

        public virtual event OnReadingCollectedDelegate ReadingCollected
        {
            add
            {
                m_readingCollected += value;
            }
            remove
            {
                m_readingCollected -= value;
            }
        }

        public delegate void OnMoveCompleteDelegate(WaterTankPosition position);

        public virtual event OnMoveCompleteDelegate MoveComplete
        {
            add
            {
                m_moveComplete += value;
            }
            remove
            {
                m_moveComplete -= value;
            }
        }

        public delegate void OnPositionReportDelegate(WaterTankPosition position);

        public virtual event OnPositionReportDelegate PositionReport
        {
            add
            {
                m_positionReport += value;
            }
            remove
            {
                m_positionReport -= value;
            }
        }

        public delegate void OnHighVoltageSetCompleteDelegate(decimal decHighVoltage);

        public virtual event OnHighVoltageSetCompleteDelegate HighVoltageComplete
        {
            add
            {
                m_highVoltageComplete += value;
            }
            remove
            {
                m_highVoltageComplete -= value;
            }
        }

        public delegate void OnHighVoltageReportDelegate(decimal decHighVoltage);

        public virtual event OnHighVoltageReportDelegate HighVoltageReport
        {
            add
            {
                m_highVoltageReport += value;
            }
            remove
            {
                m_highVoltageReport -= value;
            }
        }

        public delegate void OnTimedReadingCollectionCompleteDelegate(ReadingCollection readings);

        public virtual event OnTimedReadingCollectionCompleteDelegate TimedReadingCollectionComplete
        {
            add
            {
                m_timedReadingCollectionComplete += value;
            }
            remove
            {
                m_timedReadingCollectionComplete -= value;
            }
        }

        public delegate void OnScanErrorsDelegate(ExceptionCollection exceptions);

        public virtual event OnScanErrorsDelegate ScanErrors
        {
            add
            {
                m_scanErrors += value;
            }
            remove
            {
                m_scanErrors -= value;
            }
        }

        public delegate void OnCalibrationCompleteDelegate(WaterTankPosition position);

        public virtual event OnCalibrationCompleteDelegate CalibrationComplete
        {
            add
            {
                m_calibrationCompleted += value;
            }
            remove
            {
                m_calibrationCompleted -= value;
            }
        }

        public delegate void OnStatusMessageDelegate(string strMessage);

        public virtual event OnStatusMessageDelegate StatusMessage
        {
            add
            {
                m_statusMessage += value;
            }
            remove
            {
                m_statusMessage -= value;
            }
        }

        private event OnReadingCollectedDelegate m_readingCollected;

        private event OnReadingsCompletedDelegate m_readingsCompleted;

        private event OnMoveCompleteDelegate m_moveComplete;

        private event OnPositionReportDelegate m_positionReport;

        private event OnHighVoltageSetCompleteDelegate m_highVoltageComplete;

        private event OnHighVoltageReportDelegate m_highVoltageReport;

        private event OnTimedReadingCollectionCompleteDelegate m_timedReadingCollectionComplete;

        private event OnScanErrorsDelegate m_scanErrors;

        private event OnCalibrationCompleteDelegate m_calibrationCompleted;

        private event OnStatusMessageDelegate m_statusMessage;
        #endregion

        #region Properties

        protected string m_strModuleName = "";

        /// <summary>
        /// This gets set where RC Commands are sent to the device
        /// </summary>
        protected static byte cmdGetDeviceInfo = 2;

        /// <summary>
        /// provides methods for doing conversions between primitives
        /// </summary>
        protected ByteConverterType m_bc;

        protected DeviceInfoType m_deviceinfo;

        /// <summary>
        /// The background worker
        /// </summary>
        protected BackgroundWorker m_bw;

        /// <summary>
        /// use to simulate RC data
        /// </summary>
        protected SimulatedData m_dataSimulation = new SimulatedData();

        /// <summary>
        /// polling rate of the device
        /// </summary>
        protected int m_iDeviceUpdateRate;

        /// <summary>
        /// polling rate of the pc
        /// </summary>
        protected int m_iPCToDeviceUpdateRate = 500;

        /// <summary>
        /// polling rate of the PC electrometer device
        /// </summary>
        protected int m_iPCEUpdateRate;

        protected Stopwatch m_stopWatchDebug = new Stopwatch();

        protected Stopwatch m_stopWatchTimedReadings = new Stopwatch();

        /// <summary>
        /// This parameter must be user-settable
        /// </summary>
        protected double m_dblSwitchVoltage = 25;

        /// <summary>
        /// the cumulative charge correction (for channel zero)
        /// </summary>
        protected double m_dblChannelZeroCumulativeCorrection = 0;

        protected double m_dblChannelZeroCumulativeCorrectionAfterChangeInBucketCharge = 0;

        /// <summary>
        /// the cumulative charge correction (for channel one)
        /// </summary>
        protected double m_dblChannelOneCumulativeCorrection = 0;

        protected double m_dblChannelOneCumulativeCorrectionAfterChangeInBucketCharge = 0;

        protected ReadingCollection m_readingsTemp;

        /// <summary>
        /// Last position of the device during a scan
        /// </summary>
        protected WaterTankPosition.RelativeMovementDirection m_eLastMovementDirection;

        protected PCEMeasurementMode m_electrometerMode;

        protected bool m_bDoneCollectingPointMeasurement = false;
        #endregion

        #region Constructor
        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="type">The device type.  Choices include WP530 and WP180</param>
        /// <param name="uiDeviceId">The device's ID</param>
        /// <param name="porttype">The port type.  Valid choices include USBComm and RS232</param>
        /// <param name="iPCToDeviceUpdateRate">
        /// Sets the period in miliseconds that the PC sends Messages to the display to report readings. Valid choices are:
        /// 250,  500, 1000 milliseconds
        /// </param>
        /// <param name="iPCEUpdateRate">
        /// 	Fast Current 100	 	Pc Electrometer nClosests Reading Rate (Millisec)	 Valid choices are: 50, 100, 200, 500, 1000 milliseconds
        /// </param>
        /// <param name="iDeviceUpdateRate">
        /// Sets the period in milliseconds that CALLALIO device instrument sends Updates to the PC Valid choices are: 100, 200, 400 ms
        /// </param>
        public WaterTankDevice(ConnectedDeviceType type,
                                 uint uiDeviceId,
                                 PortType porttype,
                                 int iPCToDeviceUpdateRate,
                                 int iPCEUpdateRate,
                                 int iDeviceUpdateRate,
                                 bool bCompensateBucketCharge)
        {
            //Set the device type
            this.DeviceType = type;
            //assign the module name according to the enum
            this.m_strModuleName = type.ToString();

            //tell the tracer that we are initializing this module
            TRC.MODULE_INIT(m_strModuleName);

            //do some initializing
            this.Init();

            //Set the class properties
            this.DeviceInfo.ID = uiDeviceId;
            this.IsBusy = false;
            this.CompensateForBucketCharge = bCompensateBucketCharge;

            //Determine if we are talking to the device through
            //relay module or not
            switch (porttype)
            {
                case PortType.USBComm:

                    //Init the USBCommFTDI class
                    USBCommFTDI usbCommFTDI = new USBCommFTDI(115200u);
                    // The protocol is set before the port is assigned, so packets built through
                    // BuildPacket always use V4 framing.
                    usbCommFTDI.PortProtocol.CurrentProtocol = Protocol.Four;
                    //assign usbcomm device to generic device interface
                    this.Port = usbCommFTDI;

                    // Init has already created an Electrometer, so this branch is normally
                    // skipped. The electrometer is made to share the same FTDI port object.
                    if (this.Electrometer == null)
                    {
                        this.Electrometer = new PCElectrometerDevice();
                    }
                    this.Electrometer.ChangePort(ref usbCommFTDI);
                    break;
            }

            this.m_iPCToDeviceUpdateRate = iPCToDeviceUpdateRate;
            this.m_iPCEUpdateRate = iPCEUpdateRate;
            this.m_iDeviceUpdateRate = iDeviceUpdateRate;
        }
        #endregion

        #region Init, default values, etc...
        /// <summary>
        /// Does some basic initialization of the class properties that are not associated with the port/protocol 
        /// </summary>
        protected virtual void Init()
        {
            //Make sure the pce device is created, since the -550 does not have one
            this.Electrometer = new PCElectrometerDevice();

            //make sure DeviceInfo is not null
            this.DeviceInfo = new DeviceInfoType();
            //make sure ConnectedUSBDeviceList is not null
            ConnectedFTDIDeviceList = new ConnectedDeviceCollection();

            //make sure the readings are ready
            ScanReadings = new ReadingCollection();

            //if we were measuring stop measuring immediately
            if (IsConnected && IsMeasuring)
            {
                StopMeasuringInternal();
            }
        }

        /// <summary>
        /// Sets / Gets the port to ba a USBCommFTDI port
        /// </summary>
        public USBCommFTDI USBCommFTDIPort
        {
            get
            {
                // This throws InvalidCastException if Port is not a USBCommFTDI.
                return (USBCommFTDI)this.Port;
            }
            set
            {
                this.Port = value;
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets / Sets the port that this class will talk through.  Valid types include USBComm and RS232Comm.
        /// </summary>
        public IComm Port { get; set; }

        /// <summary>
        /// Version of the firmware running on device
        /// </summary>
        public virtual string FirmwareVersion { get; set; }

        /// <summary>
        /// Is the reading thread busy (ie. scanning, calibrating, collecting time readings, etc...)
        /// </summary>
        public virtual bool IsBusy { get; set; }

        /// <summary>
        /// Its a property
        /// </summary>
        public virtual bool IsConnected
        {
            get
            {
                return (this.Port != null && this.Port.IsOpen);
            }
        }

        /// <summary>
        /// Its a property
        /// </summary>
        public DeviceInfoType DeviceInfo
        {
            get { return m_deviceinfo; }
            set { m_deviceinfo = value; }
        }

        /// <summary>
        /// The PC electrometer attached to the device
        /// </summary>
        public PCElectrometerDevice Electrometer { get; set; }

        /// <summary>
        /// The list of the connected FTDI devices
        /// </summary>
        internal ConnectedDeviceCollection ConnectedFTDIDeviceList { get; set; }

        /// <summary>
        /// Determines when Motion is complete
        /// </summary>
        public bool IsMotionComplete
        {
            get
            {
                GetStatus();

                // Reading this property sends a status command each time, so it performs port I/O.
                return m_deviceinfo.MotionComplete();
            }
        }

        /// <summary>
        /// Determines if the scanning thread is executing
        /// </summary>
        public bool IsMeasuring
        {
            get
            {
                GetStatus();

                return DeviceInfo.MeasuringPCE();
            }
        }

        /// <summary>
        /// Gets the detector type
        /// </summary>
        public abstract uint ProductCode { get; }

        /// <summary>
        /// This is set to true by the Water Tank Command Set when a move is initiated
        /// and it remains true until 1) stopped or 2) the move is finished.
        /// When checking for "is moving" use the property in the command set and it will
        /// self correct.
        /// </summary>
        public abstract bool IsMoving { get; }

        /// <summary>
        /// This is set to true internally when a calibration is completed.  It 
        /// can be overridden externally by assigning it to true after regaining
        /// control of the device from a remote interface.
        /// </summary>
        public abstract bool IsCalibrated { get; }

        /// <summary>
        /// Holds all the data collected from the scan
        /// </summary>
        public ReadingCollection ScanReadings { get; set; }

        /// <summary>
        /// Determines if we are connected to the device
        /// </summary>
        public abstract bool IsPCEDeviceReady { get; }

        /// <summary>
        /// Determines if the device is connected to its electrometer
        /// </summary>
        public bool IsPCEConnected
        {
            get
            {
                // Only Ack counts as connected. DataReturned is treated as not connected.
                if (Electrometer.IsPCElectrometerConnected() == CommandReturn.Ack)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// This parameter must be user-settable
        /// </summary>
        public double SwitchVoltage
        {
            get
            {
                return m_dblSwitchVoltage;
            }
            set
            {
                m_dblSwitchVoltage = value;
            }
        }

        /// <summary>
        /// Determines if we are going to correct for charge depleting and bucket charging
        /// when the bucket is shared by more than one device
        /// </summary>
        public bool CompensateForBucketCharge
        {
            get;
            set;
        }

        /// <summary>
        /// Represents the internal ID assigned by the driver to the speicific known device types
        /// </summary>
        public ConnectedDeviceType DeviceType { get; internal set; }
        #endregion

        #region Methods that must be implemented in the derived classes

        /// <summary>
        /// This method is used to get the status of the device.
        /// Internal device states are updated.
        /// </summary>
        /// <returns>Notification of whether the command was sent successfully or if data was returned.</returns>
        public abstract CommandReturn GetStatus();

        /// <summary>
        /// Sends the position command to the device.
        /// Internal device states are updated
        /// </summary>
        /// <returns>A Position class object.</returns>
        protected abstract WaterTankPosition SendPosition();

        /// <summary>
        /// Instructs the device to move to the specified position.
        /// </summary>
        /// <param name="positionToMove">The position to where to move.</param>
        /// <param name="speed">The speed at which to move - Valid values are: Slow or Medium</param>
        public abstract void Move(WaterTankPosition positionToMove, MovementSpeed speed);

        /// <summary>
        /// Instructs the device to move to the specified position.
        /// This instream FW v 3.56 and FWW wand 3.37 instruction
        /// </summary>
        /// <param name="positionToMove">The position to where to move.</param>
        /// <param name="speed">The speed at which to move - Valid values are: Slow or Medium</param>
        public abstract void MoveEx(WaterTankPosition positionToMove, MovementSpeed speed);

        /// <summary>
        /// Scans the water tank for readings using the specified measurement mode:  
        /// </summary>
        /// <param name="measurementmode">Valid values are:
        /// * 1 - Low Current Mode
        /// * 2 - High SensitivityMode
        /// * 4 - High Current Mode
        /// </param>
        /// <param name="positionToScan">The position where to start the scan.</param>
        /// <param name="speed">The speed to move from the current position to start of the scan.  Valid values are: Slow or Medium</param>
        public abstract void ScanEx(PCEMeasurementMode measurementmode, WaterTankPosition positionToScan, MovementSpeed speed);

        #region Protected Methods

        protected abstract CommandReturn SetUpdatePeriod(short shrtPCUpdatePeriod);

        protected abstract ReadingCollection SendUpdate();

        protected abstract ReadingCollection SendUpdateWithoutBucketChargeFix();

        protected abstract CommandReturn StartMeasuringInternal(PCEMeasurementMode measurementmode);

        /// <summary>
        /// Instructs the device to STOP measuring
        /// </summary>
        protected abstract CommandReturn StopMeasuringInternal();
        /// <summary>
        /// Stop all movement.  Movement is slowing down.
        /// </summary>
        protected abstract CommandReturn Stop();

        /// <summary>
        /// Get the motion error details
        /// </summary>
        /// <returns>MotionTimeOut </returns>
        protected abstract MotionTimeoutReason GetMotionErrorDetails();

        #endregion

        #region Public methods

        public abstract void ValidatePosition(WaterTankPosition position);
        #endregion

        #endregion

        protected abstract void m_bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e);

        protected abstract void m_bw_ProgressChanged(object sender, ProgressChangedEventArgs e);

        protected abstract void m_bw_DoWork(object sender, DoWorkEventArgs e);

        #region Enums and Structures

        /// <summary>
        /// Valid types the speed at which to move
        /// </summary>
        public enum MovementSpeed
        {
            SuperSlow = -1,
            Slow = 0,
            Medium = 1,
            Fast = 2
        }

        /// <summary>
        /// Valid 3D Axis
        /// </summary>
        public enum MovementAxis
        {
            Diameter = 0,
            Angle = 1,
            Depth = 2
        }
        /// <summary>
        /// The valid channel numbers
        /// </summary>
        public enum ChannelType
        {
            Zero = 0,
            One = 1
        }
        #endregion

        #region EventRaiser methods
        protected virtual bool RaiseCalibrationComplete(
                                                            WaterTankPosition position
                                                            )
        {
            bool bFired = false;
            // All raise methods call handlers synchronously on the caller's thread and return
            // false when there are no subscribers.
            if (this.m_calibrationCompleted != null)
            {

                this.m_calibrationCompleted(position);
                bFired = true;
            }

            return bFired;
        }

        protected virtual bool RaiseStatusMessage(
                                                     string strMessage
                                                     )
        {
            bool bFired = false;
            if (this.m_statusMessage != null)
            {

                this.m_statusMessage(strMessage);
                bFired = true;
            }

            return bFired;
        }

        protected virtual bool RaiseReadingsCompleted(
                                                         ReadingCollection readings
                                                         )
        {
            bool bFired = false;
            if (this.m_readingsCompleted != null)
            {

                this.m_readingsCompleted(readings);
                bFired = true;
            }

            return bFired;
        }

        protected virtual bool RaiseReadingCollected(
                                                        ReadingCollection currentreadings
                                                        )
        {
            bool bFired = false;
            if (this.m_readingCollected != null)
            {

                this.m_readingCollected(currentreadings);
                bFired = true;
            }

            return bFired;
        }

        protected virtual bool RaiseMoveComplete(
                                                    WaterTankPosition position
                                                    )
        {
            bool bFired = false;
            if (this.m_moveComplete != null)
            {

                this.m_moveComplete(position);
                bFired = true;
            }

            return bFired;
        }

        protected virtual bool RaisePositionReport(
                                                      WaterTankPosition position
                                                      )
        {
            bool bFired = false;
            if (this.m_positionReport != null)
            {

                this.m_positionReport(position);
                bFired = true;
            }

            return bFired;
        }

        protected virtual bool RaiseHighVoltageComplete(
                                                           decimal decHighVoltage
                                                           )
        {
            bool bFired = false;
            if (this.m_highVoltageComplete != null)
            {

                this.m_highVoltageComplete(decHighVoltage);
                bFired = true;
            }

            return bFired;
        }

        protected virtual bool RaiseHighVoltageReport(
                                                         decimal decHighVoltage
                                                         )
        {
            bool bFired = false;
            if (this.m_highVoltageReport != null)
            {

                this.m_highVoltageReport(decHighVoltage);
                bFired = true;
            }

            return bFired;
        }

        protected virtual bool RaiseTimedReadingCollectionComplete(
                                                                      ReadingCollection readings
                                                                      )
        {
            bool bFired = false;
            if (this.m_timedReadingCollectionComplete != null)
            {

                this.m_timedReadingCollectionComplete(readings);
                bFired = true;
            }

            return bFired;
        }

        protected virtual bool RaiseScanErrors(
                                                  ExceptionCollection exceptions
                                                  )
        {
            bool bFired = false;
            if (this.m_scanErrors != null)
            {

                this.m_scanErrors(exceptions);
                bFired = true;
            }

            return bFired;
        }
        #endregion

        #region Device Interaction Methods
        /// <summary>
        /// Gets the device information
        /// </summary>
        /// <returns>Notification of whether a command was sent successfully or if data was returned.</returns>
        protected virtual CommandReturn GetDeviceInfo(
                                                         ref DeviceInfoType Info
                                                         )
        {
            //tell the tracer we are in this method
            TRC.MODULE_INIT("WaterTankDevice.GetDeviceInfo()");

            byte[] dataSent2Device = { 0 };
            byte[] dataReturned = { 0 };
            byte[] commandData = new byte[1];
            uint uiLength = 0;
            CommandReturn eReturnValue = CommandReturn.NotSuccessful;

            // The lock serializes this request and reply against other callers that lock this
            // object, such as PrepareAndRun.
            lock (this)
            {
                if (this.IsConnected == true)
                {
                    commandData = this.BuildPacket(0, 0, (byte)this.DeviceInfo.ID, 0, cmdGetDeviceInfo, dataSent2Device);

                    dataReturned = this.SendReceive(commandData, ref uiLength);
                    // A reply shorter than 38 bytes is treated as a failure and leaves Info
                    // untouched. Parsing reads up to byte 29.
                    if (uiLength >= 38)
                    {
                        //Endianess
                        m_bc.SetToDefault();
                        m_bc.byte1 = dataReturned[4];
                        m_bc.byte2 = dataReturned[5];
                        m_bc.byte3 = dataReturned[6];
                        m_bc.byte4 = dataReturned[7];
                        m_bc.ChangeEndian();
                        Info.Endianness = m_bc.uint1;

                        //Product Code
                        m_bc.SetToDefault();
                        m_bc.byte1 = dataReturned[8];
                        m_bc.byte2 = dataReturned[9];
                        m_bc.byte3 = dataReturned[10];
                        m_bc.byte4 = dataReturned[11];
                        m_bc.ChangeEndian();
                        Info.ProductCode = m_bc.uint1;

                        //Boot Version
                        m_bc.SetToDefault();
                        m_bc.byte1 = dataReturned[12];
                        m_bc.byte2 = dataReturned[13];
                        m_bc.byte3 = dataReturned[14];
                        m_bc.byte4 = dataReturned[15];
                        m_bc.ChangeEndian();
                        Info.BootVer = m_bc.uint1;

                        //App Version
                        m_bc.SetToDefault();
                        m_bc.byte1 = dataReturned[16];
                        m_bc.byte2 = dataReturned[17];
                        m_bc.byte3 = dataReturned[18];
                        m_bc.byte4 = dataReturned[19];
                        m_bc.ChangeEndian();
                        Info.AppVer = m_bc.uint1;

                        //Serial Number
                        m_bc.SetToDefault();
                        m_bc.byte1 = dataReturned[20];
                        m_bc.byte2 = dataReturned[21];
                        m_bc.byte3 = dataReturned[22];
                        m_bc.byte4 = dataReturned[23];
                        m_bc.ChangeEndian();
                        Info.SerialNumber = m_bc.uint1;

                        //Error Bits 
                        m_bc.SetToDefault();
                        m_bc.byte1 = dataReturned[24];
                        m_bc.byte2 = dataReturned[25];
                        m_bc.byte3 = dataReturned[26];
                        m_bc.byte4 = dataReturned[27];
                        // The error word holds two 16-bit values after a short-wise swap. The
                        // upper half maps to the predefined bits and the lower half to the
                        // application-specific bits.
                        m_bc.ChangeEndianShort();
                        Info.PredefinedErrorStatusBits = m_bc.ushort2;
                        Info.ApplicationSpecificErrorStatusBits = m_bc.ushort1;

                        Info.FirmwareFlagRetrieved = true;

                        //Hardware Revision
                        Info.HardwareRevision = Convert.ToChar(dataReturned[29]).ToString();
                        Info.HardwareRevision += Convert.ToChar(dataReturned[28]).ToString();

                        eReturnValue = CommandReturn.DataReturned;
                    }
                }
            }

            return eReturnValue;
        }

        /// <summary>
        /// use this method if you want/need to have the device open by means other than the port name
        /// especially when there are multiple devices connected.
        /// </summary>
        /// <param name="OpenBy">refer to USBCommFTDI in the GalteTia.Device.Interface.Communications Namespace
        ///         * Serial - there are millions of FTDI USB chips out there, this identifies the one we want
        ///         * Description - Read from the device, provides the device type, its full name
        ///         * Location - Refers to what USB port this device is installed to
        ///         * Index - Refers to the index in the list of FTD devices.. Your guess is as good as mine
        /// </param>
        /// <param name="iWhichOne"> this is the integer representation of the value passed within the OpenBy parameter</param>
        /// <param name="strWhichOneString">this is the string value of the open by value</param>
        public bool OpenDevice(USBCommFTDI.eOpenBy OpenBy,
                                int iWhichOne,
                                string strWhichOneString)
        {
            bool bSuccess = false;

            try
            {
                // USBCommFTDIPort casts Port. A non-USBCommFTDI port throws InvalidCastException
                // here, before the finally block can close it.
                bSuccess = this.USBCommFTDIPort.OpenDevice(OpenBy,
                                                            iWhichOne,
                                                            strWhichOneString);

                if (bSuccess)
                {
                    //set the port properties per the standard
                    this.USBCommFTDIPort.Latency = 4;
                    this.USBCommFTDIPort.BaudRate = 115200;
                    this.USBCommFTDIPort.ReadTimeout = 1000;
                    this.USBCommFTDIPort.WriteTimeout = 1000;
                    this.USBCommFTDIPort.FlowControl = 0;

                    //We should stop measuring immediately upon reconnect
                    StopMeasuringInternal();

                    //Pick up some info to make sure we have the correct firmware loaded
                    GetDeviceInfo();

                    // A mismatched product code means the wrong device or firmware. The throw
                    // passes through finally with bSuccess false, so the port is closed.
                    if (this.ProductCode != this.DeviceInfo.ProductCode)
                    {
                        bSuccess = false;
                        throw (new DeviceFailException("Invalid product code"));
                    }
                    // bSuccess now reflects only the update-period setup. A failure there also
                    // closes the port in finally.
                    bSuccess = this.SetUpdatePeriods(m_iDeviceUpdateRate, m_iPCEUpdateRate);
                    this.FirmwareVersion = Common.Version.GetVersion(this.DeviceInfo.AppVer);
                    if (Electrometer != null)
                    {
                        // Calibration data is loaded after a successful open, so the
                        // Get*CalibrationFactor methods return device values rather than 0.
                        Electrometer.GetFactoryCalibration();
                        Electrometer.GetLaboratoryCalibration();
                    }
                }
            }
            catch
            {
                bSuccess = false;
                throw;
            }
            finally
            {
                //Close the port if there was a problem during the open process
                if (bSuccess == false)
                {
                    this.USBCommFTDIPort.Close();
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Gets a list of connected devices (Only FTDI Type Devices.. Not RS232 Devices).
        /// </summary>
        public ConnectedDeviceCollection FTDIDeviceList
        {
            get
            {
                //Create an instance of the requested list container instance...
                ConnectedFTDIDevice fTDIDevice = new ConnectedFTDIDevice();

                // The shared list is cleared and refilled on every read of this property.
                // References returned by earlier reads therefore change too.
                ConnectedFTDIDeviceList.Clear();

                int iNumberOfConnectedDeviceFound = USBCommFTDIPort.GetConnectedUSBDevices();

                if (iNumberOfConnectedDeviceFound > 0)
                {
                    for (int iDevIndex = 0; iDevIndex < USBCommFTDIPort.ftdiDeviceList.Length; iDevIndex++)
                    {
                        fTDIDevice = new ConnectedFTDIDevice();
                        fTDIDevice.Description = USBCommFTDIPort.ftdiDeviceList[iDevIndex].Description;
                        fTDIDevice.Flags = USBCommFTDIPort.ftdiDeviceList[iDevIndex].Flags;
                        fTDIDevice.ftHandle = USBCommFTDIPort.ftdiDeviceList[iDevIndex].ftHandle;
                        fTDIDevice.ID = USBCommFTDIPort.ftdiDeviceList[iDevIndex].ID;
                        fTDIDevice.LocId = USBCommFTDIPort.ftdiDeviceList[iDevIndex].LocId;
                        fTDIDevice.DeviceType = USBCommFTDIPort.ftdiDeviceList[iDevIndex].Type;
                        ConnectedFTDIDeviceList.Add(fTDIDevice);
                    }
                }

                return ConnectedFTDIDeviceList;
            }
        }

        /// <summary>
        /// Interacts with the device to get its information
        /// </summary>
        public void GetDeviceInfo()
        {
            //Stop measuring before getting Device
            //and Electrometer Info
            if (IsMeasuring)
            {
                StopMeasuringInternal();
            }

            // The device info is fetched first, then both electrometer boards. The first failure
            // throws, and the later boards are not queried.
            if (!IsSuccess(GetDeviceInfo(ref m_deviceinfo)))
            {
                throw new DeviceFailException("Unable to get device information.");
            }

            if (!IsSuccess(this.Electrometer.GetDeviceInfo(ref this.Electrometer.AnalogChannelsBoardDeviceInfo)))
            {
                throw new DeviceFailException("Unable to get electrometer analog channels device information.");
            }

            if (!IsSuccess(this.Electrometer.GetDeviceInfo(ref this.Electrometer.PCInterFaceBoardDeviceInfo)))
            {
                throw new DeviceFailException("Unable to get electrometer PC interface device information.");
            }
        }

        /// <summary>
        /// Get the electrometer to perform a calibration calculation.  
        /// </summary>
        public void CalibrateEx()
        {
            PrepareAndRun(WorkerData.Calibrate());
        }
		
        /// <summary>
        /// Instructs the device to collect a timed reading and stop after the specified duration
        /// in seconds.
        /// </summary>
        /// <param name="decDuration">Duration in seconds to take the reading.   1 tenth second minimum resolution. " WaterTank limmitation"</param>
        public void CollectTimedReading(decimal decDuration)
        {
            PrepareAndRun(WorkerData.TimedReadingCollection(decDuration));
        }

        /// <summary>
        /// Gets the electrometer to set the high voltage value
        /// </summary>
        /// <param name="decVoltage">The high voltage value to set in volts</param>
        public void SetVoltage(decimal decVoltage)
        {
            // Convert.ToInt32 rounds to the nearest integer with ties to even, so 300.5 V becomes
            // 300 V.
            PrepareAndRun(WorkerData.SetVoltage(Convert.ToInt32(decVoltage)));
        }

        /// <summary>
        /// Gets the electrometers high voltage value
        /// </summary>
        /// <returns>the high voltage</returns>
        public decimal GetVoltage()
        {
            decimal decVoltage = 0;

            // This returns 0 when the sensor read fails, so 0 is ambiguous with a real zero
            // voltage.
            if (IsSuccess(Electrometer.GetSensorReadings((byte)Electrometer.PCInterFaceBoardDeviceInfo.ID)))
            {
                decVoltage = (decimal)Electrometer.SensorInfo.GetHighVoltageVolts();
            }

            return decVoltage;
        }

        /// <summary>
        /// Gets the current position of the chamber.
        /// </summary>
        /// <returns>The current position.</returns>
		public WaterTankPosition GetCurrentPosition()
        {
            return this.SendPosition();
        }

        /// <summary>
        /// Starts measuring using the Low Current mode
        /// </summary>
        public void StartMeasuring()
        {
            StartMeasuring(PCEMeasurementMode.LowCurrent);
        }

        public void StartMeasuring(PCEMeasurementMode measurementmode)
        {
            CommandReturn cmdReturnValue = StartMeasuringInternal(measurementmode);
            if (cmdReturnValue != CommandReturn.Ack)
            {
                throw new DeviceFailException("Unable to start measuring.");
            }
        }

        /// <summary>
        /// Instructs the device to stop measuring
        /// </summary>
        public void StopMeasuring()
        {
            CommandReturn cmdReturnValue = StopMeasuringInternal();
            if (cmdReturnValue != CommandReturn.Ack)
            {
                throw new DeviceFailException("Unable to stop measuring.");
            }
        }

        /// <summary>
        /// Instructs the device to start collecting point measurements (ie. collect as many 
        /// readings as possible for a single point)
        /// </summary>
        public void StartCollectingPointMeasurements(PCEMeasurementMode measurementmode)
        {
            // The flag is cleared before the worker starts. Clearing it afterwards could let an
            // earlier stop request be lost or end the new session at once.
            m_bDoneCollectingPointMeasurement = false;
            PrepareAndRun(WorkerData.CollectPointMeasurement(measurementmode));
        }

        /// <summary>
        /// Instructs the device to stop collecting point measurements (opposite of StartCollectingPointMeasurements)
        /// </summary>
        public void StopCollectingPointMeasurements()
        {
            // This only sets the flag. The worker notices it on its next loop pass, which is up to
            // one PC update period later.
            m_bDoneCollectingPointMeasurement = true;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Stops all activity for the device.  This will stop all motion and 
        /// will stop the background thread if one is running.
        /// </summary>
        public virtual void StopAll()
        {
            // The worker is cancelled before motion is stopped, so the loop does not poll or
            // report during the stop.
            StopThread();
            Stop();
        }

        public virtual void ClosePort()
        {
            try
            {
                if (this.Port != null)
                {
                    if (this.Port.IsOpen == true)
                    {
                        this.Port.Close();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public virtual void OpenPort()
        {
            try
            {
                if (this.Port != null)
                {
                    // The port is closed before it is reopened, so calling this on an already open
                    // port resets the connection instead of failing.
                    this.Port.Close();
                    this.Port.Open();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the version of the component that the client library DLL is a part of
        /// </summary>
        public FileVersionInfo GetFileVersion()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
        }

        public double GetFactoryCalibrationFactor(ChannelType channel)
        {
            double dblCal = 0;

            //get the electrometers factory calibration info
            if (Electrometer.FactoryCalibration != null)
            {
                // The channel enum value is used directly as the array index: Zero reads 0 and One
                // reads 1. Without cached calibration this returns 0.
                dblCal = Electrometer.FactoryCalibration.dblCalibrationFactors[(int)channel];
            }

            return dblCal;
        }

        public void SetFactoryCalibrationFactor(ChannelType channel, double dblCalibrationFactor, DateTime dteDateTime, string strComments)
        {
            // The factory record layout is: two 4-byte float factors at 0..7, an 8-byte OLE date
            // double at 8..15, and comment bytes from 16, up to 224 characters, for 240 bytes in
            // total.
            byte[] dataBuffer = new byte[240];
            char[] chrArray = new char[224];

            // A missing cache is fetched first. If it is still null afterwards, the method does
            // nothing and does not throw.
            if (Electrometer.FactoryCalibration == null)
            {
                Electrometer.GetFactoryCalibration();
            }

            if (Electrometer.FactoryCalibration != null)
            {

                //set channel 0 factor
                //The cal factor
                m_bc.SetToDefault();
                // Only the chosen channel gets the new factor. The other channel is rewritten with
                // its stored value, so both channels are always sent together.
                m_bc.float1 = channel == ChannelType.Zero ? (float)dblCalibrationFactor :
                    (float)Electrometer.FactoryCalibration.dblCalibrationFactors[(int)ChannelType.Zero];
                dataBuffer[0] = m_bc.byte1;
                dataBuffer[1] = m_bc.byte2;
                dataBuffer[2] = m_bc.byte3;
                dataBuffer[3] = m_bc.byte4;

                //set channel 1 factor
                //The cal factor
                m_bc.SetToDefault();
                m_bc.float1 = channel == ChannelType.One ? (float)dblCalibrationFactor :
                    (float)Electrometer.FactoryCalibration.dblCalibrationFactors[(int)ChannelType.One];
                dataBuffer[4] = m_bc.byte1;
                dataBuffer[5] = m_bc.byte2;
                dataBuffer[6] = m_bc.byte3;
                dataBuffer[7] = m_bc.byte4;

                //set the Date string to binary
                m_bc.SetToDefault();
                m_bc.double1 = dteDateTime.ToOADate();
                dataBuffer[8] = m_bc.byte1;
                dataBuffer[9] = m_bc.byte2;
                dataBuffer[10] = m_bc.byte3;
                dataBuffer[11] = m_bc.byte4;
                dataBuffer[12] = m_bc.byte5;
                dataBuffer[13] = m_bc.byte6;
                dataBuffer[14] = m_bc.byte7;
                dataBuffer[15] = m_bc.byte8;

                //set the Comments string to binary 
                chrArray = strComments.Substring(0, Math.Min(chrArray.Length, strComments.Length)).ToCharArray();
                for (int c = 0; c < chrArray.Length; c++)
                {
                    dataBuffer[16 + c] = (byte)chrArray[c];
                }

                byte[] header = Electrometer.StoreFactoryCalibration(dataBuffer, (uint)dataBuffer.Length);
                // Byte 3 of the reply header is the status. Any non-zero value is a failure. On
                // success the record is re-read so that cached factors match the device.
                if (header[3] != 0)
                {
                    throw new DeviceFailException("Failed to store calibration information for electrometer.");
                }
                else
                {
                    Electrometer.GetFactoryCalibration();
                }
            }
        }

        public double GetLaboratoryCalibrationFactor(ChannelType channel)
        {
            double dblCal = 0;
            //get the electrometers laboratory calibration info
            if (Electrometer.LaboratoryCalibration != null)
            {
                dblCal = Electrometer.LaboratoryCalibration.dblCalibrationFactors[(int)channel];
            }

            return dblCal;
        }

        public void SetLaboratoryCalibrationFactor(ChannelType channel, double dblCalibrationFactor, DateTime dteDateTime)
        {
            // The laboratory record is the factory layout without comments: two floats and the OLE
            // date, 16 bytes in all.
            byte[] dataBuffer = new byte[16];

            if (Electrometer.LaboratoryCalibration == null)
            {
                Electrometer.GetLaboratoryCalibration();
            }

            if (Electrometer.LaboratoryCalibration != null)
            {
                //set channel 0 factor
                //The cal factor
                m_bc.SetToDefault();
                m_bc.float1 = channel == ChannelType.Zero ? (float)dblCalibrationFactor :
                    (float)Electrometer.LaboratoryCalibration.dblCalibrationFactors[(int)ChannelType.Zero];
                dataBuffer[0] = m_bc.byte1;
                dataBuffer[1] = m_bc.byte2;
                dataBuffer[2] = m_bc.byte3;
                dataBuffer[3] = m_bc.byte4;

                //set the channel 1 factor
                m_bc.SetToDefault();
                m_bc.float1 = channel == ChannelType.One ? (float)dblCalibrationFactor :
                    (float)Electrometer.LaboratoryCalibration.dblCalibrationFactors[(int)ChannelType.One];
                dataBuffer[4] = m_bc.byte1;
                dataBuffer[5] = m_bc.byte2;
                dataBuffer[6] = m_bc.byte3;
                dataBuffer[7] = m_bc.byte4;

                //set the Date string to binary
                m_bc.SetToDefault();
                m_bc.double1 = dteDateTime.ToOADate();
                dataBuffer[8] = m_bc.byte1;
                dataBuffer[9] = m_bc.byte2;
                dataBuffer[10] = m_bc.byte3;
                dataBuffer[11] = m_bc.byte4;
                dataBuffer[12] = m_bc.byte5;
                dataBuffer[13] = m_bc.byte6;
                dataBuffer[14] = m_bc.byte7;
                dataBuffer[15] = m_bc.byte8;

                byte[] header = Electrometer.StoreLaboratoryCalibration(dataBuffer, (uint)dataBuffer.Length);
                if (header[3] != 0)
                {
                    throw new DeviceFailException("Failed to store calibration information for electrometer.");
                }
                else
                {
                    Electrometer.GetLaboratoryCalibration();
                }
            }
        }

        /// <summary>
        /// Sets the update periods host <--> water tank and host <--> electrometer .
        /// </summary>
        /// <param name="iPositionUpdateRate">Host PC notification rate for position update. Valid value are: 250, 500, 1000ms</param>
        /// <param name="iPCEUpdateRate">Host PC notification rate for Pc Electrometer update. Valid values are: 100, 200, 400, 1000ms</param>
        public bool SetUpdatePeriods(int iPositionUpdateRate, int iPCEUpdateRate)
        {
            bool bSuccess = false;

            //If we are currently measuring stop first
            if (IsMeasuring)
            {
                StopMeasuringInternal();
            }

            // The position period is cast to short, and the electrometer board ID is cast to byte.
            // Both results are combined, so bSuccess is true only if both commands succeed.
            bSuccess = IsSuccess(SetUpdatePeriod((short)iPositionUpdateRate));

            //Sets PCe polling interval for current period
            bSuccess &= IsSuccess(Electrometer.SetUpdatePeriodMS((byte)this.Electrometer.AnalogChannelsBoardDeviceInfo.ID,
                                                                    (short)iPCEUpdateRate));

            //Assign the update periods so they are accessible from this object
            m_iDeviceUpdateRate = iPositionUpdateRate;
            m_iPCEUpdateRate = iPCEUpdateRate;

            return bSuccess;
        }

        public int GetPulseDetectionThreshold()
        {
            CommandReturn commandreturn = Electrometer.GetElectrometerSettings();
            int iPulseThreshold = 0;

            // Any result other than NotSuccessful is accepted, including unexpected codes.
            if (CommandReturn.NotSuccessful != commandreturn)
            {
                iPulseThreshold = Electrometer.ElectrometerSettings.MinimumPulseHeight;
            }
            else
            {
                throw new ApplicationException("Unable to get pulse detection threshold.");
            }

            return iPulseThreshold;
        }

        public void SetPulseDetectionThreshold(int iThreshold)
        {
            CommandReturn commandreturn = Electrometer.GetElectrometerSettings();
            if (CommandReturn.NotSuccessful != commandreturn)
            {
                // The threshold is cast to ushort, so negative or oversized values wrap. For
                // example, -1 becomes 65535.
                Electrometer.ElectrometerSettings.MinimumPulseHeight = (ushort)iThreshold;
                commandreturn = Electrometer.SetElectrometerSettings();
                if (commandreturn == CommandReturn.NotSuccessful)
                {
                    throw new ApplicationException("Unable to set the pulse detection threshold.");
                }
            }
        }

        public void SetPCEHighSensitivitySettings(short sChannel0ADCThreshold, short sChannel1ADCThreshold, short sDeltaThreshold)
         {
             //If we are currently measuring, info won't get updated properly
                  if (IsMeasuring)  {    StopMeasuringInternal();   }

             if (!IsSuccess(UpdateMode5Constants(sChannel0ADCThreshold, sChannel1ADCThreshold, sDeltaThreshold)))
             {
                 throw new ApplicationException("Unable to set high sensitivity settings.");
             }
         }

        private CommandReturn GetMode5Constants(ref short sCH0ADCThreshold, ref short sCH1ADCThreshold, ref short sDeltaThreshold)
        {
            CommandReturn commandreturn = CommandReturn.NotSuccessful;

            if (Electrometer != null)
            {
                commandreturn = Electrometer.GetElectrometerConstants3((byte)Electrometer.AnalogChannelsBoardDeviceInfo.ID,
                                                                       ref sCH0ADCThreshold,
                                                                       ref sCH1ADCThreshold,
                                                                       ref sDeltaThreshold);
            }

            return commandreturn;
        }

        private CommandReturn UpdateMode5Constants(short sCH0ADCThreshold, short sCH1ADCThreshold, short sDeltaThreshold)
        {
            CommandReturn commandreturn = CommandReturn.NotSuccessful;

            if (Electrometer != null)
            {
                commandreturn = Electrometer.SetElectrometerConstants3((byte)Electrometer.AnalogChannelsBoardDeviceInfo.ID,
                                                                        sCH0ADCThreshold,
                                                                        sCH1ADCThreshold,
                                                                        sDeltaThreshold);
            }

            return commandreturn;
        }
        #endregion

        #region Protected/Internal Methods


        /// <summary>
        /// Converts the command return to a bool
        /// </summary>
        protected bool IsSuccess(CommandReturn cmdreturn)
        {
            bool bSuccess = false;

            switch (cmdreturn)
            {
                case CommandReturn.Ack:
                case CommandReturn.DataReturned:
                    bSuccess = true;
                    break;
                default:
                    bSuccess = false;
                    break;
            }

            return bSuccess;
        }

        /// <summary>
        /// This is the core method the interacts with the port.
        /// </summary>
        /// <param name="ID">The ID of the device we wish to interact with</param>
        /// <param name="uiLength">Number of bytes back from the port</param>
        internal byte[] SendReceive(byte ID, byte[] command, ref uint uiLength)
        {
            // Byte 5 of the packet holds the destination ID. This overwrites whatever BuildPacket
            // put there, so one built command can be re-addressed.
            command[5] = ID;
            return SendReceive(command, ref uiLength);
        }

        /// <summary>
        /// This is the core method the interacts with the port.
        /// </summary>
        /// <param name="Length">Length is an outter parameter returning the number of bytes read from the port</param>
        internal byte[] SendReceive(byte[] command, ref uint Length)
        {
            //tell the tracer we are in this method
            TRC.MODULE_INIT("ThreeDWaterTankDevice.SendReceive()");

            byte[] bReturnBuffer = { };

            int iRetryCount = 0;
            // Length is reset first, so a thrown exception or an immediate failure never leaves a
            // stale length from an earlier call.
            Length = 0;

            try
            {

                // The exchange is retried only on a port timeout, with up to 4 attempts in total:
                // the initial attempt plus 3 retries. Other bad statuses return immediately with
                // whatever buffer and frame length the port produced.
                do
                {
                    if (this.Port != null && this.Port.IsOpen == true)
                    {
                        //Cleck the status after
                        bReturnBuffer = this.Port.SendReceive(command);
                        Length = this.Port.FrameLength;
                    }
                    else
                    {
                        throw (new Exception("ThreeDWaterTankDevice.SendReceive() Exception: No Port is Open"));
                    }

                    if (this.Port.Status == ReadStatus.PortTimeOut)
                    {
                        Debug.WriteLine("Port timeout:  {0}", this.Port.Status);
                    }

                    if (iRetryCount > 0)
                    {
                        Debug.WriteLine("Retrying SendReceive because invalid return data - retried {0}", iRetryCount);
                    }
                }     while (this.Port.Status == ReadStatus.PortTimeOut && ++iRetryCount < 4);
            }
            catch (Exception)
            {
                throw;
            }

            return bReturnBuffer;
        }

        /// <summary>
        /// A higher level Send method that can assign the command at the port level
        /// </summary>
        /// <param name="ID">The ID of the device we wish to interact with</param>
        internal bool Send(byte ID, byte[] command)
        {
            //tell the tracer we are in this method
            TRC.MODULE_INIT("ThreeDWaterTankDevice.SendReceive()");


            try
            {
                command[5] = ID;
                //Cleck the status after
                if (this.Port != null && this.Port.IsOpen == true)
                {
                    return this.Port.Write(command);
                }
                else
                {
                    throw (new Exception("ThreeDWaterTankDevice.SendReceive() Exception: No Port is Open"));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the packet per the desired port-level protocal
        /// </summary>
        internal byte[] BuildPacket(
                                        ushort number2Send,
                                        byte source,
                                        byte destination,
                                        byte relay,
                                        byte command,
                                        byte[] dataToSend)
        {
            //tell the tracer we are in this method
            TRC.MODULE_INIT("PCElectometerDevice.BuildPacket()");

            //are we talking directly to it through the USB port?
            if (this.IsConnected == true &&
                this.Port.GetType() == typeof(USBCommFTDI))
            {
                return this.USBCommFTDIPort.PortProtocol.BuildPacketV4(number2Send,
                                                                        source,
                                                                        destination,
                                                                        relay,
                                                                        command,
                                                                        dataToSend);
            }

            //return an ERROR
            throw (new Exception("PCElectometerDevice.BuildPacket() Exception: No Port is Open"));
        }
        #endregion

        #region Threaded Methods that are called from the scanning thread
        //used as indicators by the background worker
        /// <summary>
        /// Instructs the background worker to stop
        /// </summary>
        protected void StopThread()
        {
            if (m_bw != null &&
                    m_bw.IsBusy == true)
            {

                m_bw.CancelAsync();
            }
        }

        /// <summary>
        /// Starts the timer yep
        /// </summary>
        protected void StartTimerTimedMeasurement()
        {
            m_stopWatchTimedReadings = Stopwatch.StartNew();
        }

        /// <summary>
        /// Gets the timers elapsed time.. Also pretty sweet
        /// </summary>
        protected double GetTimedMeasurementElapsedTime()
        {
            return m_stopWatchTimedReadings.Elapsed.TotalSeconds;
        }

        protected virtual void ReportStatus(string strFormat, params object[] args)
        {
            string strMessage = string.Format(strFormat, args);
            // Inside a running worker, status goes through ReportProgress so that it reaches
            // subscribers on the worker's owner thread. Otherwise the event is raised directly.
            if (this.m_bw != null &&
                this.m_bw.IsBusy == true)
            {
                this.m_bw.ReportProgress(0, strMessage);
            }
            else
            {
                RaiseStatusMessage(strMessage);
            }
        }

        internal virtual void PrepareAndRun(WorkerData wd)
        {
            lock (this)
            {
                // Only one worker job runs at a time. A new BackgroundWorker is created for each
                // job and the previous handlers are not detached. A second request while busy
                // throws.
                if (m_bw == null || m_bw.IsBusy == false)
                {

                    m_bw = new BackgroundWorker();
                    m_bw.WorkerReportsProgress = true;
                    m_bw.WorkerSupportsCancellation = true;

                    m_bw.DoWork +=
                        new DoWorkEventHandler(m_bw_DoWork);
                    m_bw.ProgressChanged +=
                        new ProgressChangedEventHandler(m_bw_ProgressChanged);
                    m_bw.RunWorkerCompleted +=
                        new RunWorkerCompletedEventHandler(m_bw_RunWorkerCompleted);

                    // The worker's ProgressChanged and RunWorkerCompleted handlers are marshalled
                    // to the thread that created it, if that thread has a synchronization context.
                    m_bw.RunWorkerAsync(wd);
                }
                else
                {
                    throw (new ApplicationException("The hardware interface is busy."));
                }
            }
        }

        /// <summary>
        /// Reports the current readings to the calling thread
        /// </summary>
        internal virtual void ReportScanProgress(WorkerData wd)
        {
            ReadingCollection readings = null;

            // The loop ends only through cancellation. That happens when a move completes, through
            // StopAll on error, or from outside. Cancelling here just sets the flag, and the
            // current iteration still finishes, including the sleep.
            while (m_bw.CancellationPending == false)
            {
                //choose which to send, with or without the bucket compensation
                if (this.CompensateForBucketCharge)
                {
                    // The bucket-charge-compensated path is chosen on every iteration, so toggling
                    // CompensateForBucketCharge takes effect mid-scan.
                    readings = SendUpdate();
                }
                else
                {
                    readings = SendUpdateWithoutBucketChargeFix();
                }

                m_bw.ReportProgress(0, WorkerData.ScanReadingsCollected(readings));

                //IF one of the readings indicate that we have arrived at the desired
                //position and the Motion Complete bit is set then we are done Scanning
                if (readings.Count > 0 && readings.MoveComplete)
                {
                    m_bw.CancelAsync();
                }
                else
                {
                    //Check for Scanning errors
                    //As of FW version 2.59 - we need to use updates to check for move commplete
                    ExceptionCollection exceptions = this.GetScanErrorExceptionCollection(readings);
                    if (exceptions != null && 0 < exceptions.Count)
                    {
                        //Ths device needs to be in a consistent state
                        //regardless of where we are going to notify
                        //ensure we stop the device
                        StopAll();

                        //raise the errors
                        RaiseScanErrors(exceptions);
                    }
                }

                //we should know where we are, no need to explicitly ask for it.
                if (ScanReadings.Count > 0)
                {
                    m_bw.ReportProgress(0, WorkerData.MoveResults(ScanReadings[ScanReadings.Count - 1].Position));
                }

                // This sets the polling period. For example, the default of 500 ms gives about two
                // updates per second.
                Thread.Sleep(m_iPCToDeviceUpdateRate);
            } //end while (m_bw.CancellationPending == false)       
        }

        internal virtual void ReportTimedReadingProgress(WorkerData wd)
        {
            ReadingCollection readings = null;
            ExceptionCollection exceptions = null;
            bool bRun = true;

            while (m_bw.CancellationPending == false &&
                    bRun != false)
            {
                // bRun is computed before the update. The loop therefore always performs one more
                // update after the duration has passed. The stopwatch must have been started with
                // StartTimerTimedMeasurement, otherwise elapsed time is measured from
                // construction.
                bRun = GetTimedMeasurementElapsedTime() < (double)wd.DurationSeconds;

                readings = SendUpdateWithoutBucketChargeFix();

                //For timed readings we should check for errors
                exceptions = GetScanErrorExceptionCollection(readings);
                // This method always returns a non-null collection, so it is safe to check Count
                // without a null test.
                if (exceptions.Count > 0)
                {
                    ReportError(exceptions);
                }
                // Sleep(0) only yields the thread. Timed readings poll as fast as
                // SendUpdateWithoutBucketChargeFix returns, not at the PC update rate.
                Thread.Sleep(0);
            } //end while (m_bw.CancellationPending == false)
        }

        internal virtual WorkerData DoCollectPointMeasurement(WorkerData wd)
        {
            WorkerData workerdata = null;

            if (IsSuccess(StartMeasuringInternal(wd.PCEMeasurementMode)))
            {
                ReportCollectPointMeasurementProgress(wd);

                workerdata = WorkerData.ScanReadingsCompleted(this.ScanReadings);
            }
            else
            {
                throw (new ApplicationException("Point Measurement failed - StartMeasure did not succeed."));
            }

            return workerdata;
        }

        /// <summary>
        /// Reports periodic readings that occur during a point measurement session.  This is 
        /// similiar to ReportScanProgress but just gets continous readings
        /// </summary>
        internal virtual void ReportCollectPointMeasurementProgress(WorkerData wd)
        {
            ReadingCollection readings = null;

            // Two things end this loop: m_bDoneCollectingPointMeasurement, set by
            // StopCollectingPointMeasurements from another thread, and cancellation. The flag is a
            // plain bool with no volatile or lock.
            while (m_bw.CancellationPending == false &&
                    m_bDoneCollectingPointMeasurement == false)
            {
                readings = SendUpdateWithoutBucketChargeFix();

                m_bw.ReportProgress(0, WorkerData.ScanReadingsCollected(readings));

                //IF one of the readings indicate that we have arrived at the desired
                //position and the Motion Complete bit is set then we are done Scanning
                if (readings.Count > 0 && m_bDoneCollectingPointMeasurement)
                {
                    m_bw.CancelAsync();
                }
                else
                {
                    //Check for Scanning errors
                    ExceptionCollection exceptions = this.GetScanErrorExceptionCollection(readings);
                    if (exceptions != null && 0 < exceptions.Count)
                    {
                        //Ths device needs to be in a consistent state
                        //regardless of where we are going to notify
                        //ensure we stop the device
                        StopAll();

                        //raise the errors
                        RaiseScanErrors(exceptions);
                    }
                }
                Thread.Sleep(m_iPCToDeviceUpdateRate);
            }
        }

        internal virtual void ReportVoltageProgress(WorkerData wd)
        {
            bool bSuccessfullyCompletd = false;
            CommandReturn commandreturn = CommandReturn.NotSuccessful;
            float fltHighVoltageRead = 0;
            float fltHighVoltageFiveLower = 0;
            float fltHighVoltageFiveHigher = 0;

            //Gets the lower bound valtage value (5% lower then voltageToSet)
            fltHighVoltageFiveLower = Math.Abs(wd.Voltage - (wd.Voltage * .05f));
            fltHighVoltageFiveHigher = Math.Abs(wd.Voltage + (wd.Voltage * .05f));

            while (m_bw.CancellationPending == false &&
                    bSuccessfullyCompletd == false)
            {
                commandreturn = this.Electrometer.GetSensorReadings((byte)this.Electrometer.PCInterFaceBoardDeviceInfo.ID);

                if (commandreturn == CommandReturn.DataReturned)
                {
                    fltHighVoltageRead =
                        this.Electrometer.SensorInfo.GetHighVoltageVolts();

                    //Report of till its within 5 % of desired value
                    if ((fltHighVoltageFiveLower < Math.Abs(fltHighVoltageRead) &&
                            fltHighVoltageFiveHigher > Math.Abs(fltHighVoltageRead)) ||
                        (Math.Abs(wd.Voltage - fltHighVoltageRead) < 5))
                    {
                        bSuccessfullyCompletd = true;
                    }
                    else
                    {
                        m_bw.ReportProgress(0, WorkerData.VoltageStatus(fltHighVoltageRead));
                        // Progress is reported only while the voltage is still outside the window.
                        // Polling is every 500 ms until the voltage settles or the worker is
                        // cancelled.
                        Thread.Sleep(500);
                    }
                }
                else
                {
                    // Any non-DataReturned reply aborts the voltage wait with an exception inside
                    // the worker.
                    throw (new DeviceFailException("Invalid return for GetSensorReadings()"));
                }
            }
        }
        #endregion

        #region Threaded Error Determination Methods that should be run in the scanning thread.
        /// <summary>
        /// Determines if any errors have been reported with each update
        /// </summary>
        /// <param name="readings">The list of readings to check</param>
        protected virtual ExceptionCollection GetScanErrorExceptionCollection(ReadingCollection readings)
        {
            ExceptionCollection exceptions = new ExceptionCollection();

            // An empty batch produces no errors at all, not even the pendant check. Device flags
            // are read only from the newest reading.
            if (readings.Count > 0)
            {
                if (readings[readings.Count - 1].Update.ThreeDSPositionErrorOccurred)
                {
                    exceptions.Add(new ThreeDSPositionErrorException());
                }
                if (readings[readings.Count - 1].Update.ThreeDSMotionTimeoutOccurred)
                {
                    // This queries the device for motion error details, so it performs port I/O on
                    // the calling thread.
                    exceptions.Add(new ThreeDSMotionTimeoutException(this.GetMotionErrorDetails()));
                }
                if (readings[readings.Count - 1].Update.ThreeDSDeviceErrorOccurred)
                {
                    exceptions.Add(new ThreeDSDeviceErrorException());
                }

                //Check the status of the device
                if (DeviceInfo.PendentOn())
                {
                    exceptions.Add(new ThreeDSDeviceNotReadyException("Pendant is on"));
                }

                // The gap check needs at least two readings, because the first reading has no
                // meaningful previous gap.
                if (readings.Count > 1)
                {
                    // A reading counts as missing when its gap to the previous reading is more
                    // than 1.5 electrometer periods, converted to seconds. For example, a 100 ms
                    // rate gives a threshold of 0.15 s. With a rate of 0 every positive gap is
                    // flagged.
                    decimal decTimeThreshold = ((decimal)1.5 * m_iPCEUpdateRate) / 1000;

                    IEnumerable<WaterTankUpdate> missingReadings =
                                                (from reading in readings
                                                 where reading.DeltaPrevious > decTimeThreshold
                                                 select reading);

                    if (missingReadings.ToList().Count > 0)
                    {
                        exceptions.Add(new ThreeDSDeviceMissingReadingsException());
                    }
                }
            }

            return exceptions;
        }

        protected virtual ExceptionCollection CheckForErrors()
        {
            ExceptionCollection exceptions = new ExceptionCollection();

            //Get the device info
            GetDeviceInfo(ref m_deviceinfo);

            if (DeviceInfo.MotionTimeout())
            {
                exceptions.Add(new ThreeDSMotionTimeoutException(GetMotionErrorDetails()));
            }

            if (DeviceInfo.InitError())
            {
                exceptions.Add(new ThreeDSDeviceInitErrorException());
            }

            //Check the status of the device
            if (DeviceInfo.PendentOn())
            {
                exceptions.Add(new ThreeDSDeviceNotReadyException("Pendant is on"));
            }

            return exceptions;
        }

        protected virtual bool CheckAndRaiseScanErrors()
        {
            bool bFired = false;
            ExceptionCollection excepts = this.CheckForErrors();

            //check if any Exceptions have been thrown
            if (excepts.Count > 0)
            {
                //raise event to send exceptions to the client
                RaiseScanErrors(excepts);

                bFired = true;
            }

            return bFired;
        }

        protected virtual bool CheckAndReportScanErrors()
        {
            //report progress to the background thread to do the stop stuff and
            //report the event in the same thread as the others
            ExceptionCollection excepts = CheckForErrors();

            if (0 < excepts.Count)
            {
                //report the progress back to the calling thread
                ReportError(excepts);
            }

            // The return value tells the caller that errors were routed, either through
            // ReportProgress or the event.
            return excepts.Count > 0;
        }

        protected virtual void ReportError(Exception ex)
        {
            // We need to be ensure the measuring process stops and that the events
            // are returned in the main thread
            if (m_bw.IsBusy == true)
            {
                // Report the exceptions async //Calls our method m_bw_ProgressChanged
                this.m_bw.ReportProgress(0, WorkerData.Errors(ex));
            }
            else
            {
                //Otherwise, just raise the cancel
                ExceptionCollection errors = new ExceptionCollection();
                errors.Add(ex);
                RaiseScanErrors(errors);
            }
        }

        protected virtual void ReportError(ExceptionCollection errors)
        {
            // We need to be ensure the measuring process stops and that the events
            // are returned in the main thread
            if (m_bw.IsBusy == true)
            {
                // Report the exceptions async //Calls our method m_bw_ProgressChanged
                this.m_bw.ReportProgress(0, WorkerData.Errors(errors));
            }
            else
            {
                //Otherwise, just raise the cancel
                RaiseScanErrors(errors);
            }
        }

        /// <summary>
        /// Estimates the spike-decay fraction for one reading from the pulse-count and charge
        /// deltas on either side of it. The result is always clamped to 0..1, so callers can use it
        /// directly as a fraction of the switch voltage.
        /// </summary>
        protected virtual double CalculateSpikeDecay(ChannelType channel,
                                                        WaterTankUpdate reading,
                                                        WaterTankUpdate readingPrevious,
                                                        WaterTankUpdate readingNext,
                                                        double dblSwitchVoltage)
        {
            double dblSpikeDecaySCD = 0;

            //needed values
            double dblCount = readingNext.Update.PulseCount - reading.Update.PulseCount;
            // Both counts are deltas of a cumulative pulse counter. dblCount spans reading to
            // readingNext and dblCountPrevious spans readingPrevious to reading, so the three
            // readings must be in time order.
            double dblCountPrevious = reading.Update.PulseCount - readingPrevious.Update.PulseCount;

            // Measured values are also differences of cumulative totals on the chosen channel: the
            // step into this reading and the step out of it.
            double dblMeasuredCurrent = channel == ChannelType.Zero ? reading.Update.Channel0TotalMeasurement - readingPrevious.Update.Channel0TotalMeasurement :
                                                                    reading.Update.Channel1TotalMeasurement - readingPrevious.Update.Channel1TotalMeasurement;
            double dblMeasuredCurrentNext = channel == ChannelType.Zero ? readingNext.Update.Channel0TotalMeasurement - reading.Update.Channel0TotalMeasurement :
                                                                        readingNext.Update.Channel1TotalMeasurement - reading.Update.Channel1TotalMeasurement;

            //time between updates needed (.1 sec delta time between each update)
            double dblTime = (double)reading.DeltaPrevious;
            // Both time deltas are computed but not used in the formula below.
            double dblTimeNext = (double)readingNext.DeltaPrevious;

            //Make sure we are not in a spike decay mode
            //if so, return 1
            if ((dblCount + dblCountPrevious) == 0)
            {
                dblSpikeDecaySCD = 1;
            }
            else
            {
                //its important for the device to process only one pulse at a time
                //equations are provided, refer to AS500 / SCD specifications for
                //more in depth details
                dblSpikeDecaySCD =
                    (dblCount * dblMeasuredCurrent - dblCountPrevious * (dblMeasuredCurrentNext - dblSwitchVoltage)) /
                    (dblSwitchVoltage * (dblCountPrevious + dblCount));
            }

            // The result is clamped to 0..1 so that rounding or noisy deltas cannot produce a
            // negative fraction or one above 100%.
            if (dblSpikeDecaySCD > 1 /* equal to 100%*/)
            {
                dblSpikeDecaySCD = 1;
            }
            else if (dblSpikeDecaySCD < 0)
            {
                dblSpikeDecaySCD = 0;
            }

            return dblSpikeDecaySCD;
        }

        /// <summary>
        /// resets the cumulative variables back to "zero"
        /// </summary>
        protected virtual void ResetCumulativeBucketVariables()
        {
            m_dblChannelOneCumulativeCorrection = 0;
            m_dblChannelOneCumulativeCorrectionAfterChangeInBucketCharge = 0;
            m_dblChannelZeroCumulativeCorrection = 0;
            m_dblChannelZeroCumulativeCorrectionAfterChangeInBucketCharge = 0;
            m_readingsTemp = new ReadingCollection();
        }
        #endregion

        #region Class "helper" methods that provides extra functionality
        protected virtual decimal GetDistance(decimal decCurrent, decimal decPositionToMove)
        {
            decimal decReturn = 0;

            // The result is signed: positive when the target is beyond the current position. For
            // example, current 10 and target 4 gives -6.
            decReturn = decPositionToMove - decCurrent;

            return decReturn;
        }
        #endregion
    }
}
