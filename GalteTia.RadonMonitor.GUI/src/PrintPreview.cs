namespace GalteTia.RadonMonitor.GUI
{
    /// <summary>
    /// Print preview dialog used for the reports.
    /// </summary>
    internal partial class PrintPreview : System.Windows.Forms.PrintPreviewDialog
    {
        /// <summary>
        /// Designer layout is applied by InitializeComponent; this constructor does not call it, so
        /// the base dialog's own size and name stay in effect.
        /// </summary>
        public PrintPreview()
        {
        }
    }
}
