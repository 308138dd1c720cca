/*
 * Shared string and number constants: product names, preference and privilege names, temperature
 * and pressure unit codes, date-time format patterns, database flag integers, trend tags, and
 * license status, group, type and name keys. PressureType and TemperatureType pass the unit codes
 * to ConvertPressure and ConvertTemperature, so changing one of these strings changes what those
 * conversions receive. The default units in those classes, "kPa" and "C", are the same text as
 * kilopascal and Celsius here. Every member is const except DATETIMEMIN, which is static because a
 * DateTime cannot be a compile-time constant.
 */
using System;
using System.Windows.Forms;

namespace GalteTia.Device.Interface.Common
{
    public class Constants
    {
        public const string MANAGEQA_PROD = "MANAGE QA";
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

        /// <summary>
        /// DateTime cannot be declared const, so this is a static field initialized once when the
        /// class is first used; its time of day is midnight.
        /// </summary>
        public static DateTime DATETIMEMIN = new DateTime(1900, 1, 1);
        public const string SAVECANC_PREF = "Save Canceled/Re-done Measurements";
        public const string AUTOSIGN_PREF = "Auto Accept Measurements";
        public const string AUTOADV_PREF = "Automatic Test Advancing";

        /// <summary>
        /// Privilege names are plain text keys. Similar rights can have different text, such as
        /// ACCREJ_PRIV and ACCEPT_REJECT_PRIV, so two constants with similar names are not
        /// interchangeable.
        /// </summary>
        public const string SETUP_PRIV = "Setup Functions";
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

        public const string DAILY_PRIV = "Daily";
        public const string MONTHLY_PRIV = "Monthly";
        public const string YEARLY_PRIV = "Yearly";
        public const string TEST_SETUP_PRIV = "Test Setup";
        public const string ACCEPT_REJECT_PRIV = "Accept/Reject Data";
        public const string AUTO_ACCEPT_PRIV = "Auto Accept Data";

        /// <summary>
        /// Temperature unit codes that TemperatureType passes to ConvertTemperature; each is a
        /// single letter, with the case as shown.
        /// </summary>
        public const string Celsius = "C";
        public const string Fahrenheit = "F";
        public const string Kelvin = "K";

        /// <summary>
        /// Pressure unit codes that PressureType passes to ConvertPressure; kilopascal is the base
        /// unit that every PressureType unit property converts from and to.
        /// </summary>
        public const string torr = "torr";
        public const string kilopascal = "kPa";
        public const string millibar = "mb";
        public const string atm = "atm";
        public const string psi = "psi";
        public const string hg = "Hg";
        public const string mmhg = "mmHg";

        /// <summary>
        /// Custom .NET format pattern: MM is the month, dd the day, yyyy a four-digit year and HH a
        /// 24-hour clock. The '/' and ':' are replaced by the current culture's separators unless
        /// an invariant culture is used.
        /// </summary>
        public const string DATETIME_LONG = "MM/dd/yyyy HH:mm:ss";
        /// <summary>
        /// Same pattern plus .fff, three digits of milliseconds, so a time part of 13:05:09.123
        /// keeps its ".123" where DATETIME_LONG would drop it.
        /// </summary>
        public const string DATETIME_DB_LONG = "MM/dd/yyyy HH:mm:ss.fff";

        /// <summary>
        /// Integer encodings of false and true, 0 and 1.
        /// </summary>
        public const int DB_FALSE = 0;
        public const int DB_TRUE = 1;

        public const long CUSTOM_SRC_KEY = 5;

        public const string TREND_ACCEPTED_TAG = "Accepted";
        public const string TREND_REJECTED_TAG = "Rejected";
        public const string TREND_PENDING_TAG = "Pending";
        public const string TREND_STANDARDS_TAG = "Standards";
        public const string TREND_REDOCANCEL_TAG = "RedoCancel";

        // these should be kept consistent with ToString values
        // for the GalteTiaLmsBusinessServices.License.ptStatus 
        // enum
        public const string LICENSE_STATUS_NOACTIVTY = "NOACTIVTY";
        public const string LICENSE_STATUS_UNLICENSED = "UNLICENSED";
        public const string LICENSE_STATUS_REQUESTED = "REQUESTED";
        public const string LICENSE_STATUS_PENDING = "PENDING";
        public const string LICENSE_STATUS_LICENSED = "LICENSED";
        public const string LICENSE_STATUS_ACTIVATED = "ACTIVATED";

        /// <summary>
        /// Group and type share the text "ACTIVATION", so the value alone does not show which of
        /// the two keys it came from.
        /// </summary>
        public const string LICENSE_GROUP_ACTIVATION = "ACTIVATION";
        public const string LICENSE_TYPE_ACTIVATION = "ACTIVATION";

        /// <summary>
        /// LICENSE_GROUP_DEMO and DATABASE_TYPE_DEMO are both "DEMO"; the texts match, but the
        /// constants name different kinds of key.
        /// </summary>
        public const string LICENSE_GROUP_DEMO = "DEMO";
        public const string LICENSE_TYPE_DEMO_DAY = "DEMO_DAY";
        public const string LICENSE_TYPE_MACHINE = "MACHINE";

        public const string DATABASE_TYPE_PRODUCTION = "PRODUCTION";
        public const string DATABASE_TYPE_DEMO = "DEMO";

        public const string LICENSE_NAME_DEMO_DATE_INSTALLED = "DEMO_DATE_INSTALLED";
        public const string LICENSE_NAME_ACTIVATION_DATE_INSTALLED = "ACTIVATION_DATE_INSTALLED";

        public const string LICENSE_LICENSOR_NAME_INSTALLATION = "INSTALLATION";

        // This needs to match the key used in licensing server.
        public const string LICENSE_DEMO_LICENSE_EXTENDER_KEY = "CALLALIO_DEMO_LICENSE_EXTENDER";
    }
}
