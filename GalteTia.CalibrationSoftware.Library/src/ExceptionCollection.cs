/*
 * A List<Exception> under its own type name, adding no members.
 */
using System;
using System.Collections.Generic;

namespace GalteTia.CalibrationSoftware.Library
{
    public class ExceptionCollection : List<Exception>
    {
    }
}
