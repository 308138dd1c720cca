namespace GalteTia.Device.Interface.Common
{
    /// <summary>
    /// Frame variant CommProtocol receives: One (AA, one length byte), Four (A5 5A), Five (AA,
    /// little-endian length); any other value reads a two-byte big-endian length after AA.
    /// </summary>
    public enum Protocol
    {
        One = 1,
        Four = 4,
        Five = 5
    }

    /// <summary>
    /// States of the CommProtocol.ReceiveFrame state machine.
    /// </summary>
    public enum States
    {
        FrameSync,
        FrameSync2,
        FrameLength1,
        FrameLength2,
        FrameLength5,
        FrameAquire
    }

    /// <summary>
    /// Sync bytes that start a frame: AA for variants 1, 2, 3 and 5, A5 5A for variant 4.
    /// </summary>
    public static class ScanProtocol
    {
        public const byte DeviceAA = 0xAA;
        public const byte DeviceA5 = 0xA5;
        public const byte Device5A = 0x5A;
    }

    /// <summary>
    /// Handshake settings of an RS232 port.
    /// </summary>
    public enum ePortHandshake
    {
        RS232None,
        RS232RequestToSend,
        RS232RequestToSendXOnXOff,
        RS232XOnXOff
    }
}
