using System;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// Simluated data from a CSV based on a scan.
    /// </summary>
    public class SimulatedData
    {
        /// <summary>
        /// Each element is one tab-separated row of the simulation file; it stays null unless
        /// simulation is enabled and the file exists.
        /// </summary>
        private string[] m_strData;
        private int m_iDataLength;
        private int m_iDataIndex = 1; // 0 is the line with column header text

        /// <summary>
        /// Construction
        /// </summary>
        public SimulatedData()
        {
            // Attempt to load in the simulation data
            try
            {
                if (Properties.Settings.Default.DataSimulation)
                {
                    String fpath = Path.Combine(Application.StartupPath, "datasimulator.txt");
                    if (File.Exists(fpath))
                    {
                        m_strData = File.ReadAllLines(fpath);
                        m_iDataLength = m_strData.Length;

                        Debug.WriteLine("Loaded data simulation file");
                    }
                }
            }
            catch (Exception excp)
            {
                Debug.WriteLine("Unable to load data simulation file - {0}", excp);
            }
        }

        /// <summary>
        /// reset to the begining
        /// </summary>
        public void Reset()
        {
            m_iDataIndex = 1; // Start at line 1, zero is the line with column header text.
        }

        /// <summary>
        /// Recover the next data update
        /// </summary>
        public WaterTankUpdate Next
        {
            get
            {
                ThreeDSUpdate update = new ThreeDSUpdate(PCEMeasurementMode.LowCurrent);
                // Splits on tabs only, so the row must hold at least 25 fields (index 24 is read)
                // or an index exception is thrown.
                String[] array = Regex.Split(m_strData[m_iDataIndex], "\t");
                // The update built two lines up is replaced here, so only this instance is filled
                // and returned.
                update = new ThreeDSUpdate(PCEMeasurementMode.LowCurrent);

                ThreeDSPosition pos = (ThreeDSPosition)update.Position;
                pos.X_cm = StrToDecimal(array[0]);
                pos.Y_cm = StrToDecimal(array[1]);
                pos.Z_cm = StrToDecimal(array[2]);
                // The sequence is the file line number, so the first row after the header is
                // sequence 1.
                update.Sequence = m_iDataIndex;
                update.DeltaPrevious = StrToDecimal(array[3]);

                update.Update.PulseCount = (uint)StrToInt(array[7]);
                update.Sensors.SetHighVoltageVolts((ushort)StrToInt(array[8]));

                // Column 9 is scaled by 10000; for example 0.25 becomes 2500.
                update.Update.PCETimer = StrToDecimal(array[9]) * 10000;

                update.Update.Channel0PulseSize = StrToInt(array[11]);
                update.Update.Channel0_TimedMeasurement = StrToInt(array[12]);
                update.Update.Channel0NumberOfBuckets = StrToInt(array[13]);
                update.Update.Channel0TotalMeasurement = StrToInt(array[14]);
                // The corrected total is taken from the same column as the raw total, column 14;
                // column 15 is never read.
                update.Update.Channel0TotalMeasurementCorrected = StrToInt(array[14]);
                update.Update.Channel0NumberOfUpdates = (uint)StrToInt(array[16]);
                update.Update.Channel0NumberOfUpdatesBucketCharge = (uint)StrToInt(array[17]);

                update.Update.Channel1PulseSize = StrToInt(array[18]);
                update.Update.Channel1_TimedMeasurement = StrToInt(array[19]);
                update.Update.Channel1NumberOfBuckets = StrToInt(array[20]);
                update.Update.Channel1TotalMeasurement = StrToInt(array[21]);
                // As for channel 0, the corrected total repeats column 21 and column 22 is never
                // read.
                update.Update.Channel1TotalMeasurementCorrected = StrToInt(array[21]);
                update.Update.Channel1NumberOfUpdates = (uint)StrToInt(array[23]);
                update.Update.Channel1NumberOfUpdatesBucketCharge = (uint)StrToInt(array[24]);

                m_iDataIndex = m_iDataIndex + 1;
                // Bit 4 is set only on the row that reaches the last line; a later call without
                // Reset reads past the end and throws.
                if (m_iDataIndex == m_iDataLength)
                {
                    update.Update.StatusFlag |= (1 << 4); // Scan completed
                }

                return update;
            }
        }

        /// <summary>
        /// The current line index in the simulation file
        /// </summary>
        public int CurrentIndex
        {
            get
            {
                return m_iDataIndex;
            }
        }

        /// <summary>
        /// The length of the loaded simulation file
        /// </summary>
        public int DataLength
        {
            get
            {
                return m_iDataLength;
            }
        }

        /// <summary>
        /// Convert a string into a decimal.
        /// </summary>
        /// <param name="str"></param>
        /// <returns>The value represented by the string., 0 on error</returns>
        private Decimal StrToDecimal(string str)
        {
            Decimal dv = 0;

            if (!Decimal.TryParse(str, out dv))
            {
                dv = 0;
            }

            return dv;
        }

        /// <summary>
        /// convert a value to an integer
        /// </summary>
        /// <param name="str"></param>
        /// <returns>The value of the string, 0 if there was an error.</returns>
        private int StrToInt(string str)
        {
            int iv = 0;

            if (!int.TryParse(str, out iv))
            {
                iv = 0;
            }

            return iv;
        }
    }
}
