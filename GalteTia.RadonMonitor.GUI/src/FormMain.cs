/*
 * Holds the main window's state for two radon tests and fills the controls that show them. The
 * constructor builds the designer controls, then adds one chart per test page and shows zero
 * defaults in the summary and calibration labels. It then wires the toolbar, button and print-page
 * handlers and starts device-change monitoring. Last, it creates the UILogic layer, loads firmware
 * errors, fills the device list and opens the inspection page. The two BuildChart overloads send
 * chart work to the Test 1 or Test 2 chart by test number; each logs any failure and puts the
 * cursor back.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using GalteTia.Device.Interface.Devices;
using GalteTia.CalibrationSoftware.Library;
using GalteTia.RadonMonitor.GUI.Properties;
using GalteTia.RadonMonitor.GUI.UserControls;

#endregion Using directives

namespace GalteTia.RadonMonitor.GUI
{
    public partial class FormMain : Form
    {
        #region Private Member Variables

        /// <summary>
        /// Read once in the constructor, so later changes to the system culture are not picked up;
        /// the calibration factor labels are formatted with it.
        /// </summary>
        private readonly CultureInfo mOSCulture;
        /// <summary>
        /// A fixed en-US culture, kept apart from the OS culture so that text can be formatted the
        /// same way whatever the machine's regional settings.
        /// </summary>
        private readonly CultureInfo mUSCulture;
        private bool mAllowPrinting;

        /// <summary>
        /// Calibration factors paired with the loaded test results, of the kind the results-based
        /// BuildChart overload passes to a chart.
        /// </summary>
        private TestResults.CalibrationFactors mCF;
        private int mCustomerNumber;

        /// <summary>
        /// Starts at 1 while the other paging counters start at 0, so image printing counts from
        /// the first picture.
        /// </summary>
        private int mNextImageToPrint = 1;
        private int mNextIndextoPrintTest1;
        /// <summary>
        /// Paging state for printing, one set per test, so a print run can continue a test's line
        /// items on the next page where the last page stopped.
        /// </summary>
        private int mNextIndextoPrintTest2;
        private int mNextPageNumber;

        private int printedPictureCount;

        private string mPathToRawData;

        private bool mPrintCoverPage;
        private int mRemainingItemsToPrintTest1;
        private int mRemainingItemsToPrintTest2;
        private bool mRemainingLineItemsTest1;
        private bool mRemainingLineItemsTest2;
        /// <summary>
        /// mTest1 and mTest2 hold each test's results and mTestHeader the shared header; these are
        /// the kinds of values the results-based BuildChart overload takes.
        /// </summary>
        private TestResults mTest1;
        private TestResults mTest2;
        private TestResults mTestHeader;
        private UILogic m_BusinessLayer;

        /// <summary>
        /// Six calibration factors shown as lblCalFactor1 to lblCalFactor6; the constructor does
        /// not set them, so the labels first show their default of zero.
        /// </summary>
        private double m_CalibrationFactor1;
        private double m_CalibrationFactor2;
        private double m_CalibrationFactor3;
        private double m_CalibrationFactor4;
        private double m_CalibrationFactor5;
        private double m_CalibrationFactor6;
        private double m_EPAAverage;
        private double m_EPACounts;
        private double m_HoursDelayedTest1;
        private double m_HoursDelayedTest2;
        private double m_MeasurementIntervalTest1;
        private double m_MeasurementIntervalTest2;
        private int m_NumberOfPoints;
        private int m_PictureCount;
        private double m_RadonAverage;
        /// <summary>
        /// The device the byte-based BuildChart overload hands to a chart; the constructor does not
        /// assign it, so that overload has no device to pass until it is set.
        /// </summary>
        private RadonMonitorDevice m_RadonDevice;
        private double m_ReportCount;
        private DateTime m_StartDateTest1;
        private DateTime m_StartDateTest2;
        private double m_TestDurationTest1;
        private double m_TestDurationTest2;
        /// <summary>
        /// Measurement collections for the two tests, kept apart so each chart and printout works
        /// from its own test's points.
        /// </summary>
        private TestResults.MeasurementDataCollection m_colMeasurementsTest1;
        private TestResults.MeasurementDataCollection m_colMeasurementsTest2;
        private StreamReader m_fileToPrint;
        /// <summary>
        /// Reports device arrival and removal; created in the constructor, which attaches its
        /// handler before calling StartMonitoring.
        /// </summary>
        private FTDIDevice.FTDIDeviceNotify m_ftdiNotify;
        private Font m_printFont;
        private string mTempPrintFile;

        #endregion Private Member Variables

        #region Controls

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private System.Windows.Forms.FolderBrowserDialog m_folderBrowserDialog;
        private System.Windows.Forms.SaveFileDialog m_SaveFileDialog;
        private Telerik.WinControls.Themes.AquaTheme aquaTheme1;
        private Telerik.WinControls.UI.RadToolStrip RadToolStripMain;
        private Telerik.WinControls.UI.RadToolStripElement ToolBarHolder1;
        private Telerik.WinControls.UI.RadToolStripItem ToolBarMain;
        private Telerik.WinControls.UI.RadButtonElement toolStripOpen;
        private Telerik.WinControls.UI.RadButtonElement toolStripSave;
        private Telerik.WinControls.UI.RadButtonElement toolStripPrint;
        private Telerik.WinControls.UI.RadButtonElement toolStripPrintPreview;
        private Telerik.WinControls.UI.RadToolStripSeparatorItem radToolStripSeparator2;
        private Telerik.WinControls.UI.RadToolStripSeparatorItem radToolStripSeparator3;
        private Telerik.WinControls.UI.RadButtonElement toolStripGetData;
        private Telerik.WinControls.UI.RadToolStripSeparatorItem radToolStripSeparator4;
        private Telerik.WinControls.UI.RadStatusStrip statusStrip1;
        private Telerik.WinControls.UI.RadLabelElement statusLable1;
        private Telerik.WinControls.UI.RadDesktopAlert radDesktopAlert1;
        internal System.Drawing.Printing.PrintDocument m_PrintDocumentTestResults;
        private Telerik.WinControls.UI.RadToolStripItem radToolStripItem2;
        private Telerik.WinControls.UI.RadToolStripItem radToolStripItem3;
        private Telerik.WinControls.UI.RadButtonElement RefreshDevicesButton;
        private System.Windows.Forms.MenuStrip mainMenuStrip;
        private System.Drawing.Printing.PrintDocument m_PrintDocumentCustomerRpt;
        private Telerik.WinControls.UI.RadButtonElement toolStripPrintCustomerReport;
        private Telerik.WinControls.UI.RadButtonElement toolStripPreviewCustomerReport;
        private Telerik.WinControls.UI.RadToolStripSeparatorItem radToolStripSeparatorItem3;
        private Telerik.WinControls.UI.RadToolStripSeparatorItem radToolStripSeparatorItem4;
        private Telerik.WinControls.UI.RadToolStripElement ToolBarHolder2;
        private Telerik.WinControls.UI.RadToolStripItem ToolBarPrint;
        private Telerik.WinControls.UI.RadRadioButtonElement MenuPrintTest1;
        private Telerik.WinControls.UI.RadToolStripSeparatorItem radToolStripSeparatorItem5;
        private Telerik.WinControls.UI.RadRadioButtonElement MenuPrintTest2;
        private Telerik.WinControls.UI.RadToolStripSeparatorItem radToolStripSeparatorItem7;
        private Telerik.WinControls.UI.RadToolStripSeparatorItem radToolStripSeparatorItem6;
        private Telerik.WinControls.UI.RadToolStripSeparatorItem radToolStripSeparatorItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private Radon1030Chart radon1030Chart1;
        private Radon1030Chart radon1030Chart2;
        private Telerik.WinControls.UI.RadToolStripSeparatorItem radToolStripSeparatorItem2;
        private System.Windows.Forms.MenuStrip MenuStrip;
        private Telerik.WinControls.UI.RadToolStripSeparatorItem radToolStripSeparatorItem8;
        private System.Windows.Forms.ToolStripMenuItem MenuItemHelpContents;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemHelp;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemAbout;
        private System.Windows.Forms.ToolStripComboBox DeviceComboBox;
        private Telerik.WinControls.UI.RadPageView mPageViewMain;
        private Telerik.WinControls.UI.RadPageViewPage m_ViewPageInspection;
        private Telerik.WinControls.UI.RadGroupBox TestSummaryGroupBox;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblModelNumber;
        private System.Windows.Forms.Label lblSerialNumber;
        private System.Windows.Forms.Label lblCalibrationFactors;
        private System.Windows.Forms.Label lblUnitID;
        private System.Windows.Forms.Label lblSerial_No;
        private System.Windows.Forms.Button btnRefreshTime;
        private System.Windows.Forms.Label lblBatteryVoltage;
        private System.Windows.Forms.Label lblBatteryVoltageDisplay;
        private System.Windows.Forms.Label lblCalibrationDate;
        private System.Windows.Forms.Label lblCalibrationDateDisplay;
        private System.Windows.Forms.Label lblMonitorDateTime;
        private System.Windows.Forms.Label lblDisplayMonitorDateTime;
        private System.Windows.Forms.Button btnSynWithPC;
        private System.Windows.Forms.Label lblCalFactor1;
        private System.Windows.Forms.Label lblCalFactor2;
        private System.Windows.Forms.Label lblCalFactor3;
        private System.Windows.Forms.Label lblCalFactor4;
        private System.Windows.Forms.Label lblCalFactor5;
        private System.Windows.Forms.Label lblCalFactor6;
        private Telerik.WinControls.UI.RadGroupBox CompanyGroupBox;
        private System.Windows.Forms.TableLayoutPanel CompanytableLayoutPanel;
        private System.Windows.Forms.Label lblCompany;
        private System.Windows.Forms.Label lblAddress1;
        private System.Windows.Forms.Label lblAddress2;
        private System.Windows.Forms.Label lblCity;
        private System.Windows.Forms.Label lblState;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtCompany;
        private System.Windows.Forms.TextBox txtAddress1;
        private System.Windows.Forms.TextBox txtAddress2;
        private System.Windows.Forms.TextBox txtCity;
        private System.Windows.Forms.TextBox txtState;
        private System.Windows.Forms.TextBox txtZIP;
        private System.Windows.Forms.Label lblPhone;
        private System.Windows.Forms.Label lblLicense;
        private System.Windows.Forms.Label lblPIN;
        private System.Windows.Forms.TextBox txtPhone;
        private System.Windows.Forms.TextBox txtLicense;
        private System.Windows.Forms.Button btnSaveInspectionTab;
        private System.Windows.Forms.MaskedTextBox txtPIN;
        private Telerik.WinControls.UI.RadPageViewPage m_viewPageCustomerInfoTest1;
        private Telerik.WinControls.UI.RadPageViewPage m_viewPageTest1Chart;
        private Telerik.WinControls.UI.RadPageViewPage m_viewPageCustomerInfoTest2;
        private Telerik.WinControls.UI.RadPageViewPage m_viewPageTest2Chart;
        private Telerik.WinControls.UI.RadToolStripElement radToolStripElement1;
        private System.Windows.Forms.OpenFileDialog selectPictureDialog;
        private GalteTia.RadonMonitor.GUI.UserControls.CustomerInfo CustomerInfoTest2;
        private GalteTia.RadonMonitor.GUI.UserControls.CustomerInfo CustomerInfoTest1;
        private GalteTia.RadonMonitor.GUI.UserControls.TestSummary Test1Summary;
        private GalteTia.RadonMonitor.GUI.UserControls.TestSummary Test2Summary;
        private Telerik.WinControls.UI.RadToolStripSeparatorItem radToolStripSeparatorItem10;
        private Telerik.WinControls.UI.RadToolStripSeparatorItem radToolStripSeparatorItem9;
        private Telerik.WinControls.UI.RadButtonElement radButtonElement9;
        private Telerik.WinControls.UI.RadButtonElement radButtonElement1;
        private Telerik.WinControls.UI.RadButtonElement radButtonElement2;
        private Telerik.WinControls.UI.RadButtonElement toolBarSavePDF;
        private wPDF.PDFControl pdfControl1;
        private wPDF.PDFPropDlg pdfPropDlg1;

        #endregion Controls

        #region Constructors

        /// <summary>
        /// Sets up the form in a fixed order: controls first, then defaults, then handlers, then
        /// device monitoring, and the business layer last, because the later steps write to or hook
        /// into controls made by the earlier ones.
        /// </summary>
        public FormMain()
        {
            try
            {
                // The wait cursor covers the whole setup; the finally block restores the default
                // cursor even if setup throws.
                Cursor.Current = Cursors.WaitCursor;
                InitializeComponent();

                pdfControl1.SetLicense("YOUR_LICENSE_NAME","YOUR_LICENSE_KEY",0);

                m_ftdiNotify = new FTDIDevice.FTDIDeviceNotify();

                //Create instances of the chart controls
                radon1030Chart1 = new Radon1030Chart {Dock = DockStyle.Fill};
                // The charts are created here in code rather than by InitializeComponent, so they
                // are added to their pages by hand below.
                radon1030Chart2 = new Radon1030Chart {Dock = DockStyle.Fill};

                // Layout on both chart pages is held while the charts are added and set up, so
                // their docking and position are applied in one pass.
                m_viewPageTest1Chart.SuspendLayout();
                m_viewPageTest2Chart.SuspendLayout();

                //
                // radon1030Chart1
                //
                radon1030Chart1.Dock = DockStyle.Fill;
                m_viewPageTest1Chart.Controls.Add(radon1030Chart1);
                radon1030Chart1.Location = new Point(0, 0);
                radon1030Chart1.Name = "radon1030Chart1";
                radon1030Chart1.TabIndex = 0;

                //
                // radon1030Chart2
                //
                radon1030Chart2.Dock = DockStyle.Fill;
                m_viewPageTest2Chart.Controls.Add(radon1030Chart2);
                radon1030Chart2.Location = new Point(0, 0);
                radon1030Chart2.Name = "radon1030Chart2";
                radon1030Chart2.TabIndex = 0;

                // Passing false resumes layout without forcing an immediate layout pass; Dock =
                // Fill sizes each chart once its page is next laid out.
                m_viewPageTest1Chart.ResumeLayout(false);
                m_viewPageTest2Chart.ResumeLayout(false);

                // Both cultures are read-only and can only be set here in the constructor.
                mOSCulture = CultureInfo.CurrentCulture;
                mUSCulture = new CultureInfo("en-US");

                m_RadonAverage = 0;
                m_EPAAverage = 0;
                m_EPACounts = 0;

                m_HoursDelayedTest1 = 0;
                m_HoursDelayedTest2 = 0;
                // Each summary label gets its value plus " hour(s)", so a value of 0 shows as "0
                // hour(s)" until a test is loaded.
                Test1Summary.DelayLabel.Text = $"{m_HoursDelayedTest1} hour(s)";
                Test2Summary.DelayLabel.Text = $"{m_HoursDelayedTest2} hour(s)";

                m_TestDurationTest1 = 0;
                m_TestDurationTest2 = 0;
                Test1Summary.TestNumberLabel.Text = Resources.Test1;
                Test2Summary.TestNumberLabel.Text = Resources.Test2;
                Test1Summary.DurationLabel.Text = $"{m_TestDurationTest1} hour(s)";
                Test2Summary.DurationLabel.Text = $"{m_TestDurationTest2} hour(s)";

                m_MeasurementIntervalTest1 = 0;
                m_MeasurementIntervalTest2 = 0;
                Test1Summary.IntervalLabel.Text = $"{m_MeasurementIntervalTest1} hour(s)";
                Test2Summary.IntervalLabel.Text = $"{m_MeasurementIntervalTest2} hour(s)";

                // Formatted with the OS culture, so a factor of 1.25 would show as "1:  1.25" on
                // an en-US system and "1:  1,25" on a German one; at this point every factor is
                // still 0.
                lblCalFactor1.Text = $"1:  {m_CalibrationFactor1.ToString(mOSCulture)}";
                lblCalFactor2.Text = $"2:  {m_CalibrationFactor2.ToString(mOSCulture)}";
                lblCalFactor3.Text = $"3:  {m_CalibrationFactor3.ToString(mOSCulture)}";
                lblCalFactor4.Text = $"4:  {m_CalibrationFactor4.ToString(mOSCulture)}";
                lblCalFactor5.Text = $"5:  {m_CalibrationFactor5.ToString(mOSCulture)}";
                lblCalFactor6.Text = $"6:  {m_CalibrationFactor6.ToString(mOSCulture)}";

                m_ReportCount = 0;
                m_NumberOfPoints = 0;
                m_PictureCount = 0;
                // DateTime.MinValue marks "no start date yet", and the start time labels below are
                // left blank to match.
                m_StartDateTest1 = DateTime.MinValue;
                m_StartDateTest2 = DateTime.MinValue;

                Test1Summary.StartTimeLabel.Text = string.Empty;
                Test2Summary.StartTimeLabel.Text = string.Empty;

                // The Customer Info save button is enabled from the start, before any device data
                // or inspection has been loaded.
                btnSaveInspectionTab.Enabled = true;

                // Centers the window before it is first shown.
                CenterToScreen();

                ///////////////////////////////////////////////////////
                ///  Event Handler hookup
                ///////////////////////////////////////////////////////
                toolStripOpen.Click += EventOpenPastInspection;
                // Toolbar and button clicks are routed to the Event handlers; each handler is
                // attached once here, so it runs once per click.
                toolStripSave.Click += EventSaveReport;
                toolStripGetData.Click += EventGettDeviceData;
                toolStripPrint.Click += EventPrintTestResults;
                toolStripPrintPreview.Click += EventPreviewTestResults;
                toolStripPreviewCustomerReport.Click += EventPreviewCustomerReport;

                //Event handler for button click on Customer Info Save button
                btnSaveInspectionTab.Click += btnSaveInspectionTab_Click;

                btnSynWithPC.Click += EventSyncSystemTime;
                btnRefreshTime.Click += EventRefreshTime;

                // Each PrintDocument raises PrintPage once per page, so these handlers draw one
                // page per call and use the paging fields to know where to carry on.
                m_PrintDocumentTestResults.PrintPage += EventPrintDocument;
                m_PrintDocumentCustomerRpt.PrintPage += EventPrintCustomerReport;

                RefreshDevicesButton.Click += EventLoadComboWithDevices;

                // The handler is attached before monitoring starts, so no device notice is raised
                // with nobody listening.
                m_ftdiNotify.OnCALLALIODeviceNotify += m_ftdiNotify_OnCALLALIODeviceNotify;
                m_ftdiNotify.StartMonitoring();

                Refresh();
                // The overdue-calibration handler is attached before LoadFirmwareErrors and the
                // device-list load, so it is in place if either of them raises that event.
                m_BusinessLayer = new UILogic();
                m_BusinessLayer.RaiseOverDueCalibrationEvent += EventOverDueCalibration;

                // Firmware error data is loaded before the device list is filled.
                m_BusinessLayer.LoadFirmwareErrors();

                // Calls the Refresh Devices handler directly with a null sender and empty args, so
                // the device list is filled at startup in the same way as a button click.
                EventLoadComboWithDevices( null, EventArgs.Empty );

                // Handles pending window messages so the form can draw itself before the page view
                // is refreshed and the inspection page is shown.
                Application.DoEvents();
                mPageViewMain.Refresh();

                // The form always opens on the inspection page, whichever page the designer left
                // selected.
                mPageViewMain.SelectedPage = m_ViewPageInspection;
            }
            catch ( Exception ex )
            {
                // The error is written to the log and rethrown, so form creation fails; the
                // finally block still restores the cursor.
                LogError le = new LogError();
                le.WriteEntry( ex );
                throw ex;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion Constructors

        #region Private Operations

        /// <summary>
        /// Builds a test's chart from the connected device. A test number of 1 goes to the Test 1
        /// chart, and any other value (2, or even 0 or 3) goes to the Test 2 chart.
        /// </summary>
        private void BuildChart(byte pTestNumber)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // Only the value 1 selects the first chart, so no other test number can reach
                // radon1030Chart1.
                if ( 1 == pTestNumber)
                {
                    radon1030Chart1.BuildChart(m_RadonDevice, pTestNumber);
                }
                else
                {
                    radon1030Chart2.BuildChart(m_RadonDevice, pTestNumber);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so a chart that fails to build leaves the
                // form running with that chart as it was.
                LogError le = new LogError();
                le.WriteEntry(ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Builds a test's chart from loaded results rather than from the device. The chart is
        /// picked by pTestResults.TestNumber: 1 gives the Test 1 chart and any other number gives
        /// the Test 2 chart. The header, measurements and calibration factors are passed on
        /// unchanged.
        /// </summary>
        private void BuildChart(TestResults pTestHeader, TestResults pTestResults, TestResults.MeasurementDataCollection pColMeasurements, TestResults.CalibrationFactors pCalibrationFactors)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // If pTestResults is null, reading TestNumber throws; the catch below logs that
                // error and no chart is built.
                if ( 1 == pTestResults.TestNumber )
                {
                    radon1030Chart1.BuildChart(pTestHeader,pTestResults, pColMeasurements, pCalibrationFactors);
                }
                else
                {
                    radon1030Chart2.BuildChart(pTestHeader,pTestResults, pColMeasurements, pCalibrationFactors);
                }
            }
            catch (Exception ex)
            {
                // As in the other overload, the exception is logged and swallowed, and the finally
                // block resets the cursor either way.
                LogError le = new LogError();
                le.WriteEntry(ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion Private Operations
    }
}
