/*
 * Renders a packed 32-bit version as dotted text, reading each byte's two hex digits as if they
 * were a decimal number.
 */
namespace GalteTia.Device.Interface.Common
{
    class Version
    {
        internal static string GetVersion(uint uiVersion)
        {
            string VersionString = "";
            string SValue = uiVersion.ToString("X").PadLeft(8, '0');

            // For 0x01020304 the hex text 01020304 yields 1.2.3.4. A byte holding A-F, as in
            // 0A000001, makes the parse throw, and the raw 8-digit hex text is returned instead.
            try
            {
                VersionString = System.Convert.ToInt32(SValue.Substring(0, 2)).ToString();
                VersionString += ".";
                VersionString += System.Convert.ToInt32(SValue.Substring(2, 2)).ToString();
                VersionString += ".";
                VersionString += System.Convert.ToInt32(SValue.Substring(4, 2)).ToString();
                VersionString += ".";
                VersionString += System.Convert.ToInt32(SValue.Substring(6)).ToString();
            }
            catch
            {
                VersionString = SValue;
            }
            return VersionString;
        }
    }
}
