/*
 * Checks that the main window's device combo box lists the serial of a simulated monitor and
 * empties after the monitor's file is deleted. The test points the static FTDI simulation at a
 * fresh temporary folder and builds the form on its own STA thread through OnUiThread. It then
 * pumps a custom MessageLoop until the list changes or ten seconds pass. The finally block resets
 * the static setting and deletes the folder, so later tests start with nothing plugged in.
 */
using System;
using System.Collections.Concurrent;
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
                OnUiThread(loop =>
                {
                    using (var form = new FormMain())
                    {
                        form.Show();
                        var combo = (ToolStripComboBox)typeof(FormMain)
                            .GetField("DeviceComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                        Assert.Equal(new object[] { "RM10300123" }, combo.Items.Cast<object>());

                        // Deleting the file unplugs the monitor. The form only reacts while
                        // messages are pumped or posted callbacks run, so the loop keeps calling
                        // Pump with short sleeps until the list empties or the deadline passes.
                        // The assertion then reports whichever came first.
                        File.Delete(monitor);
                        var until = DateTime.Now.AddSeconds(10);
                        while (combo.Items.Count > 0 && DateTime.Now < until)
                        {
                            loop.Pump();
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
        /// The message loop of the test's UI thread: it runs what other threads post to it. (Mono's
        /// WindowsFormsSynchronizationContext posts through one control made on the first UI thread
        /// of the process, which in a test run is another test's thread.)
        /// </summary>
        private sealed class MessageLoop : SynchronizationContext
        {
            /// <summary>
            /// Callbacks posted from any thread wait here. ConcurrentQueue lets other threads
            /// enqueue while the UI thread dequeues.
            /// </summary>
            private readonly ConcurrentQueue<Action> m_Posted = new ConcurrentQueue<Action>();

            public override void Post(SendOrPostCallback d, object state)
            {
                m_Posted.Enqueue(() => d(state));
            }

            public void Pump()
            {
                // Window messages are handled first. The loop then drains every queued callback on
                // the calling thread, including any that a callback posts while draining, because
                // it runs until the queue is empty.
                Application.DoEvents();
                while (m_Posted.TryDequeue(out var posted))
                {
                    posted();
                }
            }
        }

        /// <summary>Runs the body on a thread of its own, as the program's UI thread.</summary>
        private static void OnUiThread(Action<MessageLoop> body)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                var loop = new MessageLoop();
                // AutoInstall is switched off before the context is set, so that creating controls
                // does not replace MessageLoop with a WindowsFormsSynchronizationContext. The
                // setting is static and shared with other tests, so finally turns it back on.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SynchronizationContext.SetSynchronizationContext(loop);
                try
                {
                    body(loop);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    WindowsFormsSynchronizationContext.AutoInstall = true;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            // The exception caught on the UI thread is rethrown on the test thread with its
            // original stack trace, so the test runner reports the real failure.
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }
    }
}
