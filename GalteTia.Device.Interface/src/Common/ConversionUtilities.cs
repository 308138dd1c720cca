using System;

namespace GalteTia.Device.Interface.Common
{
    //Function description:
    // This set of functions change the display of data when comming from the 
    //scan or other places: temperature and pressure conversion,
    // grouped these all together to limit code changes in the future.

    public class ConversionUtilities
    {
        // converts from one temp unit to another:
        public static double ConvertTemperature(double inTemp, String inUnits, String outUnits)
        {
            // convert the input to Celsius

            double cTemp = 0;

            // Unit codes are compared exactly and case-sensitively; an unknown input unit leaves 0
            // C, so the result is 0 C expressed in the output unit.
            if (inUnits == "C")
            {
                cTemp = inTemp;
            }
            else if (inUnits == "F")
            {
                // Subtracting 32 before scaling keeps the freezing point right; for example 212 F
                // gives 100 C.
                cTemp = ((inTemp - 32) * 5 / 9);
            }
            else if (inUnits == "K")
            {
                cTemp = inTemp - 273.15;
            }

            // An unknown output unit returns 0, whatever the input value.
            double retTemp = 0;
            // convert
            if (outUnits == "C")
            {
                retTemp = cTemp;
            }
            else if (outUnits == "F")
            {
                // 1.8 equals 9/5; for example 100 C gives 212 F.
                retTemp = cTemp * 1.8 + 32;
            }
            else if (outUnits == "K")
            {
                retTemp = cTemp + 273.15;
            }

            return retTemp;
        }

        /// <summary>
        /// //converts from one pressure unit to another:
        /// </summary>
        /// <param name="inPress"></param>
        /// <param name="inUnits"></param>
        /// <param name="outUnits"></param>
        /// <returns></returns>
        public static double ConvertPressure(double inPress, String inUnits, String outUnits)
        {
            // Only kPa, mb and torr are accepted as input; psi, Hg, mmHg and atm work only as
            // output units, and any other input gives 0.
            double kPa = 0;

            if (inUnits == "kPa")
            {
                kPa = inPress;
            }
            else if (inUnits == "mb")
            {
                kPa = inPress / 10.0; // 1 kPa = 10 mbar
            }
            else if (inUnits == "torr")
            {
                // 1 torr is about 0.1333 kPa; for example 760 torr gives about 101.325 kPa.
                kPa = inPress * 0.1333224;
            }
            double retPres = 0;
            // convert
            if (outUnits == "kPa")
            {
                retPres = kPa;
            }
            else if (outUnits == "mb")
            {
                retPres = kPa * 10.0; // 1 kPa = 10 mbar
            }
            else if (outUnits == "torr")
            {
                // This is the inverse of the torr factor above, so converting from torr and back
                // returns about the same value.
                retPres = kPa * 7.500615;
            }
            else if (outUnits == "psi")
            {
                retPres = kPa * 0.145038;
            }
            else if (outUnits == "Hg" || outUnits == "mmHg")
            {
                // Both Hg and mmHg are treated as millimetres of mercury, nearly the same factor
                // as torr.
                retPres = kPa * 7.500616827041697;
            }
            else if (outUnits == "atm")
            {
                retPres = kPa * 0.009869233;
            }
            return retPres;
        }

        ///<summary> Convert from the compact array of bytes to the display "XX XX XX XX XX ".
        ///          This is a helper function used by the software versions display </summary>
        public static string RowVersionToString(System.Array array)
        {
            string retVal = "";

            for (int iPos = 0; iPos < array.Length; iPos++)
            {
                // Each element is written with ToString and followed by a space, so bytes appear
                // as decimal numbers and the string ends with a trailing space; an empty array
                // gives an empty string.
                retVal = retVal + array.GetValue(iPos).ToString() + " ";
            }
            return retVal;
        } // RowVersionToString

        ///<summary> Convert from the compact array of bytes to the display "XX XX XX XX XX ".
        ///          This is a helper function used by the software versions display </summary>
        public static string RowVersionToString(Byte[] array)
        {
            string retVal = "";

            for (int iPos = 0; iPos < array.Length; iPos++)
            {
                retVal = retVal + array.GetValue(iPos).ToString() + " ";
            }
            return retVal;
        } // RowVersionToString
    } // ConversionUtilities
}
