/*
 * Holds the inputs, readings and results of one calibration run as settable properties, with no
 * logic beyond resetting them. The constructor sets only the Veriteq file name and the insert
 * identity. Every array and every other string property therefore stays null until InitializeData
 * runs or a caller assigns it. InitializeData resets each property to zero, empty or a new
 * fixed-length array, so calling it again on the same instance discards earlier readings.
 */
using System;

namespace GalteTia.CalibrationSoftware.Library
{
    public class CalibrationTest
    {
        public CalibrationTest()
        {
            this.VeriteqFile = string.Empty;
            this.IdentityColumnOfLastInsert = 0;
        }
        public string TechID {get;set;}
        public string RadonSource { get; set; }
        public string CanID { get; set; }

        public ulong[] SelectedSystems { get; set; }
        public ulong[] ScalarRAWCounts { get; set; }
        public ulong[] ScalarBackGroundCounts { get; set; }

        public Int32[] AlphaBackGroundCounts { get; set; }
        public Int32[] AlphaRadonCounts { get; set; }

        public Double[] ScalarCalibrationFactors { get; set; }
        public DateTime[] ScalarCalibrationFactorDates { get; set; }
        public ulong[] ScalarCellNumbers { get; set; }
        public ulong[] ScalarNumbers { get; set; }

        /// <summary>
        /// Until InitializeData or a caller assigns them, these DateTime properties hold
        /// DateTime.MinValue, and the doubles hold zero.
        /// </summary>
        public DateTime StartCalibrationTime { get; set; }
        public double StartCalibrationTemperature { get; set; }
        public double StartCalibrationPressure { get; set; }
        public double StartCalibrationHumidity { get; set; }
        public DateTime EndFlushTime { get; set; }
        public double EndFlushTemperature { get; set; }
        public double EndFlushHumidity { get; set; }
        public DateTime RadonInTime { get; set; }
        public DateTime GrabSampleTime { get; set; }
        public double GrabSampleConcentration { get; set; }
        public DateTime ScalarStartDateTime { get; set; }
        public double EndTestTemperature { get; set; }
        public double EndTestPressure { get; set; }
        public double EndTestHumidity { get; set; }
        public DateTime EndTestTime { get; set; }
        public string CalibrationTime {get;set;}
        public int FirstBackgroundInterval {get;set;}
        public int LastBackgroundInterval {get;set;}
        public int FirstCalibrationInterval {get;set;}
        public int LastCalibrationInterval {get;set;}
        public double E1 {get;set;}
        public double E2 {get;set;}
        public double E3 {get;set;}
        public double E4 {get;set;}
        public double E5 {get;set;}
        public string VeriteqFile {get;set;}
        /// <summary>
        /// Both values come from getters with no setter, so they cannot be assigned and
        /// InitializeData leaves them alone.
        /// </summary>
        public double Lamda { get { return 0.00756505; } }  //decay constant of Radon
        public double ChamberCountRate { get { return 2.71828182; } }  //base of the natural logarithm
        public double[] CalibrationVariables { get; set; }
        public string[] Errors { get; set; }
        public string ErrorCodes { get; set; }

        public double[] NewCalibrationFactors { get; set; }
        public int IdentityColumnOfLastInsert { get; set; }
        public void InitializeData()
        {
            this.TechID = string.Empty;
            this.RadonSource = string.Empty;
            this.CanID = string.Empty;
            
            // The array lengths set here fix the valid index ranges: 0 to 1 for selected systems
            // and 0 to 3 for the scalar arrays. Any index outside its range throws
            // IndexOutOfRangeException.
            this.SelectedSystems = new ulong[2];
            this.ScalarRAWCounts = new ulong[4];
            this.ScalarBackGroundCounts = new ulong[4];
            // The alpha count arrays take six entries, indexes 0 to 5, unlike the four-entry
            // scalar arrays.
            this.AlphaBackGroundCounts = new Int32[6];
            this.AlphaRadonCounts = new Int32[6];
            this.ScalarCalibrationFactors = new Double[4];
            this.ScalarCalibrationFactorDates = new DateTime[4];
            this.ScalarCellNumbers = new ulong[4];

            this.ScalarNumbers = new ulong[4];
            // new DateTime() equals DateTime.MinValue, so a time still equal to MinValue after a
            // run was never recorded.
            this.StartCalibrationTime = new DateTime();
            this.StartCalibrationTemperature = 0;
            this.StartCalibrationPressure = 0;
            this.StartCalibrationHumidity = 0;
            this.EndFlushTime = new DateTime();
            this.EndFlushTemperature = 0;
            this.EndFlushHumidity = 0;
            this.RadonInTime = new DateTime();
            this.GrabSampleTime = new DateTime();
            this.GrabSampleConcentration = 0;
            this.ScalarStartDateTime = new DateTime();
            this.EndTestTemperature = 0;
            this.EndTestPressure = 0;
            this.EndTestHumidity = 0;
            this.EndTestTime = new DateTime();
            this.CalibrationTime = string.Empty;

            this.FirstBackgroundInterval = 0;
            this.LastBackgroundInterval = 0;
            this.FirstCalibrationInterval = 0;
            this.LastCalibrationInterval = 0;

            this.E1 = 0;
            this.E2 = 0;
            this.E3 = 0;
            this.E4 = 0;
            this.E5 = 0;
            this.VeriteqFile = string.Empty;
            // CalibrationVariables gets four slots while NewCalibrationFactors below gets six, so
            // loops over one cannot reuse the other's length.
            this.CalibrationVariables = new Double[4];
            // new string[6] fills every slot with null, so each slot is set to empty to make reads
            // and concatenation on any error slot null-free.
            this.Errors = new string[6];
            this.Errors[0] = string.Empty;
            this.Errors[1] = string.Empty;
            this.Errors[2] = string.Empty;
            this.Errors[3] = string.Empty;
            this.Errors[4] = string.Empty;
            this.Errors[5] = string.Empty;
            this.ErrorCodes = string.Empty;

            this.NewCalibrationFactors = new Double[6];
            this.IdentityColumnOfLastInsert = 0;
            // These three properties are declared after this method but are reset here as well, so
            // they too start at zero after each call.
            this.NewHumiditySlope = 0;
            this.NewHumidityOffSet = 0;
            this.PressureCorrectionOffSetFactor = 0;
        }
        //NewHumiditySlope
        public Double NewHumiditySlope { get; set; }
        //NewHumidityOffSet
        public Double NewHumidityOffSet { get; set; }
        //PressureCorrectionOffSetFactor
        public Double PressureCorrectionOffSetFactor { get; set; }
    }
}
