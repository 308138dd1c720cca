/*
 * Drives the main window's report jobs through reflection, without showing the window. A form is
 * filled from a simulated monitor and saved to a report file. The tests then reopen that report in
 * new forms, run the private page handlers onto bitmaps and export a PDF. DownloadedForm points
 * the FTDI simulation at a copied monitor file before the form fetches data, so every test starts
 * from the same saved report. PrintPages calls a handler until it stops asking for pages, and Ink
 * counts coloured pixels to tell text pages from picture pages. Forms made through NewForm are all
 * disposed with the test class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using GalteTia.RadonMonitor.GUI;
using GalteTia.RadonMonitor.GUI.UserControls;
using Xunit;

namespace RadonMonitor.Tests
{
    /// <summary>The report jobs of the main window: save, open, print pages and PDF.</summary>
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// Reaches private and public instance members alike, since most fields and handlers the
        /// tests drive are not public; Get, Set, Call, PrintPages and the chart lookup in Shown all
        /// rely on it.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        // Disposing a form stops its USB notifier, which would otherwise go on reacting to the
        // devices later tests attach.
        private readonly List<FormMain> m_Forms = new List<FormMain>();

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so forms made by
        /// one test never outlive that test.
        /// </summary>
        public void Dispose()
        {
            m_Forms.ForEach(form => form.Dispose());
        }

        /// <summary>
        /// Every form a test makes must come from here, or Dispose cannot reach it.
        /// </summary>
        private FormMain NewForm()
        {
            var form = new FormMain();
            m_Forms.Add(form);
            return form;
        }

        [Fact]
        public void SavedReportOpensBackToTheSameValuesAndOtherFilesAreRefused()
        {
            // DownloadedForm loads the first monitor file in the stubs folder by name order, and
            // the Test 1 summary must count 11 measurements from it.
            var form = DownloadedForm(out var report);
            Assert.Equal("11", Get<TestSummary>(form, "Test1Summary").MeasurementsLabel.Text);
            var opened = NewForm();

            // OpenReport returns true on success, and the reopening form must then match the
            // saving form in every value Shown gathers.
            Assert.True((bool)Call(opened, "OpenReport", report));
            Assert.Equal(Shown(form), Shown(opened));
            // Opening a valid report is what turns printing on.
            Assert.True(Get<bool>(opened, "mAllowPrinting"));

            var other = Path.GetTempFileName();
            // The file begins like a report, with a serial number line, but has nothing else.
            File.WriteAllText(other, "Serial Number:\t1234\r\nnot a report\r\n");
            var fresh = NewForm();
            // The refused file must leave printing off in a form that never loaded data.
            Assert.False((bool)Call(fresh, "OpenReport", other));
            Assert.False(Get<bool>(fresh, "mAllowPrinting"));
        }

        [Fact]
        public void PrintPagesFollowTheSavedReport()
        {
            var form = DownloadedForm(out var report);
            var lines = File.ReadAllLines(report).Length;

            // Raw results: every line of the file is read onto the pages.
            Set(form, "m_printFont", new Font("Courier New", 10));
            using (var reader = new StreamReader(report))
            {
                Set(form, "m_fileToPrint", reader);
                var pages = PrintPages(form, "EventPrintDocument", out _);
                // EndOfStream proves the handler used up the whole file across however many pages
                // PrintPages ran.
                Assert.True(reader.EndOfStream);
                Assert.All(pages, page => Assert.True(Ink(page, Color.Black) > 0));
            }

            // A picture of Test 2 adds no page to the Test 1 report: it ends on the radon warning.
            var picture = RedPicture();
            // AddPicture takes the customer panel of a test and a picture file path.
            Call(form, "AddPicture", Get<CustomerInfo>(form, "CustomerInfoTest2"), picture);
            // The last page still carries dark text rather than red, so the Test 2 picture did not
            // follow the Test 1 report.
            Assert.True(Ink(PrintPages(form, "EventPrintCustomerReport", out _).Last(), Color.Black) > 0);
            // The handler keeps its place in these two fields between calls, so they are set back
            // before the report is printed again.
            Set(form, "mNextPageNumber", 0);
            Set(form, "mNextImageToPrint", 1);

            // Customer report for Test 1 with a cover picture and one more picture.
            var customer = Get<CustomerInfo>(form, "CustomerInfoTest1");
            // Two pictures: the first becomes the cover and the second adds a page of its own.
            Call(form, "AddPicture", customer, picture);
            Call(form, "AddPicture", customer, picture);

            // The print command takes an included first picture as the cover before printing.
            Set(form, "mPrintCoverPage", true);
            // states holds mNextPageNumber after each page; here it reads 2, 3, 4 after the first
            // three pages and stays at 5 for at least the last two.
            var report1 = PrintPages(form, "EventPrintCustomerReport", out var states);
            Assert.Equal(new[] { 2, 3, 4 }, states.Take(3));
            Assert.Equal(new[] { 5, 5 }, states.Skip(states.Count - 2));
            Assert.True(Ink(report1[0], Color.Red) > 0);
            // Dark ink from y = 700 down on a page 1100 pixels high shows that the second page is
            // filled into its lower part.
            Assert.True(Ink(report1[1], Color.Black, 700) > 0);
            Assert.True(Ink(report1.Last(), Color.Red) > 0);
        }

        [Fact]
        public void SavePdfWritesTheReportPagesOnceResultsAreLoaded()
        {
            var form = DownloadedForm(out var report);
            // The PDF takes its name from the first site address line set in DownloadedForm. It is
            // deleted first so that a file left from an earlier run cannot pass the checks.
            var pdf = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "12 Elm St.pdf");
            File.Delete(pdf);

            // The PDF is produced through an installed printer, so the test stops here with that
            // message if none exists.
            Assert.True(PrinterSettings.InstalledPrinters.Count > 0, "Save PDF runs its pages through the installed printer (see README: CUPS printer)");
            var locked = NewForm();
            // With no report loaded, nothing may be written; any message box the call raises is
            // closed by the timer so the call can return.
            WithMessageBoxesClosed(() => Call(locked, "EventPrintPDF", locked, EventArgs.Empty));
            Assert.False(File.Exists(pdf));

            Call(locked, "OpenReport", report);
            Call(locked, "EventPrintPDF", locked, EventArgs.Empty);
            // ISO-8859-1 maps every byte to one character, so the PDF keywords can be matched with
            // regular expressions even inside binary content.
            var text = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(pdf));
            File.Delete(pdf);
            // Page 1, the summary and chart, the readings and the radon information.
            Assert.Equal(4, Regex.Matches(text, @"/Type\s*/Page\b(?!s)").Count);
            Assert.Equal(4, Regex.Matches(text, @"/Subtype\s*/Image").Count);

            // A picture of Test 2, or a Test 1 cover picture alone, adds no page to the Test 1 PDF.
            Call(locked, "AddPicture", Get<CustomerInfo>(locked, "CustomerInfoTest2"), RedPicture());
            // A Test 1 picture alone becomes the cover, which does not add a PDF page here.
            Call(locked, "AddPicture", Get<CustomerInfo>(locked, "CustomerInfoTest1"), RedPicture());
            Call(locked, "EventPrintPDF", locked, EventArgs.Empty);
            text = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(pdf));
            File.Delete(pdf);
            Assert.Equal(4, Regex.Matches(text, @"/Type\s*/Page\b(?!s)").Count);
        }

        /// <summary>
        /// Writes a solid red 40 by 30 PNG under a unique temp name, which Ink's red test can tell
        /// apart from black text.
        /// </summary>
        private static string RedPicture()
        {
            var picture = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (var red = new Bitmap(40, 30))
            {
                using (var graphics = Graphics.FromImage(red))
                    graphics.Clear(Color.Red);
                red.Save(picture);
            }
            return picture;
        }

        /// <summary>A form after Get Data from a simulated monitor, saved with customer details.</summary>
        private FormMain DownloadedForm(out string report)
        {
            // A fixed culture keeps the dates and decimals of the saved report and of Shown the
            // same on every machine.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The stubs folder is three directories above the test output folder.
            var monitors = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "stubs", "monitors");
            // Taking the first file by name keeps the choice stable between runs.
            var monitor = Directory.GetFiles(monitors, "*.txt").OrderBy(name => name).First();
            File.Copy(monitor, Path.Combine(folder, Path.GetFileName(monitor)));
            // This must be set before the Get Data handler runs, since the simulated FTDI layer
            // finds attached monitors in this folder.
            FTD2XX_NET.FTDI.SimulatedDevicesFolder = folder;

            var form = NewForm();
            Call(form, "EventGettDeviceData", form, EventArgs.Empty);
            var customer = Get<CustomerInfo>(form, "CustomerInfoTest1");
            // These details are saved in the report; the first address line also names the PDF in
            // SavePdfWritesTheReportPagesOnceResultsAreLoaded.
            customer.SiteNameTextBox.Text = "Jones";
            customer.SiteAddress1TextBox.Text = "12 Elm St";
            customer.BillingNameTextBox.Text = "Ann Jones";
            customer.MitigationExistsCheckBox.Checked = true;

            report = Path.Combine(folder, "report.txt");
            Call(form, "SaveReport", report);
            return form;
        }

        /// <summary>What the form shows of a test: summaries, customer details, device and chart.</summary>
        private static string Shown(FormMain form)
        {
            var shown = new StringBuilder();
            foreach (var name in new[] { "Test1Summary", "Test2Summary" })
            {
                var summary = Get<TestSummary>(form, name);
                foreach (var label in new[] { summary.StartTimeLabel, summary.UnitsLabel, summary.DelayLabel, summary.DurationLabel, summary.IntervalLabel, summary.MeasurementsLabel, summary.AverageLabel, summary.EPALabel })
                    shown.AppendLine(label.Text);
            }
            foreach (var name in new[] { "CustomerInfoTest1", "CustomerInfoTest2" })
            {
                var customer = Get<CustomerInfo>(form, name);
                // Text boxes at any depth are written as name=text, so swapped values between
                // fields still show up as a difference.
                foreach (var box in customer.Controls.Cast<Control>().SelectMany(Descendants).OfType<TextBoxBase>())
                    shown.AppendLine(box.Name + "=" + box.Text);
                shown.AppendLine(customer.MitigationExistsCheckBox.Checked + " " + customer.MitigationWorkingCheckBox.Checked);
            }
            foreach (var name in new[] { "txtCompany", "txtCity", "lblUnitID", "lblSerial_No", "lblCalFactor1", "lblCalFactor6", "lblBatteryVoltageDisplay", "lblCalibrationDateDisplay" })
                shown.AppendLine(Get<Control>(form, name).Text);
            // Chart points as the report keeps them: to the minute and to two decimals.
            foreach (var name in new[] { "radon1030Chart1", "radon1030Chart2" })
            {
                // PlottedSeries is read through reflection with the same binding flags, because
                // Members includes non-public properties.
                var plotted = (Steema.TeeChart.Styles.Series[])typeof(Radon1030Chart).GetProperty("PlottedSeries", Members).GetValue(Get<Radon1030Chart>(form, name));
                foreach (var series in plotted)
                    for (var point = 0; point < series.Count; point++)
                        shown.AppendLine(DateTime.FromOADate(series.XValues[point]).ToString("g") + " " + series.YValues[point].ToString("0.00"));
            }
            return shown.ToString();
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            // Yields the control itself first and then its children, depth first.
            return new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(Descendants));
        }

        /// <summary>Runs a page handler on letter-size bitmaps until it asks for no more pages.</summary>
        private static List<Bitmap> PrintPages(FormMain form, string handler, out List<int> nextPageNumbers)
        {
            var pages = new List<Bitmap>();
            nextPageNumbers = new List<int>();
            // The overload is looked up by the PrintPage handler signature, since any handler is
            // passed in only by name.
            var method = typeof(FormMain).GetMethod(handler, Members, null, new[] { typeof(object), typeof(PrintPageEventArgs) }, null);
            PrintPageEventArgs args;
            do
            {
                // 850 by 1100 pixels is US letter at 100 pixels per inch. The margin rectangle
                // leaves one inch on each side, and the page settings are null.
                var page = new Bitmap(850, 1100);
                using (var graphics = Graphics.FromImage(page))
                {
                    graphics.Clear(Color.White);
                    args = new PrintPageEventArgs(graphics, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), null);
                    method.Invoke(form, new object[] { form, args });
                }
                pages.Add(page);
                // The page state is recorded after every page so the customer-report test can
                // check how it advances.
                nextPageNumbers.Add(Get<int>(form, "mNextPageNumber"));
            }
            while (args.HasMorePages && pages.Count < 20);
            Assert.False(args.HasMorePages);
            return pages;
        }

        /// <summary>Pixels of the colour (red, or else dark) from the given height down.</summary>
        private static int Ink(Bitmap page, Color color, int fromY = 0)
        {
            var count = 0;
            // Only every second pixel in each direction is sampled, a quarter of the page, which
            // is enough to tell whether there is any ink.
            for (var x = 0; x < page.Width; x += 2)
                for (var y = fromY; y < page.Height; y += 2)
                {
                    var pixel = page.GetPixel(x, y);
                    // Pure red has brightness (1 + 0) / 2 = 0.5, which is not below 0.5, so red
                    // picture pixels never count as black ink.
                    if (color == Color.Red ? pixel.R > 200 && pixel.G < 60 && pixel.B < 60 : pixel.GetBrightness() < 0.5)
                        count++;
                }
            return count;
        }

        private static void WithMessageBoxesClosed(Action action)
        {
            // A Windows Forms timer ticks through the message loop, which a modal message box
            // keeps running, so the tick can close the box while the action waits on it.
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (sender, e) =>
                {
                    // Every open form other than a FormMain is closed. ToList copies the
                    // collection first, because closing a form changes OpenForms during the loop.
                    foreach (var open in Application.OpenForms.Cast<Form>().Where(open => !(open is FormMain)).ToList())
                        open.Close();
                };
                timer.Start();
                action();
            }
        }

        private static T Get<T>(FormMain form, string field)
        {
            // GetField returns null for a misspelt name, so the call then fails with a
            // NullReferenceException rather than a clear message.
            return (T)typeof(FormMain).GetField(field, Members).GetValue(form);
        }

        private static void Set(FormMain form, string field, object value)
        {
            typeof(FormMain).GetField(field, Members).SetValue(form, value);
        }

        private static object Call(FormMain form, string method, params object[] args)
        {
            // The overload is picked from the runtime types of the arguments, so a null argument
            // cannot be passed through here.
            return typeof(FormMain).GetMethod(method, Members, null, args.Select(arg => arg.GetType()).ToArray(), null).Invoke(form, args);
        }
    }
}
