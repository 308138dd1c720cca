/*
 * Talks to a radon monitor over USB: reads its identity, calibration, company details, clock and
 * up to two stored tests into the form's labels, summaries and TestResults objects, and writes
 * company details and the clock back. Each action gets an open device from
 * SearchAndConnectToUsbDevice, which keeps it in m_RadonDevice, and closes the port in a finally
 * block, so the port is held only for that one action. GetAllDataFromMonitor does not connect by
 * itself, so its caller must have opened m_RadonDevice first. For each test, ReadTestFromMonitor
 * reads the series its chart plotted, so BuildChart must run for that test before it does.
 */
using System;
using System.Windows.Forms;
using GalteTia.CalibrationSoftware.Library;
using GalteTia.Device.Interface.Common;
using GalteTia.Device.Interface.Devices;
using GalteTia.RadonMonitor.GUI.Properties;
using eOpenBy = GalteTia.Device.Interface.Communications.USBCommFTDI.eOpenBy;

namespace GalteTia.RadonMonitor.GUI
{
    public partial class FormMain : Form
    {
        #region Device Connection

        /// <summary>
        /// Opens the monitor chosen in the device list the way EventLoadComboWithDevices opened it:
        /// a new device opened by its position among the attached monitors, which is also its
        /// position in the list. m_RadonDevice keeps the open device; false when none is open.
        /// </summary>
        private bool SearchAndConnectToUsbDevice()
        {
            try
            {
                // Closes the port held by the previous device object before m_RadonDevice is
                // replaced, so the old instance does not keep the port.
                if ((m_RadonDevice != null) && (m_RadonDevice.IsConnected))
                {
                    m_RadonDevice.ClosePort();
                }

                // GetRadonMonitors reaches the FTDI layer through m_RadonDevice.
                m_RadonDevice = new RadonMonitorDevice(PortType.PCUsb);
                // The list and DeviceComboBox are expected to be in the same order, because one
                // index picks both the combo entry and the monitor to open.
                var radonMonitors = GetRadonMonitors();
                var index = DeviceComboBox.SelectedIndex;
                // SelectedIndex is -1 when nothing is selected, and the list can be shorter than
                // the combo if a monitor was unplugged after the combo was filled. In both cases
                // the unopened new device stays in m_RadonDevice and the caller gets false.
                if ((index < 0) || (index >= radonMonitors.Count))
                {
                    return false;
                }

                // The same index is both the open position and the entry passed to OpenDevice.
                m_RadonDevice.OpenDevice(eOpenBy.OpenEx, index, radonMonitors[index]);
                // Returns the device's own IsConnected state rather than true, so an open that
                // fails without throwing still reports false.
                return m_RadonDevice.IsConnected;
            }
            catch (Exception ex)
            {
                // The exception is logged but not shown; callers only see false and show their own
                // not-detected message.
                var logError = new LogError();
                logError.WriteEntry(ex);
                return false;
            }
        }

        #endregion

        #region Get Data

        /// <summary>
        /// Reads the connected monitor into the Inspection page, then each test from pFirstTest to
        /// 2 into its summary, its chart and the test objects the reports print.
        /// </summary>
        private void GetAllDataFromMonitor(int pFirstTest)
        {
            try
            {
                // IncrementProgressBar is passed 25 after the device reads, 40 after the
                // Inspection page, then 40 + 25 × testNumber, which is 65 for test 1 and 90 for
                // test 2.
                DisplayProgressBar();

                // Each Get call must run before RadonMonitorDeviceInfo is read below, because that
                // object is where the answers are collected.
                m_RadonDevice.GetUnitID();
                m_RadonDevice.GetVersion();
                m_RadonDevice.GetSerialNumber();
                m_RadonDevice.GetCalFactors();
                m_RadonDevice.GetCalibrationDate();
                m_RadonDevice.GetBatteryVoltage();
                m_RadonDevice.GetCompanyInfo();
                m_RadonDevice.GetDateTime();
                IncrementProgressBar(25);

                var info = m_RadonDevice.RadonMonitorDeviceInfo;

                // RadonModel is filled from UnitID as well, and PCDatetime is taken after the
                // reads, not when the call started.
                mTestHeader = new TestResults
                {
                    UnitId = info.UnitID,
                    RadonModel = info.UnitID,
                    SerialNumber = info.SerialNumber,
                    SoftwareVersion = Application.ProductVersion,
                    EmbeddedSoftwareVersion = info.Version.ToString(mOSCulture),
                    PCDatetime = DateTime.Now,
                    LocalMonitorDatetime = MonitorDateTime(info),
                    CompanyName = info.CompanyName,
                    Address1 = info.Address1,
                    Address2 = info.Address2,
                    City = info.City,
                    State = info.State,
                    ZIP = info.Zipcode,
                    Phone = info.Phone,
                    License = info.License,
                    PIN = info.PinNumber
                };

                lblUnitID.Text = mTestHeader.RadonModel;
                lblSerial_No.Text = mTestHeader.SerialNumber;

                // The monitor sends the battery as its raw ADC count.
                var radonMath = new RadonMath();
                var batteryVoltage = radonMath.GetBatteryVoltage(info.BatteryVoltage);
                // For example, 3.6123 becomes "3.61 V", with the decimal separator of mOSCulture.
                // The US and OS fields get the same string.
                mTestHeader.USBatteryVoltage = string.Format(mOSCulture, "{0:0.00} V", batteryVoltage);
                mTestHeader.OSBatteryVoltage = mTestHeader.USBatteryVoltage;
                lblBatteryVoltageDisplay.Text = mTestHeader.USBatteryVoltage;

                // Past-due calibration is announced from here through RaiseOverDueCalibrationEvent.
                lblCalibrationDateDisplay.Text = m_BusinessLayer.FormatCalibratrionDate(info.CalibrationDate);
                // The date is parsed back from the label text, so the business layer's format must
                // parse under mOSCulture. If it does not, the FormatException leaves this method
                // after the finally block closes the port.
                mTestHeader.LocalCalibrationDate = Convert.ToDateTime(lblCalibrationDateDisplay.Text, mOSCulture);

                // Through decimal, so a factor sent as 2.71 shows as 2.71 and not as the float's
                // nearest double.
                var factors = info.CalibrationFactors;
                // Needs at least six factors, or an IndexOutOfRangeException ends the read.
                // Converting a float to decimal keeps at most seven significant digits, which is
                // what drops the float's binary tail.
                mCF = new TestResults.CalibrationFactors
                {
                    CalibrationFactor1 = (double)(decimal)factors[0],
                    CalibrationFactor2 = (double)(decimal)factors[1],
                    CalibrationFactor3 = (double)(decimal)factors[2],
                    CalibrationFactor4 = (double)(decimal)factors[3],
                    CalibrationFactor5 = (double)(decimal)factors[4],
                    CalibrationFactor6 = (double)(decimal)factors[5]
                };
                // The m_CalibrationFactor fields hold the same values as mCF. The labels below are
                // formatted from those fields, for example "1:  2.71".
                m_CalibrationFactor1 = mCF.CalibrationFactor1;
                m_CalibrationFactor2 = mCF.CalibrationFactor2;
                m_CalibrationFactor3 = mCF.CalibrationFactor3;
                m_CalibrationFactor4 = mCF.CalibrationFactor4;
                m_CalibrationFactor5 = mCF.CalibrationFactor5;
                m_CalibrationFactor6 = mCF.CalibrationFactor6;
                lblCalFactor1.Text = $"1:  {m_CalibrationFactor1.ToString(mOSCulture)}";
                lblCalFactor2.Text = $"2:  {m_CalibrationFactor2.ToString(mOSCulture)}";
                lblCalFactor3.Text = $"3:  {m_CalibrationFactor3.ToString(mOSCulture)}";
                lblCalFactor4.Text = $"4:  {m_CalibrationFactor4.ToString(mOSCulture)}";
                lblCalFactor5.Text = $"5:  {m_CalibrationFactor5.ToString(mOSCulture)}";
                lblCalFactor6.Text = $"6:  {m_CalibrationFactor6.ToString(mOSCulture)}";

                txtCompany.Text = mTestHeader.CompanyName;
                txtAddress1.Text = mTestHeader.Address1;
                txtAddress2.Text = mTestHeader.Address2;
                txtCity.Text = mTestHeader.City;
                txtState.Text = mTestHeader.State;
                txtZIP.Text = mTestHeader.ZIP;
                txtPhone.Text = mTestHeader.Phone;
                txtLicense.Text = mTestHeader.License;
                txtPIN.Text = mTestHeader.PIN;
                lblDisplayMonitorDateTime.Text = mTestHeader.LocalMonitorDatetime.ToString(mOSCulture);
                IncrementProgressBar(40);

                // Both tests are reset on every call, even when pFirstTest is 2. In that case test
                // 1 is left with no readings, a default StartDateLocal and zero intervals.
                mTest1 = new TestResults { TestNumber = 1 };
                mTest2 = new TestResults { TestNumber = 2 };
                m_colMeasurementsTest1 = new TestResults.MeasurementDataCollection();
                m_colMeasurementsTest2 = new TestResults.MeasurementDataCollection();

                // pFirstTest 1 reads both tests and 2 reads only test 2. Any value above 2 skips
                // the loop, and testNumber is narrowed to byte for BuildChart.
                for (var testNumber = pFirstTest; testNumber <= 2; testNumber++)
                {
                    // The chart reads the test's header and records from m_RadonDevice, so both
                    // are at hand on the device once it is drawn.
                    BuildChart((byte)testNumber);

                    var chart = 1 == testNumber ? radon1030Chart1 : radon1030Chart2;
                    var results = 1 == testNumber ? mTest1 : mTest2;
                    var measurements = 1 == testNumber ? m_colMeasurementsTest1 : m_colMeasurementsTest2;
                    ReadTestFromMonitor(testNumber, chart, results, measurements);

                    // A test with no readings leaves its summary control as it was.
                    if (results.NumberOfMeasurements > 0)
                    {
                        PopulateTestSummary(1 == testNumber ? Test1Summary : Test2Summary, results, measurements);
                    }
                    IncrementProgressBar(40 + 25 * testNumber);
                }

                // These fields are copied after the loop, so a test that was skipped or is empty
                // contributes default values here.
                m_StartDateTest1 = mTest1.StartDateLocal;
                m_StartDateTest2 = mTest2.StartDateLocal;
                m_TestDurationTest1 = mTest1.TestDuration;
                m_TestDurationTest2 = mTest2.TestDuration;
                m_MeasurementIntervalTest1 = mTest1.MeasurementInterval;
                m_MeasurementIntervalTest2 = mTest2.MeasurementInterval;
                m_HoursDelayedTest1 = mTest1.DelayInterval;
                m_HoursDelayedTest2 = mTest2.DelayInterval;
            }
            finally
            {
                // Runs on success and on failure, so the port is closed and the progress bar
                // removed even when an exception propagates to the caller.
                m_RadonDevice.ClosePort();
                DestroyProgressBar();
            }
        }

        /// <summary>
        /// Fills one test's results and readings from the header the monitor sent and from the
        /// points its chart plotted: one reading per plotted point, with the radon, temperature,
        /// pressure and humidity the chart computed, "M" for a motion marker. A test the monitor
        /// does not hold is left with no readings.
        /// </summary>
        private void ReadTestFromMonitor(int testNumber, Radon1030Chart chart, TestResults results, TestResults.MeasurementDataCollection measurements)
        {
            // rmNewHeader is zero-based while test numbers start at 1. The count check comes
            // first, so index testNumber - 1 is never read out of range. A missing or empty test
            // returns with results holding only its TestNumber and with measurements empty.
            if ((m_RadonDevice.rmNewHeader.Count < testNumber) || (0 == m_RadonDevice.rmNewHeader[testNumber - 1].NumberOfDataRecords))
            {
                return;
            }

            var header = m_RadonDevice.rmNewHeader[testNumber - 1];

            results.SerialNumber = mTestHeader.SerialNumber;
            results.UnitId = mTestHeader.UnitId;
            results.RadonModel = mTestHeader.RadonModel;
            results.UnitOfMeasureAsInt = header.UnitsIndex;
            // TranslateCommandIndex turns each header index into text. The numeric ones are parsed
            // with mUSCulture, so a value such as "0.5" reads the same under any OS culture.
            results.UnitOfMeasure = UILogic.TranslateCommandIndex(UILogic.Command.UNITS, header.UnitsIndex);
            results.DelayInterval = Convert.ToDouble(UILogic.TranslateCommandIndex(UILogic.Command.DELAY, header.DelayIndex), mUSCulture);
            results.MeasurementInterval = Convert.ToDouble(UILogic.TranslateCommandIndex(UILogic.Command.INTERVAL, header.IntervalIndex), mUSCulture);
            results.TestDuration = Convert.ToDouble(UILogic.TranslateCommandIndex(UILogic.Command.DURATION, header.DurationIndex), mUSCulture);

            // Two-digit years are read as 20xx, as the chart reads them.
            var year = header.Year < 100 ? 2000 + header.Year : header.Year;
            // Throws ArgumentOutOfRangeException if the header holds an impossible date, such as
            // month 0.
            results.StartDateLocal = new DateTime(year, header.Month, header.DayOfMonth, header.Hour, header.Min, header.Sec, DateTimeKind.Local);

            // Series are used by position: 0 radon, 1 temperature, 2 pressure, 3 humidity, 4
            // motion markers. Series 1 to 3 are indexed by the radon point, so each must have at
            // least as many points as series 0.
            var series = chart.PlottedSeries;
            var radon = series[0];
            var motion = series[4];
            double sum = 0;
            double epaSum = 0;
            var epaCount = 0;
            for (var point = 0; point < radon.Count; point++)
            {
                var counts = radon.YValues[point];
                var isMotion = false;
                // A reading is flagged when any motion marker has exactly the same X value, an OLE
                // Automation date. The comparison is exact double equality, and every marker is
                // checked for every point.
                for (var mark = 0; mark < motion.Count; mark++)
                {
                    isMotion |= motion.XValues[mark] == radon.XValues[point];
                }

                measurements.Add(new TestResults.MeasurementData
                {
                    TestNumber = testNumber,
                    Id = point,
                    DateTime = DateTime.FromOADate(radon.XValues[point]),
                    Counts = counts.ToString("0.00", mOSCulture),
                    Temp = series[1].YValues[point].ToString("0.00", mOSCulture),
                    Pressure = series[2].YValues[point].ToString("0.00", mOSCulture),
                    Humidity = series[3].YValues[point].ToString("0.00", mOSCulture),
                    Flags = isMotion ? "M" : string.Empty
                });

                // Worked example: with a 1-hour interval, points 0 to 3 give 1, 2, 3 and 4 hours,
                // which are not above 4 and are excluded. Point 4 gives 5 and is the first
                // included. With a 0.5-hour interval, the first eight readings are excluded.
                sum += counts;
                // The EPA average leaves out the readings of the test's first four hours.
                if ((point + 1) * results.MeasurementInterval > 4.0)
                {
                    epaSum += counts;
                    epaCount++;
                }
            }

            results.NumberOfMeasurements = measurements.Count;
            // Both averages are rounded to one decimal, and 0 is used when there is nothing to
            // divide. For example, 2.0, 3.0 and 3.5 sum to 8.5, and 8.5 / 3 gives 2.8. Math.Round
            // here rounds a midpoint to even, so 2.25 gives 2.2.
            results.OverallAverage = 0 == measurements.Count ? 0 : Math.Round(sum / measurements.Count, 1);
            results.EpaAverage = 0 == epaCount ? 0 : Math.Round(epaSum / epaCount, 1);
        }

        /// <summary>
        /// The monitor's clock as last read into pInfo. Two-digit years are read as 20xx.
        /// </summary>
        private static DateTime MonitorDateTime(RadonMonitorDeviceInfoType pInfo)
        {
            // A Year below 100 gets 2000 added, and 100 or more is used as it is. Out-of-range
            // clock fields make the DateTime constructor throw.
            var year = pInfo.Year < 100 ? 2000 + pInfo.Year : pInfo.Year;
            return new DateTime(year, pInfo.Month, pInfo.Day, pInfo.Hour, pInfo.Min, pInfo.Sec, DateTimeKind.Local);
        }

        /// <summary>
        /// Shows a past-due calibration notice raised by UILogic.
        /// </summary>
        private void EventOverDueCalibration(object sender, UILogic.CustomEventArgs e)
        {
            // The caption and text come from the event arguments that UILogic raises.
            radDesktopAlert1.CaptionText = e.Caption;
            radDesktopAlert1.ContentText = e.Message;
            radDesktopAlert1.Show();
        }

        #endregion

        #region Inspection Page

        /// <summary>
        /// Writes the company fields and the PIN to the selected monitor. A PIN that IsPINValid
        /// refuses gets a message and nothing is written.
        /// </summary>
        private void btnSaveInspectionTab_Click(object sender, EventArgs e)
        {
            try
            {
                // The PIN is checked before connecting, so a refused PIN never opens the port.
                Cursor.Current = Cursors.WaitCursor;
                if (!IsPINValid(txtPIN.Text))
                {
                    MessageBox.Show(this, "The PIN may only hold the digits 1 to 6.", Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Connects to the monitor now selected in the combo, which need not be the one
                // whose details filled the text boxes.
                if (!SearchAndConnectToUsbDevice())
                {
                    MessageBox.Show(this, Resources.RadonDeviceNotDetected);
                    return;
                }

                // All nine fields are written in one call, exactly as they stand in the text
                // boxes.
                m_RadonDevice.SetCompanyInfo(txtCompany.Text, txtAddress1.Text, txtAddress2.Text, txtCity.Text, txtState.Text, txtZIP.Text, txtPhone.Text, txtLicense.Text, txtPIN.Text);
            }
            catch (Exception ex)
            {
                // Resets the cursor before the message box, so the dialog is not shown under the
                // wait cursor.
                Cursor.Current = Cursors.Default;
                MessageBox.Show(this, ex.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                var logError = new LogError();
                logError.WriteEntry(ex);
            }
            finally
            {
                // m_RadonDevice can still be null here, because the PIN check can return before
                // any device was created.
                if ((m_RadonDevice != null) && (m_RadonDevice.IsConnected))
                {
                    m_RadonDevice.ClosePort();
                }
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Sets the monitor's clock to the PC's time and shows the clock read back.
        /// </summary>
        private void EventSyncSystemTime(object sender, EventArgs e)
        {
            ShowMonitorTime(true);
        }

        /// <summary>
        /// Reads the monitor's clock into lblDisplayMonitorDateTime.
        /// </summary>
        private void EventRefreshTime(object sender, EventArgs e)
        {
            ShowMonitorTime(false);
        }

        /// <summary>
        /// Shared by the sync and refresh handlers: pSetToPCTime chooses whether the clock is
        /// written before it is read.
        /// </summary>
        private void ShowMonitorTime(bool pSetToPCTime)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (!SearchAndConnectToUsbDevice())
                {
                    MessageBox.Show(this, Resources.RadonDeviceNotDetected);
                    return;
                }

                if (pSetToPCTime)
                {
                    m_RadonDevice.SetDateTime(DateTime.Now);
                }
                // Always reads the clock back, so the label shows what the monitor holds rather
                // than the PC time just sent.
                m_RadonDevice.GetDateTime();
                lblDisplayMonitorDateTime.Text = MonitorDateTime(m_RadonDevice.RadonMonitorDeviceInfo).ToString(mOSCulture);
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(this, ex.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                var logError = new LogError();
                logError.WriteEntry(ex);
            }
            finally
            {
                // Closes the port whether the read succeeded, failed or returned early without a
                // device.
                if ((m_RadonDevice != null) && (m_RadonDevice.IsConnected))
                {
                    m_RadonDevice.ClosePort();
                }
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion
    }
}
