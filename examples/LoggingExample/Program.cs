/*
 * Console example that times its own run with HiPerfTimer while logging at debug, info and error
 * level and sending Trace output to a LoggingTraceListener. It then installs a LogFormatHandler
 * that adds a [custom] prefix, which applies to the message logged after it.
 */
using System;
using System.Diagnostics;
using SYSATRO.LoggingToolBox;

namespace LoggingExample
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            HiPerfTimer timer = new HiPerfTimer();
            timer.Start();

            Logging.LogDebug("debug message");
            Logging.LogInfo("info message");
            Logging.LogError(new InvalidOperationException("error message"));

            Trace.Listeners.Add(new LoggingTraceListener());
            Trace.WriteLine("trace message");

            Logging.LogFormatHandler = delegate(LogEventArgs e) { return "[custom] " + e.LogString; };
            Logging.LogInfo("formatted message");

            Console.WriteLine("Took {0:F6} seconds", timer.Stop());
        }
    }
}
