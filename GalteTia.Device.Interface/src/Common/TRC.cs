using System;
using System.IO;
using System.Threading;

namespace GalteTia.Device.Interface.Common
{
    /// <summary>
    /// <para>A class used to encapsulate tracing and debugging</para>
    /// </summary>
    public abstract class TRC
    {
        /// <summary>
        /// <para>Class variables</para>
        /// </summary>
        private static bool _traceEnabled = false;
        /// <summary>
        /// The listener owns the StreamWriter opened in EnableTracing, so closing it also closes
        /// the file.
        /// </summary>
        private static System.Diagnostics.TextWriterTraceListener _twtl;

        /// <summary>
        /// <para>Retrieves the trace writer</para>
        /// </summary>
        public static System.Diagnostics.TextWriterTraceListener TraceWriter
        {
            get { return _twtl; }
        }

        /// <summary>
        /// <para>Retrieves the trace enabled flag</para>
        /// </summary>
        public static Boolean TraceEnabled
        {
            get { return _traceEnabled; }
        }

        /// <summary>
        /// <para>Turns on tracing to file</para>
        /// </summary>
        /// <param name="filename">name of file to trace to</param>
        public static void EnableTracing(String filename)
        {
            // The file is opened with append false, so each call truncates any earlier trace of
            // that name.
            _traceEnabled = true;
            //Create a writer as output
            var myStream = new StreamWriter(Path.GetFullPath(filename), false);

            // Create and set up a new TextWriterTraceListener.
            _twtl = new System.Diagnostics.TextWriterTraceListener(myStream);

            // The listener is added to the global Trace collection, so other Trace output in the
            // process also reaches this file.
            System.Diagnostics.Trace.Listeners.Add(_twtl);
        }

        /// <summary>
        /// <para>Turns off tracing</para>
        /// </summary>
        public static void DisableTracing()
        {
            // The flag is never cleared here, so the trace methods still report tracing as enabled
            // and keep writing to the closed listener.
            if (_traceEnabled)
            {
                _twtl.Close();
                System.Diagnostics.Trace.Listeners.Remove(_twtl);
            }
        }

        /// <summary>
        /// <para>Method enter tracing</para>
        /// </summary>
        /// <param name="method">the method being entered</param>
        public static void MODULE_INIT(String method)
        {
            if (TraceEnabled)
            {
                // This overload writes the category (thread, time and method) first, then the
                // message.
                TraceWriter.WriteLine(" Enter.", ThreadTime() + method);
                // Flushing after every line keeps the file complete if the process stops suddenly,
                // at the cost of a write per call.
                System.Diagnostics.Trace.Flush();
            }
        }

        /// <summary>
        /// <para>Method exit tracing</para>
        /// </summary>
        /// <param name="method">the method being exited</param>
        public static void MODULE_EXIT(String method)
        {
            if (TraceEnabled)
            {
                TraceWriter.WriteLine(" Exit.", ThreadTime() + method);
                System.Diagnostics.Trace.Flush();
            }
        }

        /// <summary>
        /// <para>Trace point</para>
        /// </summary>
        /// <param name="method">the method on the stack</param>
        /// <param name="output">the text to display</param>
        public static void TRACE(String method, String output)
        {
            if (TraceEnabled)
            {
                TraceWriter.WriteLine(output, ThreadTime() + method);
                System.Diagnostics.Trace.Flush();
            }
        }

        /// <summary>
        /// <para>Retrieves the current time</para>
        /// </summary>
        /// <returns></returns>
        private static String Time()
        {
            return " " + System.DateTime.Now.ToShortTimeString() + " ";
        }

        /// <summary>
        /// <para>retrieves the thread Id</para>
        /// </summary>
        /// <returns></returns>
        private static String ThreadId()
        {
            return "[" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + "]";
        }

        /// <summary>
        /// <para>retrieves the time and the thread id</para>
        /// </summary>
        /// <returns></returns>
        private static String ThreadTime()
        {
            // The hh format is a 12-hour clock with no AM/PM, so morning and evening entries look
            // the same.
            return "[" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString()
                + "] " + System.DateTime.Now.ToString("hh:mm:ss") + " ";
        }
    }
}
