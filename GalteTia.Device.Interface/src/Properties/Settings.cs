namespace GalteTia.Device.Interface.Properties
{
    /// <summary>
    /// Library settings. DataSimulation makes the water-tank devices take their readings from
    /// SimulatedData (datasimulator.txt) instead of the hardware.
    /// </summary>
    public sealed class Settings
    {
        private static Settings defaultInstance = new Settings();

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        public bool DataSimulation { get; set; }
    }
}
