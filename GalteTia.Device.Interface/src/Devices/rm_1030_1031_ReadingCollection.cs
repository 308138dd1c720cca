using System.Collections.Generic;

namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// A collection of RadonMonitor1030_1031_DataType objects, implemented using List&lt;&gt;
    /// </summary>
    public class rm_1030_1031_ReadingCollection : List<RadonMonitor_1030_1031_DataType>
    {
        // NOTE: The generic List class provides all necessary functionality to implement
        // the ReadingCollection class.
    }
}
