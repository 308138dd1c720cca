using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace RuProgressBar
{
    /// <summary>
    /// A small window with a message and a progress bar. UILogic shows it modally on a thread of its
    /// own while the main window keeps working; the main window drives it through IProgressCallback
    /// from its UI thread, so every call is handed over to the window's thread. Closing the window
    /// by hand marks the work as aborting.
    /// </summary>
    public class ProgressWindow : Form, IProgressCallback
    {
        private readonly Label m_lblText;
        private readonly ProgressBar m_progressBar;
        private readonly ManualResetEvent m_initEvent = new ManualResetEvent(false);
        private readonly ManualResetEvent m_abortEvent = new ManualResetEvent(false);
        private readonly object m_sync = new object();
        private bool m_requestClose;

        public ProgressWindow()
        {
            m_lblText = new Label { Dock = DockStyle.Top, Height = 28, TextAlign = ContentAlignment.MiddleLeft };
            m_progressBar = new ProgressBar { Dock = DockStyle.Top, Height = 22 };
            Controls.Add(m_progressBar);
            Controls.Add(m_lblText);
            Padding = new Padding(10);
            ClientSize = new Size(340, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
        }

        #region IProgressCallback

        public bool IsAborting
        {
            get { return m_abortEvent.WaitOne(0, false); }
        }

        public void Begin(int minimum, int maximum)
        {
            Run(() =>
            {
                m_progressBar.Minimum = minimum;
                m_progressBar.Maximum = maximum;
                m_progressBar.Value = minimum;
            });
        }

        public void Begin()
        {
            Run(() => m_progressBar.Value = m_progressBar.Minimum);
        }

        public void SetRange(int minimum, int maximum)
        {
            Run(() =>
            {
                m_progressBar.Minimum = minimum;
                m_progressBar.Maximum = maximum;
            });
        }

        public void SetText(string text)
        {
            Run(() => m_lblText.Text = text);
        }

        public void StepTo(int val)
        {
            Run(() => m_progressBar.Value = Math.Max(m_progressBar.Minimum, Math.Min(m_progressBar.Maximum, val)));
        }

        public void Increment(int val)
        {
            Run(() => m_progressBar.Value = Math.Max(m_progressBar.Minimum, Math.Min(m_progressBar.Maximum, m_progressBar.Value + val)));
        }

        /// <summary>
        /// Closes the window. Called before the window has appeared, it closes as soon as it does.
        /// </summary>
        public void End()
        {
            lock (m_sync)
            {
                if (m_requestClose)
                {
                    return;
                }
                m_requestClose = true;
                if (!m_initEvent.WaitOne(0, false))
                {
                    return;
                }
            }
            Run(Close);
        }

        public void DisplayControlBox()
        {
            Run(() => ControlBox = true);
        }

        #endregion

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            m_initEvent.Set();
            lock (m_sync)
            {
                if (m_requestClose)
                {
                    Close();
                }
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            lock (m_sync)
            {
                // Closed by hand rather than by End: the work is asked to stop.
                if (!m_requestClose)
                {
                    m_abortEvent.Set();
                    m_requestClose = true;
                }
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Runs the action on the window's thread once the window is up; does nothing once it is
        /// closed, or if it has not appeared within a few seconds.
        /// </summary>
        private void Run(Action action)
        {
            if (!m_initEvent.WaitOne(2000, false))
            {
                return;
            }
            try
            {
                if (IsDisposed || !IsHandleCreated)
                {
                    return;
                }
                if (InvokeRequired)
                {
                    BeginInvoke(action);
                }
                else
                {
                    action();
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
