namespace GalteTia.RadonMonitor.GUI.UserControls
{
    partial class TestPicture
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
            this.TestPictureBox = new System.Windows.Forms.PictureBox();
            this.CaptionLabel = new System.Windows.Forms.Label();
            this.IncludeLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.TestPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // TestPictureBox
            // 
            this.TestPictureBox.BackColor = System.Drawing.SystemColors.Control;
            this.TestPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.TestPictureBox.Location = new System.Drawing.Point(4, 3);
            this.TestPictureBox.Name = "TestPictureBox";
            this.TestPictureBox.Size = new System.Drawing.Size(100, 75);
            this.TestPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.TestPictureBox.TabIndex = 1;
            this.TestPictureBox.TabStop = false;
            this.TestPictureBox.Tag = "InspectionPicture";
            this.TestPictureBox.Click += new System.EventHandler(this.TestPictureBox_Click);
            // 
            // CaptionLabel
            // 
            this.CaptionLabel.AutoSize = true;
            this.CaptionLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CaptionLabel.Location = new System.Drawing.Point(3, 79);
            this.CaptionLabel.Name = "CaptionLabel";
            this.CaptionLabel.Size = new System.Drawing.Size(65, 13);
            this.CaptionLabel.TabIndex = 6;
            this.CaptionLabel.Text = "Pic Caption";
            // 
            // IncludeLabel
            // 
            this.IncludeLabel.AutoSize = true;
            this.IncludeLabel.BackColor = System.Drawing.Color.Transparent;
            this.IncludeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IncludeLabel.ForeColor = System.Drawing.Color.ForestGreen;
            this.IncludeLabel.Location = new System.Drawing.Point(6, 48);
            this.IncludeLabel.Name = "IncludeLabel";
            this.IncludeLabel.Size = new System.Drawing.Size(98, 29);
            this.IncludeLabel.TabIndex = 8;
            this.IncludeLabel.Text = "Include";
            // 
            // TestPicture
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(240)))), ((int)(((byte)(249)))));
            this.Controls.Add(this.IncludeLabel);
            this.Controls.Add(this.CaptionLabel);
            this.Controls.Add(this.TestPictureBox);
            this.MaximumSize = new System.Drawing.Size(110, 94);
            this.MinimumSize = new System.Drawing.Size(110, 94);
            this.Name = "TestPicture";
            this.Size = new System.Drawing.Size(110, 94);
            ((System.ComponentModel.ISupportInitialize)(this.TestPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label IncludeLabel;
        public System.Windows.Forms.PictureBox TestPictureBox;
        public System.Windows.Forms.Label CaptionLabel;
    }
}
