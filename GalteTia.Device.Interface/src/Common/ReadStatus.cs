namespace GalteTia.Device.Interface.Common
{
    /// <summary>
    /// Result of the last Read or ReadByte on a port. OK and NoError are one value, and so is
    /// TransferStatus.Success, so every caller's success test agrees.
    /// </summary>
    public enum ReadStatus
    {
        OK = 0,
        NoError = OK,
        PortTimeOut,
        PortNotOpen,
        BadParameter,
        BytesToReadZero,
        BytesToReadGreaterThanBuffer
    }

    /// <summary>
    /// Outcome of a whole send/receive exchange, read from the port's Status.
    /// </summary>
    public static class TransferStatus
    {
        public const ReadStatus Success = ReadStatus.OK;
    }
}
