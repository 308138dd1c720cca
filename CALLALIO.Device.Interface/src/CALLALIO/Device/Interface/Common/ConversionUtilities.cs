using System;
using System.Linq;

namespace CALLALIO.Device.Interface.Common
{
    /// <summary>
    /// The conversion utilities class.  This is used to convert temperature and pressure.
    /// </summary>
    public class ConversionUtilities
    {
        /// <summary>
        /// A method that converts a temperature from one unit to another
        /// </summary>
        /// <param name="inTemp">The temperature to convert</param>
        /// <param name="inUnits">The current units.</param>
        /// <param name="outUnits">The units to convert to</param>
        public static double ConvertTemperature(double inTemp, string inUnits, string outUnits)
        {
            //local vars
            double inC = 0;
            // Stays 0 when outUnits is not one of "C", "F" or "K". An unknown inUnits likewise
            // leaves the normalised value at 0, so unknown units return 0 or its conversion and
            // never throw. The unit codes are case-sensitive.
            double outC = 0;

            //normalize the input in Celcius
            if (inUnits == "C")
                inC = inTemp;
            else if (inUnits == "F")
                inC = (inTemp - 32) * ((double)5 / 9);
            else if (inUnits == "K")
                inC = inTemp - 273.15;

            //convert from Celcius to outUnits
            if (outUnits == "C")
                outC = inC;
            else if (outUnits == "F")
                outC = (inC * 9 / 5) + 32;
            else if (outUnits == "K")
                outC = inC + 273.15;

            //return the result
            return outC;
        }

        /// <summary>
        /// A method that converts a pressure from one unit to another
        /// </summary>
        /// <param name="inPress">The pressure to convert</param>
        /// <param name="inUnits">The current units.</param>
        /// <param name="outUnits">The units to convert to</param>
        public static double ConvertPressure(double inPress, string inUnits, string outUnits)
        {
            //local vars
            double inkPa = 0;
            // Falls back to 0 for any output unit not listed. Input accepts only "kPa", "mb" and
            // "torr", so a "psi" or "atm" input is read as 0 kPa. Example: 1013.25 mb becomes
            // 101.325 kPa, which is about 14.696 psi.
            double outPress = 0;

            //normalize the input in kPa
            if (inUnits == "kPa")
                inkPa = inPress;
            else if (inUnits == "mb")
                inkPa = inPress / 10;
            else if (inUnits == "torr")
                inkPa = inPress * 0.1333224 ;

            //convert from kPa to outUnits
            if (outUnits == "kPa")
                outPress = inkPa;
            else if (outUnits == "mb")
                outPress = inkPa * 10;
            else if (outUnits == "torr")
                outPress = inkPa * 7.500615;
            else if (outUnits == "psi")
                outPress = inkPa * 0.145038;
            else if (outUnits == "Hg" || outUnits == "mmHg")
                outPress = inkPa * 7.500616827041697;
            else if (outUnits == "atm")
                outPress = inkPa * 0.009869233;

            //return the result
            return outPress;
        }

        /// <summary>
        /// This converts am array of any type into a string
        /// </summary>
        /// <param name="array">The array to convert to a string</param>
        /// <returns>A string containing all array values</returns>
        public static string RowVersionToString(Array array)
        {
            // Each element is followed by a space, so the result keeps a trailing space and an
            // empty array gives "". A null element throws NullReferenceException.
            string str = "";

            for (int i = 0; i < array.Length; i++)
            {
                str = str + array.GetValue(i).ToString() + " ";
            }

            return str;
        }

        /// <summary>
        /// Takes a byte array, so the values are printed in decimal, e.g. { 1, 255 } gives "1 255
        /// ".
        /// </summary>
        public static string RowVersionToString(byte[] array)
        {
            string str = "";

            for (int i = 0; i < array.Length; i++)
            {
                str = str + array.GetValue(i).ToString() + " ";
            }

            return str;
        }


    }
}
