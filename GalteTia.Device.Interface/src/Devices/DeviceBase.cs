using System;

using GalteTia.Device.Interface.Communications;
using GalteTia.Device.Interface.Common;


namespace GalteTia.Device.Interface.Devices
{
    [Obsolete]
    public abstract class DeviceBase : IDevice
    {
        #region :: Variables, Properties, and Constants defined here ::

        private RS232Comm _RS232CommPort;
        private USBCommFTDI _USBCommPort;
        public IComm m_port;

        private ulong _id;
        private bool _busy;

        private ulong _serialNumber;
        private string _firmwareVersion = "";
        private bool _backgroundCollected;

        /// <summary>
        /// This Port property is either a RS232Communications object or USBCommunications object.
        /// Each device that derives from DeviceBase has its own communications object.
        /// </summary>
        public IComm Port
        {
            get { return m_port; }
            set { m_port = value; }
        }
        #endregion

        #region :: Constructor for all devices derived from base DeviceBase class ::
        /// <summary>
        /// default constructor
        /// </summary>
        public DeviceBase()
        {
            _serialNumber = 0;
            _backgroundCollected = false;
        }

        /// <summary>
        /// This constructor creates an RS232 or USB communications object depending on the given port type.
        /// </summary>
        /// <param name="PortType"></param>
        public DeviceBase(PortType PortType)
        {
            if (PortType == PortType.RS232Comm)
            {
                // The RS232 constructor always uses COM6 at 115200 baud; another port has to be
                // set afterwards through PortName or SetRS232CommPort.
                _RS232CommPort = new RS232Comm("COM6", 115200);
                this.Port = _RS232CommPort;
            }
            else if (PortType == PortType.USBComm)
            {
                // Only the baud rate is given here; with any other PortType no port is created and
                // Port stays null.
                _USBCommPort = new USBCommFTDI(115200);
                this.Port = _USBCommPort;
            }


            _serialNumber = 0;
            _backgroundCollected = false;
        }
        #endregion

        #region :: Get and Set methods for this class ::

        /// <summary>
        /// This property is the serial number that needs to be attached to the measurement to save to database.
        /// This is important to record serial number & version number attached to the measurement.
        /// </summary>
        public ulong SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }

        /// <summary>
        /// This property sets the device ID to a unique ID for each device.
        /// </summary>
        public ulong Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// This property gets or sets the firmware version running on the device.
        /// </summary>
        public string FirmwareVersion
        {
            get { return _firmwareVersion; }
            set { _firmwareVersion = value; }
        }
        /// <summary>
        /// This property sets or returns whether the device is busy processing something.
        /// </summary>
        public bool IsBusy
        {
            get { return _busy; }
            set { _busy = value; }
        }

        /// <summary>
        /// Return the Port Name from the device communications object.
        /// </summary>
        public string PortName
        {
            get
            {
                if (Port != null)
                    return Port.PortName;
                else
                    return "No Port";
            }

            set
            {
                // Unlike the other setters this does not check for null, so setting PortName with
                // no port throws.
                this.Port.PortName = value;
            }
        }

        /// <summary>
        /// Get and Set this device's communications object baud rate.
        /// </summary>
        public int BaudRate
        {
            get
            {
                // Returns -1 as a marker when there is no port; ReadTimeout and WriteTimeout
                // follow the same rule.
                if (Port != null)
                    return Port.BaudRate;
                else
                    return -1;
            }

            set
            {
                // With no port the assigned value is dropped without error.
                if (Port != null)
                    Port.BaudRate = value;
            }
        }

        /// <summary>
        /// This gets and sets the Communication Port Read Timeout.
        /// </summary>
        public int ReadTimeout
        {
            get
            {
                if (Port != null)
                    return Port.ReadTimeout;
                else
                    return -1;
            }

            set
            {
                if (Port != null)
                    Port.ReadTimeout = value;
            }
        }

        /// <summary>
        /// This gets and sets the Communication Port Write Timeout.
        /// </summary>
        public int WriteTimeout
        {
            get
            {
                if (Port != null)
                    return Port.WriteTimeout;
                else
                    return -1;
            }

            set
            {
                if (Port != null)
                    Port.WriteTimeout = value;
            }
        }

        /// <summary>
        /// Get the current RS232 Comm port
        /// </summary>
        /// <returns></returns>
        public RS232Comm GetRS232CommPort()
        {
            // This cast throws InvalidCastException when Port holds a USB port, and returns null
            // when Port is null.
            return (RS232Comm)this.Port;
        }

        /// <summary>
        /// Set the RS232Comm port with the RS232Comm port type as an argument.
        /// </summary>
        /// <param name="NewPort"></param>
        public void SetRS232CommPort(RS232Comm NewPort)
        {
            // Only Port is replaced; the private RS232 field keeps the port made by the
            // constructor.
            Port = NewPort;
        }

        /// <summary>
        /// Get the current USB Comm port
        /// </summary>
        /// <returns></returns>
        public USBCommFTDI GetUSBCommFTDI()
        {
            // This cast throws InvalidCastException when Port holds an RS232 port.
            return (USBCommFTDI)this.Port;
        }


        /// <summary>
        /// Set the USBComm port with the USBComm port type as an argument.
        /// </summary>
        /// <param name="NewPort"></param>
        public void SetUSBCommFTDI(USBCommFTDI NewPort)
        {
            Port = NewPort;
        }





        /// <summary>
        /// This property gets or sets if our device is connected to a hub or a serial port.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // Connected means a port exists and is open; the setter ignores any value
                // assigned.
                if (Port != null && Port.IsOpen)
                    return true;
                else
                    return false;
            }

            set
            {

            }
        }

        /// <summary>
        /// close port
        /// </summary>
        public virtual void ClosePort()
        {
            try
            {
                if (Port != null && Port.IsOpen)
                    Port.Close();
            }
            catch (Exception)
            {
                // The rethrow keeps the original stack trace; callers see the port's own
                // exception.
                throw;
            }
        }

        /// <summary>
        /// open port
        /// </summary>
        public virtual void OpenPort()
        {
            try
            {
                // An open port is closed first so Open is not called on an already open port.
                if (Port != null && Port.IsOpen)
                    Port.Close();
                // Port is not checked for null here, so opening with no port throws.
                Port.Open();
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// This property is a flag to whether background has been collected.
        /// </summary>
        public bool IsBackgroundCollected
        {
            get { return _backgroundCollected; }
            set { _backgroundCollected = value; }       
        }

        #endregion

        #region :: Abstract methods that derived classes need to implement ::
        /// <summary>
        /// return true or false if the device type is attached to the specified port.
        /// </summary>
        /// <param name="portName">port name to check</param>
        /// <returns></returns>
        public abstract bool IsAttached(string portName);

        /// <summary>
        /// return the device type
        /// </summary>
        /// <returns></returns>
        public abstract string DeviceType();

        /// <summary>
        /// return the device name
        /// </summary>
        /// <returns></returns>
        public abstract string DeviceName();

        /// <summary>
        /// return true or false if the serial number read from the device matches the serial number generated by the API.
        /// </summary>
        /// <returns></returns>
        public abstract bool VerifySerialNumber();         
        #endregion

        #region :: Virtual methods that derived classes can override ::

        /// <summary>
        /// Return the Serial Number.
        /// </summary>
        /// <returns></returns>
        public virtual System.Array GetSerialNum()
        {
            // The default returns an empty array so callers get no data rather than an exception
            // from devices that do not override it; the measurement commands below follow the same
            // rule.
            return new byte[0];
        }

        /// <summary>
        /// Return the firmware version from the hardware.
        /// </summary>
        /// <returns></returns>
        public virtual System.Array GetVersion()
        {
            return new byte[0];
        }

        /// <summary>
        /// Return the current pressure from the hardware.
        /// </summary>
        /// <returns></returns>
        public virtual System.Array GetPressureData()
        {
            return new byte[0];
        }

        /// <summary>
        /// Return the current temperature from the hardware.
        /// </summary>
        /// <returns></returns>
        public virtual System.Array GetTemperatureData()
        {
            return new byte[0];
        }

        /// <summary>
        /// Call on device to set beam delay for trigger detection with delay before measurement and after measurement so as not to capture transient caused by trigger.
        /// The onDelay is about 100 microsec and offDelay is from 100 microsec to maybe 1ms.
        /// </summary>
        /// <param name="onDelay"></param>
        /// <param name="offDelay"></param>
        /// <returns></returns>
        public virtual byte[] SetBeamDelay(int onDelay, int offDelay)
        {
            return new byte[0];
        }

        /// <summary>
        /// Call on the device Set the Beam Threshold between On and Off and then return the default values to the calling method.
        /// </summary>
        /// <param name="onThreshold"></param>
        /// <param name="offThreshold"></param>
        /// <returns></returns>
        public virtual byte[] SetBeamThreshold(int onThreshold, int offThreshold)
        {
            return new byte[0];
        }

        /// <summary>
        /// To measure with gate integration a call is made to the 
        /// CapsDischarge hardware function.
        /// This function activates continuous integration of the gate(s).  
        /// It is typically called immediately before calling CapsIntegrate.
        /// </summary>
        /// <returns></returns>
        public virtual byte[] SetCapsDischarge()
        {
            return new byte[0];
        }

        /// <summary>
        /// To Measure with continuous integration a call is made to the 
        /// CapsIntegrate hardware function.
        /// This function activates continuous integration of the gate(s).  
        /// It should be called soon after calling CapsDischarge, and 
        /// should be terminated by calling RawData
        /// This function return after integrating has completed 
        /// successfully, or if it has been terminated using 
        /// InterruptCommand - in this case it returns an error code.
        /// </summary>
        /// <returns></returns>
        public virtual byte[] SetCapsIntegrate()
        {
            return new byte[0];
        }

        /// <summary>
        /// This function is not required for implementation for predecessors to the Triad Device.
        /// </summary>
        /// <returns></returns>
        public virtual byte[] SetGain()
        {
            return new byte[0];
        }

        /// <summary>
        /// Command device to start sending raw count data from device to API.
        /// </summary>
        /// <returns></returns>
        public virtual byte[] StartMeasuring()
        {
            return new byte[0];
        }

        /// <summary>
        /// Stop the Collecting of Raw Count Data from the hardware.
        /// </summary>
        /// <returns></returns>
        public virtual byte[] StopMeasuring()
        {
            return new byte[0];
        }

        /// <summary>
        /// Return the number of counts from the signal generator since the last call to 
        /// CapsIntegrate.  This function changes the mode of the device so that it can
        /// not be used for measurement until a further call to CapsDischarge is made.
        /// </summary>
        /// <returns></returns>
        public virtual System.Array GetRawCounts()
        {
            return new byte[0];
        }

        /// <summary>
        /// This test method is used to evaluate performance of the unit in transmitting a large amount of data.
        /// This method is only used when logging to Text or not logging at all to the database on the SDK.
        /// </summary>
        /// <returns></returns>
        public virtual System.Array GetRawCountsTest()
        {
            return new byte[0];
        }

        /// <summary>
        /// This function should be used to store a background measurement to the device, done prior to performing any measurements.
        /// </summary>
        /// <returns></returns>
        public virtual byte[] StartBackground()
        {
            return new byte[0];
        }

        /// <summary>
        /// Return the factory calibration for the device after connectection is initiated.
        /// </summary>
        /// <returns></returns>
        public virtual System.Array GetFactoryCalibration()
        {
            return new byte[0];
        }

        /// <summary>
        /// Clear the charge on the integrating capacitors. This is automatically called by the device before a measurement is made.
        /// </summary>
        public virtual void ClearData()
        {}

        #endregion
    }
}
