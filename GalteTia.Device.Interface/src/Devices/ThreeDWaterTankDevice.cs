/*
 * Drives a 3D water tank device and its leveling platform over a packet link. Synchronous helpers
 * either build a request with BuildPacket or send a fixed command frame, exchange it through
 * SendReceive under lock(this), and then read a CommandReturn from reply byte 3 or decode payload
 * fields from byte 4 onward through the shared m_bc byte converter. Long operations such as moves,
 * scans, calibrations, water-level searches, table moves and voltage changes are queued through
 * PrepareAndRun onto a single BackgroundWorker. m_bw_DoWork dispatches on the WorkerData action
 * type, the Report* loops poll GetStatus and feed ReportProgress, and the progress and completion
 * handlers turn those reports into events. Most status properties refresh DeviceInfo with
 * GetStatus before reading its flags, and scan updates are appended to ScanReadings with
 * continuing sequence numbers, optionally after bucket-charge spike correction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

using GalteTia.Device.Interface.Common;
using GalteTia.Device.Interface.Communications;
using GalteTia.Device.Interface.Properties;

using System.ComponentModel;
using System.Diagnostics;

namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// Specializes WaterTankDevice for the 3D tank, passing ConnectedDeviceType.ThreeDS and 252 to
    /// the base. Every SendReceive call in this class sits inside lock(this), so foreground calls
    /// and the background worker's polling take turns on the link and on the shared m_bc converter.
    /// </summary>
    public sealed class ThreeDWaterTankDevice : WaterTankDevice
    {
        #region Enumerations
        /// <summary>
        /// Direction for MoveTableLiftAxis. Up makes that method negate the duration before sending
        /// it; Down sends the duration as given.
        /// </summary>
        public enum TableLiftAxisDirection : int
        {
            Up = 0,
            Down = 1,
        }

        /// <summary>
        /// Low bits of the table-move mode byte. MoveTable ORs this value with a TableMovementAxis,
        /// so Relative (2) with Y (16) sends 18, and Absolute (0) with Z1 (32) sends 32.
        /// </summary>
        public enum TableMoveFormat : int
        {
            Absolute = 0,
            Relative = 2,
        }

        /// <summary>
        /// Axis bits for the same mode byte. Each member occupies its own bit above the format
        /// bits, so one axis combined with one format stays distinguishable. DoTableMovement treats
        /// NoneSelected (0) as "no single-axis move".
        /// </summary>
        public enum TableMovementAxis : int
        {
            NoneSelected = 0,
            X = 8,
            Y = 16,
            Z1 = 32,
            Z2 = 64,
        }

        /// <summary>
        /// Parameter codes for the leveling platform. SetTableParameter and GetTableParameter cast
        /// them to a byte and send them as the first payload byte; values on this path travel as
        /// 16-bit numbers.
        /// </summary>
        public enum TableParameter : int
        {
            TurnOnAcceleration = 0,
            PositiveFaultCurrentThresholdLift1 = 1,
            PositiveFaultCurrentThresholdLift2 = 2,
            NegativeFaultCurrentThresholdLift1 = 3,
            NegativeFaultCurrentThresholdLift2 = 4,
            StepFrequencyDividerX = 5,
            StepFrequencyDividerY = 6,
            StepFrequencyDividerZ1 = 7,
            StepFrequencyDividerZ2 = 8,
            PhaseCurrentMagnitudeX = 9,
            PhaseCurrentMagnitudeY = 10,
            PhaseCurrentMagnitudeZ1 = 11,
            PhaseCurrentMagnitudeZ2 = 12,
            ResolutionX = 13,
            ResolutionY = 14,
            ResolutionZ1 = 15,
            ResolutionZ2 = 16,
        }

        /// <summary>
        /// Parameter codes for the tank motors. SetParameter and GetParameter cast them to a byte
        /// and carry their values as 32-bit integers. SetSpeed writes the Speed*Drive entries, and
        /// the motor-drive resolution methods read and write the Resolution* entries scaled by 100.
        /// </summary>
        public enum ThreeDSParameter : int
        {
            PositionDiameterRO = 0,
            PositionAngleRO = 1,
            PositionDepthRO = 2,
            SpeedDiameterDrive = 3,
            SpeedAngleDrive = 4,
            SpeedDepthDrive = 5,
            AccelerationDiameter = 6,
            AccelerationAngle = 7,
            AccelerationDepth = 8,
            JerkDiameter = 9,
            JerkAngle = 10,
            JerkDepth = 11,
            ResolutionDiameter = 12,
            ResolutionAngle = 13,
            ResolutionDepth = 14,
            ErrorLimitDiameter = 15,
            ErrorLimitAngle = 16,
            ErrorLimitDepth = 17,
            MotorDriveCurrentDiameterRO = 18,
            MotorDriveCurrentAngle = 19,
            MotorDriveCurrentDepth = 20,
            PendantIncrementFineDiameter = 21,
            PendantIncrementFineAngle = 22,
            PendantIncrementFineDepth = 23,
            PendantIncrementCoarseDiameter = 24,
            PendantIncrementCoarseAngle = 25,
            PendantIncrementCoarseDepth = 26,
        }
        #endregion

        #region Delegates / Events

        #region OnFindWaterLevelCompleteDelegate
        // Delegate declaration
        public delegate void OnFindWaterLevelCompleteDelegate(WaterTankPositionCollection positions);

        // EVENT
        private OnFindWaterLevelCompleteDelegate findWaterLevelComplete;

        /// <summary>
        /// Occurs when the water level has been found for the collection of 3DWT positions
        /// </summary>
        public event OnFindWaterLevelCompleteDelegate FindWaterLevelComplete
        {
            // Subscribers are stored in findWaterLevelComplete. m_bw_RunWorkerCompleted invokes it
            // after a Leveling job, passing the job's positions, whose depths have been replaced
            // by the water levels found at every position reached before the job ended.
            add { findWaterLevelComplete += value; }
            remove { findWaterLevelComplete -= value; }
        }
        #endregion

        #region OnCalibrationTableCompleteDelegate
        // Delegate declaration
        public delegate void OnCalibrationTableCompleteDelegate(ThreeDSTablePosition position);

        // EVENT
        private OnCalibrationTableCompleteDelegate calibrationTableComplete;

        /// <summary>
        /// Occurs when the calibration process for the automatic leveling platform is complete
        /// </summary>
        public event OnCalibrationTableCompleteDelegate CalibrationTableComplete
        {
            // Raised only from m_bw_RunWorkerCompleted after TableCalibration work. It carries the
            // platform's reported position when IsTableConnected is true, and a new empty
            // ThreeDSTablePosition otherwise.
            add { calibrationTableComplete += value; }
            remove { calibrationTableComplete -= value; }
        }
        #endregion

        #region OnTablePositionReportDelegate
        // Delegate declaration
        public delegate void OnTablePositionReportDelegate(ThreeDSTablePosition position);

        // EVENT
        private OnTablePositionReportDelegate tablePositionReport;

        /// <summary>
        /// Occurs when there is a position update for an automatic leveling platform movement process
        /// </summary>
        public event OnTablePositionReportDelegate TablePositionReport
        {
            // Raised from m_bw_ProgressChanged for MoveTable progress. It carries the
            // TablePosition that ReportTableMoveProgress packed after each status poll.
            add { tablePositionReport += value; }
            remove { tablePositionReport -= value; }
        }
        #endregion

        #region OnMoveTableCompleteDelegate
        // Delegate declaration
        public delegate void OnMoveTableCompleteDelegate(ThreeDSTablePosition position);

        // EVENT
        private OnMoveTableCompleteDelegate moveTableComplete;

        /// <summary>
        /// Occurs when the movement process for the automatic leveling platform is complete
        /// </summary>
        public event OnMoveTableCompleteDelegate MoveTableComplete
        {
            // Raised from m_bw_RunWorkerCompleted when MoveTable work ends, with a fresh
            // GetTablePosition read taken after IsTableMoving has been cleared.
            add { moveTableComplete += value; }
            remove { moveTableComplete -= value; }
        }
        #endregion
        #endregion

        #region Testing
        public void Test()
        {
            PacketVerifyType packy = new PacketVerifyType();
            
            packy.Do_CRC16_CCITT(cmdCheckPCEComm, (ushort)(cmdCheckPCEComm.Length - 2));
            packy.Do_CRC16_CCITT(cmdStartMeasuringPCE1, (ushort)(cmdStartMeasuringPCE1.Length - 2));
            
            packy.Do_CRC16_CCITT(cmdStartMeasuringPCE2, (ushort)(cmdStartMeasuringPCE2.Length - 2));
        }

        /// <summary>
        /// Restarts the debug stopwatch from zero. Stop and Reset before Start keep earlier elapsed
        /// time from carrying into the next measurement.
        /// </summary>
        void BEGIN_TIMING()
        {
            m_stopWatchDebug.Stop();
            m_stopWatchDebug.Reset();
            m_stopWatchDebug.Start();
        }

        void END_TIMING(string methodName)
        {
            Int64 lTicks = m_stopWatchDebug.ElapsedTicks;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Complete request frames sent as they are. Calibrate, FindWaterLevel, Stop,
        /// StopMeasuringInternal, CalibrateTable and IsPCEDeviceReady hand these arrays directly to
        /// SendReceive, and SendAck and SendNoComply hand theirs to Send, with no BuildPacket
        /// wrapping. Any edit to a byte here therefore changes exactly what goes on the wire.
        /// </summary>
        static byte[] cmdAck = { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFC, 0x00, 0x00, 0x6D, 0x01 };
        static byte[] cmdNoComply = { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFC, 0x00, 0x01, 0x7D, 0x20 };
        static byte[] cmdGetSerialNumber = { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFC, 0x00, 0x02, 0x4D, 0x43 };
        
        static byte[] cmdStopMeasuring = { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFC, 0x00, 0x41, 0x35, 0xE4 };
        static byte[] cmdStartMeasuringPCE1 = { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFC, 0x00, 0x40, 0x25, 0xC5 };
        static byte[] cmdStartMeasuringPCE2 = { 0xA5, 0x5A, 0x00, 0x06, 0x01, 0xFC, 0x00, 0x40, 0x53, 0x71 };
        
        static byte[] cmdFindWaterLevel = { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFC, 0x00, 0x4A, 0x84, 0x8F };
        static byte[] cmdCalibrate = { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFC, 0x00, 0x4B, 0x94, 0xAE };  
             
        static byte[] cmdStop = { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFC, 0x00, 0x54, 0x77, 0x70 };              
        static byte[] cmdCheckPCEComm = { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFC, 0x00, 0x58, 0xB6, 0xFC };              
        
        static byte[] cmdCalibrateTable = { 0xA5, 0x5A, 0x00, 0x06, 0x00, 0xFC, 0x00, 0x5E, 0xD6, 0x3A };              
        #endregion

        #region Command Codes
        /// <summary>
        /// Single command bytes that BuildPacket places into a frame together with the payload
        /// length and the device ID. Unlike the fixed frames above, these commands carry variable
        /// payloads.
        /// </summary>
        static byte cmdGetStatus = 0x03;
        static byte cmdSetSerialNumber = 0x07;
        static byte cmdSetPCBVersion = 0x0B;
        
        static byte cmdSendUpdate = 0x42;
        static byte cmdSendPosition = 0x43;
        static byte cmdSendUpdateTPR = 0x44;
        static byte cmdSetUpdatePeriod = 0x45;
        static byte cmdSetParameter = 0x46;
        static byte cmdGetParameter = 0x47;
        
        static byte cmdMove = 0x4C;
        static byte cmdMoveProfile = 0x4F;
        static byte cmdUploadProfile = 0x50;
        static byte cmdMoveTable = 0x51;
        static byte cmdReadExternalMemory = 0x52;
        static byte cmdWriteExternalMemory = 0x53;
        static byte cmdGetMotionErrorTank = 0x55;
        static byte cmdStartMeasuring2 = 0x5A;
        static byte cmdUpdatePCESensors = 0x5B;
        static byte cmdSetTableParameter = 0x5C;
        static byte cmdGetTableParameter = 0x5D;
        static byte cmdRead3DSSensors = 0x5F;
        static byte cmdSendTablePosition = 0x60;
        static byte cmdReadFPGARegister = 0x61;
        static byte cmdWriteFPGARegister = 0x62;
        static byte cmdSetPendantAngleOffset = 0x63;
        static byte cmdSetPendantRingCenter = 0x64;
        static byte cmdGetPendantOffsets = 0x65;
        static byte cmdSetEIBThreshold = 0x66;
        static byte cmdGetEIBThreshold = 0x67;
        #endregion

        /// <summary>
        /// Update command chosen by StartMeasuring from the firmware's AppVer: cmdSendUpdateTPR
        /// from 1800 upward, cmdSendUpdate below. The field is static, so the choice made by one
        /// instance is seen by every instance. It stays 0 until StartMeasuring first runs.
        /// </summary>
        static byte cmdBestSendUpdate = 0x00;

        /// <summary>
        /// All device setup is done in the base constructor. This class adds only its device type
        /// and the 252 value, which GetStatus also uses as its address byte.
        /// </summary>
        public ThreeDWaterTankDevice(GalteTia.Device.Interface.Common.PortType porttype, int iPCTo3DSUpdateRate, int iPCEUpdateRate, int i3DSUpdateRate, bool bCompensateBucketCharge) :
            base(ConnectedDeviceType.ThreeDS, 252u, porttype, iPCTo3DSUpdateRate, iPCEUpdateRate, i3DSUpdateRate, bCompensateBucketCharge)
        {
        }

        /// <summary>
        /// Gets the product code for the 3D waterphantom.
        /// </summary>
        public override uint ProductCode
        {
            get
            {
                return 0x01230000u;
            }
        }

        #region Status
        /// <summary>
        /// Determine if the tank is currently moving
        /// </summary>
        /// <remarks></remarks>
        public override bool IsMoving
        {
            // GetStatus is called only to refresh DeviceInfo; its return value is ignored, so a
            // failed status request leaves the previous flags in place. The tank counts as moving
            // if its own moving flag is set or a table move is in progress here.
            get
            {
                CommandReturn hwr = this.GetStatus();
                return DeviceInfo.Moving() || IsTableMoving;
            }
        }

        /// <summary>
        /// Set by MoveTableLiftAxis and DoTableMovement. Cleared in MoveTableLiftAxis's finally
        /// block and in the MoveTable branch of m_bw_RunWorkerCompleted. It feeds IsMoving.
        /// </summary>
        bool m_bTableIsMoving = false;
        internal bool IsTableMoving
        {
            get { return m_bTableIsMoving; }
            set { m_bTableIsMoving = value; }
        }

        /// <summary>
        /// Like the other status properties here, each read sends a GetStatus request first, so
        /// reading several of them in a row costs one device round trip apiece.
        /// </summary>
        public bool IsPendantOn
        {
            get
            {
                CommandReturn hwr = this.GetStatus();
                return DeviceInfo.PendentOn();
            }
        }

        public bool IsTankCalibrated
        {
            get
            {
                CommandReturn hwr = this.GetStatus();
                return DeviceInfo.Calibrated();
            }
        }

        public bool IsTableCalibrated
        {
            get
            {
                CommandReturn hwr = this.GetStatus();
                return DeviceInfo.CalibratedTable();
            }
        }

        public bool IsTableConnected
        {
            get
            {
                CommandReturn hwr = this.GetStatus();
                return DeviceInfo.TableConnected();
            }
        }

        /// <summary>
        /// Determine if the PCE device is ready by sending a message and waiting for acknowledge 
        /// </summary>
        public override bool IsPCEDeviceReady
        {
            // Sends the fixed cmdCheckPCEComm frame. The PCE counts as ready when the reply is
            // longer than four bytes and its byte 3 passes IsSuccess. A disconnected device, an
            // empty reply or a short reply all give false. ScanEx checks this before starting a
            // scan.
            get
            {
                bool b = false;
                TRC.MODULE_INIT("ThreeDWaterTankDevice.IsPCEDeviceReady");
                
                lock (this)
                {
                    if (IsConnected)
                    {
                        byte[] bytesReceived = new byte[0];
                        UInt32 iBytesReceived = 0;

                        bytesReceived = SendReceive(
                            cmdCheckPCEComm,
                            ref iBytesReceived
                        );

                        if (bytesReceived.Length > 4)
                        {
                            b = IsSuccess((CommandReturn)bytesReceived[3]);
                        }
                        else
                        {
                            b = false;
                        }
                    }
                }

                END_TIMING("IsPCE3DSReady Done");
                return b;
            }
        }

        /// <summary>
        /// Determine if the water tank, or 3D waterphantom is calibrated
        /// </summary>
        public override bool IsCalibrated
        {
            // When no table is attached, the tank's calibrated flag alone decides the result. With
            // the table connected, both flags must be set: for example, a calibrated tank with a
            // connected but uncalibrated table gives false.
            get
            {
                bool b = false;

                // Get the status from the underlying hardware
                GetStatus();

                // Check if the water tank device is calibrated
                b = DeviceInfo.Calibrated();

                // Check if the table is currently connected.  If it is, then also check if the 
                // table has been calibrated successfully
                if (DeviceInfo.TableConnected())
                {
                    // Both the tank and the table have to be calibrated
                    b &= DeviceInfo.CalibratedTable();
                }

                // Return the calibration state
                return b;
            }
        }

        /// <summary>
        /// Unlike the neighbouring properties, this does not call GetStatus, so it reflects
        /// whatever DeviceInfo last recorded.
        /// </summary>
        public bool IsValidTPRCalibration
        {
            get { return !DeviceInfo.InvalidTPRCalibration(); }
        }

        /// <summary>
        /// Checks the validity of a given 3DWPTank position
        /// </summary>
        /// <param name="wtPosition">Position to verify</param>
        public override void ValidatePosition(WaterTankPosition wtPosition)
        {
            // Collects every boundary violation into one ThreeDSInvalidPositionException and
            // throws it only at the end, so a caller sees all failing axes at once. A null
            // position skips every check and passes. An object that is not a ThreeDSPosition fails
            // at the cast below.
            ThreeDSInvalidPositionException tdsipe = new ThreeDSInvalidPositionException();
            decimal maxDepth = ThreeDSPosition.Boundary.MaximumDepth;
            double maxAngle = (double)ThreeDSPosition.Boundary.MaximumAngle;
            // The allowed radius grows by twice the absolute detector X offset. With a boundary of
            // 30 and an offset of -1.5 cm, the limit becomes 33.
            decimal maxDiameter = ThreeDSPosition.Boundary.MaximumDiameter + (Math.Abs(ThreeDSPosition.Offset.DetectorOffsetX_cm) * 2);

            ThreeDSPosition tdsPos = (ThreeDSPosition) wtPosition;

            if (tdsPos != null)
            {
                // if the angle is outside the radius, then set the out of bounds to the angle amount
                if (tdsPos.Angle > maxAngle)
                {
                    tdsipe.AddException(MovementAxis.Angle, (Decimal)(tdsPos.Angle - maxAngle));
                }

                // if the diameter is outside the radius, then set the out of bounds to the radius amount
                if (tdsPos.RadiusAbsolute_cm > maxDiameter)
                {
                    tdsipe.AddException(MovementAxis.Diameter, tdsPos.RadiusAbsolute_cm - maxDiameter);
                }

                // A negative radius is recorded with the radius itself as the amount, so -2 is
                // reported as -2 on the Diameter axis.
                if (tdsPos.RadiusAbsolute_cm < 0)
                {
                    tdsipe.AddException(MovementAxis.Diameter, tdsPos.RadiusAbsolute_cm);
                }

                // if the z is outside the radius, then set the out of bounds to the radius amount
                if (tdsPos.Z_cm > maxDepth)
                {
                    tdsipe.AddException(MovementAxis.Depth, tdsPos.Z_cm - maxDepth);
                }
            }

            // if there is anything inthe collection, then throw the exception
            if (tdsipe.InvalidPositions.Count > 0)
            {
                throw tdsipe;
            }
        }
        #endregion

        #region Communications
        /// <summary>
        /// Requests status from address 252. On a reply of at least 10 bytes, it decodes bytes 4 to
        /// 7 into the two 16-bit status words of DeviceInfo and returns DataReturned. Every polling
        /// loop in this class calls this method and then reads DeviceInfo flags, so those flags are
        /// only as fresh as the last successful call. A short reply or a disconnected device
        /// returns NotSuccessful and leaves DeviceInfo unchanged.
        /// </summary>
        public override CommandReturn GetStatus()
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.GetStatus()");
            
            byte[] pkt, arrRet = new byte[0], bytes = new byte[1];
            CommandReturn hwr = CommandReturn.NotSuccessful;
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    BEGIN_TIMING();

                    pkt = BuildPacket(0, 0, 252, 0, cmdGetStatus, bytes);
                    arrRet = SendReceive(pkt, ref iBytesReceived);
                    
                    if (arrRet.Length >= 10)
                    {
                        m_bc.SetToDefault();
                        m_bc.byte1 = arrRet[4];
                        m_bc.byte2 = arrRet[5];
                        m_bc.byte3 = arrRet[6];
                        m_bc.byte4 = arrRet[7];
                        m_bc.ChangeEndianShort();

                        // After ChangeEndianShort, the second 16-bit half holds the predefined
                        // error bits and the first half holds the application-specific bits.
                        // Swapping these would scramble every flag DeviceInfo reports.
                        DeviceInfo.PredefinedErrorStatusBits = m_bc.ushort2;
                        DeviceInfo.ApplicationSpecificErrorStatusBits = m_bc.ushort1;
                        DeviceInfo.FirmwareFlagRetrieved = true;

                        END_TIMING("GetStatus");
                        hwr = CommandReturn.DataReturned;
                    }
                    else
                    {
                        hwr = CommandReturn.NotSuccessful;
                    }
                }
            }

            return hwr;
        }

        /// <summary>
        /// Typed wrapper that casts the enum to the byte parameter code. The CommandReturn from the
        /// private overload is not passed on to the caller.
        /// </summary>
        public void SetParameter(ThreeDSParameter parameter, Int32 iParameterValue)
        {
            SetParameter((byte)parameter, iParameterValue);
        }

        /// <summary>
        /// Returns the raw 32-bit value. The private overload throws DeviceFailException on a reply
        /// shorter than 10 bytes and returns -1 when not connected.
        /// </summary>
        public Int32 GetParameter(ThreeDSParameter parameter)
        {
            return GetParameter((byte)parameter);
        }

        /// <summary>
        /// Maps a MovementSpeed to a fixed drive value per axis and writes it with SetParameter.
        /// Any speed not listed, such as SuperSlow, takes the default branch. Axes other than
        /// Diameter, Depth and Angle throw NotImplementedException before anything is sent.
        /// </summary>
        public void SetSpeed(MovementAxis axis, MovementSpeed speed)
        {
            Int32 iParameterValue = 0;

            switch (axis)
            {
                case MovementAxis.Diameter:
                    switch (speed)
                    {
                        case MovementSpeed.Slow:
                            iParameterValue = 100076;
                            break;
                        case MovementSpeed.Medium:
                            iParameterValue = 200152;
                            break;
                        case MovementSpeed.Fast:
                            iParameterValue = 1600300;
                            break;
                        default:
                            iParameterValue = 25019;     // Super Slow
                            break;
                    }
                    SetParameter(ThreeDSParameter.SpeedDiameterDrive, iParameterValue);

                    break;
                case MovementAxis.Depth:

                    switch (speed)
                    {
                        case MovementSpeed.Slow:
                            iParameterValue = 53266;
                            break;
                        case MovementSpeed.Medium:
                            iParameterValue = 80000;
                            break;
                        case MovementSpeed.Fast:
                            iParameterValue = 160000;
                            break;
                        default:
                            iParameterValue = 26633;      // Super slow
                            break;
                    }

                    SetParameter(ThreeDSParameter.SpeedDepthDrive, iParameterValue);

                    break;
                case MovementAxis.Angle:

                    switch (speed)
                    {
                        case MovementSpeed.Medium:
                            iParameterValue = 237834;
                            break;
                        case MovementSpeed.Fast:
                            iParameterValue = 475668;
                            break;
                        default:
                            iParameterValue = 118917;      // Slow and super slow
                            break;
                    }

                    SetParameter(ThreeDSParameter.SpeedAngleDrive, iParameterValue);
                    break;
                default:
                    throw new NotImplementedException("Speed adjustments for this axis is not supported:  " + axis.ToString());
            }
        }

        /// <summary>
        /// Reads the Resolution parameter for the axis and divides it by 100 in decimal, so a
        /// stored 1234 comes back as 12.34 with the fraction kept. Axes other than Angle, Diameter
        /// and Depth throw NotSupportedException.
        /// </summary>
        public decimal GetMotorDriveResolution(MovementAxis axis)
        {
            ThreeDSParameter param = ThreeDSParameter.ResolutionDiameter;
            switch (axis)
            {
                case MovementAxis.Angle:
                    param = ThreeDSParameter.ResolutionAngle;
                    break;
                case MovementAxis.Diameter:
                    param = ThreeDSParameter.ResolutionDiameter;
                    break;
                case MovementAxis.Depth:
                    param = ThreeDSParameter.ResolutionDepth;
                    break;
                default:
                    throw new NotSupportedException(
                        string.Concat("Movement axis:  ", axis.ToString())
                        );
            }

            return Convert.ToDecimal((decimal)GetParameter(param) / 100);
        }

        /// <summary>
        /// Inverse of GetMotorDriveResolution: the value is multiplied by 100 and truncated to an
        /// integer, so 12.345 is sent as 1234. Only values strictly between 0 and 1,000,000 are
        /// sent. Anything else, including 0, returns without a device call or an error; an
        /// unsupported axis throws only when the value is in range.
        /// </summary>
        public void SetMotorDriveResolution(MovementAxis axis, float fValue)
        {
            ThreeDSParameter param = ThreeDSParameter.ResolutionDiameter;
            if ((fValue > 0.0f) && (fValue < 1000000.0f))
            {
                switch (axis)
                {
                    case MovementAxis.Angle:
                        param = ThreeDSParameter.ResolutionAngle;
                        break;
                    case MovementAxis.Diameter:
                        param = ThreeDSParameter.ResolutionDiameter;
                        break;
                    case MovementAxis.Depth:
                        param = ThreeDSParameter.ResolutionDepth;
                        break;
                    default:
                        throw new NotSupportedException(
                            string.Concat("Movement axis:  ", axis.ToString())
                            );
                }

                SetParameter(param, (int)(fValue * 100.0f));
            }
        }

        /// <summary>
        /// Returns the ring center position in cm
        /// </summary>
        /// <returns>Current set ring center</returns>
        /// <remarks>
        /// The pendant does not take into consideration the Leveling Platform offsets from the true center of the tank.  Any calculations that are done
        /// based on the input from the platform, or on the sensor position as reported on the pendants menu needs to take that into consideration 
        /// </remarks>
        public decimal RingCenter
        {
            // Converts the stored ring center by dividing it by 10. RingCenterOffset's setter
            // reads this getter when it pushes a value to the pendant.
            get
            {
                return ThreeDSPosition.Offset.RingCenter / 10;
            }
        }

        /// <summary>
        /// Returns the ring center position in mm
        /// </summary>
        /// <returns>Current set ring center</returns>
        /// <remarks>
        /// The pendant does not take into consideration the Leveling Platform offsets from the true center of the tank.  Any calculations that are done
        /// based on the input from the platform, or on the sensor position as reported on the pendants menu needs to take that into consideration 
        /// </remarks>
        public decimal RingCenterOffset
        {
            get
            {
                return ThreeDSPosition.Offset.RingCenterOffset / 10;
            }
            // Stores the offset multiplied by 10, then sends RingCenter (not the offset) to the
            // pendant through SetPendantRingCenter, whose CommandReturn is discarded.
            set 
            { 
                ThreeDSPosition.Offset.RingCenterOffset = value * 10;
                SetPendantRingCenter(this.RingCenter);
            }
        }

        /// <summary>
        /// Stores the depth multiplied by 1000 as an integer, so 1.5 becomes 1500; Convert.ToInt32
        /// rounds halves to even. FindWaterLevel(WorkerData) zeroes this offset before searching.
        /// </summary>
        public void SetWaterLevelOffset(decimal decDepth)
        {
            ThreeDSPosition.Offset.ZOffsetTimes100 = Convert.ToInt32(decDepth * 10 * 100);
        }

        public void SetChamberOffset(decimal decChamberOffset)
        {
            ThreeDSPosition.Offset.ChamberOffsetDepth_cm = (double)decChamberOffset;
        }

        double GetChamberOffset()
        {
            return ThreeDSPosition.Offset.ChamberOffsetDepth_cm;
        }

        /// <summary>
        /// Stores the angle multiplied by 100 (12.5 becomes 1250) and also sends it to the pendant;
        /// the pendant's CommandReturn is not checked.
        /// </summary>
        public void SetAngleOffset(decimal decAngle)
        {
            ThreeDSPosition.Offset.AngleOffsetTimes100 = Convert.ToInt32(decAngle * 100);
            SetPendantRingAngleOffset(decAngle);
        }

        /// <summary>
        /// Both values are stored multiplied by 10, so 0.05 becomes 0.5. They are only stored here;
        /// no device call is made.
        /// </summary>
        public void SetHysteresis(decimal decHPlus, decimal decHMinus)
        {
            ThreeDSPosition.Offset.HysteresisPlus = decHPlus * 10;
            ThreeDSPosition.Offset.HysteresisMinus = decHMinus * 10;
        }

        /// <summary>
        /// Queues a Leveling job for three positions on the background worker. The worker fills
        /// each position in the job's collection with the water depth found there, and
        /// FindWaterLevelComplete receives them. Throws ApplicationException if another job is
        /// still running.
        /// </summary>
        public void FindWaterLevel(ThreeDSPosition pos1, ThreeDSPosition pos2, ThreeDSPosition pos3)
        {
            PrepareAndRun(WorkerData.Level(pos1, pos2, pos3));
        }

        /// <summary>
        /// Keeps the current radius and depth from GetCurrentPosition and replaces only the angle.
        /// It then queues the move with the same speed on all three axes, without waiting.
        /// </summary>
        public void RotateEx(decimal decAngle, MovementSpeed speed)
        {
            ThreeDSPosition tdsCurrent = (ThreeDSPosition)GetCurrentPosition();
            ThreeDSPosition tdsNew = new ThreeDSPosition(tdsCurrent.Radius_cm, decAngle, tdsCurrent.Z_cm);
            this.MoveEx(tdsNew, speed, speed, speed);
        }

        /// <summary>
        /// Non-blocking move. It records the diameter speed in the static WaterTankPosition.Speed,
        /// writes all three axis speeds to the device, and then queues a Move job; completion of
        /// that job raises the move-complete event through m_bw_RunWorkerCompleted.
        /// </summary>
        public void MoveEx(ThreeDSPosition positionToMove, MovementSpeed speedDiameter, MovementSpeed speedAngle, MovementSpeed speedDepth)
        {
            WaterTankPosition.Speed = speedDiameter;
            this.SetSpeed(MovementAxis.Diameter, speedDiameter);
            this.SetSpeed(MovementAxis.Angle, speedAngle);
            this.SetSpeed(MovementAxis.Depth, speedDepth);

            PrepareAndRun(WorkerData.Move(positionToMove));
        }

        /// <summary>
        /// Move the tank to a new given position with the speed.  This version does no consider detector offsets.
        /// </summary>
        /// <param name="positionToMove">Position to move the tank to</param>
        /// <param name="speed">Speed to process the move at</param>
        /// <remarks></remarks>
        public override void MoveEx(WaterTankPosition positionToMove, MovementSpeed speed)
        {
            MoveEx((ThreeDSPosition)positionToMove, speed, speed, speed);
        }

        /// <summary>
        /// Move the water tank, or 3D waterphantom to the given position, and block until the movement completes, or an 
        /// error occurs.
        /// </summary>
        /// <param name="positionToMove">Position to move the tank to</param>
        /// <param name="speed">Speed at which the tank should travel</param>
        /// <remarks></remarks>
        public override void Move(WaterTankPosition positionToMove, MovementSpeed speed)
        {
            Move((ThreeDSPosition)positionToMove, speed, speed, speed, false);
        }

        /// <summary>
        /// Move the tank to a new position and block until the movement completes
        /// </summary>
        /// <param name="positionToMove"></param>
        /// <param name="speedDiameter"></param>
        /// <param name="speedAngle"></param>
        /// <param name="speedDepth"></param>
        public void Move(ThreeDSPosition positionToMove, MovementSpeed speedDiameter, MovementSpeed speedAngle, MovementSpeed speedDepth, bool bAccountForDetectorOffset)
        {
            // Blocking move on the calling thread. Speeds are set first, then the move is started,
            // then the method polls GetStatus every 100 ms while pumping Application.DoEvents so a
            // UI thread keeps responding. It returns on MotionComplete or once the device stops
            // reporting motion. A timeout throws ThreeDSMotionTimeoutException with the device's
            // error details; a refused move or a failed status request throws DeviceFailException.
            bool bMoveComplete = false;
            CommandReturn hwr = CommandReturn.NotSuccessful;
            ThreeDSPosition positionWithOffsets = null;

            // set the speed in each axis and distance
            SetSpeed(MovementAxis.Angle, speedAngle);
            SetSpeed(MovementAxis.Depth, speedDepth);
            SetSpeed(MovementAxis.Diameter, speedDiameter);

            // When a detector offset is in effect and the caller asked for it, the target is
            // rebuilt from its X, Y and Z through the InverseAngle constructor. Otherwise the
            // given position is used unchanged.
            if (bAccountForDetectorOffset && ThreeDSPosition.Offset.IsDetectorOffset)
            {
                positionWithOffsets = new ThreeDSPosition(ThreeDSPosition.InverseMovementType.InverseAngle, positionToMove.X_cm, positionToMove.Y_cm, 
            positionToMove.Z_cm, true);
            }
            else
            {
                positionWithOffsets = positionToMove;
            }
        
            if (!IsSuccess(Move(positionWithOffsets)))
            {
                throw new DeviceFailException("Move command failed.");
            }
            while (!bMoveComplete)
            {
                hwr = GetStatus();
                if (hwr == CommandReturn.DataReturned)
                {
                    if (DeviceInfo.MotionTimeout())
                    {
                        throw new ThreeDSMotionTimeoutException(GetMotionErrorDetails());
                    }
                    else if (DeviceInfo.MotionComplete())
                    {
                        bMoveComplete = true;
                    }
                    else if (!DeviceInfo.Moving())
                    {
                        bMoveComplete = true;
                    }
                    else
                    {
                        // Each pass without completion reports the current position, so
                        // subscribers get updates about ten times a second, plus the time taken by
                        // the device calls.
                        RaisePositionReport(GetCurrentPosition());

                        Application.DoEvents();
                        Thread.Sleep(100);
                    }
                }
                else
                {
                    throw new DeviceFailException("Invalid return for GetStatus()");
                }
            }
        }

        public override void ScanEx(PCEMeasurementMode measurementmode, WaterTankPosition positionToScan, MovementSpeed speed)
        {
            ScanEx(measurementmode, (ThreeDSPosition)positionToScan, speed, speed, speed);
        }

        /// <summary>
        /// Non-blocking scan. It checks the PCE link first, sets speeds in diameter, angle, depth
        /// order, and then queues a Scan job. m_bw_DoWork picks the offset-detector path when a
        /// detector offset is set at the time the job runs.
        /// </summary>
        public void ScanEx(PCEMeasurementMode measurementmode, ThreeDSPosition positionToScan, MovementSpeed speedDiameter, MovementSpeed speedAngle, MovementSpeed speedDepth)
        {
            if (!IsPCEDeviceReady)
            {
                throw new DeviceFailException("Unable to communicate with PCE");
            }

            // set the speed in each axis and distance
            SetSpeed(MovementAxis.Diameter, speedDiameter);
            SetSpeed(MovementAxis.Angle, speedAngle);
            SetSpeed(MovementAxis.Depth, speedDepth);

            PrepareAndRun(WorkerData.Scan(positionToScan, measurementmode));
        }

        /// <summary>
        /// Move profile is used to move the 3DWP tank to a complex trajectory.  Automation must be used in order to utilize this (for now)
        /// </summary>
        /// <param name="positions"></param>
        public void MoveProfile(WaterTankPositionCollection positions)
        {
            // Uploads the trajectory in chunks of up to ten positions, tagging each chunk with the
            // index of its first position (0, 10, 20, ...). A chunk gets a time of 0 only when it
            // starts at the last position, that is, when the final chunk holds a single position;
            // every other chunk uses 0.1 s. With 21 positions the chunk at index 20 gets 0; with
            // 25 positions none does. All uploads are attempted even after one fails, and any
            // non-Ack reply then throws before the profile is started.
            bool bRetVal = true;

            for (Int32 iIndex = 0; iIndex < positions.Count; iIndex += 10)
            {
                if (iIndex == (positions.Count - 1))
                {
                    bRetVal &= (CommandReturn.Ack == UploadProfileSegments(iIndex, positions.Skip(iIndex).Take(10).ToList(), 0M));
                }
                else
                {
                    bRetVal &= (CommandReturn.Ack == UploadProfileSegments(iIndex, positions.Skip(iIndex).Take(10).ToList(), .1M));
                }
            }

            if (!bRetVal)
            {
                throw new ApplicationException("Upload of profile information did not succeed.");
            }

            // Starts the uploaded profile only after every chunk was acknowledged. The method
            // returns once the device accepts the start and does not wait for the motion to
            // finish.
            if (MoveProfile() != CommandReturn.Ack)
            {
                throw new ApplicationException("Move profile did not execute properly.");
            }
        }

        /// <summary>
        /// Gets the motor speed of the axis specified
        /// </summary>
        /// <param name="axis">Axis to retrieve the speed for</param>
        /// <returns>The speed at which the axis is moving</returns>
        public MovementSpeed GetSpeed(MovementAxis axis)
        {
            // Reads the raw speed parameter and casts it to the axis's speed enum. The value must
            // equal that enum's Slow, Medium or Fast member exactly; otherwise
            // NotImplementedException is thrown. DoScanOffsetDetector uses this method to save the
            // angle speed before changing it.
            int iParameterValue = 0;
            MovementSpeed mvSpeed = MovementSpeed.Slow;

            switch (axis)
            {
                case WaterTankDevice.MovementAxis.Depth:
                    iParameterValue = this.GetParameter(ThreeDSParameter.SpeedDepthDrive);
                    switch ((ZMotorSpeed)iParameterValue)
                    {
                        case ZMotorSpeed.Slow:
                            mvSpeed = MovementSpeed.Slow;
                            break;
                        case ZMotorSpeed.Medium:
                            mvSpeed = MovementSpeed.Medium;
                            break;
                        case ZMotorSpeed.Fast:
                            mvSpeed = MovementSpeed.Fast;
                            break;
                        default:
                            throw new NotImplementedException("Speed returned from motors is not supported for this axis:  " + axis.ToString());
                    }

                    break;
                case WaterTankDevice.MovementAxis.Diameter:
                    iParameterValue = this.GetParameter(ThreeDSParameter.SpeedDiameterDrive);
                    switch ((RadiusMotorSpeed)iParameterValue)
                    {
                        case RadiusMotorSpeed.Slow:
                            mvSpeed = MovementSpeed.Slow;
                            break;
                        case RadiusMotorSpeed.Medium:
                            mvSpeed = MovementSpeed.Medium;
                            break;
                        case RadiusMotorSpeed.Fast:
                            mvSpeed = MovementSpeed.Fast;
                            break;
                        default:
                            throw new NotImplementedException("Speed returned from motors is not supported for this axis:  " + axis.ToString());
                    }

                    break;
                case WaterTankDevice.MovementAxis.Angle:
                    iParameterValue = this.GetParameter(ThreeDSParameter.SpeedAngleDrive);
                    switch ((AngleMotorSpeed)iParameterValue)
                    {
                        case AngleMotorSpeed.Slow:
                            mvSpeed = MovementSpeed.Slow;
                            break;
                        case AngleMotorSpeed.Medium:
                            mvSpeed = MovementSpeed.Medium;
                            break;
                        case AngleMotorSpeed.Fast:
                            mvSpeed = MovementSpeed.Fast;
                            break;
                        default:
                            throw new NotImplementedException("Speed returned from motors is not supported for this axis:  " + axis.ToString());
                    }

                    break;
                default:
                    throw new NotImplementedException("Speed is not supported for this axis:  " + axis.ToString());
            }

            return mvSpeed;
        }

        /// <summary>
        /// Public entry to the sensor read. It throws DeviceFailException on a reply shorter than
        /// 10 bytes and returns an empty ThreeDSSensor when not connected.
        /// </summary>
        public ThreeDSSensor Read3DSSensors()
        {
            return this.ReadThreeDSSensors();
        }

        public void SetDetectorOffset(decimal decX_cm, decimal decY_cm, decimal decZ_cm)
        {
            ThreeDSPosition.Offset.SetDetectorOffset(decX_cm, decY_cm, decZ_cm);
        }

        /// <summary>
        /// Converts any non-Ack result, including a missing reply or a disconnected device, into
        /// DeviceFailException.
        /// </summary>
        public void SetSerialNumber(Int32 iSerialNumber)
        {
            if (CommandReturn.Ack != this.SetSerialNumberInternal(iSerialNumber))
            {
                throw new DeviceFailException("Unable to set serial number.");
            }
        }

        /// <summary>
        /// Same pattern as SetSerialNumber. The string needs at least two characters, because
        /// SetPCBVersionInternal reads the first two.
        /// </summary>
        public void SetPCBVersion(string strPCBVersion)
        {
            if (CommandReturn.Ack != this.SetPCBVersionInternal(strPCBVersion))
            {
                throw new DeviceFailException("Unable to set PCB version.");
            }
        }

        public void SetHysteresisScalingFactors(decimal decSuperSlow, decimal decSlow, decimal decMedium, decimal decFast)
        {
            ThreeDSPosition.Offset.SetHysteresisScalingFactors(decSuperSlow, decSlow, decMedium, decFast);
        }

        /// <summary>
        /// Queues table calibration. DoTableCalibration throws if no platform is connected, and
        /// completion raises CalibrationTableComplete.
        /// </summary>
        public void CalibrateTableEx()
        {
            PrepareAndRun(WorkerData.CalibrateTable());
        }

        public ThreeDSTablePosition GetTablePosition()
        {
            return this.SendTablePosition();
        }

        public void SetTableParameter(TableParameter tableparam, Int32 iParameterValue)
        {
            SetTableParameter((byte)tableparam, iParameterValue);
        }

        public Int32 GetTableParameter(TableParameter tableparam)
        {
            return GetTableParameter((byte)tableparam);
        }

        /// <summary>
        /// Queues a move to a full table position. ComplexTableMove then moves X, Y, Z1 and Z2 one
        /// after another, skipping any axis whose reading already equals its target.
        /// </summary>
        public void MoveTableEx(ThreeDSTablePosition positionToMoveTo, ThreeDWaterTankDevice.TableMoveFormat movementtype)
        {
            PrepareAndRun(WorkerData.MoveTable(positionToMoveTo, movementtype));
        }

        /// <summary>
        /// Queues a single-axis job. DoTableMovement sends such jobs as Relative moves, converting
        /// the distance from cm to mm by multiplying by 10.
        /// </summary>
        public void MoveTableEx(ThreeDWaterTankDevice.TableMovementAxis axis, decimal decRelativeDistance_cm)
        {
            PrepareAndRun(WorkerData.MoveTable(axis, decRelativeDistance_cm));
        }

        /// <summary>
        /// Drives the lift axis for a duration rather than a distance, blocking the caller and
        /// polling status every 100 ms. IsTableMoving stays true for the whole call and is cleared
        /// in finally, even when an exception escapes.
        /// </summary>
        public void MoveTableLiftAxis(TableLiftAxisDirection direction, decimal decMoveDuration_ms)
        {
            this.IsTableMoving = true;

            try
            {
                if (direction == TableLiftAxisDirection.Up)
                {
                    decMoveDuration_ms *= -1;
                }

                // The duration goes through MoveTable's distance parameter, so it is scaled by 100
                // like a distance: 250 ms is sent as 25000, or -25000 for Up. The axis value 128
                // is outside the TableMovementAxis members; combined with Absolute (0), it gives a
                // mode byte of 128.
                MoveTable(TableMoveFormat.Absolute, (ThreeDWaterTankDevice.TableMovementAxis)128, decMoveDuration_ms);

                bool bMoveComplete = false;
                CommandReturn hwr = CommandReturn.NotSuccessful;

                // Ends on MotionComplete, and throws on a timeout, on the pendant being switched
                // on, or on a failed status request. Since IsTableMoving is true for the whole
                // loop, IsMoving reads true as well, which leaves MotionComplete as the normal
                // exit.
                while (!bMoveComplete)
                {
                    hwr = GetStatus();
                    if (hwr == CommandReturn.DataReturned)
                    {
                        if (DeviceInfo.MotionTimeout())
                        {
                            throw new ThreeDSMotionTimeoutException(GetMotionErrorDetails());
                        }
                        else if (DeviceInfo.MotionComplete())
                        {
                            bMoveComplete = true;
                        }
                        else if (DeviceInfo.PendentOn())
                        {
                            throw new ThreeDSDeviceNotReadyException("Pendant is on");
                        }
                        else if (!this.IsMoving)
                        {
                            bMoveComplete = true;
                        }
                        else
                        {
                            Application.DoEvents();
                            Thread.Sleep(100);
                        }
                    }
                    else
                    {
                        throw new DeviceFailException("Invalid return for GetStatus()");
                    }
                }
            }
            finally
            {
                // Clears the flag whether the move completed or threw, so IsMoving stops counting
                // the table.
                this.IsTableMoving = false;
            }
        }
        #endregion

        #region Low Level Functions
        /// <summary>
        /// Sends the fixed acknowledge frame through Send with the given ID. Returns false when not
        /// connected, otherwise whatever Send returns.
        /// </summary>
        private bool SendAck(byte ID)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.SendAck()");

            bool b = false;

            lock (this)
            {
                if (IsConnected)
                {
                    BEGIN_TIMING();
                    b = Send(ID, cmdAck);
                    END_TIMING("SendAck");
                }
            }

            return b;
        }
        /// <summary>
        /// Counterpart of SendAck that sends the fixed no-comply frame.
        /// </summary>
        private bool SendNoComply(byte ID)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.SendAck()");

            bool b = false;

            lock (this)
            {
                if (IsConnected)
                {
                    BEGIN_TIMING();
                    b = Send(ID, cmdNoComply);
                    END_TIMING("No Comply");
                }
            }

            return b;
        }
        #endregion

        #region High Level Functions

        /// <summary>
        /// Requests the device information record and decodes it only when at least 38 bytes
        /// arrived, judged by iBytesReceived rather than by the array length. The layout read here
        /// is five 32-bit fields at offsets 4, 8, 12, 16 and 20, the status words at 24 to 27, two
        /// revision characters at 28 and 29, and a 16-bit FPGA version at 30 and 31. A short reply
        /// leaves Info untouched and returns NotSuccessful.
        /// </summary>
        protected override CommandReturn GetDeviceInfo(ref DeviceInfoType Info)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.GetDeviceInfo()");
            
            byte[] pkt, arrRet, bytes = new byte[1];
            CommandReturn hwr = CommandReturn.NotSuccessful;
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    BEGIN_TIMING();

                    pkt = BuildPacket(0, 0, (byte)DeviceInfo.ID, 0, cmdGetDeviceInfo, bytes);
                    arrRet = SendReceive(pkt, ref iBytesReceived);
                    
                    if (iBytesReceived >= 38)
                    {
                        m_bc.SetToDefault();
                        m_bc.byte1 = arrRet[4];
                        m_bc.byte2 = arrRet[5];
                        m_bc.byte3 = arrRet[6];
                        m_bc.byte4 = arrRet[7];
                        m_bc.ChangeEndian();
                        Info.Endianness = m_bc.uint1;

                        m_bc.SetToDefault();
                        m_bc.byte1 = arrRet[8];
                        m_bc.byte2 = arrRet[9];
                        m_bc.byte3 = arrRet[10];
                        m_bc.byte4 = arrRet[11];
                        m_bc.ChangeEndian();
                        Info.ProductCode = m_bc.uint1;

                        m_bc.SetToDefault();
                        m_bc.byte1 = arrRet[12];
                        m_bc.byte2 = arrRet[13];
                        m_bc.byte3 = arrRet[14];
                        m_bc.byte4 = arrRet[15];
                        m_bc.ChangeEndian();
                        Info.BootVer = m_bc.uint1;

                        m_bc.SetToDefault();
                        m_bc.byte1 = arrRet[16];
                        m_bc.byte2 = arrRet[17];
                        m_bc.byte3 = arrRet[18];
                        m_bc.byte4 = arrRet[19];
                        m_bc.ChangeEndian();
                        Info.AppVer = m_bc.uint1;

                        m_bc.SetToDefault();
                        m_bc.byte1 = arrRet[20];
                        m_bc.byte2 = arrRet[21];
                        m_bc.byte3 = arrRet[22];
                        m_bc.byte4 = arrRet[23];
                        m_bc.ChangeEndian();
                        Info.SerialNumber = m_bc.uint1;

                        m_bc.SetToDefault();
                        m_bc.byte1 = arrRet[24];
                        m_bc.byte2 = arrRet[25];
                        m_bc.byte3 = arrRet[26];
                        m_bc.byte4 = arrRet[27];
                        m_bc.ChangeEndianShort();
                        Info.PredefinedErrorStatusBits = m_bc.ushort2;
                        Info.ApplicationSpecificErrorStatusBits = m_bc.ushort1;
                        Info.FirmwareFlagRetrieved = true;

                        // The two revision characters are taken in reverse order, byte 29 first,
                        // so 'B' at 28 and 'A' at 29 yield the string "AB".
                        Info.HardwareRevision = ((char)arrRet[29]).ToString();
                        Info.HardwareRevision += ((char)arrRet[28]).ToString();

                        m_bc.SetToDefault();
                        m_bc.byte1 = arrRet[30];
                        m_bc.byte2 = arrRet[31];
                        m_bc.ChangeEndianShort();
                        Info.FPGAVersion = m_bc.short1;

                        hwr = CommandReturn.DataReturned;
                        END_TIMING("GetDeviceInfo");
                    }
                }
            }

            return hwr;
        }

        /// <summary>
        /// Sends the fixed calibrate frame and returns byte 3 of the reply. It only starts
        /// calibration; ReportCalibrationProgress then watches status until motion completes.
        /// </summary>
        private CommandReturn Calibrate()
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.Calibrate()");

            byte[] arrRet = new byte[0];
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    BEGIN_TIMING();

                    arrRet = SendReceive(
                        cmdCalibrate,
                        ref iBytesReceived
                    );
                    END_TIMING("Calibrate");
                }
            }

            if (arrRet.Length > 4)
            {
                return (CommandReturn)arrRet[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }

        /// <summary>
        /// Records the electrometer mode and starts an open-ended measurement with a duration of 0.
        /// </summary>
        protected override CommandReturn StartMeasuringInternal(PCEMeasurementMode mode)
        {
            CommandReturn hwr = CommandReturn.NoComply;

            m_electrometerMode = mode;
            hwr = StartMeasuring(this.m_electrometerMode, 0.0);
            
            return hwr;
        }

        /// <summary>
        /// Resets the scan state before talking to the device: a fresh ScanReadings collection,
        /// cleared bucket variables and a reset data simulator. The update command is then chosen
        /// from the firmware version. The start packet is sent only if UpdatePCESensors succeeds;
        /// otherwise nothing is started and the method returns NotSuccessful, with the local state
        /// already reset.
        /// </summary>
        private CommandReturn StartMeasuring(PCEMeasurementMode mode, double dblDuration)
        {
            byte[] pkt, arrRet = new byte[0], bytes = new byte[5];
            UInt32 iBytesReceived = 0;
            Int64 iDecimal = 0;

            m_electrometerMode = mode;
            this.ScanReadings = new ReadingCollection();

            ResetCumulativeBucketVariables();

            // Test the firmware version to see if we can utilize the TPR cummulative value or not.  
            if (1800u <= this.DeviceInfo.AppVer)
            {
                // ThreeDSUpdate.IncludeTPRDataInUpdate is set to match the chosen command. Both
                // values are static, so the choice applies to later updates from any instance.
                cmdBestSendUpdate = cmdSendUpdateTPR;
                ThreeDSUpdate.IncludeTPRDataInUpdate = true;
            }
            else
            {
                cmdBestSendUpdate = cmdSendUpdate;
                ThreeDSUpdate.IncludeTPRDataInUpdate = false;
            }

            m_dataSimulation.Reset();

            lock (this)
            {
                if (IsConnected)
                {
                    if (IsSuccess(UpdatePCESensors()))
                    {
                        BEGIN_TIMING();

                        bytes[0] = (byte)mode;

                        // The duration is expressed in steps of 0.0001 and floored. Both callers
                        // in this class pass 0, which sends 0. Only the first four bytes of the
                        // 64-bit value after ChangeEndian go into the payload.
                        iDecimal = (Int64)Math.Floor(dblDuration / 0.0001);

                        m_bc.SetToDefault();
                        m_bc.long1 = iDecimal;
                        m_bc.ChangeEndian();

                        bytes[1] = m_bc.byte1;
                        bytes[2] = m_bc.byte2;
                        bytes[3] = m_bc.byte3;
                        bytes[4] = m_bc.byte4;

                        // The payload is the mode byte followed by the four duration bytes, five
                        // bytes in all.
                        pkt = BuildPacket(5, 0, (byte)DeviceInfo.ID, 0, cmdStartMeasuring2, bytes);
                        

                        arrRet = SendReceive(pkt, ref iBytesReceived);
                        END_TIMING("StartMeasuring(duration)");
                    }
                }
            }

            if (arrRet.Length > 4)
            {
                return (CommandReturn)arrRet[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }

        /// <summary>
        /// Sends the same start packet as StartMeasuring with a zero duration, but without
        /// resetting ScanReadings, the bucket variables, the simulator or the update command.
        /// DoScanOffsetDetector calls it between the two parts of an offset-detector scan, so
        /// readings from the first part stay in ScanReadings.
        /// </summary>
        private CommandReturn ClearMeasuringData(PCEMeasurementMode mode)
        {
            byte[] pkt, arrRet = new byte[0], bytes = new byte[5];
            UInt32 iBytesReceived = 0;
            Int64 iDecimal = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    if (IsSuccess(UpdatePCESensors()))
                    {
                        BEGIN_TIMING();

                        bytes[0] = (byte)mode;

                        iDecimal = (Int64)Math.Floor(0D);

                        m_bc.SetToDefault();
                        m_bc.long1 = iDecimal;
                        m_bc.ChangeEndian();

                        bytes[1] = m_bc.byte1;
                        bytes[2] = m_bc.byte2;
                        bytes[3] = m_bc.byte3;
                        bytes[4] = m_bc.byte4;

                        pkt = BuildPacket(5, 0, (byte)DeviceInfo.ID, 0, cmdStartMeasuring2, bytes);
                        arrRet = SendReceive(pkt, ref iBytesReceived);
                        END_TIMING("StartMeasuring(duration)");
                    }
                }
            }

            if (arrRet.Length > 4)
            {
                return (CommandReturn)arrRet[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }

        /// <summary>
        /// Sends a request with no payload. StartMeasuring and ClearMeasuringData require it to
        /// succeed before they send their start packet.
        /// </summary>
        private CommandReturn UpdatePCESensors()
        {
            byte[] pkt, arrRet = new byte[0], bytes = new byte[0];
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {

                    pkt = BuildPacket(0, 0, (byte)DeviceInfo.ID, 0, cmdUpdatePCESensors, bytes);
                    arrRet = SendReceive(pkt, ref iBytesReceived);
                }
            }

            if (arrRet.Length > 4)
            {
                return (CommandReturn)arrRet[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }

        /// <summary>
        /// Sends the fixed find-water-level frame. The search is then followed by
        /// ReportLevelingProgress, which polls until DeviceInfo reports water found. The one-byte
        /// initial array makes a disconnected call return NotSuccessful.
        /// </summary>
        private CommandReturn FindWaterLevel()
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.FindWaterLevel()");
            byte[] arrRet = new byte[1];
            arrRet[0] = 0x00;
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    BEGIN_TIMING();

                    arrRet = SendReceive(
                        cmdFindWaterLevel, 
                        ref iBytesReceived
                    );

                    END_TIMING("FindWaterLevel");
                }

                if (arrRet.Length > 4)
                {
                    return (CommandReturn)arrRet[3];
                }
                else
                {
                    return CommandReturn.NotSuccessful;
                }
            }
        }

        protected override ReadingCollection SendUpdateWithoutBucketChargeFix()
        {
            return SendUpdateWithoutBucketChargeFix(null);
        }

        /// <summary>
        /// Reads one batch of updates without bucket-charge correction, so the corrected totals are
        /// simply the raw totals. When readingoffset is given, it is passed to each update's Copy;
        /// DoScanOffsetDetector uses this for the second part of its scan. Returns null when not
        /// connected, an empty collection for replies of six bytes or fewer, and throws for replies
        /// of 7 to 99 bytes.
        /// </summary>
        private ReadingCollection SendUpdateWithoutBucketChargeFix(ThreeDSUpdate readingoffset)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.SendUpdate(DataFormat)");

            lock (this)
            {
                ReadingCollection readings = new ReadingCollection();
                ThreeDSUpdate hwr = null;

                if (IsConnected)
                {
                    byte[] pkt, arrRet = new byte[0], bytes = new byte[1], readdata = null;
                    UInt32 iBytesReceived = 0;
                    Int32 iSequence = 0;
                    UInt32 upCount = 0;
                    bytes[0] = 0;

                    pkt = BuildPacket(1, 0, (byte)DeviceInfo.ID, 0, cmdBestSendUpdate, bytes);
                    arrRet = SendReceive(pkt, ref iBytesReceived);

                    if(arrRet.Length >= 100)
                    {
                        // Sequence numbers continue from the last stored reading plus one, or
                        // start at 1 for an empty scan.
                        iSequence = ((ScanReadings.Count != 0) ? ScanReadings[ScanReadings.Count - 1].Sequence : 0) + 1;
                        // Six bytes of the reply are not update data, so a reply of 6 + 3 ×
                        // UpdateSize bytes yields three updates. Leftover bytes short of a full
                        // update are ignored.
                        upCount = (((uint)arrRet.Length - 6) / ThreeDSUpdate.UpdateSize);

                        for(int j = 0; j < upCount; j++)
                        {
                            hwr = new ThreeDSUpdate(this.m_electrometerMode);
                            // Each update is copied to offset 4 of a buffer four bytes longer than
                            // an update, leaving the first four bytes zero. Copy therefore sees
                            // the update at the same offset it has inside the reply.
                            readdata = new byte[ThreeDSUpdate.UpdateSize + 4];

                            int tt = 0;
                            int kk = (j * ThreeDSUpdate.UpdateSize) + 4;
                            while(tt < ThreeDSUpdate.UpdateSize)
                            {
                                readdata[tt + 4] = arrRet[kk];
                                tt++;
                                kk++;
                            }

                            hwr.Sequence = iSequence++;
                            hwr.Copy(readdata, true, readingoffset);
                            // Hysteresis is applied with m_eLastMovementDirection. Move updates
                            // that direction each time it starts a move, and
                            // m_bw_RunWorkerCompleted sets it to Negative after calibration.
                            hwr.Position.ApplyHysteresis(m_eLastMovementDirection);

                            hwr.Update.Channel0TotalMeasurementCorrected = hwr.Update.Channel0TotalMeasurement;
                            hwr.Update.Channel1TotalMeasurementCorrected = hwr.Update.Channel1TotalMeasurement;

                            readings.Add(hwr);
                        }

                        // DeltaPrevious is computed within the batch first. The batch's first
                        // reading is then tied to the last reading already stored, using the
                        // difference of their PCE timer values in seconds.
                        readings.UpdateDeltaPrevious();
                        if (0 < this.ScanReadings.Count && 0 < readings.Count)
                        {
                            readings.First().DeltaPrevious = Convert.ToDecimal(readings.First().Update.PCETimerSeconds - ScanReadings.Last().Update.PCETimerSeconds);
                        }

                        ScanReadings.AddRange(readings);

                        END_TIMING("SendUpdate");
                    }
                    else if(arrRet.Length > 6 && arrRet.Length < 100)
                    {
                        throw new DeviceFailException("An incomplete update recieved from SendUpdate()");
                    }

                    return readings;
                }
            }

            END_TIMING("SendUpdate Null");
            return null;
        }

        protected override ReadingCollection SendUpdate()
        {
            return SendUpdate(false, null);
        }

        /// <summary>
        /// Reads a batch of updates and applies bucket-charge spike correction before adding them
        /// to ScanReadings. Readings are staged in m_readingsTemp, and each one is corrected and
        /// published only once, tracked by IsCopied. The newest reading is held back until a later
        /// reading exists or the move is complete, because its correction needs the following
        /// reading. Returns only the readings published by this call; returns null when not
        /// connected and throws for replies of 7 to 99 bytes.
        /// </summary>
        private ReadingCollection SendUpdate(bool bOffsetDetectorScan, ThreeDSUpdate readingoffset)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.SendUpdate(DataFormat)");

            lock (this)
            {
                var readings = new ReadingCollection();

                ThreeDSUpdate hwr = null;

                if (IsConnected)
                {
                    byte[] pkt, arrRet = new byte[0], bytes = new byte[1], readdata = null;
                    UInt32 iBytesReceived = 0;
                    Int32 iSequence = 0;
                    UInt32 upCount = 0;
                    bool bSimulatedUpdate = false;
                    bytes[0] = 0;

                    // With the DataSimulation setting on, no request goes to the device. One
                    // simulated reading is staged instead and treated below as a valid update.
                    if (Settings.Default.DataSimulation)
                    {
                        m_readingsTemp.Add(m_dataSimulation.Next);
                        bSimulatedUpdate = true;
                    }
                    else
                    {
                        pkt = BuildPacket(1, 0, (byte)DeviceInfo.ID, 0, cmdBestSendUpdate, bytes);
                        arrRet = SendReceive(pkt, ref iBytesReceived);
                    }

                    if (arrRet.Length >= 100 || bSimulatedUpdate)
                    {
                        // The sequence continues from the newest staged reading if there is one,
                        // otherwise from the last stored reading. With both empty, the first
                        // reading gets 1.
                        if (m_readingsTemp.Count != 0)
                        {
                            iSequence = m_readingsTemp[m_readingsTemp.Count - 1].Sequence;
                        }
                        else if (ScanReadings.Count != 0)
                        {
                            iSequence = ScanReadings[ScanReadings.Count - 1].Sequence;
                        }

                        // Continue the sequence from the last known reading
                        iSequence++;

                        if (!bSimulatedUpdate)
                        {
                            upCount = (((uint)arrRet.Length - 6) / ThreeDSUpdate.UpdateSize);

                            for (int j = 0; j < upCount; j++)
                            {
                                hwr = new ThreeDSUpdate(this.m_electrometerMode);
                                readdata = new byte[ThreeDSUpdate.UpdateSize + 4];

                                int tt = 0;
                                int kk = (j * ThreeDSUpdate.UpdateSize) + 4;
                                while (tt < ThreeDSUpdate.UpdateSize)
                                {
                                    readdata[tt + 4] = arrRet[kk];
                                    tt++;
                                    kk++;
                                }

                                hwr.Sequence = iSequence++;
                                hwr.Copy(readdata, true, readingoffset);
                                hwr.Position.ApplyHysteresis(m_eLastMovementDirection);

                                m_readingsTemp.Add(hwr);
                            }
                        }

                        m_readingsTemp.UpdateDeltaPrevious();

                        for (int i = 0; i < m_readingsTemp.Count; i++)
                        {
                            WaterTankUpdate latest = m_readingsTemp[i];

                            // Each reading starts from the positive switch voltage. It is replaced
                            // by the sign-adjusted value only when a bucket count changed.
                            double dblSwitchVoltage = this.SwitchVoltage; // Switch to positive voltage first

                            if (!latest.IsCopied)
                            {
                                // The first staged reading is compared with the stored reading
                                // that ScanReadings.GetPrevious returns for its sequence; later
                                // readings are compared with their staged predecessor. Without a
                                // predecessor, no spike correction or corrected-total update is
                                // applied to the reading.
                                WaterTankUpdate prev = i == 0 ? this.ScanReadings.GetPrevious(latest.Sequence) : m_readingsTemp[i - 1];

                                double dblSpikeDecay = 0;

                                if (prev != null)
                                {
                                    // Spike correction also needs the next reading, so the newest
                                    // staged reading is skipped here. It gets its correction on a
                                    // later call, once another reading has arrived.
                                    if (i + 1 < m_readingsTemp.Count)
                                    {
                                        if (latest.Update.Channel0NumberOfBuckets - prev.Update.Channel0NumberOfBuckets != 0)
                                        {
                                            WaterTankUpdate next = m_readingsTemp[i + 1];

                                            int ch0BucketDelta = latest.Update.Channel0NumberOfBuckets - prev.Update.Channel0NumberOfBuckets;
                                            if (ch0BucketDelta == 0)
                                                ch0BucketDelta = -1;

                                            // A rising channel 0 bucket count gives a switch
                                            // voltage of -SwitchVoltage, and a falling one gives
                                            // +SwitchVoltage. The decay is computed from the
                                            // previous, current and next readings and scales the
                                            // spike removed from this reading.
                                            dblSwitchVoltage = -this.SwitchVoltage * Math.Sign(ch0BucketDelta);
                                            dblSpikeDecay = this.CalculateSpikeDecay(ChannelType.Zero, latest, prev, next, dblSwitchVoltage);

                                            latest.ChannelZeroBucketChargeChanged = true;
                                            latest.CH0SwitchVoltage = dblSwitchVoltage;
                                        }

                                        // On the reading where the bucket changed, the correction
                                        // is switch voltage × decay. On the reading right after,
                                        // the remaining (1 − decay) share of the previous switch
                                        // voltage is removed. Otherwise the correction is zero.
                                        // With a switch voltage of -100 and a decay of 0.8, the
                                        // two readings get -80 and then -20.
                                        if (latest.ChannelZeroBucketChargeChanged)
                                        {
                                            latest.CH0SpikeDecay = dblSpikeDecay;
                                            latest.CH0SpikeCorrection = dblSwitchVoltage * dblSpikeDecay;
                                        }
                                        else
                                        {
                                            if (prev.ChannelZeroBucketChargeChanged)
                                            {
                                                latest.CH0SpikeCorrection = (1 - prev.CH0SpikeDecay) * prev.CH0SwitchVoltage;
                                            }
                                            else
                                            {
                                                latest.CH0SpikeCorrection = 0;
                                            }
                                        }
                                    }

                                    // Channel 1 is handled by the same rules, using its own bucket
                                    // count, flags and spike fields.
                                    if (i + 1 < m_readingsTemp.Count)
                                    {
                                        if (latest.Update.Channel1NumberOfBuckets - prev.Update.Channel1NumberOfBuckets != 0)
                                        {
                                            WaterTankUpdate next = m_readingsTemp[i + 1];

                                            int ch1BucketDelta = latest.Update.Channel1NumberOfBuckets - prev.Update.Channel1NumberOfBuckets;
                                            if (ch1BucketDelta == 0)
                                                ch1BucketDelta = -1;

                                            dblSwitchVoltage = -this.SwitchVoltage * Math.Sign(ch1BucketDelta);
                                            dblSpikeDecay = this.CalculateSpikeDecay(ChannelType.One, latest, prev, next, dblSwitchVoltage);

                                            latest.ChannelOneBucketChargeChanged = true;
                                            latest.CH1SwitchVoltage = dblSwitchVoltage;
                                        }

                                        if (latest.ChannelOneBucketChargeChanged)
                                        {
                                            latest.CH1SpikeDecay = dblSpikeDecay;
                                            latest.CH1SpikeCorrection = dblSwitchVoltage * dblSpikeDecay;
                                        }
                                        else
                                        {
                                            if (prev.ChannelOneBucketChargeChanged)
                                            {
                                                latest.CH1SpikeCorrection = (1 - prev.CH1SpikeDecay) * prev.CH1SwitchVoltage;
                                            }
                                            else
                                            {
                                                latest.CH1SpikeCorrection = 0;
                                            }
                                        }
                                    }
                                }

                                if (latest != null && prev != null)
                                {
                                    // The corrected running total is the previous corrected total,
                                    // plus this reading's raw increase, minus its spike
                                    // correction, rounded half away from zero. For example, a
                                    // previous corrected total of 1000, raw totals of 1000 then
                                    // 1250, and a correction of 30.4 give 1219.6, stored as 1220.
                                    latest.Update.Channel0TotalMeasurementCorrected = (Int64)Math.Round(prev.Update.Channel0TotalMeasurementCorrected + (latest.Update.Channel0TotalMeasurement - prev.Update.Channel0TotalMeasurement) - latest.CH0SpikeCorrection, 0, MidpointRounding.AwayFromZero);
                                    latest.Update.Channel1TotalMeasurementCorrected = (Int64)Math.Round(prev.Update.Channel1TotalMeasurementCorrected + (latest.Update.Channel1TotalMeasurement - prev.Update.Channel1TotalMeasurement) - latest.CH1SpikeCorrection, 0, MidpointRounding.AwayFromZero);
                                }

                                // A reading is published to ScanReadings and to the returned batch
                                // unless it is the newest staged reading and the move is not yet
                                // complete. Marking it as copied stops later calls from correcting
                                // or publishing it twice.
                                if (i != (m_readingsTemp.Count - 1) || m_readingsTemp.MoveComplete)
                                {
                                    // Only the first staged reading gets its DeltaPrevious tied to
                                    // the last stored reading, by PCE timer seconds.
                                    if (ScanReadings.Count > 0 && i == 0)
                                    {
                                        m_readingsTemp[0].DeltaPrevious = Convert.ToDecimal(m_readingsTemp[0].Update.PCETimerSeconds - ScanReadings[ScanReadings.Count - 1].Update.PCETimerSeconds);
                                    }

                                    ScanReadings.Add(latest);
                                    readings.Add(latest);

                                    // Mark that we did in fact copy this here
                                    latest.IsCopied = true;
                                }
                            }// !IsCopied
                        }// for

                        END_TIMING("SendUpdate");
                    }
                    else if (arrRet.Length > 6 && arrRet.Length < 100)
                    {
                        throw new DeviceFailException("An incomplete update received from SendUpdate()");
                    }//if

                    return readings;
                }
            }

            END_TIMING("SendUpdate Null");
            return null;
        }

        /// <summary>
        /// Reads the tank position. On a reply of at least 10 bytes, the position is decoded and
        /// hysteresis-adjusted using the last movement direction. A shorter reply throws
        /// DeviceFailException, and a disconnected device returns a default-constructed position.
        /// </summary>
        protected override WaterTankPosition SendPosition()
        {
            ThreeDSPosition sp = new ThreeDSPosition();

            TRC.MODULE_INIT("ThreeDWaterTankDevice.SendPosition()");

            lock (this)
            {
                if (IsConnected)
                {
                    byte[] arrRet = new byte[0], bytes = new byte[1], pkt;
                    UInt32 iBytesReceived = 0;
                    bytes[0] = 0;

                    pkt = BuildPacket(1, 0, (byte)DeviceInfo.ID, 0, cmdSendPosition, bytes);
                    arrRet = SendReceive(pkt, ref iBytesReceived);

                    if (arrRet.Length >= 10)
                    {
                        sp.Copy(arrRet, true);
                        END_TIMING("SendPosition");

                        sp.ApplyHysteresis(this.m_eLastMovementDirection);
                    }
                    else
                    {
                        throw new DeviceFailException("Failed to get position.");
                    }
                }
            }

            END_TIMING("SendPosition Empty");
            return sp;
        }


        /// <summary>
        /// Starts a tank move and returns the device's reply code without waiting. A target whose
        /// DegreesTimes100 is null takes the current angle, so a move can change radius and depth
        /// while holding the angle. ApplyHysteresis on the target records the new movement
        /// direction in m_eLastMovementDirection, which later position reads use.
        /// </summary>
        private CommandReturn Move(ThreeDSPosition positionToMoveTo)
        {
            CommandReturn hwr = CommandReturn.NotSuccessful;
            byte[] bytes = new byte[13];
            byte[] returnBytes = new byte[0];
            byte[] bytesPackage;
            uint numBytesReceived = 0;
            Int32 iCurrentDegreesForHysteresisCheck = 0;
            ThreeDSPosition currentPosition = null;

            lock (this)
            {
                if (IsConnected)
                {
                    currentPosition = (ThreeDSPosition)GetCurrentPosition();

                    if (positionToMoveTo.DegreesTimes100 == null)
                    {
                        iCurrentDegreesForHysteresisCheck = (int)currentPosition.DegreesTimes100;
                    }
                    else
                    {
                        iCurrentDegreesForHysteresisCheck = (int)positionToMoveTo.DegreesTimes100;
                    }

                    m_eLastMovementDirection = positionToMoveTo.ApplyHysteresis(this.m_eLastMovementDirection, currentPosition);

                    // Payload layout, 13 bytes: a zero byte, then the radius and angle as two
                    // 32-bit values (bytes 1 to 8), then the depth (bytes 9 to 12). Each value is
                    // taken already scaled from the Times100 properties.
                    bytes[0] = 0x00;

                    m_bc.SetToDefault();
                    m_bc.int1 = (Int32)positionToMoveTo.RadiusTimes100;
                    m_bc.int2 = iCurrentDegreesForHysteresisCheck;
                    m_bc.ChangeEndian();
                    bytes[1] = m_bc.byte1;
                    bytes[2] = m_bc.byte2;
                    bytes[3] = m_bc.byte3;
                    bytes[4] = m_bc.byte4;
                    bytes[5] = m_bc.byte5;
                    bytes[6] = m_bc.byte6;
                    bytes[7] = m_bc.byte7;
                    bytes[8] = m_bc.byte8;

                    m_bc.SetToDefault();
                    m_bc.int1 = (Int32)positionToMoveTo.ZTimes100;
                    m_bc.ChangeEndian();
                    bytes[9] = m_bc.byte1;
                    bytes[10] = m_bc.byte2;
                    bytes[11] = m_bc.byte3;
                    bytes[12] = m_bc.byte4;

                    bytesPackage = BuildPacket(13, 0, (byte)DeviceInfo.ID, 0, cmdMove, bytes);
                    returnBytes = SendReceive(bytesPackage, ref numBytesReceived);

                    END_TIMING("Move");

                    if (returnBytes.Length > 4)
                    {
                        hwr = (CommandReturn)returnBytes[3];
                    }
                    else
                    {
                        hwr = CommandReturn.NotSuccessful;
                    }
                }
            }
            return hwr;
        }

        /// <summary>
        /// Starts the profile uploaded by UploadProfileSegments; the packet is declared with a zero
        /// payload length.
        /// </summary>
        private CommandReturn MoveProfile()
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.MoveProfile()");
            byte[] pkt, arrRet = new byte[0], bytes = new byte[1];
            UInt32 iBytesReceived = 0;
            bytes[0] = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    pkt = BuildPacket(0, 0, (byte)DeviceInfo.ID, 0, cmdMoveProfile, bytes);
                    arrRet = SendReceive(pkt, ref iBytesReceived);
                }
            }

            if (arrRet.Length > 4)
            {
                return (CommandReturn)arrRet[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }

        /// <summary>
        /// Sends one chunk of at most ten positions. The payload starts with a 4-byte header
        /// holding the start index and the position count as 16-bit values, followed by 16 bytes
        /// per position: radius and angle from the Times100 properties, depth, and the time. Three
        /// positions make a 52-byte payload (4 + 3 × 16). A position with no angle sends 0 for it.
        /// </summary>
        private CommandReturn UploadProfileSegments(int iSegment, List<WaterTankPosition> positions, decimal decTimeSeconds)
        {
            // Change the size to be able to set positions all the time...
            byte[] pkt, arrRet = new byte[0], bytes = new byte[4 + (16 * (positions.Count > 10 ? 10 : positions.Count))];
            UInt32 iBytesReceived = 0;
            ThreeDSPosition pos = null;
            int i;

            lock (this)
            {
                if (IsConnected)
                {
                    m_bc.SetToDefault();
                    m_bc.short1 = (short)iSegment;
                    m_bc.short2 = (short)positions.Count;
                    m_bc.ChangeEndianShort();
                    bytes[0] = m_bc.byte1;
                    bytes[1] = m_bc.byte2;
                    bytes[2] = m_bc.byte3;
                    bytes[3] = m_bc.byte4;

                    // Positions beyond the tenth are ignored even if passed, matching the buffer
                    // size computed above.
                    for (i = 0; i < positions.Count && i < 10; i++)
                    {
                        pos = (ThreeDSPosition)positions[i];

                        m_bc.SetToDefault();
                        m_bc.int1 = (Int32)pos.RadiusTimes100;
                        m_bc.int2 = pos.DegreesTimes100.GetValueOrDefault(0);
                        m_bc.ChangeEndian();
                        bytes[4 + (i * 16)] = m_bc.byte1;
                        bytes[5 + (i * 16)] = m_bc.byte2;
                        bytes[6 + (i * 16)] = m_bc.byte3;
                        bytes[7 + (i * 16)] = m_bc.byte4;
                        bytes[8 + (i * 16)] = m_bc.byte5;
                        bytes[9 + (i * 16)] = m_bc.byte6;
                        bytes[10 + (i * 16)] = m_bc.byte7;
                        bytes[11 + (i * 16)] = m_bc.byte8;

                        m_bc.SetToDefault();
                        m_bc.int1 = (Int32)pos.ZTimes100;
                        // The time goes out multiplied by one million, so 0.1 s becomes 100000,
                        // and every position in the chunk carries the same time.
                        m_bc.int2 = Convert.ToInt32(decTimeSeconds * 1000000);
                        m_bc.ChangeEndian();
                        bytes[12 + (i * 16)] = m_bc.byte1;
                        bytes[13 + (i * 16)] = m_bc.byte2;
                        bytes[14 + (i * 16)] = m_bc.byte3;
                        bytes[15 + (i * 16)] = m_bc.byte4;
                        bytes[16 + (i * 16)] = m_bc.byte5;
                        bytes[17 + (i * 16)] = m_bc.byte6;
                        bytes[18 + (i * 16)] = m_bc.byte7;
                        bytes[19 + (i * 16)] = m_bc.byte8;
                    }

                    pkt = BuildPacket((UInt16)bytes.Length, 0, (byte)DeviceInfo.ID, 0, cmdUploadProfile, bytes);
                    BEGIN_TIMING();

                    arrRet = SendReceive(pkt, ref iBytesReceived);
                    END_TIMING("UploadProfileSegments");
                }
            }

            if (arrRet.Length > 4)
            {
                return (CommandReturn)arrRet[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }

        /// <summary>
        /// Sends the fixed stop frame and returns the reply code. It does not touch the background
        /// worker.
        /// </summary>
        protected override CommandReturn Stop()
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.Stop()");
            byte[] arrRet = new byte[0];
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    BEGIN_TIMING();

                    arrRet = SendReceive(
                        cmdStop,
                        ref iBytesReceived
                    );
                    END_TIMING("Stop");
                }
            }

            if (arrRet.Length > 4)
            {
                return (CommandReturn)arrRet[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }

        /// <summary>
        /// Sends the fixed stop-measuring frame. DoVoltage calls this before changing the high
        /// voltage.
        /// </summary>
        protected override CommandReturn StopMeasuringInternal()
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.StopMeasuring()");
            byte[] arrRet = new byte[0];
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    BEGIN_TIMING();

                    arrRet = SendReceive(
                        cmdStopMeasuring,
                        ref iBytesReceived
                    );
                    END_TIMING("StopMeasuring");
                }
            }

            if (arrRet.Length > 4)
            {
                return (CommandReturn)arrRet[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }

        /// <summary>
        /// Sends the update period as one 16-bit value; the two bytes after ChangeEndianShort form
        /// the whole payload.
        /// </summary>
        protected override CommandReturn SetUpdatePeriod(Int16 shrtPCUpdatePeriod)
        {
            byte[] pkt, arrRet = new byte[0], bytes = new byte[2];
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    m_bc.SetToDefault();
                    m_bc.short1 = shrtPCUpdatePeriod;
                    m_bc.ChangeEndianShort();
                    bytes[0] = m_bc.byte1;
                    bytes[1] = m_bc.byte2;

                    pkt = BuildPacket(2, 0, (byte)DeviceInfo.ID, 0, cmdSetUpdatePeriod, bytes);

                    arrRet = SendReceive(pkt, ref iBytesReceived);
                }
            }

            if (arrRet.Length > 4)
            {
                return (CommandReturn)arrRet[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }

        /// <summary>
        /// The payload is the parameter code followed by the value's four bytes after ChangeEndian.
        /// Returns the device's reply code, or NotSuccessful when disconnected or when the reply
        /// has four bytes or fewer.
        /// </summary>
        private CommandReturn SetParameter(byte ParameterCode, Int32 ParameterValue)
        {
            byte[] pkt, arrRet = new byte[0], bytes = new byte[13];
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    bytes[0] = ParameterCode;

                    m_bc.SetToDefault();
                    m_bc.int1 = ParameterValue;
                    m_bc.ChangeEndian();
                    bytes[1] = m_bc.byte1;
                    bytes[2] = m_bc.byte2;
                    bytes[3] = m_bc.byte3;
                    bytes[4] = m_bc.byte4;

                    pkt = BuildPacket(5, 0, (byte)DeviceInfo.ID, 0, cmdSetParameter, bytes);

                    arrRet = SendReceive(pkt, ref iBytesReceived);
                }
            }

            if (arrRet.Length > 4)
            {
                return (CommandReturn)arrRet[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }

        /// <summary>
        /// Reads a 32-bit parameter from reply bytes 4 to 7. A reply shorter than 10 bytes throws
        /// DeviceFailException. A disconnected device returns -1, which callers cannot tell apart
        /// from a stored value of -1.
        /// </summary>
        private Int32 GetParameter(byte ParameterCode)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.GetParameter()");
            byte[] pkt, arrRet = new byte[0], bytes = new byte[13];
            UInt32 iBytesReceived = 0;

            m_bc.int1 = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    bytes[0] = ParameterCode;

                    pkt = BuildPacket(1, 0, (byte)DeviceInfo.ID, 0, cmdGetParameter, bytes);
                    arrRet = SendReceive(pkt, ref iBytesReceived);

                    if (arrRet.Length >= 10)
                    {
                        m_bc.SetToDefault();
                        m_bc.byte1 = arrRet[4];
                        m_bc.byte2 = arrRet[5];
                        m_bc.byte3 = arrRet[6];
                        m_bc.byte4 = arrRet[7];
                        m_bc.ChangeEndian();
                    }
                    else
                    {
                        throw new DeviceFailException("Failed calling GetParameter");
                    }

                    END_TIMING("GetParameter");
                    return m_bc.int1;
                }
            }

            return -1;
        }

        /// <summary>
        /// Same shape as SendPosition: a reply of at least 10 bytes is decoded by
        /// ThreeDSSensor.Copy, and a shorter reply throws.
        /// </summary>
        private ThreeDSSensor ReadThreeDSSensors()
        {
            ThreeDSSensor readings = new ThreeDSSensor();

            TRC.MODULE_INIT("ThreeDWaterTankDevice.Read3DSSensors()");

            lock (this)
            {
                if (IsConnected)
                {
                    byte[] arrRet = new byte[0], bytes = new byte[1], pkt;
                    UInt32 iBytesReceived = 0;

                    pkt = BuildPacket(0, 0, (byte)DeviceInfo.ID, 0, cmdRead3DSSensors, bytes);
                    arrRet = SendReceive(pkt, ref iBytesReceived);

                    if (arrRet.Length >= 10)
                    {
                        readings.Copy(arrRet, true);
                        END_TIMING("Read3DSSensors");
                    }
                    else
                    {
                        throw new DeviceFailException("Failed to read 3DS sensors.");
                    }
                }
            }

            END_TIMING("Read3DSSensors Empty");
            return readings;
        }

        public CommandReturn SetPendantRingAngleOffset(decimal dOffset)
        {
            byte[] pkt, arrRet = new byte[0], bytes = new byte[4];
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    BEGIN_TIMING();

                    m_bc.SetToDefault();
                    // The angle offset goes out multiplied by 100 and truncated toward zero, so
                    // 1.237 becomes 123 and -1.237 becomes -123.
                    m_bc.int1 = (int)(dOffset*100);
                    m_bc.ChangeEndian();

                    bytes[0] = m_bc.byte1;
                    bytes[1] = m_bc.byte2;
                    bytes[2] = m_bc.byte3;
                    bytes[3] = m_bc.byte4;

                    pkt = BuildPacket(4, 0, (byte)DeviceInfo.ID, 0, cmdSetPendantAngleOffset, bytes);

                    arrRet = SendReceive(pkt, ref iBytesReceived);
                    END_TIMING("SetPendantRingAngleOffset(offset)");
                }
            }

            if (arrRet.Length > 4)
            {
                return (CommandReturn)arrRet[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }

        public CommandReturn SetPendantRingCenter(decimal dRingCenterCm)
        {
            byte[] pkt, arrRet = new byte[0], bytes = new byte[4];
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    BEGIN_TIMING();

                    m_bc.SetToDefault();
                    // The ring center is multiplied by 1000 and truncated, so 2.5 becomes 2500.
                    // GetPendantOffsets divides by 10 and then by 100 to undo this.
                    m_bc.int1 = (int)(dRingCenterCm * 10 * 100);
                    m_bc.ChangeEndian();

                    bytes[0] = m_bc.byte1;
                    bytes[1] = m_bc.byte2;
                    bytes[2] = m_bc.byte3;
                    bytes[3] = m_bc.byte4;

                    pkt = BuildPacket(4, 0, (byte)DeviceInfo.ID, 0, cmdSetPendantRingCenter, bytes);

                    arrRet = SendReceive(pkt, ref iBytesReceived);
                    END_TIMING("SetPendantRingCenter(ringcenter)");
                }
            }

            if (arrRet.Length > 4)
            {
                return (CommandReturn)arrRet[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }

        /// <summary>
        /// Reads the pendant's angle offset from reply bytes 4 to 7 and the ring center from bytes
        /// 8 to 11. Each value is loaded into m_bc in reverse byte order by hand, rather than
        /// through ChangeEndian. Both results are 0 when disconnected, and a reply shorter than 10
        /// bytes throws.
        /// </summary>
        public void GetPendantOffsets(out decimal dAngleOffset, out decimal dRingCenter)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.GetPendantOffsets()");

            dAngleOffset = 0;
            dRingCenter = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    byte[] arrRet = new byte[0], bytes = new byte[1], pkt;
                    UInt32 iBytesReceived = 0;

                    pkt = BuildPacket(0, 0, (byte)DeviceInfo.ID, 0, cmdGetPendantOffsets, bytes);
                    arrRet = SendReceive(pkt, ref iBytesReceived);

                    if (arrRet.Length >= 10)
                    {
                        m_bc.SetToDefault();
                        m_bc.byte1 = arrRet[7];
                        m_bc.byte2 = arrRet[6];
                        m_bc.byte3 = arrRet[5];
                        m_bc.byte4 = arrRet[4];

                        // The angle offset is the integer divided by 100, so 1250 becomes 12.5.
                        // The ring center is divided by 1000, so 2500 becomes 2.5, mirroring the
                        // scaling in SetPendantRingAngleOffset and SetPendantRingCenter.
                        dAngleOffset = (decimal)m_bc.int1 / 100;

                        m_bc.byte1 = arrRet[11];
                        m_bc.byte2 = arrRet[10];
                        m_bc.byte3 = arrRet[9];
                        m_bc.byte4 = arrRet[8];
                        dRingCenter = (decimal)m_bc.int1 / 10 / 100;
                        END_TIMING("GetPendantOffsets");
                    }
                    else
                    {
                        throw new DeviceFailException("Failed to get pendant offsets.");
                    }
                }
            }

            END_TIMING("GetPendantOffsets");
        }

        /// <summary>
        /// Writes the serial number with its four bytes placed in reverse order of m_bc's byte1 to
        /// byte4, done by hand rather than with ChangeEndian. Returns NotSuccessful when
        /// disconnected or when the reply has four bytes or fewer.
        /// </summary>
        private CommandReturn SetSerialNumberInternal(Int32 iSerialNumber)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.SetSerialNumber()");
            CommandReturn ret = CommandReturn.NotSuccessful;
            byte[] arrRet;
            byte[] bytes = new byte[13];
            byte[] pkt;
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    m_bc.SetToDefault();
                    m_bc.int1 = iSerialNumber;

                    bytes[0] = m_bc.byte4;
                    bytes[1] = m_bc.byte3;
                    bytes[2] = m_bc.byte2;
                    bytes[3] = m_bc.byte1;

                    pkt = BuildPacket(4, 0, (byte)DeviceInfo.ID, 0, cmdSetSerialNumber, bytes);

                    arrRet = SendReceive(pkt, ref iBytesReceived);

                    END_TIMING("SetSerialNumber");

                    if (arrRet.Length > 4)
                    {
                        ret = (CommandReturn)arrRet[3];
                    }
                }
            }

            return ret;
        }

        private CommandReturn SetPCBVersionInternal(string strPCBVersion)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.SetPCBVersion()");
            CommandReturn ret = CommandReturn.NotSuccessful;
            byte[] arrRet;
            byte[] bytes = new byte[13];
            byte[] pkt;
            UInt32 iBytesReceived = 0;
            char[] PCBChars;

            lock (this)
            {
                if (IsConnected)
                {
                    PCBChars = new char[2];
                    PCBChars = strPCBVersion.ToCharArray();
                    // The first two characters go out swapped: "AB" sends 'B' then 'A'. Fewer than
                    // two characters makes the indexing throw, and a null string throws on
                    // ToCharArray.
                    bytes[1] = (byte)PCBChars[0];
                    bytes[0] = (byte)PCBChars[1];

                    pkt = BuildPacket(2, 0, (byte)DeviceInfo.ID, 0, cmdSetPCBVersion, bytes);

                    arrRet = SendReceive(pkt, ref iBytesReceived);

                    END_TIMING("SetPCBVersion");

                    if (arrRet.Length > 4)
                    {
                        ret = (CommandReturn)arrRet[3];
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads one 16-bit FPGA register: the address goes out as two bytes, and the value comes
        /// from reply bytes 4 and 5. Returns 0 when disconnected or when the reply has six bytes or
        /// fewer, which looks the same as a register holding 0.
        /// </summary>
        public ushort ReadFPGARegister(ushort usAddress)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.ReadFPGARegister()");
            byte[] arrRet;
            byte[] bytes = new byte[13];
            byte[] pkt;
            UInt32 iBytesReceived = 0;

            UInt16 usData = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    m_bc.SetToDefault();
                    m_bc.ushort1 = usAddress;
                    m_bc.ChangeEndianShort();

                    bytes[0] = m_bc.byte1;
                    bytes[1] = m_bc.byte2;

                    pkt = BuildPacket(2, 0, (byte)DeviceInfo.ID, 0, cmdReadFPGARegister, bytes);

                    arrRet = SendReceive(pkt, ref iBytesReceived);

                    END_TIMING("ReadFPGARegister");

                    if (arrRet.Length > 6)
                    {
                        m_bc.SetToDefault();
                        m_bc.byte1 = arrRet[4];
                        m_bc.byte2 = arrRet[5];
                        m_bc.ChangeEndianShort();

                        usData = m_bc.ushort1;
                    }
                }
            }

            return usData;
        }

        /// <summary>
        /// The payload is the 16-bit address followed by the 16-bit value, four bytes in all.
        /// Returns the reply code, or NotSuccessful on a short or missing reply.
        /// </summary>
        public CommandReturn WriteFPGARegister(ushort usAddress, ushort usData)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.WriteFPGARegister()");
            CommandReturn ret = CommandReturn.NotSuccessful;
            byte[] arrRet;
            byte[] bytes = new byte[13];
            byte[] pkt;
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    m_bc.SetToDefault();
                    m_bc.ushort1 = usAddress;
                    m_bc.ChangeEndianShort();

                    bytes[0] = m_bc.byte1;
                    bytes[1] = m_bc.byte2;

                    m_bc.SetToDefault();
                    m_bc.ushort1 = usData;
                    m_bc.ChangeEndianShort();

                    bytes[2] = m_bc.byte1;
                    bytes[3] = m_bc.byte2;

                    pkt = BuildPacket(4, 0, (byte)DeviceInfo.ID, 0, cmdWriteFPGARegister, bytes);

                    arrRet = SendReceive(pkt, ref iBytesReceived);


                    END_TIMING("WriteFPGARegister");

                    if (arrRet.Length > 4)
                    {
                        ret = (CommandReturn)arrRet[3];
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Sets the threshold for EIB
        /// </summary>
        /// <param name="usThreshold">Voltage to set the threshold at in mV</param>
        /// <returns>CommandReturn</returns>
        public CommandReturn SetEIBThreshold(UInt16 usThreshold)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.SetEIBThreshold()");
            CommandReturn ret = CommandReturn.NotSuccessful;
            byte[] arrRet;
            byte[] bytes = new byte[13];
            byte[] pkt;
            UInt32 iBytesReceived = 0;

            // Values above 5000 are rejected before any device contact, so 5000 is the largest
            // accepted threshold and 5001 throws ApplicationException.
            if (usThreshold > 5000)
            {
                throw new ApplicationException("The threshold is greater than the maximum allowed value of 5000 mV");
            }

            lock (this)
            {
                if (IsConnected)
                {
                    m_bc.SetToDefault();
                    m_bc.ushort1 = usThreshold;
                    m_bc.ChangeEndianShort();

                    bytes[0] = m_bc.byte1;
                    bytes[1] = m_bc.byte2;

                    pkt = BuildPacket(2, 0, (byte)DeviceInfo.ID, 0, cmdSetEIBThreshold, bytes);

                    arrRet = SendReceive(pkt, ref iBytesReceived);


                    END_TIMING("SetEIBThreshold");

                    if (arrRet.Length > 4)
                    {
                        ret = (CommandReturn)arrRet[3];
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets the threshold for EIB
        /// </summary>
        /// <returns>Current EIB threshold in mV</returns>
        public UInt16 GetEIBThreshold()
        {
            // Reads the threshold from reply bytes 4 and 5. Returns 0 when disconnected or when
            // the reply has six bytes or fewer.
            TRC.MODULE_INIT("ThreeDWaterTankDevice.GetEIBThreshold()");
            byte[] arrRet;
            byte[] bytes = new byte[13];
            byte[] pkt;
            UInt32 iBytesReceived = 0;

            UInt16 usData = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    pkt = BuildPacket(2, 0, (byte)DeviceInfo.ID, 0, cmdGetEIBThreshold, bytes);

                    arrRet = SendReceive(pkt, ref iBytesReceived);

                    END_TIMING("GetEIBThreshold");

                    if (arrRet.Length > 6)
                    {
                        m_bc.SetToDefault();
                        m_bc.byte1 = arrRet[4];
                        m_bc.byte2 = arrRet[5];
                        m_bc.ChangeEndianShort();

                        usData = m_bc.ushort1;
                    }
                }
            }

            return usData;
        }

        /// <summary>
        /// Sends the 16-bit address followed by the data bytes, so the payload is data.Length + 2
        /// bytes; 6 data bytes make an 8-byte payload. A null data array throws before anything is
        /// sent.
        /// </summary>
        public CommandReturn WriteExternalMemory(ushort usAddress, byte[] data)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.WriteExternalMemory()");
            CommandReturn ret = CommandReturn.NotSuccessful;
            byte[] arrRet;
            byte[] bytes = new byte[2 + data.Length];
            byte[] pkt;
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    m_bc.SetToDefault();
                    m_bc.ushort1 = usAddress;
                    m_bc.ChangeEndianShort();

                    bytes[0] = m_bc.byte1;
                    bytes[1] = m_bc.byte2;

                    for (int i = 0; i < data.Length; i++)
                    {
                        bytes[i + 2] = data[i];
                    }

                    pkt = BuildPacket((ushort)bytes.Length, 0, (byte)DeviceInfo.ID, 0, cmdWriteExternalMemory, bytes);

                    arrRet = SendReceive(pkt, ref iBytesReceived);


                    END_TIMING("WriteExternalMemory");

                    if (arrRet.Length > 4)
                    {
                        ret = (CommandReturn)arrRet[3];
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Asks for usLength bytes at usAddress and copies them from reply offset 4. Returns null
        /// when disconnected or when the reply has six bytes or fewer. The reply must hold at least
        /// 4 + usLength bytes, or the copy throws IndexOutOfRangeException.
        /// </summary>
        public byte[] ReadExternalMemory(ushort usAddress, ushort usLength)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.ReadExternalMemory()");
            byte[] arrRet;
            byte[] bytes = new byte[13];
            byte[] pkt;
            UInt32 iBytesReceived = 0;

            byte[] arrData = null;

            lock (this)
            {
                if (IsConnected)
                {
                    m_bc.SetToDefault();
                    m_bc.ushort1 = usAddress;
                    m_bc.ChangeEndianShort();

                    bytes[0] = m_bc.byte1;
                    bytes[1] = m_bc.byte2;

                    m_bc.SetToDefault();
                    m_bc.ushort1 = usLength;
                    m_bc.ChangeEndianShort();

                    bytes[2] = m_bc.byte1;
                    bytes[3] = m_bc.byte2;

                    pkt = BuildPacket(4, 0, (byte)DeviceInfo.ID, 0, cmdReadExternalMemory, bytes);

                    arrRet = SendReceive(pkt, ref iBytesReceived);


                    END_TIMING("ReadExternalMemory");

                    if (arrRet.Length > 6)
                    {
                        arrData = new byte[usLength];

                        for (int i = 0; i < usLength; i++)
                        {
                            arrData[i] = arrRet[i + 4];
                        }
                    }
                }
            }

            return arrData;
        }

        /// <summary>
        /// Reads the device's motion error record. With more than seven reply bytes, bytes 7, 6 and
        /// 5 are passed as the three constructor arguments, in that order. Otherwise it returns a
        /// reason with all three flag groups set to None, so it returns a non-null value on every
        /// path and the timeout exceptions always get one.
        /// </summary>
        protected override MotionTimeoutReason GetMotionErrorDetails()
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.GetMotionErrorDetails()");
            byte[] arrRet;
            byte[] bytes = new byte[13];
            byte[] pkt;
            UInt32 iBytesReceived = 0;

            MotionTimeoutReason mtrFromDevice = null;

            lock (this)
            {
                if (IsConnected)
                {
                    pkt = BuildPacket(0, 0, (byte)DeviceInfo.ID, 0, cmdGetMotionErrorTank, bytes);

                    arrRet = SendReceive(pkt, ref iBytesReceived);

                    END_TIMING("GetMotionErrorDetails");

                    if (arrRet.Length > 7)
                    {
                        mtrFromDevice = new MotionTimeoutReason((int)arrRet[7], (int)arrRet[6], (int)arrRet[5]);
                    }
                }
            }

            if (mtrFromDevice == null)
            {
                mtrFromDevice = new MotionTimeoutReason(
                    MotionTimeoutReason.TankErrorFlags.None,
                    MotionTimeoutReason.LevelingPlatformErrorFlags.None,
                    MotionTimeoutReason.LevelingPlatformOutOfBoundsFlags.None);
            }

            return mtrFromDevice;
        }

        /// <summary>
        /// Starts platform calibration with the fixed frame. ReportTableCalibrationProgress then
        /// waits for it to finish.
        /// </summary>
        private CommandReturn CalibrateTable()
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.CalibrateTable()");

            byte[] arrRet = new byte[0];
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    BEGIN_TIMING();

                    arrRet = SendReceive(
                        cmdCalibrateTable,
                        ref iBytesReceived
                    );
                    END_TIMING("CalibrateTable");
                }
            }

            if (arrRet.Length > 4)
            {
                return (CommandReturn)arrRet[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }

        private CommandReturn SetTableParameter(byte ParameterCode, Int32 ParameterValue)
        {
            byte[] pkt, arrRet = new byte[0], bytes = new byte[13];
            UInt32 iBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    bytes[0] = ParameterCode;

                    m_bc.SetToDefault();
                    // The value is cut to 16 bits before sending, so 70000 becomes 4464. The
                    // meaningful payload is the code followed by the two value bytes.
                    m_bc.short1 = (Int16)ParameterValue;
                    m_bc.ChangeEndianShort();
                    bytes[1] = m_bc.byte1;
                    bytes[2] = m_bc.byte2;

                    pkt = BuildPacket(5, 0, (byte)DeviceInfo.ID, 0, cmdSetTableParameter, bytes);

                    arrRet = SendReceive(pkt, ref iBytesReceived);
                }
            }

            if (arrRet.Length > 4)
            {
                return (CommandReturn)arrRet[3];
            }
            else
            {
                return CommandReturn.NotSuccessful;
            }
        }

        /// <summary>
        /// Reads reply bytes 4 to 7 and, after ChangeEndian, returns the second 16-bit half as the
        /// parameter value. A reply under 8 bytes throws DeviceFailException, and a disconnected
        /// device returns -1.
        /// </summary>
        private Int32 GetTableParameter(byte byteParameterCode)
        {
            TRC.MODULE_INIT("ThreeDWaterTankDevice.GetParameter()");
            byte[] pkt, arrRet = new byte[0], bytes = new byte[13];
            UInt32 iBytesReceived = 0;

            m_bc.int1 = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    bytes[0] = byteParameterCode;

                    pkt = BuildPacket(1, 0, (byte)DeviceInfo.ID, 0, cmdGetTableParameter, bytes);
                    arrRet = SendReceive(pkt, ref iBytesReceived);

                    if (arrRet.Length >= 8)
                    {
                        m_bc.SetToDefault();
                        m_bc.byte1 = arrRet[4];
                        m_bc.byte2 = arrRet[5];
                        m_bc.byte3 = arrRet[6];
                        m_bc.byte4 = arrRet[7];
                        m_bc.ChangeEndian();
                    }
                    else
                    {
                        throw new DeviceFailException("Failed calling GetParameter");
                    }

                    END_TIMING("GetParameter");
                    return m_bc.short2;
                }
            }

            return -1;
        }

        /// <summary>
        /// Same flow as SendPosition, for the platform: a reply of at least 10 bytes is decoded
        /// into a ThreeDSTablePosition, and a shorter reply throws. A disconnected device returns a
        /// default-constructed position, and no hysteresis is applied.
        /// </summary>
        private ThreeDSTablePosition SendTablePosition()
        {
            ThreeDSTablePosition sp = new ThreeDSTablePosition();

            TRC.MODULE_INIT("ThreeDWaterTankDevice.SendTablePosition()");

            lock (this)
            {
                if (IsConnected)
                {
                    byte[] arrRet = new byte[0], bytes = new byte[1], pkt;
                    UInt32 iBytesReceived = 0;
                    bytes[0] = 0;

                    pkt = BuildPacket(1, 0, (byte)DeviceInfo.ID, 0, cmdSendTablePosition, bytes);
                    arrRet = SendReceive(pkt, ref iBytesReceived);

                    if (arrRet.Length >= 10)
                    {
                        sp.Copy(arrRet, true);
                        END_TIMING("SendPosition");
                    }
                    else
                    {
                        throw new DeviceFailException("Failed to get position.");
                    }
                }
            }

            END_TIMING("SendTablePosition Empty");
            return sp;
        }

        /// <summary>
        /// Starts one table-axis move and returns the reply code without waiting. The mode byte
        /// combines format and axis bits, and the distance follows as a 32-bit value.
        /// </summary>
        private CommandReturn MoveTable(ThreeDWaterTankDevice.TableMoveFormat movementtype, ThreeDWaterTankDevice.TableMovementAxis axis, decimal decDistance_mm)
        {
            CommandReturn hwr = CommandReturn.NotSuccessful;
            byte[] bytes = new byte[13];
            byte[] returnBytes = new byte[0];
            byte[] bytesPackage;
            uint numBytesReceived = 0;

            lock (this)
            {
                if (IsConnected)
                {
                    bytes[0] = (byte)((int)movementtype | (int)axis);

                    m_bc.SetToDefault();
                    // The distance is multiplied by 100 and rounded with Convert.ToInt32, which
                    // rounds halves to even: 12.345 mm becomes 1234, and 12.355 mm becomes 1236.
                    m_bc.int1 = Convert.ToInt32(decDistance_mm * 100);
                    m_bc.ChangeEndian();
                    bytes[1] = m_bc.byte1;
                    bytes[2] = m_bc.byte2;
                    bytes[3] = m_bc.byte3;
                    bytes[4] = m_bc.byte4;

                    bytesPackage = BuildPacket(13, 0, (byte)DeviceInfo.ID, 0, cmdMoveTable, bytes);
                    returnBytes = SendReceive(bytesPackage, ref numBytesReceived);

                    END_TIMING("MoveTable");

                    if (returnBytes.Length > 4)
                    {
                        hwr = (CommandReturn)returnBytes[3];
                    }
                    else
                    {
                        hwr = CommandReturn.NotSuccessful;
                    }
                }
            }
            return hwr;
        }
        #endregion //Low Level Functions

        #region Internal Methods

        /// <summary>
        /// Only one background job can run at a time. A new BackgroundWorker with progress and
        /// cancellation is created for each job, but only while the previous worker is absent or
        /// idle; otherwise ApplicationException is thrown and nothing is queued. The WorkerData
        /// passed in becomes the DoWork argument.
        /// </summary>
        internal override void PrepareAndRun(WorkerData wd)
        {
            lock (this)
            {
                if (null == m_bw || false == m_bw.IsBusy)
                {
                    m_bw = new BackgroundWorker();
                    m_bw.WorkerReportsProgress = true;
                    m_bw.WorkerSupportsCancellation = true;
                    m_bw.DoWork += new DoWorkEventHandler(m_bw_DoWork);
                    m_bw.ProgressChanged += new ProgressChangedEventHandler(m_bw_ProgressChanged);
                    m_bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_bw_RunWorkerCompleted);
                    m_bw.RunWorkerAsync(wd);
                }
                else
                {
                    throw new ApplicationException("The hardware interface is busy.");
                }
            }
        }

        /// <summary>
        /// Collects scan updates until cancellation, or until a batch reports MoveComplete after
        /// motion has been seen. bMoving must first be set by an update flagged Is3DSMoving, so a
        /// MoveComplete seen before any update shows movement does not end collection. Each pass
        /// reports the batch and the last stored position, then sleeps for the configured
        /// PC-to-device update period.
        /// </summary>
        internal void ReportScanOffsetDetectorProgress(WorkerData wd, ThreeDSUpdate postRotationOffsets)
        {
            ReadingCollection rc = null;
            bool bUpdateComplete = false;
            bool bMoving = false;

            while (false == m_bw.CancellationPending && false == bUpdateComplete)
            {
                // CompensateForBucketCharge decides whether updates go through spike correction;
                // both paths pass the same reading offset.
                if (CompensateForBucketCharge)
                {
                    rc = SendUpdate(true, postRotationOffsets);
                }
                else
                {
                    rc = SendUpdateWithoutBucketChargeFix(postRotationOffsets);
                }

                m_bw.ReportProgress(0, WorkerData.ScanReadingsCollected(rc));

                if (rc.Count > 0 && rc.MoveComplete && bMoving)
                {
                    bUpdateComplete = true;
                }
                else
                {
                    // Any scan errors stop everything and are raised at once. The loop itself
                    // still runs until cancellation or completion.
                    ExceptionCollection ec = GetScanErrorExceptionCollection(rc);
                    if (null != ec && ec.Count > 0)
                    {
                        StopAll();
                        RaiseScanErrors(ec);
                    }
                    else if (false == bMoving)
                    {
                        foreach (WaterTankUpdate up in rc)
                        {
                            if (up.Update.Is3DSMoving)
                            {
                                bMoving = true;
                                break;
                            }
                        }
                    }
                }

                if (ScanReadings.Count > 0)
                {
                    m_bw.ReportProgress(0, WorkerData.MoveResults(ScanReadings[ScanReadings.Count - 1].Position));
                }

                Thread.Sleep(m_iPCToDeviceUpdateRate);
            }//while
        }

        /// <summary>
        /// Polls status and position every 500 ms, reporting each position. On MotionComplete it
        /// either ends the loop or, when bCancelWorkerWhenDone is set, calls StopThread and keeps
        /// looping until the cancellation flag is seen. A timeout throws
        /// ThreeDSMotionTimeoutException, a switched-on pendant throws
        /// ThreeDSDeviceNotReadyException, and a failed status request throws DeviceFailException.
        /// The timeout check comes before the completion check.
        /// </summary>
        internal void ReportMoveProgress(WorkerData wd, bool bCancelWorkerWhenDone)
        {
            ThreeDSPosition position = null;
            CommandReturn hwr = CommandReturn.NotSuccessful;
            bool bMoveComplete = false;

            while (false == m_bw.CancellationPending && false == bMoveComplete)
            {
                hwr = GetStatus();

                if (hwr == CommandReturn.DataReturned)
                {
                    position = (ThreeDSPosition)SendPosition();

                    m_bw.ReportProgress(0, WorkerData.MoveResults(position));

                    if (DeviceInfo.MotionTimeout())
                    {
                        throw new ThreeDSMotionTimeoutException(GetMotionErrorDetails());
                    }
                    else if (DeviceInfo.MotionComplete())
                    {
                        if (bCancelWorkerWhenDone)
                        {
                            StopThread();
                        }
                        else
                        {
                            bMoveComplete = true;
                        }
                    }
                    else if (DeviceInfo.PendentOn())
                    {
                        throw new ThreeDSDeviceNotReadyException("Pendant is on");
                    }
                    else
                    {
                        Thread.Sleep(500);
                    }
                }
                else
                {
                    throw new DeviceFailException("Invalid return for GetStatus()");
                }
            }//while
        }

        /// <summary>
        /// Table counterpart of ReportMoveProgress, with the same exit and error rules. Each report
        /// carries the table position and the job's movement type.
        /// </summary>
        internal void ReportTableMoveProgress(WorkerData wd, bool bCancelWorkerWhenDone)
        {
            ThreeDSTablePosition position = null;
            CommandReturn hwr = CommandReturn.NotSuccessful;
            bool bMoveComplete = false;

            while (false == m_bw.CancellationPending && false == bMoveComplete)
            {
                hwr = GetStatus();

                if (hwr == CommandReturn.DataReturned)
                {
                    position = SendTablePosition();

                    m_bw.ReportProgress(0, WorkerData.MoveTableResults(position, wd.TableMovementType));

                    if (DeviceInfo.MotionTimeout())
                    {
                        throw new ThreeDSMotionTimeoutException(GetMotionErrorDetails());
                    }
                    else if (DeviceInfo.MotionComplete())
                    {
                        if (bCancelWorkerWhenDone)
                        {
                            StopThread();
                        }
                        else
                        {
                            bMoveComplete = true;
                        }
                    }
                    else if (DeviceInfo.PendentOn())
                    {
                        throw new ThreeDSDeviceNotReadyException("Pendant is on");
                    }
                    else
                    {
                        Thread.Sleep(500);
                    }
                }
                else
                {
                    throw new DeviceFailException("Invalid return for GetStatus()");
                }
            }//while
        }

        /// <summary>
        /// Waits for calibration. On MotionComplete it requests cancellation, which ends the loop
        /// at the next check. Device errors reported by CheckAndReportScanErrors abort with
        /// ApplicationException. Failed status requests are counted over the whole run, not only
        /// consecutive ones, and the 101st throws, roughly 50 s of failures at one poll per 500 ms.
        /// </summary>
        internal void ReportCalibrationProgress(WorkerData wd)
        {
            int iErrorCount = 0;

            while (false == m_bw.CancellationPending)
            {
                if (IsSuccess(GetStatus()))
                {
                    if (DeviceInfo.MotionComplete())
                    {
                        m_bw.CancelAsync();
                    }
                    else if (this.CheckAndReportScanErrors())
                    {
                        throw new ApplicationException("Calibration encountered device errors.");
                    }
                }
                else
                {
                    iErrorCount++;
                    if (iErrorCount > 100)
                    {
                        throw new DeviceFailException("Unable to get good status from calibration!");
                    }
                }

                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Same as ReportCalibrationProgress, with messages for the table.
        /// </summary>
        internal void ReportTableCalibrationProgress(WorkerData wd)
        {
            int iErrorCount = 0;

            while (false == m_bw.CancellationPending)
            {
                if (IsSuccess(GetStatus()))
                {
                    if (DeviceInfo.MotionComplete())
                    {
                        m_bw.CancelAsync();
                    }
                    else if (this.CheckAndReportScanErrors())
                    {
                        throw new ApplicationException("Table calibration encountered device errors.");
                    }
                }
                else
                {
                    iErrorCount++;
                    if (iErrorCount > 100)
                    {
                        throw new DeviceFailException("Unable to get good status from table calibration!");
                    }
                }

                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Finds the water surface at each job position. For each one it moves there fast, waits 5
        /// s and searches, then approaches again from 0.5 cm above the found depth at reduced
        /// speed, searches again, and returns to depth 0. The chamber offset is saved and zeroed
        /// for the run and restored in finally; the water-level offset is set to 0 and left there.
        /// Any exception, including a failed search, is passed to ReportError and ends the loop,
        /// and cancellation is checked between steps.
        /// </summary>
        internal void FindWaterLevel(WorkerData wd)
        {
            ThreeDSPosition positionToMoveTo;
            decimal hQuarterCM = .5M;
            double dChamberOffset = 0;
            try
            {
                dChamberOffset = GetChamberOffset();
                SetWaterLevelOffset(0M);
                SetChamberOffset(0M);

                foreach (ThreeDSPosition pos in wd.Positions)
                {
                    if (m_bw.CancellationPending)
                        break;

                    SetSpeed(MovementAxis.Angle, MovementSpeed.Fast);
                    SetSpeed(MovementAxis.Depth, MovementSpeed.Fast);
                    SetSpeed(MovementAxis.Diameter, MovementSpeed.Fast);

                    ReportStatus("Moving to position:  {0},{1},{2}", pos.X_cm, pos.Y_cm, pos.Z_cm);
                    Move(pos);
                    ReportMoveProgress(wd, false);

                    // Fixed 5 s pause after the move; ReportMoveProgress has already waited for
                    // MotionComplete.
                    Thread.Sleep(5000);

                    if (m_bw.CancellationPending)
                        break;

                    ReportStatus("Finding water surface");

                    if (IsSuccess(FindWaterLevel()))
                    {
                        // ReportLevelingProgress writes the found depth into pos, so the later
                        // moves start from the measured surface rather than the requested depth.
                        ReportLevelingProgress(pos);
                        Thread.Sleep(1000);

                        if (m_bw.CancellationPending)
                            break;

                        SetSpeed(MovementAxis.Angle, MovementSpeed.Slow);
                        SetSpeed(MovementAxis.Depth, MovementSpeed.SuperSlow);
                        SetSpeed(MovementAxis.Diameter, MovementSpeed.Slow);
                        ReportStatus("Double checking water surface");
                        // The retry starts 0.5 cm above the first reading, clamped at 0: a found
                        // depth of 12 restarts at 11.5, and one of 0.3 restarts at 0.
                        positionToMoveTo = new ThreeDSPosition(pos.Radius_cm, (decimal)pos.Angle, pos.Z_cm > hQuarterCM ? pos.Z_cm - hQuarterCM : 0M);
                        Move(positionToMoveTo);
                        ReportMoveProgress(wd, false);

                        if (m_bw.CancellationPending)
                            break;

                        if (IsSuccess(FindWaterLevel()))
                        {
                            ReportLevelingProgress(pos);

                            if (m_bw.CancellationPending)
                                break;

                            SetSpeed(MovementAxis.Angle, MovementSpeed.Fast);
                            SetSpeed(MovementAxis.Depth, MovementSpeed.Fast);
                            SetSpeed(MovementAxis.Diameter, MovementSpeed.Fast);
                            ReportStatus("Moving back to top of tank");

                            positionToMoveTo = new ThreeDSPosition(pos.Radius_cm, (decimal)pos.Angle, 0M);
                            Move(positionToMoveTo);
                            ReportMoveProgress(wd, false);
                        }
                        else
                        {
                            throw new ThreeDSDeviceErrorException("Failed getting second water level reading for point.");
                        }
                    }
                    else
                    {
                        throw new ThreeDSDeviceErrorException("Failed getting first water level reading for point.");
                    }

                    if (m_bw.CancellationPending)
                        break;
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
            finally
            {
                // Restores the chamber offset saved at the start, even after an error or
                // cancellation.
                SetChamberOffset(Convert.ToDecimal(dChamberOffset));
            }
        }

        /// <summary>
        /// Polls status and position every 500 ms until the device flags water found, then copies
        /// that Z into the given position. Scan errors are reported while searching but do not stop
        /// the loop, and a failed status request throws ApplicationException. On cancellation the
        /// position keeps its old depth.
        /// </summary>
        internal void ReportLevelingProgress(ThreeDSPosition position)
        {
            bool bSearching = true;
            ThreeDSPosition pos = null;
            CommandReturn hwr = CommandReturn.NotSuccessful;

            while (!m_bw.CancellationPending && bSearching)
            {
                hwr = GetStatus();
                
                if (IsSuccess(hwr))
                {
                    pos = (ThreeDSPosition)this.SendPosition();
                    m_bw.ReportProgress(0, WorkerData.MoveResults(pos));

                    if (this.DeviceInfo.WaterFound())
                    {
                        bSearching = false;
                        position.Z_cm = pos.Z_cm;
                    }
                    else
                    {
                        this.CheckAndReportScanErrors();
                    }
                }
                else
                {
                    throw new ApplicationException("Unable to check for water level - failed calling GetStatus");
                }

                if (bSearching)
                {
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// Moves the platform one axis at a time in X, Y, Z1, Z2 order, with cancellation checked
        /// before each axis. Each axis starts only if its starting reading differs from the target,
        /// and only after the previous axis has finished. Targets in cm are multiplied by 10 for
        /// MoveTable's mm parameter, so X = 2.5 cm sends 25 mm, which goes on the wire as 2500.
        /// </summary>
        private void ComplexTableMove(ThreeDSTablePosition positionToMove, ThreeDWaterTankDevice.TableMoveFormat movementtype)
        {
            ThreeDSTablePosition tablecurrpos = GetTablePosition();

            if (!m_bw.CancellationPending)
            {
                if (tablecurrpos.X_cm != positionToMove.X_cm)
                {
                    if (IsSuccess(MoveTable(movementtype, ThreeDWaterTankDevice.TableMovementAxis.X, positionToMove.X_cm * 10)))
                    {
                        ReportTableMoveProgress(WorkerData.MoveTable(ThreeDWaterTankDevice.TableMovementAxis.X, positionToMove.X_cm), false);
                    }
                    else
                    {
                        throw new DeviceFailException("Complex MoveTable X Axis command failed");
                    }
                }
            }

            if (!m_bw.CancellationPending)
            {
                if (tablecurrpos.Y_cm != positionToMove.Y_cm)
                {
                    if (IsSuccess(MoveTable(movementtype, ThreeDWaterTankDevice.TableMovementAxis.Y, positionToMove.Y_cm * 10)))
                    {
                        ReportTableMoveProgress(WorkerData.MoveTable(ThreeDWaterTankDevice.TableMovementAxis.Y, positionToMove.Y_cm), false);
                    }
                    else
                    {
                        throw new DeviceFailException("Complex MoveTable Y Axis command failed");
                    }
                }
            }

            if (!m_bw.CancellationPending)
            {
                if (tablecurrpos.Z1_cm != positionToMove.Z1_cm)
                {
                    if (IsSuccess(MoveTable(movementtype, ThreeDWaterTankDevice.TableMovementAxis.Z1, positionToMove.Z1_cm * 10)))
                    {
                        ReportTableMoveProgress(WorkerData.MoveTable(ThreeDWaterTankDevice.TableMovementAxis.Z1, positionToMove.Z1_cm), false);
                    }
                    else
                    {
                        throw new DeviceFailException("Complex MoveTable Z1 Axis command failed");
                    }
                }
            }

            if (!m_bw.CancellationPending)
            {
                if (tablecurrpos.Z2_cm != positionToMove.Z2_cm)
                {
                    if (IsSuccess(MoveTable(movementtype, ThreeDWaterTankDevice.TableMovementAxis.Z2, positionToMove.Z2_cm * 10)))
                    {
                        ReportTableMoveProgress(WorkerData.MoveTable(ThreeDWaterTankDevice.TableMovementAxis.Z2, positionToMove.Z2_cm), false);
                    }
                    else
                    {
                        throw new DeviceFailException("Complex MoveTable Z2 Axis command failed");
                    }
                }
            }
        }
        #endregion //Internal Methods

        #region Background Worker
        /// <summary>
        /// Runs after every job. Depth and diameter speeds go back to Medium while the angle speed
        /// is left as the job set it; scan errors are checked except after Voltage jobs; IsBusy is
        /// cleared; and the job type selects the completion event.
        /// </summary>
        protected override void m_bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            WorkerData wd = e.Result as WorkerData;

            // Return the motors to their default speeds
            SetSpeed(MovementAxis.Depth, MovementSpeed.Medium);
            SetSpeed(MovementAxis.Diameter, MovementSpeed.Medium);

            if (wd.ActionType != HardwareActionType.Voltage)
                this.CheckAndReportScanErrors();

            this.IsBusy = false;

            if (null != wd)
            {
                switch (wd.ActionType)
                {
                    case HardwareActionType.Calibration:
                        // Force negative so that 3D WP does a proper downward movement first.
                        this.m_eLastMovementDirection = WaterTankPosition.RelativeMovementDirection.Negative;
                        // SendPosition runs after the direction is forced to Negative, so the
                        // reported position is already hysteresis-adjusted for that direction.
                        RaiseCalibrationComplete(SendPosition());

                        break;
                    case HardwareActionType.TableCalibration:
                        if (null != calibrationTableComplete)
                        {
                            // IsTableConnected triggers a status request. Without a platform,
                            // subscribers get an empty ThreeDSTablePosition instead of a device
                            // read.
                            if (true == this.IsTableConnected)
                                calibrationTableComplete.Invoke(this.GetTablePosition());
                            else
                                calibrationTableComplete.Invoke(new ThreeDSTablePosition());
                        }

                        break;
                    case HardwareActionType.Leveling:
                        if (null != findWaterLevelComplete)
                        {
                            findWaterLevelComplete(wd.Positions);
                        }

                        break;
                    case HardwareActionType.MoveAndWait:
                    case HardwareActionType.Scan:
                    case HardwareActionType.ScanReadingsCollected:
                    case HardwareActionType.TimedReading:
                    case HardwareActionType.LevelingResults:
                        break;
                    case HardwareActionType.TimedReadingCollected:
                        RaiseTimedReadingCollectionComplete(wd.Readings);
                        break;
                    case HardwareActionType.VoltageStatus:
                    case HardwareActionType.Voltage:
                        RaiseHighVoltageComplete((decimal)(float)wd.Voltage);
                        break;
                    case HardwareActionType.Move:
                        RaiseMoveComplete(SendPosition());
                        break;
                    case HardwareActionType.MoveTable:
                        // Clears the flag set by DoTableMovement before reporting, so IsMoving no
                        // longer includes the table when subscribers run.
                        this.IsTableMoving = false;
                        if (null != moveTableComplete)
                        {
                            moveTableComplete(this.GetTablePosition());
                        }

                        break;
                    case HardwareActionType.ScanReadingsCompleted:
                        RaiseReadingsCompleted(wd.Readings);
                        break;
                    case HardwareActionType.TestingMisc:
                        RaiseMoveComplete(new ThreeDSPosition(ThreeDSPosition.InverseMovementType.Normal, 100, 100, 100, true));
                        break;
                    default:
                        break;
                }
            }
            else
            {
                if (null != e.Result)
                {
                    ReportError(new ArgumentException("Unhandled Result object type - " + e.Result.GetType().FullName));
                }
                else
                {
                    ReportError(new ArgumentNullException("e.Result"));
                }
            }
        }

        /// <summary>
        /// Routes progress reports by their WorkerData action type to the matching events. A
        /// WorkerData whose type has no case throws NotImplementedException. Other payloads are
        /// matched by exact type, so only a plain Exception (not a subclass) and a string get their
        /// own handling; anything else is raised as an ApplicationException scan error.
        /// </summary>
        protected override void m_bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            WorkerData wd = e.UserState as WorkerData;

            if (null != wd)
            {
                switch (wd.ActionType)
                {
                    case HardwareActionType.Calibration:
                        break;
                    case HardwareActionType.TimedReading:
                        break;
                    case HardwareActionType.TableCalibration:
                        break;
                    case HardwareActionType.Move:
                        RaisePositionReport(wd.Position);
                        break;
                    case HardwareActionType.MoveTable:
                        if (null != tablePositionReport)
                        {
                            tablePositionReport(wd.TablePosition);
                        }

                        break;
                    case HardwareActionType.ScanReadingsCollected:
                        RaiseReadingCollected(wd.Readings);
                        break;
                    case HardwareActionType.Leveling:
                        RaisePositionReport(wd.Position);
                        break;
                    case HardwareActionType.VoltageStatus:
                        RaiseHighVoltageReport((decimal)(float)wd.Voltage);
                        break;
                    case HardwareActionType.TestingMisc:
                        RaiseMoveComplete(new ThreeDSPosition(ThreeDSPosition.InverseMovementType.Normal, -100, -100, -100, true));
                        break;
                    case HardwareActionType.Exceptions:
                        this.StopAll();
                        RaiseScanErrors(wd.Exceptions);
                        break;
                    default:
                        throw new NotImplementedException("ProgressChanged not supported for:  " + wd.ActionType.ToString());
                }
            }
            else
            {
                if (typeof(Exception) == e.UserState.GetType())
                {
                    RaiseScanErrors(new ExceptionCollection(e.UserState as Exception));
                }
                else if (typeof(String) == e.UserState.GetType())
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
        /// Worker entry point. It marks the device busy and sets the job itself as the default
        /// Result, so m_bw_RunWorkerCompleted can switch on its type; the scan, timed-reading and
        /// point-measurement branches replace Result with a readings job. Every exception is handed
        /// to ReportError instead of propagating, so the completion handler still runs with
        /// whatever Result was set.
        /// </summary>
        protected override void m_bw_DoWork(object sender, DoWorkEventArgs e)
        {
            WorkerData wd = null;

            try
            {
                // Wrap all communications in try catch blocks to avoid
                // having process pukes uncontrolled.
                this.IsBusy = true;
                wd = e.Argument as WorkerData;
                e.Result = wd;

                switch (wd.ActionType)
                {
                    case HardwareActionType.Calibration:
                        DoCalibration(wd);
                        break;
                    case HardwareActionType.TableCalibration:
                        DoTableCalibration(wd);
                        break;
                    case HardwareActionType.TimedReading:
                        e.Result = DoTimedReading(wd);
                        break;
                    case HardwareActionType.MoveAndWait:
                    case HardwareActionType.Move:
                        DoMove(wd);
                        break;
                    case HardwareActionType.MoveTable:
                        DoTableMovement(wd);
                        break;
                    case HardwareActionType.Scan:
                        // The offset-detector path is chosen from the static offset settings at
                        // the moment the job runs, not when it was queued.
                        if (ThreeDSPosition.Offset.IsDetectorOffset)
                        {
                            e.Result = DoScanOffsetDetector(wd);
                        }
                        else
                        {
                            e.Result = DoScan(wd);
                        }

                        break;
                    case HardwareActionType.CollectPointMeasurement:
                        e.Result = DoCollectPointMeasurement(wd);
                        break;
                    case HardwareActionType.Leveling:
                        FindWaterLevel(wd);
                        break;
                    case HardwareActionType.Voltage:
                        DoVoltage(wd);
                        break;
                    case HardwareActionType.TestingMisc:
                        var strMessage = "testing...";
                        ReportError(new ApplicationException(strMessage));
                        // Waits until cancellation; the progress and completion handlers report
                        // fixed test positions for this job type.
                        while (false == m_bw.CancellationPending)
                        {
                            Thread.Sleep(500);
                        }
                        break;
                    default:
                        throw new NotImplementedException(wd.ActionType.ToString());
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// Stops measuring, drops the high voltage to 0 and reports that, then sets the requested
        /// voltage. Only a failure of the second setting throws; a failed drop to 0 is not reported
        /// and the requested value is still sent.
        /// </summary>
        private void DoVoltage(WorkerData wd)
        {
            StopMeasuringInternal();

            // User should be able to turn off HV
            if(IsSuccess(Electrometer.SetHighVoltage((Byte)Electrometer.PCInterFaceBoardDeviceInfo.ID, 0)))
            {
                ReportVoltageProgress(WorkerData.SetVoltage(0));
            }

            if (IsSuccess(Electrometer.SetHighVoltage((Byte)Electrometer.PCInterFaceBoardDeviceInfo.ID, (Int16)wd.Voltage)))
            {
                ReportVoltageProgress(wd);
            }
            else
            {
                throw new DeviceFailException("Unable to set high voltage.");
            }
        }

        /// <summary>
        /// Starts measuring, which resets ScanReadings, then starts the move and collects readings
        /// through ReportScanProgress. When that returns, the job result wraps everything
        /// collected.
        /// </summary>
        private WorkerData DoScan(WorkerData wd)
        {
            WorkerData wdResult = null;

            if (IsSuccess(StartMeasuringInternal(wd.PCEMeasurementMode)))
            {
                if (!IsSuccess(Move((ThreeDSPosition)wd.Position)))
                {
                    throw new ApplicationException("Scan failed - Move did not succeed.");
                }

                ReportScanProgress(wd);
                wdResult = WorkerData.ScanReadingsCompleted(ScanReadings);
            }
            else
            {
                throw new ApplicationException("Scan failed - StartMeasure did not succeed.");
            }

            return wdResult;
        }

        /// <summary>
        /// Splits a scan into two parts when a detector offset makes the path start elsewhere. Part
        /// one moves to the translated start built from (0, 0, Z) and collects readings. If that
        /// start differs from the offset-adjusted target, the tank rotates at fast angle speed to
        /// radius 0 at the target angle and waits there. It then restores the saved angle speed,
        /// clears the device measurement without clearing ScanReadings, and moves to the
        /// offset-adjusted target while collecting again, with the last part-one reading as the
        /// offset. Cancellation skips the remaining steps.
        /// </summary>
        private WorkerData DoScanOffsetDetector(WorkerData wd)
        {
            WorkerData wdResult = null;
            MovementSpeed ms = MovementSpeed.Slow;
            ThreeDSPosition position = (ThreeDSPosition)wd.Position;
            ThreeDSPosition negYZeroPos = new ThreeDSPosition(ThreeDSPosition.InverseMovementType.InverseAngle, position.X_cm, position.Y_cm, position.Z_cm, true);
            ThreeDSPosition negYZeroPosTranslated = new ThreeDSPosition(ThreeDSPosition.InverseMovementType.Normal, 0m, 0m, negYZeroPos.Z_cm, true);
            ThreeDSPosition offsetDetectorPosTranslated = new ThreeDSPosition((decimal)0, (decimal)negYZeroPos.Angle, negYZeroPos.Z_cm);
            ThreeDSUpdate up = null;
            bool bPanningRequired = !negYZeroPos.Equals(negYZeroPosTranslated);

            ms = GetSpeed(MovementAxis.Angle);

            if (IsSuccess(StartMeasuringInternal(wd.PCEMeasurementMode)))
            {
                // The first part of the off axis detector scan.  Move to the position that is 180 degrees around the tank, but negative X and pos Y (based on the standard tank location)
                Move(negYZeroPosTranslated);

                // Start gathering the scan data
                ReportScanOffsetDetectorProgress(wd, null);

                if (bPanningRequired && false == m_bw.CancellationPending)
                {
                    // Rotate to 0 angle so that we can align the detector back to the position of the scan to start the origin third part of the data
                    SetSpeed(MovementAxis.Angle, MovementSpeed.Fast);
                    Move(offsetDetectorPosTranslated);
                    // Waits in 1 s steps while IsMoving is true, each check costing a status
                    // request, or until cancellation.
                    while ((false == m_bw.CancellationPending) && this.IsMoving)
                    {
                        Thread.Sleep(1000);
                    }

                    if (false == m_bw.CancellationPending)
                    {
                        SetSpeed(MovementAxis.Angle, ms);

                        // Get the next valid update from the last one stored from the first part of the scan
                        up = (ThreeDSUpdate)ScanReadings.Last();
                        // The reading taken just before ClearMeasuringData is passed as
                        // readingoffset to each second-part update's Copy.
                        ClearMeasuringData(wd.PCEMeasurementMode);

                        // Move back to the original starting position, but do not ask for any speed changes
                        Move(negYZeroPos);

                        // Get the scan data up to this point, including the first reading utilized.
                        ReportScanOffsetDetectorProgress(wd, up);
                    }
                }

                wdResult = WorkerData.ScanReadingsCompleted(ScanReadings);
            }
            else
            {
                throw new ApplicationException("Scan failed - StartMeasure did not succeed.");
            }

            return wdResult;
        }

        /// <summary>
        /// Refuses to move an absent or uncalibrated platform; each check costs a status request. A
        /// job with a full TablePosition goes through ComplexTableMove. Otherwise, a non-zero axis
        /// gets a single Relative move of MovementDistance_cm × 10 mm, and a job with neither does
        /// nothing. IsTableMoving is cleared later in m_bw_RunWorkerCompleted.
        /// </summary>
        private void DoTableMovement(WorkerData wd)
        {
            if (!IsTableConnected)
            {
                throw new ApplicationException("Leveling platform is not connected.");
            }

            if (!IsTableCalibrated)
            {
                throw new ApplicationException("Leveling platform is not calibrated.");
            }

            this.IsTableMoving = true;

            if (null != wd.TablePosition)
            {
                ComplexTableMove(wd.TablePosition, wd.TableMovementType);
            }
            else if ((int)wd.TableMovementAxis != 0)
            {
                if (IsSuccess(MoveTable(ThreeDWaterTankDevice.TableMoveFormat.Relative, wd.TableMovementAxis, wd.MovementDistance_cm * 10)))
                {
                    ReportTableMoveProgress(wd, false);
                }
                else
                {
                    throw new DeviceFailException("MoveTable command failed");
                }
            }
        }

        private void DoMove(WorkerData wd)
        {
            if (IsSuccess(Move((ThreeDSPosition)wd.Position)))
            {
                // MoveAndWait jobs end the progress loop themselves on completion, while Move jobs
                // call StopThread instead.
                ReportMoveProgress(wd, (wd.ActionType != HardwareActionType.MoveAndWait));
            }
            else
            {
                throw new DeviceFailException("Move command failed.");
            }
        }

        /// <summary>
        /// Starts an open-ended measurement, starts the timer, and lets ReportTimedReadingProgress
        /// collect readings. The result then wraps ScanReadings for the completion event.
        /// </summary>
        private WorkerData DoTimedReading(WorkerData wd)
        {
            WorkerData wdResult = null;

            // Start collecting data
            if (IsSuccess(StartMeasuring(wd.PCEMeasurementMode, 0.0)))
            {
                this.StartTimerTimedMeasurement();
                ReportTimedReadingProgress(wd);
                wdResult = WorkerData.TimedReadingCollected(ScanReadings);
            }
            else
            {
                throw new DeviceFailException("Unable to start measuring for timed reading.");
            }

            return wdResult;
        }

        /// <summary>
        /// Requires a connected platform. The calibrate command's reply code is not checked;
        /// completion is judged only by status polling.
        /// </summary>
        private void DoTableCalibration(WorkerData wd)
        {
            if (!IsTableConnected)
            {
                throw new ApplicationException("Leveling platform is not connected.");
            }

            CalibrateTable();
            ReportTableCalibrationProgress(wd);
        }

        /// <summary>
        /// Tank counterpart of DoTableCalibration, without a connection check. The calibrate reply
        /// code is not checked before polling starts.
        /// </summary>
        private void DoCalibration(WorkerData wd)
        {
            Calibrate();
            ReportCalibrationProgress(wd);
        }

        #endregion
    }
}
