/*
 * Configures log4net lazily and caches one logger for every caller. Configure reads the
 * application configuration file. When that yields configuration messages, it replaces the root
 * appenders with a rolling file and a System.Diagnostics trace appender, at the level set through
 * LogLevel. ApplicationName and LoggingPath are read only during that setup, so set them before
 * the first call, or before a LogLevel change clears the cache.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Config;
using log4net.Core;
using log4net.Repository.Hierarchy;

namespace GalteTia.Common.Tracing
{
    public static class Tracing
    {
        static Level level = Level.All;
        /// <summary>
        /// Null means the next Configure call runs setup again.
        /// </summary>
        private static ILog logger = null;

        /// <summary>
        /// Defines the logging levels that can be used.
        /// </summary>
        public enum LogLevels
        {
            /// <summary>
            /// Log all notifications.
            /// </summary>
            All = 0,

            /// <summary>
            /// Log Debug messages.
            /// </summary>
            Debug = 1,

            /// <summary>
            /// Log error messages.
            /// </summary>
            Error = 2,

            /// <summary>
            /// Log NO messages.
            /// </summary>
            None = 3
        }

        private static string applicationName;
        private static string loggingPath;

        /// <summary>
        /// Runs configuration up front; the returned logger is discarded.
        /// </summary>
        public static void Setup(Type type)
        {
            Tracing.Configure(type);
        }

        internal static ILog Configure(Type type)
        {
            try
            {
                // Once a logger is cached, every later call gets it back, whatever type it passes.
                if (logger == null)
                {
                    // Reads log4net settings from the application configuration file. Built-in
                    // appenders are added only when that yields configuration messages.
                    ICollection configuration = log4net.Config.XmlConfigurator.Configure();
                    logger = log4net.LogManager.GetLogger(type);
                    if (logger != null && configuration.Count > 0)
                    {
                        Hierarchy hierarchy = (Hierarchy)log4net.LogManager.GetRepository();
                        // Clearing first keeps a rerun after a LogLevel change from stacking
                        // duplicate appenders.
                        hierarchy.Root.RemoveAllAppenders();
                        hierarchy.Root.Level = level == null ? Level.Error : level;

                        RollingFileAppender fileAppender = new RollingFileAppender();
                        fileAppender.AppendToFile = true;
                        // MinimalLock opens the file only for each write, so several processes can
                        // append to one log.
                        fileAppender.LockingModel = new FileAppender.MinimalLock();
                        // Rolls at 100000 bytes and keeps 20 backups, so at most about 2.1 MB of
                        // log, 21 files of 100000 bytes.
                        fileAppender.MaxFileSize = 100000;
                        fileAppender.MaxSizeRollBackups = 20;

                        string str = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                        if (LoggingPath != null)
                            str = LoggingPath;
                        // Gives for example <AppData>\GalteTia\MyApp\Log\app.log, using the
                        // calling type's assembly name when ApplicationName is unset.
                        if (ApplicationName == null)
                            str = Path.Combine(str, "GalteTia\\" + type.Assembly.GetName().Name + "\\Log");
                        else
                            str = Path.Combine(str, "GalteTia\\" + ApplicationName + "\\Log");

                        fileAppender.File = Path.Combine(str, "app.log");

                        PatternLayout filePattern = new PatternLayout();
                        filePattern.ConversionPattern = "%date %property{log4net:HostName} %-5level [%property{UserName}] - %message%newline";
                        filePattern.ActivateOptions();
                        fileAppender.Layout = filePattern;
                        fileAppender.ActivateOptions();

                        TraceAppender traceAppender = new TraceAppender();

                        PatternLayout conversionPattern = new PatternLayout();
                        conversionPattern.ConversionPattern = "%-4timestamp %-5level %message%newline";
                        conversionPattern.ActivateOptions();
                        traceAppender.Layout = conversionPattern;
                        traceAppender.ActivateOptions();

                        // Attaches both appenders to the root, so every logger in the repository
                        // writes to the file and to the trace output.
                        BasicConfigurator.Configure(fileAppender, traceAppender);

                        // After a full setup, the cached logger is named after Tracing, not after
                        // the caller's type.
                        logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
                    }
                }
                return logger;
            }
            catch (Exception exception)
            {
                // TraceBlock's level properties turn the null returned here into false.
                Console.Write(exception.ToString());
                return null;
            }
        }

        /// <summary>
        /// LogLevels.None turns logging off, and every change forces setup to run again.
        /// </summary>
        public static Tracing.LogLevels LogLevel
        {
            get
            {
                if (level == Level.All)
                    return LogLevels.All;
                else if (level == Level.Debug)
                    return LogLevels.Debug;
                else if (level == Level.Error)
                    return LogLevels.Error;

                return LogLevels.None;
            }
            set
            {
                switch (value)
                {
                    case LogLevels.All: level = Level.All; break;
                    case LogLevels.Debug: level = Level.Debug; break;
                    case LogLevels.Error: level = Level.Error; break;
                    case LogLevels.None: level = Level.Off; break;
                    // An undefined value keeps the current level but still clears the cache.
                    default: break;
                }
                // Existing TraceBlocks keep the logger they hold. The new root level takes effect
                // only when the next Configure call reruns setup.
                logger = null;
            }
        }

        /// <summary>
        /// Folder name under GalteTia; when null, the calling type's assembly name is used.
        /// </summary>
        public static string ApplicationName
        {
            get { return applicationName; }
            set { applicationName = value; }
        }

        /// <summary>
        /// Replaces the application data folder as the base path; the GalteTia\&lt;name&gt;\Log
        /// part is still appended.
        /// </summary>
        public static string LoggingPath
        {
            get { return loggingPath; }
            set { loggingPath = value; }
        }
    }
}
