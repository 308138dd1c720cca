using System;
using System.Linq;
using System.Globalization;
namespace GalteTia.RadonMonitor.GUI
{
    /// <summary>
    /// this is functionality stripped from both the RadonMonitorOS and lifted from the RadonMonitorUS application
    /// </summary>
    internal class RadonMath
    {
        #region Common Math functionality

        CultureInfo mOSCulture = CultureInfo.CurrentCulture;
        //in order to ensure the correct handling of the barometric pressure, the preFactor must be parsed using the US
        //regional settings. this will permit the best handling of the decimal point
        readonly CultureInfo mUSCulture = new CultureInfo("en-US");
        /// <summary>
        /// Converts the ADC count to a voltage, using equation 36, page 63 of ADuC841 datasheet
        /// Vin = (ADC/4095) * Vref
        /// </summary>
        /// <param name="dblADC"></param>
        /// <returns></returns>
        private double ConvertAnalogToDigital(double dblADC)
        {
            // Scales a 12-bit count against the 2.5 V reference: 4095 gives 2.5 V and 2048 gives
            // about 1.25 V. The culture argument has no effect on a double-to-double conversion.
            double dblResult = Convert.ToDouble((dblADC / 4095) * 2.5, mUSCulture);
            return dblResult;
        }
        /// <summary>
        /// Converts the raw ADC value to temperature in Celsius.
        /// </summary>
        /// <param name="dblADC"></param>
        /// <returns></returns>
        internal double ConvertADCToTemperature(double dblADC)
        {
            // Linear count-to-degrees scale: 1000 counts gives 1000 × 610.35e-7 / 5.03 / 0.001,
            // about 12.13 °C. Zero counts gives 0 °C, so there is no offset term.
            double dblResult =
                Convert.ToDouble(((dblADC * 610.35 * 1e-07 / 5.0300) / 0.001),
                mUSCulture);
            return dblResult;
        }
        /// <summary>
        /// Converts the ADC count to a voltage, using equation 36, page 63 of ADuC841 datasheet
        /// Vin = (ADC/4095) * Vref
        /// Equation -> x = ((((Vin x 2.5)/5) + .095) / .009
        /// FORMULA  = ((((Vin x 2.5)/5) + .095) / .009) + Prefactor
        /// </summary>
        /// <param name="dblADC"></param>
        /// <param name="dblPreFactor"></param>
        /// <returns></returns>
        internal double ConvertADCToPressure(double dblADC, double dblPreFactor)
        {
                     // The voltage is multiplied by 2.5 a second time, so 4095 counts becomes 6.25
                     // here and not the 2.5 V reference.
                     double calculatedAdcToAnalog = Convert.ToDouble(ConvertAnalogToDigital(dblADC) * 2.5, mUSCulture);
                     // For 4095 counts: 6.25 / 5 = 1.25, plus 0.095 gives 1.345, and divided by
                     // 0.009 gives about 149.4 before the pre-factor is added.
                     double value = Convert.ToDouble((((calculatedAdcToAnalog / 5) + .095) / .009), mUSCulture);
                     return Convert.ToDouble(value + dblPreFactor, mUSCulture);
        }
        /// <summary>
        /// Estimates the voltage of the Battery
        /// Between the battery and the analog channel is a resistor divider.
        /// By using internal 2.5V reference and the 2 to 1 resistor divider
        /// We can reliably calculate the battery voltage by 
        /// dividing the ADCVin by 2 see page 63 of ADuC841 datasheet
        /// </summary>
        /// <param name="dblAdc"></param>
        /// <returns></returns>
        internal double GetBatteryVoltage(double dblAdc)
        {
            // The sensed voltage is doubled to undo the 2:1 divider, so 4095 counts reports 5.0 V
            // and 2048 counts about 2.5 V.
            double voltage = Convert.ToDouble(ConvertAnalogToDigital(dblAdc), mUSCulture);
            return Convert.ToDouble(voltage * 2, mUSCulture);
        }
        //V = (f_0-f)(S/10)
        //where
        //V is the relative humidity voltage
        //f_0 is the 0%RH frequency
        //f is the measured frequency
        //S is the sensor slope
        internal double GetRelativeHumidity(double dblOffset, double dblFrequency, double dblSlope)
        {
            //V = (f_0-f)S/10
            return Convert.ToDouble((dblOffset - dblFrequency) * dblSlope / 10, mUSCulture);
        }
        #endregion

    }
}
