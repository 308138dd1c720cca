/*
 * Handles the main form's user-interface work: checking a PIN's digits, reacting to USB device
 * arrival and removal, driving the business layer's progress dialog, filling the form from stored
 * test results, and drawing the report's contact block onto a PDF canvas or a printed page. Device
 * events reload the device list and, on removal, close the monitor's port and end any open
 * progress dialog. DisplayProgressBar shows the dialog, IncrementProgressBar steps it and
 * DestroyProgressBar ends it, all through m_BusinessLayer.CallBack. UpdateUIWithPastTestResults
 * fills the text boxes and summary panels that the two report-drawing methods later read, so those
 * controls must hold the test's data before a report is drawn. Failures are written through
 * LogError rather than rethrown.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using System.Linq;
using System.Resources;
using System.Diagnostics;

using GalteTia.Device.Interface.Devices;

using GalteTia.CalibrationSoftware.Library;
using GalteTia.RadonMonitor.GUI.UserControls;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.Themes;


using System.Drawing.Printing;

using wPDF;  //wpdf encoding class library




namespace GalteTia.RadonMonitor.GUI {
    /// <summary>
    /// The forms main user interface 
    /// </summary>
    public partial class FormMain : Form {

        #region Test Setup
        /// <summary>
        /// Accepts the PIN only when every character parses as a digit from 1 to 6. For example,
        /// "1256" passes, "1276" fails on the 7, and "12a6" fails because parsing "a" throws and
        /// the catch returns false. The length is not fixed, so any non-empty run of valid digits
        /// passes.
        /// </summary>
        private bool IsPINValid(object sender) {
            try {
                var pin = new Char[4];

                // Only a string sender supplies characters. Any other object keeps the four '\0'
                // characters from the initializer; these fail to parse, so the result ends up
                // false.
                if (sender is string)
                    pin = ((string)sender).ToCharArray();

                //Empty string
                if (pin.Length == 0)
                    return false;

                //Validate PIN
                for (var i = 0; i < pin.Length; i++) {
                    // Each character is converted on its own using the form's culture. A
                    // non-digit, a space or a sign throws instead of yielding a number, and the
                    // catch turns that into false.
                    var number = Convert.ToInt16(pin[i].ToString(mOSCulture));
                    if (number < 1 || number > 6)
                        return false;
                }
                return true;

            } catch {
                return false;
            }
        }
        #endregion

        #region FTDI Device Event Handling
        /// <summary>
        /// Handles USB notifications. The args are cast to the FTDI notify type, so any other
        /// argument type throws and is only logged. Arrival is acted on only for the monitor's
        /// description, while removal is acted on for any device. The finally block restores the
        /// default cursor whether a branch succeeded, failed or did nothing.
        /// </summary>
        private void m_ftdiNotify_OnCALLALIODeviceNotify(Object sender, BaseDevice.BaseDeviceNotifyArg args) {
            try {
                var eventArgs = (FTDIDevice.FTDINotifyEventArgs)args;

                var deviceDesc = eventArgs.DeviceDescription;
                var eventType = eventArgs.EventType;

                switch (eventType) {
                    case LibUsbDotNet.DeviceNotify.EventType.DeviceArrival: {
                            // The reported description is upper-cased and trimmed before the
                            // comparison, so letter case and surrounding spaces do not matter. Any
                            // other arriving device is ignored.
                            if ("1030 RADON MONITOR" == deviceDesc.ToUpper().Trim()) {
                                Cursor.Current = Cursors.WaitCursor;
                                // Pumping messages here lets the wait cursor appear before the
                                // device list is rebuilt.
                                System.Windows.Forms.Application.DoEvents();

                                EventLoadComboWithDevices(eventArgs, EventArgs.Empty);
                            }
                            break;
                        }

                    case LibUsbDotNet.DeviceNotify.EventType.DeviceRemoveComplete: {
                            //Need to prevent this from happening when we just closed the Com port
                            if (m_RadonDevice.IsConnected)
                                m_RadonDevice.ClosePort();

                            // The description is not checked in this branch, so the device list is
                            // reloaded whenever any device is removed.
                            Cursor.Current = Cursors.WaitCursor;
                            EventLoadComboWithDevices(eventArgs, EventArgs.Empty);
                            System.Windows.Forms.Application.DoEvents();

                            // A progress dialog left open by work on the removed device is ended
                            // here.
                            DestroyProgressBar();
                            break;
                        }
                    // Device-specific and custom events are received but deliberately do nothing.
                    case LibUsbDotNet.DeviceNotify.EventType.DeviceTypeSpecific: {
                            break;
                        }
                    case LibUsbDotNet.DeviceNotify.EventType.CustomEvent: {
                            break;
                        }
                }
            } catch (Exception exc) {
                // The error is logged and swallowed. Steps already taken before the failure, such
                // as closing the port, are not undone.
                var errorlog = new LogError();
                errorlog.WriteEntry(exc);
            } finally {
                Cursor.Current = Cursors.Default;
            }

        }
        #endregion

        #region Progress Bar
        /// <summary>
        /// Places the dialog using the bounds of the screen showing this form: X is the full width
        /// and Y is 300 above the height. For example, on a 1920×1080 screen, LocationX is 1920 and
        /// LocationY is 780. Any dialog still open is ended before the new one is shown.
        /// </summary>
        private void DisplayProgressBar() {
            var area = Screen.GetBounds(this);

            m_BusinessLayer.LocationX = area.Width;
            m_BusinessLayer.LocationY = area.Height - 300;

            DestroyProgressBar();
            m_BusinessLayer.ShowProgressMeter();
            // When there is no callback, nothing further happens. While an abort is in progress,
            // the dialog is not reset to the 0–100 range, but messages are still pumped.
            if (m_BusinessLayer.CallBack != null) {
                if (!m_BusinessLayer.CallBack.IsAborting) {
                    m_BusinessLayer.CallBack.Begin();
                    m_BusinessLayer.CallBack.SetRange(0, 100);
                    m_BusinessLayer.CallBack.SetText("Working...");
                }

                // DoEvents lets the dialog paint while the calling work continues on the UI
                // thread.
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Passes the value straight to the callback's StepTo, skipping it during an abort.
        /// Messages are pumped so the dialog can redraw between steps of work running on the UI
        /// thread.
        /// </summary>
        private void IncrementProgressBar(int increment) {
            if (m_BusinessLayer.CallBack != null) {
                if (!m_BusinessLayer.CallBack.IsAborting) {
                    m_BusinessLayer.CallBack.StepTo(increment);
                }

                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Does nothing without a callback and skips ending the dialog during an abort. It is
        /// therefore called both when a dialog is open and as a precaution, as DisplayProgressBar
        /// and the device-removal handler do.
        /// </summary>
        private void DestroyProgressBar() {
            if (m_BusinessLayer.CallBack != null) {
                if (!m_BusinessLayer.CallBack.IsAborting) {
                    m_BusinessLayer.CallBack.DisplayControlBox();   //Must be called before calling End()
                    m_BusinessLayer.CallBack.End();                 //This must be called last to destroy the dialog!
                }

                System.Windows.Forms.Application.DoEvents();
            }
        }
        #endregion Progress Bar

        #region Update UI

        /// <summary>
        /// Fills the form from one stored test: header text boxes and labels, six calibration
        /// factors, both customer-info panels, the calibration date, and, for each test that has
        /// measurements, its summary and chart. ResetUi runs first so values from a previously
        /// shown test do not linger. An exception outside the date block stops the remaining steps
        /// and is only logged. The cursor is reset in finally either way.
        /// </summary>
        private void UpdateUIWithPastTestResults(TestResults resultsTestHeader, TestResults resultsTest1, TestResults resultsTest2, TestResults.MeasurementDataCollection colMeasurementsTest1, TestResults.MeasurementDataCollection colMeasurementsTest2, TestResults.CalibrationFactors calibrationFactors) {

            try {
                Cursor.Current = Cursors.WaitCursor;
                ResetUi();

                //Header
                this.txtCompany.Text = resultsTestHeader.CompanyName;
                this.txtAddress1.Text = resultsTestHeader.Address1;
                this.txtAddress2.Text = resultsTestHeader.Address2;
                this.txtCity.Text = resultsTestHeader.City;
                this.txtState.Text = resultsTestHeader.State;
                this.txtZIP.Text = resultsTestHeader.ZIP;
                this.txtPhone.Text = resultsTestHeader.Phone;
                this.txtLicense.Text = resultsTestHeader.License;
                this.txtPIN.Text = resultsTestHeader.PIN;
                this.lblUnitID.Text = resultsTestHeader.RadonModel;
                this.lblSerial_No.Text = resultsTestHeader.SerialNumber;

                // Each factor label shows its index, two spaces and the value formatted with the
                // form's culture. For example, factor 1 equal to 0.5 under a culture that uses a
                // period gives "1:  0.5".
                this.lblCalFactor1.Text = string.Format("1:  {0}", calibrationFactors.CalibrationFactor1.ToString(mOSCulture));
                this.lblCalFactor2.Text = string.Format("2:  {0}", calibrationFactors.CalibrationFactor2.ToString(mOSCulture));
                this.lblCalFactor3.Text = string.Format("3:  {0}", calibrationFactors.CalibrationFactor3.ToString(mOSCulture));
                this.lblCalFactor4.Text = string.Format("4:  {0}", calibrationFactors.CalibrationFactor4.ToString(mOSCulture));
                this.lblCalFactor5.Text = string.Format("5:  {0}", calibrationFactors.CalibrationFactor5.ToString(mOSCulture));
                this.lblCalFactor6.Text = string.Format("6:  {0}", calibrationFactors.CalibrationFactor6.ToString(mOSCulture));

                // The battery voltage is stored as text, so it is shown exactly as saved.
                this.lblBatteryVoltageDisplay.Text = resultsTestHeader.USBatteryVoltage;

                //Populate Billing/Site Info
                PopulateCustomerInfo(CustomerInfoTest1, resultsTest1);

                // The date has its own try so that a bad stored date affects only this label. On
                // failure, the label shows DateTime.MinValue's short date, the error is logged,
                // and the summaries below are still filled.
                try {
                    //We need to take the date string that we stored in the xml file and
                    //reformat it to the current US culture for the date.
                    string calibrationDate = resultsTestHeader.LocalCalibrationDate.ToShortDateString();

                    m_BusinessLayer.FormatCalibratrionDate(calibrationDate);
                    // The text written by ToShortDateString is parsed back with mOSCulture, so it
                    // must be in a format that culture can read. Otherwise Convert throws and the
                    // catch below takes over.
                    var dt = Convert.ToDateTime(calibrationDate, mOSCulture);

                    this.lblCalibrationDateDisplay.Text = dt.ToShortDateString();
                } catch (Exception ex) {
                    this.lblCalibrationDateDisplay.Text = DateTime.MinValue.ToShortDateString();

                    var errorlog = new LogError();
                    errorlog.WriteEntry(ex);
                }

                //Populate Summaries
                if (resultsTest1.NumberOfMeasurements > 0) {
                    // A test with zero measurements keeps the summary that ResetUi left and gets
                    // no chart.
                    PopulateTestSummary(Test1Summary, resultsTest1, colMeasurementsTest1);

                    //Chart it and set a grid
                    BuildChart(resultsTestHeader, resultsTest1, colMeasurementsTest1, calibrationFactors);
                }

                // Test 2 goes through the same summary and BuildChart calls as test 1, after it,
                // with its own results and measurements.
                if (resultsTest2.NumberOfMeasurements > 0) {
                    PopulateTestSummary(Test2Summary, resultsTest2, colMeasurementsTest2);

                    //Chart it and set a grid
                    BuildChart(resultsTestHeader, resultsTest2, colMeasurementsTest2, calibrationFactors);
                }

                // The second customer panel is filled whether or not test 2 has any measurements.
                PopulateCustomerInfo(CustomerInfoTest2, resultsTest2);

            } catch (Exception ex) {
                var log = new LogError();
                log.WriteEntry(ex);
            } finally {
                Cursor.Current = Cursors.Default;
            }
        }
        #endregion
        #region UI Help
        /// <summary>
        /// Blanks all eight labels of a summary panel. It reads and writes only the panel passed
        /// in.
        /// </summary>
        private static void ClearTestSummary(TestSummary summary) {
            //Clear any previous settings
            summary.StartTimeLabel.Text = string.Empty;
            summary.UnitsLabel.Text = string.Empty;
            summary.DelayLabel.Text = string.Empty;
            summary.DurationLabel.Text = string.Empty;
            summary.MeasurementsLabel.Text = string.Empty;
            summary.EPALabel.Text = string.Empty;
            summary.AverageLabel.Text = string.Empty;
            summary.IntervalLabel.Text = string.Empty;
        }

        /// <summary>
        /// Writes one test's results into a summary panel. Numbers use the form's culture, and the
        /// delay, duration and interval get a " Hour(s)" suffix. The start time joins the short
        /// date and short time of StartDateLocal with a space.
        /// </summary>
        private void PopulateTestSummary(TestSummary summary, TestResults results, TestResults.MeasurementDataCollection measurements) {
            //Populate Summary
            summary.StartTimeLabel.Text = string.Format("{0} {1}", results.StartDateLocal.ToShortDateString(), results.StartDateLocal.ToShortTimeString());
            summary.UnitsLabel.Text = results.UnitOfMeasure;
            summary.DelayLabel.Text = string.Format("{0} Hour(s)", results.DelayInterval.ToString(mOSCulture));
            summary.DurationLabel.Text = string.Format("{0} Hour(s)", results.TestDuration.ToString(mOSCulture));
            summary.MeasurementsLabel.Text = results.NumberOfMeasurements.ToString(mOSCulture);

            // EPA rule: an average of exactly 0.0 is shown as "Not Applicable" only when interval
            // × count is 4.0 hours or less. For example, a 1-hour interval with 4 measurements
            // gives 4.0 and shows "Not Applicable", while 1 × 5 = 5.0 shows the 0. Any non-zero
            // average is always shown as a number.
            if (results.EpaAverage == 0.0) {
                if ((results.MeasurementInterval * results.NumberOfMeasurements) <= 4.0)
                    summary.EPALabel.Text = "Not Applicable";   //Requirement says to report EPA Avgerage as "Not Applicable" if the test is less than 4 hours.
                else
                    summary.EPALabel.Text = results.EpaAverage.ToString(mOSCulture);
            } else
                summary.EPALabel.Text = results.EpaAverage.ToString(mOSCulture);

            summary.AverageLabel.Text = results.OverallAverage.ToString(mOSCulture);
            summary.IntervalLabel.Text = string.Format("{0} Hour(s)", results.MeasurementInterval.ToString(mOSCulture));
        }

        /// <summary>
        /// Copies the billing and site address fields and the two mitigation flags from one test's
        /// results into a customer-info panel. It touches no form fields, only its arguments.
        /// </summary>
        private static void PopulateCustomerInfo(CustomerInfo customerInfo, TestResults results) {
            customerInfo.BillingNameTextBox.Text = results.BillingName;
            customerInfo.BillingAddress1TextBox.Text = results.BillingAddress1;
            customerInfo.BillingAddress2TextBox.Text = results.BillingAddress2;
            customerInfo.BillingCityTextBox.Text = results.BillingCity;
            customerInfo.BillingStateTextBox.Text = results.BillingState;
            customerInfo.BillingZipTextBox.Text = results.BillingZip;
            customerInfo.BillingPhoneTextBox.Text = results.BillingPhone;

            customerInfo.SiteNameTextBox.Text = results.SiteName;
            customerInfo.SiteAddress1TextBox.Text = results.SiteAddress1;
            customerInfo.SiteAddress2TextBox.Text = results.SiteAddress2;
            customerInfo.SiteCityTextBox.Text = results.SiteCity;
            customerInfo.SiteStateTextBox.Text = results.SiteState;
            customerInfo.SiteZipTextBox.Text = results.SiteZip;
            customerInfo.SitePhoneTextBox.Text = results.SitePhone;

            customerInfo.MitigationExistsCheckBox.Checked = results.MitigationSystemExists;
            customerInfo.MitigationWorkingCheckBox.Checked = results.MitigationSystemWorking;
        }
        #endregion

        #region Help and Help>About Menu Item
        /// <summary>
        /// Shows the application version and copyright.
        /// </summary>
        private void HelpAboutMenuItem_Click(object sender, EventArgs e) {
            try {
                string msg = string.Format("Application Version: {1}{0}{2}", "\n\r", Application.ProductVersion, "Copyright © 2013 GalteTia Corporation");
                MessageBox.Show(this, msg);
            } catch (Exception ex) {
                var log = new LogError();
                log.WriteEntry(ex);
            }
        }

        private void HelpContentsMenuItem_Click(object sender, EventArgs e) {
            try {
                // This is a relative file name, resolved against the process's current directory
                // when the help viewer opens the help file.
                Help.ShowHelp(this, "Radon Help.chm");
            } catch (Exception ex) {
                // A failure opening the help file is logged but not shown to the user.
                var log = new LogError();
                log.WriteEntry(ex);
            }
        }
        #endregion

        #region PDF

        /// <summary>
        /// Draws the report's contact block onto a PDF canvas starting at (x1, y1), in five
        /// sections: Site Address, Inspection Date, Report Prepared For, Report Prepared By and
        /// License Number. Each section is a bold heading followed by regular-weight rows. y1 moves
        /// down by line before each row, and optional rows whose text is blank are skipped, so no
        /// empty rows appear. Site and billing values come from the CustomerInfo panel, and the
        /// inspector's values come from the form's own text boxes. PrepareTestReport draws the same
        /// layout for printing, so the two must change together.
        /// </summary>
        private void PrepareTestReportPDF(CustomerInfo test, TestSummary summary, PDFControl e, float x1, float y1, int line) {

            string s = string.Empty;

            Font drawFont = new Font("Arial", 11, FontStyle.Bold);
            e.Canvas.DrawString(@"Site Address:", drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            if (!string.IsNullOrWhiteSpace(test.SiteNameTextBox.Text)) {
                drawFont = new Font("Arial", 11, FontStyle.Regular);
                // Row height is the regular font's height on the canvas, rounded to a whole number
                // by Convert. Until a site name is present, the site rows use the line value
                // passed in by the caller.
                line = Convert.ToInt16(drawFont.GetHeight((Graphics)e.Canvas));
                s = string.Format("{0}", test.SiteNameTextBox.Text);

                y1 += line;
                e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            if (!string.IsNullOrWhiteSpace(test.SiteAddress1TextBox.Text)) {
                s = string.Format("{0}", test.SiteAddress1TextBox.Text);

                y1 += line;
                e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            if (!string.IsNullOrWhiteSpace(test.SiteAddress2TextBox.Text)) {
                s = string.Format("{0}", test.SiteAddress2TextBox.Text);

                y1 += line;
                e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            s = string.Empty;
            // City, state and zip are joined on one row. For example, "Springfield", "IL" and
            // "62701" give "Springfield, IL 62701". The row is drawn only if the joined text is
            // not blank.
            if (!string.IsNullOrWhiteSpace(test.SiteCityTextBox.Text)) {
                s = string.Format("{0}", test.SiteCityTextBox.Text);
            }

            if (!string.IsNullOrWhiteSpace(test.SiteStateTextBox.Text)) {
                s += string.Format(", {0}", test.SiteStateTextBox.Text);
            }

            if (!string.IsNullOrWhiteSpace(test.SiteZipTextBox.Text)) {
                s += string.Format(" {0}", test.SiteZipTextBox.Text);
            }

            if (!string.IsNullOrWhiteSpace(s)) {
                y1 += line;
                e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            if (!string.IsNullOrWhiteSpace(test.SitePhoneTextBox.Text)) {
                // s is reused throughout, so each branch overwrites it before drawing.
                s = string.Format("{0}", test.SitePhoneTextBox.Text);

                y1 += line;
                e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            //
            //Add the next piece of info
            //
            line = 30;
            // Section gap: line is set to 30 and added once before the heading, then replaced by
            // the font height for the rows under it.
            y1 += line;

            drawFont = new Font("Arial", 11, FontStyle.Bold);
            e.Canvas.DrawString(@"Inspection Date:", drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            drawFont = new Font("Arial", 11, FontStyle.Regular);
            line = Convert.ToInt16(drawFont.GetHeight((Graphics)e.Canvas));
            // The inspection date is taken from the summary panel's start-time label, so the
            // summary must be populated before the report is drawn.
            s = string.Format("{0}", summary.StartTimeLabel.Text);

            y1 += line;
            e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            //
            //Add the next piece of info, Report Prepared For
            //
            line = 30;
            y1 += line;

            drawFont = new Font("Arial", 11, FontStyle.Bold);
            e.Canvas.DrawString(@"Report Prepared For:", drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            drawFont = new Font("Arial", 11, FontStyle.Regular);
            line = Convert.ToInt16(drawFont.GetHeight((Graphics)e.Canvas));

            y1 += line;
            // The billing name row is drawn unconditionally, so an empty name still takes up a
            // row.
            s = string.Format("{0}", test.BillingNameTextBox.Text);
            e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            if (!string.IsNullOrWhiteSpace(test.BillingAddress1TextBox.Text)) {
                s = string.Format("{0}", test.BillingAddress1TextBox.Text);

                y1 += line;
                e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            if (!string.IsNullOrWhiteSpace(test.BillingAddress2TextBox.Text)) {
                s = string.Format("{0}", test.BillingAddress2TextBox.Text);

                y1 += line;
                e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            // Billing city, state and zip are joined the same way as the site address.
            s = string.Empty;
            if (!string.IsNullOrWhiteSpace(test.BillingCityTextBox.Text)) {
                s = string.Format("{0}", test.BillingCityTextBox.Text);
            }

            if (!string.IsNullOrWhiteSpace(test.BillingStateTextBox.Text)) {
                s += string.Format(", {0}", test.BillingStateTextBox.Text);
            }

            if (!string.IsNullOrWhiteSpace(test.BillingZipTextBox.Text)) {
                s += string.Format(" {0}", test.BillingZipTextBox.Text);
            }

            if (!string.IsNullOrWhiteSpace(s)) {
                y1 += line;
                e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            if (!string.IsNullOrWhiteSpace(test.BillingPhoneTextBox.Text)) {
                s = string.Format("{0}", test.BillingPhoneTextBox.Text);

                y1 += line;
                e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            //
            //Add the next piece of info, Report Prepared By
            //
            line = 30;
            y1 += line;

            drawFont = new Font("Arial", 11, FontStyle.Bold);
            e.Canvas.DrawString(@"Report Prepared By:", drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            drawFont = new Font("Arial", 11, FontStyle.Regular);
            line = Convert.ToInt16(drawFont.GetHeight((Graphics)e.Canvas));

            // The company row is always drawn. The rows that follow use the form's header text
            // boxes, filled by UpdateUIWithPastTestResults or typed in by the user.
            s = string.Format("{0}", txtCompany.Text);

            y1 += line;
            e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            if (!string.IsNullOrWhiteSpace(txtAddress1.Text)) {
                s = string.Format("{0}", txtAddress1.Text);

                y1 += line;
                e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            if (!string.IsNullOrWhiteSpace(txtAddress2.Text)) {
                s = string.Format("{0}", txtAddress2.Text);

                y1 += line;
                e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            // This row is built differently from the site and billing rows. City with state gives
            // "City, ST ZIP", city alone gives "City ZIP", and state alone gives "ST ZIP". A zip
            // with neither city nor state is not drawn.
            if (!string.IsNullOrWhiteSpace(txtCity.Text)) {
                s = !string.IsNullOrWhiteSpace(txtState.Text)
                    ? string.Format("{0}, {1} {2}", txtCity.Text, txtState.Text, txtZIP.Text)
                    : string.Format("{0} {1}", txtCity.Text, txtZIP.Text);

                y1 += line;
                e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            } else if (!string.IsNullOrWhiteSpace(txtState.Text)) {
                s = string.Format("{0} {1}", txtState.Text, txtZIP.Text);

                y1 += line;
                e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            if (!string.IsNullOrWhiteSpace(txtPhone.Text)) {
                s = string.Format("{0}", txtPhone.Text);

                y1 += line;
                e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            //
            //Add the next piece of info, License Number
            //
            line = 30;
            y1 += line;

            drawFont = new Font("Arial", 11, FontStyle.Bold);
            e.Canvas.DrawString(@"License Number:", drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            drawFont = new Font("Arial", 11, FontStyle.Regular);
            line = Convert.ToInt16(drawFont.GetHeight((Graphics)e.Canvas));
            // The license row is drawn even when the text box is empty, and it ends the block.
            s = string.Format("{0}", txtLicense.Text);

            y1 += line;
            e.Canvas.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
        }

        #endregion


        #region Printing Support

        /// <summary>
        /// Printing counterpart of PrepareTestReportPDF: it uses the same sections, spacing and
        /// skip rules, but draws on the print page's Graphics instead of a PDF canvas. x1, y1 and
        /// line are value parameters, so the caller's position is not advanced by anything drawn
        /// here.
        /// </summary>
        private void PrepareTestReport(CustomerInfo test, TestSummary summary, PrintPageEventArgs e, float x1, float y1, int line) {

            string s = string.Empty;

            Font drawFont = new Font("Arial", 11, FontStyle.Bold);
            e.Graphics.DrawString(@"Site Address:", drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            if (!string.IsNullOrWhiteSpace(test.SiteNameTextBox.Text)) {
                drawFont = new Font("Arial", 11, FontStyle.Regular);
                // Here the row height is measured against the print page's Graphics rather than a
                // PDF canvas. As in the PDF version, the caller's line value is kept for the site
                // rows when there is no site name.
                line = Convert.ToInt16(drawFont.GetHeight(e.Graphics));
                s = string.Format("{0}", test.SiteNameTextBox.Text);

                y1 += line;
                e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            if (!string.IsNullOrWhiteSpace(test.SiteAddress1TextBox.Text)) {
                s = string.Format("{0}", test.SiteAddress1TextBox.Text);

                y1 += line;
                e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            if (!string.IsNullOrWhiteSpace(test.SiteAddress2TextBox.Text)) {
                s = string.Format("{0}", test.SiteAddress2TextBox.Text);

                y1 += line;
                e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            s = string.Empty;
            // City, state and zip are joined as in the PDF version and drawn only when the result
            // is not blank.
            if (!string.IsNullOrWhiteSpace(test.SiteCityTextBox.Text)) {
                s = string.Format("{0}", test.SiteCityTextBox.Text);
            }

            if (!string.IsNullOrWhiteSpace(test.SiteStateTextBox.Text)) {
                s += string.Format(", {0}", test.SiteStateTextBox.Text);
            }

            if (!string.IsNullOrWhiteSpace(test.SiteZipTextBox.Text)) {
                s += string.Format(" {0}", test.SiteZipTextBox.Text);
            }

            if (!string.IsNullOrWhiteSpace(s)) {
                y1 += line;
                e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            if (!string.IsNullOrWhiteSpace(test.SitePhoneTextBox.Text)) {
                s = string.Format("{0}", test.SitePhoneTextBox.Text);

                y1 += line;
                e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            //
            //Add the next piece of info
            //
            line = (int)30;
            // A 30-unit gap comes before the Inspection Date heading. After the heading, line
            // becomes the regular font's height again.
            y1 += line;

            drawFont = new Font("Arial", 11, FontStyle.Bold);
            e.Graphics.DrawString(@"Inspection Date:", drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            drawFont = new Font("Arial", 11, FontStyle.Regular);
            line = Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            // As in the PDF layout, the date comes from the summary panel's start-time label, not
            // from the test results.
            s = string.Format("{0}", summary.StartTimeLabel.Text);

            y1 += line;
            e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            //
            //Add the next piece of info, Report Prepared For
            //
            line = (int)30;
            y1 += line;

            drawFont = new Font("Arial", 11, FontStyle.Bold);
            e.Graphics.DrawString(@"Report Prepared For:", drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            drawFont = new Font("Arial", 11, FontStyle.Regular);
            line = Convert.ToInt16(drawFont.GetHeight(e.Graphics));

            y1 += line;
            // The billing name is drawn unconditionally, matching the PDF layout.
            s = string.Format("{0}", test.BillingNameTextBox.Text);
            e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            if (!string.IsNullOrWhiteSpace(test.BillingAddress1TextBox.Text)) {
                s = string.Format("{0}", test.BillingAddress1TextBox.Text);

                y1 += line;
                e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            if (!string.IsNullOrWhiteSpace(test.BillingAddress2TextBox.Text)) {
                s = string.Format("{0}", test.BillingAddress2TextBox.Text);

                y1 += line;
                e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            s = string.Empty;
            if (!string.IsNullOrWhiteSpace(test.BillingCityTextBox.Text)) {
                s = string.Format("{0}", test.BillingCityTextBox.Text);
            }

            if (!string.IsNullOrWhiteSpace(test.BillingStateTextBox.Text)) {
                s += string.Format(", {0}", test.BillingStateTextBox.Text);
            }

            if (!string.IsNullOrWhiteSpace(test.BillingZipTextBox.Text)) {
                s += string.Format(" {0}", test.BillingZipTextBox.Text);
            }

            if (!string.IsNullOrWhiteSpace(s)) {
                y1 += line;
                e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            if (!string.IsNullOrWhiteSpace(test.BillingPhoneTextBox.Text)) {
                s = string.Format("{0}", test.BillingPhoneTextBox.Text);

                y1 += line;
                e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            //
            //Add the next piece of info, Report Prepared By
            //
            line = (int)30;
            y1 += line;

            drawFont = new Font("Arial", 11, FontStyle.Bold);
            e.Graphics.DrawString(@"Report Prepared By:", drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            drawFont = new Font("Arial", 11, FontStyle.Regular);
            // The rows under Report Prepared By use the regular font's height measured on the
            // print Graphics.
            line = Convert.ToInt16(drawFont.GetHeight(e.Graphics));

            s = string.Format("{0}", txtCompany.Text);

            y1 += line;
            e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            if (!string.IsNullOrWhiteSpace(txtAddress1.Text)) {
                s = string.Format("{0}", txtAddress1.Text);

                y1 += line;
                e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            if (!string.IsNullOrWhiteSpace(txtAddress2.Text)) {
                s = string.Format("{0}", txtAddress2.Text);

                y1 += line;
                e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            // City, state and zip follow the same rules as the inspector rows of the PDF version,
            // so a lone zip is not drawn.
            if (!string.IsNullOrWhiteSpace(txtCity.Text)) {
                if (!string.IsNullOrWhiteSpace(txtState.Text)) {
                    s = string.Format("{0}, {1} {2}", txtCity.Text, txtState.Text, txtZIP.Text);
                } else {
                    s = string.Format("{0} {1}", txtCity.Text, txtZIP.Text);
                }

                y1 += line;
                e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            } else if (!string.IsNullOrWhiteSpace(txtState.Text)) {
                s = string.Format("{0} {1}", txtState.Text, txtZIP.Text);

                y1 += line;
                e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            if (!string.IsNullOrWhiteSpace(txtPhone.Text)) {
                s = string.Format("{0}", txtPhone.Text);

                y1 += line;
                e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());
            }

            //
            //Add the next piece of info, License Number
            //
            line = (int)30;
            y1 += line;

            drawFont = new Font("Arial", 11, FontStyle.Bold);
            e.Graphics.DrawString(@"License Number:", drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());

            drawFont = new Font("Arial", 11, FontStyle.Regular);
            line = Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            // The license row closes the block. The final y1 is not reported back, so anything the
            // caller draws afterwards must work out its own position.
            s = string.Format("{0}", txtLicense.Text);

            y1 += line;
            e.Graphics.DrawString(s, drawFont, System.Drawing.Brushes.Black, x1, y1, new StringFormat());


        }
        #endregion    //Printing Support
    }
}
