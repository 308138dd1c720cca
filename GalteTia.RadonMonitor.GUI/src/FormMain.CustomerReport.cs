/*
 * Prints a customer report for one of two radon tests, one page per PrintPage event.
 * EventPrintCustomerReport reads the mNextPageNumber field to decide what each page holds. That
 * field carries the page state between calls, along with the per-test table counters and
 * mNextImageToPrint. The pages run in this order: a first page (cover photo or plain heading), a
 * device and calibration page with the test summary and chart, the measurement table, a radon
 * warning, then up to four photo pages. GetRemainingLineItems draws the table and keeps the job on
 * page 4 until every row and the averages are out. A page asks for another by setting
 * HasMorePages; an exception is logged and leaves that flag as it was.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Resources;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using GalteTia.CalibrationSoftware.Library;
using GalteTia.Device.Interface;
using GalteTia.RadonMonitor.GUI.UserControls;
using Telerik.WinControls;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI;

namespace GalteTia.RadonMonitor.GUI
{
    /// <summary>
    /// Contains RTM1030 Application MainForm dialog box.
    /// </summary>
    public partial class FormMain : Form
    {
        #region Methods: Private

        /// <summary>
        /// Draws one page and then sets mNextPageNumber and e.HasMorePages to choose the next one.
        /// The test comes from the two print menu toggles: test 1 if the first is on, else test 2
        /// if the second is on. If neither is on, numTest stays 0 and no test-specific drawing
        /// runs. All positions are locals that start at zero on every call, so only the fields
        /// starting with m carry state from page to page.
        /// </summary>
        private void EventPrintCustomerReport(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Print Report
            int top = 0;
            // top and bottom hold the y position and height of a drawn picture; they stay 0 when
            // no picture is drawn.
            int bottom = 0;
            float left = 0f;
            // Running y cursor in page units, advanced by fixed 30-unit gaps or font line heights.
            // On photo pages, a value of exactly 0 also means no photo has been drawn yet on this
            // page.
            float bottom1 = 0f;
            Image image = null;
            // Photos drawn during this call; a photo page stops as soon as this reaches 2.
            int itemsPrinted = 0;
            int numTest = 0;

            try
            {
                // The wait cursor is put back to the default in the finally block, whatever branch
                // runs or throws.
                Cursor.Current = Cursors.WaitCursor;
                if (ToggleState.On == MenuPrintTest1.ToggleState)
                {
                    numTest = 1;
                }
                else if (ToggleState.On == MenuPrintTest2.ToggleState)
                {
                    numTest = 2;
                }

                List<TestPicture> pictures, pictures2;
                // Cast throws InvalidCastException if a picture panel holds any control that is
                // not a TestPicture, and the catch below logs it. Both lists are built on every
                // page because the first page, page 4 and the photo pages all read them.
                pictures =
                    CustomerInfoTest1.PicturePanel.Controls.Cast<TestPicture>().ToList();
                pictures2 =
                    CustomerInfoTest2.PicturePanel.Controls.Cast<TestPicture>().ToList();

                // Any value below 1 starts the report, so a page number of 0 or less draws the
                // first page.
                if (1 > mNextPageNumber)
                {
                    // The cover layout shows a photo, a divider and the test report. The other
                    // layout shows a text heading, a divider and the no-cover version of the
                    // report.
                    if (mPrintCoverPage)
                    {
                        // print cover page
                        if (1 == numTest)
                        {
                            // Index 0 of the panel is the cover image. If the list is empty this
                            // index throws; the catch logs it and the job ends, because
                            // HasMorePages is still false at this point.
                            image = pictures[0].TestPictureBox.Image;
                        }
                        else if (2 == numTest)
                        {
                            image = pictures2[0].TestPictureBox.Image;
                        }

                        // If the photo box has no image, top and bottom stay 0 and the divider
                        // below is drawn at y = 5.
                        if (image != null)
                        {
                            // For a letter page with 1-inch margins in hundredths of an inch,
                            // MarginBounds is X=100, Y=100, Width=650, Height=900. That gives x =
                            // 165, width = 520 and height = 315. Convert.ToInt16 rounds the scaled
                            // values and throws OverflowException above 32767.
                            int x = Convert.ToInt16(e.MarginBounds.X * 1.65);

                            top = Convert.ToInt16(e.MarginBounds.Y);

                            int width = Convert.ToInt16(e.MarginBounds.Width * 0.8);

                            bottom = Convert.ToInt16(e.MarginBounds.Height * 0.35);
                            var rectangle = new Rectangle(x, top, width, bottom);
                            e.Graphics.DrawImage(image, rectangle);
                        }

                        // Prepare the divider line
                        // Create a black pen.
                        var pen = new Pen(
                            Color.Black, 3);

                        // Draw line to screen.
                        left = e.MarginBounds.X;

                        // The divider sits 5 units under the picture: 100 + 315 + 5 = 420 with the
                        // margins above. Its right end is fixed at 750, which equals
                        // MarginBounds.Right only for that page and margin setup.
                        bottom1 = top + bottom + 5;

                        float right = 750;
                        float bottom2 = bottom1;
                        e.Graphics.DrawLine(pen, left, bottom1, right, bottom2);

                        // With the example margins bottom1 becomes 450. PrepareTestReport receives
                        // it by value, so nothing it draws moves this method's cursor.
                        int spadding = 30;

                        // increment top
                        bottom1 += spadding;

                        // With numTest 0 neither report is drawn, yet the page below still
                        // advances to page 2.
                        if (1 == numTest)
                        {
                            PrepareTestReport(CustomerInfoTest1, Test1Summary, e, left, bottom1, spadding);
                        }
                        else if (2 == numTest)
                        {
                            PrepareTestReport(CustomerInfoTest2, Test2Summary, e, left, bottom1, spadding);
                        }

                        // The cover page always hands over to page 2, the device and calibration
                        // page.
                        e.HasMorePages = true;
                        mNextPageNumber = 2;
                    }
                    else
                    {
                        // Plain first page: a 15-point italic heading replaces the cover photo.
                        var font = new Font(
                            "Arial",
                            15,
                            FontStyle.Italic,
                            GraphicsUnit.Point,
                            ((byte)(0)));
                        int right = Convert.ToInt16(e.MarginBounds.Right);

                        string head = "GalteTia Radon Sentinel© Continuous Radon Monitor";
                        // The heading's character count (49 here) is subtracted from the right
                        // margin position and the result is quartered. With Right = 750 the
                        // heading starts at (750 - 49) / 4 = 175 by integer division.
                        int xLocation = Convert.ToInt16((right - head.Length) / 4);

                        top = Convert.ToInt16(e.MarginBounds.Y);

                        e.Graphics.DrawString(
                            head,
                            font,
                            Brushes.Black,
                            xLocation,
                            top);
                        // The pen is 3 units wide, the same weight as the cover page divider.
                        var pen = new Pen(
                            Color.Black, 3);

                        // Draw line to screen.
                        left = e.MarginBounds.X;

                        // bottom1 was still 0, so after this step the divider sits one rounded
                        // heading line height below the top margin.
                        int spadding = Convert.ToInt16(font.GetHeight(e.Graphics));

                        // increment top
                        bottom1 += spadding + top;

                        // Unlike the cover page's fixed 750, this divider runs to the actual right
                        // margin.
                        right = e.MarginBounds.Right;
                        float height = bottom1;
                        e.Graphics.DrawLine(pen, left, bottom1, right, height);

                        spadding = 30;

                        // increment top
                        bottom1 += spadding;
                        if (1 == numTest)
                        {
                            // PrepareTestNoCover also gets bottom1 by value, after a 30-unit gap
                            // under the divider.
                            PrepareTestNoCover(CustomerInfoTest1, Test1Summary, e, left, bottom1, spadding);
                        }
                        else if (2 == numTest)
                        {
                            PrepareTestNoCover(CustomerInfoTest2, Test2Summary, e, left, bottom1, spadding);
                        }
                        // Both first-page layouts lead to page 2.
                        e.HasMorePages = true;
                        mNextPageNumber = 2;
                    }
                }
                else if (2 == mNextPageNumber)
                {
                    // Page 2 repeats the plain heading and divider. It then lists the device
                    // identity and calibration values taken from the form's labels, followed by
                    // the test summary and chart.
                    Font font = new Font(
                        "Arial",
                        15,
                        FontStyle.Italic,
                        GraphicsUnit.Point,
                        ((byte)(0)));
                    int right = Convert.ToInt16(e.MarginBounds.Right);

                    string head = "GalteTia Radon Sentinel© Continuous Radon Monitor";
                    int xLocation = Convert.ToInt16((right - head.Length) / 4);

                    top = Convert.ToInt16(e.MarginBounds.Y);

                    e.Graphics.DrawString(
                        head,
                        font,
                        Brushes.Black,
                        xLocation,
                        top);
                    var pen = new Pen(
                        Color.Black, 3);

                    // Draw line to screen.
                    left = e.MarginBounds.X;

                    // itemPadding first holds the heading's line height, then the fixed 30-unit
                    // gap, then the regular 11-point line height.
                    int itemPadding = Convert.ToInt16(font.GetHeight(e.Graphics));

                    // increment top
                    bottom1 += itemPadding + top;

                    right = e.MarginBounds.Right;
                    float height = bottom1;
                    e.Graphics.DrawLine(pen, left, bottom1, right, height);
                    // Only the model number line uses this bold font; the lines after it switch to
                    // the regular 11-point font.
                    font = new Font(
                        "Arial",
                        11,
                        FontStyle.Bold,
                        GraphicsUnit.Point,
                        ((byte)(0)));
                    // Each detail line is the label text placed into a fixed caption with a tab
                    // before the value.
                    string strDeviceNum = string.Format(
                        "Model Number:\t {0}",
                        lblUnitID.Text);

                    // The first detail line sits 30 units under the divider.
                    itemPadding = 30;

                    // increment top
                    bottom1 += itemPadding;
                    e.Graphics.DrawString(
                        strDeviceNum,
                        font,
                        Brushes.Black,
                        left,
                        bottom1,
                        new StringFormat());
                    font = new Font(
                        "Arial",
                        11,
                        FontStyle.Regular,
                        GraphicsUnit.Point,
                        ((byte)(0)));
                    strDeviceNum = string.Format(
                        "Serial Number:\t {0}",
                        lblSerial_No.Text);

                    // Each following detail line moves down by the regular font's rounded line
                    // height, even though the line above was drawn in bold.
                    itemPadding = Convert.ToInt16(font.GetHeight(e.Graphics));

                    // increment top
                    bottom1 += itemPadding;
                    e.Graphics.DrawString(
                        strDeviceNum,
                        font,
                        Brushes.Black,
                        left,
                        bottom1,
                        new StringFormat());
                    strDeviceNum = string.Format(
                        "Calibration Date:\t {0}",
                        lblCalibrationDateDisplay.Text);

                    itemPadding = Convert.ToInt16(font.GetHeight(e.Graphics));

                    // increment top
                    bottom1 += itemPadding;
                    e.Graphics.DrawString(
                        strDeviceNum,
                        font,
                        Brushes.Black,
                        left,
                        bottom1,
                        new StringFormat());
                    // The six calibration factor labels are printed on one line, each in square
                    // brackets.
                    strDeviceNum = string.Format(
                        "Calibration Factors:\t [{0}]\t [{1}]\t [{2}]\t [{3}]\t [{4}]\t [{5}]",
                        lblCalFactor1.Text,
                        lblCalFactor2.Text,
                        lblCalFactor3.Text,
                        lblCalFactor4.Text,
                        lblCalFactor5.Text,
                        lblCalFactor6.Text);

                    itemPadding = Convert.ToInt16(font.GetHeight(e.Graphics));

                    // increment top
                    bottom1 += itemPadding;
                    e.Graphics.DrawString(
                        strDeviceNum,
                        font,
                        Brushes.Black,
                        left,
                        bottom1,
                        new StringFormat());
                    // PrepareReportTestSummary and PrepareTestChart both take bottom1 by ref, so
                    // the chart is placed wherever the summary left the cursor. With numTest 0
                    // neither runs, but the page still advances to 3.
                    switch (numTest)
                    {
                        case 1:
                            PrepareReportTestSummary(CustomerInfoTest1, Test1Summary, e, ref bottom1, left);
                            PrepareTestChart(radon1030Chart1, e, font, ref bottom1);

                            // force a redraw
                            Application.DoEvents();
                            break;
                        case 2:
                            PrepareReportTestSummary(CustomerInfoTest2, Test2Summary, e, ref bottom1, left);
                            PrepareTestChart(radon1030Chart2, e, font, ref bottom1);

                            // force a redraw
                            Application.DoEvents();
                            break;
                    }
                    e.HasMorePages = true;
                    // Page 3 starts the measurement table for the selected test.
                    mNextPageNumber = 3;
                }
                else
                {
                    // Only the selected test's header and counters are passed, all by ref. This
                    // branch sets mNextPageNumber to 4 but does not set HasMorePages itself, so
                    // whether page 4 follows depends on what GetTestHeaderDetails does with e.
                    // With numTest 0 the page number stays at 3.
                    if (3 == mNextPageNumber)
                    {
                        switch (numTest)
                        {
                            case 1:
                                GetTestHeaderDetails(mTest1, m_colMeasurementsTest1, ref mRemainingItemsToPrintTest1, ref mRemainingLineItemsTest1, ref mNextIndextoPrintTest1, e);
                                mNextPageNumber = 4;
                                break;
                            case 2:
                                GetTestHeaderDetails(mTest2, m_colMeasurementsTest2, ref mRemainingItemsToPrintTest2, ref mRemainingLineItemsTest2, ref mNextIndextoPrintTest2, e);
                                mNextPageNumber = 4;
                                break;
                        }
                    }
                    else if (4 == mNextPageNumber)
                    {
                        // Test 1's flag is checked before test 2's, whichever test was chosen. The
                        // warning page comes only after a call that finds both flags false.
                        if (mRemainingLineItemsTest1)
                        {
                            // GetRemainingLineItems keeps the page number at 4 itself, so this
                            // branch repeats until the flag turns false.
                            GetRemainingLineItems(mTest1, m_colMeasurementsTest1, ref mNextIndextoPrintTest1, ref mRemainingItemsToPrintTest1, ref mRemainingLineItemsTest1, e);
                        }
                        else if (mRemainingLineItemsTest2)
                        {
                            // Same as above for test 2, using its own index, count and flag
                            // fields.
                            GetRemainingLineItems(mTest2, m_colMeasurementsTest2, ref mNextIndextoPrintTest2, ref mRemainingItemsToPrintTest2, ref mRemainingLineItemsTest2, e);
                        }
                        else
                        {
                            // The radon warning follows the table; page 5 is the first photo page.
                            PrepareRadonWarning(e);
                            mNextPageNumber = 5;
                            // Cleared first, so a report with no further photos to print ends on
                            // the warning page.
                            e.HasMorePages = false;

                            // Photos after the cover index 0 marked IncludePrint in the printed
                            // test's list switch on another page.
                            foreach (TestPicture picture in pictures.Skip(1).Where(pic => pic.IncludePrint && 1 == numTest))
                            {
                                // Any one match is enough; later matches set the same value again.
                                e.HasMorePages = true;
                            }

                            // The numTest check inside each filter makes the other test's photo
                            // list contribute nothing.
                            foreach (TestPicture picture in pictures2.Skip(1).Where(pic => pic.IncludePrint && 2 == numTest))
                            {
                                e.HasMorePages = true;
                            }
                        }
                    }
                    else if (mNextPageNumber >= 5 && mNextPageNumber <= 8)
                    {
                        // Photo pages are limited to page numbers 5 to 8, so at most four photo
                        // pages of two photos each follow the warning. For test 1 up to five
                        // consecutive slots starting at mNextImageToPrint are tried; for test 2,
                        // up to four. A slot that is out of range or not marked IncludePrint draws
                        // nothing but still counts as used.
                        if (1 == numTest)
                        {
                            // mNextImageToPrint is kept between calls. Slots past the end of the
                            // list are empty.
                            if (mNextImageToPrint < pictures.Count && true == pictures[mNextImageToPrint].IncludePrint)
                            {
                                // A marked slot counts toward the two-per-page limit even if its
                                // image turns out to be null.
                                itemsPrinted++;
                                image = pictures[mNextImageToPrint].TestPictureBox.Image;

                                if (image != null)
                                {
                                    // Same box as the cover image: x is 1.65 times the margin X,
                                    // width is 80% and height is 35% of the margin area.
                                    int x = Convert.ToInt16(e.MarginBounds.X * 1.65);

                                    top = Convert.ToInt16(e.MarginBounds.Y);

                                    int width = Convert.ToInt16(e.MarginBounds.Width * 0.8);

                                    bottom = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                    // First photo on this page: start at the top margin. A later
                                    // one goes 30 units below the cursor. With the example margins
                                    // the first photo covers y 100 to 415, its caption is at 445,
                                    // and the second photo covers 475 to 790 with its caption at
                                    // 820.
                                    if (0f == bottom1)
                                    {
                                        bottom1 = top;
                                        // left moves to the photo's x so captions line up with the
                                        // picture's left edge; a second photo on the page keeps
                                        // that value.
                                        left = x;
                                    }
                                    else
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;

                                        // Convert.ToInt16 rounds the float cursor to a whole y
                                        // position for the rectangle.
                                        top = Convert.ToInt16(bottom1);
                                    }
                                    var rectangle = new Rectangle(x, top, width, bottom);
                                    e.Graphics.DrawImage(image, rectangle);
                                    // The cursor moves past the picture before the caption check,
                                    // so a photo without a caption leaves it at the picture's
                                    // bottom edge.
                                    bottom1 += bottom;
                                    // The caption goes 30 units below the picture, but the cursor
                                    // is not moved by the caption's height. The next photo
                                    // therefore starts 30 units below the caption's top.
                                    if (pictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;
                                        string labelString =
                                            pictures[mNextImageToPrint].CaptionLabel.Text;
                                        var font = new Font(
                                            "Arial",
                                            11,
                                            FontStyle.Bold,
                                            GraphicsUnit.Point,
                                            ((byte)(0)));
                                        e.Graphics.DrawString(
                                            labelString,
                                            font,
                                            Brushes.Black,
                                            left,
                                            bottom1,
                                            new StringFormat());
                                    }
                                }
                            }
                            // The index always advances, so the next slot or the next page resumes
                            // at the following picture.
                            mNextImageToPrint++;
                            // Two photos fill a page: the page number moves on and the method
                            // returns without trying further slots.
                            if (itemsPrinted >= 2)
                            {
                                mNextPageNumber++;
                                e.HasMorePages = true;
                                return;
                            }

                            // Second slot, same steps as the first. bottom1 is non-zero here only
                            // if the first slot drew a picture.
                            if (mNextImageToPrint < pictures.Count && true == pictures[mNextImageToPrint].IncludePrint)
                            {
                                itemsPrinted++;
                                Image image1 = pictures[mNextImageToPrint].TestPictureBox.Image;

                                if (image1 != null)
                                {
                                    int x = Convert.ToInt16(e.MarginBounds.X * 1.65);

                                    top = Convert.ToInt16(e.MarginBounds.Y);

                                    int width = Convert.ToInt16(e.MarginBounds.Width * 0.8);

                                    bottom = Convert.ToInt16(e.MarginBounds.Height * 0.35);
                                    if (0f == bottom1)
                                    {
                                        bottom1 = top;
                                        left = x;
                                    }
                                    else
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;

                                        top = Convert.ToInt16(bottom1);
                                    }
                                    var rectangle = new Rectangle(x, top, width, bottom);
                                    e.Graphics.DrawImage(image1, rectangle);
                                    bottom1 += bottom;
                                    if (pictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;
                                        string labelString =
                                            pictures[mNextImageToPrint].CaptionLabel.Text;
                                        var font = new Font(
                                            "Arial",
                                            11,
                                            FontStyle.Bold,
                                            GraphicsUnit.Point,
                                            ((byte)(0)));
                                        e.Graphics.DrawString(
                                            labelString,
                                            font,
                                            Brushes.Black,
                                            left,
                                            bottom1,
                                            new StringFormat());
                                    }
                                }
                            }
                            mNextImageToPrint++;
                            if (itemsPrinted >= 2)
                            {
                                mNextPageNumber++;
                                e.HasMorePages = true;
                                return;
                            }

                            // Third slot, same steps as the first.
                            if (mNextImageToPrint < pictures.Count && true == pictures[mNextImageToPrint].IncludePrint)
                            {
                                itemsPrinted++;
                                Image image2 = pictures[mNextImageToPrint].TestPictureBox.Image;

                                if (image2 != null)
                                {
                                    int x = Convert.ToInt16(e.MarginBounds.X * 1.65);

                                    top = Convert.ToInt16(e.MarginBounds.Y);

                                    int width = Convert.ToInt16(e.MarginBounds.Width * 0.8);

                                    bottom = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                    if (0f == bottom1)
                                    {
                                        bottom1 = top;
                                        left = x;
                                    }
                                    else
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;

                                        top = Convert.ToInt16(bottom1);
                                    }
                                    var rectangle = new Rectangle(x, top, width, bottom);
                                    e.Graphics.DrawImage(image2, rectangle);
                                    bottom1 += bottom;
                                    if (pictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;
                                        string labelString =
                                            pictures[mNextImageToPrint].CaptionLabel.Text;
                                        var font = new Font(
                                            "Arial",
                                            11,
                                            FontStyle.Bold,
                                            GraphicsUnit.Point,
                                            ((byte)(0)));
                                        e.Graphics.DrawString(
                                            labelString,
                                            font,
                                            Brushes.Black,
                                            left,
                                            bottom1,
                                            new StringFormat());
                                    }
                                }
                            }
                            mNextImageToPrint++;
                            if (itemsPrinted >= 2)
                            {
                                mNextPageNumber++;
                                e.HasMorePages = true;
                                return;
                            }

                            // Fourth slot, same steps as the first.
                            if (mNextImageToPrint < pictures.Count && true == pictures[mNextImageToPrint].IncludePrint)
                            {
                                itemsPrinted++;
                                Image image3 = pictures[mNextImageToPrint].TestPictureBox.Image;

                                if (image3 != null)
                                {
                                    int x = Convert.ToInt16(e.MarginBounds.X * 1.65);

                                    top = Convert.ToInt16(e.MarginBounds.Y);

                                    int width = Convert.ToInt16(e.MarginBounds.Width * 0.8);

                                    bottom = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                    if (0f == bottom1)
                                    {
                                        bottom1 = top;
                                        left = x;
                                    }
                                    else
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;

                                        top = Convert.ToInt16(bottom1);
                                    }
                                    var rectangle = new Rectangle(x, top, width, bottom);
                                    e.Graphics.DrawImage(image3, rectangle);
                                    bottom1 += bottom;
                                    if (pictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;
                                        string labelString =
                                            pictures[mNextImageToPrint].CaptionLabel.Text;
                                        var font = new Font(
                                            "Arial",
                                            11,
                                            FontStyle.Bold,
                                            GraphicsUnit.Point,
                                            ((byte)(0)));
                                        e.Graphics.DrawString(
                                            labelString,
                                            font,
                                            Brushes.Black,
                                            left,
                                            bottom1,
                                            new StringFormat());
                                    }
                                }
                            }
                            mNextImageToPrint++;
                            if (itemsPrinted >= 2)
                            {
                                mNextPageNumber++;
                                e.HasMorePages = true;
                                return;
                            }

                            // Fifth and last slot for test 1; nothing after it returns early.
                            if (mNextImageToPrint < pictures.Count && true == pictures[mNextImageToPrint].IncludePrint)
                            {
                                itemsPrinted++;
                                Image image4 = pictures[mNextImageToPrint].TestPictureBox.Image;

                                if (image4 != null)
                                {
                                    int x = Convert.ToInt16(e.MarginBounds.X * 1.65);

                                    top = Convert.ToInt16(e.MarginBounds.Y);

                                    int width = Convert.ToInt16(e.MarginBounds.Width * 0.8);

                                    bottom = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                    if (0f == bottom1)
                                    {
                                        bottom1 = top;
                                        left = x;
                                    }
                                    else
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;

                                        top = Convert.ToInt16(bottom1);
                                    }
                                    var rectangle = new Rectangle(x, top, width, bottom);
                                    e.Graphics.DrawImage(image4, rectangle);
                                    bottom1 += bottom;
                                    if (pictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;
                                        string labelString =
                                            pictures[mNextImageToPrint].CaptionLabel.Text;
                                        var font = new Font(
                                            "Arial",
                                            11,
                                            FontStyle.Bold,
                                            GraphicsUnit.Point,
                                            ((byte)(0)));
                                        e.Graphics.DrawString(
                                            labelString,
                                            font,
                                            Brushes.Black,
                                            left,
                                            bottom1,
                                            new StringFormat());
                                    }
                                }
                            }
                            mNextImageToPrint++;
                            // If fewer than two photos were drawn across the five slots,
                            // HasMorePages stays false and the job ends on this page.
                            if (itemsPrinted >= 2)
                            {
                                mNextPageNumber++;
                                e.HasMorePages = true;
                            }
                        }
                        else if (2 == numTest)
                        {
                            // Test 2 follows the same slot steps over pictures2, with four slots
                            // per page instead of five.
                            if (mNextImageToPrint < pictures2.Count && true == pictures2[mNextImageToPrint].IncludePrint)
                            {
                                itemsPrinted++;
                                var image5 = pictures2[mNextImageToPrint].TestPictureBox.Image;

                                if (image5 != null)
                                {
                                    int x = Convert.ToInt16(e.MarginBounds.X * 1.65);

                                    top = Convert.ToInt16(e.MarginBounds.Y);

                                    int width = Convert.ToInt16(e.MarginBounds.Width * 0.8);

                                    bottom = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                    if (0f == bottom1)
                                    {
                                        bottom1 = top;
                                        left = x;
                                    }
                                    else
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;

                                        top = Convert.ToInt16(bottom1);
                                    }
                                    var rectangle = new Rectangle(x, top, width, bottom);
                                    e.Graphics.DrawImage(image5, rectangle);
                                    bottom1 += bottom;
                                    if (pictures2[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;
                                        string labelString =
                                            pictures2[mNextImageToPrint].CaptionLabel.Text;
                                        var font = new Font(
                                            "Arial",
                                            11,
                                            FontStyle.Bold,
                                            GraphicsUnit.Point,
                                            ((byte)(0)));
                                        e.Graphics.DrawString(
                                            labelString,
                                            font,
                                            Brushes.Black,
                                            left,
                                            bottom1,
                                            new StringFormat());
                                    }
                                }
                            }
                            mNextImageToPrint++;
                            if (itemsPrinted >= 2)
                            {
                                mNextPageNumber++;
                                e.HasMorePages = true;
                                return;
                            }

                            // Second slot for test 2.
                            if (mNextImageToPrint < pictures2.Count && true == pictures2[mNextImageToPrint].IncludePrint)
                            {
                                itemsPrinted++;
                                var image6 = pictures2[mNextImageToPrint].TestPictureBox.Image;

                                if (image6 != null)
                                {
                                    int x = Convert.ToInt16(e.MarginBounds.X * 1.65);

                                    top = Convert.ToInt16(e.MarginBounds.Y);

                                    int width = Convert.ToInt16(e.MarginBounds.Width * 0.8);

                                    bottom = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                    if (0f == bottom1)
                                    {
                                        bottom1 = top;
                                        left = x;
                                    }
                                    else
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;

                                        top = Convert.ToInt16(bottom1);
                                    }
                                    var rectangle = new Rectangle(x, top, width, bottom);
                                    e.Graphics.DrawImage(image6, rectangle);
                                    bottom1 += bottom;
                                    if (pictures2[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;
                                        string labelString =
                                            pictures2[mNextImageToPrint].CaptionLabel.Text;
                                        var font = new Font(
                                            "Arial",
                                            11,
                                            FontStyle.Bold,
                                            GraphicsUnit.Point,
                                            ((byte)(0)));
                                        e.Graphics.DrawString(
                                            labelString,
                                            font,
                                            Brushes.Black,
                                            left,
                                            bottom1,
                                            new StringFormat());
                                    }
                                }
                            }
                            mNextImageToPrint++;
                            if (itemsPrinted >= 2)
                            {
                                mNextPageNumber++;
                                e.HasMorePages = true;
                                return;
                            }

                            // Third slot for test 2.
                            if (mNextImageToPrint < pictures2.Count && true == pictures2[mNextImageToPrint].IncludePrint)
                            {
                                itemsPrinted++;
                                var image7 = pictures2[mNextImageToPrint].TestPictureBox.Image;

                                if (image7 != null)
                                {
                                    int x = Convert.ToInt16(e.MarginBounds.X * 1.65);

                                    top = Convert.ToInt16(e.MarginBounds.Y);

                                    int width = Convert.ToInt16(e.MarginBounds.Width * 0.8);

                                    bottom = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                    if (0f == bottom1)
                                    {
                                        bottom1 = top;
                                        left = x;
                                    }
                                    else
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;

                                        top = Convert.ToInt16(bottom1);
                                    }
                                    var rectangle = new Rectangle(x, top, width, bottom);
                                    e.Graphics.DrawImage(image7, rectangle);
                                    bottom1 += bottom;
                                    if (pictures2[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;
                                        string labelString =
                                            pictures2[mNextImageToPrint].CaptionLabel.Text;
                                        var font = new Font(
                                            "Arial",
                                            11,
                                            FontStyle.Bold,
                                            GraphicsUnit.Point,
                                            ((byte)(0)));
                                        e.Graphics.DrawString(
                                            labelString,
                                            font,
                                            Brushes.Black,
                                            left,
                                            bottom1,
                                            new StringFormat());
                                    }
                                }
                            }
                            mNextImageToPrint++;
                            if (itemsPrinted >= 2)
                            {
                                mNextPageNumber++;
                                e.HasMorePages = true;
                                return;
                            }

                            // Fourth and last slot for test 2.
                            if (mNextImageToPrint < pictures2.Count && true == pictures2[mNextImageToPrint].IncludePrint)
                            {
                                itemsPrinted++;
                                var image8 = pictures2[mNextImageToPrint].TestPictureBox.Image;

                                if (image8 != null)
                                {
                                    int x = Convert.ToInt16(e.MarginBounds.X * 1.65);

                                    top = Convert.ToInt16(e.MarginBounds.Y);

                                    int width = Convert.ToInt16(e.MarginBounds.Width * 0.8);

                                    bottom = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                    if (0f == bottom1)
                                    {
                                        bottom1 = top;
                                        left = x;
                                    }
                                    else
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;

                                        top = Convert.ToInt16(bottom1);
                                    }
                                    var rectangle = new Rectangle(x, top, width, bottom);
                                    e.Graphics.DrawImage(image8, rectangle);
                                    bottom1 += bottom;
                                    if (pictures2[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                    {
                                        int spadding = 30;

                                        // increment top
                                        bottom1 += spadding;
                                        string labelString =
                                            pictures2[mNextImageToPrint].CaptionLabel.Text;
                                        var font = new Font(
                                            "Arial",
                                            11,
                                            FontStyle.Bold,
                                            GraphicsUnit.Point,
                                            ((byte)(0)));
                                        e.Graphics.DrawString(
                                            labelString,
                                            font,
                                            Brushes.Black,
                                            left,
                                            bottom1,
                                            new StringFormat());
                                    }
                                }
                            }
                            mNextImageToPrint++;
                            // As for test 1, fewer than two photos drawn here leaves HasMorePages
                            // false and ends the job.
                            if (itemsPrinted >= 2)
                            {
                                mNextPageNumber++;
                                e.HasMorePages = true;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception from any page, including those thrown by the helper methods, is
                // logged instead of propagating to the print loop. HasMorePages keeps whatever
                // value it had when the exception was thrown.
                var logError = new LogError();
                logError.WriteEntry(exception);
            }
            finally
            {
                // Runs on every path, including the early returns from the photo slots.
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Draws one page of the measurement table and advances the caller's counters, all passed
        /// by ref. nextIndex is the next row in measurements, itemsRemaining is the number of rows
        /// still to print, and itemsRemainingBool says whether another table page is needed. The
        /// call that prints the last rows also draws the overall and EPA averages, resets all three
        /// counters, and sends the caller back to page 4 so it can move on.
        /// </summary>
        private void GetRemainingLineItems(
            TestResults results,
            TestResults.MeasurementDataCollection measurements,
            ref int nextIndex,
            ref int itemsRemaining,
            ref bool itemsRemainingBool,
            System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Print the detailed test items

            // print header
            var font = new Font("Courier New", 10, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));

            string p4;
            // The imperial column set is used when UnitOfMeasureAsInt is 1 or the unit text equals
            // "pCi/l" exactly (Equals is case-sensitive). Any other value gets the metric column
            // set.
            if (1 == results.UnitOfMeasureAsInt || results.UnitOfMeasure.Equals("pCi/l"))
            {
                // pCi/l
                p4 = string.Format("{0} {1} {2} {3} {4} {5}",
                    "Date/Time".PadRight(20),
                    Properties.Resources.Pcil.PadLeft(10),
                    "Temp(F)".PadLeft(10),
                    "Press(inHg)".PadLeft(10),
                    "Humidity(%)".PadLeft(10),
                    "Flags".PadLeft(5));
            }
            else
            {
                // Bqm3
                p4 = string.Format("{0} {1} {2} {3} {4} {5}",
                    "Date/Time".PadRight(20),
                    Properties.Resources.Bqm3.PadLeft(10),
                    "Temp(C)".PadLeft(10),
                    "Press(Kpa)".PadLeft(10),
                    "Humidity(%)".PadLeft(10),
                    "Flags".PadLeft(5));
            }
            int left;
            int top;
            string strLine;

            // print "Date/Time Radon Temp Pressure Humidity Flags" header
            left = Convert.ToInt16(e.MarginBounds.Left);

            // The header is drawn at the top-left of the margin area. Courier New is fixed-width,
            // so the same PadLeft widths in the header and rows line up as columns.
            top = Convert.ToInt16(e.MarginBounds.Y);
            strLine = p4;
            e.Graphics.DrawString(
                strLine,
                font,
                Brushes.Black,
                left,
                top);

            // The rows use the regular weight, and its line height sets both the row spacing and
            // the rows per page.
            font = new Font(
                "Courier New",
                10,
                FontStyle.Regular,
                GraphicsUnit.Point,
                ((byte)(0)));
            float linesPerPage;
            linesPerPage = e.MarginBounds.Height /
                           font.GetHeight(e.Graphics);
            // The number of rows is the margin height divided by the regular line height, less 5,
            // truncated. If the line height were 16 units on a 900-unit margin area, 900 / 16 =
            // 56.25, minus 5 gives 51.25, which truncates to 51.
            linesPerPage =
                Convert.ToInt16(System.Math.Truncate(
                    Convert.ToDouble(
                        linesPerPage - 5,
                        mOSCulture)), mOSCulture);
            int lineCounter;

            // line counter
            if (linesPerPage <= itemsRemaining)
            {
                // A full page is printed when at least linesPerPage rows remain. With 51 per page
                // and 120 rows, the pages hold 51 (69 left), 51 (18 left), then 18 with the flag
                // false. If exactly 51 remain, the flag stays true with 0 left, so the next page
                // prints no rows and only the averages. Convert.ToInt16 throws OverflowException
                // if the count leaves the Int16 range.
                itemsRemaining = Convert.ToInt16(
                    itemsRemaining - linesPerPage,
                    mOSCulture);

                // update to decrement items remaining on lines
                itemsRemainingBool = true;
                lineCounter =
                    Convert.ToInt16(linesPerPage,
                        mOSCulture);
            }
            else
            {
                itemsRemainingBool = false;
                // The remaining rows fit on this page, so this call goes on to draw the averages.
                lineCounter = itemsRemaining;
            }

            // Print each measurement line.
            int height = Convert.ToInt16(font.GetHeight(e.Graphics));
            // The first row sits one rounded line height below the header, and each row is one
            // more line down.
            for (int x = 1; x <= lineCounter; x++)
            {
                // The stored date and time text is parsed with the current culture. Text that does
                // not parse throws FormatException, which reaches the caller's catch.
                DateTime time = Convert.ToDateTime(measurements[nextIndex].DateTime, CultureInfo.CurrentCulture);
                string strDate = time.ToShortDateString();
                string strTime = time.ToShortTimeString();
                string strCount = measurements[nextIndex].Counts;
                string strTemp = measurements[nextIndex].Temp;
                string strPressure = measurements[nextIndex].Pressure;
                string strHumidity = measurements[nextIndex].Humidity;
                string strFlags = measurements[nextIndex].Flags;
                // Counts, Temp, Pressure and Humidity each lose their last character before
                // padding to 10. An empty value makes Remove throw ArgumentOutOfRangeException.
                // Flags is trimmed and padded to 5.
                strLine = string.Format("{0} {1} {2} {3} {4} {5} {6}",
                    strDate.Trim(),
                    strTime.Trim().PadLeft(10),
                    strCount.Remove(strCount.Length - 1, 1).PadLeft(10),
                    strTemp.Remove(strTemp.Length - 1, 1).PadLeft(10),
                    strPressure.Remove(strPressure.Length - 1, 1).PadLeft(10),
                    strHumidity.Remove(strHumidity.Length - 1, 1).PadLeft(10),
                    strFlags.Trim().PadLeft(5));

                top = top + height;
                e.Graphics.DrawString(
                    strLine,
                    font,
                    Brushes.Black,
                    left,
                    top);
                // Because nextIndex is the caller's field, the next table page resumes at the
                // first row not yet drawn.
                nextIndex = nextIndex + 1;
            }

            // More rows remain: keep page 4 and return before the averages are drawn.
            if (itemsRemainingBool)
            {
                itemsRemainingBool = true;
                mNextPageNumber = 4;
                e.HasMorePages = true;
                return;
            }

            // epa avg

            // average & epa message
            string averagemsg = string.Empty;

            // epa equals 0
            if (results.EpaAverage == 0)
            {
                // An EPA average of 0 prints as "Not Applicable" when the measurement interval
                // times the measurement count is 4 or less. For example, 1 × 4 gives "Not
                // Applicable", while 1 × 5 prints the formatted 0.
                if ((results.MeasurementInterval *
                     results.NumberOfMeasurements) <= 4)
                {
                    averagemsg = "Not Applicable";
                }
                else
                {
                    double a = results.EpaAverage;
                    averagemsg =
                        a.ToString(mOSCulture);
                }
            }
            else
            {
                // Every numeric EPA average is formatted with mOSCulture.
                double a = results.EpaAverage;
                averagemsg =
                    a.ToString(mOSCulture);
            }
            // OverallAverage is formatted by string.Format with the current culture, not with
            // mOSCulture. The unit text follows both values.
            strLine = string.Format("Over All Average:{0} {1} EPA Average:{2} {3}",
                results.OverallAverage,
                results.UnitOfMeasure,
                averagemsg,
                results.UnitOfMeasure);
            // The averages line sits 30 units below the last row drawn.
            int spadding = 30;

            // increment top
            top += spadding;
            e.Graphics.DrawString(
                strLine,
                font,
                Brushes.Black,
                left,
                top);
            // All three counters for this test return to zero or false.
            nextIndex = 0;
            itemsRemainingBool = false;
            nextIndex = 0;
            itemsRemaining = 0;
            // With HasMorePages true and the page still at 4, the next call re-enters the page-4
            // branch. There it finds this test's flag false and moves on to the other test's table
            // or the radon warning.
            mNextPageNumber = 4;
            e.HasMorePages = true;
        }

        #endregion Methods: Private
    }
}
