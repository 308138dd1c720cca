/*
 * Rotation angles in clockwise degrees, with each value equal to its angle.
 */
namespace CALLALIO.Device.Interface.Common
{
    public enum eRotation : int
    {
        None = 0,
        Clockwise90 = 90,
        Clockwise180 = 180,
        Clockwise270 = 270
    }
}
