using System;

namespace BaseDevice.Common
{
    /// <summary>
    /// This class describes a single firmware file in memory.
    /// <p>This is a containing object that fully describes a software file for use in firmware updates.  It contains
    /// all known attributes for firmware files.  Use this object with firmware file lists (FileList) to 
    /// describe the files required for a full firmware update.</p>
    /// </summary>
    public class FirmwareFile
    {
        /// <summary>
        /// The static name of the BootLoader file type. Use this string as the FileType for this constant.
        /// </summary>
        public static readonly string BOOT_LOADER = "BootLoader";
        /// <summary>
        /// The static name of the BootBlock file type. Use this string as the FileType for this constant.
        /// </summary>
        public static readonly string BOOT_BLOCK = "BootBlock";
        /// <summary>
        /// The static name of the FirmwareApplication file type. Use this string as the FileType for this constant.
        /// </summary>
        public static readonly string APP_FIRMWARE = "FirmwareApplication";
        /// <summary>
        /// The static name of the HardwareRevision file type. Use this string as the FileType for this constant.
        /// </summary>
        public static readonly string HARDWARE_REVISION = "HardwareRevision";

        /// <summary>
        /// The type-name constants are only compared as strings, so changing a value breaks any
        /// list already built with the old name.
        /// </summary>
        public static readonly string RADON_CONTROLBOARD_RAMLOADER = "RadonControlRAMloader";

        public static readonly string RADON_DETECTOR_RAMLOADER = "RadonDetectorRAMloader";

        public static readonly string RADON_CONTROLBOARD_BOOT = "RadonControlBoot";

        public static readonly string RADON_DETECTOR1_BOOT = "RadonDetector1Boot";

        public static readonly string RADON_DETECTOR2_BOOT = "RadonDetector2Boot";
        
        public static readonly string RADON_CONTROLBOARD_APP = "RadonControlApp";

        public static readonly string RADON_DETECTOR1_APP = "RadonDetector1App";

        public static readonly string RADON_DETECTOR2_APP = "RadonDetector2App";

        public static readonly string RADON_CONTROLBOARD_HW_REV = "RadonControlHWRev";

        public static readonly string RADON_DETECTOR_HW_REV = "RadonDetectorHWRev";

        /// <summary>
        /// Get or set the type of the file being described.
        /// </summary>
        public string FileType { get; set; }

        /// <summary>
        /// Get or set the full filename with paths for the firmware file being represented.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Get or set the firmware version number of the firmware file.  If this is 0, then the firmware version is unknown or
        /// unspecified.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// The parameterless constructor of the FirmwareFile class.
        /// </summary>
        public FirmwareFile()
        {
        }

        /// <summary>
        /// This constructor takes all parameters for the firmware file and initializes a new instance
        /// of this instance of the firmware file.
        /// </summary>
        /// <param name="strFileType">The type of firmware file this is to be.  See the FirmwareFile static constants
        /// for standard file type names.</param>
        /// <param name="strFileName">The filename with path for the file to be used during firmware updates</param>
        /// <param name="intVersion">The firmware version number of the file</param>
        public FirmwareFile(string strFileType, string strFileName, int intVersion)
        {
            // The values are stored without any checks; a null or unknown file type is kept
            // exactly as given.
            FileType = strFileType;
            FileName = strFileName;
            Version = intVersion;
        }

        /// <summary>
        /// This returns a human readable describing the firmware file including its name, version number and full path if availble.
        /// </summary>
        public override string ToString()
        {
            // A null FileName or FileType is printed as an empty field and does not throw.
            return string.Format("File Type: {0}, Version: {1}, File: {2}", this.FileType, this.Version, FileName);
        }

    }
}
