/*
 * A fixed-size, three-tab dialog that collects PDF output settings: the file name and document
 * info, text compression, thumbnails, font embedding, page mode, JPEG quality, encryption,
 * passwords and permissions. Its controls are public or internal fields, so calling code fills
 * them before ShowDialog and reads them back after OK. OK and Cancel close the form through their
 * DialogResult values. Four handlers keep paired controls in step: each embedding or JPEG checkbox
 * and its list update each other, and the 128-bit radio enables the low-resolution printing box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace wPDF
{
	/// <summary>
	/// Zusammenfassung für ConfigPDF.
	/// </summary>
	public class ConfigPDF : System.Windows.Forms.Form
	{
		/// <summary>
		/// Written by the Browse button through the save dialog, and read back by the calling code
		/// in this assembly.
		/// </summary>
		internal System.Windows.Forms.TextBox eFileName;
		public System.Windows.Forms.Button OKBtn;
		public System.Windows.Forms.Button CancelBtn;
		public System.Windows.Forms.TabControl Pages;
		public System.Windows.Forms.TabPage CommonPage;
		public System.Windows.Forms.CheckBox cembedfonts;
		public System.Windows.Forms.CheckBox cthumbnails;
		public System.Windows.Forms.CheckBox cjpeg;
		public System.Windows.Forms.CheckBox ccompresstext;
		internal System.Windows.Forms.TextBox einfokeywords;
		public System.Windows.Forms.Label linfokeywords;
		internal System.Windows.Forms.TextBox einfoauthor;
		public System.Windows.Forms.Label linfoauthor;
		internal System.Windows.Forms.TextBox einfosubject;
		public System.Windows.Forms.Label linfosubject;
		public System.Windows.Forms.Label lfilename;
		public System.Windows.Forms.TabPage AdditionalPage;
		/// <summary>
		/// DropDownList style allows only the four entries. Their order is the index mapping the
		/// settings code reads and writes, so reordering them changes which font mode is saved.
		/// </summary>
		internal System.Windows.Forms.ComboBox cfontmode;
		public System.Windows.Forms.Label lfontmode;
		public System.Windows.Forms.TabPage SecurityPage;
		internal System.Windows.Forms.ComboBox cpagemode;
		public System.Windows.Forms.Label lpagemode;
		/// <summary>
		/// Entries 0 to 5 map in order to no JPEG, then quality 10 up to 100. Only SelectedIndex is
		/// used, never the text.
		/// </summary>
		internal System.Windows.Forms.ComboBox cjpegmode;
		public System.Windows.Forms.Label ljpegmode;
		public System.Windows.Forms.LinkLabel linklabel;
		public System.Windows.Forms.CheckBox cnoclip;
		public System.Windows.Forms.CheckBox cignorecharplace;

		public System.Windows.Forms.TextBox euserpassword;
		public System.Windows.Forms.Label luserpassword;
		public System.Windows.Forms.TextBox eownerpassword;
		public System.Windows.Forms.Label lownerpassword;
		/// <summary>
		/// Starts checked, so a fresh form defaults to 40-bit and low-resolution printing stays
		/// disabled.
		/// </summary>
		public System.Windows.Forms.RadioButton r40bit;
		public System.Windows.Forms.RadioButton r128bit;
		public System.Windows.Forms.CheckBox callowprint;
		public System.Windows.Forms.CheckBox callowcopy;
		/// <summary>
		/// Starts disabled. Only r128bit_CheckedChanged and the caller's explicit copy of that rule
		/// enable it.
		/// </summary>
		public System.Windows.Forms.CheckBox clowresprint;
		private System.Windows.Forms.Button BrowseFile;
		/// <summary>
		/// One dialog is reused for every Browse click, so FileName is reset from the text field
		/// each time.
		/// </summary>
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		public System.Windows.Forms.CheckBox cactivateencryption;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ConfigPDF()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The base Form disposes the child controls. This only releases the designer container
			// when one exists.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConfigPDF));
			this.Pages = new System.Windows.Forms.TabControl();
			this.CommonPage = new System.Windows.Forms.TabPage();
			this.BrowseFile = new System.Windows.Forms.Button();
			this.cembedfonts = new System.Windows.Forms.CheckBox();
			this.cthumbnails = new System.Windows.Forms.CheckBox();
			this.cjpeg = new System.Windows.Forms.CheckBox();
			this.ccompresstext = new System.Windows.Forms.CheckBox();
			this.einfokeywords = new System.Windows.Forms.TextBox();
			this.linfokeywords = new System.Windows.Forms.Label();
			this.einfoauthor = new System.Windows.Forms.TextBox();
			this.linfoauthor = new System.Windows.Forms.Label();
			this.einfosubject = new System.Windows.Forms.TextBox();
			this.linfosubject = new System.Windows.Forms.Label();
			this.eFileName = new System.Windows.Forms.TextBox();
			this.lfilename = new System.Windows.Forms.Label();
			this.AdditionalPage = new System.Windows.Forms.TabPage();
			this.cignorecharplace = new System.Windows.Forms.CheckBox();
			this.cnoclip = new System.Windows.Forms.CheckBox();
			this.cjpegmode = new System.Windows.Forms.ComboBox();
			this.ljpegmode = new System.Windows.Forms.Label();
			this.cpagemode = new System.Windows.Forms.ComboBox();
			this.lpagemode = new System.Windows.Forms.Label();
			this.cfontmode = new System.Windows.Forms.ComboBox();
			this.lfontmode = new System.Windows.Forms.Label();
			this.SecurityPage = new System.Windows.Forms.TabPage();
			this.cactivateencryption = new System.Windows.Forms.CheckBox();
			this.clowresprint = new System.Windows.Forms.CheckBox();
			this.callowcopy = new System.Windows.Forms.CheckBox();
			this.callowprint = new System.Windows.Forms.CheckBox();
			this.r128bit = new System.Windows.Forms.RadioButton();
			this.r40bit = new System.Windows.Forms.RadioButton();
			this.eownerpassword = new System.Windows.Forms.TextBox();
			this.lownerpassword = new System.Windows.Forms.Label();
			this.euserpassword = new System.Windows.Forms.TextBox();
			this.luserpassword = new System.Windows.Forms.Label();
			this.OKBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.linklabel = new System.Windows.Forms.LinkLabel();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.Pages.SuspendLayout();
			this.CommonPage.SuspendLayout();
			this.AdditionalPage.SuspendLayout();
			this.SecurityPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// Pages
			// 
			this.Pages.Controls.AddRange(new System.Windows.Forms.Control[] {
																														this.CommonPage,
																														this.AdditionalPage,
																														this.SecurityPage});
			this.Pages.Location = new System.Drawing.Point(8, 8);
			this.Pages.Name = "Pages";
			this.Pages.SelectedIndex = 0;
			this.Pages.Size = new System.Drawing.Size(376, 280);
			this.Pages.TabIndex = 0;
			// 
			// CommonPage
			// 
			this.CommonPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																															this.BrowseFile,
																															this.cembedfonts,
																															this.cthumbnails,
																															this.cjpeg,
																															this.ccompresstext,
																															this.einfokeywords,
																															this.linfokeywords,
																															this.einfoauthor,
																															this.linfoauthor,
																															this.einfosubject,
																															this.linfosubject,
																															this.eFileName,
																															this.lfilename});
			this.CommonPage.Location = new System.Drawing.Point(4, 25);
			this.CommonPage.Name = "CommonPage";
			this.CommonPage.Size = new System.Drawing.Size(368, 251);
			this.CommonPage.TabIndex = 0;
			this.CommonPage.Text = "Common";
			// 
			// BrowseFile
			// 
			this.BrowseFile.Location = new System.Drawing.Point(336, 29);
			this.BrowseFile.Name = "BrowseFile";
			this.BrowseFile.Size = new System.Drawing.Size(24, 23);
			this.BrowseFile.TabIndex = 24;
			this.BrowseFile.Text = "...";
			this.BrowseFile.Click += new System.EventHandler(this.BrowseFile_Click);
			// 
			// cembedfonts
			// 
			this.cembedfonts.Location = new System.Drawing.Point(168, 221);
			this.cembedfonts.Name = "cembedfonts";
			this.cembedfonts.Size = new System.Drawing.Size(184, 16);
			this.cembedfonts.TabIndex = 23;
			this.cembedfonts.Text = "Embed Fonts";
			this.cembedfonts.CheckedChanged += new System.EventHandler(this.cembedfonts_CheckedChanged);
			// 
			// cthumbnails
			// 
			this.cthumbnails.Location = new System.Drawing.Point(16, 221);
			this.cthumbnails.Name = "cthumbnails";
			this.cthumbnails.Size = new System.Drawing.Size(144, 16);
			this.cthumbnails.TabIndex = 22;
			this.cthumbnails.Text = "Create Thumbnails";
			// 
			// cjpeg
			// 
			this.cjpeg.Location = new System.Drawing.Point(168, 197);
			this.cjpeg.Name = "cjpeg";
			this.cjpeg.Size = new System.Drawing.Size(184, 16);
			this.cjpeg.TabIndex = 21;
			this.cjpeg.Text = "JPEG compression";
			this.cjpeg.CheckedChanged += new System.EventHandler(this.cjpeg_CheckedChanged);
			// 
			// ccompresstext
			// 
			this.ccompresstext.Location = new System.Drawing.Point(16, 197);
			this.ccompresstext.Name = "ccompresstext";
			this.ccompresstext.Size = new System.Drawing.Size(136, 16);
			this.ccompresstext.TabIndex = 20;
			this.ccompresstext.Text = "Compress Text";
			// 
			// einfokeywords
			// 
			this.einfokeywords.Location = new System.Drawing.Point(8, 157);
			this.einfokeywords.Name = "einfokeywords";
			this.einfokeywords.Size = new System.Drawing.Size(352, 22);
			this.einfokeywords.TabIndex = 19;
			this.einfokeywords.Text = "";
			// 
			// linfokeywords
			// 
			this.linfokeywords.Location = new System.Drawing.Point(8, 141);
			this.linfokeywords.Name = "linfokeywords";
			this.linfokeywords.Size = new System.Drawing.Size(96, 16);
			this.linfokeywords.TabIndex = 18;
			this.linfokeywords.Text = "Keywords";
			// 
			// einfoauthor
			// 
			this.einfoauthor.Location = new System.Drawing.Point(8, 117);
			this.einfoauthor.Name = "einfoauthor";
			this.einfoauthor.Size = new System.Drawing.Size(352, 22);
			this.einfoauthor.TabIndex = 17;
			this.einfoauthor.Text = "";
			// 
			// linfoauthor
			// 
			this.linfoauthor.Location = new System.Drawing.Point(8, 101);
			this.linfoauthor.Name = "linfoauthor";
			this.linfoauthor.Size = new System.Drawing.Size(96, 16);
			this.linfoauthor.TabIndex = 16;
			this.linfoauthor.Text = "Author";
			// 
			// einfosubject
			// 
			this.einfosubject.Location = new System.Drawing.Point(8, 77);
			this.einfosubject.Name = "einfosubject";
			this.einfosubject.Size = new System.Drawing.Size(352, 22);
			this.einfosubject.TabIndex = 15;
			this.einfosubject.Text = "";
			// 
			// linfosubject
			// 
			this.linfosubject.Location = new System.Drawing.Point(8, 61);
			this.linfosubject.Name = "linfosubject";
			this.linfosubject.Size = new System.Drawing.Size(96, 16);
			this.linfosubject.TabIndex = 14;
			this.linfosubject.Text = "Subject";
			// 
			// eFileName
			// 
			this.eFileName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.eFileName.Location = new System.Drawing.Point(8, 29);
			this.eFileName.Name = "eFileName";
			this.eFileName.Size = new System.Drawing.Size(320, 22);
			this.eFileName.TabIndex = 13;
			this.eFileName.Text = "";
			// 
			// lfilename
			// 
			this.lfilename.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lfilename.Location = new System.Drawing.Point(8, 13);
			this.lfilename.Name = "lfilename";
			this.lfilename.Size = new System.Drawing.Size(96, 16);
			this.lfilename.TabIndex = 12;
			this.lfilename.Text = "Filename";
			// 
			// AdditionalPage
			// 
			this.AdditionalPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																																 this.cignorecharplace,
																																 this.cnoclip,
																																 this.cjpegmode,
																																 this.ljpegmode,
																																 this.cpagemode,
																																 this.lpagemode,
																																 this.cfontmode,
																																 this.lfontmode});
			this.AdditionalPage.Location = new System.Drawing.Point(4, 25);
			this.AdditionalPage.Name = "AdditionalPage";
			this.AdditionalPage.Size = new System.Drawing.Size(368, 251);
			this.AdditionalPage.TabIndex = 1;
			this.AdditionalPage.Text = "Enhanced";
			// 
			// cignorecharplace
			// 
			this.cignorecharplace.Location = new System.Drawing.Point(16, 192);
			this.cignorecharplace.Name = "cignorecharplace";
			this.cignorecharplace.Size = new System.Drawing.Size(264, 24);
			this.cignorecharplace.TabIndex = 7;
			this.cignorecharplace.Text = "Ignore character placement";
			// 
			// cnoclip
			// 
			this.cnoclip.Location = new System.Drawing.Point(16, 168);
			this.cnoclip.Name = "cnoclip";
			this.cnoclip.Size = new System.Drawing.Size(264, 24);
			this.cnoclip.TabIndex = 6;
			this.cnoclip.Text = "Ignore Clipping";
			// 
			// cjpegmode
			// 
			this.cjpegmode.Items.AddRange(new object[] {
																										 "none",
																										 "10",
																										 "25",
																										 "50",
																										 "75",
																										 "100"});
			this.cjpegmode.Location = new System.Drawing.Point(8, 128);
			this.cjpegmode.Name = "cjpegmode";
			this.cjpegmode.Size = new System.Drawing.Size(288, 24);
			this.cjpegmode.TabIndex = 5;
			this.cjpegmode.SelectedValueChanged += new System.EventHandler(this.cjpegmode_SelectedValueChanged);
			// 
			// ljpegmode
			// 
			this.ljpegmode.Location = new System.Drawing.Point(8, 112);
			this.ljpegmode.Name = "ljpegmode";
			this.ljpegmode.Size = new System.Drawing.Size(192, 16);
			this.ljpegmode.TabIndex = 4;
			this.ljpegmode.Text = "JPEG Quality";
			// 
			// cpagemode
			// 
			this.cpagemode.Items.AddRange(new object[] {
																										 "Default",
																										 "Outlines",
																										 "Thumbnails",
																										 "FullScreen"});
			this.cpagemode.Location = new System.Drawing.Point(8, 80);
			this.cpagemode.Name = "cpagemode";
			this.cpagemode.Size = new System.Drawing.Size(288, 24);
			this.cpagemode.TabIndex = 3;
			// 
			// lpagemode
			// 
			this.lpagemode.Location = new System.Drawing.Point(8, 64);
			this.lpagemode.Name = "lpagemode";
			this.lpagemode.Size = new System.Drawing.Size(192, 16);
			this.lpagemode.TabIndex = 2;
			this.lpagemode.Text = "Pagemode for PDF";
			// 
			// cfontmode
			// 
			this.cfontmode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cfontmode.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cfontmode.Items.AddRange(new object[] {
																									 "all fonts",
																									 "symbol fonts only",
																									 "subset: only used charsets",
																									 "subset: only used chars"});
			this.cfontmode.Location = new System.Drawing.Point(8, 32);
			this.cfontmode.Name = "cfontmode";
			this.cfontmode.Size = new System.Drawing.Size(288, 24);
			this.cfontmode.TabIndex = 1;
			this.cfontmode.SelectedIndexChanged += new System.EventHandler(this.cfontmode_SelectedIndexChanged);
			// 
			// lfontmode
			// 
			this.lfontmode.Location = new System.Drawing.Point(8, 16);
			this.lfontmode.Name = "lfontmode";
			this.lfontmode.Size = new System.Drawing.Size(192, 16);
			this.lfontmode.TabIndex = 0;
			this.lfontmode.Text = "Font embedding Mode";
			// 
			// SecurityPage
			// 
			this.SecurityPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																															 this.cactivateencryption,
																															 this.clowresprint,
																															 this.callowcopy,
																															 this.callowprint,
																															 this.r128bit,
																															 this.r40bit,
																															 this.eownerpassword,
																															 this.lownerpassword,
																															 this.euserpassword,
																															 this.luserpassword});
			this.SecurityPage.Location = new System.Drawing.Point(4, 25);
			this.SecurityPage.Name = "SecurityPage";
			this.SecurityPage.Size = new System.Drawing.Size(368, 251);
			this.SecurityPage.TabIndex = 2;
			this.SecurityPage.Text = "Security";
			// 
			// cactivateencryption
			// 
			this.cactivateencryption.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cactivateencryption.Location = new System.Drawing.Point(16, 16);
			this.cactivateencryption.Name = "cactivateencryption";
			this.cactivateencryption.Size = new System.Drawing.Size(320, 24);
			this.cactivateencryption.TabIndex = 25;
			this.cactivateencryption.Text = "Activate Encryption";
			// 
			// clowresprint
			// 
			this.clowresprint.Enabled = false;
			this.clowresprint.Location = new System.Drawing.Point(200, 176);
			this.clowresprint.Name = "clowresprint";
			this.clowresprint.Size = new System.Drawing.Size(160, 24);
			this.clowresprint.TabIndex = 24;
			this.clowresprint.Text = "only low res printing";
			// 
			// callowcopy
			// 
			this.callowcopy.Location = new System.Drawing.Point(176, 208);
			this.callowcopy.Name = "callowcopy";
			this.callowcopy.Size = new System.Drawing.Size(168, 24);
			this.callowcopy.TabIndex = 23;
			this.callowcopy.Text = "Allow Copying";
			// 
			// callowprint
			// 
			this.callowprint.Location = new System.Drawing.Point(176, 152);
			this.callowprint.Name = "callowprint";
			this.callowprint.Size = new System.Drawing.Size(168, 24);
			this.callowprint.TabIndex = 22;
			this.callowprint.Text = "Allow Printing";
			// 
			// r128bit
			// 
			this.r128bit.Location = new System.Drawing.Point(16, 200);
			this.r128bit.Name = "r128bit";
			this.r128bit.Size = new System.Drawing.Size(152, 24);
			this.r128bit.TabIndex = 21;
			this.r128bit.Text = "128 bit security";
			this.r128bit.CheckedChanged += new System.EventHandler(this.r128bit_CheckedChanged);
			// 
			// r40bit
			// 
			this.r40bit.Checked = true;
			this.r40bit.Location = new System.Drawing.Point(16, 176);
			this.r40bit.Name = "r40bit";
			this.r40bit.Size = new System.Drawing.Size(152, 24);
			this.r40bit.TabIndex = 20;
			this.r40bit.TabStop = true;
			this.r40bit.Text = "40 bit security";
			// 
			// eownerpassword
			// 
			this.eownerpassword.Location = new System.Drawing.Point(8, 112);
			this.eownerpassword.Name = "eownerpassword";
			this.eownerpassword.Size = new System.Drawing.Size(352, 22);
			this.eownerpassword.TabIndex = 19;
			this.eownerpassword.Text = "";
			// 
			// lownerpassword
			// 
			this.lownerpassword.Location = new System.Drawing.Point(8, 96);
			this.lownerpassword.Name = "lownerpassword";
			this.lownerpassword.Size = new System.Drawing.Size(256, 16);
			this.lownerpassword.TabIndex = 18;
			this.lownerpassword.Text = "Owner Password";
			// 
			// euserpassword
			// 
			this.euserpassword.Location = new System.Drawing.Point(8, 64);
			this.euserpassword.Name = "euserpassword";
			this.euserpassword.Size = new System.Drawing.Size(352, 22);
			this.euserpassword.TabIndex = 17;
			this.euserpassword.Text = "";
			// 
			// luserpassword
			// 
			this.luserpassword.Location = new System.Drawing.Point(8, 48);
			this.luserpassword.Name = "luserpassword";
			this.luserpassword.Size = new System.Drawing.Size(184, 16);
			this.luserpassword.TabIndex = 16;
			this.luserpassword.Text = "User Password";
			// 
			// OKBtn
			// 
			this.OKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKBtn.Location = new System.Drawing.Point(312, 296);
			this.OKBtn.Name = "OKBtn";
			this.OKBtn.Size = new System.Drawing.Size(72, 24);
			this.OKBtn.TabIndex = 1;
			this.OKBtn.Text = "OK";
			// 
			// CancelBtn
			// 
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(232, 296);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 24);
			this.CancelBtn.TabIndex = 2;
			this.CancelBtn.Text = "Cancel";
			// 
			// linklabel
			// 
			this.linklabel.Location = new System.Drawing.Point(16, 304);
			this.linklabel.Name = "linklabel";
			this.linklabel.Size = new System.Drawing.Size(176, 16);
			this.linklabel.TabIndex = 3;
			this.linklabel.TabStop = true;
			this.linklabel.Text = "http://www.docmaker.example";
			this.linklabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "*.PDF";
			this.saveFileDialog1.Filter = "PDF Files|*.PDF";
			// 
			// ConfigPDF
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(392, 329);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																	this.linklabel,
																																	this.CancelBtn,
																																	this.OKBtn,
																																	this.Pages});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.Name = "ConfigPDF";
			this.ShowInTaskbar = false;
			this.Text = "PDF Properties";
			this.Pages.ResumeLayout(false);
			this.CommonPage.ResumeLayout(false);
			this.AdditionalPage.ResumeLayout(false);
			this.SecurityPage.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The save dialog starts at the current file name. Cancel leaves the field unchanged.
		/// </summary>
		private void BrowseFile_Click(object sender, System.EventArgs e)
		{
			// An empty field opens the dialog with no preset name.
			saveFileDialog1.FileName = eFileName.Text;
			if (saveFileDialog1.ShowDialog() == DialogResult.OK)
				eFileName.Text = saveFileDialog1.FileName;
		}

		/// <summary>
		/// Low-resolution printing can only be chosen with 128-bit security. Execute applies the
		/// same rule once it has loaded the settings.
		/// </summary>
		private void r128bit_CheckedChanged(object sender, System.EventArgs e)
		{
			clowresprint.Enabled = r128bit.Checked;
		}

		/// <summary>
		/// Index 0 is "none", so only a real quality entry (indexes 1 to 5) turns JPEG compression
		/// on. No selection (-1) turns it off too.
		/// </summary>
		private void cjpegmode_SelectedValueChanged(object sender, System.EventArgs e)
		{
			cjpeg.Checked = cjpegmode.SelectedIndex > 0;
		}

		/// <summary>
		/// Any selected mode turns embedding on, including index 0 "all fonts". Only no selection
		/// (-1) leaves it off.
		/// </summary>
		private void cfontmode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			cembedfonts.Checked = cfontmode.SelectedIndex >= 0;
		}

		/// <summary>
		/// Keeps the checkbox and the mode list in step. Setting SelectedIndex here raises
		/// cfontmode_SelectedIndexChanged, which writes back the same Checked value, so the two
		/// handlers stop after one round.
		/// </summary>
		private void cembedfonts_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( !cembedfonts.Checked )
				cfontmode.SelectedIndex = -1;
			// If a mode is already selected, ticking the box keeps it rather than resetting to
			// index 0.
			if ( cembedfonts.Checked && cfontmode.SelectedIndex == -1)
				cfontmode.SelectedIndex = 0;
		}

		/// <summary>
		/// Ticking the box with no quality chosen picks index 1, the "10" entry. Unticking clears
		/// the list. The list's handler then sets Checked to the value it already has, so this does
		/// not loop.
		/// </summary>
		private void cjpeg_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!cjpeg.Checked)
				cjpegmode.SelectedIndex = -1;
			// An existing quality selection survives ticking the box, and only an empty list is
			// given the default.
			if (cjpeg.Checked && cjpegmode.SelectedIndex == -1)
				cjpegmode.SelectedIndex = 1;
		}

	}
}
