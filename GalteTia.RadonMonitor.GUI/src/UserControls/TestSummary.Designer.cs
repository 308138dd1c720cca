namespace GalteTia.RadonMonitor.GUI.UserControls
{
    partial class TestSummary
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
            this.Test1TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblStart = new System.Windows.Forms.Label();
            this.StartTimeLabel = new System.Windows.Forms.Label();
            this.UnitsLabel = new System.Windows.Forms.Label();
            this.DelayLabel = new System.Windows.Forms.Label();
            this.DurationLabel = new System.Windows.Forms.Label();
            this.IntervalLabel = new System.Windows.Forms.Label();
            this.MeasurementsLabel = new System.Windows.Forms.Label();
            this.AverageLabel = new System.Windows.Forms.Label();
            this.EPALabel = new System.Windows.Forms.Label();
            this.lblUnits = new System.Windows.Forms.Label();
            this.lblDelayed = new System.Windows.Forms.Label();
            this.lblTestDuration = new System.Windows.Forms.Label();
            this.lblMeasurementInterval = new System.Windows.Forms.Label();
            this.lblMeasure = new System.Windows.Forms.Label();
            this.lblOverallAvg = new System.Windows.Forms.Label();
            this.lblEPA = new System.Windows.Forms.Label();
            this.TestNumberLabel = new System.Windows.Forms.Label();
            this.Test1TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Test1TableLayoutPanel
            // 
            this.Test1TableLayoutPanel.ColumnCount = 2;
            this.Test1TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Test1TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Test1TableLayoutPanel.Controls.Add(this.lblStart, 0, 1);
            this.Test1TableLayoutPanel.Controls.Add(this.StartTimeLabel, 1, 1);
            this.Test1TableLayoutPanel.Controls.Add(this.UnitsLabel, 1, 2);
            this.Test1TableLayoutPanel.Controls.Add(this.DelayLabel, 1, 3);
            this.Test1TableLayoutPanel.Controls.Add(this.DurationLabel, 1, 4);
            this.Test1TableLayoutPanel.Controls.Add(this.IntervalLabel, 1, 5);
            this.Test1TableLayoutPanel.Controls.Add(this.MeasurementsLabel, 1, 6);
            this.Test1TableLayoutPanel.Controls.Add(this.AverageLabel, 1, 7);
            this.Test1TableLayoutPanel.Controls.Add(this.EPALabel, 1, 8);
            this.Test1TableLayoutPanel.Controls.Add(this.lblUnits, 0, 2);
            this.Test1TableLayoutPanel.Controls.Add(this.lblDelayed, 0, 3);
            this.Test1TableLayoutPanel.Controls.Add(this.lblTestDuration, 0, 4);
            this.Test1TableLayoutPanel.Controls.Add(this.lblMeasurementInterval, 0, 5);
            this.Test1TableLayoutPanel.Controls.Add(this.lblMeasure, 0, 6);
            this.Test1TableLayoutPanel.Controls.Add(this.lblOverallAvg, 0, 7);
            this.Test1TableLayoutPanel.Controls.Add(this.lblEPA, 0, 8);
            this.Test1TableLayoutPanel.Controls.Add(this.TestNumberLabel, 0, 0);
            this.Test1TableLayoutPanel.Location = new System.Drawing.Point(3, 0);
            this.Test1TableLayoutPanel.Name = "Test1TableLayoutPanel";
            this.Test1TableLayoutPanel.RowCount = 12;
            this.Test1TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 13F));
            this.Test1TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Test1TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Test1TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Test1TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Test1TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Test1TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Test1TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Test1TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Test1TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Test1TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Test1TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.Test1TableLayoutPanel.Size = new System.Drawing.Size(366, 138);
            this.Test1TableLayoutPanel.TabIndex = 2;
            // 
            // lblStart
            // 
            this.lblStart.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblStart.AutoSize = true;
            this.lblStart.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStart.Location = new System.Drawing.Point(64, 13);
            this.lblStart.Name = "lblStart";
            this.lblStart.Size = new System.Drawing.Size(64, 15);
            this.lblStart.TabIndex = 23;
            this.lblStart.Text = "Start Time:";
            // 
            // StartTimeLabel
            // 
            this.StartTimeLabel.AutoSize = true;
            this.StartTimeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StartTimeLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StartTimeLabel.Location = new System.Drawing.Point(134, 13);
            this.StartTimeLabel.Name = "StartTimeLabel";
            this.StartTimeLabel.Size = new System.Drawing.Size(229, 15);
            this.StartTimeLabel.TabIndex = 24;
            this.StartTimeLabel.Text = "...";
            // 
            // UnitsLabel
            // 
            this.UnitsLabel.AutoSize = true;
            this.UnitsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UnitsLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UnitsLabel.Location = new System.Drawing.Point(134, 28);
            this.UnitsLabel.Name = "UnitsLabel";
            this.UnitsLabel.Size = new System.Drawing.Size(229, 15);
            this.UnitsLabel.TabIndex = 25;
            this.UnitsLabel.Text = "...";
            // 
            // DelayLabel
            // 
            this.DelayLabel.AutoSize = true;
            this.DelayLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DelayLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DelayLabel.Location = new System.Drawing.Point(134, 43);
            this.DelayLabel.Name = "DelayLabel";
            this.DelayLabel.Size = new System.Drawing.Size(229, 15);
            this.DelayLabel.TabIndex = 26;
            this.DelayLabel.Text = "...";
            // 
            // DurationLabel
            // 
            this.DurationLabel.AutoSize = true;
            this.DurationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DurationLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DurationLabel.Location = new System.Drawing.Point(134, 58);
            this.DurationLabel.Name = "DurationLabel";
            this.DurationLabel.Size = new System.Drawing.Size(229, 15);
            this.DurationLabel.TabIndex = 27;
            this.DurationLabel.Text = "...";
            // 
            // IntervalLabel
            // 
            this.IntervalLabel.AutoSize = true;
            this.IntervalLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.IntervalLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IntervalLabel.Location = new System.Drawing.Point(134, 73);
            this.IntervalLabel.Name = "IntervalLabel";
            this.IntervalLabel.Size = new System.Drawing.Size(229, 15);
            this.IntervalLabel.TabIndex = 28;
            this.IntervalLabel.Text = "...";
            // 
            // MeasurementsLabel
            // 
            this.MeasurementsLabel.AutoSize = true;
            this.MeasurementsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MeasurementsLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MeasurementsLabel.Location = new System.Drawing.Point(134, 88);
            this.MeasurementsLabel.Name = "MeasurementsLabel";
            this.MeasurementsLabel.Size = new System.Drawing.Size(229, 15);
            this.MeasurementsLabel.TabIndex = 29;
            this.MeasurementsLabel.Text = "...";
            // 
            // AverageLabel
            // 
            this.AverageLabel.AutoSize = true;
            this.AverageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AverageLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AverageLabel.Location = new System.Drawing.Point(134, 103);
            this.AverageLabel.Name = "AverageLabel";
            this.AverageLabel.Size = new System.Drawing.Size(229, 15);
            this.AverageLabel.TabIndex = 30;
            this.AverageLabel.Text = "...";
            // 
            // EPALabel
            // 
            this.EPALabel.AutoSize = true;
            this.EPALabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EPALabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EPALabel.Location = new System.Drawing.Point(134, 118);
            this.EPALabel.Name = "EPALabel";
            this.EPALabel.Size = new System.Drawing.Size(229, 15);
            this.EPALabel.TabIndex = 31;
            this.EPALabel.Text = "...";
            // 
            // lblUnits
            // 
            this.lblUnits.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblUnits.AutoSize = true;
            this.lblUnits.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUnits.Location = new System.Drawing.Point(91, 28);
            this.lblUnits.Name = "lblUnits";
            this.lblUnits.Size = new System.Drawing.Size(37, 15);
            this.lblUnits.TabIndex = 32;
            this.lblUnits.Text = "Units:";
            // 
            // lblDelayed
            // 
            this.lblDelayed.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblDelayed.AutoSize = true;
            this.lblDelayed.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDelayed.Location = new System.Drawing.Point(41, 43);
            this.lblDelayed.Name = "lblDelayed";
            this.lblDelayed.Size = new System.Drawing.Size(87, 15);
            this.lblDelayed.TabIndex = 33;
            this.lblDelayed.Text = "Hours Delayed:";
            // 
            // lblTestDuration
            // 
            this.lblTestDuration.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblTestDuration.AutoSize = true;
            this.lblTestDuration.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTestDuration.Location = new System.Drawing.Point(72, 58);
            this.lblTestDuration.Name = "lblTestDuration";
            this.lblTestDuration.Size = new System.Drawing.Size(56, 15);
            this.lblTestDuration.TabIndex = 34;
            this.lblTestDuration.Text = "Duration:";
            // 
            // lblMeasurementInterval
            // 
            this.lblMeasurementInterval.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblMeasurementInterval.AutoSize = true;
            this.lblMeasurementInterval.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMeasurementInterval.Location = new System.Drawing.Point(3, 73);
            this.lblMeasurementInterval.Name = "lblMeasurementInterval";
            this.lblMeasurementInterval.Size = new System.Drawing.Size(125, 15);
            this.lblMeasurementInterval.TabIndex = 35;
            this.lblMeasurementInterval.Text = "Measurement Interval:";
            // 
            // lblMeasure
            // 
            this.lblMeasure.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblMeasure.AutoSize = true;
            this.lblMeasure.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMeasure.Location = new System.Drawing.Point(40, 88);
            this.lblMeasure.Name = "lblMeasure";
            this.lblMeasure.Size = new System.Drawing.Size(88, 15);
            this.lblMeasure.TabIndex = 36;
            this.lblMeasure.Text = "Measurements:";
            // 
            // lblOverallAvg
            // 
            this.lblOverallAvg.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblOverallAvg.AutoSize = true;
            this.lblOverallAvg.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOverallAvg.Location = new System.Drawing.Point(35, 103);
            this.lblOverallAvg.Name = "lblOverallAvg";
            this.lblOverallAvg.Size = new System.Drawing.Size(93, 15);
            this.lblOverallAvg.TabIndex = 37;
            this.lblOverallAvg.Text = "Overall Average:";
            // 
            // lblEPA
            // 
            this.lblEPA.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblEPA.AutoSize = true;
            this.lblEPA.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEPA.Location = new System.Drawing.Point(51, 118);
            this.lblEPA.Name = "lblEPA";
            this.lblEPA.Size = new System.Drawing.Size(77, 15);
            this.lblEPA.TabIndex = 38;
            this.lblEPA.Text = "EPA Average:";
            // 
            // TestNumberLabel
            // 
            this.TestNumberLabel.AutoSize = true;
            this.TestNumberLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TestNumberLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TestNumberLabel.Location = new System.Drawing.Point(3, 0);
            this.TestNumberLabel.Name = "TestNumberLabel";
            this.TestNumberLabel.Size = new System.Drawing.Size(125, 13);
            this.TestNumberLabel.TabIndex = 39;
            this.TestNumberLabel.Text = "Test 1";
            // 
            // TestSummary
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.Test1TableLayoutPanel);
            this.Name = "TestSummary";
            this.Size = new System.Drawing.Size(373, 141);
            this.Test1TableLayoutPanel.ResumeLayout(false);
            this.Test1TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.TableLayoutPanel Test1TableLayoutPanel;
        private System.Windows.Forms.Label lblStart;
        public System.Windows.Forms.Label StartTimeLabel;
        public System.Windows.Forms.Label UnitsLabel;
        public System.Windows.Forms.Label DelayLabel;
        public System.Windows.Forms.Label DurationLabel;
        public System.Windows.Forms.Label IntervalLabel;
        public System.Windows.Forms.Label MeasurementsLabel;
        public System.Windows.Forms.Label AverageLabel;
        public System.Windows.Forms.Label EPALabel;
        private System.Windows.Forms.Label lblUnits;
        private System.Windows.Forms.Label lblDelayed;
        private System.Windows.Forms.Label lblTestDuration;
        private System.Windows.Forms.Label lblMeasurementInterval;
        private System.Windows.Forms.Label lblMeasure;
        private System.Windows.Forms.Label lblOverallAvg;
        private System.Windows.Forms.Label lblEPA;
        public System.Windows.Forms.Label TestNumberLabel;

    }
}
