/*
 * Releases the main form's resources on disposal. It closes the radon device's port, disposes the
 * print document, closes the file being printed, stops FTDI monitoring and drops references to the
 * device, business layer and test objects. It then disposes the designer components and calls the
 * base dispose, and any exception raised along the way is caught and discarded.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using Telerik.WinControls;


using Telerik.WinControls.UI;
using Telerik.WinControls.Themes;

using GalteTia.Device.Interface;
using GalteTia.Device.Interface.Devices;
using FTDIDevice;


namespace GalteTia.RadonMonitor.GUI
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Each member has an explicit integer value, from 0 for Units to 3 for Duration.
        /// </summary>
        enum Command
        {
            Units = 0,
            Delay = 1,
            Interval = 2,
            Duration = 3
        };
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The cleanup below runs only on an explicit dispose and only when the designer
                // container exists; otherwise only the base dispose runs.
                if (disposing && (components != null))
                {
                    // The port is closed here, before the device reference is cleared further
                    // down.
                    if (m_RadonDevice != null)
                        m_RadonDevice.ClosePort();

                    if (m_PrintDocumentTestResults != null)
                        m_PrintDocumentTestResults.Dispose();

                    if (m_RadonDevice != null)
                        m_RadonDevice = null;

                    if (m_fileToPrint != null)
                        m_fileToPrint.Close();

                    if (m_BusinessLayer != null)
                        m_BusinessLayer = null;

                    if (mTestHeader != null)
                        mTestHeader = null;
                    if (mTest1 != null)
                        mTest1 = null;
                    if (mTest2 != null)
                        mTest2 = null;
                    if (mCF != null)
                        mCF = null;

                    if (m_ftdiNotify != null)
                    {
                        // Monitoring is stopped before the reference is dropped.
                        m_ftdiNotify.StopMonitoring();
                        m_ftdiNotify = null;
                    }
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch (Exception ex)
            { }
        }
    }
    
}
