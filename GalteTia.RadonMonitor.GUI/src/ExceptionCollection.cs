using System;
using System.Collections.Generic;

namespace GalteTia.RadonMonitor.GUI
{
    /// <summary>
    /// Supports generating multipple exceptions.
    /// </summary>
    public class ExceptionCollection : List<Exception> { }
}
