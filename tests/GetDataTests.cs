using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using GalteTia.RadonMonitor.GUI;
using GalteTia.RadonMonitor.GUI.UserControls;
using Steema.TeeChart.Styles;
using Xunit;

namespace RadonMonitor.Tests
{
    /// <summary>Get Data: both tests of a simulated monitor into the summaries and charts.</summary>
    public class GetDataTests
    {
        [Fact]
        public void GetDataFillsBothSummariesAndChartsFromTheMonitorsRecords()
        {
            MainWindow.Run(new[]
            {
                "calibration.factors: 2 2 2 2 2 2",
                "test1.start: 2025-11-03 17:00:00", "test1.units: 1", "test1.interval: 0", "test1.duration: 1",
                "test1.record: 1 1 1 1 1 1 200 2990 450 0",
                "test1.record: 12 12 12 12 12 12 200 2990 450 0",
                "test1.record: 24 24 24 24 24 24 210 2990 450 1",
                "test1.record: 6 6 6 6 6 6 220 2990 450 0",
                "test2.start: 2025-11-05 09:00:00", "test2.units: 0", "test2.interval: 1", "test2.duration: 2",
                "test2.record: 1 1 1 1 1 1 200 2990 450 0",
                "test2.record: 4 4 4 4 4 4 200 2990 450 0",
                "test2.record: 8 8 8 8 8 8 200 2990 450 0",
            }, form =>
            {
                Assert.Equal(0, MainWindow.Click(form, "EventGettDeviceData"));

                // pCi/l, 1 hour: six channels of n counts at factor 2 give n / 2 pCi/l.
                AssertTest(form, 1, new DateTime(2025, 11, 3, 17, 0, 0), "12", "1", 7.0, new[] { 6.0, 12, 3 });
                // Bq/m3, 2 hours: n counts at factor 2 give n * 37 / 2 / 2 Bq/m3.
                AssertTest(form, 2, new DateTime(2025, 11, 5, 9, 0, 0), "24", "2", 55.5, new[] { 37.0, 74 });
                var motion = MainWindow.Series(form, 1)[4];
                Assert.Equal(new DateTime(2025, 11, 3, 19, 0, 0), DateTime.FromOADate(motion.XValues[0]));
                Assert.Equal(1, motion.Count);
            });
        }

        [Fact]
        public void GetDataWithNoMonitorAttachedShowsAMessageAndLeavesTheWindowAsItWas()
        {
            MainWindow.Run(null, form =>
            {
                var summary = MainWindow.Field<TestSummary>(form, "Test1Summary");
                summary.AverageLabel.Text = "as it was";
                Assert.Equal(1, MainWindow.Click(form, "EventGettDeviceData"));
                Assert.Equal("as it was", summary.AverageLabel.Text);
                Assert.Equal(0, MainWindow.Series(form, 1)[0].Count);
            });
        }

        private static void AssertTest(FormMain form, int test, DateTime start, string duration, string interval, double average, double[] radon)
        {
            var summary = MainWindow.Field<TestSummary>(form, "Test" + test + "Summary");
            Assert.Equal(start.ToShortDateString() + " " + start.ToShortTimeString(), summary.StartTimeLabel.Text);
            Assert.Equal(duration + " Hour(s)", summary.DurationLabel.Text);
            Assert.Equal(interval + " Hour(s)", summary.IntervalLabel.Text);
            Assert.Equal(average.ToString(CultureInfo.CurrentCulture), summary.AverageLabel.Text);

            // Record 0 is not plotted; record n is plotted n intervals after the start.
            var series = MainWindow.Series(form, test)[0];
            Assert.Equal(radon.Length, series.Count);
            for (var i = 0; i < radon.Length; i++)
            {
                Assert.Equal(radon[i], series.YValues[i], 6);
                Assert.Equal(start.AddHours((i + 1) * double.Parse(interval)), DateTime.FromOADate(series.XValues[i]));
            }
        }
    }

    /// <summary>The main window on a simulated monitor, and its handlers run as clicks.</summary>
    internal static class MainWindow
    {
        /// <summary>
        /// Plugs in a monitor with the given settings (none when null), opens the main window on
        /// a UI thread of its own and runs the body on it.
        /// </summary>
        internal static void Run(string[] monitor, Action<FormMain> body)
        {
            var folder = Path.Combine(Path.GetTempPath(), "mainwindow-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            if (monitor != null)
                File.WriteAllLines(Path.Combine(folder, "monitor.txt"), new[] { "type: Radon1030Monitor", "serial: RM10309001", "battery: 4030" }.Concat(monitor));
            FTD2XX_NET.FTDI.SimulatedDevicesFolder = folder;
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (var form = new FormMain())
                    {
                        form.Show();
                        body(form);
                    }
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            FTD2XX_NET.FTDI.SimulatedDevicesFolder = null;
            Directory.Delete(folder, true);
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>
        /// Runs a handler of the window as its button would; each message box it shows is
        /// answered with OK. Returns how many there were.
        /// </summary>
        internal static int Click(FormMain form, string handler)
        {
            var answered = 0;
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !(f is RuProgressBar.ProgressWindow)).ToList())
                    {
                        dialog.Close();
                        answered++;
                    }
                };
                timer.Start();
                typeof(FormMain).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
            }
            return answered;
        }

        internal static T Field<T>(FormMain form, string name)
        {
            return (T)typeof(FormMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>The radon, temperature, pressure, humidity and motion series of a test's chart.</summary>
        internal static Series[] Series(FormMain form, int test)
        {
            var chart = Field<Radon1030Chart>(form, "radon1030Chart" + test);
            return (Series[])typeof(Radon1030Chart).GetProperty("PlottedSeries", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(chart);
        }
    }
}
