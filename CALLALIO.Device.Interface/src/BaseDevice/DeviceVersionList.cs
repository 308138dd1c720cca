using System.Collections.Generic;
using System.Text;

namespace BaseDevice
{
    /// <summary>
    /// This class will hold and list all of the device versions avaialble.
    /// This assumes most hardware devices will include three basic versions:
    /// FirmewareVersion, BootBlockVersion and HardwareVersion.  This class 
    /// is an IList&lt;DeviceVersion&gt; so you can access the list through the
    /// FirmwareVersions IList interface on the implementing device class.
    /// <p>The DeviceVersion class is used by the implementing device to 
    /// store all of its known version information.</p>
    /// </summary>
    public class DeviceVersionList : List<DeviceVersion>
    {
        /// <summary>
        /// This describes the hardware device versions like
        /// HW=12, BB=23, FIRM=49
        /// </summary>
        public override string ToString()
        {
            StringBuilder out_str = new StringBuilder();

            foreach (DeviceVersion iter in this)
            {
                // A positive number is printed bare, otherwise VersionString is printed in quotes,
                // e.g. HW = 12, BB = "A1".
                out_str.AppendFormat("{0} = {2}{1}{2}, ", iter.Name, 
                    (iter.VersionNumber>0) ? iter.VersionNumber.ToString() : iter.VersionString , (iter.VersionNumber>0) ? "" : "\"" );
            }

            if ( out_str.Length > 0)
            {
                // Removes the final ", " separator; an empty list returns "".
                return out_str.ToString().Substring(0, out_str.Length - 2);
            }
            return "";

        }
    }
}
