/*
 * Two-column test summary table whose public value labels start as "..." for the owner to fill in.
 */
using System.Windows.Forms;

namespace GalteTia.RadonMonitor.GUI.UserControls
{
    public partial class TestSummary : UserControl
    {
        public TestSummary()
        {
            InitializeComponent();                            
        }
    }
}
