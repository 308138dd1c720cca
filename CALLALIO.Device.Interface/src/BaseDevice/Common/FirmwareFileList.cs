using System.Collections.Generic;

namespace BaseDevice.Common
{
    /// <summary>
    /// This object is a specialized list (List&lt;T&gt;) that contains a list of FirmwareFile objects.
    /// The intent of this class is to describe a set of firmware files that will be used in a firmware upgrade
    /// scenario.  This object is exposed to the user or implementing classes and should not be used internally
    /// for optimum performance.
    /// <p>This class adds predefined constants for standard firmware file types.  You are not required to use them
    /// but they will be used accordingly for a known firmware update device if the file types strings are recognized.</p>
    /// </summary>
    public class FirmwareFileList : List<FirmwareFile>
    {
        /// <summary>
        /// A helper method that add a set of parameters to the list as a single FirmwareFile object entry.
        /// </summary>
        /// <param name="fileName">The full filename and path for this firmware file</param>
        /// <param name="fileType">The type of firmware file this is, or its role</param>
        /// <param name="version">The software version of the file</param>
        public void Add(string fileName, string fileType, int version)
        {
            // Argument order differs from the FirmwareFile constructor: here the file name comes
            // first and the type second.
            this.Add(new FirmwareFile(fileType, fileName, version));
        }


    }
}
