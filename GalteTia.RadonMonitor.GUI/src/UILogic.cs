namespace GalteTia.RadonMonitor.GUI
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Printing;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;
    using GalteTia.CalibrationSoftware.Library;

    /// <summary>
    /// this the main class for handling the user interface and it's interaction with the other UI controls.
    /// </summary>
    public class UILogic
    {
        /// <summary>
        /// Only one progress window is tracked. Each RunProgress call ends the previous window
        /// before it creates a new one.
        /// </summary>
        private RuProgressBar.ProgressWindow progress;
        private FirmWareErrorCollection mCollectionByteOne;
        private FirmWareErrorCollection mCollectionByteTwo;

        private PageSetupDialog m_PageSetup;

        /// <summary>
        /// user interface logic performing data manipulation of radon monitors recorded values
        /// </summary>
        public UILogic()
        {

        }

        #region Public Properties
        /// <summary>
        /// Used to populate the error flags
        /// </summary>
        public FirmWareErrorCollection FirmwareColErrors1
        {
            get
            {
                // The first read of either error property builds both byte tables together.
                if (mCollectionByteOne == null)
                {
                    // LoadFirmwareErrors catches every exception, so the returned collection can
                    // still be partly filled if loading fails midway.
                    LoadFirmwareErrors();
                }
                return mCollectionByteOne;
            }
        }

        /// <summary>
        /// used to load the error flags for the visual device representation
        /// </summary>
        public FirmWareErrorCollection FirmwareColErrors2
        {
            get
            {
                if (mCollectionByteTwo == null)
                {
                    LoadFirmwareErrors();
                }
                return mCollectionByteTwo;
            }
        }

        /// <summary>
        /// shows the pagesetupdialog which is then used in the print preview dialog
        /// </summary>
        public PageSetupDialog PageSetup
        {
            // Every read creates a new dialog and replaces the stored one, so EventPageSetup acts
            // on whichever instance was fetched last.
            get
            {
                m_PageSetup = new PageSetupDialog();
                return m_PageSetup;
            }
        }

        
        /// <summary>
        /// used to start the splashscreen (not the progress window which is used elsewhere)
        /// </summary>
        public Thread SplashScreenThread { get; set; }

        #endregion
        #region Events
        /// <summary>
        /// Raised when the calibration of the device is past due.
        /// </summary>
        public event EventHandler<CustomEventArgs> RaiseOverDueCalibrationEvent;

        #endregion

        /// <remarks>Implemented so as to not have to reference the main form.</remarks>
        public RuProgressBar.IProgressCallback CallBack { get; set; }

        /// <summary>
        /// this value is sent in from the main form initialize location
        /// </summary>
        public int LocationX { get; set; }
        /// <summary>
        /// this value is sent in from the main form so that the splash screen form is located in the proper screen area - and not the first screen
        /// </summary>
        public int LocationY { get; set; }



        #region Public Methods
        #region Progress Meter Code

        /// <summary>
        /// launches the progress meter window
        /// </summary>
        internal void ShowProgressMeter()
        {
            
            try
            {
                // Pumps pending UI messages so the form repaints before the progress thread
                // starts.
                System.Windows.Forms.Application.DoEvents();

                //thread to interact with the progress bar form.
                SplashScreenThread = new Thread(RunProgress){Priority = ThreadPriority.Normal, IsBackground = true};
                // Runs as a background thread, so an open progress window will not keep the
                // process alive when the application exits.
                SplashScreenThread.Start();

                System.Windows.Forms.Application.DoEvents();
            }
            catch (Exception ex)
            {
                LogError stl = new LogError();
                stl.WriteEntry(ex);
            }
        }

        #endregion
        /// <summary>
        /// PageSetup must have been read at least once first, or m_PageSetup is still null here.
        /// </summary>
        internal void EventPageSetup(object sender, System.EventArgs e)
        {
            // Launch the printer page setup dialog.
            m_PageSetup.PageSettings = new PageSettings();
            // Printer and page settings are replaced with defaults on every call, so choices from
            // an earlier setup are not carried over.
            m_PageSetup.PrinterSettings = new PrinterSettings();
            m_PageSetup.ShowNetwork = false;
            m_PageSetup.ShowDialog();
        }
        /// <summary>
        /// Changes the text on the status bar.
        /// </summary>
        /// <param name="strStatus">String to display.</param>
        /// <returns>The status text.</returns>
        internal string SetStatusText(string strStatus)
        {
            try
            {
                // Only lets pending messages run. The text is handed back for the caller to
                // display.
                Application.DoEvents();
                return strStatus;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }




        /// <summary>
        /// The format differs from current culture in north america
        /// replace pCalibrationDate with local calibration date, since that 
        /// is the format required to be displayed throughout the UI.
        /// </summary>
        /// <param name="pCalibrationDateString"></param>
        /// <returns></returns>
        internal string FormatCalibratrionDate(string pCalibrationDateString)
        {
            try
            {
                // The stored date is always parsed with US rules, so month/day order does not
                // depend on the machine's culture.
                CultureInfo seenUs = new CultureInfo("en-US");
                //ensure there has been a value sent.
                if (pCalibrationDateString.Trim().Length > 0)
                {
                    DateTime dtime = System.Convert.ToDateTime(pCalibrationDateString, seenUs);
                    // Converting a DateTime with a culture returns the same value; the culture
                    // only matters later, when ToShortDateString formats it.
                    DateTime localCalibrationDate = System.Convert.ToDateTime(dtime, CultureInfo.CurrentCulture);
                    // The overdue check runs only when the current culture is en-US; on any other
                    // culture no past-due event is raised.
                    if (CultureInfo.CurrentCulture.Name == seenUs.Name)
                        CheckCalibrationDate(localCalibrationDate);
                    return localCalibrationDate.ToShortDateString();
                }
                // An empty or whitespace-only string falls back to today's date, and so does a
                // parse failure below. The caller cannot tell either case from a real calibration
                // date.
                return DateTime.Today.ToShortDateString();
            }
            catch
            {
                return DateTime.Today.ToShortDateString();
            }
        }

        

        /// <summary>
        /// this has to be done in order to trigger a notice if the device is past due - since the device has no concept of time
        /// </summary>
        /// <param name="dteCalibrationDate"></param>
        private void CheckCalibrationDate(DateTime dteCalibrationDate)
        {
            try
            {
                
                // MinValue means no calibration date is known, so no reminder is raised.
                if (dteCalibrationDate != DateTime.MinValue)
                {

                    //add 12 months to the current 
                    DateTime calibrationPlusOneYear =
                        dteCalibrationDate.AddYears(1);

                    //if the date is past a year afer the last calibration date then prompt for help
                    if (DateTime.Compare(DateTime.Today, calibrationPlusOneYear) > 0)
                    {
                        // The two sentences are joined with no space between them.
                        string crlf = "The EPA requires an annual calibration for all continuous radon monitors.";
                        crlf += "Your device is past due for service. Please return your device.";

                        OnRaiseOverDueCalibrationEvent(new CustomEventArgs("Annual Calibration Past Due", crlf));
                    }
                }
            }
            catch
            {
            }
        }
        #endregion
        #region Protected Methods

        /// <summary>
        /// this will get invoked if the calibration of the device is past due for service
        /// </summary>
        protected virtual void OnRaiseOverDueCalibrationEvent(CustomEventArgs e)
        {
            // Temporarily copy the event delegate to a local variable
            EventHandler<CustomEventArgs> handler = RaiseOverDueCalibrationEvent;

            // If there are subscribers 
            if (handler != null)
            {
                // The handler is copied to a local first, so a subscriber removed on another
                // thread cannot cause a null call between the check and the invocation.
                handler(this, e);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// this is the thread that is currenlty being used to start the progress bar
        /// </summary>
        private void RunProgress()
        {
            try
            {
                // Ends any earlier window so two progress dialogs are never open at once.
                if (progress != null)
                    progress.End();
                progress = new RuProgressBar.ProgressWindow {Text = "Working....."};
                // Places the window relative to the main form's position, so it opens on the
                // screen the form is on.
                progress.SetDesktopLocation(LocationX/3, LocationY/2);
                
                System.Windows.Forms.Application.DoEvents();
                // Begin(0, 100) runs on a pool thread while ShowDialog below blocks this thread
                // until the window closes.
                ThreadPool.QueueUserWorkItem(CalculateProgressBar, progress);
                progress.BringToFront();
                // Modal on the splash thread, which is why that thread stays alive for as long as
                // the window is shown.
                progress.ShowDialog();
            }
            catch
            {
            }
        }
        /// <summary>
        /// method called by one of the StartRadonMonitor methods in this class
        /// it will kick off another thread that allows the progress bar to launch and be 
        /// asynchronized during the data load from the device
        /// </summary>
        public void CalculateProgressBar(object status)
        {
            try
            {
                // Any argument that is not an IProgressCallback sets CallBack to null, and Begin
                // is then skipped.
                CallBack = status as RuProgressBar.IProgressCallback;
                if (CallBack != null) CallBack.Begin(0, 100);


            }
            catch
            {
                //ignore
            }
        }

        /// <summary>
        /// A custom event carrying a caption and a message to show to the user.
        /// </summary>
        public class CustomEventArgs : EventArgs
        {
            public CustomEventArgs(string strCaption, string strMessage)
            {
                this.Caption = strCaption;
                this.Message = strMessage;
            }

            public string Caption { get; set; }
            public string Message { get; set; }
        }
        #endregion

        /// <summary>
        /// Maps a device setting index to its display text. Any index outside the listed values
        /// returns an empty string, not an exception, because the throw below is caught by the
        /// method's own handler.
        /// </summary>
        public static string TranslateCommandIndex(Command cmdIndex, int intValue)
        {
            try
            {
                // Created on every call only to serve as the inner exception for an invalid index.
                Exception parentException = new Exception("exception occured in FormMain.TranslateCommandIndex()");
                string strReturnValue = string.Empty;

                #region
                // A Command value with no case here also returns an empty string.
                switch (cmdIndex)
                {
                        //Units
                        //Send: 01 00 02 00 00 00
                        //Return: 00 (no error)or error # (can safely ignore)

                        //Send: 01 00 02 01 00 00
                        //Return: 00 (no error)or error # (can safely ignore) 
                    case Command.UNITS:
                        if (intValue == 0)
                        {
                            strReturnValue = "Bq/m3";
                        }
                        else if (1 == intValue)
                        {
                            strReturnValue = "pCi/l";
                        }
                        else
                        {
                            string strMessage = string.Format("Invalid index value of {0} for Command UNITS", intValue);
                            Exception theException = new Exception(strMessage, parentException);
                            throw theException;
                        }
                        break;

                    //Hours before I start taking data
                    //Send: 01 00 BB BB VV 00
                    //VV = Data Value, BBBB = Command
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 01 0A 00 00 00
                    //Return: 00

                    //Send: 01 01 0A 01 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 01 0A 02 00 00
                    //Return: 00 (no error)or error # (can safely ignore)
                    case Command.DELAY:
                        if (intValue == 0)
                        {
                            strReturnValue = "0.0"; //min
                        }
                        else if (1 == intValue)
                        {
                            strReturnValue = "12.0"; //med
                        }
                        else if (2 == intValue)
                        {
                            strReturnValue = "24.0"; //max
                        }
                        else
                        {
                            string strMessage = string.Format("Invalid index value of {0} for Command DELAY", intValue);
                            Exception theException = new Exception(strMessage, parentException);
                            throw theException;
                        }
                        break;

                    //Measurement Interval # of Hours
                    //Send: 01 00 BB BB VV 00
                    //VV = Data Value, BBBB = Command
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 14 00 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 14 01 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 14 02 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 14 03 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 14 04 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 14 05 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 14 06 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 14 07 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 14 08 00 00
                    //Return: 00 (no error)or error # (can safely ignore)
                    case Command.INTERVAL:
                        // The index is not in ascending order of hours: 0–7 run from 1 to 24
                        // hours, and index 8 is half an hour.
                        if (intValue == 0)
                        {
                            strReturnValue = "1.0";
                        }
                        else if (1 == intValue)
                        {
                            strReturnValue = "2.0";
                        }
                        else if (2 == intValue)
                        {
                            strReturnValue = "4.0";
                        }
                        else if (3 == intValue)
                        {
                            strReturnValue = "8.0";
                        }
                        else if (4 == intValue)
                        {
                            strReturnValue = "12.0";
                        }
                        else if (5 == intValue)
                        {
                            strReturnValue = "16.0";
                        }
                        else if (6 == intValue)
                        {
                            strReturnValue = "20.0";
                        }
                        else if (7 == intValue)
                        {
                            strReturnValue = "24.0";
                        }
                        else if (8 == intValue)
                        {
                            strReturnValue = "0.5";
                        }
                        else
                        {
                            string strMessage = string.Format("Invalid index value of {0} for Command INTERVAL", intValue);
                            Exception theException = new Exception(strMessage, parentException);
                            throw theException;
                        }
                        break;

                    //Test Duration # of Hours
                    //Send: 01 00 BB BB VV 00
                    //VV = Data Value, BBBB = Command
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 1E 00 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 1E 01 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 01 1E 02 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 1E 03 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 1E 04 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 1E 05 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 1E 06 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 1E 07 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 1E 08 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 1E 09 00 00
                    //Return: 00 (no error)or error # (can safely ignore)

                    //Send: 01 00 1E 0A 00 00
                    //Return: 00 (no error)or error # (can safely ignore)
                    case Command.DURATION:
                        // Mostly 12-hour steps up to 96 hours, then 100 hours at index 9 and 999
                        // hours at index 10.
                        if (intValue == 0)
                        {
                            strReturnValue = "1.0";
                        }
                        else if (1 == intValue)
                        {
                            strReturnValue = "12.0";
                        }
                        else if (2 == intValue)
                        {
                            strReturnValue = "24.0";
                        }
                        else if (3 == intValue)
                        {
                            strReturnValue = "36.0";
                        }
                        else if (4 == intValue)
                        {
                            strReturnValue = "48.0";
                        }
                        else if (5 == intValue)
                        {
                            strReturnValue = "60.0";
                        }
                        else if (6 == intValue)
                        {
                            strReturnValue = "72.0";
                        }
                        else if (7 == intValue)
                        {
                            strReturnValue = "84.0";
                        }
                        else if (8 == intValue)
                        {
                            strReturnValue = "96.0";
                        }
                        else if (9 == intValue)
                        {
                            strReturnValue = "100.0";
                        }
                        else if (10 == intValue)
                        {
                            strReturnValue = "999.0";
                        }
                        else
                        {
                            string strMessage = string.Format("Invalid index value of {0} for Command DURATION", intValue);
                            Exception theException = new Exception(strMessage, parentException);
                            throw theException;
                        }
                        break;
                }
                #endregion

                // Every valid index sets a non-empty string, so an empty result always means the
                // index was rejected.
                return strReturnValue;
            }
            catch
            {
                return string.Empty;
            }
        }

        #region Firmware Errors
        /// <summary>
        /// Rebuilds both tables from scratch on every call, replacing earlier collections along
        /// with any DisplayError flags set on them.
        /// </summary>
        public void LoadFirmwareErrors()
        {
            try
            {
                // Byte one holds device bits 0–6 and byte two holds bits 0–7. FlagBitPosition is
                // one-based, so device bit n is stored as n+1.
                this.mCollectionByteOne = new FirmWareErrorCollection();
                this.mCollectionByteTwo = new FirmWareErrorCollection();
                //B80, Bit0, Humidity Sensor Error [1]
                FirmWareError item0 = new FirmWareError();
                item0.ErrorByteNumber = 1;
                item0.DecimalValue = 1;
                // The binary text is padded on the right, so bit value 2 becomes "10000000"; the
                // string reads with the least significant bit on the left only when the value is a
                // single set bit.
                item0.BinaryAsString = Convert.ToString(item0.DecimalValue, 2).PadRight(8, '0');
                // BinaryValue is always left at 0 here.
                item0.BinaryValue = 0;
                // Hex text has no padding or prefix, so 16 becomes "10" and 128 becomes "80".
                item0.HexValue = Convert.ToString(item0.DecimalValue, 16);
                item0.FlagBitPosition = 1;
                item0.Message = "Humidity Sensor Error 1";
                this.mCollectionByteOne.Add(item0);

                //B80, Bit1, Battery Voltage Out of Range [2]
                FirmWareError item1 = new FirmWareError();
                item1.ErrorByteNumber = 1;
                item1.DecimalValue = 2;
                item1.BinaryAsString = Convert.ToString(item1.DecimalValue, 2).PadRight(8, '0');
                item1.BinaryValue = 0;
                item1.HexValue = Convert.ToString(item1.DecimalValue, 16);
                item1.FlagBitPosition = 2;
                // This message carries an instruction not to report it, so the text itself tells
                // the user to ignore this flag.
                item1.Message = "[Battery Voltage Out of Range] DO NOT REPORT THIS ERROR";
                this.mCollectionByteOne.Add(item1);

                //B80, Bit2, Pressure Sensor Out of Range [3]
                FirmWareError item2 = new FirmWareError();
                item2.ErrorByteNumber = 1;
                item2.DecimalValue = 4;
                item2.BinaryAsString = Convert.ToString(item2.DecimalValue, 2).PadRight(8, '0');
                item2.BinaryValue = 0;
                item2.HexValue = Convert.ToString(item2.DecimalValue, 16);
                item2.FlagBitPosition = 3;
                item2.Message = "Pressure Sensor Out of Range";
                this.mCollectionByteOne.Add(item2);

                //B80, Bit3, Humidity Sensor Out of Range [4]
                FirmWareError item3 = new FirmWareError();
                item3.ErrorByteNumber = 1;
                item3.DecimalValue = 8;
                item3.BinaryAsString = Convert.ToString(item3.DecimalValue, 2).PadRight(8, '0');
                item3.BinaryValue = 0;
                item3.HexValue = Convert.ToString(item3.DecimalValue, 16);
                item3.FlagBitPosition = 4;
                item3.Message = "Humidity Sensor Out of Range";
                this.mCollectionByteOne.Add(item3);

                //B80, Bit4, SPI Port Error [5]
                FirmWareError item4 = new FirmWareError();
                item4.ErrorByteNumber = 1;
                item4.DecimalValue = 16;
                item4.BinaryAsString = Convert.ToString(item4.DecimalValue, 2).PadRight(8, '0');
                item4.BinaryValue = 0;
                item4.HexValue = Convert.ToString(item4.DecimalValue, 16);
                item4.FlagBitPosition = 5;
                item4.Message = "SPI Port Error";
                this.mCollectionByteOne.Add(item4);

                //B80, Bit5, Dead Channel [6]
                FirmWareError item5 = new FirmWareError();
                item5.ErrorByteNumber = 1;
                item5.DecimalValue = 32;
                item5.BinaryAsString = Convert.ToString(item5.DecimalValue, 2).PadRight(8, '0');
                item5.BinaryValue = 0;
                item5.HexValue = Convert.ToString(item5.DecimalValue, 16);
                item5.FlagBitPosition = 6;
                item5.Message = "Dead Channel";
                this.mCollectionByteOne.Add(item5);

                //B80, Bit6, Memory Error [7]
                FirmWareError item6 = new FirmWareError();
                item6.ErrorByteNumber = 1;
                item6.DecimalValue = 64;
                item6.BinaryAsString = Convert.ToString(item6.DecimalValue, 2).PadRight(8, '0');
                item6.BinaryValue = 0;
                item6.HexValue = Convert.ToString(item6.DecimalValue, 16);
                item6.FlagBitPosition = 7;
                item6.Message = "Memory Error";
                this.mCollectionByteOne.Add(item6);

                // ----

                //B81, Bit0. Test1 Interval Alpha Count Overflow[8]
                FirmWareError item7 = new FirmWareError();
                item7.ErrorByteNumber = 2;
                item7.DecimalValue = 1;
                item7.BinaryAsString = Convert.ToString(item7.DecimalValue, 2).PadRight(8, '0');
                item7.BinaryValue = 0;
                item7.HexValue = Convert.ToString(item7.DecimalValue, 16);
                item7.FlagBitPosition = 1;
                item7.Message = "Test1 Interval Alpha Count Overflow";
                this.mCollectionByteTwo.Add(item7);


                //B81, Bit1. Test1 Hourly Alpha Count Overflow [9]
                FirmWareError item8 = new FirmWareError();
                item8.ErrorByteNumber = 2;
                item8.DecimalValue = 2;
                item8.BinaryAsString = Convert.ToString(item8.DecimalValue, 2).PadRight(8, '0');
                item8.BinaryValue = 0;
                item8.HexValue = Convert.ToString(item8.DecimalValue, 16);
                item8.FlagBitPosition = 2;
                item8.Message = "Test1 Hourly Alpha Count Overflow";
                this.mCollectionByteTwo.Add(item8);


                //B81, Bit2. Test2 Interval Alpha Count Overflow[10]
                FirmWareError item9 = new FirmWareError();
                item9.ErrorByteNumber = 2;
                item9.DecimalValue = 4;
                item9.BinaryAsString = Convert.ToString(item9.DecimalValue, 2).PadRight(8, '0');
                item9.BinaryValue = 0;
                item9.HexValue = Convert.ToString(item9.DecimalValue, 16);
                item9.FlagBitPosition = 3;
                item9.Message = "Test2 Interval Alpha Count Overflow";
                this.mCollectionByteTwo.Add(item9);


                //B81, Bit3. Test2 Hourly Alpha Count Overflow[11]
                FirmWareError item10 = new FirmWareError();
                item10.ErrorByteNumber = 2;
                item10.DecimalValue = 8;
                item10.BinaryAsString = Convert.ToString(item10.DecimalValue, 2).PadRight(8, '0');
                item10.BinaryValue = 0;
                item10.HexValue = Convert.ToString(item10.DecimalValue, 16);
                item10.FlagBitPosition = 4;
                item10.Message = "Test2 Hourly Alpha Count Overflow";
                this.mCollectionByteTwo.Add(item10);

                //B81, Bit4. High Voltage Out of Range[12]
                FirmWareError item11 = new FirmWareError();
                item11.ErrorByteNumber = 2;
                item11.DecimalValue = 16;
                item11.BinaryAsString = Convert.ToString(item11.DecimalValue, 2).PadRight(8, '0');
                item11.BinaryValue = 0;
                item11.HexValue = Convert.ToString(item11.DecimalValue, 16);
                item11.FlagBitPosition = 5;
                item11.Message = "High Voltage Out of Range";
                this.mCollectionByteTwo.Add(item11);


                //B81, Bit5. High Voltage Out of Range[13]
                FirmWareError item12 = new FirmWareError();
                item12.ErrorByteNumber = 2;
                item12.DecimalValue = 32;
                item12.BinaryAsString = Convert.ToString(item12.DecimalValue, 2).PadRight(8, '0');
                item12.BinaryValue = 0;
                item12.HexValue = Convert.ToString(item12.DecimalValue, 16);
                item12.FlagBitPosition = 6;
                item12.Message = "High Voltage Out of Range";
                this.mCollectionByteTwo.Add(item12);


                //B81, Bit6. Interboard comm error[14]
                FirmWareError item13 = new FirmWareError();
                item13.ErrorByteNumber = 2;
                item13.DecimalValue = 64;
                item13.BinaryAsString = Convert.ToString(item13.DecimalValue, 2).PadRight(8, '0');
                item13.BinaryValue = 0;
                item13.HexValue = Convert.ToString(item13.DecimalValue, 16);
                item13.FlagBitPosition = 7;
                item13.Message = "Interboard comm error";
                this.mCollectionByteTwo.Add(item13);

                //B81, Bit7. Interboard comm error[15]
                FirmWareError item14 = new FirmWareError();
                item14.ErrorByteNumber = 2;
                item14.DecimalValue = 128;
                item14.BinaryAsString = Convert.ToString(item14.DecimalValue, 2).PadRight(8, '0');
                item14.BinaryValue = 0;
                item14.HexValue = Convert.ToString(item14.DecimalValue, 16);
                item14.FlagBitPosition = 8;
                item14.Message = "Interboard comm error";
                this.mCollectionByteTwo.Add(item14);

            }
            catch (Exception)
            {
                //ignore
            }
        }



        /// <summary>
        /// Only provides a named type for a list of FirmWareError; it adds no behaviour.
        /// </summary>
        public class FirmWareErrorCollection : List<FirmWareError> { }
        
        /// <summary>
        /// used to temporarily store values for error flags reported by the device
        /// </summary>
        public class FirmWareError
        {
            public string Message { get; set; }
            public string BinaryAsString { get; set; }
            /// <summary>
            /// Always 0 as loaded by LoadFirmwareErrors; DecimalValue holds the flag's mask.
            /// </summary>
            public byte BinaryValue { get; set; }
            public int DecimalValue { get; set; }
            public string HexValue { get; set; }
            public int FlagBitPosition { get; set; }
            /// <summary>
            /// Never set by LoadFirmwareErrors, so it stays false until another caller sets it.
            /// </summary>
            public bool DisplayError { get; set; }
            public int ErrorByteNumber { get; set; }

        }
        #endregion

        /// <summary>
        /// enum of the piece of data being changed on the device
        /// </summary>
        public enum Command
        {
            /// <summary>
            /// The order gives the underlying int values 0–3, so reordering changes the value of
            /// any Command stored or passed as a number.
            /// </summary>
            UNITS,
            DELAY,
            INTERVAL,
            DURATION
        }
    }
}
