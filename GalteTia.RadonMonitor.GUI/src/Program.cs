using System;
using System.Windows.Forms;

namespace GalteTia.RadonMonitor.GUI
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application: runs the main window.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }
    }
}
