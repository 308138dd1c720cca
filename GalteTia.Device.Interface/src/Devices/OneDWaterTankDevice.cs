/*
 * Drives a one-axis water tank scanner over a framed serial protocol. Each command either sends a
 * prebuilt frame or builds one with BuildPacket, then reads the reply through SendReceive, and
 * many replies are judged by the status byte at index 3. Each exchange this class sends runs under
 * lock(this) and only while IsConnected, so a worker thread and the calling thread cannot
 * interleave a request with another's reply. Long actions such as calibrate, move, scan, timed
 * reading and voltage are described by WorkerData and run in m_bw_DoWork, which polls GetStatus
 * and reports through m_bw_ProgressChanged and m_bw_RunWorkerCompleted. SendUpdate turns raw
 * measurement records into readings and corrects bucket charge spikes before appending them to
 * ScanReadings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalteTia.Device.Interface.Communications;
using GalteTia.Device.Interface.Common;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;


namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// Members not declared here, such as m_bc, m_readingsTemp, ScanReadings and DeviceInfo, come
    /// from WaterTankDevice. m_bc is a shared byte/number converter: each use starts with
    /// SetToDefault and stays inside lock(this), so conversions made on two threads cannot mix
    /// their bytes.
    /// </summary>
    public sealed class OneDWaterTankDevice : WaterTankDevice
    {
        /// <summary>
        /// Set only by GetDeviceInfo from the two top bits of the status word. After a reply of at
        /// least 38 bytes exactly one of the pair is true; before any such reply both stay false.
        /// </summary>
        public bool fwAppRunning = false;
        public bool fwBootRunning = false;
        /// <summary>
        /// Runs CRC16-CCITT over the check-PCE frame minus its last two bytes. The result is
        /// discarded, so calling this only exercises PacketVerifyType.
        /// </summary>
        public void Test()
        {
            PacketVerifyType pt = new PacketVerifyType();
            pt.Do_CRC16_CCITT( OneDWaterTankDevice.cmd1DSCheckPCEComm , (ushort)(OneDWaterTankDevice.cmd1DSCheckPCEComm.Length - 2));
        }
        /// <summary>
        /// Destination ID passed to BuildPacket by Move, SetUpdatePeriod and SetSpeed; the other
        /// packet builders in this class pass a literal 0.
        /// </summary>
        private const int PC_DEST = 0;
        public byte SourceID = 0;
        /// <summary>
        /// Complete ready-to-send frames. They go to Send or SendReceive as they stand, without
        /// BuildPacket, and each is ten bytes long.
        /// </summary>
        private static byte[] cmdAck = new byte[] { 0xa5, 0x5a, 0x00, 0x06, 0x00, 0xfb, 0x00, 0x00, 0xe8, 0x91 };
        private static byte[] cmdNoComply = new byte[] { 0xa5, 0x5a, 0x00, 0x06, 0x00, 0xfb, 0x00, 0x01, 0xf8, 0xb0 };
        private static byte[] cmdGetSerialNumber = new byte[] { 0xa5, 0x5a, 0x00, 0x06, 0x00, 0xfb, 0x00, 0x02, 0xC8, 0xd3 };
        private static byte[] cmd1DSCalibrate = new byte[] { 0xa5, 0x5a, 0x00, 0x06, 0x00, 0xfb, 0x00, 0xe0, 0x15, 0xbf };
        private static byte[] cmd1DSFindWaterLevel = new byte[] { 0xa5, 0x5a, 0x00, 0x06, 0x00, 0xfb, 0x00, 0xe6, 0x75, 0x79 };
        private static byte[] cmd1DSCheckPCEComm = new byte[] { 0xa5, 0x5a, 0x00, 0x06, 0x00, 0xfb, 0x00, 0x58, 0x33, 0x6c };
        private static byte[] cmd1DSStartMeasuring = new byte[] { 0xa5, 0x5a, 0x00, 0x06, 0x00, 0xfb, 0x00, 0xe7, 0x65, 0x58 };
        private static byte[] cmd1DSStopMeasuring = new byte[] { 0xa5, 0x5a, 0x00, 0x06, 0x00, 0xfb, 0x00, 0xe8, 0x94, 0xb7 };
        private static byte[] cmd1DSStop = new byte[] { 0xa5, 0x5a, 0x00, 0x06, 0x00, 0xfb, 0x00, 0xec, 0xD4, 0x33 };
        private static byte[] cmd1DSGetPosition = new byte[] { 0xa5, 0x5a, 0x00, 0x06, 0x00, 0xfb, 0x00, 0xe5, 0x45, 0x1a };
        private static byte[] cmd1DSGetPosition2 = new byte[] { 0xa5, 0x5a, 0x00, 0x06, 0x00, 0xfb, 0x00, 0xef, 0xE4, 0x50 };
        private static byte[] cmd1DSFindWaterLevel2 = new byte[] { 0xa5, 0x5a, 0x00, 0x06, 0x00, 0xfb, 0x00, 0xF0, 0x07, 0x8E };
        private static byte[] cmd1DSCalibrate2 = new byte[] { 0xa5, 0x5a, 0x00, 0x06, 0x00, 0xfb, 0x00, 0xF1, 0x17, 0xAF };
        /// <summary>
        /// Single command codes that BuildPacket wraps together with a payload, unlike the complete
        /// frames above.
        /// </summary>
        private static byte cmdGetStatus = 0x03;
        private static byte cmd1DSSendUpdate = 0xe9;
        private static byte cmd1DSUpdatePCESensors = 0xf3;
        private static byte cmd1DSSetSpeed2 = 0xed;
        private static byte cmd1DSMove = 0xe4;
        private static byte cmd1DSMove2 = 0xee;
        private static byte cmd1DSSetUpdatePeriod = 0xea;
        private static byte cmd1DSStartMeasuring2 = 0xf2;
        private static byte cmdSetDetectorOffset = 0xf4;
        private static byte cmdGetDetectorOffset = 0xf5;

        /// <summary>
        /// Restarts m_stopWatchDebug from zero so that END_TIMING reads only the ticks since this
        /// call.
        /// </summary>
        private void BEGIN_TIMING()
        {
            m_stopWatchDebug.Stop();
            m_stopWatchDebug.Reset();
            m_stopWatchDebug.Start();
        }
        private void END_TIMING(string methodName)
        {
            long i = m_stopWatchDebug.ElapsedTicks;
        }

        /// <summary>
        /// Forwards the three update rates and the bucket charge flag unchanged to WaterTankDevice,
        /// together with the OneDS device type and 251u.
        /// </summary>
        public OneDWaterTankDevice(PortType porttype, int iPCTo1DSUpdateRate, int iPCEUpdateRate, int i1DSUpdateRate, bool bCompensateBucketCharge) 
            : base(ConnectedDeviceType.OneDS, 251u, porttype,
            iPCTo1DSUpdateRate, iPCEUpdateRate, i1DSUpdateRate, bCompensateBucketCharge)
        {
            
        }

        static internal byte bSectorRamCode = 0x00;
        static internal byte bSectorApplication = 0x01;
        static internal byte bSectorBootloader = 0x03;
        static internal byte bSectorActionLock = 0x00;
        static internal byte bSectorActionUnlock = 0x01;
        static internal byte bCmdWriteMemory = 0x05;
        static internal byte bCmdSectorControl = 9;
        static internal byte bCmdSectorExecute = 10;

        /// <summary>
        /// Fixed product code for this device class; GetDeviceInfo reads the connected device's own
        /// code separately into Info.ProductCode.
        /// </summary>
        public override uint ProductCode
        {
            get { return 0x01231000u; }
        }

        /// <summary>
        /// Sends the ready-made acknowledge frame to ID without waiting for a reply. Returns false
        /// when disconnected, otherwise whatever Send reports.
        /// </summary>
        private bool SendAck(Byte ID)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.SendAck()");
            bool bRet = false;
            lock (this)
            {
                if (this.IsConnected)
                {
                    BEGIN_TIMING();
                    bRet = Send(ID, cmdAck);
                    END_TIMING("SendAck");
                }
            }
            return bRet;
        }
        /// <summary>
        /// Same pattern as SendAck but with the no-comply frame; returns false when disconnected.
        /// </summary>
        private bool SendNoComply(Byte ID)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.SendAck()");
            bool bRet = false;
            lock (this)
            {
                if (this.IsConnected)
                {
                    BEGIN_TIMING();
                    bRet = Send(ID, cmdNoComply);
                    END_TIMING("No Comply");
                }
            }
            return bRet;

        }

        /// <summary>
        /// Requests device info and, when the reply count is at least 38, fills Info from fixed
        /// offsets. Four-byte fields at 4, 8, 12, 16 and 20 (endianness, product code, boot and app
        /// versions, serial number) each pass through ChangeEndian, followed by the status word at
        /// 24-27 and a two-character hardware revision. A shorter reply leaves Info and the
        /// firmware flags untouched and returns NotSuccessful; success returns DataReturned.
        /// </summary>
        protected override CommandReturn GetDeviceInfo(ref DeviceInfoType Info)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.GetDeviceInfo()");
            byte[] bCmd = new byte[0];
            byte[] bExtra = new byte[1];
            byte[] bRet = { };
            uint uiRetCount = 0;
            CommandReturn eRet = CommandReturn.NotSuccessful;
            lock (this)
            {
                if (this.IsConnected)
                {
                    BEGIN_TIMING();
                    bRet = BuildPacket((byte)0, (byte)0,
                        (byte)DeviceInfo.ID, (byte)0,
                        cmdGetDeviceInfo, bExtra);
                    bCmd = SendReceive(bRet, ref uiRetCount);
                    // Requiring 38 bytes guarantees that every index read below, up to 29, exists
                    // in bCmd.
                    if (uiRetCount >= 38)
                    {
                        m_bc.SetToDefault();
                        m_bc.byte1 = bCmd[4];
                        m_bc.byte2 = bCmd[5];
                        m_bc.byte3 = bCmd[6];
                        m_bc.byte4 = bCmd[7];
                        m_bc.ChangeEndian();
                        Info.Endianness = m_bc.uint1;

                        m_bc.SetToDefault();
                        m_bc.byte1 = bCmd[8];
                        m_bc.byte2 = bCmd[9];
                        m_bc.byte3 = bCmd[10];
                        m_bc.byte4 = bCmd[11];
                        m_bc.ChangeEndian();
                        Info.ProductCode = m_bc.uint1;

                        m_bc.SetToDefault();
                        m_bc.byte1 = bCmd[12];
                        m_bc.byte2 = bCmd[13];
                        m_bc.byte3 = bCmd[14];
                        m_bc.byte4 = bCmd[15];
                        m_bc.ChangeEndian();
                        Info.BootVer = m_bc.uint1;

                        m_bc.SetToDefault();
                        m_bc.byte1 = bCmd[16];
                        m_bc.byte2 = bCmd[17];
                        m_bc.byte3 = bCmd[18];
                        m_bc.byte4 = bCmd[19];
                        m_bc.ChangeEndian();
                        Info.AppVer = m_bc.uint1;

                        m_bc.SetToDefault();
                        m_bc.byte1 = bCmd[20];
                        m_bc.byte2 = bCmd[21];
                        m_bc.byte3 = bCmd[22];
                        m_bc.byte4 = bCmd[23];
                        m_bc.ChangeEndian();
                        Info.SerialNumber = m_bc.uint1;

                        m_bc.SetToDefault();
                        m_bc.byte1 = bCmd[24];
                        m_bc.byte2 = bCmd[25];
                        m_bc.byte3 = bCmd[26];
                        m_bc.byte4 = bCmd[27];
                        // Same split as GetStatus: ushort2 becomes the predefined bits and ushort1
                        // the application-specific bits.
                        m_bc.ChangeEndianShort();
                        Info.PredefinedErrorStatusBits = m_bc.ushort2;
                        Info.ApplicationSpecificErrorStatusBits = m_bc.ushort1;
                        Info.FirmwareFlagRetrieved = true;
                        
                        // Byte 29 is placed before byte 28, so characters '2' at 28 and 'B' at 29
                        // give the revision "B2".
                        Info.HardwareRevision = ((char)bCmd[29]).ToString() + ((char)bCmd[28]).ToString();

                    //  Check whether device is runnning the boot or App
                        // Bits 30 and 31 of the big-endian status word (bytes 24-27) are bits 14
                        // and 15 of its upper half, ApplicationSpecificErrorStatusBits.
                        bool PredefinedErrorStatusBits_bit30_firmware_running = (Info.ApplicationSpecificErrorStatusBits & (UInt16)(1 << (30 - 16))) != 0;
                        bool PredefinedErrorStatusBits_bit31_firmware_valid = (Info.ApplicationSpecificErrorStatusBits & (UInt16)(1 << (31 - 16))) != 0;
        
                        // Both flags are cleared first so exactly one of them ends up true below.
                        fwAppRunning = false;
                        fwBootRunning = false;
                        // Boot is reported only when both bits are set; bit 30 alone, bit 31 alone
                        // or neither all count as the application running.
                        if (PredefinedErrorStatusBits_bit30_firmware_running && PredefinedErrorStatusBits_bit31_firmware_valid != false)
                        {
                            fwBootRunning = true;
                        }
                        else
                        {
                            fwAppRunning = true;
                        }
                        eRet = CommandReturn.DataReturned;
                        END_TIMING("GetDeviceInfo");
                    }
                }
            }
            return eRet;
        }
        
        /// <summary>
        /// Sends the status command and stores the word from reply bytes 4-7 in DeviceInfo.
        /// IsMoving, IsCalibrated, FindWaterLevel and the progress loops then read that word
        /// through helpers such as Moving() and MotionComplete(). A reply shorter than 10 bytes, or
        /// no connection, leaves DeviceInfo as it was and returns NotSuccessful. Success returns
        /// DataReturned, which callers either compare against directly or pass to IsSuccess.
        /// </summary>
        public override CommandReturn GetStatus()
        {
            TRC.MODULE_INIT("OneDWaterTankDevice.GetStatus()");
            byte[] bCmd = new byte[] { };
            byte[] bExtra = new byte[1];
            byte[] bPacket;
            CommandReturn eRet = CommandReturn.NotSuccessful;
            uint uiRetCount = 0;
            lock (this)
            {
                if (this.IsConnected)
                {
                    BEGIN_TIMING();
                    bPacket = BuildPacket(0, 0, (byte)this.DeviceInfo.ID, 0x00, cmdGetStatus, bExtra);
                    bCmd = SendReceive(bPacket, ref uiRetCount);
                    // The length of the returned array is tested here, whereas GetDeviceInfo tests
                    // uiRetCount.
                    if (bCmd.Length >= 10)
                    {
                        m_bc.SetToDefault();
                        m_bc.byte1 = bCmd[4];
                        m_bc.byte2 = bCmd[5];
                        m_bc.byte3 = bCmd[6];
                        m_bc.byte4 = bCmd[7];
                        m_bc.ChangeEndianShort();
                        this.DeviceInfo.PredefinedErrorStatusBits = m_bc.ushort2;
                        this.DeviceInfo.ApplicationSpecificErrorStatusBits = m_bc.ushort1;
                        this.DeviceInfo.FirmwareFlagRetrieved = true;
                        END_TIMING("GetStatus");
                        eRet = CommandReturn.DataReturned;
                    }
                    else
                    {
                        eRet = CommandReturn.NotSuccessful;
                    }
                }
            }
            return eRet;
        }

        /// <summary>
        /// Refreshes status first. The result of GetStatus is not examined, so after a failed poll
        /// Moving() reads the previously stored status word.
        /// </summary>
        public override bool IsMoving
        {
            get
            {
                GetStatus();
                return DeviceInfo.Moving();
            }
        }

        /// <summary>
        /// Sends the prebuilt check-PCE frame and reports readiness from the reply's status byte. A
        /// disconnected device, or a reply of four bytes or fewer, gives false.
        /// </summary>
        public override bool IsPCEDeviceReady
        {
            get 
            {
                bool bResult = false;
                TRC.MODULE_INIT("OneDWaterTankDevice.IsPCEDeviceReady");
                lock (this)
                {
                    if (this.IsConnected)
                    {
                        byte[] bPacket = new byte[] { };
                        uint uiReturnCount = 0;
                        bPacket = SendReceive(OneDWaterTankDevice.cmd1DSCheckPCEComm, ref uiReturnCount);

                        //  The status is located at byte 3 after the header from 1DS Device
                        if (bPacket.Length > 0x04)
                        {
                            // IsSuccess judges the device's own status byte, so a reply that
                            // arrives intact but carries an error status still gives false.
                            bResult = IsSuccess((CommandReturn)bPacket[3]);
                        }
                        else
                        {
                            bResult = false;
                        }
                    }
                }
                END_TIMING("IsPCEDeviceReady Done");
                return bResult;
            }
        }
        /// <summary>
        /// Only depth is checked. A Z_cm beyond OneDSPosition.Boundary.MaximumDepth is recorded
        /// with its excess, so a limit of 50 and a Z_cm of 52.5 record 2.5 on the Depth axis. The
        /// collected exception is thrown only if something was recorded.
        /// </summary>
        public override void ValidatePosition(WaterTankPosition position)
        {
            ThreeDSInvalidPositionException positionexception = new ThreeDSInvalidPositionException();
            decimal maxdepth = OneDSPosition.Boundary.MaximumDepth; 

            // The explicit cast throws InvalidCastException for a position of another type. A null
            // position passes through, skips the check and causes no throw.
            OneDSPosition onedsposition = (OneDSPosition)position;
            if (onedsposition != null)
            {
                if (onedsposition.Z_cm > maxdepth)
                {
                    positionexception.AddException(MovementAxis.Depth, (onedsposition.Z_cm - maxdepth));
                } // if
            } // if

            if (positionexception.InvalidPositions.Count > 0)
            {
                throw positionexception;
            } // if
        }
        /// <summary>
        /// Like IsMoving, polls GetStatus and then reads Calibrated() from the stored status word
        /// without looking at the poll's result.
        /// </summary>
        public override bool IsCalibrated
        {
            get
            { 
                bool bResult = false;
                this.GetStatus(); 
                bResult = DeviceInfo.Calibrated();
                return bResult; 
            }
        }
        /// <summary>
        /// Blocks the caller while the device searches. It starts the search and, only if the
        /// device answers exactly Success, polls every 500 ms. Each poll needs a good GetStatus and
        /// reads the position: WaterFound() ends the search with that position's Z_cm, a stopped
        /// device without water ends it with -1, and a moving one has its scan errors checked
        /// before the next poll. A start reply other than Success returns 0. The result is also
        /// passed to ReportStatus.
        /// </summary>
        public decimal FindWaterLevel()
        {
            bool bCancelled = false;
            decimal dReturn = 0;
            if (FindWaterLevelInternal() == CommandReturn.Success)
            {
                OneDSPosition OneDSPos = null;
                while (!bCancelled)
                {
                    if (IsSuccess(GetStatus()))
                    {
                        // The position is read right after the status that may report
                        // WaterFound(), so the depth returned is the one read alongside that
                        // status.
                        OneDSPos = (OneDSPosition)((WaterTankPosition)SendPosition());
                        if (DeviceInfo.WaterFound())
                        {
                            bCancelled = true;
                            dReturn = OneDSPos.Z_cm;
                        }
                        else
                        {
                            // IsMoving issues its own GetStatus, so each pass that finds no water
                            // sends two status requests.
                            if (this.IsMoving)
                            {
                                CheckAndReportScanErrors();
                            }
                            else//not found
                            {
                                dReturn = -1;
                                bCancelled = true;
                            }
                        }
                    }
                    else
                    {
                        // A failed status poll ends the search with an exception; -1 is returned
                        // only for a search that stopped without finding water.
                        throw new ApplicationException("Unable to check for water level - failed calling GetStatus");
                    }
                    if (!bCancelled)
                    {
                        Thread.Sleep(500);
                    }
                }//while
            }//if
            ReportStatus("water level: {0}", dReturn);
            return dReturn;
        }
        /// <summary>
        /// Maps a named speed to a depth speed and sends it through SetSpeed(decimal): Fast 2.0,
        /// Medium 1.0, Slow 0.5 and SuperSlow 0.1, which that method scales to 2000, 1000, 500 and
        /// 100. A speed outside these cases keeps the Medium value. Any axis other than Depth
        /// throws NotImplementedException. The device's reply status is not passed back.
        /// </summary>
        public void SetSpeed(MovementAxis axis, MovementSpeed speed)
        {
            decimal decVal;

            switch (axis)
            {
                case MovementAxis.Depth:
                    decVal = (decimal)1.0f;//medium
                    switch (speed)
                    {
                        case MovementSpeed.Fast:
                            decVal = (decimal)2.0f;
                            break;
                        case MovementSpeed.Medium:
                            decVal = (decimal)1.0f;
                            break;
                        case MovementSpeed.Slow:
                            decVal = (decimal)0.5f;
                            break;
                        case MovementSpeed.SuperSlow:
                            decVal = (decimal)0.1f;
                            break;
                    }
                    SetSpeed(decVal);
                    break;
                default:
                    throw new NotImplementedException("Speed adjustments for this axis is not supported:  " + axis);
            }
        }
        /// <summary>
        /// Non-blocking move: sets the depth speed, hands a Move WorkerData to PrepareAndRun and
        /// returns. In m_bw_DoWork a Move action sends the move, and ReportMoveProgress then
        /// reports positions while the device travels.
        /// </summary>
        public override void MoveEx(WaterTankPosition positionToMove, MovementSpeed speedDepth)
        {
            SetSpeed(MovementAxis.Depth, speedDepth);
            PrepareAndRun(WorkerData.Move(positionToMove));
        }
        /// <summary>
        /// Blocking move on the calling thread. It sets the speed, sends the move and discards the
        /// private Move's returned status, then judges progress only by polling every 100 ms. Each
        /// poll must return DataReturned, or DeviceFailException is thrown. A motion timeout throws
        /// with GetMotionErrorDetails(). MotionComplete(), or a device that has stopped, ends the
        /// loop; otherwise the current position is raised and Application.DoEvents keeps the UI
        /// pumping between polls.
        /// </summary>
        public override void Move(WaterTankPosition positionToMove, MovementSpeed speedDepth)
        {
            bool bStop = false;
            CommandReturn eRet = CommandReturn.NotSuccessful;
            SetSpeed(MovementAxis.Depth, speedDepth);
            Move(positionToMove);
            while (!bStop)
            {
                eRet = GetStatus();
                if (eRet == CommandReturn.DataReturned)
                {
                    if (DeviceInfo.MotionTimeout())
                    {
                        throw new ThreeDSMotionTimeoutException(GetMotionErrorDetails());
                    }
                    if (DeviceInfo.MotionComplete())
                    {
                        {
                            bStop = true;
                        }
                    }
                    else
                    {
                        // A device that reports neither completion nor motion is taken as
                        // finished, so a move that stops without setting MotionComplete still ends
                        // the loop.
                        if (!IsMoving)
                        {
                            bStop = true;//7/18/2013:  hot bug fix #510, we need to confirm this is only if not moving
                        }
                        else
                        {
                            // The position report is raised directly from this thread rather than
                            // through the worker.
                            RaisePositionReport(GetCurrentPosition());
                            Application.DoEvents();
                            Thread.Sleep(100);
                        }
                    }
                }
                else
                {
                    throw new DeviceFailException("Invalid return for GetStatus()");
                }
            }
        }
        /// <summary>
        /// Refuses to scan unless the PCE link answers the check frame. It then sets the depth
        /// speed and hands a Scan WorkerData, holding the target and measurement mode, to
        /// PrepareAndRun. The Scan case in m_bw_DoWork starts measuring before it sends the move.
        /// </summary>
        public override void ScanEx(PCEMeasurementMode measurementmode, WaterTankPosition positionToScan, MovementSpeed speed)
        {
            if (!this.IsPCEDeviceReady)
            {
                throw new DeviceFailException("Unable to communicate with PCE");
            }
            SetSpeed(MovementAxis.Depth, speed);
            this.PrepareAndRun(WorkerData.Scan(positionToScan, measurementmode));
        }

        /// <summary>
        /// Always reports no tank, leveling or out-of-bounds flags, so the motion timeout
        /// exceptions thrown in Move and ReportMoveProgress carry no detail for this device.
        /// </summary>
        protected override MotionTimeoutReason GetMotionErrorDetails()
        {
            return new MotionTimeoutReason(MotionTimeoutReason.TankErrorFlags.None,
                                                       MotionTimeoutReason.LevelingPlatformErrorFlags.None,
                                                       MotionTimeoutReason.LevelingPlatformOutOfBoundsFlags.None);
        }

        /// <summary>
        /// Sends the second prebuilt calibrate frame and returns the reply's status byte. It only
        /// starts calibration; ReportCalibrationProgress waits for MotionComplete. No connection,
        /// or a reply of four bytes or fewer, gives NotSuccessful.
        /// </summary>
        private CommandReturn Calibrate()
        {
            TRC.MODULE_INIT("OneDWaterTankDevice.Calibrate()");
            byte[] bCmd = new byte[] { };
            uint uiRetCount = 0;
            lock (this)
            {
                if (this.IsConnected)
                {
                    BEGIN_TIMING();
                    bCmd = this.SendReceive(cmd1DSCalibrate2, ref uiRetCount);
                    END_TIMING("Calibrate");
                }
            }
            //  The status is located at byte 3 after the header from 1DS Device
            if (bCmd.Length > 0x04)
            {
                return (CommandReturn)bCmd[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }
        /// <summary>
        /// Starts the device's water level search with the second prebuilt frame and returns the
        /// reply's status byte, which FindWaterLevel requires to be exactly Success.
        /// </summary>
        private CommandReturn FindWaterLevelInternal()
        {
            TRC.MODULE_INIT("OneDWaterTankDevice.FindWaterLevel()");
            // bCmd starts as a one-byte array, so when the device is disconnected the length test
            // below fails and NotSuccessful is returned.
            byte[] bCmd = new byte[1];
            bCmd[0] = 0;
            uint uiRetCount = 0;
            lock (this)
            {
                if (this.IsConnected)
                {
                    BEGIN_TIMING();
                    bCmd = this.SendReceive(cmd1DSFindWaterLevel2, ref uiRetCount);
                    END_TIMING("FindWaterLevel");
                }
                //  The status is located at byte 3 after the header from 1DS Device
                if (bCmd.Length > 0x04)
                {
                    return (CommandReturn)bCmd[3];
                }
                else
                {
                    return CommandReturn.NotSuccessful;
                }
            }
        }
        
        /// <summary>
        /// Remembers the mode in m_electrometerMode, which SendUpdate passes to each OneDSUpdate,
        /// then starts a measurement with a duration of 0.
        /// </summary>
        protected override CommandReturn StartMeasuringInternal(PCEMeasurementMode measurementmode)
        {
            CommandReturn eRet = CommandReturn.NoComply;
            m_electrometerMode = measurementmode;
            eRet = StartMeasuring(m_electrometerMode, 0.0f);
            return eRet;
        }

        /// <summary>
        /// Clears earlier results (a new ScanReadings, the bucket variables and the simulation
        /// data) before anything is sent, even if the device is disconnected. It then asks for a
        /// PCE sensor update and, only if that succeeds, sends the start command with a five-byte
        /// payload: the mode byte followed by four duration bytes. Returns the start reply's status
        /// byte, or NotSuccessful when the update failed, the link is down or the reply is four
        /// bytes or fewer.
        /// </summary>
        private CommandReturn StartMeasuring(PCEMeasurementMode mode, double dblDuration)
        {
            byte[] bExtra = new byte[5];
            byte[] bPacket = new byte[0];
            byte[] bCmd;
            uint uiRetCount = 0;
            long lMilliSeconds = 0;

            m_electrometerMode = mode;
            this.ScanReadings = new ReadingCollection();
            this.ResetCumulativeBucketVariables();
            m_dataSimulation.Reset();

            lock (this)
            {
                if (this.IsConnected)
                {
                    if (IsSuccess(UpdatePCESensors()))
                    {
                        BEGIN_TIMING();
                        bExtra[0] = (byte)mode;
                        // Both callers in this file pass 0.0, so the count sent is 0. A nonzero
                        // duration in seconds would be divided by 0.0001 and floored.
                        lMilliSeconds = (long)Math.Floor((double)(dblDuration / .0001)); //duration is in 100 microseconds

                        //Convert to big endian
                        m_bc.SetToDefault();
                        m_bc.long1 = lMilliSeconds;
                        m_bc.ChangeEndian();
                        // Only byte1 to byte4 of m_bc are copied after ChangeEndian, so the
                        // duration travels as four bytes even though it was stored through long1.
                        bExtra[1] = m_bc.byte1;
                        bExtra[2] = m_bc.byte2;
                        bExtra[3] = m_bc.byte3;
                        bExtra[4] = m_bc.byte4;
                        bCmd = BuildPacket(5, 0, (byte)this.DeviceInfo.ID, 0, cmd1DSStartMeasuring2, bExtra);
                        bPacket = SendReceive(bCmd, ref uiRetCount);
                        END_TIMING("StartMeasuring(duration)");
                    }
                }
            }

            //  The status is located at byte 3 after the header from 1DS Device
            if (bPacket.Length > 0x04)
            {
                return (CommandReturn)bPacket[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }
        /// <summary>
        /// Sends the sensor update command with an empty payload and returns the reply's status
        /// byte. StartMeasuring requires this to succeed before it sends its start command.
        /// </summary>
        private CommandReturn UpdatePCESensors()
        {
            byte[] bPacket = new byte[] { }; //  StartMeasuring 0 for PCE command return
            byte[] bExtra = new byte[0];
            byte[] bCmd;
            uint uiReturnCount = 0;
            lock (this)
            {
                if (this.IsConnected)
                {
                    bCmd = BuildPacket(0, 0, (byte)DeviceInfo.ID, 0, cmd1DSUpdatePCESensors, bExtra);
                    bPacket = SendReceive(bCmd, ref uiReturnCount);
                }
            }
            //  The status is located at byte 3 after the header from 1DS Device
            if (bPacket.Length > 0x04)
            {
                return (CommandReturn)bPacket[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }
        /// <summary>
        /// Fetches one batch of measurement records and appends them straight to ScanReadings,
        /// copying each raw channel total into its corrected total, so no spike correction is
        /// applied. Returns the new readings; an empty collection when the reply is empty or only a
        /// bare frame; and null when disconnected. A reply longer than a bare frame but under 100
        /// bytes throws DeviceFailException.
        /// </summary>
        protected override ReadingCollection SendUpdateWithoutBucketChargeFix()
        {
            TRC.MODULE_INIT("OneDWaterTankDevice.SendUpdate(DataFormat)");
            lock (this)
            {
                ReadingCollection oReadings = new ReadingCollection();
                OneDSUpdate oUpdate = null;
                if (this.IsConnected)
                {
                    byte[] bReceived = new byte[] { };
                    byte[] bExtra = new byte[1];
                    byte[] bData = null;
                    byte[] bPacket;
                    uint uiRcvCnt = 0;
                    int iBegin = 0;
                    uint uiUpdateCnt = 0;
                    // Send Update
                    bPacket = BuildPacket(0, 0, (byte)this.DeviceInfo.ID, 0x00, cmd1DSSendUpdate, bExtra);
                    bReceived = SendReceive(bPacket, ref uiRcvCnt);
                    if (bReceived.Length >= 100)
                    {
                        // Sequence numbers continue from the last stored reading: a last sequence
                        // of 41 makes this batch start at 42, and an empty ScanReadings makes it
                        // start at 1.
                        iBegin = ScanReadings.Count != 0 ? ScanReadings[ScanReadings.Count - 1].Sequence : 0;
                        iBegin++;
                        // Integer division drops any partial record, so a payload of three records
                        // plus two stray bytes yields 3.
                        uiUpdateCnt = (uint)((bReceived.Length - (IPCFrame.FRAME_HEADER_SIZE + IPCFrame.FRAME_CRC_SIZE)) / OneDSUpdate.UpdateSize);
                        for (int ic = 0; ic < uiUpdateCnt; ic++)
                        {
                            oUpdate = new OneDSUpdate(m_electrometerMode);
                            // Each record is copied to offset FRAME_HEADER_SIZE of a buffer whose
                            // leading bytes stay zero, so Copy finds the record where a frame's
                            // data would start.
                            bData = new byte[OneDSUpdate.UpdateSize + IPCFrame.FRAME_HEADER_SIZE];
                            int j = 0, k = ic * OneDSUpdate.UpdateSize + IPCFrame.FRAME_HEADER_SIZE;
                            while (j < OneDSUpdate.UpdateSize)
                            {
                                bData[j + IPCFrame.FRAME_HEADER_SIZE] = bReceived[k];
                                j++; k++;
                            }
                            oUpdate.Sequence = iBegin++;
                            oUpdate.Copy(bData, true);
                            //  Adding Hysteresis
                            oUpdate.Position.ApplyHysteresis(m_eLastMovementDirection);
                            // The corrected totals simply equal the raw totals here; SendUpdate
                            // instead builds them with spike correction.
                            oUpdate.Update.Channel0TotalMeasurementCorrected = oUpdate.Update.Channel0TotalMeasurement;
                            oUpdate.Update.Channel1TotalMeasurementCorrected = oUpdate.Update.Channel1TotalMeasurement;
                            oReadings.Add(oUpdate);

                        }//for-loop
                        // UpdateDeltaPrevious covers gaps within this batch. The first reading's
                        // gap to the previous batch is filled in next from the PCE timers.
                        oReadings.UpdateDeltaPrevious();
                        if ((ScanReadings.Count > 0) && (oReadings.Count > 0))
                        {
                            oReadings[0].DeltaPrevious = Convert.ToDecimal(oReadings[0].Update.PCETimerSeconds - ScanReadings[ScanReadings.Count - 1].Update.PCETimerSeconds);
                        }
                        ScanReadings.AddRange(oReadings.ToArray());
                        END_TIMING("SendUpdate");
                    }
                    else
                    {
                        if (bReceived.Length > (IPCFrame.FRAME_HEADER_SIZE + IPCFrame.FRAME_CRC_SIZE))
                        {
                            // A reply with a payload but under 100 bytes is rejected. An empty
                            // reply or a bare frame just means no new records and returns an empty
                            // collection.
                            throw new DeviceFailException("An incomplete update recieved from SendUpdate()");
                        }
                    }
                    return oReadings;
                }
            }
            END_TIMING("SendUpdate Null");
            return null;
        }
        /// <summary>
        /// Fetches a batch of records into the m_readingsTemp buffer, or one simulated reading when
        /// the DataSimulation setting is on. It then walks every buffered reading not yet copied,
        /// applies the bucket charge spike correction, and moves the reading to ScanReadings and
        /// the returned collection. The last buffered reading is held back unless MoveComplete is
        /// set, because its correction needs the following reading; it is reprocessed on the next
        /// call. Short, empty and disconnected replies behave as in
        /// SendUpdateWithoutBucketChargeFix.
        /// </summary>
        protected override ReadingCollection SendUpdate()
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.SendUpdate(DataFormat)");
            lock (this)
            {
                ReadingCollection oReadings = new ReadingCollection();
                OneDSUpdate oUpdate = null;
                if (this.IsConnected)
                {
                    byte[] bReceived = new byte[] { };
                    byte[] bExtra = new byte[1];
                    byte[] bData = null;
                    byte[] bPacket;
                    uint uiRcvCnt = 0;
                    int iBegin = 0;
                    uint uiUpdateCnt = 0;
                    // Send Update
                    bExtra[0] = 0;
                    bool bNotTested = false;
                    // In simulation nothing is sent. bReceived stays empty, and bNotTested lets
                    // the batch pass the 100-byte test below.
                    if (Properties.Settings.Default.DataSimulation)
                    {
                        m_readingsTemp.Add(m_dataSimulation.Next);
                        bNotTested = true;//just a flag to signal that data is simulated.
                    }
                    else
                    {
                        bPacket = BuildPacket(0, 0, (byte)this.DeviceInfo.ID, 0x00, cmd1DSSendUpdate, bExtra);
                        bReceived = SendReceive(bPacket, ref uiRcvCnt);
                    }
                    if (bReceived.Length >= 100 || bNotTested == true)
                    {
                        // The sequence base prefers the buffer, whose last reading may not be in
                        // ScanReadings yet: buffered sequences up to 57 make new records start at
                        // 58.
                        if (m_readingsTemp.Count != 0)//3/21/2013:  This will allow us to clear the buffer if it's not read while stopped.
                        {
                            iBegin = m_readingsTemp[m_readingsTemp.Count - 1].Sequence;
                        }
                        else if (ScanReadings.Count != 0)
                        {
                            iBegin = ScanReadings[ScanReadings.Count - 1].Sequence;
                        }
                        iBegin++;
                        if (bNotTested == false)
                        {
                            // Same record slicing as SendUpdateWithoutBucketChargeFix, but the
                            // parsed records go to the buffer rather than to ScanReadings.
                            uiUpdateCnt = (uint)((bReceived.Length - (IPCFrame.FRAME_HEADER_SIZE + IPCFrame.FRAME_CRC_SIZE)) / OneDSUpdate.UpdateSize);
                            for (int ic = 0; ic < uiUpdateCnt; ic++)
                            {
                                oUpdate = new OneDSUpdate(m_electrometerMode);
                                bData = new byte[OneDSUpdate.UpdateSize + IPCFrame.FRAME_HEADER_SIZE];
                                int j = 0, k = ic * OneDSUpdate.UpdateSize + IPCFrame.FRAME_HEADER_SIZE;
                                while (j < OneDSUpdate.UpdateSize)
                                {
                                    bData[j + IPCFrame.FRAME_HEADER_SIZE] = bReceived[k];
                                    j++; k++;
                                }
                                oUpdate.Sequence = iBegin++;
                                oUpdate.Copy(bData, true);
                                //  Adding Hysteresis
                                oUpdate.Position.ApplyHysteresis(m_eLastMovementDirection);
                                m_readingsTemp.Add(oUpdate);
                            }
                        }
                        // UpdateDeltaPrevious runs over the whole buffer, not only the records
                        // added by this call.
                        m_readingsTemp.UpdateDeltaPrevious();
                        for (int i = 0; i < m_readingsTemp.Count; i++)
                        {
                            WaterTankUpdate wtBucketUpdate = m_readingsTemp[i];
                            // Starts as the plain switch voltage for each reading. It is replaced
                            // by a signed value only when a channel's bucket count changed.
                            double dOldSwitchVoltage = this.SwitchVoltage;
                            if (wtBucketUpdate.IsCopied == false)
                            {
                                // Begin Bucket Charge Fix
                                //  reverting back to original bucket charge fix method
                                WaterTankUpdate wtPreviousMove = i == 0 ? this.ScanReadings.GetPrevious(wtBucketUpdate.Sequence) : m_readingsTemp[i - 1];
                                double dSpikeDecay = 0.0f;
                                if (wtPreviousMove != null)
                                {
                                    // CalculateSpikeDecay needs the following reading, so the
                                    // correction runs only when one is buffered. Otherwise the
                                    // reading waits for the next call.
                                    if (i + 1 < m_readingsTemp.Count)
                                    {
                                        if ((wtBucketUpdate.Update.Channel0NumberOfBuckets - wtPreviousMove.Update.Channel0NumberOfBuckets) != 0)
                                        {
                                            WaterTankUpdate wtNextMove = m_readingsTemp[i + 1];
                                            int iNumBuckets0 = wtBucketUpdate.Update.Channel0NumberOfBuckets - wtPreviousMove.Update.Channel0NumberOfBuckets;
                                            //Service Mode has changed so that when actually the status of the device
                                            //is in Service Mode, but when reading the register the device returns Normal.
                                            //To account for this we assume that the service mode can always be applied
                                            //so we force a -1 sign
                                            if (iNumBuckets0 == 0)
                                            {
                                                iNumBuckets0 = -1;
                                            }
                                            // The switch voltage is negated and signed by the
                                            // bucket change: with a SwitchVoltage of 5, one added
                                            // bucket gives -5 and two removed buckets give +5.
                                            dOldSwitchVoltage = -this.SwitchVoltage * Math.Sign(iNumBuckets0);
                                            dSpikeDecay = CalculateSpikeDecay(OneDWaterTankDevice.ChannelType.Zero, wtBucketUpdate, wtPreviousMove, wtNextMove, dOldSwitchVoltage);
                                            wtBucketUpdate.ChannelZeroBucketChargeChanged = true;
                                            wtBucketUpdate.CH0SwitchVoltage = dOldSwitchVoltage;
                                        }
                                        //  Channel Zero Spike Correction
                                        if (wtBucketUpdate.ChannelZeroBucketChargeChanged)
                                        {
                                            // Worked case: a switch voltage of -5 and a decay of
                                            // 0.6 give a correction of -3 on this reading. The
                                            // next reading then gets (1 - 0.6) × -5 = -2, so the
                                            // two corrections add up to the full switch voltage.
                                            wtBucketUpdate.CH0SpikeDecay = dSpikeDecay;
                                            wtBucketUpdate.CH0SpikeCorrection = dOldSwitchVoltage * dSpikeDecay;
                                        }
                                        //  We continue adding the spike correction as long as decay is not complete
                                        else if (wtPreviousMove.ChannelZeroBucketChargeChanged)
                                        {
                                            // Only the one reading right after a change gets the
                                            // remainder. The reading after that falls to 0 unless
                                            // its own predecessor changed buckets.
                                            wtBucketUpdate.CH0SpikeCorrection = (1 - wtPreviousMove.CH0SpikeDecay) * wtPreviousMove.CH0SwitchVoltage;
                                        }
                                        else
                                        {
                                            wtBucketUpdate.CH0SpikeCorrection = 0;
                                        }
                                    }
                                    if (i + 1 < m_readingsTemp.Count)
                                    {
                                        // Channel one repeats the channel zero steps using its own
                                        // bucket count, flags and fields.
                                        if ((wtBucketUpdate.Update.Channel1NumberOfBuckets - wtPreviousMove.Update.Channel1NumberOfBuckets) != 0)
                                        {
                                            WaterTankUpdate wtNextMove = m_readingsTemp[i + 1];
                                            int iNumBuckets1 = wtBucketUpdate.Update.Channel1NumberOfBuckets - wtPreviousMove.Update.Channel1NumberOfBuckets;                                                                                
                                            //Service Mode has changed so that when actually the status of the device
                                            //is in Service Mode, but when reading the register the device returns Normal.
                                            //To account for this we assume that the service mode can always be applied
                                            //so we force a -1 sign
                                            if (iNumBuckets1 == 0)
                                            {
                                                iNumBuckets1 = -1;
                                            }
                                            dOldSwitchVoltage = -this.SwitchVoltage * Math.Sign(iNumBuckets1);
                                            dSpikeDecay = CalculateSpikeDecay(OneDWaterTankDevice.ChannelType.One, wtBucketUpdate, wtPreviousMove, wtNextMove, dOldSwitchVoltage);
                                            wtBucketUpdate.ChannelOneBucketChargeChanged = true;
                                            wtBucketUpdate.CH1SwitchVoltage = dOldSwitchVoltage;
                                        }
                                        //  Channel One Spike Correction
                                        if (wtBucketUpdate.ChannelOneBucketChargeChanged)
                                        {
                                            wtBucketUpdate.CH1SpikeDecay = dSpikeDecay;
                                            wtBucketUpdate.CH1SpikeCorrection = dOldSwitchVoltage * dSpikeDecay;
                                        }
                                        //  We continue adding the spike correction as long as decay is not complete
                                        else if (wtPreviousMove.ChannelOneBucketChargeChanged)
                                        {
                                            wtBucketUpdate.CH1SpikeCorrection = (1 - wtPreviousMove.CH1SpikeDecay) * wtPreviousMove.CH1SwitchVoltage;
                                        }
                                        else
                                        {
                                            wtBucketUpdate.CH1SpikeCorrection = 0;
                                        }
                                    }
                                }
                                if ((wtBucketUpdate != null) && (wtPreviousMove != null))
                                {
                                    // The corrected total chains from the predecessor: a previous
                                    // corrected total of 1000, a raw rise of 50 and a correction
                                    // of -3 give 1000 + 50 + 3 = 1053, rounded half away from zero
                                    // to a whole count.
                                    wtBucketUpdate.Update.Channel0TotalMeasurementCorrected = Convert.ToInt64(Math.Round(wtPreviousMove.Update.Channel0TotalMeasurementCorrected + (wtBucketUpdate.Update.Channel0TotalMeasurement - wtPreviousMove.Update.Channel0TotalMeasurement) - wtBucketUpdate.CH0SpikeCorrection, 0, MidpointRounding.AwayFromZero));
                                    wtBucketUpdate.Update.Channel1TotalMeasurementCorrected = Convert.ToInt64(Math.Round(wtPreviousMove.Update.Channel1TotalMeasurementCorrected + (wtBucketUpdate.Update.Channel1TotalMeasurement - wtPreviousMove.Update.Channel1TotalMeasurement) - wtBucketUpdate.CH1SpikeCorrection, 0, MidpointRounding.AwayFromZero));
                                }
                                //  Measurements are delayed until next move, no matter why, so we don't know when the scan is truly completed until the last
                                //  move is empty, hence, then we manage all measurements and update ScanReadings and oReading collections.
                                if (i != m_readingsTemp.Count - 1 || m_readingsTemp.MoveComplete)
                                {
                                    //  we need to check if there's a gap, and if so, compensate for that gap using the SpeedOfUpdate setting
                                    if ((ScanReadings.Count > 0) && (i == 0))
                                    {
                                        // The gap to the last committed reading comes from the PCE
                                        // timers, so timer values of 12.40 s and 12.15 s give a
                                        // DeltaPrevious of 0.25.
                                        m_readingsTemp[0].DeltaPrevious = Convert.ToDecimal(m_readingsTemp[0].Update.PCETimerSeconds - ScanReadings[ScanReadings.Count - 1].Update.PCETimerSeconds);
                                    }
                                    ScanReadings.Add(wtBucketUpdate);
                                    oReadings.Add(wtBucketUpdate);
                                    // IsCopied makes later calls skip this reading while it still
                                    // sits in m_readingsTemp.
                                    wtBucketUpdate.IsCopied = true;
                                }
                            }
                        }//for-loop
                        END_TIMING("SendUpdate");
                    }
                    else
                    {
                        if (bReceived.Length > (IPCFrame.FRAME_HEADER_SIZE + IPCFrame.FRAME_CRC_SIZE))
                        {
                            throw new DeviceFailException("An incomplete update recieved from SendUpdate()");
                        }
                    }
                    return oReadings;
                }
            }
            END_TIMING("SendUpdate Null");
            return null;
        }

        /// <summary>
        /// Reads the current position with the second prebuilt position frame and parses replies of
        /// at least 22 bytes through OneDSPosition.Copy. Shorter replies throw DeviceFailException.
        /// When disconnected, the freshly constructed OneDSPosition is returned unchanged.
        /// </summary>
        protected override WaterTankPosition SendPosition()
        {
            OneDSPosition oPosition = new OneDSPosition();
            TRC.MODULE_INIT("OneDWaterTankDevice.SendPosition()");
            lock (this)
            {
                if (this.IsConnected)
                {
                    byte[] bReceived = new byte[] { };
                    uint uiRcvCnt = 0;
                    bReceived = SendReceive(cmd1DSGetPosition2, ref uiRcvCnt);
                    if (bReceived.Length >= 22)
                    {
                        oPosition.Copy(bReceived, true);
                        END_TIMING("SendPosition");
                    }
                    else
                    {
                        throw new DeviceFailException("Failed to get position.");
                    }
                }
            }
            END_TIMING("SendPosition Empty");
            return oPosition;
        }
        /// <summary>
        /// Sends the first position frame and reads four bytes from FRAME_DATA_POS in reverse
        /// order, the fourth byte going into byte1, as a float. A reply under 8 bytes throws
        /// DeviceFailException, and a disconnected device gives 0.
        /// </summary>
        private float SendPosition1()
        {
            float foffset = 0.0f;
            TRC.MODULE_INIT("OneDWaterTankDevice.SendPosition()");
            lock (this)
            {
                if (this.IsConnected)
                {
                    byte[] bReceived = new byte[] { };
                    uint uiRcvCnt = 0;
                    bReceived = SendReceive(cmd1DSGetPosition, ref uiRcvCnt);
                    if (bReceived.Length >= 8)
                    {
                        m_bc.SetToDefault();
                        m_bc.byte1 = bReceived[IPCFrame.FRAME_DATA_POS + 3];
                        m_bc.byte2 = bReceived[IPCFrame.FRAME_DATA_POS + 2];
                        m_bc.byte3 = bReceived[IPCFrame.FRAME_DATA_POS + 1];
                        m_bc.byte4 = bReceived[IPCFrame.FRAME_DATA_POS + 0];
                        foffset = m_bc.float1;
                    }
                    else
                    {
                        throw new DeviceFailException("sendposition1 failed.");
                    }
                }
            }
            END_TIMING("SendPosition Empty");
            return foffset;
        }
        /// <summary>
        /// Sends a move to the target depth and returns the reply's status byte, or NotSuccessful
        /// when disconnected or when the reply is four bytes or fewer. It only starts motion; the
        /// public Move and ReportMoveProgress poll for its end.
        /// </summary>
        private CommandReturn Move(WaterTankPosition wtPositionToMoveTo)
        {
            CommandReturn eRet = CommandReturn.NotSuccessful;
            byte[] bExtra = new byte[13];
            byte[] bPacket = new byte[] { };
            byte[] bCmd;
            uint uiRetCount = 0;
            OneDSPosition oPositionToMoveTo = (OneDSPosition)wtPositionToMoveTo;
            lock (this)
            {
                if (this.IsConnected)
                {
                    OneDSPosition oCurPosition = (OneDSPosition)this.GetCurrentPosition();
                    m_bc.SetToDefault();
                    // Z_cm × 1000 is cast to long, which truncates: 12.5 cm gives 12500, and
                    // 12.34567 cm gives 12345.
                    m_bc.long1 = (long)(oPositionToMoveTo.Z_cm * 10 * 100); //convert to cm then to 100 microns
                    // The bytes go out byte4 first, reversed by hand where other commands call
                    // ChangeEndian; only the first four of the 13 payload bytes are filled.
                    bExtra[0] = m_bc.byte4;
                    bExtra[1] = m_bc.byte3;
                    bExtra[2] = m_bc.byte2;
                    bExtra[3] = m_bc.byte1;
                    bCmd = BuildPacket(4, (byte)PC_DEST, (byte)this.DeviceInfo.ID, (byte)0x00, cmd1DSMove2, bExtra);
                    bPacket = this.SendReceive(bCmd, ref uiRetCount);
                    END_TIMING("Move");
                    if (bPacket.Length > 0x04)
                    {
                        return (CommandReturn)bPacket[3];
                    }
                    else
                    {
                        return CommandReturn.NotSuccessful;
                    }
                }
            }
            return eRet;
        }
        /// <summary>
        /// Sends the prebuilt stop frame and returns the reply's status byte, or NotSuccessful when
        /// disconnected or when the reply is four bytes or fewer.
        /// </summary>
        protected override CommandReturn Stop()
        {
            TRC.MODULE_INIT("OneDWaterTankDevice.Stop()");
            byte[] bCmd = new byte[] { };
            byte[] bPacket = new byte[] { };
            uint uiRetCount = 0;
            lock (this)
            {
                if (this.IsConnected)
                {
                    BEGIN_TIMING();
                    bCmd = this.SendReceive(cmd1DSStop, ref uiRetCount);
                    END_TIMING("Stop");
                    //  The status is located at byte 3 after the header from 1DS Device
                    if (bCmd.Length > 0x04)
                    {
                        return (CommandReturn)bCmd[3];
                    }
                    else
                    {
                        return CommandReturn.NotSuccessful;
                    }
                }
            }
            return CommandReturn.NotSuccessful;
        }
        /// <summary>
        /// Ends the measurement begun by StartMeasuring using the prebuilt frame; m_bw_DoWork calls
        /// this before changing the high voltage. Returns the reply's status byte, or
        /// NotSuccessful.
        /// </summary>
        protected override CommandReturn StopMeasuringInternal()
        {
            TRC.MODULE_INIT("OneDWaterTankDevice.StopMeasuring()");
            byte[] bCmd = new byte[] { };
            byte[] bPacket = new byte[] { };
            uint uiRetCount = 0;
            lock (this)
            {
                if (this.IsConnected)
                {
                    BEGIN_TIMING();
                    bCmd = this.SendReceive(cmd1DSStopMeasuring, ref uiRetCount);
                    END_TIMING("StopMeasuring");
                    //  The status is located at byte 3 after the header from 1DS Device
                    if (bCmd.Length > 0x04)
                    {
                        return (CommandReturn)bCmd[3];
                    }
                    else
                    {
                        return CommandReturn.NotSuccessful;
                    }
                }
            }
            return CommandReturn.NotSuccessful;
        }
        /// <summary>
        /// Sends the period as a two-byte short after ChangeEndianShort. Returns the reply's status
        /// byte, or NotSuccessful when disconnected or when the reply is four bytes or fewer.
        /// </summary>
        protected override CommandReturn SetUpdatePeriod(short shrtPCUpdatePeriod)
        {
            byte[] bCmd = new byte[] { };
            byte[] bExtra = new byte[2];
            byte[] bPacket;
            uint uiRetCount = 0;
            lock (this)
            {
                if (this.IsConnected)
                {
                    m_bc.SetToDefault();
                    m_bc.short1 = shrtPCUpdatePeriod;
                    m_bc.ChangeEndianShort();
                    bExtra[0] = m_bc.byte1;
                    bExtra[1] = m_bc.byte2;
                    bPacket = BuildPacket((byte)(0x02), (byte)PC_DEST, (byte)this.DeviceInfo.ID, (byte)0x00, cmd1DSSetUpdatePeriod, bExtra);
                    bCmd = SendReceive(bPacket, ref uiRetCount);
                }
            }
            //  The status is located at byte 3 after the header from 1DS Device
            if (bCmd.Length > 0x04)
            {
                return (CommandReturn)bCmd[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }
        /// <summary>
        /// Scales the speed by 1000 and rounds up before sending four bytes after ChangeEndian, so
        /// 0.5 becomes 500 and 0.1234 becomes 124. Returns the reply's status byte, or
        /// NotSuccessful when disconnected or when the reply is four bytes or fewer.
        /// </summary>
        private CommandReturn SetSpeed(decimal speed)
        {
            new OneDSPosition();
            TRC.MODULE_INIT("OneDWaterTankDevice.SetSpeed");
            lock (this)
            {
                if (this.IsConnected)
                {
                    byte[] bCmd = new byte[] { };
                    byte[] bExtra = new byte[4];
                    byte[] bPacket;
                    uint uiRetCount = 0;

                    m_bc.SetToDefault();

                    m_bc.long1 = (long)Math.Ceiling(speed * 10 * 100);
                    m_bc.ChangeEndian();

                    bExtra[0] = m_bc.byte1;
                    bExtra[1] = m_bc.byte2;
                    bExtra[2] = m_bc.byte3;
                    bExtra[3] = m_bc.byte4;

                    bPacket = BuildPacket(4, (byte)PC_DEST, (byte)this.DeviceInfo.ID,
                        (byte)0x00, cmd1DSSetSpeed2, bExtra);
                    bCmd = SendReceive(bPacket, ref uiRetCount);

                    //  The status is located at byte 3 after the header from 1DS Device
                    if (bCmd.Length > 0x04)
                    {
                        return (CommandReturn)bCmd[3];
                    }
                    else
                    {
                        return CommandReturn.NotSuccessful;
                    }
                }
            }
            END_TIMING("SetSpeed Empty");
            return CommandReturn.NotSuccessful;

        }

        //  Get, Set Detector Offset
        public decimal GetDetectorOffset()
        {
            return (decimal)GetDetectorOffset_Internal();
        }
        /// <summary>
        /// Accepts -2 to 2 inclusive (2.0 passes, 2.01 throws ArgumentOutOfRangeException) and
        /// sends the value as a float. The device's reply status is not passed back.
        /// </summary>
        public void SetDetectorOffset(decimal decOffset)
        {
            if (decOffset <= 2 && decOffset >= -2)
            {
                SetDetectorOffset_Internal((float)decOffset);
            }
            else
            {
                throw new ArgumentOutOfRangeException("Detector Offset", decOffset, "Must be within +- 2cm range.");
            }
        }
        /// <summary>
        /// Reads the offset as four bytes from FRAME_DATA_POS, reordered by ChangeEndian into a
        /// float. A disconnected device, or a reply of six bytes or fewer, returns 0, which reads
        /// the same as a zero offset.
        /// </summary>
        private float GetDetectorOffset_Internal()
        {
            float fOffset = 0;
            TRC.MODULE_INIT("OneDWaterTankDevice.GetDetectorOffset()");
            lock (this)
            {
                if (IsConnected)
                {
                    byte[] bRestCmd = new byte[] { };
                    byte[] bExtra = new byte[13];
                    byte[] bCmd;
                    uint uiRetCount = 0;
                    bCmd = BuildPacket(2, (byte)0, (byte)this.DeviceInfo.ID, (byte)0X00, cmdGetDetectorOffset, bExtra);
                    bRestCmd = SendReceive(bCmd, ref uiRetCount);
                    END_TIMING("GetDetectorOffset");
                    if (bRestCmd.Length > 6)//we only need 4 bytes
                    {
                        m_bc.SetToDefault();
                        m_bc.byte1 = bRestCmd[IPCFrame.FRAME_DATA_POS + 0];
                        m_bc.byte2 = bRestCmd[IPCFrame.FRAME_DATA_POS + 1];
                        m_bc.byte3 = bRestCmd[IPCFrame.FRAME_DATA_POS + 2];
                        m_bc.byte4 = bRestCmd[IPCFrame.FRAME_DATA_POS + 3];
                        m_bc.ChangeEndian();

                        fOffset = m_bc.float1;
                    }
                }
            }
            return fOffset;
        }
        /// <summary>
        /// Sends the float as four bytes after ChangeEndian, mirroring GetDetectorOffset_Internal.
        /// Returns the reply's status byte, or NotSuccessful when disconnected or when the reply is
        /// four bytes or fewer.
        /// </summary>
        private CommandReturn SetDetectorOffset_Internal(float fOffset)
        {
            TRC.MODULE_INIT("OneDWaterTankDevice.SetDetectorOffset()");
            CommandReturn eRet = CommandReturn.NotSuccessful;
            lock (this)
            {
                if (IsConnected)
                {
                    byte[] bRestCmd = new byte[] { };
                    byte[] bExtra = new byte[13];
                    byte[] bCmd;
                    uint uiRetCount = 0;

                    m_bc.SetToDefault();
                    m_bc.float1 = fOffset;
                    m_bc.ChangeEndian();

                    bExtra[0] = m_bc.byte1;
                    bExtra[1] = m_bc.byte2;
                    bExtra[2] = m_bc.byte3;
                    bExtra[3] = m_bc.byte4;

                    bCmd = BuildPacket(4, (byte)0, (byte)this.DeviceInfo.ID, (byte)0X00, cmdSetDetectorOffset, bExtra);
                    bRestCmd = SendReceive(bCmd, ref uiRetCount);
                    END_TIMING("SetDetectorOffset");
                    //  The status is located at byte 3 after the header from 1DS Device
                    if (bRestCmd.Length > 4)
                    {
                        eRet = (CommandReturn)bRestCmd[3];
                    }
                }
            }
            return eRet;
        }

        /// <summary>
        /// Worker-thread loop for Move and MoveAndWait. Each pass polls status, reads the position
        /// and reports it through m_bw.ReportProgress as MoveResults, which m_bw_ProgressChanged
        /// raises as a position report. A motion timeout or a failed poll throws, and m_bw_DoWork
        /// turns that into ReportError. It sleeps 500 ms between passes until motion completes.
        /// Then, with bCancelWorkerWhenDone, it calls StopThread and exits only once
        /// m_bw.CancellationPending is true; otherwise it returns.
        /// </summary>
        internal void ReportMoveProgress(WorkerData wd, bool bCancelWorkerWhenDone)

        {
            OneDSPosition position = null;
            CommandReturn eRet = CommandReturn.NotSuccessful;
            bool bMoveCompleted = false;

            while (!m_bw.CancellationPending && !bMoveCompleted)
            {
                eRet = GetStatus();
                if (eRet == CommandReturn.DataReturned)
                {
                    position = (OneDSPosition)SendPosition();
                    // The progress percentage is always 0; the position travels in the WorkerData
                    // user state.
                    m_bw.ReportProgress(0, WorkerData.MoveResults(position));
                    if (DeviceInfo.MotionTimeout())
                    {
                        throw new ThreeDSMotionTimeoutException(GetMotionErrorDetails());
                    }
                    if (DeviceInfo.MotionComplete())
                    {
                        if (bCancelWorkerWhenDone)
                        {
                            StopThread();
                        }
                        else
                        {
                            bMoveCompleted = true;
                        }
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                }
                else
                {
                    throw new DeviceFailException("Invalid return for GetStatus()");
                }
            }
        }
        /// <summary>
        /// Polls every 500 ms until the worker is cancelled. Completion zeroes the Z offset and
        /// requests cancellation, and detected scan errors also request it. Failed polls are
        /// counted without ever being reset, so the 101st failure over the whole calibration throws
        /// DeviceFailException, about 50 seconds of failures at this interval.
        /// </summary>
        internal void ReportCalibrationProgress(WorkerData wd)
        {
            int iCount = 0;
            while (!m_bw.CancellationPending)
            {
                if (IsSuccess(GetStatus()))
                {
                    if (DeviceInfo.MotionComplete())
                    {
                        OneDSPosition.Offset.ZOffsetTimes100 = 0;//3/6/2012 in case device is not yet calibrated
                        m_bw.CancelAsync();
                    }
                    else if (CheckAndReportScanErrors())
                    {
                        m_bw.CancelAsync();
                    }
                }
                else
                {
                    iCount++;
                    if (iCount > 100)
                    {
                        throw new DeviceFailException("Unable to get good status from calibration!");
                    }
                }
                System.Threading.Thread.Sleep(500);
            } // while
        } // ReportCalibrationProgress(...)
        /// <summary>
        /// Runs after every worker action. It restores Medium depth speed, checks for scan errors
        /// except after voltage and calibration actions, clears IsBusy, and then raises the
        /// completion event for e.Result's action. Calibration resets the last movement direction
        /// to Negative and the depth offset to 0 before raising with a fresh position, and Move
        /// raises with a fresh position. Timed readings, completed scans and voltage changes raise
        /// with the data carried in their WorkerData.
        /// </summary>
        protected override void m_bw_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            WorkerData oData = e.Result as WorkerData;
            // The speed is reset after every action, including actions that never changed it.
            SetSpeed(MovementAxis.Depth, MovementSpeed.Medium);
            if (oData != null && oData.ActionType != HardwareActionType.Voltage && oData.ActionType != HardwareActionType.Calibration)
            {
                CheckAndReportScanErrors();//  Make sure we read any errors after completed and send out if there's any
            }
            IsBusy = false;
            if (oData != null)
            {
                switch (oData.ActionType)
                {
                    case HardwareActionType.Calibration:
                        m_eLastMovementDirection = WaterTankPosition.RelativeMovementDirection.Negative;
                        OneDSPosition.Offset.DepthMm = 0;
                        RaiseCalibrationComplete((OneDSPosition)SendPosition());
                        break;
                    case HardwareActionType.MoveAndWait:
                    case HardwareActionType.Scan:
                    case HardwareActionType.ScanReadingsCollected:
                    case HardwareActionType.TimedReading:
                    case HardwareActionType.Leveling:
                    case HardwareActionType.LevelingResults:
                        break;
                    case HardwareActionType.TimedReadingCollected:
                        RaiseTimedReadingCollectionComplete(oData.Readings);
                        break;
                    case HardwareActionType.Voltage:
                    case HardwareActionType.VoltageStatus:
                        // The voltage is converted through float before decimal, so the event
                        // value carries only float precision.
                        RaiseHighVoltageComplete((decimal)(float)oData.Voltage);
                        break;
                    case HardwareActionType.Move:
                        RaiseMoveComplete((OneDSPosition)SendPosition());
                        break;
                    case HardwareActionType.ScanReadingsCompleted:
                        RaiseReadingsCompleted(oData.Readings);
                        break;
                    case HardwareActionType.TestingMisc:
                        RaiseMoveComplete(new OneDSPosition(10, true));
                        break;
                    default:
                        break;
                }
            }
            else if (e.Result != null)
            {
                //  A result of a type other than WorkerData is reported as an error.
                ReportError(new ArgumentException("Unhandled Result object type - " + e.Result.GetType().FullName));
            }
            else
            {
                ReportError(new ArgumentNullException("e.Result"));
            }
        }
        /// <summary>
        /// Turns worker reports into events. Known WorkerData actions raise position, reading,
        /// voltage or error events, and an Exceptions report stops everything first; any other
        /// action throws NotImplementedException. Other user states are matched by exact type, so
        /// only a plain Exception becomes a scan error and an Exception subclass goes to the
        /// unhandled-type branch.
        /// </summary>
        protected override void m_bw_ProgressChanged(Object sender, ProgressChangedEventArgs e)
        {
            WorkerData oData = e.UserState as WorkerData;
            if (oData != null)
            {
                switch (oData.ActionType)
                {
                    case HardwareActionType.Calibration:
                    case HardwareActionType.TimedReading:
                    case HardwareActionType.TableCalibration:
                        break;
                    case HardwareActionType.Move:
                        RaisePositionReport(oData.Position);
                        break;
                    case HardwareActionType.ScanReadingsCollected:
                        RaiseReadingCollected(oData.Readings);
                        break;
                    case HardwareActionType.VoltageStatus:
                        this.RaiseHighVoltageReport((decimal)(float)oData.Voltage);
                        break;
                    case HardwareActionType.TestingMisc:
                        RaiseMoveComplete(new OneDSPosition(-10, true));
                        break;
                    case HardwareActionType.Exceptions:
                        StopAll();//cancel this ASAP since the device wasn't ready
                        RaiseScanErrors(oData.Exceptions);
                        break;
                    default:
                        throw new NotImplementedException("ProgressChanged not supported for:  " + oData.ActionType);
                }
            }
            else
            {
                if (e.UserState.GetType() == typeof(Exception))
                {
                    RaiseScanErrors(new ExceptionCollection(e.UserState as Exception));
                }
                else if (e.UserState.GetType() == typeof(string))
                {
                    RaiseStatusMessage(e.UserState.ToString());
                }
                else
                {
                    RaiseScanErrors(new ExceptionCollection(new ApplicationException("Unhandled UserState object type in ProgressChanged - " + e.UserState.GetType().FullName)));
                }
            }
        }        
        /// <summary>
        /// Runs one WorkerData action on the worker thread with IsBusy set. e.Result starts as the
        /// input, so RunWorkerCompleted sees the original action unless a case below replaces it
        /// with collected readings. Every exception, including the one from a null or
        /// non-WorkerData argument, is caught and sent to ReportError instead of ending the worker
        /// with an error.
        /// </summary>
        protected override void m_bw_DoWork(Object sender, DoWorkEventArgs e)
        {
            WorkerData oData = null;
            try
            {
                IsBusy = true;
                oData = e.Argument as WorkerData;
                e.Result = oData;//old implementation was to always return the input work data, so we overload the properties we need to diff from input here
                switch (oData.ActionType)
                {
                    case HardwareActionType.Calibration:
                        // Calibrate's returned status is not examined; ReportCalibrationProgress
                        // decides the outcome from polled status.
                        Calibrate();
                        ReportCalibrationProgress(oData);
                        break;
                    case HardwareActionType.TimedReading:
                        if (IsSuccess(StartMeasuring(oData.PCEMeasurementMode, 0.0f)))
                        {
                            this.StartTimerTimedMeasurement();
                            ReportTimedReadingProgress(oData);
                            // The result is replaced so that RunWorkerCompleted raises
                            // TimedReadingCollectionComplete with ScanReadings.
                            e.Result = WorkerData.TimedReadingCollected(this.ScanReadings);
                        }
                        else
                        {
                            throw new DeviceFailException("Unable to start measuring for timed reading.");
                        }
                        break;
                    case HardwareActionType.Move:
                    case HardwareActionType.MoveAndWait:
                        if (IsSuccess(Move(oData.Position)))
                        {
                            // MoveAndWait passes false, so ReportMoveProgress returns when motion
                            // ends; Move passes true, so it stops the worker instead.
                            this.ReportMoveProgress(oData, (oData.ActionType == HardwareActionType.MoveAndWait) == false);
                        }
                        else
                        {
                            throw new DeviceFailException("Move command failed.");
                        }
                        break;
                    case HardwareActionType.Scan:
                        if (IsSuccess(StartMeasuringInternal(oData.PCEMeasurementMode)))
                        {
                            // Measurement is already running when the move is sent.
                            // ReportScanProgress then collects the readings, and the replaced
                            // result carries them to RunWorkerCompleted.
                            if (!IsSuccess(Move(oData.Position)))
                            {
                                throw new ApplicationException("Scan failed - Move did not succeed.");
                            }
                            ReportScanProgress(oData);
                            e.Result = WorkerData.ScanReadingsCompleted(this.ScanReadings);
                        }
                        else
                        {
                            throw new ApplicationException("Scan failed - StartMeasure did not succeed.");
                        }
                        break;
                    case HardwareActionType.CollectPointMeasurement:
                        e.Result = DoCollectPointMeasurement(oData);
                        break;
                    case HardwareActionType.Voltage:
                        StopMeasuringInternal();
                        // High voltage is first set to 0 and then to the requested value; only a
                        // failure of the second call throws.
                        if (IsSuccess(Electrometer.SetHighVoltage((byte)Electrometer.PCInterFaceBoardDeviceInfo.ID, 0)))
                        {
                            ReportVoltageProgress(WorkerData.SetVoltage(0));
                        }
                        if (IsSuccess(Electrometer.SetHighVoltage((byte)Electrometer.PCInterFaceBoardDeviceInfo.ID, (Int16)oData.Voltage)))
                        {
                            ReportVoltageProgress(oData);
                        }
                        else
                        {
                            throw new DeviceFailException("Unable to set high voltage.");
                        }
                        break;
                    case HardwareActionType.TestingMisc:
                        // Test action: reports an ApplicationException, then idles in 500 ms steps
                        // until the worker is cancelled.
                        string sMsg = "testing...";
                        ReportError(new ApplicationException(sMsg));
                        while (!m_bw.CancellationPending)
                        {
                            System.Threading.Thread.Sleep(500);
                        }
                        break;
                    default:
                        throw new NotImplementedException(oData.ActionType.ToString());
                }
            }
            catch (Exception ex)
            {
                
                ReportError(ex);
            }
        }

    }
}
