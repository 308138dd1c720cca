namespace GalteTia.RadonMonitor.GUI
{
    partial class FormMain
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemHelpContents = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.RadToolStripMain = new Telerik.WinControls.UI.RadToolStrip();
            this.ToolBarHolder1 = new Telerik.WinControls.UI.RadToolStripElement();
            this.ToolBarHolder2 = new Telerik.WinControls.UI.RadToolStripElement();
            this.radToolStripElement1 = new Telerik.WinControls.UI.RadToolStripElement();
            this.ToolBarMain = new Telerik.WinControls.UI.RadToolStripItem();
            this.ToolBarPrint = new Telerik.WinControls.UI.RadToolStripItem();
            this.radToolStripItem2 = new Telerik.WinControls.UI.RadToolStripItem();
            this.radToolStripItem3 = new Telerik.WinControls.UI.RadToolStripItem();
            this.toolStripOpen = new Telerik.WinControls.UI.RadButtonElement();
            this.toolStripSave = new Telerik.WinControls.UI.RadButtonElement();
            this.toolStripGetData = new Telerik.WinControls.UI.RadButtonElement();
            this.toolStripPrint = new Telerik.WinControls.UI.RadButtonElement();
            this.toolStripPrintPreview = new Telerik.WinControls.UI.RadButtonElement();
            this.toolBarSavePDF = new Telerik.WinControls.UI.RadButtonElement();
            this.toolStripPrintCustomerReport = new Telerik.WinControls.UI.RadButtonElement();
            this.toolStripPreviewCustomerReport = new Telerik.WinControls.UI.RadButtonElement();
            this.RefreshDevicesButton = new Telerik.WinControls.UI.RadButtonElement();
            this.radButtonElement1 = new Telerik.WinControls.UI.RadButtonElement();
            this.radButtonElement2 = new Telerik.WinControls.UI.RadButtonElement();
            this.radButtonElement9 = new Telerik.WinControls.UI.RadButtonElement();
            this.MenuPrintTest1 = new Telerik.WinControls.UI.RadRadioButtonElement();
            this.MenuPrintTest2 = new Telerik.WinControls.UI.RadRadioButtonElement();
            this.radToolStripSeparator2 = new Telerik.WinControls.UI.RadToolStripSeparatorItem();
            this.radToolStripSeparator3 = new Telerik.WinControls.UI.RadToolStripSeparatorItem();
            this.radToolStripSeparator4 = new Telerik.WinControls.UI.RadToolStripSeparatorItem();
            this.radToolStripSeparatorItem1 = new Telerik.WinControls.UI.RadToolStripSeparatorItem();
            this.radToolStripSeparatorItem2 = new Telerik.WinControls.UI.RadToolStripSeparatorItem();
            this.radToolStripSeparatorItem3 = new Telerik.WinControls.UI.RadToolStripSeparatorItem();
            this.radToolStripSeparatorItem4 = new Telerik.WinControls.UI.RadToolStripSeparatorItem();
            this.radToolStripSeparatorItem5 = new Telerik.WinControls.UI.RadToolStripSeparatorItem();
            this.radToolStripSeparatorItem6 = new Telerik.WinControls.UI.RadToolStripSeparatorItem();
            this.radToolStripSeparatorItem7 = new Telerik.WinControls.UI.RadToolStripSeparatorItem();
            this.radToolStripSeparatorItem8 = new Telerik.WinControls.UI.RadToolStripSeparatorItem();
            this.radToolStripSeparatorItem9 = new Telerik.WinControls.UI.RadToolStripSeparatorItem();
            this.radToolStripSeparatorItem10 = new Telerik.WinControls.UI.RadToolStripSeparatorItem();
            this.MenuStrip = new System.Windows.Forms.MenuStrip();
            this.DeviceComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.statusStrip1 = new Telerik.WinControls.UI.RadStatusStrip();
            this.statusLable1 = new Telerik.WinControls.UI.RadLabelElement();
            this.mPageViewMain = new Telerik.WinControls.UI.RadPageView();
            this.m_ViewPageInspection = new Telerik.WinControls.UI.RadPageViewPage();
            this.m_viewPageCustomerInfoTest1 = new Telerik.WinControls.UI.RadPageViewPage();
            this.m_viewPageTest1Chart = new Telerik.WinControls.UI.RadPageViewPage();
            this.m_viewPageCustomerInfoTest2 = new Telerik.WinControls.UI.RadPageViewPage();
            this.m_viewPageTest2Chart = new Telerik.WinControls.UI.RadPageViewPage();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.radGroupBox3 = new Telerik.WinControls.UI.RadGroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblModelNumber = new System.Windows.Forms.Label();
            this.lblUnitID = new System.Windows.Forms.Label();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.lblSerial_No = new System.Windows.Forms.Label();
            this.lblBatteryVoltage = new System.Windows.Forms.Label();
            this.lblBatteryVoltageDisplay = new System.Windows.Forms.Label();
            this.lblCalibrationDate = new System.Windows.Forms.Label();
            this.lblCalibrationDateDisplay = new System.Windows.Forms.Label();
            this.lblCalibrationFactors = new System.Windows.Forms.Label();
            this.lblCalFactor1 = new System.Windows.Forms.Label();
            this.lblCalFactor2 = new System.Windows.Forms.Label();
            this.lblCalFactor3 = new System.Windows.Forms.Label();
            this.lblCalFactor4 = new System.Windows.Forms.Label();
            this.lblCalFactor5 = new System.Windows.Forms.Label();
            this.lblCalFactor6 = new System.Windows.Forms.Label();
            this.lblMonitorDateTime = new System.Windows.Forms.Label();
            this.lblDisplayMonitorDateTime = new System.Windows.Forms.Label();
            this.btnSynWithPC = new System.Windows.Forms.Button();
            this.btnRefreshTime = new System.Windows.Forms.Button();
            this.CompanyGroupBox = new Telerik.WinControls.UI.RadGroupBox();
            this.CompanytableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblCompany = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.lblAddress1 = new System.Windows.Forms.Label();
            this.txtAddress1 = new System.Windows.Forms.TextBox();
            this.lblAddress2 = new System.Windows.Forms.Label();
            this.txtAddress2 = new System.Windows.Forms.TextBox();
            this.lblCity = new System.Windows.Forms.Label();
            this.txtCity = new System.Windows.Forms.TextBox();
            this.lblState = new System.Windows.Forms.Label();
            this.txtState = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtZIP = new System.Windows.Forms.TextBox();
            this.lblPhone = new System.Windows.Forms.Label();
            this.txtPhone = new System.Windows.Forms.TextBox();
            this.lblLicense = new System.Windows.Forms.Label();
            this.txtLicense = new System.Windows.Forms.TextBox();
            this.lblPIN = new System.Windows.Forms.Label();
            this.txtPIN = new System.Windows.Forms.MaskedTextBox();
            this.btnSaveInspectionTab = new System.Windows.Forms.Button();
            this.TestSummaryGroupBox = new Telerik.WinControls.UI.RadGroupBox();
            this.Test1Summary = new GalteTia.RadonMonitor.GUI.UserControls.TestSummary();
            this.Test2Summary = new GalteTia.RadonMonitor.GUI.UserControls.TestSummary();
            this.CustomerInfoTest1 = new GalteTia.RadonMonitor.GUI.UserControls.CustomerInfo();
            this.CustomerInfoTest2 = new GalteTia.RadonMonitor.GUI.UserControls.CustomerInfo();
            this.m_folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.m_SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.selectPictureDialog = new System.Windows.Forms.OpenFileDialog();
            this.m_PrintDocumentTestResults = new System.Drawing.Printing.PrintDocument();
            this.m_PrintDocumentCustomerRpt = new System.Drawing.Printing.PrintDocument();
            this.aquaTheme1 = new Telerik.WinControls.Themes.AquaTheme();
            this.pdfControl1 = new wPDF.PDFControl();
            this.pdfPropDlg1 = new wPDF.PDFPropDlg();
            this.radDesktopAlert1 = new Telerik.WinControls.UI.RadDesktopAlert(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.RadToolStripMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusStrip1)).BeginInit();
            this.mainMenuStrip.SuspendLayout();
            this.MenuStrip.SuspendLayout();
            this.mPageViewMain.SuspendLayout();
            this.m_ViewPageInspection.SuspendLayout();
            this.m_viewPageCustomerInfoTest1.SuspendLayout();
            this.m_viewPageCustomerInfoTest2.SuspendLayout();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.radGroupBox3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.CompanyGroupBox.SuspendLayout();
            this.CompanytableLayoutPanel.SuspendLayout();
            this.TestSummaryGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenuStrip
            // 
            this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemHelp});
            this.mainMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.mainMenuStrip.Name = "mainMenuStrip";
            this.mainMenuStrip.Size = new System.Drawing.Size(1024, 24);
            this.mainMenuStrip.TabIndex = 0;
            // 
            // toolStripMenuItemHelp
            // 
            this.toolStripMenuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemHelpContents,
            this.toolStripSeparator1,
            this.ToolStripMenuItemAbout});
            this.toolStripMenuItemHelp.Name = "toolStripMenuItemHelp";
            this.toolStripMenuItemHelp.Text = "&Help";
            // 
            // MenuItemHelpContents
            // 
            this.MenuItemHelpContents.Name = "MenuItemHelpContents";
            this.MenuItemHelpContents.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.MenuItemHelpContents.Text = "&Contents";
            this.MenuItemHelpContents.Click += new System.EventHandler(this.HelpContentsMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // ToolStripMenuItemAbout
            // 
            this.ToolStripMenuItemAbout.Name = "ToolStripMenuItemAbout";
            this.ToolStripMenuItemAbout.Text = "&About";
            this.ToolStripMenuItemAbout.Click += new System.EventHandler(this.HelpAboutMenuItem_Click);
            // 
            // RadToolStripMain
            // 
            this.RadToolStripMain.Dock = System.Windows.Forms.DockStyle.Top;
            this.RadToolStripMain.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.ToolBarHolder1,
            this.ToolBarHolder2});
            this.RadToolStripMain.Location = new System.Drawing.Point(0, 24);
            this.RadToolStripMain.Name = "RadToolStripMain";
            this.RadToolStripMain.Size = new System.Drawing.Size(1024, 64);
            this.RadToolStripMain.TabIndex = 1;
            // 
            // ToolBarHolder1
            // 
            this.ToolBarHolder1.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.ToolBarMain,
            this.radToolStripItem2});
            this.ToolBarHolder1.Name = "ToolBarHolder1";
            // 
            // ToolBarMain
            // 
            this.ToolBarMain.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.toolStripOpen,
            this.toolStripSave,
            this.radToolStripSeparator2,
            this.toolStripGetData,
            this.radToolStripSeparator3,
            this.toolStripPrint,
            this.toolStripPrintPreview,
            this.radToolStripSeparator4,
            this.toolBarSavePDF});
            this.ToolBarMain.Name = "ToolBarMain";
            this.ToolBarMain.Text = "Test Results";
            // 
            // toolStripOpen
            // 
            this.toolStripOpen.Name = "toolStripOpen";
            this.toolStripOpen.Text = "Open";
            // 
            // toolStripSave
            // 
            this.toolStripSave.Name = "toolStripSave";
            this.toolStripSave.Text = "Save";
            // 
            // toolStripGetData
            // 
            this.toolStripGetData.Name = "toolStripGetData";
            this.toolStripGetData.Text = "Get Data";
            // 
            // toolStripPrint
            // 
            this.toolStripPrint.Name = "toolStripPrint";
            this.toolStripPrint.Text = "Print";
            // 
            // toolStripPrintPreview
            // 
            this.toolStripPrintPreview.Name = "toolStripPrintPreview";
            this.toolStripPrintPreview.Text = "Print Preview";
            // 
            // toolBarSavePDF
            // 
            this.toolBarSavePDF.Name = "toolBarSavePDF";
            this.toolBarSavePDF.Text = "Save PDF";
            this.toolBarSavePDF.Click += new System.EventHandler(this.EventPrintPDF);
            // 
            // radToolStripSeparator2
            // 
            this.radToolStripSeparator2.Name = "radToolStripSeparator2";
            // 
            // radToolStripSeparator3
            // 
            this.radToolStripSeparator3.Name = "radToolStripSeparator3";
            // 
            // radToolStripSeparator4
            // 
            this.radToolStripSeparator4.Name = "radToolStripSeparator4";
            // 
            // radToolStripItem2
            // 
            this.radToolStripItem2.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.RefreshDevicesButton,
            this.radToolStripSeparatorItem1,
            new Telerik.WinControls.RadHostItem(this.MenuStrip)});
            this.radToolStripItem2.Name = "radToolStripItem2";
            this.radToolStripItem2.Text = "Devices";
            // 
            // RefreshDevicesButton
            // 
            this.RefreshDevicesButton.Name = "RefreshDevicesButton";
            this.RefreshDevicesButton.Text = "Refresh Devices";
            // 
            // radToolStripSeparatorItem1
            // 
            this.radToolStripSeparatorItem1.Name = "radToolStripSeparatorItem1";
            // 
            // MenuStrip
            // 
            this.MenuStrip.BackColor = System.Drawing.SystemColors.Control;
            this.MenuStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.MenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DeviceComboBox});
            this.MenuStrip.Margin = new System.Windows.Forms.Padding(0);
            this.MenuStrip.Name = "MenuStrip";
            this.MenuStrip.Padding = new System.Windows.Forms.Padding(0);
            this.MenuStrip.TabIndex = 0;
            // 
            // DeviceComboBox
            // 
            this.DeviceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DeviceComboBox.Name = "DeviceComboBox";
            this.DeviceComboBox.Size = new System.Drawing.Size(180, 23);
            this.DeviceComboBox.ToolTipText = "Serial numbers of the attached radon monitors";
            // 
            // ToolBarHolder2
            // 
            this.ToolBarHolder2.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.ToolBarPrint});
            this.ToolBarHolder2.Name = "ToolBarHolder2";
            // 
            // ToolBarPrint
            // 
            this.ToolBarPrint.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.toolStripPrintCustomerReport,
            this.toolStripPreviewCustomerReport,
            this.radToolStripSeparatorItem3,
            this.MenuPrintTest1,
            this.radToolStripSeparatorItem5,
            this.MenuPrintTest2});
            this.ToolBarPrint.Name = "ToolBarPrint";
            this.ToolBarPrint.Text = "Customer Report";
            // 
            // toolStripPrintCustomerReport
            // 
            this.toolStripPrintCustomerReport.Name = "toolStripPrintCustomerReport";
            this.toolStripPrintCustomerReport.Text = "Print Customer Report";
            this.toolStripPrintCustomerReport.Click += new System.EventHandler(this.EventPrintCustomerReport);
            // 
            // toolStripPreviewCustomerReport
            // 
            this.toolStripPreviewCustomerReport.Name = "toolStripPreviewCustomerReport";
            this.toolStripPreviewCustomerReport.Text = "Preview Customer Report";
            // 
            // radToolStripSeparatorItem3
            // 
            this.radToolStripSeparatorItem3.Name = "radToolStripSeparatorItem3";
            // MenuPrintTest1 and MenuPrintTest2 share ToolBarPrint, so turning one on turns the other off.
            // 
            // MenuPrintTest1
            // 
            this.MenuPrintTest1.Name = "MenuPrintTest1";
            this.MenuPrintTest1.Text = "Test 1";
            this.MenuPrintTest1.ToggleState = Telerik.WinControls.Enumerations.ToggleState.On;
            // 
            // radToolStripSeparatorItem5
            // 
            this.radToolStripSeparatorItem5.Name = "radToolStripSeparatorItem5";
            // 
            // MenuPrintTest2
            // 
            this.MenuPrintTest2.Name = "MenuPrintTest2";
            this.MenuPrintTest2.Text = "Test 2";
            // 
            // radToolStripElement1
            // 
            this.radToolStripElement1.Name = "radToolStripElement1";
            this.radToolStripElement1.Visible = false;
            // 
            // radToolStripItem3
            // 
            this.radToolStripItem3.Name = "radToolStripItem3";
            this.radToolStripItem3.Visible = false;
            // 
            // radButtonElement1
            // 
            this.radButtonElement1.Name = "radButtonElement1";
            this.radButtonElement1.Visible = false;
            // 
            // radButtonElement2
            // 
            this.radButtonElement2.Name = "radButtonElement2";
            this.radButtonElement2.Visible = false;
            // 
            // radButtonElement9
            // 
            this.radButtonElement9.Name = "radButtonElement9";
            this.radButtonElement9.Visible = false;
            // 
            // radToolStripSeparatorItem2
            // 
            this.radToolStripSeparatorItem2.Name = "radToolStripSeparatorItem2";
            this.radToolStripSeparatorItem2.Visible = false;
            // 
            // radToolStripSeparatorItem4
            // 
            this.radToolStripSeparatorItem4.Name = "radToolStripSeparatorItem4";
            this.radToolStripSeparatorItem4.Visible = false;
            // 
            // radToolStripSeparatorItem6
            // 
            this.radToolStripSeparatorItem6.Name = "radToolStripSeparatorItem6";
            this.radToolStripSeparatorItem6.Visible = false;
            // 
            // radToolStripSeparatorItem7
            // 
            this.radToolStripSeparatorItem7.Name = "radToolStripSeparatorItem7";
            this.radToolStripSeparatorItem7.Visible = false;
            // 
            // radToolStripSeparatorItem8
            // 
            this.radToolStripSeparatorItem8.Name = "radToolStripSeparatorItem8";
            this.radToolStripSeparatorItem8.Visible = false;
            // 
            // radToolStripSeparatorItem9
            // 
            this.radToolStripSeparatorItem9.Name = "radToolStripSeparatorItem9";
            this.radToolStripSeparatorItem9.Visible = false;
            // 
            // radToolStripSeparatorItem10
            // 
            this.radToolStripSeparatorItem10.Name = "radToolStripSeparatorItem10";
            this.radToolStripSeparatorItem10.Visible = false;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.statusLable1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 716);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1024, 24);
            this.statusStrip1.TabIndex = 3;
            // 
            // statusLable1
            // 
            this.statusLable1.Name = "statusLable1";
            this.statusLable1.Text = "";
            // 
            // mPageViewMain
            // 
            this.mPageViewMain.Controls.Add(this.m_ViewPageInspection);
            this.mPageViewMain.Controls.Add(this.m_viewPageCustomerInfoTest1);
            this.mPageViewMain.Controls.Add(this.m_viewPageTest1Chart);
            this.mPageViewMain.Controls.Add(this.m_viewPageCustomerInfoTest2);
            this.mPageViewMain.Controls.Add(this.m_viewPageTest2Chart);
            this.mPageViewMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mPageViewMain.Location = new System.Drawing.Point(0, 88);
            this.mPageViewMain.Name = "mPageViewMain";
            this.mPageViewMain.Size = new System.Drawing.Size(1024, 628);
            this.mPageViewMain.TabIndex = 2;
            // 
            // m_ViewPageInspection
            // 
            this.m_ViewPageInspection.Controls.Add(this.splitContainerMain);
            this.m_ViewPageInspection.Name = "m_ViewPageInspection";
            this.m_ViewPageInspection.Text = "Inspection";
            this.m_ViewPageInspection.Padding = new System.Windows.Forms.Padding(3);
            // 
            // m_viewPageCustomerInfoTest1
            // 
            this.m_viewPageCustomerInfoTest1.AutoScroll = true;
            this.m_viewPageCustomerInfoTest1.Controls.Add(this.CustomerInfoTest1);
            this.m_viewPageCustomerInfoTest1.Name = "m_viewPageCustomerInfoTest1";
            this.m_viewPageCustomerInfoTest1.Text = "Test 1 Customer Info";
            // 
            // CustomerInfoTest1
            // 
            this.CustomerInfoTest1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CustomerInfoTest1.Location = new System.Drawing.Point(3, 3);
            this.CustomerInfoTest1.Name = "CustomerInfoTest1";
            this.CustomerInfoTest1.Size = new System.Drawing.Size(660, 400);
            this.CustomerInfoTest1.TabIndex = 0;
            this.CustomerInfoTest1.AddPictureButton.Click += new System.EventHandler(this.EventAddPicture);
            // 
            // m_viewPageTest1Chart
            // 
            this.m_viewPageTest1Chart.Name = "m_viewPageTest1Chart";
            this.m_viewPageTest1Chart.Text = "Test 1 Chart";
            // 
            // m_viewPageCustomerInfoTest2
            // 
            this.m_viewPageCustomerInfoTest2.AutoScroll = true;
            this.m_viewPageCustomerInfoTest2.Controls.Add(this.CustomerInfoTest2);
            this.m_viewPageCustomerInfoTest2.Name = "m_viewPageCustomerInfoTest2";
            this.m_viewPageCustomerInfoTest2.Text = "Test 2 Customer Info";
            // 
            // CustomerInfoTest2
            // 
            this.CustomerInfoTest2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CustomerInfoTest2.Location = new System.Drawing.Point(3, 3);
            this.CustomerInfoTest2.Name = "CustomerInfoTest2";
            this.CustomerInfoTest2.Size = new System.Drawing.Size(660, 400);
            this.CustomerInfoTest2.TabIndex = 0;
            this.CustomerInfoTest2.AddPictureButton.Click += new System.EventHandler(this.EventAddPicture);
            // 
            // m_viewPageTest2Chart
            // 
            this.m_viewPageTest2Chart.Name = "m_viewPageTest2Chart";
            this.m_viewPageTest2Chart.Text = "Test 2 Chart";
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerMain.Location = new System.Drawing.Point(3, 3);
            this.splitContainerMain.Name = "splitContainerMain";
            this.splitContainerMain.Panel1.Controls.Add(this.CompanyGroupBox);
            this.splitContainerMain.Panel1.Controls.Add(this.radGroupBox3);
            this.splitContainerMain.Panel2.Controls.Add(this.TestSummaryGroupBox);
            this.splitContainerMain.Size = new System.Drawing.Size(1010, 590);
            this.splitContainerMain.SplitterDistance = 500;
            this.splitContainerMain.TabIndex = 0;
            // 
            // radGroupBox3
            // 
            this.radGroupBox3.Controls.Add(this.tableLayoutPanel1);
            this.radGroupBox3.Dock = System.Windows.Forms.DockStyle.Top;
            this.radGroupBox3.HeaderText = "Radon Monitor";
            this.radGroupBox3.Name = "radGroupBox3";
            this.radGroupBox3.Padding = new System.Windows.Forms.Padding(6);
            this.radGroupBox3.Size = new System.Drawing.Size(500, 250);
            this.radGroupBox3.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.tableLayoutPanel1.Controls.Add(this.lblModelNumber, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblUnitID, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblSerialNumber, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblSerial_No, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblBatteryVoltage, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblBatteryVoltageDisplay, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblCalibrationDate, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblCalibrationDateDisplay, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblCalibrationFactors, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblCalFactor1, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblCalFactor2, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblCalFactor3, 3, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblCalFactor4, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblCalFactor5, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblCalFactor6, 3, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblMonitorDateTime, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.lblDisplayMonitorDateTime, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.btnSynWithPC, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.btnRefreshTime, 2, 7);
            this.tableLayoutPanel1.SetColumnSpan(this.lblUnitID, 3);
            this.tableLayoutPanel1.SetColumnSpan(this.lblSerial_No, 3);
            this.tableLayoutPanel1.SetColumnSpan(this.lblBatteryVoltageDisplay, 3);
            this.tableLayoutPanel1.SetColumnSpan(this.lblCalibrationDateDisplay, 3);
            this.tableLayoutPanel1.SetColumnSpan(this.lblDisplayMonitorDateTime, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblModelNumber
            // 
            this.lblModelNumber.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblModelNumber.AutoSize = true;
            this.lblModelNumber.Name = "lblModelNumber";
            this.lblModelNumber.Text = "Model Number:";
            this.lblModelNumber.TabIndex = 0;
            // 
            // lblUnitID
            // 
            this.lblUnitID.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblUnitID.AutoSize = true;
            this.lblUnitID.Name = "lblUnitID";
            this.lblUnitID.Text = "";
            this.lblUnitID.TabIndex = 1;
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSerialNumber.AutoSize = true;
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Text = "Serial Number:";
            this.lblSerialNumber.TabIndex = 2;
            // 
            // lblSerial_No
            // 
            this.lblSerial_No.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSerial_No.AutoSize = true;
            this.lblSerial_No.Name = "lblSerial_No";
            this.lblSerial_No.Text = "";
            this.lblSerial_No.TabIndex = 3;
            // 
            // lblBatteryVoltage
            // 
            this.lblBatteryVoltage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblBatteryVoltage.AutoSize = true;
            this.lblBatteryVoltage.Name = "lblBatteryVoltage";
            this.lblBatteryVoltage.Text = "Battery Voltage:";
            this.lblBatteryVoltage.TabIndex = 4;
            // 
            // lblBatteryVoltageDisplay
            // 
            this.lblBatteryVoltageDisplay.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblBatteryVoltageDisplay.AutoSize = true;
            this.lblBatteryVoltageDisplay.Name = "lblBatteryVoltageDisplay";
            this.lblBatteryVoltageDisplay.Text = "";
            this.lblBatteryVoltageDisplay.TabIndex = 5;
            // 
            // lblCalibrationDate
            // 
            this.lblCalibrationDate.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCalibrationDate.AutoSize = true;
            this.lblCalibrationDate.Name = "lblCalibrationDate";
            this.lblCalibrationDate.Text = "Calibration Date:";
            this.lblCalibrationDate.TabIndex = 6;
            // 
            // lblCalibrationDateDisplay
            // 
            this.lblCalibrationDateDisplay.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCalibrationDateDisplay.AutoSize = true;
            this.lblCalibrationDateDisplay.Name = "lblCalibrationDateDisplay";
            this.lblCalibrationDateDisplay.Text = "";
            this.lblCalibrationDateDisplay.TabIndex = 7;
            // 
            // lblCalibrationFactors
            // 
            this.lblCalibrationFactors.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCalibrationFactors.AutoSize = true;
            this.lblCalibrationFactors.Name = "lblCalibrationFactors";
            this.lblCalibrationFactors.Text = "Calibration Factors:";
            this.lblCalibrationFactors.TabIndex = 8;
            // 
            // lblCalFactor1
            // 
            this.lblCalFactor1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCalFactor1.AutoSize = true;
            this.lblCalFactor1.Name = "lblCalFactor1";
            this.lblCalFactor1.Text = "";
            this.lblCalFactor1.TabIndex = 9;
            // 
            // lblCalFactor2
            // 
            this.lblCalFactor2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCalFactor2.AutoSize = true;
            this.lblCalFactor2.Name = "lblCalFactor2";
            this.lblCalFactor2.Text = "";
            this.lblCalFactor2.TabIndex = 10;
            // 
            // lblCalFactor3
            // 
            this.lblCalFactor3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCalFactor3.AutoSize = true;
            this.lblCalFactor3.Name = "lblCalFactor3";
            this.lblCalFactor3.Text = "";
            this.lblCalFactor3.TabIndex = 11;
            // 
            // lblCalFactor4
            // 
            this.lblCalFactor4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCalFactor4.AutoSize = true;
            this.lblCalFactor4.Name = "lblCalFactor4";
            this.lblCalFactor4.Text = "";
            this.lblCalFactor4.TabIndex = 12;
            // 
            // lblCalFactor5
            // 
            this.lblCalFactor5.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCalFactor5.AutoSize = true;
            this.lblCalFactor5.Name = "lblCalFactor5";
            this.lblCalFactor5.Text = "";
            this.lblCalFactor5.TabIndex = 13;
            // 
            // lblCalFactor6
            // 
            this.lblCalFactor6.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCalFactor6.AutoSize = true;
            this.lblCalFactor6.Name = "lblCalFactor6";
            this.lblCalFactor6.Text = "";
            this.lblCalFactor6.TabIndex = 14;
            // 
            // lblMonitorDateTime
            // 
            this.lblMonitorDateTime.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblMonitorDateTime.AutoSize = true;
            this.lblMonitorDateTime.Name = "lblMonitorDateTime";
            this.lblMonitorDateTime.Text = "Monitor Date/Time:";
            this.lblMonitorDateTime.TabIndex = 15;
            // 
            // lblDisplayMonitorDateTime
            // 
            this.lblDisplayMonitorDateTime.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblDisplayMonitorDateTime.AutoSize = true;
            this.lblDisplayMonitorDateTime.Name = "lblDisplayMonitorDateTime";
            this.lblDisplayMonitorDateTime.Text = "";
            this.lblDisplayMonitorDateTime.TabIndex = 16;
            // 
            // btnSynWithPC
            // 
            this.btnSynWithPC.AutoSize = true;
            this.btnSynWithPC.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnSynWithPC.Name = "btnSynWithPC";
            this.btnSynWithPC.Text = "Sync with PC";
            this.btnSynWithPC.TabIndex = 17;
            this.btnSynWithPC.UseVisualStyleBackColor = true;
            // 
            // btnRefreshTime
            // 
            this.btnRefreshTime.AutoSize = true;
            this.btnRefreshTime.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnRefreshTime.Name = "btnRefreshTime";
            this.btnRefreshTime.Text = "Refresh Time";
            this.btnRefreshTime.TabIndex = 18;
            this.btnRefreshTime.UseVisualStyleBackColor = true;
            // 
            // CompanyGroupBox
            // 
            this.CompanyGroupBox.Controls.Add(this.CompanytableLayoutPanel);
            this.CompanyGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CompanyGroupBox.HeaderText = "Inspection Company";
            this.CompanyGroupBox.Name = "CompanyGroupBox";
            this.CompanyGroupBox.Padding = new System.Windows.Forms.Padding(6);
            this.CompanyGroupBox.TabIndex = 1;
            // 
            // CompanytableLayoutPanel
            // 
            this.CompanytableLayoutPanel.ColumnCount = 2;
            this.CompanytableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            this.CompanytableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.CompanytableLayoutPanel.Controls.Add(this.lblCompany, 0, 0);
            this.CompanytableLayoutPanel.Controls.Add(this.txtCompany, 1, 0);
            this.CompanytableLayoutPanel.Controls.Add(this.lblAddress1, 0, 1);
            this.CompanytableLayoutPanel.Controls.Add(this.txtAddress1, 1, 1);
            this.CompanytableLayoutPanel.Controls.Add(this.lblAddress2, 0, 2);
            this.CompanytableLayoutPanel.Controls.Add(this.txtAddress2, 1, 2);
            this.CompanytableLayoutPanel.Controls.Add(this.lblCity, 0, 3);
            this.CompanytableLayoutPanel.Controls.Add(this.txtCity, 1, 3);
            this.CompanytableLayoutPanel.Controls.Add(this.lblState, 0, 4);
            this.CompanytableLayoutPanel.Controls.Add(this.txtState, 1, 4);
            this.CompanytableLayoutPanel.Controls.Add(this.label6, 0, 5);
            this.CompanytableLayoutPanel.Controls.Add(this.txtZIP, 1, 5);
            this.CompanytableLayoutPanel.Controls.Add(this.lblPhone, 0, 6);
            this.CompanytableLayoutPanel.Controls.Add(this.txtPhone, 1, 6);
            this.CompanytableLayoutPanel.Controls.Add(this.lblLicense, 0, 7);
            this.CompanytableLayoutPanel.Controls.Add(this.txtLicense, 1, 7);
            this.CompanytableLayoutPanel.Controls.Add(this.lblPIN, 0, 8);
            this.CompanytableLayoutPanel.Controls.Add(this.txtPIN, 1, 8);
            this.CompanytableLayoutPanel.Controls.Add(this.btnSaveInspectionTab, 1, 9);
            this.CompanytableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CompanytableLayoutPanel.Name = "CompanytableLayoutPanel";
            this.CompanytableLayoutPanel.RowCount = 11;
            this.CompanytableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.CompanytableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.CompanytableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.CompanytableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.CompanytableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.CompanytableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.CompanytableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.CompanytableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.CompanytableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.CompanytableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.CompanytableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.CompanytableLayoutPanel.TabIndex = 0;
            // 
            // lblCompany
            // 
            this.lblCompany.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCompany.AutoSize = true;
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Text = "Company:";
            this.lblCompany.TabIndex = 0;
            // 
            // txtCompany
            // 
            this.txtCompany.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.TabIndex = 1;
            this.txtCompany.Enter += new System.EventHandler(this.EnterControl);
            // 
            // lblAddress1
            // 
            this.lblAddress1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblAddress1.AutoSize = true;
            this.lblAddress1.Name = "lblAddress1";
            this.lblAddress1.Text = "Address 1:";
            this.lblAddress1.TabIndex = 2;
            // 
            // txtAddress1
            // 
            this.txtAddress1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtAddress1.Name = "txtAddress1";
            this.txtAddress1.TabIndex = 3;
            this.txtAddress1.Enter += new System.EventHandler(this.EnterControl);
            // 
            // lblAddress2
            // 
            this.lblAddress2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblAddress2.AutoSize = true;
            this.lblAddress2.Name = "lblAddress2";
            this.lblAddress2.Text = "Address 2:";
            this.lblAddress2.TabIndex = 4;
            // 
            // txtAddress2
            // 
            this.txtAddress2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtAddress2.Name = "txtAddress2";
            this.txtAddress2.TabIndex = 5;
            this.txtAddress2.Enter += new System.EventHandler(this.EnterControl);
            // 
            // lblCity
            // 
            this.lblCity.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCity.AutoSize = true;
            this.lblCity.Name = "lblCity";
            this.lblCity.Text = "City:";
            this.lblCity.TabIndex = 6;
            // 
            // txtCity
            // 
            this.txtCity.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtCity.Name = "txtCity";
            this.txtCity.TabIndex = 7;
            this.txtCity.Enter += new System.EventHandler(this.EnterControl);
            // 
            // lblState
            // 
            this.lblState.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblState.AutoSize = true;
            this.lblState.Name = "lblState";
            this.lblState.Text = "State:";
            this.lblState.TabIndex = 8;
            // 
            // txtState
            // 
            this.txtState.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtState.Name = "txtState";
            this.txtState.TabIndex = 9;
            this.txtState.Enter += new System.EventHandler(this.EnterControl);
            // 
            // label6
            // 
            this.label6.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label6.AutoSize = true;
            this.label6.Name = "label6";
            this.label6.Text = "Zip:";
            this.label6.TabIndex = 10;
            // 
            // txtZIP
            // 
            this.txtZIP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtZIP.Name = "txtZIP";
            this.txtZIP.TabIndex = 11;
            this.txtZIP.Enter += new System.EventHandler(this.EnterControl);
            // 
            // lblPhone
            // 
            this.lblPhone.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblPhone.AutoSize = true;
            this.lblPhone.Name = "lblPhone";
            this.lblPhone.Text = "Phone:";
            this.lblPhone.TabIndex = 12;
            // 
            // txtPhone
            // 
            this.txtPhone.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.TabIndex = 13;
            this.txtPhone.Enter += new System.EventHandler(this.EnterControl);
            // 
            // lblLicense
            // 
            this.lblLicense.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLicense.AutoSize = true;
            this.lblLicense.Name = "lblLicense";
            this.lblLicense.Text = "License:";
            this.lblLicense.TabIndex = 14;
            // 
            // txtLicense
            // 
            this.txtLicense.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLicense.Name = "txtLicense";
            this.txtLicense.TabIndex = 15;
            this.txtLicense.Enter += new System.EventHandler(this.EnterControl);
            // 
            // lblPIN
            // 
            this.lblPIN.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblPIN.AutoSize = true;
            this.lblPIN.Name = "lblPIN";
            this.lblPIN.Text = "PIN:";
            this.lblPIN.TabIndex = 16;
            // 
            // txtPIN
            // 
            this.txtPIN.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtPIN.Mask = "0000";
            this.txtPIN.Name = "txtPIN";
            this.txtPIN.TabIndex = 17;
            this.txtPIN.Enter += new System.EventHandler(this.EnterControl);
            // 
            // btnSaveInspectionTab
            // 
            this.btnSaveInspectionTab.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnSaveInspectionTab.AutoSize = true;
            this.btnSaveInspectionTab.Name = "btnSaveInspectionTab";
            this.btnSaveInspectionTab.Text = "Save to Monitor";
            this.btnSaveInspectionTab.TabIndex = 18;
            this.btnSaveInspectionTab.UseVisualStyleBackColor = true;
            // 
            // TestSummaryGroupBox
            // 
            this.TestSummaryGroupBox.Controls.Add(this.Test2Summary);
            this.TestSummaryGroupBox.Controls.Add(this.Test1Summary);
            this.TestSummaryGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TestSummaryGroupBox.HeaderText = "Test Summary";
            this.TestSummaryGroupBox.Name = "TestSummaryGroupBox";
            this.TestSummaryGroupBox.Padding = new System.Windows.Forms.Padding(6);
            this.TestSummaryGroupBox.TabIndex = 0;
            // 
            // Test1Summary
            // 
            this.Test1Summary.Dock = System.Windows.Forms.DockStyle.Top;
            this.Test1Summary.Name = "Test1Summary";
            this.Test1Summary.Size = new System.Drawing.Size(373, 150);
            this.Test1Summary.TabIndex = 1;
            // 
            // Test2Summary
            // 
            this.Test2Summary.Dock = System.Windows.Forms.DockStyle.Top;
            this.Test2Summary.Name = "Test2Summary";
            this.Test2Summary.Size = new System.Drawing.Size(373, 150);
            this.Test2Summary.TabIndex = 2;
            // 
            // m_SaveFileDialog
            // 
            this.m_SaveFileDialog.Title = "Save Test Results";
            // 
            // selectPictureDialog
            // 
            this.selectPictureDialog.Filter = "Pictures (*.jpg;*.jpeg;*.png;*.bmp;*.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.gif|All files (*.*)|*.*";
            this.selectPictureDialog.Title = "Add Test Picture";
            // 
            // m_PrintDocumentTestResults
            // 
            this.m_PrintDocumentTestResults.DocumentName = "TestResults";
            // 
            // m_PrintDocumentCustomerRpt
            // 
            this.m_PrintDocumentCustomerRpt.DocumentName = "CustomerReport";
            // 
            // pdfPropDlg1
            // 
            this.pdfPropDlg1.PDFControl = this.pdfControl1;
            // 
            // radDesktopAlert1
            // 
            this.radDesktopAlert1.CaptionText = "";
            this.radDesktopAlert1.ContentText = "";
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 740);
            this.Controls.Add(this.mPageViewMain);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.RadToolStripMain);
            this.Controls.Add(this.mainMenuStrip);
            this.MainMenuStrip = this.mainMenuStrip;
            this.MinimumSize = new System.Drawing.Size(900, 650);
            this.Name = "FormMain";
            this.Text = "Radon Monitor";
            ((System.ComponentModel.ISupportInitialize)(this.RadToolStripMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusStrip1)).EndInit();
            this.TestSummaryGroupBox.ResumeLayout(false);
            this.CompanytableLayoutPanel.ResumeLayout(false);
            this.CompanytableLayoutPanel.PerformLayout();
            this.CompanyGroupBox.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.radGroupBox3.ResumeLayout(false);
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            this.splitContainerMain.ResumeLayout(false);
            this.m_ViewPageInspection.ResumeLayout(false);
            this.m_viewPageCustomerInfoTest1.ResumeLayout(false);
            this.m_viewPageCustomerInfoTest2.ResumeLayout(false);
            this.mPageViewMain.ResumeLayout(false);
            this.MenuStrip.ResumeLayout(false);
            this.MenuStrip.PerformLayout();
            this.mainMenuStrip.ResumeLayout(false);
            this.mainMenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
