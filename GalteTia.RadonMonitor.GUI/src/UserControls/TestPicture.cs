/*
 * Fixed-size picture thumbnail with a caption and an overlaid Include/Exclude label; clicking the
 * picture flips that choice, and the result is exposed through IncludePrint.
 */
using System;
using System.Windows.Forms;

namespace GalteTia.RadonMonitor.GUI.UserControls
{
    public partial class TestPicture : UserControl
    {
        public TestPicture()
        {
            InitializeComponent();
            // Parenting the label to the picture box lets its transparent background show the
            // image beneath it.
            IncludeLabel.Parent = TestPictureBox;
            IncludeLabel.BackColor = System.Drawing.Color.Transparent;

        }

        private void TestPictureBox_Click(object sender, EventArgs e)
        {            
            // The border style holds the state: Fixed3D means included and FixedSingle means
            // excluded, and the next lines derive from it.
            TestPictureBox.BorderStyle = TestPictureBox.BorderStyle == BorderStyle.Fixed3D ? BorderStyle.FixedSingle : BorderStyle.Fixed3D; 
            IncludeLabel.Text = TestPictureBox.BorderStyle == BorderStyle.Fixed3D ? "Include" : "Exclude";
            IncludeLabel.ForeColor = TestPictureBox.BorderStyle == BorderStyle.Fixed3D ? System.Drawing.Color.Green : System.Drawing.Color.Red;
            IncludePrint = TestPictureBox.BorderStyle == BorderStyle.Fixed3D ? true : false;
        }

        public bool IncludePrint { get; set; }
    }
}
