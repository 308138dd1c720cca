/*
 * Turns an exception into one text entry and passes it to the tracing library at error level.
 * WriteEntry joins four parts: the message chain from BuildErrorMessage, a frame list from
 * BuildStackTrace, the top-level message and the inner exception's text. It writes the entry only
 * when error tracing is enabled. WriteEntry swallows any failure, the message builders rethrow
 * theirs, and the stack builder falls back to an empty string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GalteTia.Common.Tracing;
using System.Reflection;

namespace GalteTia.CalibrationSoftware.Library
{
    public class LogError
    {
        /// <summary>
        /// Logs an error through the Trace service.
        /// </summary>
        /// <param name="exc">Exception to log</param>
        public void WriteEntry(Exception exc)
        {
            try
            {
                // The inner exception is formatted through its ToString, and a null inner leaves
                // that last part empty. If exc itself is null, reading exc.Message throws and the
                // outer catch drops the entry.
                string strErrorMessage = string.Format("{0}\n\r{1}\n\r{2}\n\r{3}", BuildErrorMessage(exc), BuildStackTrace(exc), exc.Message, exc.InnerException);

                using (TraceBlock trace = new TraceBlock(MethodBase.GetCurrentMethod()))
                {
                    if (trace.IsErrorEnabled)
                    {
                        trace.Error(strErrorMessage);
                    }

                }
            }
            catch (Exception)
            {
                // Logging must never fail the caller.
            }
        }

        /// <summary>
        /// Builds StackTrace for exeptions.
        /// </summary>
        /// <param name="exc">The exception to build stack trace for</param>
        /// <returns></returns>
        private string BuildStackTrace(Exception exc)
        {
            try
            {
                string stackTrace = "\r\n";
                StackTrace trace = new StackTrace(exc, true);
                // GetFrames returns null when the exception carries no captured stack, leaving
                // only the leading line break.
                if (trace.GetFrames() != null)
                {
                    foreach (StackFrame frame in trace.GetFrames())
                    {
                        MethodBase method = frame.GetMethod();
                        // A frame in type Parser, method Read, adds "Parser.Read()" and a line
                        // break. Any failure here, such as a frame without a reflected type, makes
                        // the whole trace empty.
                        stackTrace += string.Format("{0}.{1}()\r\n", method.ReflectedType.Name, frame.GetMethod().Name);
                    }
                }

                return stackTrace;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds error message from exception objet for Trace service
        /// </summary>
        /// <param name="exc">The exception</param>
        /// <returns></returns>
        private string BuildErrorMessage(Exception exc)
        {
            try
            {
                string message;

                if (exc != null)
                {
                    message = exc.Message;
                    if (exc.InnerException != null)
                    {
                        // Recursion indents each inner level: an outer "A" wrapping "B" yields
                        // "A", a line break, two spaces, then "B".
                        message += "\r\n  " + BuildErrorMessage(exc.InnerException);
                    }
                }
                else
                {
                    message = "Unable to build error message.  Exception object is null.";
                }

                return message;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private string BuildErrorMessage(IEnumerable<Exception> exceptions)
        {
            string message = string.Empty;
            try
            {
                foreach (Exception e in exceptions)
                {
                    // Messages are joined with no separator between exceptions, so "A" and "B"
                    // become "AB".
                    message += BuildErrorMessage(e);
                }
                return message;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
