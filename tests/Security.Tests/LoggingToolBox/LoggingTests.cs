/*
 * Checks that Logging writes each level to the log file named by its configuration and applies an
 * optional format handler. It also checks that Trace output arrives through the logging listener,
 * and that logging stays off when the configuration file is missing. Each test notes the log
 * length before logging and reads only what was appended since, so lines from earlier runs do not
 * matter.
 */
using System;
using System.Diagnostics;
using System.IO;
using SYSATRO.LoggingToolBox;
using Xunit;

namespace Security.Tests.LoggingToolBox
{
    public class LoggingTests : IDisposable
    {
        /// <summary>
        /// Log file that the test configuration writes to, next to the test binaries.
        /// </summary>
        private static readonly string LogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tests.log");

        public void Dispose()
        {
            // LogFormatHandler is static, so it is cleared after every test to keep the formatted
            // output from leaking into other tests.
            Logging.LogFormatHandler = null;
        }

        private static string LoggedSince(long start)
        {
            // The logger may still hold the file open for writing, so the read shares the file
            // with writers and deleters.
            using (FileStream stream = new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                stream.Seek(start, SeekOrigin.Begin);
                return new StreamReader(stream).ReadToEnd();
            }
        }

        private static long LogLength()
        {
            // Returns zero when no log exists yet, so reading starts at the beginning of the file
            // once it is created.
            return File.Exists(LogFile) ? new FileInfo(LogFile).Length : 0;
        }

        [Fact]
        public void EachLevelIsWrittenThroughTheConfigFileFoundByAssemblyPath()
        {
            long start = LogLength();
            Logging.LogDebug("debug one");
            Logging.LogInfo("info one");
            Logging.LogError(new InvalidOperationException("error one"));

            string logged = LoggedSince(start);
            // Lines carry the current Windows user name. The level is padded, so INFO is followed
            // by two spaces.
            string user = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
            Assert.Contains("DEBUG " + user + ": debug one", logged);
            Assert.Contains("INFO  " + user + ": info one", logged);
            Assert.Contains("ERROR " + user + ": System.InvalidOperationException: error one", logged);
        }

        [Fact]
        public void NullAndEmptyMessagesAreRejected()
        {
            Assert.Throws<ArgumentNullException>(() => Logging.LogDebug(null));
            Assert.Throws<ArgumentException>(() => Logging.LogInfo(""));
            Assert.Throws<ArgumentException>(() => Logging.LogError(""));
            Assert.Throws<ArgumentNullException>(() => Logging.LogError((Exception)null));
        }

        [Fact]
        public void FormatHandlerReplacesTheUserPrefix()
        {
            long start = LogLength();
            // The handler's return value takes the place of the user-and-message part of the line.
            Logging.LogFormatHandler = delegate(LogEventArgs e) { return "<" + e.LogString + ">"; };
            Logging.LogInfo("formatted");

            Assert.Contains("INFO  <formatted>" + Environment.NewLine, LoggedSince(start));
        }

        [Fact]
        public void TraceOutputIsLoggedAtDebug()
        {
            long start = LogLength();
            LoggingTraceListener listener = new LoggingTraceListener();
            Trace.Listeners.Add(listener);
            try
            {
                Trace.Write("traced");
            }
            finally
            {
                // Trace.Listeners is process-wide, so the listener is removed even if the write
                // throws.
                Trace.Listeners.Remove(listener);
            }
            Assert.Contains(": traced", LoggedSince(start));
        }

        [Fact]
        public void MissingConfigFileLeavesLoggingOff()
        {
            string config = Path.GetTempFileName();
            // A separate AppDomain with its own configuration file points the log configuration at
            // a file that does not exist. The static logging state therefore starts fresh in that
            // domain.
            File.WriteAllText(config, "<configuration><appSettings><add key=\"LogConfigurationFileName\" value=\"" + config + ".missing\" /></appSettings></configuration>");
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = config;
            AppDomain domain = AppDomain.CreateDomain("missing-config", null, setup);
            try
            {
                // The probe runs inside the new domain, so both the log call and the Configured
                // check see that domain's state.
                LoggingProbe probe = (LoggingProbe)domain.CreateInstanceAndUnwrap(typeof(LoggingProbe).Assembly.FullName, typeof(LoggingProbe).FullName);
                Assert.False(probe.LogAndReportConfigured());
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        /// <summary>
        /// Derives from MarshalByRefObject so the caller gets a proxy and the calls run in the
        /// other domain.
        /// </summary>
        public class LoggingProbe : MarshalByRefObject
        {
            public bool LogAndReportConfigured()
            {
                Logging.LogInfo("not logged");
                return log4net.LogManager.GetRepository().Configured;
            }
        }
    }

    public class HiPerfTimerTests
    {
        [Fact]
        public void MeasuresElapsedSecondsAndStopMeasuresAgainFromTheSameStart()
        {
            // Duration is zero before Start. Each Stop measures from the same Start, and Duration
            // holds the latest result.
            HiPerfTimer timer = new HiPerfTimer();
            Assert.Equal(0.0, timer.Duration);
            timer.Start();
            System.Threading.Thread.Sleep(50);
            double first = timer.Stop();
            System.Threading.Thread.Sleep(20);
            double second = timer.Stop();

            // The bounds leave room for sleep overshoot: 50 ms asleep must measure at least 0.045
            // s, and the extra 20 ms at least 0.015 s.
            Assert.InRange(first, 0.045, 1.0);
            Assert.InRange(second - first, 0.015, 1.0);
            Assert.Equal(second, timer.Duration);
        }
    }
}
