/*
 * Calibration and electrometer settings held as plain data. CalibrationSettingsType and
 * LabCalibrationSettingsType each start with a two-element factor array set to zero and three
 * timestamps taken from the clock at construction. Only the first of the two adds a comment text,
 * which starts empty. ElectrometerConstantsType wraps byte, unsigned 16-bit and signed 16-bit
 * fields in properties, two of which are alternate names for another field, and its Init sets them
 * all to zero. ElectrometerThresholdsType has no members.
 */
using System;

namespace GalteTia.Device.Interface.Devices
{
    public class CalibrationSettingsType
    {
        /// <summary>
        /// Has two elements after construction, both zero; 0 and 1 are the only valid indexes
        /// unless the field is assigned a new array.
        /// </summary>
        public double[] dblCalibrationFactors;
        public DateTime calDate;
        public DateTime calTime;
        public DateTime calDateTime;
        public string calComments;

        public CalibrationSettingsType()
        {
            // The array must exist before Init runs, because Init writes both of its elements;
            // reversing these two lines would throw a NullReferenceException.
            dblCalibrationFactors = new double[2];
            Init();
        }

        private void Init()
        {
            dblCalibrationFactors[0] = 0;
            dblCalibrationFactors[1] = 0;
            // Each of the three timestamps reads DateTime.Now separately, so they can differ by a
            // few ticks rather than being one identical value.
            calDate = DateTime.Now;
            calTime = DateTime.Now;
            calDateTime = DateTime.Now;
            // Starts empty rather than null, so a new instance's comment can be appended to or
            // measured without a null check.
            calComments = "";
        }
    }
    public class LabCalibrationSettingsType
    {
        public double[] dblCalibrationFactors;
        public DateTime calDate;
        public DateTime calTime;
        public DateTime calDateTime;

        /// <summary>
        /// Built the same way as CalibrationSettingsType, but it has no comment field to set.
        /// </summary>
        public LabCalibrationSettingsType()
        {
            dblCalibrationFactors = new double[2];
            Init();
        }

        private void Init()
        {
            dblCalibrationFactors[0] = 0;
            dblCalibrationFactors[1] = 0;
            calDate = DateTime.Now;
            calTime = DateTime.Now;
            calDateTime = DateTime.Now;
        }
    }

    /// <summary>
    /// Byte properties hold 0–255, UInt16 ones 0–65535, and the Int16 ones ADCT0, ADCT1 and DeltaT
    /// hold −32768 to 32767. No property checks or clamps its input.
    /// </summary>
    public class ElectrometerConstantsType
    {
        private System.Byte fieldDischargePulseTime;
        private System.Byte fieldASTDelay;
        private System.UInt16 fieldPulseDelayCheck;
        private System.Byte fieldNULLDacEnable;
        private System.UInt16 fieldPulsesToMeasureBeforeUpdate;
        private System.Byte fieldConstant10;
        private System.Byte fieldConstant11;
        private System.Byte fieldConstant12;
        private System.UInt16 fieldConstant13;

        private System.Int16 fieldADCT0;
        private System.Int16 fieldADCT1;
        private System.Int16 fieldDeltaT;

        public System.Byte DischargePulseTime
        {
            get
            {
                return fieldDischargePulseTime;
            }
            set
            {
                fieldDischargePulseTime = value;
            }
        }

        public System.Byte ASTDelay
        {
            get
            {
                return fieldASTDelay;
            }
            set
            {
                fieldASTDelay = value;
            }
        }

        public System.UInt16 PulseDelayCheck
        {
            get
            {
                return fieldPulseDelayCheck;
            }
            set
            {
                fieldPulseDelayCheck = value;
            }
        }

        public System.Byte NULLDacEnable
        {
            get
            {
                return fieldNULLDacEnable;
            }
            set
            {
                fieldNULLDacEnable = value;
            }
        }

        /// <summary>
        /// HighVoltageCheck reads and writes fieldNULLDacEnable, the same field as NULLDacEnable,
        /// so setting either one changes both. For example, NULLDacEnable = 1 makes
        /// HighVoltageCheck return 1.
        /// </summary>
        public System.Byte HighVoltageCheck
        {
            get
            {
                return fieldNULLDacEnable;
            }
            set
            {
                fieldNULLDacEnable = value;
            }
        }
        public System.UInt16 PulsesToMeasureBeforeUpdate
        {
            get
            {
                return fieldPulsesToMeasureBeforeUpdate;
            }
            set
            {
                fieldPulsesToMeasureBeforeUpdate = value;
            }
        }

        /// <summary>
        /// pVal reads and writes fieldPulsesToMeasureBeforeUpdate, so setting pVal = 500 makes
        /// PulsesToMeasureBeforeUpdate return 500, and the reverse.
        /// </summary>
        public System.UInt16 pVal
        {
            get
            {
                return fieldPulsesToMeasureBeforeUpdate;
            }
            set
            {
                fieldPulsesToMeasureBeforeUpdate = value;
            }
        }

        public System.Byte Constant10
        {
            get
            {
                return fieldConstant10;
            }
            set
            {
                fieldConstant10 = value;
            }
        }

        public System.Byte Constant11
        {
            get
            {
                return fieldConstant11;
            }
            set
            {
                fieldConstant11 = value;
            }
        }

        public System.Byte Constant12
        {
            get
            {
                return fieldConstant12;
            }
            set
            {
                fieldConstant12 = value;
            }
        }
        public System.UInt16 Constant13
        {
            get
            {
                return fieldConstant13;
            }
            set
            {
                fieldConstant13 = value;
            }
        }

        public System.Int16 ADCT0
        {
            get
            {
                return fieldADCT0;
            }
            set
            {
                fieldADCT0 = value;
            }
        }

        public System.Int16 ADCT1
        {
            get
            {
                return fieldADCT1;
            }
            set
            {
                fieldADCT1 = value;
            }
        }

        public System.Int16 DeltaT
        {
            get
            {
                return fieldDeltaT;
            }
            set
            {
                fieldDeltaT = value;
            }
        }

        /// <summary>
        /// Sets every field to zero through the properties; the alias lines write the shared fields
        /// a second time. A new instance already has these zeros as field defaults, and no
        /// constructor here calls Init, so it serves to reset an object that has been used.
        /// </summary>
        public void Init()
        {
            DischargePulseTime = 0;
            ASTDelay = 0;
            PulseDelayCheck = 0;
            NULLDacEnable = 0;
            HighVoltageCheck = 0;
            PulsesToMeasureBeforeUpdate = 0;
            pVal = 0;
            Constant10 = 0;
            Constant11 = 0;
            Constant12 = 0;
            Constant13 = 0;
            ADCT0 = 0;
            ADCT1 = 0;
            DeltaT = 0;
        }
    }
    public class ElectrometerThresholdsType
    {
    }
}
