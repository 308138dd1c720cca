using System.Windows.Forms;

namespace GalteTia.RadonMonitor.GUI.UserControls
{
    /// <summary>
    /// Billing and site details of one test's customer, the mitigation answers and the test
    /// pictures. PicturePanel holds only TestPicture controls; the first one is the report cover.
    /// </summary>
    public partial class CustomerInfo : UserControl
    {
        public CustomerInfo()
        {
            InitializeComponent();
        }
    }
}
