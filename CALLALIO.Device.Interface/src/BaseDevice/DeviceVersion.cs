namespace BaseDevice
{
    /// <summary>
    /// This class describes a version of a device firmware or hardware version
    /// The HardwareVersion and FirmwareVersion properties are used in the actual
    /// hardware devices, however the concept of giving the specific version
    /// (like BootBlock, firmware (application), hardware build, etc. a means
    /// of listing those different versions).
    /// <p>This structure usually does not get used standalone but within 
    /// DeviceVersionList</p>
    /// </summary>
    public class DeviceVersion
    {
        /// <summary>
        /// Get or set the name of the device version
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Get or set the string value of the device version
        /// </summary>
        public string VersionString { get; internal set; }
        /// <summary>
        /// Get or set the integer value of the device version.
        /// <remarks>This will contain 0 if not known.</remarks>
        /// </summary>
        public int VersionNumber { get; internal set; }

        /// <summary>
        /// The parameterless constructor of DeviceVersion.
        /// </summary>
        public DeviceVersion()
        {
        }

        /// <summary>
        /// The string-based constructor of DeviceVersion
        /// </summary>
        /// <param name="strName">The name of the version of the device</param>
        /// <param name="strVersion">The string value of the device version</param>
        public DeviceVersion(string strName, string strVersion) :this()
        {
            // VersionNumber stays 0 here, which DeviceVersionList.ToString takes as the sign to
            // show the quoted string.
            this.Name = strName;
            this.VersionString = strVersion;
        }
        /// <summary>
        /// The integer-based constructor of DeviceVersion.
        /// </summary>
        /// <param name="strName">The name of the version of the device</param>
        /// <param name="intVersion">The integer value of the device version</param>
        public DeviceVersion(string strName, int intVersion) : this()
        {
            // VersionString stays null, so a version number of 0 or below is printed as an empty
            // quoted string.
            this.Name = strName;
            this.VersionNumber = intVersion;
        }



    }
}
