/*
 * Draws the measurement report pages of a radon test, once on a printer page's Graphics and once
 * on a PDFControl canvas, plus a fixed page of radon risk text. GetTestHeaderDetails or
 * GetTestHeaderDetailsPDF draws the column header and as many rows as fit, starting at index 0.
 * When rows are left over, they report it through the ref values remainingItems,
 * remainingItemsBool and nextIndex. GetRemainingLineItemsPDF takes those same values back, draws
 * the next page of rows from nextIndex and updates them, until one call draws the last rows and
 * the averages line and resets the counters to zero. Every table method sets HasMorePages to true,
 * and the continuation also leaves mNextPageNumber at 4.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.Themes;
using FTDIDevice;
using wPDF;
using GalteTia.RadonMonitor.GUI.UserControls;
using System.Drawing.Printing;
using System.Globalization;
namespace GalteTia.RadonMonitor.GUI
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Continues a PDF measurement table from the state a first-page method left behind:
        /// nextIndex is the next row to draw and itemsRemaining is how many rows are still undrawn.
        /// Each call redraws the header and then up to one page of rows. It then either returns
        /// early asking for another page, or finishes with the averages line and resets the shared
        /// counters.
        /// </summary>
        private void GetRemainingLineItemsPDF(TestResults results, TestResults.MeasurementDataCollection measurements, ref int nextIndex, ref int itemsRemaining,
                      ref bool itemsRemainingBool, PrintPageEventArgs pe, PDFControl e)
        {
            // Courier New is fixed-width, so the PadLeft and PadRight widths below line the header
            // and row values up in columns.
            Font printFooter = new Font("Courier New", 10, FontStyle.Bold);

            string line = string.Empty;
            // US units (Fahrenheit, inHg) are chosen when UnitOfMeasureAsInt is 1 or the unit text
            // is exactly "pCi/l"; any other value gets the Bq/m3 resource heading with Celsius and
            // kPa.
            if ((1 == results.UnitOfMeasureAsInt) || (results.UnitOfMeasure.Equals("pCi/l")))
            {
                line = string.Format("{0} {1} {2} {3} {4} {5}", "Date/Time".PadRight(20), Properties.Resources.Pcil.PadLeft(10), "Temp(F)".PadLeft(10), "Press(inHg)".PadLeft(10), "Humidity(%)".PadLeft(10), "Flags".PadLeft(5));
            }
            else
            {
                line = string.Format("{0} {1} {2} {3} {4} {5}", "Date/Time".PadRight(20), Properties.Resources.Bqm3.PadLeft(10), "Temp(C)".PadLeft(10), "Press(Kpa)".PadLeft(10), "Humidity(%)".PadLeft(10), "Flags".PadLeft(5));
            }

            int remainingItems;
            int xAxisValue;
            int yAxisValue;
            string lineToDraw;
            float count;
            int lineHeight;

            // Drawing starts at the top-left corner of the page's margin rectangle, and the header
            // row sits on the top margin itself.
            xAxisValue = System.Convert.ToInt16(pe.MarginBounds.Left);
            yAxisValue = System.Convert.ToInt16(pe.MarginBounds.Y);
            lineToDraw = line;

            // The header row is drawn again at the top of every continuation page, not only on the
            // first table page.
            e.Canvas.DrawString(lineToDraw, printFooter, Brushes.Black, xAxisValue, yAxisValue);

            // Rows use the regular-weight font, and both the row budget and the row spacing are
            // measured from it rather than from the bold header font.
            printFooter = new Font("Courier New", 10);
            // Rows per page are the margin height divided by one row height, minus five rows held
            // back, then truncated. For example, a margin height of 900 and a row height of 15
            // give 60, and so 55 rows.
            count = pe.MarginBounds.Height / printFooter.GetHeight(e.Canvas);
            count = System.Convert.ToInt16(Math.Truncate(count - 5), mOSCulture);

            // When a full page or more is still waiting, this page draws exactly count rows and
            // carries the rest: with count 55 and 120 rows left, 55 are drawn and itemsRemaining
            // becomes 65. When exactly 55 are left, itemsRemaining becomes 0 but the flag stays
            // true. One more call then draws a header with no rows, followed by the averages line.
            if (count <= itemsRemaining)
            {
                itemsRemaining = System.Convert.ToInt16(itemsRemaining - count, mOSCulture);
                itemsRemainingBool = true;
                remainingItems = System.Convert.ToInt16(count, mOSCulture);
            }
            else
            {
                // Fewer rows remain than the page holds, so this is the last page of the table and
                // the averages line goes below these rows.
                itemsRemainingBool = false;
                remainingItems = itemsRemaining;
            }

            // Row spacing is the font's height on the PDF canvas, converted to a whole number, so
            // each row steps down by an integer amount.
            lineHeight = System.Convert.ToInt16(printFooter.GetHeight(e.Canvas));
            // The loop counts from 1 but reads rows through nextIndex and advances it, so on
            // return nextIndex already points at the first row for the next call.
            for (int currentItem = 1; currentItem <= remainingItems; currentItem++)
            {
                // The stored DateTime text is parsed with the current culture and printed back in
                // that culture's short date and short time forms.
                DateTime measurementDateTime = System.Convert.ToDateTime(measurements[nextIndex].DateTime, CultureInfo.CurrentCulture);
                string date = measurementDateTime.ToShortDateString();
                string time = measurementDateTime.ToShortTimeString();
                string counts = measurements[nextIndex].Counts;
                string temp = measurements[nextIndex].Temp;
                string pressure = measurements[nextIndex].Pressure;
                string humidity = measurements[nextIndex].Humidity;
                string flags = measurements[nextIndex].Flags;

                // Counts, temperature, pressure and humidity each lose their last character before
                // padding, so each must be at least one character long or Remove throws
                // ArgumentOutOfRangeException. The date is only trimmed, not padded, so the
                // columns after it line up only while the date text keeps the same length.
                lineToDraw = string.Format("{0} {1} {2} {3} {4} {5} {6}", date.Trim(), time.Trim().PadLeft(10), counts.Remove(counts.Length - 1, 1).PadLeft(10), temp.Remove(temp.Length - 1, 1).PadLeft(10), pressure.Remove(pressure.Length - 1, 1).PadLeft(10), humidity.Remove(humidity.Length - 1, 1).PadLeft(10), flags.Trim().PadLeft(5));
                // The y position moves down one row before drawing, so the first data row lands
                // one line under the header.
                yAxisValue += lineHeight;

                e.Canvas.DrawString(lineToDraw, printFooter, Brushes.Black, xAxisValue, yAxisValue);
                nextIndex++;
            }
            // While rows are left for a later page, the averages line and the state reset below
            // wait for the last page.
            if (itemsRemainingBool)
            {
                itemsRemainingBool = true;
                // mNextPageNumber stays 4 and HasMorePages is set, so the printing loop calls back
                // for another page; nextIndex and itemsRemaining already say where to resume.
                mNextPageNumber = 4;
                pe.HasMorePages = true;
                return;
            }

            string overallSummary = string.Empty;
            // A zero EPA average prints as "Not Applicable" only when MeasurementInterval times
            // NumberOfMeasurements is 4 or less. For instance, interval 1 with 4 measurements
            // gives 4 and prints the text, while interval 1 with 48 gives 48 and prints the zero
            // as a number.
            if (0 == results.EpaAverage)
            {
                if (4 >= (results.MeasurementInterval * results.NumberOfMeasurements))
                {
                    overallSummary = "Not Applicable";
                }
                else
                {

                    double value = (double)results.EpaAverage;
                    overallSummary = value.ToString(mOSCulture);
                }
            }
            else
            {
                double value = (double)results.EpaAverage;
                overallSummary = value.ToString(mOSCulture);
            }

            // The unit text is printed after both averages exactly as stored in UnitOfMeasure.
            // OverallAverage is formatted by string.Format with the current culture, whereas the
            // EPA figure above was formatted with mOSCulture.
            lineToDraw = string.Format("Over All Average:{0} {1} EPA Average:{2} {3}", results.OverallAverage, results.UnitOfMeasure, overallSummary, results.UnitOfMeasure);

            // The averages line sits a fixed 30 units below the last drawn row rather than one row
            // height below it.
            yAxisValue += 30;
            e.Canvas.DrawString(lineToDraw, printFooter, Brushes.Black, xAxisValue, yAxisValue);

            // Clearing nextIndex, the flag and itemsRemaining lets the next table start from row
            // 0. HasMorePages is still set to true and mNextPageNumber stays 4 after the table
            // ends.
            nextIndex = 0;
            itemsRemainingBool = false;
            nextIndex = 0;
            itemsRemaining = 0;
            mNextPageNumber = 4;
            pe.HasMorePages = true;
        }

        /// <summary>
        /// Draws the first page of the measurement table on the printer Graphics, always starting
        /// at row 0, and sets the ref counters that say whether and where the table continues. When
        /// every row fits, it also draws the averages line and leaves the counters at zero.
        /// </summary>
        private void GetTestHeaderDetails(TestResults results, TestResults.MeasurementDataCollection measurements, ref int remainingItems,
            ref bool remainingItemsBool, ref int nextIndex, PrintPageEventArgs e)
        {
            Font printFooter = new Font("Courier New", 10, FontStyle.Bold);
            string line = string.Empty;

            if ((1 == results.UnitOfMeasureAsInt) || (results.UnitOfMeasure.Equals("pCi/l")))
            {
                line = string.Format("{0} {1} {2} {3} {4} {5}", "Date/Time".PadRight(20), Properties.Resources.Pcil.PadLeft(10), "Temp(F)".PadLeft(10), "Press(inHg)".PadLeft(10), "Humidity(%)".PadLeft(10), "Flags".PadLeft(5));
            }
            else
            {
                line = string.Format("{0} {1} {2} {3} {4} {5}", "Date/Time".PadRight(20), Properties.Resources.Bqm3.PadLeft(10), "Temp(C)".PadLeft(10), "Press(Kpa)".PadLeft(10), "Humidity(%)".PadLeft(10), "Flags".PadLeft(5));
            }

            int noOfItemsToPrint;
            int xAxisValue;
            int yAxisValue;
            string lineToDraw;
            float count;
            int lineHeight;


            xAxisValue = System.Convert.ToInt16(e.MarginBounds.Left);
            yAxisValue = System.Convert.ToInt16(e.MarginBounds.Y);
            lineToDraw = line;

            e.Graphics.DrawString(lineToDraw, printFooter, Brushes.Black, xAxisValue, yAxisValue);

            // Row height here is measured on the printer Graphics, so the row budget follows that
            // surface's page units.
            printFooter = new Font("Courier New", 10);
            count = e.MarginBounds.Height / printFooter.GetHeight(e.Graphics);
            // Same budget as the continuation: margin height over row height, minus five,
            // truncated; with 900 and 15 that gives 55 rows.
            count = System.Convert.ToInt16(Math.Truncate(count - 5), mOSCulture);

            // The test here is strict, so a table of exactly count rows fits on this first page
            // together with its averages line; only a longer table sets the flag. For 120 rows and
            // a budget of 55, rows 0 to 54 are drawn and remainingItems becomes 65.
            if (count < measurements.Count)
            {
                remainingItemsBool = true;
                remainingItems = (System.Convert.ToInt16(measurements.Count - count, mOSCulture));
                noOfItemsToPrint = System.Convert.ToInt16(count, mOSCulture);
            }
            else
            {
                // With an empty collection this branch draws no rows, only the header and the
                // averages line.
                remainingItemsBool = false;
                remainingItems = System.Convert.ToInt16(measurements.Count, mOSCulture);
                noOfItemsToPrint = remainingItems;
            }

            lineHeight = System.Convert.ToInt16(printFooter.GetHeight(e.Graphics), mOSCulture);
            // currentItem ends up holding the last loop index, which the carry-over step below
            // turns into the next index.
            int currentItem = 0;

            for (int i = 0; i < noOfItemsToPrint; i++)
            {
                // Rows here are read by the loop index starting at 0, while the continuation reads
                // them through nextIndex.
                DateTime measurementDateTime = System.Convert.ToDateTime(measurements[i].DateTime, CultureInfo.CurrentCulture);
                string date = measurementDateTime.ToShortDateString();
                string time = measurementDateTime.ToShortTimeString();
                string counts = measurements[i].Counts;
                string temp = measurements[i].Temp;
                string pressure = measurements[i].Pressure;
                string humidity = measurements[i].Humidity;
                string flags = measurements[i].Flags;

                lineToDraw = string.Format("{0} {1} {2} {3} {4} {5} {6}", date.Trim(), time.Trim().PadLeft(10), counts.Remove(counts.Length - 1, 1).PadLeft(10), temp.Remove(temp.Length - 1, 1).PadLeft(10), pressure.Remove(pressure.Length - 1, 1).PadLeft(10), humidity.Remove(humidity.Length - 1, 1).PadLeft(10), flags.Trim().PadLeft(5));
                yAxisValue += lineHeight;

                e.Graphics.DrawString(lineToDraw, printFooter, Brushes.Black, xAxisValue, yAxisValue);
                currentItem = i;
            }

            if (remainingItemsBool)
            {
                // With rows 0 to 54 drawn, currentItem is 54 and nextIndex becomes 55, the first
                // row of the following page.
                nextIndex = ++currentItem;
            }
            else
            {
                // The whole table fit, so the counters are cleared at once and the summary line
                // follows the rows on this page.
                nextIndex = 0;
                remainingItems = 0;
                string overallSummary = string.Empty;
                // Same EPA rule as the continuation: a zero shows as "Not Applicable" only when
                // interval times measurement count is 4 or less.
                if (0 == results.EpaAverage)
                {
                    if (4 >= (results.MeasurementInterval * results.NumberOfMeasurements))
                    {
                        overallSummary = "Not Applicable";
                    }
                    else
                    {

                        double value = (double)results.EpaAverage;
                        overallSummary = value.ToString(mOSCulture);
                    }
                }
                else
                {
                    double value = (double)results.EpaAverage;
                    overallSummary = value.ToString(mOSCulture);
                }

                lineToDraw = string.Format("Over All Average:{0} {1} EPA Average:{2} {3}", results.OverallAverage, results.UnitOfMeasure, overallSummary, results.UnitOfMeasure);

                yAxisValue += 30;
                e.Graphics.DrawString(lineToDraw, printFooter, Brushes.Black, xAxisValue, yAxisValue);
            }
            // HasMorePages is set on both branches, so another page is requested even when the
            // table ended here; the caller decides what that page shows.
            e.HasMorePages = true;
        }

        /// <summary>
        /// Same first-page layout and counter rules as GetTestHeaderDetails, but drawn on the PDF
        /// control's canvas, while page geometry still comes from the printer event's MarginBounds.
        /// </summary>
        private void GetTestHeaderDetailsPDF(TestResults results, TestResults.MeasurementDataCollection measurements, ref int remainingItems,
    ref bool remainingItemsBool, ref int nextIndex, PrintPageEventArgs pe, PDFControl e)
        {
            Font printFooter = new Font("Courier New", 10, FontStyle.Bold);
            string line = string.Empty;

            if ((1 == results.UnitOfMeasureAsInt) || (results.UnitOfMeasure.Equals("pCi/l")))
            {
                line = string.Format("{0} {1} {2} {3} {4} {5}", "Date/Time".PadRight(20), Properties.Resources.Pcil.PadLeft(10), "Temp(F)".PadLeft(10), "Press(inHg)".PadLeft(10), "Humidity(%)".PadLeft(10), "Flags".PadLeft(5));
            }
            else
            {
                line = string.Format("{0} {1} {2} {3} {4} {5}", "Date/Time".PadRight(20), Properties.Resources.Bqm3.PadLeft(10), "Temp(C)".PadLeft(10), "Press(Kpa)".PadLeft(10), "Humidity(%)".PadLeft(10), "Flags".PadLeft(5));
            }

            int noOfItemsToPrint;
            int xAxisValue;
            int yAxisValue;
            string lineToDraw;
            float count;
            int lineHeight;


            xAxisValue = System.Convert.ToInt16(pe.MarginBounds.Left);
            yAxisValue = System.Convert.ToInt16(pe.MarginBounds.Y);
            lineToDraw = line;

            e.Canvas.DrawString(lineToDraw, printFooter, Brushes.Black, xAxisValue, yAxisValue);

            printFooter = new Font("Courier New", 10);
            // The row budget here is measured with the printer event's Graphics, while the row
            // spacing below is measured on the PDF canvas, so the two can differ when the surfaces
            // use different units.
            count = pe.MarginBounds.Height / printFooter.GetHeight(pe.Graphics);
            count = System.Convert.ToInt16(Math.Truncate(count - 5), mOSCulture);

            // Strict test, as on the printer page: a table of exactly count rows ends here with
            // its averages line.
            if (count < measurements.Count)
            {
                remainingItemsBool = true;
                remainingItems = (System.Convert.ToInt16(measurements.Count - count, mOSCulture));
                noOfItemsToPrint = System.Convert.ToInt16(count, mOSCulture);
            }
            else
            {
                remainingItemsBool = false;
                remainingItems = System.Convert.ToInt16(measurements.Count, mOSCulture);
                noOfItemsToPrint = remainingItems;
            }

            lineHeight = System.Convert.ToInt16(printFooter.GetHeight(e.Canvas), mOSCulture);
            int currentItem = 0;

            for (int i = 0; i < noOfItemsToPrint; i++)
            {
                DateTime measurementDateTime = System.Convert.ToDateTime(measurements[i].DateTime, CultureInfo.CurrentCulture);
                string date = measurementDateTime.ToShortDateString();
                string time = measurementDateTime.ToShortTimeString();
                string counts = measurements[i].Counts;
                string temp = measurements[i].Temp;
                string pressure = measurements[i].Pressure;
                string humidity = measurements[i].Humidity;
                string flags = measurements[i].Flags;

                lineToDraw = string.Format("{0} {1} {2} {3} {4} {5} {6}", date.Trim(), time.Trim().PadLeft(10), counts.Remove(counts.Length - 1, 1).PadLeft(10), temp.Remove(temp.Length - 1, 1).PadLeft(10), pressure.Remove(pressure.Length - 1, 1).PadLeft(10), humidity.Remove(humidity.Length - 1, 1).PadLeft(10), flags.Trim().PadLeft(5));
                yAxisValue += lineHeight;

                e.Canvas.DrawString(lineToDraw, printFooter, Brushes.Black, xAxisValue, yAxisValue);
                currentItem = i;
            }

            if (remainingItemsBool)
            {
                // This is the index just after the last printed row, ready for
                // GetRemainingLineItemsPDF.
                nextIndex = ++currentItem;
            }
            else
            {
                // All rows fit, so the counters go to zero, no continuation call is needed, and
                // the summary line follows on this page.
                nextIndex = 0;
                remainingItems = 0;
                string overallSummary = string.Empty;
                if (0 == results.EpaAverage)
                {
                    if (4 >= (results.MeasurementInterval * results.NumberOfMeasurements))
                    {
                        overallSummary = "Not Applicable";
                    }
                    else
                    {

                        double value = (double)results.EpaAverage;
                        overallSummary = value.ToString(mOSCulture);
                    }
                }
                else
                {
                    double value = (double)results.EpaAverage;
                    overallSummary = value.ToString(mOSCulture);
                }

                lineToDraw = string.Format("Over All Average:{0} {1} EPA Average:{2} {3}", results.OverallAverage, results.UnitOfMeasure, overallSummary, results.UnitOfMeasure);

                yAxisValue += 30;
                e.Canvas.DrawString(lineToDraw, printFooter, Brushes.Black, xAxisValue, yAxisValue);
            }
            // Requested on both branches, so the page after the table is always asked for.
            pe.HasMorePages = true;
        }

        /// <summary>
        /// Draws a fixed information page on the printer Graphics: two italic titles, each
        /// underlined by a black rule 3 units wide across the margins and followed by
        /// regular-weight lines of fixed text. It does not touch HasMorePages, so paging is left to
        /// the caller.
        /// </summary>
        private static void PrepareRadonWarning(PrintPageEventArgs e)
        {
            Font drawFont = new Font("Arial", 15, FontStyle.Italic);
            int xAxis;
            string lineToDraw;
            int yAxis;
            int headerPadding;
            float yaxisValue;
            Pen pen;
            float xAxisValue;
            int lineHeight;
            float endXcoord;
            float endYCoord;
            string line;

            xAxis = System.Convert.ToInt16(e.MarginBounds.Right);
            lineToDraw = "Radon Risk Information";
            // The title's x offset is the right margin minus the title's character count, divided
            // by 4 with integer division. For a right margin of 750 and this 22-character title,
            // it is (750 - 22) / 4 = 182. Character count and page units are mixed here, so this
            // is not centring by measured width.
            headerPadding = (xAxis - (lineToDraw.Length)) / 4;
            yAxis = System.Convert.ToInt16(e.MarginBounds.Y);

            e.Graphics.DrawString(lineToDraw, drawFont, Brushes.Black, headerPadding, yAxis);
            // The rule is drawn one title-font height below the title's top and spans from the
            // left margin to the right margin.
            yaxisValue = yAxis;
            pen = new Pen(Color.Black, 3);
            xAxisValue = e.MarginBounds.X;
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            endXcoord = e.MarginBounds.Right;
            endYCoord = yaxisValue;
            e.Graphics.DrawLine(pen, xAxisValue, yaxisValue, endXcoord, endYCoord);

            drawFont = new Font("Arial", 11, FontStyle.Regular);

            // Each line is drawn at a point, so DrawString does not wrap it. The breaks are
            // exactly those in the string literals, and a long literal can run past the right
            // margin.
            line = string.Format("Radon is the second leading cause of lung cancer after smoking.  The US EPA and");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            // y is advanced before each draw, so the first body line sits one body-line height
            // below the rule.
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("Surgeon General strongly recommend taking further action when a homes radon test");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("results are 4.0 pCi/l or greater. The concentration of radon in the home is measured");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("in picocuries per liter of air (pCi/l). Radon levels less than 4.0 pCi/l still pose some risk");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("and in many cases may be reduced. If the radon level in the home is between 2.0 and");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("4.0  pCi/l, the EPA still recommends that you consider fixing the home. The average");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("indoor radon level is estimated to be about 1.3 pCi/l; roughly 0.4 pCi/l of radon is");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("normally found in the outside air. The higher the home radon level, the greater the");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("health risk. Even homes with very high radon levels can be reduced to below 4.0 pCi/l");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("and many homes can be reduced to 2.0 pCi/l or less.");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            drawFont = new Font("Arial", 15, FontStyle.Italic);
            // Doubling the last body-line height leaves a two-line gap before the second title;
            // with a body height of 17, the title starts 34 units below the last line.
            lineHeight *= 2;
            xAxis = System.Convert.ToInt16(e.MarginBounds.Right);
            lineToDraw = "Understanding Time-Sensitive Testing Protocols";
            // Same placement rule for the second title: for a right margin of 750 and this
            // 46-character title, (750 - 46) / 4 = 176.
            headerPadding = (xAxis - (lineToDraw.Length)) / 4;
            // Convert.ToInt16 rounds the float position to a whole number for the title, and
            // yaxisValue restarts from that rounded value.
            yAxis = System.Convert.ToInt16(yaxisValue + lineHeight);
            e.Graphics.DrawString(lineToDraw, drawFont, Brushes.Black, headerPadding, yAxis);
            yaxisValue = yAxis;
            pen = new Pen(Color.Black, 3);
            xAxisValue = e.MarginBounds.X;
            // The second rule is placed using the title font's height, and the body lines that
            // follow step down by the regular font's height.
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            endXcoord = e.MarginBounds.Right;
            endYCoord = yaxisValue;
            e.Graphics.DrawLine(pen, xAxisValue, yaxisValue, endXcoord, endYCoord);

            drawFont = new Font("Arial", 11, FontStyle.Regular);

            line = string.Format("It is necessary to fix the home when a single test averages 4.0 pCi/l or more.");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("It is a good idea to fix the home when a single test averages between 2.0 and 4.0 pCi/l.");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("If a test result averages less than 4.0 pCi/l, it is recommended to confirm the low result");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("by testing again at least every two years and whenever significant changes to the home");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("structure or mechanical systems occur. Test during different seasons and different weather");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("conditions to reduce your risk of exposure.");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Graphics));
            yaxisValue += lineHeight;
            e.Graphics.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

        }

        /// <summary>
        /// Draws the same page as PrepareRadonWarning on the PDF control's canvas, with font
        /// heights measured on that canvas and margins taken from the printer event.
        /// </summary>
        private static void PrepareRadonWarningPDF(PDFControl e, PrintPageEventArgs pe)
        {
            Font drawFont = new Font("Arial", 15, FontStyle.Italic);
            int xAxis;
            string lineToDraw;
            int yAxis;
            int headerPadding;
            float yaxisValue;
            Pen pen;
            float xAxisValue;
            int lineHeight;
            float endXcoord;
            float endYCoord;
            string line;

            xAxis = System.Convert.ToInt16(pe.MarginBounds.Right);
            lineToDraw = "Radon Risk Information";
            // Same (Right - length) / 4 rule for the title position as on the printer page, giving
            // 182 for a right margin of 750.
            headerPadding = (xAxis - (lineToDraw.Length)) / 4;
            yAxis = System.Convert.ToInt16(pe.MarginBounds.Y);

            e.Canvas.DrawString(lineToDraw, drawFont, Brushes.Black, headerPadding, yAxis);
            yaxisValue = yAxis;
            pen = new Pen(Color.Black, 3);
            xAxisValue = pe.MarginBounds.X;
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            endXcoord = pe.MarginBounds.Right;
            endYCoord = yaxisValue;
            e.Canvas.DrawLine(pen, xAxisValue, yaxisValue, endXcoord, endYCoord);

            drawFont = new Font("Arial", 11, FontStyle.Regular);

            line = string.Format("Radon is the second leading cause of lung cancer after smoking.  The US EPA and");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("Surgeon General strongly recommend taking further action when a homes radon test");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("results are 4.0 pCi/l or greater. The concentration of radon in the home is measured");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("in picocuries per liter of air (pCi/l). Radon levels less than 4.0 pCi/l still pose some risk");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("and in many cases may be reduced. If the radon level in the home is between 2.0 and");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("4.0  pCi/l, the EPA still recommends that you consider fixing the home. The average");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("indoor radon level is estimated to be about 1.3 pCi/l; roughly 0.4 pCi/l of radon is");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("normally found in the outside air. The higher the home radon level, the greater the");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("health risk. Even homes with very high radon levels can be reduced to below 4.0 pCi/l");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("and many homes can be reduced to 2.0 pCi/l or less.");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            drawFont = new Font("Arial", 15, FontStyle.Italic);
            // Same two-line gap before the second title as on the printer version, based on the
            // last body-line height.
            lineHeight *= 2;
            xAxis = System.Convert.ToInt16(pe.MarginBounds.Right);
            lineToDraw = "Understanding Time-Sensitive Testing Protocols";
            headerPadding = (xAxis - (lineToDraw.Length)) / 4;
            yAxis = System.Convert.ToInt16(yaxisValue + lineHeight);
            e.Canvas.DrawString(lineToDraw, drawFont, Brushes.Black, headerPadding, yAxis);
            yaxisValue = yAxis;
            pen = new Pen(Color.Black, 3);
            xAxisValue = pe.MarginBounds.X;
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            endXcoord = pe.MarginBounds.Right;
            endYCoord = yaxisValue;
            e.Canvas.DrawLine(pen, xAxisValue, yaxisValue, endXcoord, endYCoord);

            drawFont = new Font("Arial", 11, FontStyle.Regular);

            line = string.Format("It is necessary to fix the home when a single test averages 4.0 pCi/l or more.");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("It is a good idea to fix the home when a single test averages between 2.0 and 4.0 pCi/l.");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("If a test result averages less than 4.0 pCi/l, it is recommended to confirm the low result");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("by testing again at least every two years and whenever significant changes to the home");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("structure or mechanical systems occur. Test during different seasons and different weather");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

            line = string.Format("conditions to reduce your risk of exposure.");
            lineHeight = System.Convert.ToInt16(drawFont.GetHeight(e.Canvas));
            yaxisValue += lineHeight;
            e.Canvas.DrawString(line, drawFont, Brushes.Black, xAxisValue, yaxisValue, new StringFormat());

        }
    }
}
