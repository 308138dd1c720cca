using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using GalteTia.CalibrationSoftware.Library;
using GalteTia.RadonMonitor.GUI.Properties;
using GalteTia.RadonMonitor.GUI.UserControls;
using wPDF;

namespace GalteTia.RadonMonitor.GUI
{
    public partial class FormMain : Form
    {
        #region Report File

        // The first line of every saved report; a file that does not start with it is not opened.
        private const string ReportFirstLabel = "Continuous Radon Monitor:";
        private const string ReportFileFilter = "Radon test results (*.txt)|*.txt|All files (*.*)|*.*";

        /// <summary>
        /// Saves the downloaded data to a file chosen by the user. The labels written are the ones
        /// EventPrintDocument recognises, so the saved file is also what the raw results print.
        /// </summary>
        private void EventSaveReport(object sender, EventArgs e)
        {
            try
            {
                if (null == mTestHeader)
                {
                    MessageBox.Show(this, "There is no test data to save.", Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                m_SaveFileDialog.Filter = ReportFileFilter;
                m_SaveFileDialog.DefaultExt = "txt";
                if (DialogResult.OK != m_SaveFileDialog.ShowDialog(this))
                    return;

                Cursor.Current = Cursors.WaitCursor;
                SaveReport(m_SaveFileDialog.FileName);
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
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Opens a saved report and shows it as if it had just been downloaded. A file that is not
        /// a saved report is refused with a message and leaves the form as it was.
        /// </summary>
        private void EventOpenPastInspection(object sender, EventArgs e)
        {
            try
            {
                var openFileDialog = new OpenFileDialog
                {
                    Filter = ReportFileFilter,
                    CheckFileExists = true
                };
                if (DialogResult.OK != openFileDialog.ShowDialog(this))
                    return;

                Cursor.Current = Cursors.WaitCursor;
                if (!OpenReport(openFileDialog.FileName))
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show(this, string.Format("{0} is not a saved test report.", openFileDialog.FileName), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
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
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Writes the report file. The company and customer fields are taken as they stand on the
        /// form, so what the user typed after Get Data is saved and printed.
        /// </summary>
        private void SaveReport(string path)
        {
            mTestHeader.CompanyName = txtCompany.Text;
            mTestHeader.Address1 = txtAddress1.Text;
            mTestHeader.Address2 = txtAddress2.Text;
            mTestHeader.City = txtCity.Text;
            mTestHeader.State = txtState.Text;
            mTestHeader.ZIP = txtZIP.Text;
            mTestHeader.Phone = txtPhone.Text;
            mTestHeader.License = txtLicense.Text;
            mTestHeader.PIN = txtPIN.Text;
            CopyCustomerInfo(CustomerInfoTest1, mTest1);
            CopyCustomerInfo(CustomerInfoTest2, mTest2);

            using (var writer = new StreamWriter(path, false))
            {
                WriteReportLine(writer, ReportFirstLabel, mTestHeader.RadonModel);
                WriteReportLine(writer, "Software Version:", mTestHeader.SoftwareVersion);
                WriteReportLine(writer, "Embedded Software Version:", mTestHeader.EmbeddedSoftwareVersion);
                WriteReportLine(writer, "File Revision:", mTestHeader.FileRevison);
                WriteReportLine(writer, "Serial Number:", mTestHeader.SerialNumber);
                WriteReportLine(writer, "Battery:", mTestHeader.USBatteryVoltage);
                WriteReportLine(writer, "Calibration Date:", mTestHeader.LocalCalibrationDate.ToString("d", mOSCulture));
                WriteReportLine(writer, "Calibration Factor 1:", mCF.CalibrationFactor1.ToString(mOSCulture));
                WriteReportLine(writer, "Calibration Factor 2:", mCF.CalibrationFactor2.ToString(mOSCulture));
                WriteReportLine(writer, "Calibration Factor 3:", mCF.CalibrationFactor3.ToString(mOSCulture));
                WriteReportLine(writer, "Calibration Factor 4:", mCF.CalibrationFactor4.ToString(mOSCulture));
                WriteReportLine(writer, "Calibration Factor 5:", mCF.CalibrationFactor5.ToString(mOSCulture));
                WriteReportLine(writer, "Calibration Factor 6:", mCF.CalibrationFactor6.ToString(mOSCulture));

                writer.WriteLine();
                WriteReportLine(writer, "Inspection Company:", string.Empty);
                WriteReportLine(writer, "Company Name:", mTestHeader.CompanyName);
                WriteReportLine(writer, "Address 1:", mTestHeader.Address1);
                WriteReportLine(writer, "Address 2:", mTestHeader.Address2);
                WriteReportLine(writer, "City:", mTestHeader.City);
                WriteReportLine(writer, "State:", mTestHeader.State);
                WriteReportLine(writer, "Zip:", mTestHeader.ZIP);
                WriteReportLine(writer, "Phone:", mTestHeader.Phone);
                WriteReportLine(writer, "License:", mTestHeader.License);
                WriteReportLine(writer, "PIN:", mTestHeader.PIN);

                WriteReportTest(writer, 1, mTest1, m_colMeasurementsTest1);
                WriteReportTest(writer, 2, mTest2, m_colMeasurementsTest2);
            }

            mPathToRawData = path;
            mAllowPrinting = true;
            statusLable1.Text = m_BusinessLayer.SetStatusText(string.Format("Test results saved to {0}", path));
        }

        /// <summary>
        /// Writes one test's section. Test 2's labels carry a "2" after their first word, and its
        /// readings follow its own "Number2 Of Measurements:" line.
        /// </summary>
        private void WriteReportTest(StreamWriter writer, int testNumber, TestResults results, TestResults.MeasurementDataCollection measurements)
        {
            writer.WriteLine();
            WriteReportLine(writer, TestLabel("Customer Billing Address:", testNumber), string.Empty);
            WriteReportLine(writer, TestLabel("Billing Name:", testNumber), results.BillingName);
            WriteReportLine(writer, TestLabel("Billing Address 1:", testNumber), results.BillingAddress1);
            WriteReportLine(writer, TestLabel("Billing Address 2:", testNumber), results.BillingAddress2);
            WriteReportLine(writer, TestLabel("Billing City:", testNumber), results.BillingCity);
            WriteReportLine(writer, TestLabel("Billing State:", testNumber), results.BillingState);
            WriteReportLine(writer, TestLabel("Billing Zip:", testNumber), results.BillingZip);
            WriteReportLine(writer, TestLabel("Billing Phone:", testNumber), results.BillingPhone);
            WriteReportLine(writer, TestLabel("Customer Site Address:", testNumber), string.Empty);
            WriteReportLine(writer, TestLabel("Site Name:", testNumber), results.SiteName);
            WriteReportLine(writer, TestLabel("Site Address 1:", testNumber), results.SiteAddress1);
            WriteReportLine(writer, TestLabel("Site Address 2:", testNumber), results.SiteAddress2);
            WriteReportLine(writer, TestLabel("Site City:", testNumber), results.SiteCity);
            WriteReportLine(writer, TestLabel("Site State:", testNumber), results.SiteState);
            WriteReportLine(writer, TestLabel("Site Zip:", testNumber), results.SiteZip);
            WriteReportLine(writer, TestLabel("Site Phone:", testNumber), results.SitePhone);
            WriteReportLine(writer, TestLabel("Mitigation System Installed?", testNumber), results.MitigationSystemExists ? "Yes" : "No");
            WriteReportLine(writer, TestLabel("Mitigation System Working?", testNumber), results.MitigationSystemWorking ? "Yes" : "No");

            writer.WriteLine();
            WriteReportLine(writer, TestLabel("Unit:", testNumber), results.UnitOfMeasure);
            WriteReportLine(writer, TestLabel("Test Start:", testNumber), results.StartDateLocal.ToString(mOSCulture));
            WriteReportLine(writer, TestLabel("Delay:", testNumber), results.DelayInterval.ToString(mOSCulture) + "\tHour(s)");
            WriteReportLine(writer, TestLabel("Measurement Interval:", testNumber), results.MeasurementInterval.ToString(mOSCulture) + "\tHour(s)");
            WriteReportLine(writer, TestLabel("Duration Interval:", testNumber), results.TestDuration.ToString(mOSCulture) + "\tHour(s)");
            WriteReportLine(writer, TestLabel("Number Of Measurements:", testNumber), results.NumberOfMeasurements.ToString(mOSCulture));

            // Readings: date, radon, temperature, pressure, humidity and flags in the cells the
            // raw results printout reads (1, 2, 3, 5 and 7), under a header and a unit row.
            var imperial = 1 == results.UnitOfMeasureAsInt || "pCi/l" == results.UnitOfMeasure;
            writer.WriteLine("Date/Time\t\tRadon\tTemp\tPressure\tHumidity\tFlags");
            writer.WriteLine("\t\t{0}\t{1}\t{2}\t\t%", results.UnitOfMeasure, imperial ? "F" : "C", imperial ? "inHg" : "kPa");
            foreach (var measurement in measurements)
            {
                writer.WriteLine("{0}\t{1}\t{2}\t{3}\t\t{4}\t\t{5}", measurement.DateTime.ToString(mOSCulture), measurement.Counts,
                    measurement.Temp, measurement.Pressure, measurement.Humidity, measurement.Flags);
            }

            WriteReportLine(writer, 1 == testNumber ? "Overall Average:" : "Overall Average2:", results.OverallAverage.ToString(mOSCulture));
            WriteReportLine(writer, 1 == testNumber ? "EPA Average:" : "EPA Average2:", results.EpaAverage.ToString(mOSCulture));
        }

        /// <summary>
        /// Reads a saved report back into the test objects and shows it. Returns false, changing
        /// nothing, when the file is not a saved report.
        /// </summary>
        private bool OpenReport(string path)
        {
            var lines = File.ReadAllLines(path);
            if (0 == lines.Length || !lines[0].StartsWith(ReportFirstLabel + "\t"))
                return false;

            var values = new Dictionary<string, string>();
            var measurements = new[] { null, new TestResults.MeasurementDataCollection(), new TestResults.MeasurementDataCollection() };
            var testNumber = 1;
            foreach (var line in lines)
            {
                var parts = line.Split('\t');
                if (parts.Length < 2)
                    continue;

                var label = parts[0].Trim();
                DateTime time;
                // A reading row starts with its date; it belongs to the test whose number of
                // measurements came last.
                if (parts.Length >= 8 && DateTime.TryParse(label, mOSCulture, System.Globalization.DateTimeStyles.None, out time))
                {
                    measurements[testNumber].Add(new TestResults.MeasurementData
                    {
                        TestNumber = testNumber,
                        FileName = path,
                        Id = measurements[testNumber].Count,
                        DateTime = time,
                        Counts = parts[1],
                        Temp = parts[2],
                        Pressure = parts[3],
                        Humidity = parts[5],
                        Flags = parts[7]
                    });
                    continue;
                }

                if ("Number Of Measurements:" == label)
                    testNumber = 1;
                else if ("Number2 Of Measurements:" == label)
                    testNumber = 2;
                values[label] = parts[1].Trim();
            }

            var header = new TestResults
            {
                FileName = path,
                UnitId = values[ReportFirstLabel],
                RadonModel = values[ReportFirstLabel],
                SoftwareVersion = values["Software Version:"],
                EmbeddedSoftwareVersion = values["Embedded Software Version:"],
                FileRevison = values["File Revision:"],
                SerialNumber = values["Serial Number:"],
                USBatteryVoltage = values["Battery:"],
                LocalCalibrationDate = Convert.ToDateTime(values["Calibration Date:"], mOSCulture),
                CompanyName = values["Company Name:"],
                Address1 = values["Address 1:"],
                Address2 = values["Address 2:"],
                City = values["City:"],
                State = values["State:"],
                ZIP = values["Zip:"],
                Phone = values["Phone:"],
                License = values["License:"],
                PIN = values["PIN:"]
            };

            var calibrationFactors = new TestResults.CalibrationFactors
            {
                FileName = path,
                CalibrationFactor1 = Convert.ToDouble(values["Calibration Factor 1:"], mOSCulture),
                CalibrationFactor2 = Convert.ToDouble(values["Calibration Factor 2:"], mOSCulture),
                CalibrationFactor3 = Convert.ToDouble(values["Calibration Factor 3:"], mOSCulture),
                CalibrationFactor4 = Convert.ToDouble(values["Calibration Factor 4:"], mOSCulture),
                CalibrationFactor5 = Convert.ToDouble(values["Calibration Factor 5:"], mOSCulture),
                CalibrationFactor6 = Convert.ToDouble(values["Calibration Factor 6:"], mOSCulture)
            };

            var test1 = ReadReportTest(values, 1, path, header);
            var test2 = ReadReportTest(values, 2, path, header);

            mTestHeader = header;
            mTest1 = test1;
            mTest2 = test2;
            mCF = calibrationFactors;
            m_colMeasurementsTest1 = measurements[1];
            m_colMeasurementsTest2 = measurements[2];

            UpdateUIWithPastTestResults(mTestHeader, mTest1, mTest2, m_colMeasurementsTest1, m_colMeasurementsTest2, mCF);

            mPathToRawData = path;
            mAllowPrinting = true;
            statusLable1.Text = m_BusinessLayer.SetStatusText(string.Format("Test results loaded from {0}", path));
            return true;
        }

        private TestResults ReadReportTest(Dictionary<string, string> values, int testNumber, string path, TestResults header)
        {
            var results = new TestResults
            {
                TestNumber = testNumber,
                FileName = path,
                SerialNumber = header.SerialNumber,
                UnitId = header.UnitId,
                RadonModel = header.RadonModel,
                BillingName = values[TestLabel("Billing Name:", testNumber)],
                BillingAddress1 = values[TestLabel("Billing Address 1:", testNumber)],
                BillingAddress2 = values[TestLabel("Billing Address 2:", testNumber)],
                BillingCity = values[TestLabel("Billing City:", testNumber)],
                BillingState = values[TestLabel("Billing State:", testNumber)],
                BillingZip = values[TestLabel("Billing Zip:", testNumber)],
                BillingPhone = values[TestLabel("Billing Phone:", testNumber)],
                SiteName = values[TestLabel("Site Name:", testNumber)],
                SiteAddress1 = values[TestLabel("Site Address 1:", testNumber)],
                SiteAddress2 = values[TestLabel("Site Address 2:", testNumber)],
                SiteCity = values[TestLabel("Site City:", testNumber)],
                SiteState = values[TestLabel("Site State:", testNumber)],
                SiteZip = values[TestLabel("Site Zip:", testNumber)],
                SitePhone = values[TestLabel("Site Phone:", testNumber)],
                MitigationSystemExists = "Yes" == values[TestLabel("Mitigation System Installed?", testNumber)],
                MitigationSystemWorking = "Yes" == values[TestLabel("Mitigation System Working?", testNumber)],
                UnitOfMeasure = values[TestLabel("Unit:", testNumber)],
                StartDateLocal = Convert.ToDateTime(values[TestLabel("Test Start:", testNumber)], mOSCulture),
                DelayInterval = Convert.ToDouble(values[TestLabel("Delay:", testNumber)], mOSCulture),
                MeasurementInterval = Convert.ToDouble(values[TestLabel("Measurement Interval:", testNumber)], mOSCulture),
                TestDuration = Convert.ToDouble(values[TestLabel("Duration Interval:", testNumber)], mOSCulture),
                NumberOfMeasurements = Convert.ToInt32(values[TestLabel("Number Of Measurements:", testNumber)], mOSCulture),
                OverallAverage = Convert.ToDouble(values[1 == testNumber ? "Overall Average:" : "Overall Average2:"], mOSCulture),
                EpaAverage = Convert.ToDouble(values[1 == testNumber ? "EPA Average:" : "EPA Average2:"], mOSCulture)
            };
            results.UnitOfMeasureAsInt = "pCi/l" == results.UnitOfMeasure ? 1 : 0;
            return results;
        }

        /// <summary>
        /// Test 2's label is Test 1's with a "2" after the first word: "Billing Name:" becomes
        /// "Billing2 Name:" and "Unit:" becomes "Unit2:".
        /// </summary>
        private static string TestLabel(string label, int testNumber)
        {
            if (1 == testNumber)
                return label;

            var end = label.IndexOf(' ');
            if (end < 0)
                end = label.Length - 1;
            return label.Insert(end, "2");
        }

        private static void WriteReportLine(StreamWriter writer, string label, string value)
        {
            writer.WriteLine("{0}\t{1}", label, value);
        }

        private static void CopyCustomerInfo(CustomerInfo customerInfo, TestResults results)
        {
            results.BillingName = customerInfo.BillingNameTextBox.Text;
            results.BillingAddress1 = customerInfo.BillingAddress1TextBox.Text;
            results.BillingAddress2 = customerInfo.BillingAddress2TextBox.Text;
            results.BillingCity = customerInfo.BillingCityTextBox.Text;
            results.BillingState = customerInfo.BillingStateTextBox.Text;
            results.BillingZip = customerInfo.BillingZipTextBox.Text;
            results.BillingPhone = customerInfo.BillingPhoneTextBox.Text;

            results.SiteName = customerInfo.SiteNameTextBox.Text;
            results.SiteAddress1 = customerInfo.SiteAddress1TextBox.Text;
            results.SiteAddress2 = customerInfo.SiteAddress2TextBox.Text;
            results.SiteCity = customerInfo.SiteCityTextBox.Text;
            results.SiteState = customerInfo.SiteStateTextBox.Text;
            results.SiteZip = customerInfo.SiteZipTextBox.Text;
            results.SitePhone = customerInfo.SitePhoneTextBox.Text;

            results.MitigationSystemExists = customerInfo.MitigationExistsCheckBox.Checked;
            results.MitigationSystemWorking = customerInfo.MitigationWorkingCheckBox.Checked;
        }

        #endregion

        #region Print Test Results

        private void EventPrintTestResults(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                PrintTestResults();
            }
            catch (Exception ex)
            {
                var logError = new LogError();
                logError.WriteEntry(ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void EventPreviewTestResults(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                PreviewTestResults();
            }
            catch (Exception ex)
            {
                var logError = new LogError();
                logError.WriteEntry(ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Mono's print dialog and print preview leave their own print controller on the document,
        /// so there a later preview would go to the printer and a later print to the preview. Each
        /// print or preview there starts from a fresh controller that draws the pages on bitmaps.
        /// </summary>
        private static void ResetPrintController(PrintDocument document)
        {
            if (null != Type.GetType("Mono.Runtime"))
            {
                document.PrintController = new BitmapPrintController();
            }
        }

        /// <summary>
        /// Mono sends a document to the printer even when it prints to a file. The PDF job draws
        /// its pages on the PDF canvas, so there its printer pages are only rendered in memory.
        /// </summary>
        private static void KeepPagesOffPrinter(PrintDocument document)
        {
            if (null != Type.GetType("Mono.Runtime"))
            {
                document.PrintController = new PreviewPrintController();
            }
        }

        /// <summary>
        /// On a Mono printer page, text ignores the page unit and lands about 1.4 times too far
        /// from the corner while lines and images do not. This controller hands the page handler a
        /// bitmap of the page (two pixels to a hundredth of an inch) and prints that bitmap.
        /// </summary>
        private class BitmapPrintController : PrintController
        {
            private readonly PrintController mPrinter = new StandardPrintController();
            private Graphics mPrinterPage;
            private Bitmap mPage;

            public override void OnStartPrint(PrintDocument document, PrintEventArgs e)
            {
                mPrinter.OnStartPrint(document, e);
            }

            public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
            {
                mPrinterPage = mPrinter.OnStartPage(document, e);
                mPage = new Bitmap(e.PageBounds.Width * 2, e.PageBounds.Height * 2);
                // At 100 dpi a font's height in page units is in hundredths of an inch, as on paper.
                mPage.SetResolution(100, 100);
                var graphics = Graphics.FromImage(mPage);
                graphics.Clear(Color.White);
                graphics.ScaleTransform(2, 2);
                return graphics;
            }

            public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
            {
                e.Graphics.Dispose();
                mPrinterPage.DrawImage(mPage, e.PageBounds);
                mPage.Dispose();
                mPrinter.OnEndPage(document, e);
            }

            public override void OnEndPrint(PrintDocument document, PrintEventArgs e)
            {
                mPrinter.OnEndPrint(document, e);
            }
        }

        #endregion

        #region Test Pictures

        /// <summary>
        /// Adds the pictures chosen in selectPictureDialog to the picture panel of the customer
        /// panel whose button was pressed. The first picture of a test is its report cover.
        /// </summary>
        private void EventAddPicture(object sender, EventArgs e)
        {
            try
            {
                var control = sender as Control;
                while (control != null && !(control is CustomerInfo))
                    control = control.Parent;
                if (control == null)
                    return;

                if (DialogResult.OK != selectPictureDialog.ShowDialog(this))
                    return;

                Cursor.Current = Cursors.WaitCursor;
                foreach (var fileName in selectPictureDialog.FileNames)
                {
                    AddPicture((CustomerInfo)control, fileName);
                }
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
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// A new picture shows "Include", so it is marked for printing; clicking it toggles that.
        /// </summary>
        private void AddPicture(CustomerInfo customerInfo, string fileName)
        {
            var picture = new TestPicture { IncludePrint = true };
            // The image is copied so the file is not held open while the picture is shown.
            using (var image = Image.FromFile(fileName))
            {
                picture.TestPictureBox.Image = new Bitmap(image);
            }
            picture.CaptionLabel.Text = Path.GetFileNameWithoutExtension(fileName);
            customerInfo.PicturePanel.Controls.Add(picture);
            m_PictureCount++;
        }

        #endregion

        #region Customer Report Pages

        /// <summary>
        /// First page without a cover photo: below the title the caller drew, the same site,
        /// customer and company block as the cover page.
        /// </summary>
        private void PrepareTestNoCover(CustomerInfo test, TestSummary summary, PrintPageEventArgs e, float x1, float y1, int line)
        {
            PrepareTestReport(test, summary, e, x1, y1, line);
        }

        private void PrepareTestNoCoverPDF(CustomerInfo test, TestSummary summary, PDFControl e, float x1, float y1, int line)
        {
            PrepareTestReportPDF(test, summary, e, x1, y1, line);
        }

        /// <summary>
        /// Draws the test summary and the mitigation answers below y1 and leaves y1 on the last
        /// line drawn.
        /// </summary>
        private static void PrepareReportTestSummary(CustomerInfo test, TestSummary summary, PrintPageEventArgs e, ref float y1, float x1)
        {
            DrawTestSummary(e.Graphics, test, summary, ref y1, x1);
        }

        private static void PrepareReportTestSummaryPDF(CustomerInfo test, TestSummary summary, PDFControl e, ref float y1, float x1)
        {
            DrawTestSummary(e.Canvas, test, summary, ref y1, x1);
        }

        /// <summary>
        /// Draws the test's chart as an image across the margin width below y1, keeping the
        /// chart's on-screen proportions, and leaves y1 below the image.
        /// </summary>
        private static void PrepareTestChart(Radon1030Chart chart, PrintPageEventArgs e, Font font, ref float y1)
        {
            DrawChart(e.Graphics, chart, e.MarginBounds, font, ref y1);
        }

        private static void PrepareTestChartPDF(Radon1030Chart chart, PrintPageEventArgs pe, PDFControl e, Font font, ref float y1)
        {
            DrawChart(e.Canvas, chart, pe.MarginBounds, font, ref y1);
        }

        private static void DrawTestSummary(Graphics graphics, CustomerInfo test, TestSummary summary, ref float y1, float x1)
        {
            var drawFont = new Font("Arial", 11, FontStyle.Bold);
            y1 += 30;
            graphics.DrawString(string.Format("{0} Summary:", summary.TestNumberLabel.Text), drawFont, Brushes.Black, x1, y1, new StringFormat());

            drawFont = new Font("Arial", 11, FontStyle.Regular);
            int line = Convert.ToInt16(drawFont.GetHeight(graphics));
            // The values line up in a second column 220 units to the right of the captions.
            var rows = new[,]
            {
                { "Start Time:", summary.StartTimeLabel.Text },
                { "Units:", summary.UnitsLabel.Text },
                { "Hours Delayed:", summary.DelayLabel.Text },
                { "Duration:", summary.DurationLabel.Text },
                { "Measurement Interval:", summary.IntervalLabel.Text },
                { "Measurements:", summary.MeasurementsLabel.Text },
                { "Overall Average:", summary.AverageLabel.Text },
                { "EPA Average:", summary.EPALabel.Text },
                { "Mitigation System Installed?", test.MitigationExistsCheckBox.Checked ? "Yes" : "No" },
                { "Mitigation System Working?", test.MitigationWorkingCheckBox.Checked ? "Yes" : "No" }
            };
            for (var row = 0; row < rows.GetLength(0); row++)
            {
                y1 += line;
                graphics.DrawString(rows[row, 0], drawFont, Brushes.Black, x1, y1, new StringFormat());
                graphics.DrawString(rows[row, 1], drawFont, Brushes.Black, x1 + 220, y1, new StringFormat());
            }
        }

        private static void DrawChart(Graphics graphics, Radon1030Chart chart, Rectangle marginBounds, Font font, ref float y1)
        {
            y1 += 2 * Convert.ToInt16(font.GetHeight(graphics));

            // The chart is exported at its on-screen size, then scaled to the margin width; a
            // chart that would run past the bottom margin is scaled down to fit.
            var export = chart.ExportJPEG;
            export.Width = chart.ChartSize.Width;
            export.Height = chart.ChartSize.Height;
            using (var stream = new MemoryStream())
            {
                export.Save(stream);
                stream.Position = 0;
                using (var image = Image.FromStream(stream))
                {
                    int width = marginBounds.Width;
                    int height = width * image.Height / image.Width;
                    int room = marginBounds.Bottom - (int)y1;
                    if (height > room)
                    {
                        width = width * room / height;
                        height = room;
                    }
                    graphics.DrawImage(image, new Rectangle(marginBounds.X, (int)y1, width, height));
                    y1 += height;
                }
            }
        }

        #endregion
    }
}
