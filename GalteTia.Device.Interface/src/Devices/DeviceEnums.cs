namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// Result of a device command. A device reply carries Ack (0) or NoComply (1) in its command
    /// byte; Success is the same value as Ack.
    /// </summary>
    public enum CommandReturn
    {
        Ack = 0,
        Success = Ack,
        NoComply = 1,
        DataReturned,
        NotSuccessful
    }

    /// <summary>
    /// Electrometer measurement mode, sent to the device as one byte when measuring starts.
    /// </summary>
    public enum PCEMeasurementMode
    {
        LowCurrent = 0,
        HighSensitivity = 1,
        HighCurrent = 2
    }

    /// <summary>
    /// The jobs the water-tank background worker runs and reports.
    /// </summary>
    public enum HardwareActionType
    {
        Calibration,
        TableCalibration,
        Leveling,
        LevelingResults,
        Move,
        MoveAndWait,
        MoveTable,
        Scan,
        ScanReadingsCollected,
        ScanReadingsCompleted,
        TimedReading,
        TimedReadingCollected,
        CollectPointMeasurement,
        Voltage,
        VoltageStatus,
        Exceptions,
        TestingMisc
    }

    /// <summary>
    /// The water tanks behind the electrometer.
    /// </summary>
    public enum ConnectedDeviceType
    {
        OneDS,
        ThreeDS
    }

    /// <summary>
    /// How the electrometer background is collected.
    /// </summary>
    public enum ebcType
    {
        bcNone,
        bcAutomatic
    }

    /// <summary>
    /// Bits of PCEUpdate.StatusFlag.
    /// </summary>
    [System.Flags]
    public enum PCEStatusFlag : byte
    {
        Is3DSMoving = 0x01,
        ThreeDSMotionTimeoutOccurred = 0x02,
        ThreeDSPositionErrorOccurred = 0x04,
        ThreeDSDeviceErrorOccurred = 0x08,
        Is3DSMoveComplete = 0x10
    }

    /// <summary>
    /// Layout of a variant-4 frame as CommProtocol.ReceiveFrame returns it (sync and length
    /// removed): source, destination, relay and command, then the data, then the two CRC bytes.
    /// </summary>
    public static class IPCFrame
    {
        public const int FRAME_HEADER_SIZE = 4;
        public const int FRAME_DATA_POS = 4;
        public const int FRAME_CRC_SIZE = 2;
    }

    /// <summary>
    /// What every device offers.
    /// </summary>
    public interface IDevice
    {
        bool IsAttached(string portName);
        string DeviceType();
        string DeviceName();
        bool VerifySerialNumber();
    }

    /// <summary>
    /// Raw 3D tank drive speeds per axis, as ThreeDWaterTankDevice.SetSpeed sets them.
    /// </summary>
    public enum ZMotorSpeed
    {
        Slow = 53266,
        Medium = 80000,
        Fast = 160000
    }

    public enum RadiusMotorSpeed
    {
        Slow = 100076,
        Medium = 200152,
        Fast = 1600300
    }

    public enum AngleMotorSpeed
    {
        Slow = 118917,
        Medium = 237834,
        Fast = 475668
    }
}
