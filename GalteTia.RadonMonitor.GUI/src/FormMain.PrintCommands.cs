/*
 * Handles printing and previewing of the customer report and the raw test-results file, and finds
 * attached 1030 radon monitors over USB to fill the device combo box. Each print or preview path
 * first checks mAllowPrinting, then sets up a shared PrintDocument field, resets its print
 * controller and shows a modal dialog. The customer-report event handlers reset mNextPageNumber
 * and mNextImageToPrint to 0 and 1 after every attempt, whatever its outcome. Device discovery
 * shares the m_RadonDevice field: GetRadonMonitors reads USB descriptors through it, and
 * EventLoadComboWithDevices replaces it with a freshly opened instance for each monitor to read
 * its serial number.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalteTia.CalibrationSoftware.Library;
using GalteTia.Device.Interface.Common;
using GalteTia.Device.Interface.Communications;
using GalteTia.Device.Interface.Devices;
using GalteTia.RadonMonitor.GUI.UserControls;
using GalteTia.RadonMonitor.GUI.Properties;
using Telerik.WinControls;
using Telerik.WinControls.Themes;
using Telerik.WinControls.UI;
using eOpenBy = GalteTia.Device.Interface.Communications.USBCommFTDI.eOpenBy;

namespace GalteTia.RadonMonitor.GUI
{
    public partial class FormMain : Form
    {
        #region Print Customer Report

        /// <summary>
        /// Menu handler for the customer-report preview; any exception that escapes
        /// PreviewCustomerReport is only logged, and no message is shown to the user.
        /// </summary>
        private void EventPreviewCustomerReport(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                PreviewCustomerReport();
            }
            catch (Exception ex)
            {
                var logError = new LogError();
                logError.WriteEntry(ex);
            }
            finally
            {
                // Done in finally so that a failed or cancelled preview never leaves the page and
                // image counters at values from a partly rendered report.
                mNextPageNumber = 0;
                mNextImageToPrint = 1;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Menu handler for printing the customer report, with the same logging and counter reset
        /// as the preview handler.
        /// </summary>
        private void EventPrintCustomerReport(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                PrintCustomerReport();
            }
            catch (Exception ex)
            {
                var logError = new LogError();
                logError.WriteEntry(ex);
            }
            finally
            {
                mNextPageNumber = 0;
                mNextImageToPrint = 1;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Decides whether a cover page is printed, then opens a preview whose print button is
        /// hidden, so this path can only display the report.
        /// </summary>
        private void PreviewCustomerReport()
        {
            Image picture = null;

            try
            {
                if (!mAllowPrinting)
                {
                    MessageBox.Show(this,
                        "Test results must be saved to file or \n\rloaded from a file before printing or previewing.",
                        @"Error");
                    return;
                }

                // Cast throws InvalidCastException if the panel holds any control that is not a
                // TestPicture; that exception lands in the catch below.
                var test1Images = CustomerInfoTest1.PicturePanel.Controls.Cast<TestPicture>().ToList();

                var test2Images = CustomerInfoTest2.PicturePanel.Controls.Cast<TestPicture>().ToList();


                Cursor.Current = Cursors.WaitCursor;

                // set the image to print on the Cover Page locally (Print & Preview), in case of a Save after a Print or Preview
                if (MenuPrintTest1.ToggleState == Telerik.WinControls.Enumerations.ToggleState.On)
                {
                    // Only the first picture counts: if picture 0 has IncludePrint false, no cover
                    // picture is used even when a later picture is marked for printing.
                    if (test1Images.Count > 0 && test1Images[0].IncludePrint == true)
                    {
                        picture = test1Images[0].TestPictureBox.Image;
                    }
                    // If neither test toggle is On, mPrintCoverPage keeps whatever value the
                    // previous run left. When both are On, test 1 wins because it is checked
                    // first.
                    mPrintCoverPage = !(null == picture);
                }
                else if (MenuPrintTest2.ToggleState == Telerik.WinControls.Enumerations.ToggleState.On)
                {
                    if (test2Images.Count > 0 && test2Images[0].IncludePrint == true)
                    {
                        picture = test2Images[0].TestPictureBox.Image;
                    }
                    mPrintCoverPage = !(null == picture);
                }

                // DocumentName is the job name the print system shows, for example in the printer
                // queue.
                m_PrintDocumentCustomerRpt.DocumentName = "CustomerReport.pdf";
                ResetPrintController(m_PrintDocumentCustomerRpt);
                var printPreviewDialog1 = new PrintPreview
                {
                    UseAntiAlias = true,
                    Document = m_PrintDocumentCustomerRpt
                };


                // This finds the preview's toolbar by its control name "toolStrip1". Where the
                // dialog has no control of that name (Mono), the preview opens with its toolbar as is.
                var toolStrip1 = (ToolStrip)printPreviewDialog1.Controls["toolStrip1"];
                if (toolStrip1 != null)
                {
                    var items = toolStrip1.Items;
                    // Only the first item named "printToolStripButton" is hidden, because the loop
                    // breaks after the first match.
                    foreach (ToolStripItem item in items.Cast<ToolStripItem>().Where(item => "printToolStripButton" == item.Name.ToString()))
                    {
                        item.Visible = false;
                        break;
                    }
                }

                // Lets pending window messages, such as the cursor change, be handled before the
                // modal dialog blocks this thread.
                Application.DoEvents();


                printPreviewDialog1.ShowDialog(this);

            }
            catch (Exception e)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(this, e.Message, @"Error!", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // Decides from the exception's message text alone: the extra hint appears only
                // when that text contains "printers".
                if (e.Message.Contains("printers"))
                {
                    MessageBox.Show(this, @"A printer must be installed to preview test results.", @"Error!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                var logError = new LogError();
                logError.WriteEntry(e);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Same cover-page choice as the preview, but it sends the report to a printer picked in a
        /// print dialog.
        /// </summary>
        private void PrintCustomerReport()
        {
            // These lists are built outside the try, so a cast failure here is not shown in a
            // message box; it reaches EventPrintCustomerReport, which only logs it.
            var test1Images = CustomerInfoTest1.PicturePanel.Controls.Cast<TestPicture>().ToList();
            var test2Images = CustomerInfoTest2.PicturePanel.Controls.Cast<TestPicture>().ToList();
            Image picture = null;

            try
            {
                if (!mAllowPrinting)
                {
                    MessageBox.Show(this,
                        "Test results must be saved to file or \n\rloaded from a file before printing or previewing.",
                        @"Error");
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;

                // set the image to print on the Cover Page locally (Print & Preview), in case of a Save after a Print or Preview
                if (MenuPrintTest1.ToggleState == Telerik.WinControls.Enumerations.ToggleState.On)
                {
                    if (test1Images.Count > 0 && test1Images[0].IncludePrint == true)
                    {
                        picture = test1Images[0].TestPictureBox.Image;
                    }
                    mPrintCoverPage = !(null == picture);
                }
                else if (MenuPrintTest2.ToggleState == Telerik.WinControls.Enumerations.ToggleState.On)
                {
                    if (test2Images.Count > 0 && test2Images[0].IncludePrint == true)
                    {
                        picture = test2Images[0].TestPictureBox.Image;
                    }
                    mPrintCoverPage = !(null == picture);
                }

                m_PrintDocumentCustomerRpt.DocumentName = "CustomerReport.pdf";
                ResetPrintController(m_PrintDocumentCustomerRpt);
                var printDialog1 = new PrintDialog
                {
                    AllowSomePages = true,
                    ShowHelp = true,
                    Document = m_PrintDocumentCustomerRpt
                };


                // Only Cancel stops the job; any other dialog result goes on to print.
                if (DialogResult.Cancel == printDialog1.ShowDialog(this))
                {
                    MessageBox.Show(this, @"Printing Customer Report Cancelled By User.");
                    return;
                }

                // The whole document is printed whatever page range the user entered in the
                // dialog.
                m_PrintDocumentCustomerRpt.PrinterSettings.PrintRange = PrintRange.AllPages;
                m_PrintDocumentCustomerRpt.Print();
            }
            catch (Exception e)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(this, e.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                var logError = new LogError();
                logError.WriteEntry(e);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion

        #region Ui Control Events
        /// <summary>
        /// Rebuilds the device list: it clears the UI, blocks printing until results are saved or
        /// loaded again, then opens each monitor found to read its serial number.
        /// </summary>
        private void EventLoadComboWithDevices(object sender, EventArgs e)
        {
            try
            {
                Application.DoEvents();
                DeviceComboBox.Items.Clear();
                DeviceComboBox.Text = string.Empty;
                Cursor.Current = Cursors.WaitCursor;
                RefreshDevicesButton.Enabled = false;
                ResetUi();
                mAllowPrinting = false;

                // GetRadonMonitors reads descriptors through this instance, so it must be created
                // before that call.
                m_RadonDevice = new RadonMonitorDevice(PortType.PCUsb);

                var radonMonitors = GetRadonMonitors();
                // One slot per descriptor, filled in enumeration order by the loop below.
                var refreshedList = new object[radonMonitors.Count];
                var count = 0;

                // Progress starts at 25, rises by 1 per device and then jumps to 85; with three
                // devices it shows 26, 27, 28, then 85.
                var barVal = 25;

                if (radonMonitors.Count > 0)
                {
                    DisplayProgressBar();
                }

                // The loop variable is not used; count gives the device index and also the slot in
                // refreshedList.
                foreach (var ignored in radonMonitors)
                {
                    // first, close the open device
                    m_RadonDevice.ClosePort();
                    m_RadonDevice = null;

                    // then, recreate a device, open, and get device info
                    m_RadonDevice = new RadonMonitorDevice(PortType.PCUsb);
                    // Opens the device by both its enumeration index and its descriptor string.
                    m_RadonDevice.OpenDevice(eOpenBy.OpenEx, count, radonMonitors[count]);

                    Application.DoEvents();
                    m_RadonDevice.GetUnitID();
                    m_RadonDevice.GetVersion();
                    m_RadonDevice.GetSerialNumber();


                    // The serial number is read from RadonMonitorDeviceInfo after the three
                    // queries above.
                    var deviceSerialNo = m_RadonDevice.RadonMonitorDeviceInfo.SerialNumber;

                    Application.DoEvents();
                    ListBoxItem lstBoxItem;

                    // With a serial number, the item is named by it and needs no suffix later.
                    if (!string.IsNullOrEmpty(deviceSerialNo))
                    {
                        lstBoxItem = new ListBoxItem(radonMonitors[count], count);
                        Application.DoEvents();
                        lstBoxItem.Name = deviceSerialNo;
                        lstBoxItem.HasSerialNumber = true;
                    }
                    else
                    { // in case no device info, change to All device mode, and query again
                        // Fallback: reopens a fresh instance, calls GetAllDevice with "4111", then
                        // repeats the same three queries.
                        m_RadonDevice.ClosePort();
                        m_RadonDevice = null;
                        m_RadonDevice = new RadonMonitorDevice(PortType.PCUsb);

                        m_RadonDevice.OpenDevice(eOpenBy.OpenEx, count, radonMonitors[count]);
                        Application.DoEvents();
                        m_RadonDevice.GetAllDevice("4111");
                        Application.DoEvents();

                        m_RadonDevice.GetUnitID();
                        m_RadonDevice.GetVersion();
                        m_RadonDevice.GetSerialNumber();

                        deviceSerialNo = m_RadonDevice.RadonMonitorDeviceInfo.SerialNumber;

                        if (!string.IsNullOrEmpty(deviceSerialNo))
                        {
                            lstBoxItem = new ListBoxItem(radonMonitors[count], count);
                            Application.DoEvents();
                            lstBoxItem.Name = deviceSerialNo;
                            lstBoxItem.HasSerialNumber = true;
                        }
                        else
                        {
                            // The item still has no serial number; it keeps the Name set when it
                            // was built and gets a numbered suffix in the next loop.
                            lstBoxItem = new ListBoxItem(radonMonitors[count], count);
                            lstBoxItem.HasSerialNumber = false;
                        }
                    }

                    Application.DoEvents();
                    // The post-increment both stores this item and moves to the next device index.
                    refreshedList[count++] = lstBoxItem;

                    barVal += 1;
                    IncrementProgressBar(barVal);
                }

                // count now numbers only the items without a serial number. For example, items A
                // (serial), B (none), C (none) become A, B_0 and C_1.
                count = 0;
                foreach (var item in refreshedList)
                {
                    if (item != null)
                    {
                        var lstBoxItem = (ListBoxItem)item;
                        lstBoxItem.Name = lstBoxItem.HasSerialNumber ? $"{lstBoxItem.Name}" : $"{lstBoxItem.Name}_{count++}";
                        // Only the name string is added, so the combo box holds strings in the
                        // order the devices were enumerated.
                        DeviceComboBox.Items.Add(lstBoxItem.Name);
                    }
                    Application.DoEvents();
                }

                if (radonMonitors.Count > 0)
                {
                    IncrementProgressBar(85);
                }

                if (DeviceComboBox.Items.Count > 0)
                {
                    DeviceComboBox.SelectedIndex = 0;
                }

                RefreshDevicesButton.Enabled = true;

                // Closes the last device opened; finally closes it again only if it still reports
                // being connected.
                m_RadonDevice.ClosePort();
            }
            catch (Exception ex)
            {
                // Errors are logged without a message; finally restores the cursor, re-enables the
                // button and removes the progress bar.
                var logError = new LogError();
                logError.WriteEntry(ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                RefreshDevicesButton.Enabled = true;
                if ((m_RadonDevice != null) && (m_RadonDevice.IsConnected))
                {
                    m_RadonDevice.ClosePort();
                }
                DestroyProgressBar();
            }
        }

        /// <summary>
        /// Needs m_RadonDevice to be set. It re-reads the descriptors until the first one is at
        /// least 14 characters long, then keeps only the exact trimmed name "1030 Radon Monitor".
        /// On any exception it returns an empty collection.
        /// </summary>
        public StringCollection GetRadonMonitors()
        {
            int count = 0;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                var deviceList = new StringCollection();

                // Obtain the device information from the system
                m_RadonDevice.GetUSBCommFTDI().GetDeviceDescriptors(ref deviceList);

                // Ensure 1030Pro is truly loaded before continuing.  Not an efficient
                // way to do this, but it does resolve this potential issue to my knowledge.
                if (deviceList.Count >= 1)
                {
                    // Bounded wait: it stops once count passes 10000, which is 10001 re-reads. If
                    // a re-read returns no descriptors, deviceList[0] throws, and the catch
                    // returns an empty collection.
                    while (deviceList[0].Length < 14)
                    {
                        deviceList.Clear();
                        m_RadonDevice.GetUSBCommFTDI().GetDeviceDescriptors(ref deviceList);
                        Application.DoEvents();
                        count++;
                        if (count > 10000)
                            break;
                    }
                }

                // Walks backwards so that RemoveAt never shifts an entry that has not been checked
                // yet.
                for (var i = deviceList.Count - 1; i >= 0; i--)
                {
                    // Exact, case-sensitive comparison made after trimming surrounding whitespace.
                    if (deviceList[i].Trim() != "1030 Radon Monitor")
                    {
                        deviceList.RemoveAt(i);
                    }
                }

                return deviceList;
            }
            catch (Exception ex)
            {
                var logError = new LogError();
                logError.WriteEntry(ex);
                // Returns an empty collection rather than null, so callers can use Count without
                // checking for null.
                return (new StringCollection());
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        #endregion

        #region File Menu Item Events

        /// <summary>
        /// Prints the raw data file at mPathToRawData through m_PrintDocumentTestResults; the font
        /// and the open reader are kept in fields, not locals.
        /// </summary>
        private void PrintTestResults()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                if (!mAllowPrinting)
                {
                    MessageBox.Show(this, Resources.SaveTestResults, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                SearchAndConnectToUsbDevice();

                var pathToRawData = mPathToRawData;
                // The last backslash-separated part becomes the job name, so "C:\Data\run1.txt"
                // gives "run1.txt"; a path with no backslash is used whole.
                var FilenameList = pathToRawData.Split('\\');
                var count = FilenameList.Length;

                var printDialog1 = new PrintDialog
                {
                    AllowSomePages = true,
                    ShowHelp = true
                };

                m_PrintDocumentTestResults.DocumentName = FilenameList[count - 1];
                ResetPrintController(m_PrintDocumentTestResults);
                m_printFont = new Font("Courier New", 10, FontStyle.Regular, GraphicsUnit.Point, 0);
                // The reader is opened before the dialog, so a missing file fails here and is
                // reported by the catch before any dialog appears.
                m_fileToPrint = new StreamReader(pathToRawData);
                printDialog1.Document = m_PrintDocumentTestResults;

                if (DialogResult.Cancel == printDialog1.ShowDialog(this))
                {
                    // On cancel, the device port and the reader are closed.
                    m_RadonDevice.ClosePort();
                    m_fileToPrint.Close();
                    return;
                }

                m_PrintDocumentTestResults.Print();
                // The reader is closed once Print returns.
                m_fileToPrint.Close();
            }
            catch (Exception e)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(this, e.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                var logError = new LogError();
                logError.WriteEntry(e);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Sets up the same document, font and reader as PrintTestResults, but shows a preview with
        /// its print button hidden.
        /// </summary>
        private void PreviewTestResults()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                if (!mAllowPrinting)
                {
                    MessageBox.Show(this, Resources.SaveTestResults, Resources.Error);
                    return;
                }

                SearchAndConnectToUsbDevice();

                var pathToRawData = mPathToRawData;
                var filenameList = pathToRawData.Split('\\');
                var count = filenameList.Length;

                var printDialog1 = new PrintDialog
                {
                    AllowSomePages = true,
                    ShowHelp = true
                };

                m_PrintDocumentTestResults.DocumentName = filenameList[count - 1];
                ResetPrintController(m_PrintDocumentTestResults);
                m_printFont = new Font("Courier New", 10, FontStyle.Regular, GraphicsUnit.Point, 0);
                m_fileToPrint = new StreamReader(pathToRawData);
                printDialog1.Document = m_PrintDocumentTestResults;
                // Forces the full page range before the preview is built.
                m_PrintDocumentTestResults.PrinterSettings.PrintRange = PrintRange.AllPages;

                var printPreviewDialog1 = new PrintPreview
                {
                    Document = m_PrintDocumentTestResults
                };

                // Where the dialog has no "toolStrip1" (Mono), the preview opens with its toolbar as is.
                var toolStrip1 = (ToolStrip)printPreviewDialog1.Controls["toolStrip1"];
                if (toolStrip1 != null)
                {
                    var items = toolStrip1.Items;
                    // Checks every toolbar item and hides the first one named
                    // "printToolStripButton".
                    foreach (ToolStripItem item in items)
                    {
                        if ("printToolStripButton" == item.Name)
                        {
                            item.Visible = false;
                            break;
                        }
                    }
                }

                Application.DoEvents();

                // The reader is closed once the preview is dismissed, so the file can be saved again.
                printPreviewDialog1.ShowDialog(this);
                m_fileToPrint.Close();
            }
            catch (Exception e)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(this, e.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // Same message-text check as in the customer preview, but the hint comes from the
                // Resources strings.
                if (e.Message.Contains("printers"))
                {
                    MessageBox.Show(this, Resources.RequiresInstalledPrinter, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                var logError = new LogError();
                logError.WriteEntry(e);
            }
        }

        #endregion
    }
}
