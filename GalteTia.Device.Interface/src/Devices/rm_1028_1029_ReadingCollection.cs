using System.Collections.Generic;

namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// A collection of RadonMonitor_1028_1029_DataType objects, implemented using List&lt;&gt;
    /// </summary>
    public class rm_1028_1029_ReadingCollection : List<RadonMonitor_1028_1029_DataType>
    {
        // NOTE: The generic List class provides all necessary functionality to implement
        // the ReadingCollection class.
    }
}
