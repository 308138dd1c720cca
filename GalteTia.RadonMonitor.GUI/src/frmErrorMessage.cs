/*
 * Shows one exception, or a collection of exceptions under a caller-supplied description, in a
 * read-only rich text box with a bold blue heading above regular black detail text. Each
 * constructor styles text by setting the selection color and font and then assigning SelectedText,
 * so each style applies only to the text inserted after it. Messages come from a recursive walk of
 * inner exceptions. The Save menu item only sets DialogResult to OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using Telerik.WinControls.UI;
using GalteTia.Device;

namespace GalteTia.RadonMonitor.GUI
{
    public partial class frmErrorMessage : RadForm
    {
        #region Constructors --------------------
        public frmErrorMessage(Exception exc)
        {
            InitializeComponent();
            // Style must be set before SelectedText is assigned, because inserted text takes the
            // current selection style; the order of these pairs decides which part is bold.
            m_txtError.SelectionColor = Color.Blue;
            m_txtError.SelectionFont = new Font(m_txtError.SelectionFont.FontFamily, m_txtError.SelectionFont.Size, FontStyle.Bold);
            m_txtError.SelectedText = BuildErrorMessage(exc);
            m_txtError.SelectionColor = Color.Black;
            m_txtError.SelectionFont = new Font(m_txtError.SelectionFont.FontFamily, m_txtError.SelectionFont.Size, FontStyle.Regular);
            // This line break plus the trace's own leading break leaves a blank line between
            // message and trace.
            m_txtError.SelectedText = "\r\n" + BuildStackTrace(exc);
        }

        public frmErrorMessage(ExceptionCollection exceptions, string strErrorDescription)
        {
            InitializeComponent();
            m_txtError.SelectionColor = Color.Blue;
            m_txtError.SelectionFont = new Font(m_txtError.SelectionFont.FontFamily, m_txtError.SelectionFont.Size, FontStyle.Bold);
            m_txtError.SelectedText = strErrorDescription;
            m_txtError.SelectionColor = Color.Black;
            m_txtError.SelectionFont = new Font(m_txtError.SelectionFont.FontFamily, m_txtError.SelectionFont.Size, FontStyle.Regular);
            m_txtError.SelectedText = "\r\n" + BuildErrorMessage(exceptions);
            Icon = Icon.FromHandle(GalteTia.RadonMonitor.GUI.Properties.Resources.information2.GetHicon());
        }
        #endregion

        #region Private Methods -----------------
        /// <summary>
        /// Recurses through InnerException, putting each inner message on a new line indented by
        /// two spaces, so outer "A" with inner "B" gives "A\r\n  B"; null yields a fixed notice.
        /// </summary>
        private string BuildErrorMessage(Exception exc)
        {
            string strMsg = null;

            if (exc != null)
            {
                strMsg = exc.Message;

                if (exc.InnerException != null)
                {
                    strMsg += "\r\n  " + BuildErrorMessage(exc.InnerException);
                }
            }
            else
            {
                strMsg = "Unable to build error message.  Exception object is null.";
            }

            return strMsg;
        }

        private string BuildErrorMessage(ExceptionCollection exceptions)
        {
            string strMsg = "";

            // Messages of separate exceptions are joined with no separator between them.
            foreach (Exception exc in exceptions)
            {
                strMsg += BuildErrorMessage(exc);
            }

            return strMsg;
        }

        private string BuildStackTrace(Exception exc)
        {
            string strMsg = "\r\n";
            // Only the type and method name of each frame are printed.
            StackTrace st = new StackTrace(exc, true);

            // GetFrames can return null when no frames were captured, such as for an exception
            // that was never thrown.
            if (st.GetFrames() != null)
            {
                foreach (StackFrame sf in st.GetFrames())
                {
                    MethodBase mb = sf.GetMethod();
                    strMsg += String.Format("{0}.{1}()\r\n", mb.ReflectedType.Name, sf.GetMethod().Name);
                }
            }

            return strMsg;
        }
        #endregion

        #region Event Handlers ------------------
        private void m_wb_OptionsClick(object sender, EventArgs e)
        {

        }

        private void m_wb_CloseClick(object sender, EventArgs e)
        {
            Close();
        }

        private void m_btnSave_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
        #endregion
    }
}
