namespace GalteTia.RadonMonitor.GUI
{
	internal partial class PrintPreview
    {

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PrintPreview
            // 
            this.ClientSize = new System.Drawing.Size(468, 480);
            this.Name = "PrintPreview";
            this.ResumeLayout(false);
        }
                
    }
}
