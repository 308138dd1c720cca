using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using GalteTia.RadonMonitor.GUI;
using Xunit;

namespace RadonMonitor.Tests
{
    /// <summary>The main window: it builds and its device list follows the plugged monitors.</summary>
    public class MainWindowTests
    {
        [Fact]
        public void DeviceListShowsThePluggedMonitorAndEmptiesWhenItIsUnplugged()
        {
            var folder = Path.Combine(Path.GetTempPath(), "mainwindow-" + Guid.NewGuid().ToString("N"));
            var monitor = Path.Combine(folder, "monitor.txt");
            Directory.CreateDirectory(folder);
            File.WriteAllLines(monitor, new[] { "type: Radon1030Monitor", "serial: RM10300123" });
            FTD2XX_NET.FTDI.SimulatedDevicesFolder = folder;
            try
            {
                OnUiThread(() =>
                {
                    using (var form = new FormMain())
                    {
                        form.Show();
                        var combo = (ToolStripComboBox)typeof(FormMain)
                            .GetField("DeviceComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                        Assert.Equal(new object[] { "RM10300123" }, combo.Items.Cast<object>());

                        File.Delete(monitor);
                        var until = DateTime.Now.AddSeconds(10);
                        while (combo.Items.Count > 0 && DateTime.Now < until)
                        {
                            Application.DoEvents();
                            Thread.Sleep(50);
                        }
                        Assert.Empty(combo.Items);
                    }
                });
            }
            finally
            {
                FTD2XX_NET.FTDI.SimulatedDevicesFolder = null;
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Runs the body on a thread of its own, as the program's UI thread, so Windows Forms
        /// installs its synchronization context there and the USB notifier posts back to it.
        /// </summary>
        private static void OnUiThread(Action body)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    body();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }
    }
}
