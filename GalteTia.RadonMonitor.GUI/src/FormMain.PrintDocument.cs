/*
 * Prints a tab-separated text report page by page, selects a control's text when the control is
 * entered, and fetches data from the radon device on request. EventPrintDocument handles one page
 * per call: it reads lines from the shared reader m_fileToPrint, rewrites known label rows, header
 * rows and timestamped data rows into fixed columns, draws them, and asks for another page when it
 * stops before the end of the stream. Because the reader keeps its position between calls, each
 * page continues where the previous one stopped, so the reader must be open and at the start
 * before printing begins. EventGettDeviceData connects to the USB device, resets the UI and calls
 * GetDeviceData, which calls GetAllDataFromMonitor. Each handler catches exceptions raised in its
 * try block and writes them to LogError.
 */
#region
using System;
using System.IO;
using System.Windows.Forms;
using GalteTia.CalibrationSoftware.Library;
using GalteTia.Device.Interface.Devices;
using GalteTia.RadonMonitor.GUI.Properties;
using Telerik.WinControls.UI;
#endregion

namespace GalteTia.RadonMonitor.GUI
{
    public partial class FormMain : Form
    {
        #region Member Treeview Events
        /// <summary>
        /// PrintPage handler called once for each page. It draws up to one page of rows at the left
        /// and top margins, then sets e.HasMorePages only when the page filled before the reader
        /// returned null.
        /// </summary>
        private void EventPrintDocument(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Despite its name, this counts the rows drawn on the current page so far, and it also
            // serves as the row index for the vertical position.
            var linesPerPage = 0;
            float yPos = 0;
            var x = e.MarginBounds.Left;
            var y = e.MarginBounds.Top;
            string line = null;
            // Number of font-height rows that fit in the margin box, as a float; for example a
            // margin height of 900 with a font height of 18 gives 50, so the loop draws rows 0 to
            // 49.
            var linesPerPageThatFit = e.MarginBounds.Height / m_printFont.GetHeight(e.Graphics);
            try
            {
                // The wait cursor is restored in the finally block, whether the page ends normally
                // or an exception is thrown.
                Cursor.Current = Cursors.WaitCursor;
                while (linesPerPage < linesPerPageThatFit)
                {
                    // Reads from the reader shared across pages, so the stream position carries
                    // over from the previous PrintPage call.
                    line = m_fileToPrint.ReadLine();
                    // Null means end of stream; leaving the loop with line null keeps HasMorePages
                    // false, which ends the print job.
                    if (line == null)
                        break;
                    string[] parts;
                    // Lines without a tab split into one part and are drawn unchanged; only lines
                    // with two or more fields are reformatted below.
                    parts = line.Split('\t');
                    // Built by string concatenation and left empty when no field matches any rule,
                    // so a tabbed line with no known label prints as a blank row.
                    var sbStringToPrint = string.Empty;
                    if (parts.Length > 1)
                    {
                        // Each field is tested against the rules in order, and the first match
                        // decides the format and breaks out of the loop. A label can sit in any
                        // column, but the output is built from parts[0], parts[1] and later
                        // columns by position, not from the matching field.
                        foreach (var part in parts)
                        {
                            // Label rows keep only the first two columns, joined by a tab, and
                            // drop the rest; for example "Serial Number:\t1234\tx" prints as
                            // "Serial Number:\t1234". Trimming lets a label with surrounding
                            // spaces still match.
                            if ("Continuous Radon Monitor:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Software Version:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Embedded Software Version:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("File Revision:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Serial Number:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Company Name:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Address 1:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Address 2:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("City:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("State:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Zip:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Phone:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("License:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("PIN:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Billing Name:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Billing2 Name:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Billing Address 1:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Billing2 Address 1:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Billing Address 2:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Billing2 Address 2:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Billing City:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Billing2 City:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Billing State:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Billing2 State:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Billing Zip:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Billing2 Zip:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Billing Phone:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Billing2 Phone:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Site Name:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Site2 Name:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Site Address 1:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Site2 Address 1:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Site Address 2:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Site2 Address 2:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Site State:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Site2 State:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Site City:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Site2 City:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Site Zip:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Site2 Zip:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Site Phone:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Site2 Phone:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Battery:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Calibration Date:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Mitigation System Installed?" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Mitigation2 System Installed?" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Mitigation System Working?" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Mitigation2 System Working?" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Unit:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Unit2:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            // Calibration factor values are right-aligned in a 10-character field;
                            // for example "1.25" gets six leading spaces.
                            if ("Calibration Factor 1:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1].PadLeft(10));
                                break;
                            }

                            if ("Calibration Factor 2:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1].PadLeft(10));
                                break;
                            }

                            if ("Calibration Factor 3:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1].PadLeft(10));
                                break;
                            }

                            if ("Calibration Factor 4:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1].PadLeft(10));
                                break;
                            }

                            if ("Calibration Factor 5:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1].PadLeft(10));
                                break;
                            }

                            if ("Calibration Factor 6:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1].PadLeft(10));
                                break;
                            }

                            // These heading rows print only their first column, so any values
                            // after the heading text are dropped.
                            if ("Customer Site Address:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}", parts[0]);
                                break;
                            }

                            if ("Customer2 Site Address:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}", parts[0]);
                                break;
                            }

                            if ("Customer Billing Address:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}", parts[0]);
                                break;
                            }

                            if ("Customer2 Billing Address:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}", parts[0]);
                                break;
                            }

                            if ("Inspection Company:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}", parts[0]);
                                break;
                            }

                            if ("Test Start:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Test2 Start:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            // Interval and delay rows keep three columns. A row with fewer than
                            // three parts throws an index error, which goes to the catch block and
                            // ends the page.
                            if ("Measurement Interval:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}\t{2}", parts[0], parts[1], parts[2]);
                                break;
                            }

                            if ("Measurement2 Interval:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}\t{2}", parts[0], parts[1], parts[2]);
                                break;
                            }

                            if ("Duration Interval:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}\t{2}", parts[0], parts[1], parts[2]);
                                break;
                            }

                            if ("Duration2 Interval:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}\t{2}", parts[0], parts[1], parts[2]);
                                break;
                            }

                            if ("Delay:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}\t{2}", parts[0], parts[1], parts[2]);
                                break;
                            }

                            if ("Delay2:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}\t{2}", parts[0], parts[1], parts[2]);
                                break;
                            }

                            if ("Number Of Measurements:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Number2 Of Measurements:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            //Data header ---------------------------
                            if ("Date/Time" == part.Trim())
                            {
                                // Data header: column 1 is skipped, column 0 is padded to 25
                                // characters and columns 2 to 5 to 12, and column 6 is appended.
                                // Columns 2 and 3 are separated only by padding, with no tab, and
                                // the row needs at least seven fields.
                                sbStringToPrint += string.Format("{0}\t\t{1}{2}\t\t{3}\t\t{4}\t\t{5}", parts[0].PadRight(25),
                                                     parts[2].PadRight(12), parts[3].PadRight(12), parts[4].PadRight(12), parts[5].PadRight(12), parts[6]);
                                break;
                            }

                            //Temp F/C ------------------------------
                            if ("F" == part.Trim() || "C" == part.Trim())
                            {
                                // Temperature-unit row, matched when a field is exactly "F" or
                                // "C". The first two output columns are blank (25 and 12 spaces),
                                // followed by columns 3, 4 and 6, so the units sit under the
                                // matching header columns.
                                sbStringToPrint += string.Format("{0}\t\t{1}{2}\t\t{3}\t\t{4}", "".PadRight(25), "".Trim().PadRight(12),
                                                    parts[3].PadRight(12), parts[4].PadRight(12), parts[6].PadRight(12));
                                break;
                            }

                            
                            // Any field that parses as a date in the current culture marks a data
                            // row. Label and header checks run first on the same field, so only
                            // unmatched fields reach this test.
                            DateTime varHolder;
                            if (DateTime.TryParse(part, out varHolder))
                            {
                                // The timestamp is rebuilt from the culture's short date and short
                                // time formats and padded to 25 characters to line up with the
                                // header's first column.
                                var dateTime = string.Format("{0} {1}", varHolder.ToShortDateString(), varHolder.ToShortTimeString()).PadRight(25);
                                string radon;
                                // Column 1 is formatted with "F" (for example two decimals), then
                                // left-padded with '0' to five characters: 3.5 becomes "3.50" and
                                // then "03.50", while 12.3 stays "12.30". Convert.ToDecimal throws
                                // on text that is not a number, and that exception ends the page
                                // through the catch block.
                                radon = Convert.ToDecimal(parts[1]).ToString("F").PadLeft(5, '0').PadRight(5, '0').PadLeft(1, '0');
                                string pCs;
                                // Column 2 is right-padded with '0' to seven characters; for
                                // example 3.5 becomes "3.50" and then "3.50000".
                                pCs = Convert.ToDecimal(parts[2]).ToString("F").PadRight(7, '0').PadLeft(1, '0');

                                string rAb;
                               rAb = Convert.ToDecimal(parts[3]).ToString("F").PadRight(7, '0').PadLeft(1, '0');
                                string rn;
                                // Data rows print columns 1, 2, 3 and 5 as numbers and skip
                                // columns 4 and 6, so the row needs at least eight fields.
                                rn = Convert.ToDecimal(parts[5]).ToString("F").PadRight(7, '0').PadLeft(1, '0');
                                // Column 7 is trimmed and right-padded with '0' to two characters,
                                // so a one-character value gets a '0' appended.
                                var scale = parts[7].Trim().PadRight(2, '0');
                                sbStringToPrint += string.Format("{0}\t\t{1}{2}\t\t{3}\t\t{4}\t\t{5}", dateTime, radon.PadRight(12), pCs.PadRight(12),
                                             rAb.PadRight(12), rn.PadRight(12), scale);
                                break;
                            }

                            // Average rows after the data keep the label and its first value, like
                            // the label rows above.
                            if ("Overall Average:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("Overall Average2:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("EPA Average:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }

                            if ("EPA Average2:" == part.Trim())
                            {
                                sbStringToPrint += string.Format("{0}\t{1}", parts[0], parts[1]);
                                break;
                            }
                        }

                        // The reformatted text replaces the raw line. Because line is now a
                        // non-empty or empty string, not null, the end-of-page test below still
                        // treats it as a row that was read.
                        line = sbStringToPrint;
                    }

                    // Row position is the top margin plus the row index times the font height; for
                    // example top 100, height 18 and row 3 give 154.
                    yPos = y + linesPerPage*m_printFont.GetHeight(e.Graphics);
                    // Each row is drawn at the left margin in black with a default StringFormat,
                    // one row per font height.
                    e.Graphics.DrawString(line, m_printFont, System.Drawing.Brushes.Black, x, yPos, new System.Drawing.StringFormat());
                    linesPerPage++;
                }

                // A non-null line here means the loop stopped because the page was full, not
                // because the stream ended, so the print system calls this handler again for the
                // next page. If an exception interrupts the loop, this step is skipped and
                // HasMorePages stays false.
                if (line != null) //Test for EOF
                {
                    e.HasMorePages = true;
                }
            }
            catch (Exception ex)
            {
                // Errors from parsing, indexing or drawing are logged and the current page ends
                // with whatever was already drawn.
                var logError = new LogError();
                logError.WriteEntry(ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                // Runs after every page, including pages before the last one and pages that ended
                // with an error.
                m_RadonDevice.ClosePort();
            }
        }

        /// <summary>
        /// Sends Home and then Shift+End to the focused control, which selects the text from the
        /// start of the line to its end, so typing replaces the existing value.
        /// </summary>
        private void EnterControl(object sender, EventArgs e)
        {
            try
            {
                // SendKeys.Send can throw when the application cannot process the messages; such
                // errors are logged and the control is left unselected.
                SendKeys.Send("{HOME}");
                SendKeys.Send("+{END}");
            }
            catch (Exception ex)
            {
                var logError = new LogError();
                logError.WriteEntry(ex);
            }
        }
        #endregion

        #region Form Events
        /// <summary>
        /// Toolbar handler that reads data only when a device is found; otherwise it shows a
        /// message and leaves the current data and UI unchanged.
        /// </summary>
        private void EventGettDeviceData(object sender, System.EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Connection comes first because the fetch below talks to the connected device.
                if (SearchAndConnectToUsbDevice())
                {
                    // Clears the UI before loading so values from an earlier read do not mix with
                    // the new data.
                    ResetUi();
                    // Disabled while the read runs so a second click cannot start another fetch;
                    // the finally block enables it again in every case.
                    toolStripGetData.Enabled = false;
                    // GetDeviceData logs its own exceptions, so the steps after this call run even
                    // when the read failed.
                    GetDeviceData("");
                    // Fresh device data is marked as unsaved here, together with the status text
                    // below, and mAllowPrinting is cleared until something sets it again.
                    mAllowPrinting = false;
                    statusLable1.Text = Resources.UnSavedData;
                    // Switches the page view to the inspection page so the newly read data is
                    // shown.
                    mPageViewMain.SelectedPage = m_ViewPageInspection;
                    // Processes pending messages so the page switch and status text are painted
                    // before the handler returns.
                    Application.DoEvents();
                }
                else
                {
                    // Shown when no USB device is found; the finally block still restores the
                    // button and the cursor.
                    MessageBox.Show(this, Resources.RadonDeviceNotDetected);
                }
            }
            catch (Exception ex)
            {
                var logError = new LogError();
                logError.WriteEntry(ex);
            }
            finally
            {
                // Re-enabled even after an error or a failed connection, so the user can retry.
                toolStripGetData.Enabled = true;
                Cursor.Current = Cursors.Default;
            }
        }
        #endregion

        #region Device Getter Methods
        /// <summary>
        /// Wraps GetAllDataFromMonitor with a wait cursor and error logging. Exceptions are not
        /// passed to the caller, so callers cannot tell whether the read succeeded.
        /// </summary>
        internal void GetDeviceData(string strSender = "")
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                GetAllDataFromMonitor(1);
                // Lets the form repaint with the data just loaded before the cursor is reset.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                var logError = new LogError();
                logError.WriteEntry(ex);
            }
            finally
            {
                // This also clears the wait cursor set by EventGettDeviceData, before that
                // handler's remaining steps run.
                Cursor.Current = Cursors.Default;
            }
        }
        #endregion
    }
}
