namespace GalteTia.RadonMonitor.GUI
{
    partial class frmErrorMessage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_txtError = new System.Windows.Forms.RichTextBox();
            this.m_btnSave = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuSeparatorItem1 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.m_mnuMain = new Telerik.WinControls.UI.RadMenu();
            ((System.ComponentModel.ISupportInitialize)(this.m_mnuMain)).BeginInit();
            this.SuspendLayout();
            // 
            // m_txtError
            // 
            this.m_txtError.BackColor = System.Drawing.Color.White;
            this.m_txtError.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_txtError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_txtError.Location = new System.Drawing.Point(0, 36);
            this.m_txtError.Name = "m_txtError";
            this.m_txtError.ReadOnly = true;
            this.m_txtError.Size = new System.Drawing.Size(574, 215);
            this.m_txtError.TabIndex = 1;
            this.m_txtError.Text = "";
            // 
            // m_btnSave
            // 
            this.m_btnSave.Name = "m_btnSave";
            this.m_btnSave.Text = "Save";
            this.m_btnSave.Click += new System.EventHandler(this.m_btnSave_Click);
            // 
            // radMenuSeparatorItem1
            // 
            this.radMenuSeparatorItem1.Class = "";
            this.radMenuSeparatorItem1.Name = "radMenuSeparatorItem1";
            this.radMenuSeparatorItem1.Text = "radMenuSeparatorItem1";
            // 
            // m_mnuMain
            // 
            this.m_mnuMain.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.m_btnSave,
            this.radMenuSeparatorItem1});
            this.m_mnuMain.Location = new System.Drawing.Point(0, 0);
            this.m_mnuMain.Name = "m_mnuMain";
            this.m_mnuMain.Size = new System.Drawing.Size(574, 36);
            this.m_mnuMain.TabIndex = 4;
            this.m_mnuMain.Text = "m_RadMenu";
            this.m_mnuMain.ThemeName = "Office2010";
            // 
            // frmErrorMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(574, 251);
            this.Controls.Add(this.m_txtError);
            this.Controls.Add(this.m_mnuMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmErrorMessage";
            this.RootElement.ApplyShapeToControl = true;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Error";
            this.ThemeName = "Office2010";
            ((System.ComponentModel.ISupportInitialize)(this.m_mnuMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RichTextBox m_txtError;
        private Telerik.WinControls.UI.RadMenuItem m_btnSave;
        private Telerik.WinControls.UI.RadMenuSeparatorItem radMenuSeparatorItem1;
        private Telerik.WinControls.UI.RadMenu m_mnuMain;
    }
}
