namespace GalteTia.Device.Interface.Common
{
    /// <summary>
    /// The kind of port a device talks through. PCUsb is the name the program uses for the FTDI USB
    /// port, so it is the same value as USBComm and DeviceBase makes the USB port for it.
    /// </summary>
    public enum PortType
    {
        RS232Comm = 0,
        USBComm = 1,
        PCUsb = USBComm
    }
}
