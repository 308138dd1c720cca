/*
 * Drives one radon monitor through an FTDI serial port: it finds the unit, reads its identity,
 * versions, detector counts, test records and calibration, and reflashes its boards. Every query
 * builds a request with m_CommProtocol.BuildPacketV5 from one of the command enums plus a target
 * byte, sends it through SendAndReceive and decodes the returned bytes. Public wrappers such as
 * GetDetailedVersions close any open port, call Open at m_u32CurrentConnectedDeviceLocation, run
 * the lower-level queries and close again. The lower-level queries work on whatever port is
 * already open. IsDeviceConnectedAt is the only method here that sets that location, so it must
 * succeed before the wrappers or UpdateFirmware can reach the unit.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;
using System.Xml.Serialization;

using CALLALIO.Device.Interface.Common;
using CALLALIO.Device.Interface.Communications;
using CALLALIO.Device.Interface.Devices;

using BaseDevice;
using BaseDevice.Common;

namespace CALLALIO.Device.Interface.Devices
{
    /// <summary>
    /// Declares no fields of its own besides the three private event delegates; the port, the
    /// protocol object and the current location are all inherited from FTDIDevice.
    /// </summary>
    public class Radon1030Device : FTDIDevice, IFirmwareUpdateable, IDevice
    {
        #region IDevice Members

        /// <summary>
        /// Private backing delegates: the public events below only add and remove handlers here,
        /// and the On... helpers at the end invoke them.
        /// </summary>
        private event DownloadFirmwareDescEvent DownloadFirmwareDescEventUpd;/// Declare of the event handler 
        private event DownloadFirmwareProgress DownloadFirmwareProgressEventUpd;/// Declare of the event handler 
        private event DownloadFirmwareCompletedEvent DownloadFirmwareCompletedEventUpd;/// Declare of the event handler 

        public event DownloadFirmwareDescEvent FirmwareDescEvent
        {
            add { DownloadFirmwareDescEventUpd += value; }
            remove { DownloadFirmwareDescEventUpd -= value; }
        }

        public event DownloadFirmwareProgress FirmwareProgressEvent
        {
            add { DownloadFirmwareProgressEventUpd += value; }
            remove { DownloadFirmwareProgressEventUpd -= value; }
        }

        public event DownloadFirmwareCompletedEvent FirmwareDownloadCompleted
        {
            add { DownloadFirmwareCompletedEventUpd += value; }
            remove { DownloadFirmwareCompletedEventUpd -= value; }
        }

        /// <summary>
        /// Reports the FTDI location id as a decimal string, e.g. location 0x1234 gives "4660"; it
        /// changes only when IsDeviceConnectedAt records a match.
        /// </summary>
        public string CurrentConnectionPort
        {
            get { return m_u32CurrentConnectedDeviceLocation.ToString(); }
        }

        public string DeviceName
        {
            get { return "Radon Monitor"; }
        }

        public string Description
        {
            get { return null; }
        }

        public string Name
        {
            get { return DeviceName; }
        }

        /// <summary>
        /// Matches the id string passed to the base constructor.
        /// </summary>
        public string Id
        {
            get { return "1030"; }
        }

        public System.Drawing.Image Image
        {
            // No picture of this device.
            get { return null; }
        }

        public DeviceVersionList DeviceVersions
        {
            // Read from the unit on every get; the versions are the device's, so a set is ignored.
            get { return GetDetailedVersions(); }
            set { }
        }

        #endregion

        /// <summary>
        /// Command bytes for BuildPacketV5's command argument. Members without a value count up
        /// from the previous explicit one, so eGenCmdClearError is 0x41 and eGenCmdReadLockStatus
        /// is 0x45.
        /// </summary>
        protected enum eRadonGeneralCommand: int
        {
            eGenCmdReadError = 0x40,
            eGenCmdClearError,
            eGenCmdGetStatus,
            eGenCmdTestMsg,
            eGenCmdSetMCLK,
            eGenCmdReadLockStatus,
            eGenCmdDateTime = 0x47,
            eGenCmdUnlockDevice = 0x49
        };

        /// <summary>
        /// Values run 0x60 to 0x63, then 0x65 and 0x66, 0x70 to 0x73, and 0x80 and 0x81; the gaps
        /// come from the explicit assignments, and GetBatteryVoltage uses 0x80.
        /// </summary>
        protected enum eRadonDiagnosticCommand : int
        {
            eDiagCmdReadTemperature = 0x60,
            eDiagCmdReadPressure,
            eDiagCmdReadHumidity,
            eDiagCmdReadTPV,
            eDiagCmdWriteHeader = 0x65,
            eDiagCmdWriteTest,
            eDiagCmdReadEEPROMByte = 0x70,
            eDiagCmdReadStatus,
            eDiagCmdWriteByte,
            eDiagCmdEraseEEPROM,
            eDiagCmdReadBattery = 0x80,
            eDiagCmdDigiPot
        }

        /// <summary>
        /// Thirteen consecutive codes from 0xA0 through 0xAC, so eDetCmdReadCalibFactor is 0xA9 and
        /// eDetCmdSetCalibDate is 0xAC; inserting a member in the middle would shift every later
        /// code sent to the unit.
        /// </summary>
        protected enum eRadonDetectorCommand: int
        {
            eDetCmdReadData = 0xA0,
            eDetCmdReadAndClearData,
            eDetCmdReadHiVoltage,
            eDetCmdReadPulseThreshold,
            eDetCmdSetPulseThreashold,
            eDetCmdReadADCValues,
            eDetCmdToggleLED,
            eDetCmdFlashLED,
            eDetCmdControlHVSupply,
            eDetCmdReadCalibFactor,
            eDetCmdSetCalibFactor,
            eDetCmdReadCalibDate,
            eDetCmdSetCalibDate
        }

        /// <summary>
        /// Members are not in numeric order: after 0x50 to 0x53 the list drops back to 0x30, so
        /// eDataCmdReadTest, used by ReadTestDataRecords, is 0x31.
        /// </summary>
        protected enum eRadonDataCommand : int
        {
            eDataCmdRWCompany = 0x01,
            eDataCmdRWAddr1,
            eDataCmdRWAddr2,
            eDataCmdRWCity,
            eDataCmdRWState,
            eDataCmdRWZip,
            eDataCmdRWPhone,
            eDataCmdRWLicense,
            eDataCmdRWPinNo,
            eDataCmdRWUnitID = 0x20,
            eDataCmdRWSerialNo,
            eDataCmdRWCalibDate,
            eDataCmdRWCalibFactor,
            eDataCmdRWHumidSlope,
            eDataCmdRWHumidF0,
            eDataCmdRWPrefactor = 0x27,
            eDataCmdRWVersion = 0x46,
            eDataCmdRWReadUnit = 0x50,
            eDataCmdRWDelay,        
            eDataCmdRWInterval,		
            eDataCmdRWDuration,		
            eDataCmdReadHeader = 0x30,    
            eDataCmdReadTest,           
            eDataCmdReadCurrentData,    
            eDataCmdReadTestStatus,
        }

        /// <summary>
        /// System codes 0xF0 to 0xF6. The firmware path sends eSysCmdWriteMemory (0xF1) and
        /// eSysCmdSectorExecute (0xF2), and the version reads send 0xF4 and 0xF5.
        /// </summary>
        protected enum eRadonSystemCommand: int
        {
            eSysCmdReadMemory = 0xF0,
            eSysCmdWriteMemory,
            eSysCmdSectorExecute,
            eSysCmdSetHWRevision,
            eSysCmdReadHWRevision,
            eSysCmdReadFWVersion,
            eSysCmdEraseFlash
        }

        /// <summary>
        /// Sent as the target byte of a packet to choose which board answers; the (byte) casts pass
        /// these values through unchanged.
        /// </summary>
        public enum eRadonBoardByte: int
        {
            eRadonBoardControlPCBA = 0,
            eRadonBoardDetector1PCBA = 0x33,
            eRadonBoardDetector2PCBA = 0xAA
        }

        /// <summary>
        /// Single data byte of a sector-execute request; DownloadFirmware sends the boot and RAM
        /// entries.
        /// </summary>
        public enum eSectorIndex: int
        {
            eSectorIndexRAMCode = 0,
            eSectorIndexApplicationCode,
            eSectorIndexBootCode
        }

        /// <summary>
        /// Passes protocol five and the id "1030" to FTDIDevice.
        /// </summary>
        public Radon1030Device()
            :base(eProtocol.Five, "1030")
        { 
            
        }

        /// <summary>
        /// Asks the control reading target for the unit id and decodes the reply as ASCII. It
        /// returns null when the port is closed or the reply is null or empty. It does not open the
        /// port itself, so IsDeviceConnectedAt calls it between its own Open and close.
        /// </summary>
        public string GetUnitID()
        {
            if (m_CommunicationPort.IsOpen == false)
            {            
                return null;
            }

            // The third argument is CommProtocol.RADON_CONTROL_READING rather than a board byte;
            // the length is 0 and no data follows.
            byte[] SendPacket = m_CommProtocol.BuildPacketV5(0, (byte)eRadonDataCommand.eDataCmdRWUnitID, CommProtocol.RADON_CONTROL_READING, 0, null);
            byte[] RcvdPacket = SendAndReceive(SendPacket); 

            if (RcvdPacket != null && (RcvdPacket.Length > 0)) {
                return Encoding.ASCII.GetString(RcvdPacket);
            }

            return null;
        }

        /// <summary>
        /// Same request shape as GetUnitID, using the serial-number code 0x21;
        /// GetDeviceSerialNumber wraps it with an open and a close.
        /// </summary>
        public string GetSerialNumber()
        {
            if (m_CommunicationPort.IsOpen == false)
            {             
                return null;
            }

            byte[] SendPacket = m_CommProtocol.BuildPacketV5(0, (byte)eRadonDataCommand.eDataCmdRWSerialNo, CommProtocol.RADON_CONTROL_READING, 0, null);
            byte[] RcvdPacket = SendAndReceive(SendPacket);

            if (RcvdPacket != null && (RcvdPacket.Length > 0)) {
                return Encoding.ASCII.GetString(RcvdPacket);
            }
            return null;
        }

        /// <summary>
        /// Returns the application versions of the control board and detector board 1 joined by a
        /// slash, e.g. 12 and 7 give "12/7". A board that does not answer adds nothing, so a silent
        /// control board gives "/7" and no answers give an empty string. Boot versions are read but
        /// dropped, and the port is left closed.
        /// </summary>
        public string GetDeviceVersion()
        {
            string deviceVersions;
            ushort AppVersion, BootVersion;            

            if (true == IsOpen)
            {
                base.CloseDevice();
            }
            // Reopening at the stored location applies the serial settings set in Open before the
            // queries run.
            Open(null, null, m_u32CurrentConnectedDeviceLocation);

            deviceVersions = string.Empty;
            if(true == GetFirmwareVersion(Radon1030Device.eRadonBoardByte.eRadonBoardControlPCBA, out AppVersion, out BootVersion))
            {
                deviceVersions = AppVersion.ToString();
            }
            if (true == GetFirmwareVersion(Radon1030Device.eRadonBoardByte.eRadonBoardDetector1PCBA, out AppVersion, out BootVersion))
            {
                deviceVersions += "/" + AppVersion.ToString();
            }

            base.CloseDevice();
            return deviceVersions;
        }

        /// <summary>
        /// Adds three entries for each board that answers: application version, boot version and
        /// hardware revision text. Only the control board and detector board 1 are asked. The
        /// revision entry can hold null if that second query fails after the version query
        /// succeeded. The port is closed before returning.
        /// </summary>
        public DeviceVersionList GetDetailedVersions()
        {
            DeviceVersionList deviceVersionsList = new DeviceVersionList();
            ushort AppVersion, BootVersion;
            string HWRev;

            if (true == IsOpen)
            {
                base.CloseDevice();
            }
            Open(null, null, m_u32CurrentConnectedDeviceLocation);

            if (true == GetFirmwareVersion(Radon1030Device.eRadonBoardByte.eRadonBoardControlPCBA, out AppVersion, out BootVersion))
            {
                HWRev = GetHardwareRevision(eRadonBoardByte.eRadonBoardControlPCBA);
                deviceVersionsList.Add(new DeviceVersion(FirmwareFile.RADON_CONTROLBOARD_APP, AppVersion));
                deviceVersionsList.Add(new DeviceVersion(FirmwareFile.RADON_CONTROLBOARD_BOOT, BootVersion));
                deviceVersionsList.Add(new DeviceVersion(FirmwareFile.RADON_CONTROLBOARD_HW_REV, HWRev));
            }
            if (true == GetFirmwareVersion(Radon1030Device.eRadonBoardByte.eRadonBoardDetector1PCBA, out AppVersion, out BootVersion))
            {
                HWRev = GetHardwareRevision(eRadonBoardByte.eRadonBoardDetector1PCBA);
                deviceVersionsList.Add(new DeviceVersion(FirmwareFile.RADON_DETECTOR1_APP, AppVersion));
                deviceVersionsList.Add(new DeviceVersion(FirmwareFile.RADON_DETECTOR1_BOOT, BootVersion));
                deviceVersionsList.Add(new DeviceVersion(FirmwareFile.RADON_DETECTOR_HW_REV, HWRev));
            }

            base.CloseDevice();
            return deviceVersionsList;
        }

        /// <summary>
        /// Both outputs are zeroed first, so every false return leaves them at 0. A reply of
        /// exactly four bytes is split into two UInt16 values with BitConverter in host byte order:
        /// on a little-endian host, bytes 0C 00 03 00 give application 12 and boot 3. Any other
        /// length counts as failure.
        /// </summary>
        public bool GetFirmwareVersion(eRadonBoardByte TargetBoard, out ushort u16AppVersion, out ushort u16BootVersion)
        {
            u16AppVersion = 0;
            u16BootVersion = 0;

            if (m_CommunicationPort.IsOpen == false)
            {
                return false;
            }

            byte[] SendPacket = m_CommProtocol.BuildPacketV5(0, (byte)eRadonSystemCommand.eSysCmdReadFWVersion, (byte)TargetBoard, 0, null);
            byte[] RcvdPacket = SendAndReceive(SendPacket); 

            if (RcvdPacket != null && RcvdPacket.Length == 4)
            {
                u16AppVersion = BitConverter.ToUInt16(RcvdPacket, 0);
                u16BootVersion = BitConverter.ToUInt16(RcvdPacket, 2);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the board's hardware revision as ASCII text. It returns null when the port is
        /// closed or nothing comes back.
        /// </summary>
        public string GetHardwareRevision(eRadonBoardByte TargetBoard)
        {
            if (m_CommunicationPort.IsOpen == false)
            {            
                return null;
            }

            byte[] SendPacket = m_CommProtocol.BuildPacketV5(0, (byte)eRadonSystemCommand.eSysCmdReadHWRevision, (byte)TargetBoard, 0, null);
            byte[] RcvdPacket = SendAndReceive(SendPacket);

            if (RcvdPacket != null && (RcvdPacket.Length > 0)) {
                return Encoding.ASCII.GetString(RcvdPacket);
            }
            return null;
        }

        /// <summary>
        /// Opens at the stored location, reads the serial number and closes, so callers need not
        /// manage the port. A port that was open before the call is closed either way.
        /// </summary>
        public string GetDeviceSerialNumber()
        {
            if (true == IsOpen)
            {
                base.CloseDevice();
            }
            Open(null, null, m_u32CurrentConnectedDeviceLocation);

            string tmpSerialNo = GetSerialNumber();
            base.CloseDevice();

            return tmpSerialNo;
        }

        /// <summary>
        /// Probes each FTDI device in the base's list in turn and stops at the first one that
        /// identifies as this model. An empty list returns false. Each probe opens and closes its
        /// port, and the successful probe stores its location as a side effect.
        /// </summary>
        public bool IsDeviceConnected()
        {
            DeviceCollectionList lstDevices = this.GetConnectedDeviceList();

            foreach (DeviceInfo deviceInfo in lstDevices)
            {
                if (IsDeviceConnectedAt(deviceInfo.SerialNumber, deviceInfo.LocationId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Opens the given serial number and location, asks for the unit id, and accepts the port
        /// only when the parsed id passes base.IsThisMe. On a match the location goes into
        /// m_u32CurrentConnectedDeviceLocation, which later reopens and UpdateFirmware rely on. The
        /// finally block closes the port on every path, including exceptions.
        /// </summary>
        public bool IsDeviceConnectedAt(string strSerialNumber, uint u32LocId)
        {
            string strUnitIDBuff;

            // A zero location is refused without opening anything; UpdateFirmware treats the same
            // value as no device.
            if (u32LocId == 0)
            {
                return false;
            }

            if (true == IsOpen)
            {
                base.CloseDevice();
            }
            Open(null, strSerialNumber, u32LocId);

            try
            {
                strUnitIDBuff = GetUnitID();
                // The unit reports its id without the last digit, so "0" is appended before the
                // numeric compare. For example, "103" becomes "1030", which Convert.ToUInt16 turns
                // into 1030. Text that is not numeric is treated as another device; the finally
                // block still closes the port.
                strUnitIDBuff += "0";
                ushort u16UnitID;
                // TryParse fails on text that is not a number or exceeds 65535, and that case
                // falls through to false rather than throwing.
                if (!string.IsNullOrEmpty(strUnitIDBuff) && UInt16.TryParse(strUnitIDBuff, out u16UnitID) && base.IsThisMe(u16UnitID))
                {
                    m_u32CurrentConnectedDeviceLocation = u32LocId;
                    return true;
                }
            }
            finally
            {
                CloseDevice();
            }

            return false;
        }

        
        /// <summary>
        /// Sorts the package by FileType into eight names, then flashes in a fixed order. First the
        /// detector 1 application, detector 2 application, detector 1 boot and detector 2 boot, all
        /// with the detector RAM loader. Then the controller application and boot, with the
        /// controller loader. Each step runs only when its file is named, the RAM loader holds
        /// blocks and the image loads with a positive count. A failed download clears blnSuccess
        /// and the sequence continues, while an image that fails to load is skipped without
        /// changing it.
        /// </summary>
        public void UpdateFirmware(FirmwareFileList FirmwareFileList)
        {
            string RadonControlLdrFileName = string.Empty;
            string RadonDetectorLdrFileName = string.Empty;
            string RadonControlAppFileName = string.Empty;
            string RadonDetectorAppFileName = string.Empty;
            string RadonDetector2AppFileName = string.Empty;
            string RadonControlBootFileName = string.Empty;
            string RadonDetectorBootFileName = string.Empty;
            string RadonDetector2BootFileName = string.Empty;
            bool blnSuccess = true;

            // No device has been found yet, so nothing is opened and no event is raised.
            if (m_u32CurrentConnectedDeviceLocation == 0)
            {
                return;
            }

                // A file type that appears twice keeps the last file name; types not listed here
                // are ignored.
                foreach (FirmwareFile PackageFile in FirmwareFileList)
                {
                    if (PackageFile.FileType == FirmwareFile.RADON_CONTROLBOARD_RAMLOADER)
                    {
                        RadonControlLdrFileName = PackageFile.FileName;
                    }
                    else if (PackageFile.FileType == FirmwareFile.RADON_DETECTOR_RAMLOADER)
                    {
                        RadonDetectorLdrFileName = PackageFile.FileName;
                    }
                    else if (PackageFile.FileType == FirmwareFile.RADON_CONTROLBOARD_APP)
                    {
                        RadonControlAppFileName = PackageFile.FileName;
                    }
                    else if (PackageFile.FileType == FirmwareFile.RADON_CONTROLBOARD_BOOT)
                    {
                        RadonControlBootFileName = PackageFile.FileName;
                    }
                    else if (PackageFile.FileType == FirmwareFile.RADON_DETECTOR1_APP)
                    {
                        RadonDetectorAppFileName = PackageFile.FileName;
                    }
                    else if(PackageFile.FileType == FirmwareFile.RADON_DETECTOR1_BOOT)
                    {
                        RadonDetectorBootFileName = PackageFile.FileName;
                    }
                    else if(PackageFile.FileType == FirmwareFile.RADON_DETECTOR2_APP)
                    {
                        RadonDetector2AppFileName = PackageFile.FileName;
                    }
                    else if(PackageFile.FileType == FirmwareFile.RADON_DETECTOR2_BOOT)
                    {
                        RadonDetector2BootFileName = PackageFile.FileName;
                    }
                }

                // The application and boot buffers are shared by the detector and controller
                // steps, and each step calls LoadFromFile on them again before its download. The
                // constructor arguments are 128, 60671 for the application ((60 * 1024) - 1024 +
                // 255) and 0xFFBF for boot.
                Radon1030.Radon1030RAMFile RadonRAMFile = new Radon1030.Radon1030RAMFile(128);
                Radon1030.Radon1030File RadonAppFile = new Radon1030.Radon1030File((60 * 1024) - 1024 + 255);
                Radon1030.Radon1030File RadonBootFile = new Radon1030.Radon1030File(0xFFBF);
                
                // Closed and reopened so the settings set in Open apply to the whole update.
                if(true == base.IsOpen)
                {
                    base.CloseDevice();
                }
                Open(null, null, m_u32CurrentConnectedDeviceLocation);

                // The detector loader is read once and serves all four detector steps.
                if (false == string.IsNullOrEmpty(RadonDetectorLdrFileName))
                {
                    if (0 == RadonRAMFile.LoadFromFile(RadonDetectorLdrFileName))
                    {
                        return;
                    }
                }

                // The RadonRAMFile.Count check skips the step when no loader blocks are held, so a
                // board is not sent an image without one.
                if ((false == string.IsNullOrEmpty(RadonDetectorAppFileName)) && (0 < RadonRAMFile.Count))
                {
                    if (0 < RadonAppFile.LoadFromFile(RadonDetectorAppFileName))
                    {
                        OnUpdateDownloadFirmwareDescEvent("Updating Application for Dectector Board 1...");

                        if (true == DownloadFirmware(Radon1030Device.eRadonBoardByte.eRadonBoardDetector1PCBA, RadonRAMFile, RadonAppFile))
                        {
                            OnUpdateDownloadFirmwareDescEvent("Update Application for Dectector Board 1 success.");
                        }
                        else
                            blnSuccess = false;
                    }
                }

                if ((false == string.IsNullOrEmpty(RadonDetector2AppFileName)) && (0 < RadonRAMFile.Count))
                {
                    if (0 < RadonAppFile.LoadFromFile(RadonDetector2AppFileName))
                    {
                        OnUpdateDownloadFirmwareDescEvent("Updating Application for Dectector Board 2...");

                        if (true == DownloadFirmware(Radon1030Device.eRadonBoardByte.eRadonBoardDetector2PCBA, RadonRAMFile, RadonAppFile))
                        {
                            OnUpdateDownloadFirmwareDescEvent("Update Application for Dectector Board 2 success.");
                        }
                        else
                            blnSuccess = false;
                    }
                }

                if ((false == string.IsNullOrEmpty(RadonDetectorBootFileName)) && (0 < RadonRAMFile.Count))
                {
                    if (0 < RadonBootFile.LoadFromFile(RadonDetectorBootFileName))
                    {
                        OnUpdateDownloadFirmwareDescEvent("Updating Boot block for Dectector Board 1...");

                        if (true == DownloadFirmware(Radon1030Device.eRadonBoardByte.eRadonBoardDetector1PCBA, RadonRAMFile, RadonBootFile))
                        {
                            OnUpdateDownloadFirmwareDescEvent("Update Boot block for Dectector Board 1 successful.");
                        }
                        else
                            blnSuccess = false;
                    }
                }

                if ((false == string.IsNullOrEmpty(RadonDetector2BootFileName)) && (0 < RadonRAMFile.Count))
                {
                    if (0 < RadonBootFile.LoadFromFile(RadonDetector2BootFileName))
                    {
                        OnUpdateDownloadFirmwareDescEvent("Updating Boot block for Dectector Board 2...");

                        if (true == DownloadFirmware(Radon1030Device.eRadonBoardByte.eRadonBoardDetector2PCBA, RadonRAMFile, RadonBootFile))
                        {
                            OnUpdateDownloadFirmwareDescEvent("Update Boot block for Dectector Board 2 successful.");
                        }
                        else
                            blnSuccess = false;
                    }
                }

                // This replaces the detector loader with the controller loader. If no controller
                // loader is listed, RadonRAMFile is emptied, so the controller steps are skipped
                // rather than run with the detector loader.
                if (false == string.IsNullOrEmpty(RadonControlLdrFileName))
                {
                    if (0 == RadonRAMFile.LoadFromFile(RadonControlLdrFileName))
                    {
                        return;
                    }
                }
                else
                {
                    RadonRAMFile.Clear();
                }

                if ((false == string.IsNullOrEmpty(RadonControlAppFileName)) && (0 < RadonRAMFile.Count))
                {
                    if (0 < RadonAppFile.LoadFromFile(RadonControlAppFileName))
                    {
                        OnUpdateDownloadFirmwareDescEvent("Updating Application for Controller Board...");

                        if (true == DownloadFirmware(Radon1030Device.eRadonBoardByte.eRadonBoardControlPCBA, RadonRAMFile, RadonAppFile))
                        {
                            OnUpdateDownloadFirmwareDescEvent("Update Application for Controller Board success.");
                        }
                        else
                            blnSuccess = false;
                    }
                }

                if ((false == string.IsNullOrEmpty(RadonControlBootFileName)) && (0 < RadonRAMFile.Count))
                {
                    if (0 < RadonBootFile.LoadFromFile(RadonControlBootFileName))
                    {
                        OnUpdateDownloadFirmwareDescEvent("Updating Boot block for Controller Board...");

                        if (true == DownloadFirmware(Radon1030Device.eRadonBoardByte.eRadonBoardControlPCBA, RadonRAMFile, RadonBootFile))
                        {
                            OnUpdateDownloadFirmwareDescEvent("Update Boot block for Controller Board successful.");
                        }
                        else
                            blnSuccess = false;
                    }
                }
                // The port is closed before the completed event is raised with the overall result.
                base.CloseDevice();
                OnUpdateDownloadFirmwareCompleted(blnSuccess);
        }       //UpdateFirmware

        /// <summary>
        /// Opens through the base and then sets the port to 57600 baud, 8 data bits, no parity, one
        /// stop bit and no handshake. Every reopen in this class goes through here, so the settings
        /// are reapplied each time.
        /// </summary>
        public void Open(string strDesc, string strSerialNum, uint uLocation)
        {
            base.OpenFTDIDevice(strDesc, strSerialNum, uLocation);

            m_CommunicationPort.BaudRate = 57600;
            m_CommunicationPort.DataBits = 8;
            m_CommunicationPort.FlowControl = System.IO.Ports.Handshake.None;
            m_CommunicationPort.Parity = System.IO.Ports.Parity.None;
            m_CommunicationPort.StopBits = System.IO.Ports.StopBits.One;
   
            return;
        }//Open

        /// <summary>
        /// Flashes one board in stages: run the boot sector, write the RAM loader blocks, run the
        /// RAM sector, write the flash blocks, then run the boot sector again. Each sector call
        /// must return 0; any other byte, including 0xFF when no reply came, stops with a
        /// description event and false. A failed block write also stops at once, so later blocks
        /// are not sent.
        /// </summary>
        public bool DownloadFirmware(eRadonBoardByte TargetBoard, Radon1030.Radon1030RAMFile RAMLoaderFile, Radon1030.Radon1030File FlashFile)
        {
            byte result;
            int totalStep;
            int iCurrentstep;
            int iRestoreReadTimeout;

            result = SectorExecute(TargetBoard, eSectorIndex.eSectorIndexBootCode);
            if(0 != result)
            {
                OnUpdateDownloadFirmwareDescEvent(String.Format("Unable to execute sector Boot on board {0}. Error {1}", TargetBoard, result));
                return false;                
            }

            Thread.Sleep(100);  //sleep 0.1 sec

            totalStep = RAMLoaderFile.Count;
            iCurrentstep = 0;
            OnUpdateDownloadFirmwareDescEvent("Loading RAM...");            

            // The read timeout is raised to 2000 for the block writes and put back after the loop;
            // the saved value is read again before the flash loop.
            iRestoreReadTimeout = m_CommunicationPort.ReadTimeout;
            m_CommunicationPort.ReadTimeout = 2000;

            foreach (FirmwareDataBlock dataBlk in RAMLoaderFile)
            {
                // Progress is 1-based: a loader of 40 blocks reports 1 of 40 through 40 of 40.
                iCurrentstep++;
                OnUpdateDownloadFirmwareProgress(totalStep, iCurrentstep);

                if (false == WriteMemory(dataBlk.Address, dataBlk.DataBlock, TargetBoard))
                {
                    OnUpdateDownloadFirmwareDescEvent(String.Format("Unable to load RAM at block{0}, file {1}...", iCurrentstep, Path.GetFileName(RAMLoaderFile.Filename)));
                    return false;                    
                }
            }
            m_CommunicationPort.ReadTimeout = iRestoreReadTimeout;
            

            result = SectorExecute(TargetBoard, eSectorIndex.eSectorIndexRAMCode);
            if (0 != result)
            {
                OnUpdateDownloadFirmwareDescEvent(String.Format("Unable to execute sector RAM on board {0}. Error {1}", TargetBoard, result));
                return false;                
            }

            Thread.Sleep(100);  //sleep 0.1 sec

            totalStep = FlashFile.Count;
            iCurrentstep = 0;
            OnUpdateDownloadFirmwareDescEvent("Loading Flash...");

            iRestoreReadTimeout = m_CommunicationPort.ReadTimeout;
            m_CommunicationPort.ReadTimeout = 2000;

            foreach (FirmwareDataBlock dataBlk in FlashFile)
            {
                iCurrentstep++;
                OnUpdateDownloadFirmwareProgress(totalStep, iCurrentstep);

                if (false == WriteMemory(dataBlk.Address, dataBlk.DataBlock, TargetBoard))
                {                    
                    OnUpdateDownloadFirmwareDescEvent(String.Format("Unable to load flash at block{0}, file {1}...", iCurrentstep, Path.GetFileName(FlashFile.Filename)));
                    return false;
                }
            }
            m_CommunicationPort.ReadTimeout = iRestoreReadTimeout;
            
            // Running the boot sector again is the last step on that board; only a 0 status here
            // returns true.
            result = SectorExecute(TargetBoard, eSectorIndex.eSectorIndexBootCode);
            if (0 != result)
            {
                OnUpdateDownloadFirmwareDescEvent(String.Format("Unable to execute sector Boot on board {0}. Error {1}", TargetBoard, result));
                return false;                
            }
            return true;
        }  //DownloadFirmware

        /// <summary>
        /// Only the two detector boards are accepted; the control board or any other value returns
        /// null without sending. With IsClearAfterRead the read-and-clear code 0xA1 is sent instead
        /// of 0xA0.
        /// </summary>
        public RadonDetectorDataType ReadDetectorData(eRadonBoardByte TargetBoard, bool IsClearAfterRead = false)
        {
            if ((eRadonBoardByte.eRadonBoardDetector1PCBA != TargetBoard) && (eRadonBoardByte.eRadonBoardDetector2PCBA != TargetBoard))
            {
                return null;
            }

            eRadonDetectorCommand CmdToRead = (IsClearAfterRead == true) ? eRadonDetectorCommand.eDetCmdReadAndClearData: eRadonDetectorCommand.eDetCmdReadData;
            byte[] SendPacket = m_CommProtocol.BuildPacketV5(0, (byte)CmdToRead, (byte)TargetBoard, 0, null);
            byte[] RcvdPacket = SendAndReceive(SendPacket);

            // A valid reply is exactly 13 bytes: six UInt16 counts at offsets 0, 2, 4, 6, 8 and 10
            // in host byte order, then one status byte at 12. Any other length returns null.
            if ((RcvdPacket != null) && (RcvdPacket.Length == 13))
            {
                RadonDetectorDataType RadonData = new RadonDetectorDataType();
                
                RadonData.DetectorCount1 = BitConverter.ToUInt16(RcvdPacket, 0);
                RadonData.DetectorCount2 = BitConverter.ToUInt16(RcvdPacket, 2);
                RadonData.DetectorCount3 = BitConverter.ToUInt16(RcvdPacket, 4);
                RadonData.DetectorCount4 = BitConverter.ToUInt16(RcvdPacket, 6);
                RadonData.DetectorCount5 = BitConverter.ToUInt16(RcvdPacket, 8);
                RadonData.DetectorCount6 = BitConverter.ToUInt16(RcvdPacket, 10);
                RadonData.StatusFlags = RcvdPacket[12];

                return RadonData;
            }

            return null;
        } //ReadDetectorData

        /// <summary>
        /// Sends a three-byte request. It starts with the test number cast to one byte, so 300
        /// becomes 44, followed by the record count as a UInt16 in m_CommProtocol.ByteConverter's
        /// byte order. In an unchecked context the cast wraps, so 65536 is sent as 0.
        /// </summary>
        public RadonMonitor_1030_1031_DataType ReadTestDataRecords(int intTestNumber, int intNumberRecord2Read)
        {
            byte[] Data = new byte[3];
            Data[0] = (byte)intTestNumber;

            byte[] lenByte = m_CommProtocol.ByteConverter.GetBytes((UInt16)intNumberRecord2Read);
            Data[1] = lenByte[0];
            Data[2] = lenByte[1];

            byte[] SendPacket = m_CommProtocol.BuildPacketV5((UInt16)Data.Length, ((byte)eRadonDataCommand.eDataCmdReadTest), 0, 0, Data);        
            byte[] RcvdPacket = SendAndReceive(SendPacket); 

            RadonMonitor_1030_1031_DataType radonData = null;
            // Returns null when nothing comes back; a reply longer than 22 bytes throws
            // NotImplementedException.
            if (RcvdPacket != null)
            {
                if (RcvdPacket.Length > 22)
                {
                    throw new NotImplementedException("This RADON1030 driver does not support 2 boards yet.");
                }

                // Reply layout: byte 0 test number, 1-2 record number, 3-14 six alpha values,
                // 15-16 temperature, 17-18 pressure, 19-20 humidity, 21 flags. All 16-bit fields
                // are decoded with the protocol's ByteConverter rather than BitConverter.
                radonData = new RadonMonitor_1030_1031_DataType();
                radonData.TestNumber = RcvdPacket[0];
                radonData.RecordNumber = m_CommProtocol.ByteConverter.ToUInt16(RcvdPacket, 1);
                radonData.Alpha1 = m_CommProtocol.ByteConverter.ToUInt16(RcvdPacket, 3);
                radonData.Alpha2 = m_CommProtocol.ByteConverter.ToUInt16(RcvdPacket, 5);
                radonData.Alpha3 = m_CommProtocol.ByteConverter.ToUInt16(RcvdPacket, 7);
                radonData.Alpha4 = m_CommProtocol.ByteConverter.ToUInt16(RcvdPacket, 9);
                radonData.Alpha5 = m_CommProtocol.ByteConverter.ToUInt16(RcvdPacket, 11);
                radonData.Alpha6 = m_CommProtocol.ByteConverter.ToUInt16(RcvdPacket, 13);
                radonData.Temperature = m_CommProtocol.ByteConverter.ToUInt16(RcvdPacket,15);
                radonData.Pressure = m_CommProtocol.ByteConverter.ToUInt16(RcvdPacket, 17);
                radonData.Humidity = m_CommProtocol.ByteConverter.ToUInt16(RcvdPacket, 19);
                radonData.Flags = RcvdPacket[21];
            }

            return radonData;        
        }  //ReadTestDataRecords

        /// <summary>
        /// Reads the company text as ASCII; unlike GetUnitID it returns an empty string, not null,
        /// when no reply arrives.
        /// </summary>
        public string GetCompanyName()
        {
            byte[] SendPacket = m_CommProtocol.BuildPacketV5(0, (byte)eRadonDataCommand.eDataCmdRWCompany, CommProtocol.RADON_CONTROL_READING, 0, null);
            byte[] RcvdPacket = SendAndReceive(SendPacket);

            if (RcvdPacket != null && (RcvdPacket.Length > 0))
            {
                return Encoding.ASCII.GetString(RcvdPacket);
            }

            return string.Empty;
        }

        /// <summary>
        /// A four-byte reply is read as one float in host byte order; any other length gives 0f.
        /// </summary>
        public float GetBatteryVoltage()
        {
            byte[] SendPacket = m_CommProtocol.BuildPacketV5(0, (byte)eRadonDiagnosticCommand.eDiagCmdReadBattery, CommProtocol.RADON_CONTROL_READING, 0, null);
            byte[] RcvdPacket = SendAndReceive(SendPacket);

            if (RcvdPacket != null && RcvdPacket.Length == 4)
            {
                return BitConverter.ToSingle(RcvdPacket, 0);
            }

            return 0f;
        }

        /// <summary>
        /// The reply is split into floats four bytes at a time in host byte order, e.g. 24 bytes
        /// give six factors. Bytes beyond a multiple of four are dropped, so a 3-byte reply gives
        /// an empty array; no reply gives null.
        /// </summary>
        public float[] GetCalibrateFactors()
        {
            byte[] SendPacket = m_CommProtocol.BuildPacketV5(0, (byte)eRadonDetectorCommand.eDetCmdReadCalibFactor, CommProtocol.RADON_CONTROL_READING, 0, null);
            byte[] RcvdPacket = SendAndReceive(SendPacket);

            if (RcvdPacket != null && (RcvdPacket.Length > 0))
            {
                int len = RcvdPacket.Length / 4;
                float[] flt = new float[len];

                for (int i = 0; i < len; i++)
                {
                    flt[i] = BitConverter.ToSingle(RcvdPacket, i * 4);
                }

                return flt;
            }

            return null;
        }

        /// <summary>
        /// Exactly six values are required; any other count throws before anything is sent.
        /// </summary>
        public bool SetCalibrationFactors(float[] fltValues)
        {
            if (fltValues.Length != 6)
            {
                throw new ArgumentOutOfRangeException("Number of of calibrate factors is not the same as number of detectors");
            }

            // Each float takes four bytes at offset i * 4 in host byte order, so six values make a
            // 24-byte payload sent with the writing target.
            byte[] Values = new byte[fltValues.Length * 4];

            for (int i = 0; i < fltValues.Length; i++)
            {
                System.Array.Copy(BitConverter.GetBytes(fltValues[i]), 0, Values, i * 4, 4);
            }

            byte[] SendPacket = m_CommProtocol.BuildPacketV5((UInt16)Values.Length, (byte)eRadonDetectorCommand.eDetCmdSetCalibFactor, CommProtocol.RADON_CONTROL_WRITING, 0, Values);
            byte[] RcvdPacket = SendAndReceive(SendPacket); 

            // Any non-empty reply counts as accepted; its contents are not inspected.
            if (RcvdPacket != null && (RcvdPacket.Length > 0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The reply is ASCII text passed to DateTime.Parse with the current culture, so text it
        /// cannot parse throws FormatException rather than returning false. No reply sets
        /// DateTime.MinValue and returns false.
        /// </summary>
        public bool GetCalibrateDate(out DateTime CalibDate)
        {
            byte[] SendPacket = m_CommProtocol.BuildPacketV5(0, (byte)eRadonDetectorCommand.eDetCmdReadCalibDate, CommProtocol.RADON_CONTROL_READING, 0, null);
            byte[] RcvdPacket = SendAndReceive(SendPacket); 

            if (RcvdPacket != null && (RcvdPacket.Length > 0))
            {
                string strDate = System.Text.Encoding.ASCII.GetString(RcvdPacket);
                CalibDate = DateTime.Parse(strDate);
                return true;
            }

            CalibDate = DateTime.MinValue;
            return false;
        }

        // Implement region FIRMWARE
        protected byte SectorExecute(eRadonBoardByte TargetBoard, eSectorIndex SectorIndex)
        {
            byte[] SendData;
            SendData = new byte[] { (byte)SectorIndex };
            byte[] SendPacket = m_CommProtocol.BuildPacketV5((UInt16)SendData.Length, (byte)eRadonSystemCommand.eSysCmdSectorExecute, (byte)TargetBoard, 0, SendData);
            byte[] RcvdPacket = SendAndReceive(SendPacket);
            if (RcvdPacket != null)
            {
                return RcvdPacket[0];
            }

            return 0xFF;
        } //SectorExecute

        /// <summary>
        /// Prefixes the block with a 3-byte address taken from the low three bytes of
        /// BitConverter.GetBytes. For example, 0x012345 on a little-endian host becomes 45 23 01,
        /// and the top byte is not sent. The payload is the block plus those three bytes.
        /// </summary>
        protected bool WriteMemory(uint u32Address, byte[] Data2Write, eRadonBoardByte TargetBoard)
        {
            byte[] Data;

            Data = new byte[Data2Write.Length + 3];

            byte[] byteAddress = BitConverter.GetBytes(u32Address);
            Data[0] = byteAddress[0];
            Data[1] = byteAddress[1];
            Data[2] = byteAddress[2];

            Array.Copy(Data2Write, 0, Data, 3, Data2Write.Length);

            byte[] SendPacket = m_CommProtocol.BuildPacketV5((UInt16)Data.Length, (byte)eRadonSystemCommand.eSysCmdWriteMemory, (byte)TargetBoard, 0, Data);
            byte[] RcvdPacket = SendAndReceive(SendPacket);
            // Any non-null reply means success; the reply bytes are not examined.
            if (RcvdPacket != null)
            {
                return true;
            }

            return false;
        } //WriteMemory

        /// <summary>
        /// The delegate is copied to a local first so a handler removed on another thread between
        /// the null check and the call cannot cause a NullReferenceException; the other two helpers
        /// do the same.
        /// </summary>
        protected void OnUpdateDownloadFirmwareDescEvent(string strDesc)
        {
            DownloadFirmwareDescEvent temp = DownloadFirmwareDescEventUpd;

            if (null != temp)
            {
                temp(this, new DownloadFirmwareInfoEventArg(strDesc));
            }
        }

        /// <summary>
        /// Raised at the end of UpdateFirmware's main path with the overall result.
        /// </summary>
        protected void OnUpdateDownloadFirmwareCompleted(bool blnSuccess)
        {
            DownloadFirmwareCompletedEvent temp = DownloadFirmwareCompletedEventUpd;

            if (null != temp)
            {
                temp(this, new DownloadFirmwareCompletedEventArgs(blnSuccess));
            }
        }

        /// <summary>
        /// Carries the total and the 1-based current block from DownloadFirmware's two write loops.
        /// </summary>
        protected void OnUpdateDownloadFirmwareProgress(int intTotalStep, int intCurrentStep)
        {
            DownloadFirmwareProgress temp = DownloadFirmwareProgressEventUpd;

            if (null != temp)
            {
                temp(this, new DownloadFirmwareProgressEventArg(intTotalStep, intCurrentStep));
            }
        }
    }
}
