using System.Collections.Generic;
using CALLALIO.Device.Interface.Communications;
using CALLALIO.Device.Interface.Devices;

namespace CALLALIO.Device.Interface.Devices
{
    /// <summary>
    /// Contain a collection of connected devices with the PC
    /// </summary>
    public class DeviceCollectionList : System.Collections.Generic.List<DeviceInfo>
    {
        public DeviceCollectionList()
        { }
    }
}
