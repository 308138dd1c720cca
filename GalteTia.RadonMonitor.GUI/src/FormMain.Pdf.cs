/*
 * Builds a PDF customer report for whichever test's print toggle is on. It runs a PrintDocument
 * whose own output goes to a temporary print file, while each page is drawn onto pdfControl1's
 * canvas. EventPrintPDF opens the PDF in the user's Personal folder, hooks PrintCustomerReportPDF
 * to PrintPage and calls Print, so the handler runs once per page until it leaves HasMorePages
 * false. Between calls the page sequence lives in form fields: mNextPageNumber steps from 0
 * through the first page, calibration summary (2), measurement header (3), measurement rows and
 * warning (4) and picture pages (5 to 8), while mNextImageToPrint points at the next picture.
 * EventPrintPDF's finally block closes the PDF and resets both fields, and ClearTestAddresses
 * separately blanks one customer info control.
 */
using GalteTia.CalibrationSoftware.Library;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection.Emit;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI;
using GalteTia.RadonMonitor.GUI.UserControls;
using System.Threading;




using System.Drawing.Printing;
using System.IO;
using System.Media;
using System.Data.Common;







namespace GalteTia.RadonMonitor.GUI
{
    public partial class FormMain : Form
    {

        #region Private Methods

        /// <summary>
        /// Resets one customer info control: the seven billing fields and seven site fields become
        /// empty strings, both mitigation check boxes are unchecked and every control in the
        /// picture panel is removed. With the panel empty, a later PDF print of that test finds no
        /// picture at index 0, so it gets the no-cover first page and no picture pages.
        /// </summary>
        private static void ClearTestAddresses(GalteTia.RadonMonitor.GUI.UserControls.CustomerInfo customerInfo)
        {
            customerInfo.BillingNameTextBox.Text = string.Empty;
            customerInfo.BillingAddress1TextBox.Text = string.Empty;
            customerInfo.BillingAddress2TextBox.Text = string.Empty;
            customerInfo.BillingCityTextBox.Text = string.Empty;
            customerInfo.BillingStateTextBox.Text = string.Empty;
            customerInfo.BillingZipTextBox.Text = string.Empty;
            customerInfo.BillingPhoneTextBox.Text = string.Empty;

            // Site fields are cleared the same way as the billing fields above; the PDF file name
            // is built from SiteAddress1TextBox, so a cleared test prints to the fallback name.
            customerInfo.SiteNameTextBox.Text = string.Empty;
            customerInfo.SiteAddress1TextBox.Text = string.Empty;
            customerInfo.SiteAddress2TextBox.Text = string.Empty;
            customerInfo.SiteCityTextBox.Text = string.Empty;
            customerInfo.SiteStateTextBox.Text = string.Empty;
            customerInfo.SiteZipTextBox.Text = string.Empty;
            customerInfo.SitePhoneTextBox.Text = string.Empty;
            customerInfo.MitigationExistsCheckBox.Checked = false;
            customerInfo.MitigationWorkingCheckBox.Checked = false;

            // PrintCustomerReportPDF casts this panel's controls to TestPicture on every page, so
            // emptying it removes both the cover picture and all later pictures from the report.
            customerInfo.PicturePanel.Controls.Clear();
        }

        /// <summary>
        /// Entry point for the PDF print command. It chooses the output name, opens the PDF on
        /// pdfControl1, then lets PrintDocument.Print call PrintCustomerReportPDF once per page.
        /// The PDF content comes only from those handler calls, and the PrintDocument's own output
        /// goes to a temporary file that is deleted at the end. Exceptions raised here are logged
        /// through LogError and are not shown to the user.
        /// </summary>
        private void EventPrintPDF(object sender, EventArgs e)
        {
            try
            {
                // mAllowPrinting gates the whole job: when it is false the user sees the message
                // box and Print is never called.
                if (mAllowPrinting == false)
                {
                    MessageBox.Show(this, "Test results must be saved to file or \n\rloaded from a file before printing or previewing.", "Error");
                    return;
                }


                // The wait cursor set here is restored in finally; each page call also sets and
                // restores it.
                Cursor.Current = Cursors.WaitCursor;

                // A new PrintDocument is built for each job, so no page handler from an earlier
                // job is still attached to it.
                PrintDocument p = new PrintDocument();
                String sFileName = string.Empty;
                // The name follows the toggles, and test 1 wins if both are on. Address text T
                // gives "T.pdf". A blank or whitespace-only address falls back to
                // CustomerTest1.pdf or CustomerTest2.pdf. With neither toggle on, the name is
                // test.pdf.
                if (ToggleState.On == MenuPrintTest1.ToggleState)
                {
                    sFileName = !string.IsNullOrWhiteSpace(CustomerInfoTest1.SiteAddress1TextBox.Text) ? CustomerInfoTest1.SiteAddress1TextBox.Text + ".pdf" : "CustomerTest1.pdf";
                }
                else if (ToggleState.On == MenuPrintTest2.ToggleState)
                {
                    sFileName = !string.IsNullOrWhiteSpace(CustomerInfoTest2.SiteAddress1TextBox.Text) ? CustomerInfoTest2.SiteAddress1TextBox.Text + ".pdf" : "CustomerTest2.pdf";
                }
                else
                {
                    sFileName = "test.pdf";
                }


                // Environment.SpecialFolder.Personal is the user's documents folder, so the PDF is
                // written there under the chosen name.
                String strOutFile1 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), sFileName);

                // BeginDoc must come before Print, because every page call runs StartPage and
                // EndPage on this same pdfControl1 document, which the finally block then closes
                // with EndDoc.
                pdfControl1.BeginDoc(strOutFile1);


                // Subscribing the page handler is what makes Print loop: PrintDocument raises
                // PrintPage again each time the handler leaves e.HasMorePages true.
                p.PrintPage += new PrintPageEventHandler(PrintCustomerReportPDF);
                // GetTempFileName creates an empty file and returns its path. Printing to that
                // file keeps the PrintDocument's own output off paper, and the path is stored in
                // mTempPrintFile so the finally block can delete it.
                mTempPrintFile = Path.GetTempFileName();
                p.PrinterSettings.PrintToFile = true;
                p.PrinterSettings.PrintFileName = mTempPrintFile;
                KeepPagesOffPrinter(p);
                // Print returns after the last PrintPage call, so the finally block below runs
                // only once the page sequence has ended or thrown.
                p.Print();

            }
            catch (Exception x)
            {
                // Any exception from setup or Print is logged and swallowed, so the method always
                // returns normally.
                LogError Log = new LogError();
                Log.WriteEntry(x);
            }
            finally
            {
                // EndDoc closes the PDF that BeginDoc opened, after the last page call.
                pdfControl1.EndDoc();
                // Resetting the page state makes the next job start on the first page, since 0
                // satisfies 1 > mNextPageNumber. It also makes the job start with the picture
                // after the cover: index 1, because index 0 is the cover picture.
                mNextPageNumber = 0;
                mNextImageToPrint = 1;
                Cursor.Current = Cursors.Default;
                // Deleting the temporary print file is best effort; any exception from File.Delete
                // is ignored.
                try
                {
                    File.Delete(mTempPrintFile);
                }
                catch
                {

                }
            }
        }


        /// <summary>
        /// PrintPage handler that draws one PDF page per call onto pdfControl1 and tells
        /// PrintDocument whether another call is needed. It selects the page from mNextPageNumber,
        /// advances that field and sets e.HasMorePages. Within this method's own code, e supplies
        /// only margin bounds and the Graphics used for font heights; all drawing goes to
        /// pdfControl1.Canvas.
        /// </summary>
        private void PrintCustomerReportPDF(object sender, PrintPageEventArgs e)
        {

            // Locals are rebuilt on every call, so Y is 0 at the start of each page; only the form
            // fields carry state from one page to the next.
            int mLeft = 0;
            int mTop = 0;
            int mWidth = 0;
            int mHeight = 0;

            float X = 0;
            float Y = 0;
            Image p = null;
            int nPictures = 0;
            // mAttachedTo stays 0 when neither print toggle is on, and then none of the
            // test-specific drawing branches below run.
            int mAttachedTo = 0;
            int nSpacingLine = 0;
            String strLine = string.Empty;


            try
            {
               
               // Every control in each picture panel must be a TestPicture: Cast throws
               // InvalidCastException otherwise, and the catch below logs it before any drawing.
               // Both lists are rebuilt on each call because later branches index into them.
               var CustomerTestAPictures = CustomerInfoTest1.PicturePanel.Controls.Cast<TestPicture>().ToList();
                           var CustomerTestBPictures = CustomerInfoTest2.PicturePanel.Controls.Cast<TestPicture>().ToList();

                Cursor.Current = Cursors.WaitCursor;
                // This is the same toggle order as in EventPrintPDF, so the PDF's file name and
                // its contents refer to the same test.
                if (ToggleState.On == MenuPrintTest1.ToggleState)
                {
                    mAttachedTo = 1;
                   

                    // Index 0 of the picture panel is the cover picture; it counts only when the
                    // list is non-empty and that picture is marked IncludePrint.
                    if (CustomerTestAPictures.Count > 0)
                    {
                        if (CustomerTestAPictures[0].IncludePrint)
                            p = CustomerTestAPictures[0].TestPictureBox.Image;
                    }

                    // mPrintCoverPage is true only when that first picture also has a non-null
                    // image. It is recomputed on every call, but only the first-page branch reads
                    // it.
                    mPrintCoverPage = (null != p);

                }
                else if (ToggleState.On == MenuPrintTest2.ToggleState)
                {
                    mAttachedTo = 2;


                    if (CustomerTestBPictures.Count > 0)
                    {
                        if (CustomerTestBPictures[0].IncludePrint)
                            p = CustomerTestBPictures[0].TestPictureBox.Image;
                    }

                    mPrintCoverPage = (null != p);
                }

                // On the first call after EventPrintPDF's reset, mNextPageNumber is 0. Both
                // variants of this page move it straight to 2; no state 1 exists.
                if (1 > mNextPageNumber) // This is the print for current Alarms and Status.
                {




                    if (mPrintCoverPage)
                    {
                        if (1 == mAttachedTo)
                        {
                            // The cover image is fetched again from index 0 of the chosen list;
                            // mPrintCoverPage being true means that list has at least one picture.
                            p = CustomerTestAPictures[0].TestPictureBox.Image;
                        }

                        else if (2 == mAttachedTo)
                        {
                            p = CustomerTestBPictures[0].TestPictureBox.Image;
                        }

                        if (null != p)
                        {
                            // The box is scaled from the margin bounds and rounded by
                            // Convert.ToInt16, which throws OverflowException above 32767. With
                            // MarginBounds (100, 100, 650, 900), the box has left 165, top 100,
                            // width 520 and height 315.
                            mLeft = Convert.ToInt16(e.MarginBounds.X * 1.65);
                            mTop = Convert.ToInt16(e.MarginBounds.Y);
                            mWidth = Convert.ToInt16(e.MarginBounds.Width * 0.8);
                            mHeight = Convert.ToInt16(e.MarginBounds.Height * 0.35);
                            Rectangle DestinationRectangle = new Rectangle(mLeft, mTop, mWidth, mHeight);

                            // StartPage runs only inside this null check; on this branch
                            // mPrintCoverPage already means the image is non-null.
                            pdfControl1.StartPage();
                            pdfControl1.Canvas.DrawImage(p, DestinationRectangle);
                        }










                        // A 3-wide black rule runs 5 below the cover image, from the left margin
                        // to a fixed x of 750. In the example above it sits at Y = 100 + 315 + 5 =
                        // 420, and the report text starts 30 lower, at 450.
                        Pen p2 = new Pen(Color.Black, 3);

                        X = e.MarginBounds.X;
                        Y = mTop + mHeight + 5;
                        float ToX = 750;
                        float ToY = Y;

                        pdfControl1.Canvas.DrawLine(p2, X, Y, ToX, ToY);
                        nSpacingLine = 30;
                        Y += nSpacingLine;



                        // PrepareTestReportPDF receives X, Y and the 30 spacing by value, so
                        // nothing it does changes Y in this method.
                        if (1 == mAttachedTo)
                        {
                            PrepareTestReportPDF(CustomerInfoTest1, Test1Summary, pdfControl1, X, Y, nSpacingLine);
                        }
                        else if (2 == mAttachedTo)
                        {
                            PrepareTestReportPDF(CustomerInfoTest2, Test2Summary, pdfControl1, X, Y, nSpacingLine);
                        }


                        // HasMorePages true makes PrintDocument call back, and state 2 then
                        // selects the calibration summary page.
                        e.HasMorePages = true;
                        pdfControl1.EndPage();
                        mNextPageNumber = 2;




                    }
                    else
                    {
                        // Without a cover picture, the first page opens with the title line and a
                        // rule, and PrepareTestNoCoverPDF fills in the rest.
                        pdfControl1.StartPage();

                        //
                        // Print the title.
                        //
                        Font nFonttitle = new Font("Arial", 15, FontStyle.Italic, GraphicsUnit.Point, 0);
                        // The title's x is a quarter of what is left after the title's character
                        // count is subtracted from the right margin edge. With MarginBounds.Right
                        // at 750 and this 50-character title, (750 - 50) / 4 = 175 by integer
                        // division.
                        int intX = Convert.ToInt16(e.MarginBounds.Right);
                        strLine = "Northwind Radon Sentinel© Continuous Radon Monitor";
                        int nLocationOnPage = (intX - strLine.Length) / 4;

                        int mVerticalLocationOnPage = Convert.ToInt16(e.MarginBounds.Y);

                        pdfControl1.Canvas.DrawString(strLine, nFonttitle, Brushes.Black, nLocationOnPage, mVerticalLocationOnPage);

                        Pen p2 = new Pen(Color.Black, 3);
                        X = e.MarginBounds.X;
                        // Y starts at 0 on every call, so the rule lands one rounded title line
                        // height below the top margin. With a top margin of 100 and a height
                        // rounding to 24, the rule is at Y = 124 and the next content starts at
                        // 154.
                        nSpacingLine = Convert.ToInt16(nFonttitle.GetHeight(e.Graphics));
                        Y += nSpacingLine + mVerticalLocationOnPage;
                        // This rule spans the full margin width, ending at MarginBounds.Right
                        // rather than at the fixed 750 used on the cover page.
                        float ToX = e.MarginBounds.Right;
                        float ToY = Y;

                        pdfControl1.Canvas.DrawLine(p2, X, Y, ToX, ToY);
                        nSpacingLine = 30;
                        Y += nSpacingLine;

                        // PrepareTestNoCoverPDF also gets X, Y and the spacing by value.
                        if (1 == mAttachedTo)
                        {
                            PrepareTestNoCoverPDF(CustomerInfoTest1, Test1Summary, pdfControl1, X, Y, nSpacingLine);
                        }

                        else if (2 == mAttachedTo)
                        {
                            PrepareTestNoCoverPDF(CustomerInfoTest2, Test2Summary, pdfControl1, X, Y, nSpacingLine);
                        }


                        // Same transition as the cover variant: another call is requested and
                        // state 2 comes next.
                        e.HasMorePages = true;
                        pdfControl1.EndPage();
                        mNextPageNumber = 2;
                    }

                }
                else if (2 == mNextPageNumber)//Calibration Summary Data
                {
                    // Page 2 repeats the title and rule of the no-cover first page. It then lists
                    // the unit's model, serial number, calibration date and calibration factors
                    // taken from the form's labels, and adds the chosen test's summary and chart.
                    pdfControl1.StartPage();
                    //
                    // Print the title.
                    //
                    Font nFonttitle = new Font("Arial", 15, FontStyle.Italic, GraphicsUnit.Point, 0);
                    // This is the same centring arithmetic as on the first page, computed inline
                    // on the same 50-character literal.
                    int nLocationOnPage = (e.MarginBounds.Right - ("Northwind Radon Sentinel© Continuous Radon Monitor").Length) / 4;
                    int mVerticalLocationOnPage = e.MarginBounds.Y;

                    pdfControl1.Canvas.DrawString("Northwind Radon Sentinel© Continuous Radon Monitor", nFonttitle, Brushes.Black, nLocationOnPage, mVerticalLocationOnPage);


                    Pen p2 = new Pen(Color.Black, 3);
                    X = e.MarginBounds.X;
                    nSpacingLine = Convert.ToInt16(nFonttitle.GetHeight(e.Graphics));
                    Y += nSpacingLine + mVerticalLocationOnPage;
                    float ToX = e.MarginBounds.Right;
                    float ToY = Y;

                    pdfControl1.Canvas.DrawLine(p2, X, Y, ToX, ToY);


                    // The model line is bold and sits 30 below the rule. The three lines after it
                    // use the regular 11-point font, each stepping down by that font's rounded
                    // line height.
                    Font nFontTemp = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Point, 0);
                    string strTemp = string.Format("Model Number:\t {0}", lblUnitID.Text);
                    nSpacingLine = 30;
                    Y += nSpacingLine;
                    pdfControl1.Canvas.DrawString(strTemp, nFontTemp, Brushes.Black, X, Y, new StringFormat());

                    nFontTemp = new Font("Arial", 11, FontStyle.Regular, GraphicsUnit.Point, 0);
                    strTemp = string.Format("Serial Number:\t {0}", lblSerial_No.Text);
                    nSpacingLine = Convert.ToInt16(nFontTemp.GetHeight(e.Graphics));
                    Y += nSpacingLine;
                    pdfControl1.Canvas.DrawString(strTemp, nFontTemp, Brushes.Black, X, Y, new StringFormat());

                    strTemp = string.Format("Calibration Date:\t {0}", lblCalibrationDateDisplay.Text);
                    nSpacingLine = Convert.ToInt16(nFontTemp.GetHeight(e.Graphics));
                    Y += nSpacingLine;
                    pdfControl1.Canvas.DrawString(strTemp, nFontTemp, Brushes.Black, X, Y, new StringFormat());

                    // All six calibration factor labels share one tab-separated line, each value
                    // in square brackets.
                    strTemp = string.Format("Calibration Factors:\t [{0}]\t [{1}]\t [{2}]\t [{3}]\t [{4}]\t [{5}]",
                        lblCalFactor1.Text, lblCalFactor2.Text, lblCalFactor3.Text, lblCalFactor4.Text,
                        lblCalFactor5.Text, lblCalFactor6.Text);
                    nSpacingLine = Convert.ToInt16(nFontTemp.GetHeight(e.Graphics));
                    Y += nSpacingLine;
                    pdfControl1.Canvas.DrawString(strTemp, nFontTemp, Brushes.Black, X, Y, new StringFormat());





                    // Both helpers take Y by ref, so the summary starts where the calibration
                    // lines ended and the chart starts where the summary left Y.
                    // Application.DoEvents then lets the form process pending window messages
                    // before the page is ended. When mAttachedTo is 0, neither case runs and the
                    // page holds only the header lines.
                    switch (mAttachedTo)
                    {
                        case 1:
                            PrepareReportTestSummaryPDF(CustomerInfoTest1, Test1Summary, pdfControl1, ref Y, X);
                            PrepareTestChartPDF(radon1030Chart1, e, pdfControl1, nFontTemp, ref Y);
                            Application.DoEvents();
                            break;

                        case 2:
                            PrepareReportTestSummaryPDF(CustomerInfoTest2, Test2Summary, pdfControl1, ref Y, X);
                            PrepareTestChartPDF( radon1030Chart2, e, pdfControl1, nFontTemp, ref Y);
                            Application.DoEvents();
                            break;
                    }






                    // HasMorePages is read only after the handler returns, so setting it after
                    // EndPage has the same effect as setting it before.
                    pdfControl1.EndPage();
                    e.HasMorePages = true;
                    mNextPageNumber = 3;


                }
                else if (3 == mNextPageNumber)//Measurements Data. Header Details
                {
                    // Page 3 holds the measurement header for the chosen test.
                    // GetTestHeaderDetailsPDF gets that test's remaining count, remaining-rows
                    // flag and next index by ref, so whatever it leaves in those fields decides
                    // whether state 4 draws row pages.
                    pdfControl1.StartPage();

                    switch (mAttachedTo)
                    {
                        case 1:
                            GetTestHeaderDetailsPDF(mTest1, m_colMeasurementsTest1, ref mRemainingItemsToPrintTest1, ref mRemainingLineItemsTest1, ref mNextIndextoPrintTest1, e, pdfControl1);
                            mNextPageNumber = 4;
                            break;

                        case 2:
                            GetTestHeaderDetailsPDF(mTest2, m_colMeasurementsTest2, ref mRemainingItemsToPrintTest2, ref mRemainingLineItemsTest2, ref mNextIndextoPrintTest2, e, pdfControl1);
                            mNextPageNumber = 4;
                            break;
                    }
                    pdfControl1.EndPage();
                    e.HasMorePages = true;
                    // The state moves to 4 even when mAttachedTo matched neither case, so the row
                    // and warning page still follows.
                    mNextPageNumber = 4;



                }
                else if (4 == mNextPageNumber)//Measurements data.
                {


                    // StartPage is called before the row check, so this one page becomes either a
                    // page of rows or the closing warning page.
                    pdfControl1.StartPage();

                    // Test 1 rows are checked before test 2 rows. While either remaining flag is
                    // set, each call draws one page of rows and returns with the state still at 4.
                    // GetRemainingLineItemsPDF advances the index and clears the flag, so the
                    // radon warning is drawn only after no rows are left.
                    if (mRemainingLineItemsTest1)
                    {
                        // On this path the method neither ends the page nor sets e.HasMorePages.
                        // Both the end of the page and whether another call follows depend on what
                        // GetRemainingLineItemsPDF does with pdfControl1 and e.
                        this.GetRemainingLineItemsPDF(mTest1, m_colMeasurementsTest1, ref mNextIndextoPrintTest1, ref mRemainingItemsToPrintTest1, ref mRemainingLineItemsTest1, e, pdfControl1);
                        return;
                    }

                    else if (mRemainingLineItemsTest2)
                    {
                        // Same as the test 1 path, reached only once test 1 has no rows left.
                        this.GetRemainingLineItemsPDF(mTest2, m_colMeasurementsTest2, ref mNextIndextoPrintTest2, ref mRemainingItemsToPrintTest2, ref mRemainingLineItemsTest2, e, pdfControl1);
                        return;
                    }


                    // The radon warning goes on the page started above, once neither test has rows
                    // remaining.
                    PrepareRadonWarningPDF(pdfControl1, e);



                    pdfControl1.EndPage();
                    // State 5 is set before HasMorePages is decided. If no further call follows,
                    // state 5 is never entered and EventPrintPDF's finally resets it.
                    mNextPageNumber =5;
                    // More pages follow only if at least one picture after the cover index 0 in
                    // the printed test is marked IncludePrint.
                    e.HasMorePages = false;
                    // mNextImageToPrint is still 1 here from EventPrintPDF's reset, which matches
                    // the Skip(1) used in both checks.
                    foreach (var item in CustomerTestAPictures.Skip(1).Where(pic=>pic.IncludePrint && 1 == mAttachedTo))
                    {
                        e.HasMorePages = true;
                    }

                    foreach (var item in CustomerTestBPictures.Skip(1).Where(pic=>pic.IncludePrint && 2 == mAttachedTo))
                    {
                        e.HasMorePages = true;
                    }

                }
                else if (5 <= mNextPageNumber && mNextPageNumber <= 8)
                {
                    // No page is started when the printed test has no included picture left.
                    if (!(1 == mAttachedTo ? CustomerTestAPictures : CustomerTestBPictures).Skip(mNextImageToPrint).Any(pic => pic.IncludePrint))
                    {
                        // This page's event args keep HasMorePages at its default of false, so
                        // printing stops without adding an empty PDF page.
                        return;
                    }

                    // Each picture page takes up to two included pictures, starting at
                    // mNextImageToPrint. One call examines at most five consecutive indexes, one
                    // per block below. Every block advances the index whether or not its picture
                    // was used. A page that reaches two pictures ends early, moves to the next
                    // state and requests another call.
                    pdfControl1.StartPage();

                    #region print image as pictures
                    if (1 == mAttachedTo)
                    {

                       
                        // First slot: the index must be in range and the picture marked
                        // IncludePrint. nPictures counts it even when its image is null, so a null
                        // image still uses one of the page's two places.
                        if (mNextImageToPrint < CustomerTestAPictures.Count && CustomerTestAPictures[mNextImageToPrint].IncludePrint)
                        {
                            nPictures++;
                            p = CustomerTestAPictures[mNextImageToPrint].TestPictureBox.Image;
                            if (null != p)
                            {
                                // This is the same box as the cover: with MarginBounds (100, 100,
                                // 650, 900) it has left 165, width 520 and height 315.
                                mLeft = Convert.ToInt16(e.MarginBounds.X * 1.65);
                                mTop = Convert.ToInt16(e.MarginBounds.Y);
                                mWidth = Convert.ToInt16(e.MarginBounds.Width * 0.8);
                                mHeight = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                // Y is 0 only until the first image of this page is placed. That
                                // image goes at the top margin and fixes X at the box's left edge
                                // for captions; any later image starts 30 below the current Y.
                                if (0 == (int)Y)
                                {
                                    Y = mTop;
                                    X = mLeft;
                                }
                                else
                                {

                                    nSpacingLine = 30;
                                    Y += nSpacingLine;

                                    mTop = Convert.ToInt16(Y);


                                }
                                Rectangle DestinationRectangle = new Rectangle(mLeft, mTop, mWidth, mHeight);


                                pdfControl1.Canvas.DrawImage(p, DestinationRectangle);
                                // Y moves to the image's bottom edge; in the example the first
                                // image spans Y 100 to 415.
                                Y += mHeight;



                                // A non-empty caption goes 30 below the image in bold 11-point
                                // Arial, aligned with the image's left edge: at Y = 445 in the
                                // example. An empty caption adds no spacing.
                                if (CustomerTestAPictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                {
                                    nSpacingLine = 30;
                                    Y = Y + nSpacingLine;

                                    strLine = CustomerTestAPictures[mNextImageToPrint].CaptionLabel.Text;
                                    Font nFonttitle = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Point, 0);

                                    pdfControl1.Canvas.DrawString(strLine, nFonttitle, Brushes.Black, X, Y, new StringFormat());

                                }




                            }

                        }
                        // The index advances even when this slot was not used, so the next block
                        // looks at the following picture.
                        mNextImageToPrint++;
                        if (nPictures >= 2)
                        {
                            mNextPageNumber++;
                            e.HasMorePages = true;
                            pdfControl1.EndPage();
                            return;
                        }

                        // Second slot. If the first slot placed an image, Y is non-zero here, so
                        // this image starts 30 lower. In the example it starts at 445 + 30 = 475,
                        // spans to 790, and its caption goes at 820.
                        if (mNextImageToPrint < CustomerTestAPictures.Count && CustomerTestAPictures[mNextImageToPrint].IncludePrint)
                        {
                            nPictures++;
                            p = CustomerTestAPictures[mNextImageToPrint].TestPictureBox.Image;
                            if (null != p)
                            {
                                mLeft = Convert.ToInt16(e.MarginBounds.X * 1.65);
                                mTop = Convert.ToInt16(e.MarginBounds.Y);
                                mWidth = Convert.ToInt16(e.MarginBounds.Width * 0.8);
                                mHeight = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                if (0 == (int)Y)
                                {
                                    Y = mTop;
                                    X = mLeft;
                                }
                                else
                                {

                                    nSpacingLine = 30;
                                    Y += nSpacingLine;

                                    // mTop takes the running Y, so the rectangle follows the
                                    // content above it; Convert.ToInt16 rounds the float Y to the
                                    // nearest whole value.
                                    mTop = Convert.ToInt16(Y);


                                }

                                Rectangle DestinationRectangle = new Rectangle(mLeft, mTop, mWidth, mHeight);
                                pdfControl1.Canvas.DrawImage(p, DestinationRectangle);
                                Y += mHeight;




                                if (CustomerTestAPictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                {
                                    nSpacingLine = 30;
                                    Y = Y + nSpacingLine;

                                    strLine = CustomerTestAPictures[mNextImageToPrint].CaptionLabel.Text;
                                    Font nFonttitle = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Point, 0);

                                    pdfControl1.Canvas.DrawString(strLine, nFonttitle, Brushes.Black, X, Y, new StringFormat());

                                }




                            }

                        }

                        mNextImageToPrint++;
                        // Two pictures fill a page: the state moves up by one (5 to 6 and so on),
                        // HasMorePages requests another call, and the page is closed here instead
                        // of by the EndPage after the region.
                        if (nPictures >= 2)
                        {
                            mNextPageNumber++;
                            e.HasMorePages = true;
                            pdfControl1.EndPage();
                            return;
                        }

                        // Third slot, reached only while fewer than two of the earlier indexes
                        // were included pictures, so an excluded picture does not cost the page a
                        // place.
                        if (mNextImageToPrint < CustomerTestAPictures.Count && CustomerTestAPictures[mNextImageToPrint].IncludePrint)
                        {
                            nPictures++;
                            p = CustomerTestAPictures[mNextImageToPrint].TestPictureBox.Image;
                            if (null != p)
                            {
                                mLeft = Convert.ToInt16(e.MarginBounds.X * 1.65);
                                mTop = Convert.ToInt16(e.MarginBounds.Y);
                                mWidth = Convert.ToInt16(e.MarginBounds.Width * 0.8);
                                mHeight = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                if (0 == (int)Y)
                                {
                                    Y = mTop;
                                    X = mLeft;
                                }
                                else
                                {

                                    nSpacingLine = 30;
                                    Y += nSpacingLine;

                                    mTop = Convert.ToInt16(Y);


                                }

                                Rectangle DestinationRectangle = new Rectangle(mLeft, mTop, mWidth, mHeight);
                                pdfControl1.Canvas.DrawImage(p, DestinationRectangle);

                                Y += mHeight;




                                if (CustomerTestAPictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                {
                                    nSpacingLine = 30;
                                    Y = Y + nSpacingLine;

                                    strLine = CustomerTestAPictures[mNextImageToPrint].CaptionLabel.Text;
                                    Font nFonttitle = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Point, 0);

                                    pdfControl1.Canvas.DrawString(strLine, nFonttitle, Brushes.Black, X, Y, new StringFormat());

                                }




                            }

                        }
                        mNextImageToPrint++;
                        // Once this check ends a page holding two pictures, the next call resumes
                        // at the index after the last one examined here.
                        if (nPictures >= 2)
                        {
                            mNextPageNumber++;
                            e.HasMorePages = true;
                            pdfControl1.EndPage();
                            return;
                        }

                        // Fourth slot, with the same range, IncludePrint and layout rules as the
                        // slots above.
                        if (mNextImageToPrint < CustomerTestAPictures.Count && CustomerTestAPictures[mNextImageToPrint].IncludePrint)
                        {
                            nPictures++;
                            p = CustomerTestAPictures[mNextImageToPrint].TestPictureBox.Image;
                            if (null != p)
                            {
                                mLeft = Convert.ToInt16(e.MarginBounds.X * 1.65);
                                mTop = Convert.ToInt16(e.MarginBounds.Y);
                                mWidth = Convert.ToInt16(e.MarginBounds.Width * 0.8);
                                mHeight = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                if (0 == (int)Y)
                                {
                                    Y = mTop;
                                    X = mLeft;
                                }
                                else
                                {

                                    nSpacingLine = 30;
                                    Y += nSpacingLine;

                                    mTop = Convert.ToInt16(Y);


                                }

                                Rectangle DestinationRectangle = new Rectangle(mLeft, mTop, mWidth, mHeight);
                                pdfControl1.Canvas.DrawImage(p, DestinationRectangle);
                                Y += mHeight;




                                if (CustomerTestAPictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                {
                                    nSpacingLine = 30;
                                    Y = Y + nSpacingLine;

                                    strLine = CustomerTestAPictures[mNextImageToPrint].CaptionLabel.Text;
                                    Font nFonttitle = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Point, 0);

                                    pdfControl1.Canvas.DrawString(strLine, nFonttitle, Brushes.Black, X, Y, new StringFormat());

                                }




                            }

                        }
                        mNextImageToPrint++;
                        if (nPictures >= 2)
                        {
                            mNextPageNumber++;
                            e.HasMorePages = true;
                            pdfControl1.EndPage();
                            return;
                        }

                        // Fifth and last test 1 slot for one call. If the page still holds fewer
                        // than two pictures after it, control falls through to the EndPage after
                        // the region and HasMorePages stays false.
                        if (mNextImageToPrint < CustomerTestAPictures.Count && CustomerTestAPictures[mNextImageToPrint].IncludePrint)
                        {
                            nPictures++;
                            p = CustomerTestAPictures[mNextImageToPrint].TestPictureBox.Image;
                            if (null != p)
                            {
                                mLeft = Convert.ToInt16(e.MarginBounds.X * 1.65);
                                mTop = Convert.ToInt16(e.MarginBounds.Y);
                                mWidth = Convert.ToInt16(e.MarginBounds.Width * 0.8);
                                mHeight = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                if (0 == (int)Y)
                                {
                                    Y = mTop;
                                    X = mLeft;
                                }
                                else
                                {

                                    nSpacingLine = 30;
                                    Y += nSpacingLine;

                                    mTop = Convert.ToInt16(Y);


                                }

                                Rectangle DestinationRectangle = new Rectangle(mLeft, mTop, mWidth, mHeight);
                                pdfControl1.Canvas.DrawImage(p, DestinationRectangle);
                                Y += mHeight;




                                if (CustomerTestAPictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                {
                                    nSpacingLine = 30;
                                    Y = Y + nSpacingLine;

                                    strLine = CustomerTestAPictures[mNextImageToPrint].CaptionLabel.Text;
                                    Font nFonttitle = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Point, 0);

                                    pdfControl1.Canvas.DrawString(strLine, nFonttitle, Brushes.Black, X, Y, new StringFormat());

                                }




                            }

                        }
                        mNextImageToPrint++;
                        if (nPictures >= 2)
                        {
                            mNextPageNumber++;
                            e.HasMorePages = true;
                            pdfControl1.EndPage();

                            return;
                        }

                    }

                    else if (2 == mAttachedTo)
                    {

                       

                        // The test 2 blocks repeat the five test 1 slots against the test 2
                        // picture list, with the same box, spacing, caption and two-per-page
                        // rules.
                        if (mNextImageToPrint < CustomerTestBPictures.Count && CustomerTestBPictures[mNextImageToPrint].IncludePrint)
                        {
                            nPictures++;
                            p = CustomerTestBPictures[mNextImageToPrint].TestPictureBox.Image;
                            if (null != p)
                            {
                                mLeft = Convert.ToInt16(e.MarginBounds.X * 1.65);
                                mTop = Convert.ToInt16(e.MarginBounds.Y);
                                mWidth = Convert.ToInt16(e.MarginBounds.Width * 0.8);
                                mHeight = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                if (0 == (int)Y)
                                {
                                    Y = mTop;
                                    X = mLeft;
                                }
                                else
                                {

                                    nSpacingLine = 30;
                                    Y += nSpacingLine;

                                    mTop = Convert.ToInt16(Y);


                                }

                                Rectangle DestinationRectangle = new Rectangle(mLeft, mTop, mWidth, mHeight);
                                pdfControl1.Canvas.DrawImage(p, DestinationRectangle);
                                Y += mHeight;




                                if (CustomerTestBPictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                {
                                    nSpacingLine = 30;
                                    Y = Y + nSpacingLine;

                                    strLine = CustomerTestBPictures[mNextImageToPrint].CaptionLabel.Text;
                                    Font nFonttitle = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Point, 0);

                                    pdfControl1.Canvas.DrawString(strLine, nFonttitle, Brushes.Black, X, Y, new StringFormat());

                                }




                            }

                        }
                        // As with test 1, the index advances whether or not this slot placed a
                        // picture.
                        mNextImageToPrint++;
                        if (nPictures >= 2)
                        {
                            mNextPageNumber++;
                            e.HasMorePages = true;
                            pdfControl1.EndPage();
                            return;
                        }


                        // Second test 2 slot; a non-zero Y places this image 30 below the content
                        // above, as traced for test 1.
                        if (mNextImageToPrint < CustomerTestBPictures.Count && CustomerTestBPictures[mNextImageToPrint].IncludePrint)
                        {
                            nPictures++;
                            p = CustomerTestBPictures[mNextImageToPrint].TestPictureBox.Image;
                            if (null != p)
                            {
                                mLeft = Convert.ToInt16(e.MarginBounds.X * 1.65);
                                mTop = Convert.ToInt16(e.MarginBounds.Y);
                                mWidth = Convert.ToInt16(e.MarginBounds.Width * 0.8);
                                mHeight = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                if (0 == (int)Y)
                                {
                                    Y = mTop;
                                    X = mLeft;
                                }
                                else
                                {

                                    nSpacingLine = 30;
                                    Y += nSpacingLine;

                                    mTop = Convert.ToInt16(Y);


                                }
                                Rectangle DestinationRectangle = new Rectangle(mLeft, mTop, mWidth, mHeight);

                                pdfControl1.Canvas.DrawImage(p, DestinationRectangle);
                                Y += mHeight;




                                if (CustomerTestBPictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                {
                                    nSpacingLine = 30;
                                    Y = Y + nSpacingLine;

                                    strLine = CustomerTestBPictures[mNextImageToPrint].CaptionLabel.Text;
                                    Font nFonttitle = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Point, 0);

                                    pdfControl1.Canvas.DrawString(strLine, nFonttitle, Brushes.Black, X, Y, new StringFormat());

                                }


                            }

                        }
                        mNextImageToPrint++;
                        if (nPictures >= 2)
                        {
                            mNextPageNumber++;
                            e.HasMorePages = true;
                            pdfControl1.EndPage();
                            return;
                        }


                        // Third test 2 slot, reached only while the page holds fewer than two
                        // pictures.
                        if (mNextImageToPrint < CustomerTestBPictures.Count && CustomerTestBPictures[mNextImageToPrint].IncludePrint)
                        {
                            nPictures++;
                            p = CustomerTestBPictures[mNextImageToPrint].TestPictureBox.Image;
                            if (null != p)
                            {
                                mLeft = Convert.ToInt16(e.MarginBounds.X * 1.65);
                                mTop = Convert.ToInt16(e.MarginBounds.Y);
                                mWidth = Convert.ToInt16(e.MarginBounds.Width * 0.8);
                                mHeight = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                if (0 == (int)Y)
                                {
                                    Y = mTop;
                                    X = mLeft;
                                }
                                else
                                {

                                    nSpacingLine = 30;
                                    Y += nSpacingLine;

                                    mTop = Convert.ToInt16(Y);


                                }

                                Rectangle DestinationRectangle = new Rectangle(mLeft, mTop, mWidth, mHeight);
                                pdfControl1.Canvas.DrawImage(p, DestinationRectangle);
                                Y += mHeight;




                                if (CustomerTestBPictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                {
                                    nSpacingLine = 30;
                                    Y = Y + nSpacingLine;

                                    strLine = CustomerTestBPictures[mNextImageToPrint].CaptionLabel.Text;
                                    Font nFonttitle = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Point, 0);

                                    pdfControl1.Canvas.DrawString(strLine, nFonttitle, Brushes.Black, X, Y, new StringFormat());

                                }




                            }

                        }
                        mNextImageToPrint++;
                        if (nPictures >= 2)
                        {
                            mNextPageNumber++;
                            e.HasMorePages = true;
                            pdfControl1.EndPage();
                            return;
                        }


                        // Fourth test 2 slot.
                        if (mNextImageToPrint < CustomerTestBPictures.Count && CustomerTestBPictures[mNextImageToPrint].IncludePrint)
                        {
                            nPictures++;
                            p = CustomerTestBPictures[mNextImageToPrint].TestPictureBox.Image;
                            if (null != p)
                            {
                                mLeft = Convert.ToInt16(e.MarginBounds.X * 1.65);
                                mTop = Convert.ToInt16(e.MarginBounds.Y);
                                mWidth = Convert.ToInt16(e.MarginBounds.Width * 0.8);
                                mHeight = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                if (0 == (int)Y)
                                {
                                    Y = mTop;
                                    X = mLeft;
                                }
                                else
                                {

                                    nSpacingLine = 30;
                                    Y += nSpacingLine;

                                    mTop = Convert.ToInt16(Y);


                                }

                                Rectangle DestinationRectangle = new Rectangle(mLeft, mTop, mWidth, mHeight);
                                pdfControl1.Canvas.DrawImage(p, DestinationRectangle);
                                Y += mHeight;




                                if (CustomerTestBPictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                {
                                    nSpacingLine = 30;
                                    Y = Y + nSpacingLine;

                                    strLine = CustomerTestBPictures[mNextImageToPrint].CaptionLabel.Text;
                                    Font nFonttitle = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Point, 0);

                                    pdfControl1.Canvas.DrawString(strLine, nFonttitle, Brushes.Black, X, Y, new StringFormat());

                                }




                            }

                        }
                        mNextImageToPrint++;
                        if (nPictures >= 2)
                        {
                            mNextPageNumber++;
                            e.HasMorePages = true;
                            pdfControl1.EndPage();
                            return;
                        }


                        // Fifth and last test 2 slot for this call; after it, a page with fewer
                        // than two pictures falls through to the final EndPage.
                        if (mNextImageToPrint < CustomerTestBPictures.Count && CustomerTestBPictures[mNextImageToPrint].IncludePrint)
                        {
                            nPictures++;
                            p = CustomerTestBPictures[mNextImageToPrint].TestPictureBox.Image;
                            if (null != p)
                            {
                                mLeft = Convert.ToInt16(e.MarginBounds.X * 1.65);
                                mTop = Convert.ToInt16(e.MarginBounds.Y);
                                mWidth = Convert.ToInt16(e.MarginBounds.Width * 0.8);
                                mHeight = Convert.ToInt16(e.MarginBounds.Height * 0.35);

                                if (0 == (int)Y)
                                {
                                    Y = mTop;
                                    X = mLeft;
                                }
                                else
                                {

                                    nSpacingLine = 30;
                                    Y += nSpacingLine;

                                    mTop = Convert.ToInt16(Y);


                                }

                                Rectangle DestinationRectangle = new Rectangle(mLeft, mTop, mWidth, mHeight);
                                pdfControl1.Canvas.DrawImage(p, DestinationRectangle);
                                Y += mHeight;




                                if (CustomerTestBPictures[mNextImageToPrint].CaptionLabel.Text.Length > 0)
                                {
                                    nSpacingLine = 30;
                                    Y = Y + nSpacingLine;

                                    strLine = CustomerTestBPictures[mNextImageToPrint].CaptionLabel.Text;
                                    Font nFonttitle = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Point, 0);

                                    pdfControl1.Canvas.DrawString(strLine, nFonttitle, Brushes.Black, X, Y, new StringFormat());

                                }




                            }

                        }
                        mNextImageToPrint++;
                        if (nPictures >= 2)
                        {
                            mNextPageNumber++;
                            e.HasMorePages = true;
                            pdfControl1.EndPage();
                            return;
                        }

                    }

                    #endregion

                    // A page that holds fewer than two pictures is ended here.
                    pdfControl1.EndPage();

                }




            }
            catch (Exception x)
            {
                // Exceptions on any page are logged and swallowed. e.HasMorePages keeps the value
                // it had when the exception was thrown, which is false unless a branch had already
                // set it, so a failure usually ends the print run.
                LogError Log = new LogError();
                Log.WriteEntry(x);
            }
            finally
            {
                // The wait cursor set at the start of this page call is restored after every page,
                // whichever branch ran or returned early.
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion
    }


}
