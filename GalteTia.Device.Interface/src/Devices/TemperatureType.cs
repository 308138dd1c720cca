using System;
using GalteTia.Device.Interface.Common;

namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// Summary description for Temperature.
    /// </summary>
    public class TemperatureType:ConversionUtilities
    {
        /// <summary>
        /// The correction and the units are static, so one calibration is shared by every
        /// TemperatureType instance, internal and external alike.
        /// </summary>
        private static double mTempCorrection = 0;
        private static String mCurrentUnits = "C";

        private double mTemp;
        private UInt16 mRawTemp;

        public TemperatureType()
        {
            mTemp = 0;
        }

        // Used for importing scans
        public TemperatureType(double CelciusTemp)
        {
            mTemp = CelciusTemp;
        }

        public double TempCorrectionFactor
        {
            set
            {
                mTempCorrection = value;
            }
            get
            {
                return mTempCorrection;
            }
        }

        public String CurrentUnits
        {
            set
            {
                mCurrentUnits = value;
            }
            get
            {
                return mCurrentUnits;
            }
        }

        public UInt16 InternalSendorDeviceCounts
        {
            set
            {
                mRawTemp = value;
                // Maps 0–65535 counts to 0–5 V, then scales at 10 °C per volt. For example, 32768
                // counts is about 2.5 V, which gives about 25.0 °C.
                mTemp = ((float)(mRawTemp) * (5d) / (65535d)) * (10d);
            }
            get
            {
                return mRawTemp;
            }
        }

        public UInt16 ExternalSensorDeviceCounts
        {
            set
            {
                //Resistance before box 4.8 is 102627 ohms and after
                //the box is 106800 ohms. The measured voltage is the
                //voltage across the thermistor. We should probably add a
                //divide by 2 precision resistor on our new board.
                mRawTemp = value;
                // An exponential thermistor fit that falls as counts rise. At 0 counts it gives
                // 103.94 °C, and at 20000 counts about 42.84 °C.
                mTemp = 103.94*Math.Exp(-0.0000442*(float)(mRawTemp));
            }
            get
            {
                return mRawTemp;
            }
        }

        //These three temperature values are now corrected at set time
        public double Celsius
        {
            set
            {
                // The setter subtracts the correction so that the getter, which adds it back,
                // returns exactly the value that was set.
                mTemp = value - mTempCorrection;
            }
            get
            {
                return mTemp + mTempCorrection;
            }
        }

        public double Fahrenheit
        {
            set
            {
                Celsius = ConvertTemperature(value, Constants.Fahrenheit, Constants.Celsius);
            }
            get
            {
                return ConvertTemperature(Celsius, Constants.Celsius, Constants.Fahrenheit);
            }
        }

        public double Kelvin
        {
            get
            {
                return ConvertTemperature(Celsius, Constants.Celsius, Constants.Kelvin);
            }
            set
            {
                Celsius = ConvertTemperature(value, Constants.Kelvin, Constants.Celsius);
            }
        }

        public double Temperature(String Units)
        {
            return ConvertTemperature(Celsius, Constants.Celsius, Units);
        }

        public double TemperatureCU()
        {
            return Temperature(mCurrentUnits);
        }

        public String TemperatureTextCU()
        {
            return mCurrentUnits;
        }

        /// <summary>
        /// The correction is the user's value in Celsius minus the stored reading. Afterwards
        /// Celsius = mTemp + correction. The user's units come from CurrentUnits, which must be set
        /// first.
        /// </summary>
        public void CalculateTemperatureCorrection(double UserEnteredTemperature)
        {
            double tempConverted = ConvertTemperature(UserEnteredTemperature, mCurrentUnits, Constants.Celsius);
            mTempCorrection = tempConverted - mTemp;
        }
    }
}
