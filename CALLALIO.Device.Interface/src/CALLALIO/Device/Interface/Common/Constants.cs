namespace CALLALIO.Device.Interface.Common
{
    public struct Constants
    {
        //device names
        public const string MANAGEQA_PROD = "MANAGE QA";
        /// <summary>
        /// Product names are plain display strings. Any comparison against them is exact and
        /// case-sensitive unless the caller chooses otherwise.
        /// </summary>
        public const string ATLAS_PROD = "ATLAS QA";
        public const string MAPCK_PROD = "MapCHECK";
        public const string PRO2_PROD = "PROFILER 2";
        public const string IVD_PROD = "IVD";
        public const string TOMO_PROD = "TomoDose";
        public const string SRSPRO_PROD = "SRS Profiler";
        public const string DQA2_PROD = "Daily QA2";
        public const string DQA3_PROD = "Daily QA3";
        public const string THREEDS_PROD = "3D Water Tank";
        public const string ONEDS_PROD = "1D Water Tank";
        public const string PCE_PROD = "PC Electrometer";

        //preferences
        public const string SAVECANC_PREF = "Save Canceled/Re-done Measurements";
        /// <summary>
        /// Preference names are full readable phrases, so renaming one changes any text keyed or
        /// displayed by it.
        /// </summary>
        public const string AUTOSIGN_PREF = "Auto Accept Measurements";
        public const string AUTOADV_PREF = "Automatic Test Advancing";

        //Function privileges
        public const string SETUP_PRIV = "Setup Functions";
        /// <summary>
        /// Function privilege names. These and the privilege names further down are distinct
        /// strings, so each can serve as a unique key.
        /// </summary>
        public const string SCHED_PRIV = "Scheduling";
        public const string ORDER_PRIV = "Ordering";
        public const string ACCREJ_PRIV = "Accept/Reject Functions";
        public const string ALLINSTS_PRIV = "All My Institutions Option";
        public const string CREATE_TASKS_PRIV = "Create Tasks";
        public const string SEND_MESSAGES_PRIV = "Send Messages";
        public const string EXPORT_DATA_PRIV = "Export Data";
        public const string RUN_REPORTS_PRIV = "Run Reports";
        public const string SETUP_REPORTS_PRIV = "Setup Reports";
        public const string DATABASE_SELECTION_PRIV = "Database Selection";
        public const string IMPORT_CAL_PRIV = "Import CAL File";
        public const string INSTITUTIONS_PRIV = "Institutions";
        public const string INVENTORY_PRIV = "Inventory";
        public const string MACHINES_PRIV = "Machines";
        public const string PERFORM_ARRAY_CALIBRATION_PRIV = "Perform Array Calibration";
        public const string PERFORM_DOSE_CALIBRATION_PRIV = "Perform Dose Calibration";
        public const string ROLES_PRIV = "Roles";
        public const string CALLALIO_DEVICE_SETUP_PRIV = "CALLALIO Device Setup";
        public const string CALLALIO_LICENSING_PRIV = "CALLALIO Licensing";
        public const string TEMPERATURE_AND_PRESSURE_CALIBRATION_PRIV = "Temperature and Pressure Calibration";
        public const string USERS_PRIV = "Users";

        /// <summary>
        /// Schedule and data-handling privilege names follow. ACCEPT_REJECT_PRIV differs from
        /// ACCREJ_PRIV above in its text.
        /// </summary>
        public const string DAILY_PRIV = "Daily";
        public const string MONTHLY_PRIV = "Monthly";
        public const string YEARLY_PRIV = "Yearly";
        public const string TEST_SETUP_PRIV = "Test Setup";
        public const string ACCEPT_REJECT_PRIV = "Accept/Reject Data";
        public const string AUTO_ACCEPT_PRIV = "Auto Accept Data";

        //Temperatures
        public const string Celsius = "C";
        /// <summary>
        /// Temperature unit symbols are single letters.
        /// </summary>
        public const string Fahrenheit = "F";
        public const string Kelvin = "K";

        //Pressures
        public const string torr = "torr";
        /// <summary>
        /// Pressure unit labels. The value of hg is "Hg" and that of mmhg is "mmHg", so the two are
        /// separate labels.
        /// </summary>
        public const string kilopascal = "kPa";
        public const string millibar = "mb";
        public const string atm = "atm";
        public const string psi = "psi";
        public const string hg = "Hg";
        public const string mmhg = "mmHg";

        //Data type keys
        public const long CUSTOM_SRC_KEY = 5;

        //Trend data types
        public const string TREND_ACCEPTED_TAG = "Accepted";
        /// <summary>
        /// Tags that sort trend data by state.
        /// </summary>
        public const string TREND_REJECTED_TAG = "Rejected";
        public const string TREND_PENDING_TAG = "Pending";
        public const string TREND_STANDARDS_TAG = "Standards";
        public const string TREND_REDOCANCEL_TAG = "RedoCancel";

        //License Constants
        public const string LICENSE_STATUS_NOACTIVTY = "NOACTIVTY";
        /// <summary>
        /// License status strings, stored in upper case exactly as written.
        /// </summary>
        public const string LICENSE_STATUS_UNLICENSED = "UNLICENSED";
        public const string LICENSE_STATUS_REQUESTED = "REQUESTED";
        public const string LICENSE_STATUS_PENDING = "PENDING";
        public const string LICENSE_STATUS_LICENSED = "LICENSED";
        public const string LICENSE_STATUS_ACTIVATED = "ACTIVATED";

        /// <summary>
        /// The activation group and the activation type share the same value, so a string
        /// comparison alone cannot tell them apart.
        /// </summary>
        public const string LICENSE_GROUP_ACTIVATION = "ACTIVATION";
        public const string LICENSE_TYPE_ACTIVATION = "ACTIVATION";

        /// <summary>
        /// LICENSE_GROUP_DEMO and DATABASE_TYPE_DEMO are both "DEMO", so they compare equal as
        /// strings.
        /// </summary>
        public const string LICENSE_GROUP_DEMO = "DEMO";
        public const string LICENSE_TYPE_DEMO_DAY = "DEMO_DAY";
        public const string LICENSE_TYPE_MACHINE = "MACHINE";
        public const string DATABASE_TYPE_PRODUCTION = "PRODUCTION";
        public const string DATABASE_TYPE_DEMO = "DEMO";
       
         /// <summary>
         /// Names of stored install-date entries for the demo and activation licenses.
         /// </summary>
         public const string LICENSE_NAME_DEMO_DATE_INSTALLED = "DEMO_DATE_INSTALLED";
     
        public const string LICENSE_NAME_ACTIVATION_DATE_INSTALLED = "ACTIVATION_DATE_INSTALLED";
        public const string LICENSE_LICENSOR_NAME_INSTALLATION = "INSTALLATION";
        /// <summary>
        /// Key name for the demo license extender entry.
        /// </summary>
        public const string LICENSE_DEMO_LICENSE_EXTENDER_KEY = "CALLALIO_DEMO_LICENSE_EXTENDER";       

        //DateTime Formats
        public const string DATETIME_LONG = "MM/dd/yyyy HH:mm:ss";
        /// <summary>
        /// In .NET custom formats, "/" is replaced by the current culture's date separator and HH
        /// is a 24-hour clock. DATETIME_DB_LONG adds milliseconds through ".fff", for example
        /// "03/07/2021 14:05:09.123".
        /// </summary>
        public const string DATETIME_DB_LONG = "MM/dd/yyyy HH:mm:ss.fff";

        //DataBase Access
        public const int DB_FALSE = 0;
        /// <summary>
        /// Integer values that stand for false and true in database fields.
        /// </summary>
        public const int DB_TRUE = 1;

        //MapCHECK test pattern size
        public const int MAPCHECK_COL = 45;
        /// <summary>
        /// A 45 by 45 grid gives 2025 cells.
        /// </summary>
        public const int MAPCHECK_ROW = 45;

        public const int MAPCHECK2_COL = 53;
        /// <summary>
        /// 53 columns by 65 rows gives 3445 cells.
        /// </summary>
        public const int MAPCHECK2_ROW = 65;

        //ArcCheck test pattern size
        public const int ARCCHECK_COL = 131;
        /// <summary>
        /// The full pattern is 131 columns by 41 rows, which is 5371 cells.
        /// </summary>
        public const int ARCCHECK_ROW = 41;

        public const int ARCCHECK_ACTUAL_COL = 66;
        /// <summary>
        /// The ACTUAL pattern is 66 by 21, which is 1386 cells.
        /// </summary>
        public const int ARCCHECK_ACTUAL_ROW = 21;

        //SRS test pattern size
        public const int SRS_X_AXIS_SIZE = 33;
        /// <summary>
        /// Per-axis point counts: 33 on X, 37 on Y, and 29 on each of the PD and ND axes.
        /// </summary>
        public const int SRS_Y_AXIS_SIZE = 37;
        public const int SRS_PD_AXIS_SIZE = 29;
        public const int SRS_ND_AXIS_SIZE = 29;
     
    }
}
