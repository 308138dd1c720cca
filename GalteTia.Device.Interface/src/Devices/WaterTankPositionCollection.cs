/*
 * A plain list of WaterTankPosition values that adds no behaviour of its own.
 */
namespace GalteTia.Device.Interface.Devices
{
    public class WaterTankPositionCollection : System.Collections.Generic.List<WaterTankPosition>
    {
        public WaterTankPositionCollection()
        {
        }
    }
}
