using System;
using System.Collections.Generic;
using System.Text;
using GalteTia.Device.Interface.Common;
using GalteTia.Device.Interface.Communications;

namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// Driver for the 1030/1031 radon monitor on the FTDI USB port. Every command is one variant-5
    /// frame at 57600 baud 8N1; a reply echoes the command and carries its data after the control
    /// byte and the four network id bytes. Replies fill RadonMonitorDeviceInfo, rmNewHeader (one
    /// header per test, at index test number - 1) and rmNewData (the records of the test read).
    /// </summary>
    public class RadonMonitorDevice : DeviceBase
    {
        /// <summary>
        /// Command codes on the wire.
        /// </summary>
        private const byte cmdCompany = 0x01;           // 0x01..0x09 company, address 1, address 2, city, state, zip, phone, license, PIN
        private const byte cmdUnitID = 0x20;
        private const byte cmdSerialNumber = 0x21;
        private const byte cmdCalibrationDate = 0x22;
        private const byte cmdCalibrationFactors = 0x23;
        private const byte cmdTestHeader = 0x30;
        private const byte cmdTestRecord = 0x31;
        private const byte cmdVersion = 0x46;
        private const byte cmdDateTime = 0x47;
        private const byte cmdBattery = 0x80;

        /// <summary>
        /// Control byte of a read and of a write request.
        /// </summary>
        private const byte CONTROL_READING = 0x99;
        private const byte CONTROL_WRITING = 0x00;

        /// <summary>
        /// Reply lengths of a test header and of a record with six or twelve alpha counts.
        /// </summary>
        private const int HEADER_LENGTH = 61;
        private const int RECORD6_LENGTH = 22;
        private const int RECORD12_LENGTH = 34;

        public RadonMonitorDeviceInfoType RadonMonitorDeviceInfo = new RadonMonitorDeviceInfoType();
        public List<RadonMonitor_1030_1031_HeaderType> rmNewHeader = new List<RadonMonitor_1030_1031_HeaderType>();
        public rm_1030_1031_ReadingCollection rmNewData = new rm_1030_1031_ReadingCollection();

        /// <summary>
        /// Network id sent in every frame; GetAllDevice changes it.
        /// </summary>
        private UInt64 m_NetworkID = 0;

        public RadonMonitorDevice(PortType PortType)
            : base(PortType)
        {
        }

        #region Port
        /// <summary>
        /// Opens the monitor through the USB port (see USBCommFTDI.OpenDevice) and sets the line to
        /// 57600 baud 8N1 and the port to frame variant 5. False when no attached device matches.
        /// </summary>
        public bool OpenDevice(USBCommFTDI.eOpenBy OpenBy, int WhichOne, string WhichOneString)
        {
            bool OpenGood = GetUSBCommFTDI().OpenDevice(OpenBy, WhichOne, WhichOneString);
            if (OpenGood)
            {
                GetUSBCommFTDI().BaudRate = 57600;
                GetUSBCommFTDI().DataBits = 8;
                GetUSBCommFTDI().StopBits = System.IO.Ports.StopBits.One;
                GetUSBCommFTDI().Parity = System.IO.Ports.Parity.None;
                GetUSBCommFTDI().FlowControl = USBCommFTDI.eFlowControl.Off;
                GetUSBCommFTDI().ReadTimeout = 1000;
                GetUSBCommFTDI().WriteTimeout = 1000;
                GetUSBCommFTDI().PortProtocol.CurrentProtocol = Protocol.Five;
            }
            return OpenGood;
        }

        /// <summary>
        /// Addresses the following commands to every monitor on the line: networkID is the id
        /// the frames carry from now on.
        /// </summary>
        public void GetAllDevice(string networkID)
        {
            m_NetworkID = Convert.ToUInt64(networkID);
        }

        /// <summary>
        /// Sends one command and returns the data of its reply, or null when the port is closed or
        /// no well-formed reply comes back.
        /// </summary>
        private byte[] SendCommand(byte Command, byte Control, byte[] Data)
        {
            if (!IsConnected)
            {
                return null;
            }
            if (Data == null)
            {
                Data = new byte[0];
            }

            byte[] packet = GetUSBCommFTDI().PortProtocol.BuildPacketV5((ushort)Data.Length, Command, Control, m_NetworkID, Data);
            byte[] received = Port.SendReceive(packet);

            // The frame comes back without sync and length: command, control, four id bytes,
            // the data, and the two checksum bytes.
            if (Port.Status != TransferStatus.Success || received.Length < 8 || received[0] != Command)
            {
                return null;
            }
            byte[] reply = new byte[received.Length - 8];
            Array.Copy(received, 6, reply, 0, reply.Length);
            return reply;
        }

        private string ReadText(byte Command)
        {
            byte[] reply = SendCommand(Command, CONTROL_READING, null);
            return reply == null ? null : Encoding.ASCII.GetString(reply);
        }

        private bool WriteText(byte Command, string Text)
        {
            return SendCommand(Command, CONTROL_WRITING, Encoding.ASCII.GetBytes(Text ?? "")) != null;
        }
        #endregion

        #region Identity
        /// <summary>
        /// Reads the unit id (e.g. "1030") into RadonMonitorDeviceInfo.UnitID.
        /// </summary>
        public string GetUnitID()
        {
            RadonMonitorDeviceInfo.UnitID = ReadText(cmdUnitID) ?? "";
            return RadonMonitorDeviceInfo.UnitID;
        }

        /// <summary>
        /// Reads the serial number into RadonMonitorDeviceInfo.SerialNumber; empty when the read
        /// fails.
        /// </summary>
        public string GetSerialNumber()
        {
            RadonMonitorDeviceInfo.SerialNumber = ReadText(cmdSerialNumber) ?? "";
            return RadonMonitorDeviceInfo.SerialNumber;
        }

        /// <summary>
        /// Reads the firmware version into RadonMonitorDeviceInfo.Version and FirmwareVersion.
        /// Returns it as a one-element array, or an empty array when the read fails.
        /// </summary>
        public override Array GetVersion()
        {
            byte[] reply = SendCommand(cmdVersion, CONTROL_READING, null);
            if (reply == null || reply.Length < 2)
            {
                return new ushort[0];
            }
            RadonMonitorDeviceInfo.Version = BitConverter.ToUInt16(reply, 0);
            FirmwareVersion = RadonMonitorDeviceInfo.Version.ToString();
            return new ushort[] { RadonMonitorDeviceInfo.Version };
        }

        public override bool IsAttached(string portName)
        {
            return IsConnected && ReadText(cmdUnitID) != null;
        }

        public override string DeviceType()
        {
            return "1030";
        }

        public override string DeviceName()
        {
            return "Radon Monitor";
        }

        public override bool VerifySerialNumber()
        {
            return IsAttached(PortName);
        }
        #endregion

        #region Calibration and battery
        /// <summary>
        /// Reads the calibration factors (one float per detector channel) into the front of
        /// RadonMonitorDeviceInfo.CalibrationFactors.
        /// </summary>
        public float[] GetCalFactors()
        {
            byte[] reply = SendCommand(cmdCalibrationFactors, CONTROL_READING, null);
            if (reply != null)
            {
                float[] factors = RadonMonitorDeviceInfo.CalibrationFactors;
                for (int i = 0; i < reply.Length / 4 && i < factors.Length; i++)
                {
                    factors[i] = BitConverter.ToSingle(reply, i * 4);
                }
            }
            return RadonMonitorDeviceInfo.CalibrationFactors;
        }

        /// <summary>
        /// Reads the calibration date text (MM/dd/yyyy) into RadonMonitorDeviceInfo.CalibrationDate.
        /// </summary>
        public string GetCalibrationDate()
        {
            string date = ReadText(cmdCalibrationDate);
            if (date != null)
            {
                RadonMonitorDeviceInfo.CalibrationDate = date;
            }
            return RadonMonitorDeviceInfo.CalibrationDate;
        }

        /// <summary>
        /// Reads the battery reading into RadonMonitorDeviceInfo.BatteryVoltage.
        /// </summary>
        public float GetBatteryVoltage()
        {
            byte[] reply = SendCommand(cmdBattery, CONTROL_READING, null);
            if (reply != null && reply.Length == 4)
            {
                RadonMonitorDeviceInfo.BatteryVoltage = BitConverter.ToSingle(reply, 0);
            }
            return RadonMonitorDeviceInfo.BatteryVoltage;
        }
        #endregion

        #region Company information
        /// <summary>
        /// Reads company, address 1 and 2, city, state, zip, phone, license and PIN into
        /// RadonMonitorDeviceInfo. False when any of them cannot be read (that one is left as it was).
        /// </summary>
        public bool GetCompanyInfo()
        {
            string[] text = new string[9];
            bool bSuccess = true;
            for (int i = 0; i < 9; i++)
            {
                text[i] = ReadText((byte)(cmdCompany + i));
                bSuccess &= text[i] != null;
            }
            RadonMonitorDeviceInfo.CompanyName = text[0] ?? RadonMonitorDeviceInfo.CompanyName;
            RadonMonitorDeviceInfo.Address1 = text[1] ?? RadonMonitorDeviceInfo.Address1;
            RadonMonitorDeviceInfo.Address2 = text[2] ?? RadonMonitorDeviceInfo.Address2;
            RadonMonitorDeviceInfo.City = text[3] ?? RadonMonitorDeviceInfo.City;
            RadonMonitorDeviceInfo.State = text[4] ?? RadonMonitorDeviceInfo.State;
            RadonMonitorDeviceInfo.Zipcode = text[5] ?? RadonMonitorDeviceInfo.Zipcode;
            RadonMonitorDeviceInfo.Phone = text[6] ?? RadonMonitorDeviceInfo.Phone;
            RadonMonitorDeviceInfo.License = text[7] ?? RadonMonitorDeviceInfo.License;
            RadonMonitorDeviceInfo.PinNumber = text[8] ?? RadonMonitorDeviceInfo.PinNumber;
            return bSuccess;
        }

        /// <summary>
        /// Writes company, address 1 and 2, city, state, zip, phone, license and PIN to the
        /// monitor (commands 0x01-0x09) and keeps them in RadonMonitorDeviceInfo. False when the
        /// monitor does not answer every write.
        /// </summary>
        public bool SetCompanyInfo(string Company, string Address1, string Address2, string City, string State, string Zip, string Phone, string License, string PinNumber)
        {
            string[] text = { Company, Address1, Address2, City, State, Zip, Phone, License, PinNumber };
            bool bSuccess = true;
            for (int i = 0; i < 9; i++)
            {
                bSuccess &= WriteText((byte)(cmdCompany + i), text[i]);
            }
            RadonMonitorDeviceInfo.CompanyName = Company;
            RadonMonitorDeviceInfo.Address1 = Address1;
            RadonMonitorDeviceInfo.Address2 = Address2;
            RadonMonitorDeviceInfo.City = City;
            RadonMonitorDeviceInfo.State = State;
            RadonMonitorDeviceInfo.Zipcode = Zip;
            RadonMonitorDeviceInfo.Phone = Phone;
            RadonMonitorDeviceInfo.License = License;
            RadonMonitorDeviceInfo.PinNumber = PinNumber;
            return bSuccess;
        }
        #endregion

        #region Clock
        /// <summary>
        /// Reads the monitor's clock into RadonMonitorDeviceInfo Sec, Min, Hour, Day, Month and
        /// Year (two digits). False when the read fails.
        /// </summary>
        public bool GetDateTime()
        {
            byte[] reply = SendCommand(cmdDateTime, CONTROL_READING, null);
            if (reply == null || reply.Length < 6)
            {
                return false;
            }
            RadonMonitorDeviceInfo.Sec = reply[0];
            RadonMonitorDeviceInfo.Min = reply[1];
            RadonMonitorDeviceInfo.Hour = reply[2];
            RadonMonitorDeviceInfo.Day = reply[3];
            RadonMonitorDeviceInfo.Month = reply[4];
            RadonMonitorDeviceInfo.Year = reply[5];
            return true;
        }

        /// <summary>
        /// Sets the monitor's clock to DateTime (seconds, minutes, hours, day, month, two-digit
        /// year). False when the monitor does not answer.
        /// </summary>
        public bool SetDateTime(DateTime DateTime)
        {
            byte[] data = new byte[6];
            data[0] = (byte)DateTime.Second;
            data[1] = (byte)DateTime.Minute;
            data[2] = (byte)DateTime.Hour;
            data[3] = (byte)DateTime.Day;
            data[4] = (byte)DateTime.Month;
            data[5] = (byte)(DateTime.Year % 100);
            return SendCommand(cmdDateTime, CONTROL_WRITING, data) != null;
        }
        #endregion

        #region Tests
        /// <summary>
        /// Reads the header of test TestNumber (1 or 2) into rmNewHeader[TestNumber - 1]. A test
        /// the monitor does not hold has no records. Null when the read fails.
        /// </summary>
        public RadonMonitor_1030_1031_HeaderType GetTestDataHeader(byte TestNumber)
        {
            byte[] reply = SendCommand(cmdTestHeader, CONTROL_READING, new byte[] { TestNumber });
            if (reply == null || reply.Length < HEADER_LENGTH)
            {
                return null;
            }

            RadonMonitor_1030_1031_HeaderType header = new RadonMonitor_1030_1031_HeaderType();
            header.TestNumber = reply[0];
            header.NumberOfDataRecords = BitConverter.ToUInt16(reply, 1);
            header.Sec = reply[3];
            header.Min = reply[4];
            header.Hour = reply[5];
            header.DayOfMonth = reply[6];
            header.Month = reply[7];
            header.Year = reply[8];
            for (int i = 0; i < 12; i++)
            {
                header.EPACounts[i] = BitConverter.ToUInt32(reply, 9 + i * 4);
            }
            header.UnitsIndex = reply[57];
            header.DelayIndex = reply[58];
            header.IntervalIndex = reply[59];
            header.DurationIndex = reply[60];

            while (rmNewHeader.Count < TestNumber)
            {
                rmNewHeader.Add(new RadonMonitor_1030_1031_HeaderType());
            }
            rmNewHeader[TestNumber - 1] = header;
            return header;
        }

        /// <summary>
        /// Reads every record of test TestNumber into rmNewData (cleared first), reading the
        /// test's header first when rmNewHeader does not hold it. Stops at the first record that
        /// cannot be read.
        /// </summary>
        public rm_1030_1031_ReadingCollection GetAllMeasurementData(byte TestNumber)
        {
            rmNewData.Clear();

            RadonMonitor_1030_1031_HeaderType header = null;
            if (TestNumber >= 1 && rmNewHeader.Count >= TestNumber)
            {
                header = rmNewHeader[TestNumber - 1];
            }
            if (header == null || header.TestNumber != TestNumber)
            {
                header = GetTestDataHeader(TestNumber);
            }
            if (header == null)
            {
                return rmNewData;
            }

            for (int record = 0; record < header.NumberOfDataRecords; record++)
            {
                RadonMonitor_1030_1031_DataType data = GetMeasurementData(TestNumber, (ushort)record);
                if (data == null)
                {
                    break;
                }
                rmNewData.Add(data);
            }
            return rmNewData;
        }

        /// <summary>
        /// One record: test number, record number, six or twelve alpha counts, temperature,
        /// pressure, humidity and flags.
        /// </summary>
        private RadonMonitor_1030_1031_DataType GetMeasurementData(byte TestNumber, ushort RecordNumber)
        {
            byte[] request = new byte[3];
            request[0] = TestNumber;
            request[1] = (byte)(RecordNumber & 0xFF);
            request[2] = (byte)(RecordNumber >> 8);

            byte[] reply = SendCommand(cmdTestRecord, CONTROL_READING, request);
            if (reply == null || (reply.Length != RECORD6_LENGTH && reply.Length != RECORD12_LENGTH))
            {
                return null;
            }

            int alphaCount = reply.Length == RECORD6_LENGTH ? 6 : 12;
            ushort[] alpha = new ushort[12];
            for (int i = 0; i < alphaCount; i++)
            {
                alpha[i] = BitConverter.ToUInt16(reply, 3 + i * 2);
            }

            RadonMonitor_1030_1031_DataType data = new RadonMonitor_1030_1031_DataType();
            int index = 3 + alphaCount * 2;
            data.TestNumber = reply[0];
            data.RecordNumber = BitConverter.ToUInt16(reply, 1);
            data.AlphaValues = alpha;
            data.Temperature = BitConverter.ToUInt16(reply, index);
            data.Pressure = BitConverter.ToUInt16(reply, index + 2);
            data.Humidity = BitConverter.ToUInt16(reply, index + 4);
            data.Flags = reply[index + 6];
            return data;
        }
        #endregion
    }
}
