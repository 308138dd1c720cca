/*
 * Brackets one method call in the log: construction writes a debug line "==> Class.Method()" and
 * Dispose writes "<== Class.Method()", so a using block frames the method's body. The logger comes
 * from Tracing.Configure, which sets up logging on first use and then hands out one cached logger.
 * In between, the Debug, Info, Warn, Error and Fatal overloads pass straight to that logger.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using log4net;

namespace GalteTia.Common.Tracing
{
    public class TraceBlock : IDisposable
    {
        /// <summary>
        /// Null when Tracing.Configure threw during setup.
        /// </summary>
        private ILog log = null;
        /// <summary>
        /// The traced method; when null, no entry or exit line is written.
        /// </summary>
        internal MethodBase m_Base = null;
        /// <summary>
        /// Tracing caches its logger, so the type chosen here can affect the logger only on the
        /// first configuration after a reset.
        /// </summary>
        public TraceBlock(MethodBase CurrentMethod)
        {
            this.m_Base = CurrentMethod;
            Type tp;
            if (m_Base != null)
            {
                tp = m_Base.DeclaringType;
            }
            else
            {
                tp = typeof(TraceBlock);
            }
            log = Tracing.Configure(tp);
            this.TraceMethodStart(CurrentMethod);
        }

        /// <summary>
        /// Writes the exit line that matches the constructor's entry line.
        /// </summary>
        public void Dispose()
        {
            if (m_Base != null)
            {
                TraceMethodEnd(m_Base);
            }
        }
        /// <summary>
        /// This and the four level checks below catch any exception, including one caused by a null
        /// log, and report false, so a guard using them never throws.
        /// </summary>
        public bool IsDebuggingEnabled
        {
            get
            {
                try
                {
                    return log.IsDebugEnabled;
                }
                catch
                {
                    return false;
                }
            }
        }
        public bool IsInfoEnabled
        {
            get
            {
                try
                {
                    return log.IsInfoEnabled;
                }
                catch
                {
                    return false;
                }
            }
        }
        public bool IsWarnEnabled
        {
            get
            {
                try
                {
                    return log.IsWarnEnabled;
                }
                catch
                {
                    return false;
                }
            }
        }
        public bool IsErrorEnabled
        {
            get
            {
                try
                {
                    return log.IsErrorEnabled;
                }
                catch
                {
                    return false;
                }
            }
        }
        public bool IsFatalEnabled
        {
            get
            {
                try
                {
                    return log.IsFatalEnabled;
                }
                catch
                {
                    return false;
                }
            }
        }
        public void Debug(string message)
        {
            log.Debug(message);
        }
        public void Debug(string message, Exception exception)
        {
            log.Debug(message, exception);
        }
        /// <summary>
        /// Follows string.Format rules through log4net's DebugFormat; the Info, Error, Warn and
        /// Fatal format overloads work the same way.
        /// </summary>
        public void Debug(string format, params object[] args)
        {
            log.DebugFormat(format, args);
        }

        public void Debug(object message)
        {
            log.Debug(message);
        }

        /// <summary>
        /// Prefix "==&gt;", class "Orders" and method "Load" give "==&gt; Orders.Load()"; an empty
        /// class gives "==&gt; Load()". Three string arguments bind here and not to Debug(string,
        /// params object[]), because C# prefers an overload that needs no params expansion.
        /// </summary>
        internal void Debug(string strPrefix, string strClass, string strMethod)
        {
            if (strClass.Length > 0)
                Debug(string.Format("{2} {0}.{1}()", strClass, strMethod, strPrefix));
            else
                Debug(string.Format("{0} {1}()", strPrefix, strMethod));
        }
        public void Info(string message)
        {
            log.Info(message);
        }
        public void Info(string message, Exception exception)
        {
            log.Info(message, exception);
        }
        public void Info(string format, params object[] args)
        {
            log.InfoFormat(format, args);
        }
        public void Info(object message)
        {
            log.Info(message);
        }
        public void Error(string message)
        {
            log.Error(message);
        }
        public void Error(string message, Exception exception)
        {
            log.Error(message, exception);
        }
        public void Error(string format, params object[] args)
        {
            log.ErrorFormat(format, args);
        }
        public void Error(object message)
        {
            log.Error(message);
        }
        public void Warn(string message)
        {
            log.Warn(message);
        }
        public void Warn(string message, Exception exception)
        {
            log.Warn(message, exception);
        }
        public void Warn(string format, params object[] args)
        {
            log.WarnFormat(format, args);
        }
        public void Warn(object message)
        {
            log.Warn(message);
        }
        public void Fatal(string message)
        {
            log.Fatal(message);
        }
        public void Fatal(string message, Exception exception)
        {
            log.Fatal(message, exception);
        }
        public void Fatal(string format, params object[] args)
        {
            log.FatalFormat(format, args);
        }
        public void Fatal(object message)
        {
            log.Fatal(message);
        }
        /// <summary>
        /// Only the entry side checks for null; on the exit side, Dispose checks m_Base first.
        /// </summary>
        internal void TraceMethodStart(MethodBase currentmethod)
        {
            if (currentmethod != null)
            {
                Debug("==>", currentmethod.DeclaringType.Name, currentmethod.Name);
            }
        }

        internal void TraceMethodEnd(MethodBase CurrentMethod)
        {
            Debug("<==", CurrentMethod.DeclaringType.Name, CurrentMethod.Name);
        }
    }
}
