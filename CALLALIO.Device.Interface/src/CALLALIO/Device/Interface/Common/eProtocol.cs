/*
 * Numbers the supported frame protocol versions One to Five. NotSet is 0 and Auto is 0xFF.
 */
namespace CALLALIO.Device.Interface.Common
{
    public enum eProtocol : int
    {
        NotSet = 0,
        One,
        Two,
        Three,
        Four,
        Five,
        Auto = 0xFF
    }
}
