/*
 * Points the static Tracing settings at a fresh folder and logs an exception through LogError. It
 * then expects exactly one app.log somewhere below that folder, containing the exception's
 * message.
 */
using System;
using System.IO;
using System.Linq;
using GalteTia.CalibrationSoftware.Library;
using GalteTia.Common.Tracing;
using Xunit;

namespace RadonMonitor.Tests
{
    public class TracingTests
    {
        [Fact]
        public void LogErrorWritesTheExceptionToTheTracingLogFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tracing-" + Guid.NewGuid().ToString("N"));
            Tracing.LoggingPath = folder;
            Tracing.ApplicationName = "TracingTests";
            Tracing.LogLevel = Tracing.LogLevels.All;

            new LogError().WriteEntry(new InvalidOperationException("monitor lost"));

            // Single fails if logging wrote no file or more than one.
            string log = Directory.GetFiles(folder, "app.log", SearchOption.AllDirectories).Single();
            Assert.Contains("monitor lost", File.ReadAllText(log));
        }
    }
}
