using System;
using System.Windows.Forms;
using GalteTia.CalibrationSoftware.Library;
using GalteTia.Device.Interface;
using Telerik.WinControls.Enumerations;

namespace GalteTia.RadonMonitor.GUI
{
    public partial class FormMain : Form
    {
        #region Private Methods

        /// <summary>
        /// Maps a menu index to the setting string sent to the device for the given command. An
        /// index outside a command's range, or a command with no case, yields an empty string
        /// instead of throwing, so callers must check for empty before sending.
        /// </summary>
        private string TranslateCommandIndex(Command cmdIndex, int intValue)
        {			
			// Any unexpected exception is logged and turned into an empty string, the same result
			// as an invalid index, so a caller cannot tell the two apart.
			try			
			{
                // create an exception to use as the InnerException for any errors that occur in this method
                Exception parent = new Exception("exception occured in FormMain.TranslateCommandIndex()");
                
                // save the result to be returned
                string theResult = string.Empty;

                // translate the value for the given command
                switch (cmdIndex)
                {
                    // Units accepts only 0 or 1 and passes the index through unchanged as its
                    // string.
                    case Command.Units:
                        // based on the value passed in, return the correct value
                        if (intValue == 0)
                            theResult = "0";
                        else if (1 == intValue)
                            theResult = "1";
                        else
                        {
                            // ERROR: invalid index value passed in
                            // log the exception
						    Exception invalidCommandIndex = new Exception(String.Format("Invalid index value of {0} for Command UNITS", intValue), parent);
						    // The invalid index is logged but not thrown, so the switch falls
						    // through to the empty result.
						    LogError error = new LogError();
						    error.WriteEntry(invalidCommandIndex);
                        }
                        break;
                    // Delay has three valid indexes, 0 to 2, giving 0, 12 and 24 in steps of 12.
                    case Command.Delay:
                        // based on the value passed in, return the correct value
                        if (intValue == 0)
                            theResult = "0.0";
                        else if (1 == intValue)
                            theResult = "12.0";
                        else if (2 == intValue)
                            theResult = "24.0";
                        else
                        {
                            // ERROR: invalid index value passed in
                            // log the exception
						    Exception invalidCommandIndex = new Exception(String.Format("Invalid index value of {0} for Command DELAY", intValue), parent);
						    LogError error = new LogError();
						    error.WriteEntry(invalidCommandIndex);
                        }
                        break;
                    // Index 8 gives "0.5", shorter than index 0's "1.0", so interval values do not
                    // rise with the index; adding a choice means appending after 8 or shifting
                    // every later index here.
                    case Command.Interval:
                        // based on the value passed in, return the correct value
                        if (intValue == 0)
                            theResult = "1.0";
                        else if (1 == intValue)
                            theResult = "2.0";
                        else if (2 == intValue)
                            theResult = "4.0";
                        else if (3 == intValue)
                            theResult = "8.0";
                        else if (4 == intValue)
                            theResult = "12.0";
                        else if (5 == intValue)
                            theResult = "16.0";
                        else if (6 == intValue)
                            theResult = "20.0";
                        else if (7 == intValue)
                            theResult = "24.0";
                        else if (8 == intValue)
                            theResult = "0.5";
                        else
                        {
                            // ERROR: invalid index value passed in
                            // log the exception
						    Exception invalidCommandIndex = new Exception(String.Format("Invalid index value of {0} for Command INTERVAL", intValue), parent);
						    LogError error = new LogError();
						    error.WriteEntry(invalidCommandIndex);
                        }
                        break;
                    // Duration index 0 gives "1.0", not a multiple of 12; indexes 1 to 8 step by
                    // 12 (index 4 gives "48.0"), then 9 gives "100.0" and 10 gives "999.0". The
                    // menu order must match these positions.
                    case Command.Duration:
                        // based on the value passed in, return the correct value
                        if (intValue == 0)
                            theResult = "1.0";
                        else if (1 == intValue)
                            theResult = "12.0";
                        else if (2 == intValue)
                            theResult = "24.0";
                        else if (3 == intValue)
                            theResult = "36.0";
                        else if (4 == intValue)
                            theResult = "48.0";
                        else if (5 == intValue)
                            theResult = "60.0";
                        else if (6 == intValue)
                            theResult = "72.0";
                        else if (7 == intValue)
                            theResult = "84.0";
                        else if (8 == intValue)
                            theResult = "96.0";
                        else if (9 == intValue)
                            theResult = "100.0";
                        else if (10 == intValue)
                            theResult = "999.0";
                        else
                        {
                            // ERROR: invalid index value passed in
                            // log the exception
						    Exception invalidCommandIndex = new Exception(String.Format("Invalid index value of {0} for Command DURATION", intValue), parent);
						    LogError error = new LogError();
						    error.WriteEntry(invalidCommandIndex);
                        }
                        break;
                }//end switch
				
                // return the result
                return theResult;
			}
			catch(Exception ex)
			{
				LogError myLog = new LogError();
				myLog.WriteEntry(ex);
                return string.Empty;
			}
        }

        /// <summary>
        /// Clears every display back to a new-session state; each step only blanks or resets
        /// controls and reads nothing from the device.
        /// </summary>
        private void ResetUi()
        {
            // A failure here is only logged, so the steps after the failing one are skipped and
            // the form can be left partly cleared.
            try
            {
                // clear the text box controls on the Customer Info page
                txtCompany.Text = string.Empty;
                txtAddress1.Text = string.Empty;
                txtAddress2.Text = string.Empty;
                txtCity.Text = string.Empty;
                txtState.Text = string.Empty;
                txtZIP.Text = string.Empty;
                txtPhone.Text = string.Empty;
                txtLicense.Text = string.Empty;
                txtPIN.Text = string.Empty;

                // clear the Diagnostics panel
                lblUnitID.Text = string.Empty;
                lblSerial_No.Text = string.Empty;
                lblCalFactor1.Text = string.Empty;
                lblCalFactor2.Text = string.Empty;
                lblCalFactor3.Text = string.Empty;
                lblCalFactor4.Text = string.Empty;
                lblCalFactor5.Text = string.Empty;
                lblCalFactor6.Text = string.Empty;
                lblBatteryVoltageDisplay.Text = string.Empty;
                lblCalibrationDateDisplay.Text = string.Empty;
                lblDisplayMonitorDateTime.Text = string.Empty;

                // reset the Test Summary info
                ClearTestSummary(this.Test1Summary);
                // Both test summaries and both test address panels are cleared so nothing from the
                // previous session's second test remains.
                ClearTestSummary(this.Test2Summary);

                // clear the test addresses panel
                ClearTestAddresses(this.CustomerInfoTest1);
                ClearTestAddresses(this.CustomerInfoTest2);

                // reset the status lable
                this.statusLable1.Text = string.Empty;

                // toggle the test type back to the default value
                this.MenuPrintTest1.ToggleState = ToggleState.On;
                // Test 1 on and test 2 off is the default print selection; both are set explicitly
                // so the pair is never left both on or both off.
                this.MenuPrintTest2.ToggleState = ToggleState.Off;

                // reset the charts
                this.radon1030Chart1.ResetChart();
                // The charts are reset last, after the text fields, so an exception in an earlier
                // step leaves the old chart data showing.
                this.radon1030Chart2.ResetChart();
            }
            catch (Exception ex)
            {
                LogError myLog = new LogError();
                myLog.WriteEntry(ex);
            }
        }
        #endregion
    }
}
