namespace GalteTia.RadonMonitor.GUI.UserControls
{
    partial class CustomerInfo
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BillingGroupBox = new System.Windows.Forms.GroupBox();
            this.BillingTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblBillingName = new System.Windows.Forms.Label();
            this.BillingNameTextBox = new System.Windows.Forms.TextBox();
            this.lblBillingAddress1 = new System.Windows.Forms.Label();
            this.BillingAddress1TextBox = new System.Windows.Forms.TextBox();
            this.lblBillingAddress2 = new System.Windows.Forms.Label();
            this.BillingAddress2TextBox = new System.Windows.Forms.TextBox();
            this.lblBillingCity = new System.Windows.Forms.Label();
            this.BillingCityTextBox = new System.Windows.Forms.TextBox();
            this.lblBillingState = new System.Windows.Forms.Label();
            this.BillingStateTextBox = new System.Windows.Forms.TextBox();
            this.lblBillingZip = new System.Windows.Forms.Label();
            this.BillingZipTextBox = new System.Windows.Forms.TextBox();
            this.lblBillingPhone = new System.Windows.Forms.Label();
            this.BillingPhoneTextBox = new System.Windows.Forms.TextBox();
            this.SiteGroupBox = new System.Windows.Forms.GroupBox();
            this.SiteTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblSiteName = new System.Windows.Forms.Label();
            this.SiteNameTextBox = new System.Windows.Forms.TextBox();
            this.lblSiteAddress1 = new System.Windows.Forms.Label();
            this.SiteAddress1TextBox = new System.Windows.Forms.TextBox();
            this.lblSiteAddress2 = new System.Windows.Forms.Label();
            this.SiteAddress2TextBox = new System.Windows.Forms.TextBox();
            this.lblSiteCity = new System.Windows.Forms.Label();
            this.SiteCityTextBox = new System.Windows.Forms.TextBox();
            this.lblSiteState = new System.Windows.Forms.Label();
            this.SiteStateTextBox = new System.Windows.Forms.TextBox();
            this.lblSiteZip = new System.Windows.Forms.Label();
            this.SiteZipTextBox = new System.Windows.Forms.TextBox();
            this.lblSitePhone = new System.Windows.Forms.Label();
            this.SitePhoneTextBox = new System.Windows.Forms.TextBox();
            this.MitigationExistsCheckBox = new System.Windows.Forms.CheckBox();
            this.MitigationWorkingCheckBox = new System.Windows.Forms.CheckBox();
            this.PicturesGroupBox = new System.Windows.Forms.GroupBox();
            this.PicturePanel = new System.Windows.Forms.FlowLayoutPanel();
            this.AddPictureButton = new System.Windows.Forms.Button();
            this.BillingGroupBox.SuspendLayout();
            this.BillingTableLayoutPanel.SuspendLayout();
            this.SiteGroupBox.SuspendLayout();
            this.SiteTableLayoutPanel.SuspendLayout();
            this.PicturesGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // BillingGroupBox
            // 
            this.BillingGroupBox.Controls.Add(this.BillingTableLayoutPanel);
            this.BillingGroupBox.Location = new System.Drawing.Point(3, 3);
            this.BillingGroupBox.Name = "BillingGroupBox";
            this.BillingGroupBox.Size = new System.Drawing.Size(320, 215);
            this.BillingGroupBox.TabIndex = 0;
            this.BillingGroupBox.TabStop = false;
            this.BillingGroupBox.Text = "Billing";
            // 
            // BillingTableLayoutPanel
            // 
            this.BillingTableLayoutPanel.ColumnCount = 2;
            this.BillingTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.BillingTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.BillingTableLayoutPanel.Controls.Add(this.lblBillingName, 0, 0);
            this.BillingTableLayoutPanel.Controls.Add(this.BillingNameTextBox, 1, 0);
            this.BillingTableLayoutPanel.Controls.Add(this.lblBillingAddress1, 0, 1);
            this.BillingTableLayoutPanel.Controls.Add(this.BillingAddress1TextBox, 1, 1);
            this.BillingTableLayoutPanel.Controls.Add(this.lblBillingAddress2, 0, 2);
            this.BillingTableLayoutPanel.Controls.Add(this.BillingAddress2TextBox, 1, 2);
            this.BillingTableLayoutPanel.Controls.Add(this.lblBillingCity, 0, 3);
            this.BillingTableLayoutPanel.Controls.Add(this.BillingCityTextBox, 1, 3);
            this.BillingTableLayoutPanel.Controls.Add(this.lblBillingState, 0, 4);
            this.BillingTableLayoutPanel.Controls.Add(this.BillingStateTextBox, 1, 4);
            this.BillingTableLayoutPanel.Controls.Add(this.lblBillingZip, 0, 5);
            this.BillingTableLayoutPanel.Controls.Add(this.BillingZipTextBox, 1, 5);
            this.BillingTableLayoutPanel.Controls.Add(this.lblBillingPhone, 0, 6);
            this.BillingTableLayoutPanel.Controls.Add(this.BillingPhoneTextBox, 1, 6);
            this.BillingTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BillingTableLayoutPanel.Location = new System.Drawing.Point(3, 16);
            this.BillingTableLayoutPanel.Name = "BillingTableLayoutPanel";
            this.BillingTableLayoutPanel.RowCount = 8;
            this.BillingTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.BillingTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.BillingTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.BillingTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.BillingTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.BillingTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.BillingTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.BillingTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.BillingTableLayoutPanel.Size = new System.Drawing.Size(314, 196);
            this.BillingTableLayoutPanel.TabIndex = 0;
            // 
            // lblBillingName
            // 
            this.lblBillingName.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblBillingName.AutoSize = true;
            this.lblBillingName.Name = "lblBillingName";
            this.lblBillingName.TabIndex = 0;
            this.lblBillingName.Text = "Name:";
            // 
            // BillingNameTextBox
            // 
            this.BillingNameTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BillingNameTextBox.Name = "BillingNameTextBox";
            this.BillingNameTextBox.TabIndex = 1;
            // 
            // lblBillingAddress1
            // 
            this.lblBillingAddress1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblBillingAddress1.AutoSize = true;
            this.lblBillingAddress1.Name = "lblBillingAddress1";
            this.lblBillingAddress1.TabIndex = 2;
            this.lblBillingAddress1.Text = "Address 1:";
            // 
            // BillingAddress1TextBox
            // 
            this.BillingAddress1TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BillingAddress1TextBox.Name = "BillingAddress1TextBox";
            this.BillingAddress1TextBox.TabIndex = 3;
            // 
            // lblBillingAddress2
            // 
            this.lblBillingAddress2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblBillingAddress2.AutoSize = true;
            this.lblBillingAddress2.Name = "lblBillingAddress2";
            this.lblBillingAddress2.TabIndex = 4;
            this.lblBillingAddress2.Text = "Address 2:";
            // 
            // BillingAddress2TextBox
            // 
            this.BillingAddress2TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BillingAddress2TextBox.Name = "BillingAddress2TextBox";
            this.BillingAddress2TextBox.TabIndex = 5;
            // 
            // lblBillingCity
            // 
            this.lblBillingCity.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblBillingCity.AutoSize = true;
            this.lblBillingCity.Name = "lblBillingCity";
            this.lblBillingCity.TabIndex = 6;
            this.lblBillingCity.Text = "City:";
            // 
            // BillingCityTextBox
            // 
            this.BillingCityTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BillingCityTextBox.Name = "BillingCityTextBox";
            this.BillingCityTextBox.TabIndex = 7;
            // 
            // lblBillingState
            // 
            this.lblBillingState.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblBillingState.AutoSize = true;
            this.lblBillingState.Name = "lblBillingState";
            this.lblBillingState.TabIndex = 8;
            this.lblBillingState.Text = "State:";
            // 
            // BillingStateTextBox
            // 
            this.BillingStateTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BillingStateTextBox.Name = "BillingStateTextBox";
            this.BillingStateTextBox.TabIndex = 9;
            // 
            // lblBillingZip
            // 
            this.lblBillingZip.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblBillingZip.AutoSize = true;
            this.lblBillingZip.Name = "lblBillingZip";
            this.lblBillingZip.TabIndex = 10;
            this.lblBillingZip.Text = "Zip:";
            // 
            // BillingZipTextBox
            // 
            this.BillingZipTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BillingZipTextBox.Name = "BillingZipTextBox";
            this.BillingZipTextBox.TabIndex = 11;
            // 
            // lblBillingPhone
            // 
            this.lblBillingPhone.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblBillingPhone.AutoSize = true;
            this.lblBillingPhone.Name = "lblBillingPhone";
            this.lblBillingPhone.TabIndex = 12;
            this.lblBillingPhone.Text = "Phone:";
            // 
            // BillingPhoneTextBox
            // 
            this.BillingPhoneTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BillingPhoneTextBox.Name = "BillingPhoneTextBox";
            this.BillingPhoneTextBox.TabIndex = 13;
            // 
            // SiteGroupBox
            // 
            this.SiteGroupBox.Controls.Add(this.SiteTableLayoutPanel);
            this.SiteGroupBox.Location = new System.Drawing.Point(333, 3);
            this.SiteGroupBox.Name = "SiteGroupBox";
            this.SiteGroupBox.Size = new System.Drawing.Size(320, 215);
            this.SiteGroupBox.TabIndex = 1;
            this.SiteGroupBox.TabStop = false;
            this.SiteGroupBox.Text = "Site";
            // 
            // SiteTableLayoutPanel
            // 
            this.SiteTableLayoutPanel.ColumnCount = 2;
            this.SiteTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.SiteTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.SiteTableLayoutPanel.Controls.Add(this.lblSiteName, 0, 0);
            this.SiteTableLayoutPanel.Controls.Add(this.SiteNameTextBox, 1, 0);
            this.SiteTableLayoutPanel.Controls.Add(this.lblSiteAddress1, 0, 1);
            this.SiteTableLayoutPanel.Controls.Add(this.SiteAddress1TextBox, 1, 1);
            this.SiteTableLayoutPanel.Controls.Add(this.lblSiteAddress2, 0, 2);
            this.SiteTableLayoutPanel.Controls.Add(this.SiteAddress2TextBox, 1, 2);
            this.SiteTableLayoutPanel.Controls.Add(this.lblSiteCity, 0, 3);
            this.SiteTableLayoutPanel.Controls.Add(this.SiteCityTextBox, 1, 3);
            this.SiteTableLayoutPanel.Controls.Add(this.lblSiteState, 0, 4);
            this.SiteTableLayoutPanel.Controls.Add(this.SiteStateTextBox, 1, 4);
            this.SiteTableLayoutPanel.Controls.Add(this.lblSiteZip, 0, 5);
            this.SiteTableLayoutPanel.Controls.Add(this.SiteZipTextBox, 1, 5);
            this.SiteTableLayoutPanel.Controls.Add(this.lblSitePhone, 0, 6);
            this.SiteTableLayoutPanel.Controls.Add(this.SitePhoneTextBox, 1, 6);
            this.SiteTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SiteTableLayoutPanel.Location = new System.Drawing.Point(3, 16);
            this.SiteTableLayoutPanel.Name = "SiteTableLayoutPanel";
            this.SiteTableLayoutPanel.RowCount = 8;
            this.SiteTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.SiteTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.SiteTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.SiteTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.SiteTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.SiteTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.SiteTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.SiteTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.SiteTableLayoutPanel.Size = new System.Drawing.Size(314, 196);
            this.SiteTableLayoutPanel.TabIndex = 0;
            // 
            // lblSiteName
            // 
            this.lblSiteName.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblSiteName.AutoSize = true;
            this.lblSiteName.Name = "lblSiteName";
            this.lblSiteName.TabIndex = 0;
            this.lblSiteName.Text = "Name:";
            // 
            // SiteNameTextBox
            // 
            this.SiteNameTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SiteNameTextBox.Name = "SiteNameTextBox";
            this.SiteNameTextBox.TabIndex = 1;
            // 
            // lblSiteAddress1
            // 
            this.lblSiteAddress1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblSiteAddress1.AutoSize = true;
            this.lblSiteAddress1.Name = "lblSiteAddress1";
            this.lblSiteAddress1.TabIndex = 2;
            this.lblSiteAddress1.Text = "Address 1:";
            // 
            // SiteAddress1TextBox
            // 
            this.SiteAddress1TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SiteAddress1TextBox.Name = "SiteAddress1TextBox";
            this.SiteAddress1TextBox.TabIndex = 3;
            // 
            // lblSiteAddress2
            // 
            this.lblSiteAddress2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblSiteAddress2.AutoSize = true;
            this.lblSiteAddress2.Name = "lblSiteAddress2";
            this.lblSiteAddress2.TabIndex = 4;
            this.lblSiteAddress2.Text = "Address 2:";
            // 
            // SiteAddress2TextBox
            // 
            this.SiteAddress2TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SiteAddress2TextBox.Name = "SiteAddress2TextBox";
            this.SiteAddress2TextBox.TabIndex = 5;
            // 
            // lblSiteCity
            // 
            this.lblSiteCity.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblSiteCity.AutoSize = true;
            this.lblSiteCity.Name = "lblSiteCity";
            this.lblSiteCity.TabIndex = 6;
            this.lblSiteCity.Text = "City:";
            // 
            // SiteCityTextBox
            // 
            this.SiteCityTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SiteCityTextBox.Name = "SiteCityTextBox";
            this.SiteCityTextBox.TabIndex = 7;
            // 
            // lblSiteState
            // 
            this.lblSiteState.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblSiteState.AutoSize = true;
            this.lblSiteState.Name = "lblSiteState";
            this.lblSiteState.TabIndex = 8;
            this.lblSiteState.Text = "State:";
            // 
            // SiteStateTextBox
            // 
            this.SiteStateTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SiteStateTextBox.Name = "SiteStateTextBox";
            this.SiteStateTextBox.TabIndex = 9;
            // 
            // lblSiteZip
            // 
            this.lblSiteZip.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblSiteZip.AutoSize = true;
            this.lblSiteZip.Name = "lblSiteZip";
            this.lblSiteZip.TabIndex = 10;
            this.lblSiteZip.Text = "Zip:";
            // 
            // SiteZipTextBox
            // 
            this.SiteZipTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SiteZipTextBox.Name = "SiteZipTextBox";
            this.SiteZipTextBox.TabIndex = 11;
            // 
            // lblSitePhone
            // 
            this.lblSitePhone.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblSitePhone.AutoSize = true;
            this.lblSitePhone.Name = "lblSitePhone";
            this.lblSitePhone.TabIndex = 12;
            this.lblSitePhone.Text = "Phone:";
            // 
            // SitePhoneTextBox
            // 
            this.SitePhoneTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SitePhoneTextBox.Name = "SitePhoneTextBox";
            this.SitePhoneTextBox.TabIndex = 13;
            // 
            // MitigationExistsCheckBox
            // 
            this.MitigationExistsCheckBox.AutoSize = true;
            this.MitigationExistsCheckBox.Location = new System.Drawing.Point(9, 226);
            this.MitigationExistsCheckBox.Name = "MitigationExistsCheckBox";
            this.MitigationExistsCheckBox.TabIndex = 2;
            this.MitigationExistsCheckBox.Text = "A mitigation system exists";
            this.MitigationExistsCheckBox.UseVisualStyleBackColor = true;
            // 
            // MitigationWorkingCheckBox
            // 
            this.MitigationWorkingCheckBox.AutoSize = true;
            this.MitigationWorkingCheckBox.Location = new System.Drawing.Point(339, 226);
            this.MitigationWorkingCheckBox.Name = "MitigationWorkingCheckBox";
            this.MitigationWorkingCheckBox.TabIndex = 3;
            this.MitigationWorkingCheckBox.Text = "The mitigation system is working";
            this.MitigationWorkingCheckBox.UseVisualStyleBackColor = true;
            // 
            // PicturesGroupBox
            // 
            this.PicturesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PicturesGroupBox.Controls.Add(this.PicturePanel);
            this.PicturesGroupBox.Controls.Add(this.AddPictureButton);
            this.PicturesGroupBox.Location = new System.Drawing.Point(3, 255);
            this.PicturesGroupBox.Name = "PicturesGroupBox";
            this.PicturesGroupBox.Size = new System.Drawing.Size(650, 140);
            this.PicturesGroupBox.TabIndex = 4;
            this.PicturesGroupBox.TabStop = false;
            this.PicturesGroupBox.Text = "Pictures";
            // 
            // PicturePanel
            // 
            this.PicturePanel.AutoScroll = true;
            this.PicturePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PicturePanel.Location = new System.Drawing.Point(3, 16);
            this.PicturePanel.Name = "PicturePanel";
            this.PicturePanel.Size = new System.Drawing.Size(644, 121);
            this.PicturePanel.TabIndex = 0;
            // 
            // AddPictureButton
            // 
            this.AddPictureButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.AddPictureButton.Name = "AddPictureButton";
            this.AddPictureButton.Size = new System.Drawing.Size(90, 121);
            this.AddPictureButton.TabIndex = 1;
            this.AddPictureButton.Text = "Add Picture...";
            this.AddPictureButton.UseVisualStyleBackColor = true;
            // 
            // CustomerInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PicturesGroupBox);
            this.Controls.Add(this.MitigationWorkingCheckBox);
            this.Controls.Add(this.MitigationExistsCheckBox);
            this.Controls.Add(this.SiteGroupBox);
            this.Controls.Add(this.BillingGroupBox);
            this.Name = "CustomerInfo";
            this.Size = new System.Drawing.Size(660, 400);
            this.BillingTableLayoutPanel.ResumeLayout(false);
            this.BillingTableLayoutPanel.PerformLayout();
            this.BillingGroupBox.ResumeLayout(false);
            this.SiteTableLayoutPanel.ResumeLayout(false);
            this.SiteTableLayoutPanel.PerformLayout();
            this.SiteGroupBox.ResumeLayout(false);
            this.PicturesGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.GroupBox BillingGroupBox;
        private System.Windows.Forms.TableLayoutPanel BillingTableLayoutPanel;
        private System.Windows.Forms.Label lblBillingName;
        public System.Windows.Forms.TextBox BillingNameTextBox;
        private System.Windows.Forms.Label lblBillingAddress1;
        public System.Windows.Forms.TextBox BillingAddress1TextBox;
        private System.Windows.Forms.Label lblBillingAddress2;
        public System.Windows.Forms.TextBox BillingAddress2TextBox;
        private System.Windows.Forms.Label lblBillingCity;
        public System.Windows.Forms.TextBox BillingCityTextBox;
        private System.Windows.Forms.Label lblBillingState;
        public System.Windows.Forms.TextBox BillingStateTextBox;
        private System.Windows.Forms.Label lblBillingZip;
        public System.Windows.Forms.TextBox BillingZipTextBox;
        private System.Windows.Forms.Label lblBillingPhone;
        public System.Windows.Forms.TextBox BillingPhoneTextBox;
        private System.Windows.Forms.GroupBox SiteGroupBox;
        private System.Windows.Forms.TableLayoutPanel SiteTableLayoutPanel;
        private System.Windows.Forms.Label lblSiteName;
        public System.Windows.Forms.TextBox SiteNameTextBox;
        private System.Windows.Forms.Label lblSiteAddress1;
        public System.Windows.Forms.TextBox SiteAddress1TextBox;
        private System.Windows.Forms.Label lblSiteAddress2;
        public System.Windows.Forms.TextBox SiteAddress2TextBox;
        private System.Windows.Forms.Label lblSiteCity;
        public System.Windows.Forms.TextBox SiteCityTextBox;
        private System.Windows.Forms.Label lblSiteState;
        public System.Windows.Forms.TextBox SiteStateTextBox;
        private System.Windows.Forms.Label lblSiteZip;
        public System.Windows.Forms.TextBox SiteZipTextBox;
        private System.Windows.Forms.Label lblSitePhone;
        public System.Windows.Forms.TextBox SitePhoneTextBox;
        public System.Windows.Forms.CheckBox MitigationExistsCheckBox;
        public System.Windows.Forms.CheckBox MitigationWorkingCheckBox;
        private System.Windows.Forms.GroupBox PicturesGroupBox;
        public System.Windows.Forms.FlowLayoutPanel PicturePanel;
        public System.Windows.Forms.Button AddPictureButton;
    }
}
