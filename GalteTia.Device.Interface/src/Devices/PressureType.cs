/*
 * Holds one pressure reading in kilopascals and converts it to other units through
 * ConvertPressure, inherited from ConversionUtilities. The reading is stored uncorrected in
 * mPress, taken either from raw device counts or from a kPa value, and every read applies a linear
 * correction: slope times reading plus offset. The offset, slope and current units are static, so
 * CalculatePressureCorrection or a setter on any instance changes the results of every
 * PressureType. Each unit property and Pressure go through kPa, so all of them apply the
 * correction.
 */
using System;
using GalteTia.Device.Interface.Common;

namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// Summary description for Preassure.
    /// </summary>
    public class PressureType : ConversionUtilities
    {
        /// <summary>
        /// With the default offset of 0 and slope of 1, readings are unchanged until a correction
        /// is computed or set.
        /// </summary>
        private static double mPressureOffsetCorrection = 0;
        private static double mRawPressSlopeCorrection = 1;

        private static String mCurrentUnits = "kPa";

        private double mPress;
        private UInt16 mRawPress;

        public PressureType()
        {
            mPress = 0;
        }
        /// <summary>
        /// The argument is stored as the uncorrected reading, so with an offset of 2 already set,
        /// new PressureType(100).kPa returns 102.
        /// </summary>
        public PressureType(double kPaPress)
        {
            mPress = kPaPress;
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
        public UInt16 DeviceCounts
        {
            set
            {
                mRawPress = value;
                // Converts counts to volts (×5/65535), divides by 5, adds 0.095, then divides by
                // 0.009. Before correction, 0 counts gives about 10.56 kPa and 65535 counts about
                // 121.67 kPa.
                mPress = ((float)(mRawPress) * (5d) / (65535d) / (5d) + (0.095)) / (0.009);
            }
            get
            {
                return (UInt16)(mRawPress);
            }
        }
        public double PressureOffsetCorrectionFactor
        {
            set
            {
                mPressureOffsetCorrection = value;
            }
            get
            {
                return mPressureOffsetCorrection;
            }
        }
        public double RawPressSlopeCorrectionFactor
        {
            set
            {
                // Stores only nonzero values: 0 and NaN fail both tests and are ignored, which
                // keeps the kPa setter from dividing by zero.
                if (value > 0 || value < 0)
                {
                    mRawPressSlopeCorrection = value;
                }
            }
            get
            {
                return mRawPressSlopeCorrection;
            }
        }
        public double kPa
        {
            set
            {
                // This is the inverse of the getter, so reading back returns the value set. With
                // offset 2 and slope 1, setting 100 stores 98, and kPa then reads 100.
                mPress = (value-mPressureOffsetCorrection)/mRawPressSlopeCorrection;
            }
            get
            {
                return ((mPress*mRawPressSlopeCorrection)+mPressureOffsetCorrection);
            }
        }
        public double Torr
        {
            set
            {
                // Each unit setter converts its value to kPa and assigns it through kPa, so the
                // same correction is removed before the reading is stored.
                kPa = ConvertPressure(value, Constants.torr, Constants.kilopascal);
            }
            get
            {
                return ConvertPressure(kPa, Constants.kilopascal, Constants.torr);
            }
        }
        public double mmHg
        {
            set
            {
                kPa = ConvertPressure(value, Constants.mmhg, Constants.kilopascal);
            }
            get
            {
                return ConvertPressure(kPa, Constants.kilopascal, Constants.mmhg);
            }
        }
        public double Mb
        {
            set
            {
                kPa = ConvertPressure(value, Constants.millibar, Constants.kilopascal);
            }
            get
            {
                return ConvertPressure(kPa, Constants.kilopascal, Constants.millibar);
            }
        }
        public double Atm
        {
            set
            {
                kPa = ConvertPressure(value, Constants.atm, Constants.kilopascal);
            }
            get
            {
                return ConvertPressure(kPa, Constants.kilopascal, Constants.atm);
            }
        }
        public double Psi
        {
            set
            {
                kPa = ConvertPressure(value, Constants.psi, Constants.kilopascal);
            }
            get
            {
                return ConvertPressure(kPa, Constants.kilopascal, Constants.psi);
            }
        }
        public double Hg
        {
            set
            {
                kPa = ConvertPressure(value, Constants.hg, Constants.kilopascal);
            }
            get
            {
                return ConvertPressure(kPa, Constants.kilopascal, Constants.hg);
            }
        }
        public double Pressure(String Units)
        {
            // Units is passed straight to ConvertPressure; the pressure unit codes in Constants
            // are the ones used in this class.
            return ConvertPressure(kPa, Constants.kilopascal, Units);
        }

        public double PressureCU()
        {
            // Uses the shared static units, so this call returns the same unit on every instance.
            return Pressure(mCurrentUnits);
        }

        public String PressureTextCU()
        {
            // Returns the unit code only, not a value.
            return mCurrentUnits;
        }

        /// <summary>
        /// UserEnteredPressure is read in CurrentUnits. The stored reading mPress is uncorrected.
        /// If the stored reading is zero, the slope becomes infinite or NaN.
        /// </summary>
        public void CalculatePressureCorrection(double UserEnteredPressure)
        {
            // Both results below overwrite the static fields, so the new correction applies to
            // every PressureType from this point on.
            double pressConverted = ConvertPressure(UserEnteredPressure, mCurrentUnits, Constants.kilopascal);
            // The offset is 4/7 of (user − raw) and the slope is 4/7 + 3/7·(user/raw). For raw 100
            // and user 98, the offset is about -1.143 and the slope about 0.9914, so the corrected
            // reading is 98.
            mPressureOffsetCorrection = 0.5714285714285714 * (pressConverted - mPress);
            mRawPressSlopeCorrection = 0.5714285714285714 + 0.42857142857142855 * (pressConverted / mPress);
        }
    }
}
