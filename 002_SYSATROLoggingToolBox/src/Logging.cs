using System;
using log4net.Config;
using log4net;

namespace SYSATRO.LoggingToolBox
{
    /// <summary>
    /// This class exposes all logging functions to the rest of the assemblies
    /// </summary>
    public static class Logging
    {
        /// <summary>
        /// When set, this delegate replaces the default user and address prefix for every message;
        /// it is read on each call, so it can be swapped at runtime.
        /// </summary>
        public static FormatLogString LogFormatHandler;
     
        
        /// <summary>
        /// All logging calls are done through this singleton log4net logger
        /// It is initialized in the static constructor from the XML file configured in app.config
        /// </summary>
        private static ILog Log = null;

        /// <summary>
        /// Static Logging Class constructor
        /// </summary>
        static Logging()
        {
            // Any failure here, including a missing file or a bad path, is caught below, so the
            // type still initializes and Log stays null; every Log* method then silently does
            // nothing.
            try
            {
                // See if a custom logger was configured
                string configFileName = System.Configuration.ConfigurationManager.AppSettings.Get("LogConfigurationFileName");

                // Initialize logging target if the AppSetting is found
                if (string.IsNullOrEmpty(configFileName))
                {
                    // With no AppSetting the configuration is read from this fixed path.
                    configFileName = "C:/Logging.config";
                }
                else if (configFileName.StartsWith("[AssemblyPath]", StringComparison.InvariantCultureIgnoreCase))
                {
                    string appLocation = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                    // The token is matched in any letter case, as by the StartsWith test above.
                    configFileName = appLocation + configFileName.Substring("[AssemblyPath]".Length);
                }

                // Try to load the configuration file
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(configFileName);

                // Check file existence
                if (!fileInfo.Exists)
                    throw new ApplicationException("Log configuration file does not exist at path: " + configFileName);

                // Configure and watch the XML config file
                XmlConfigurator.ConfigureAndWatch(fileInfo);
                
                // Load the Log Adapter on the global file appender
                Log = LogManager.GetLogger("SysatroLogging");
            }
            catch (Exception ex)
            {
                // Reporting goes to the event log because the logger itself is what failed to
                // start.
                WriteToEventLog("Unable to start logging: " + ex.ToString());
            }
        }

        /// <summary>
        /// Logs a debug message to the LOG file.
        /// This method only logs if the Log Level is set for DEBUG.
        /// </summary>
        /// <param name="debugString">String containing a message to be logged.</param>
        public static void LogDebug(string debugString)
        {
            // Null and empty messages are rejected even when logging is disabled, so bad input
            // surfaces regardless of configuration.
            if (debugString == null)
                throw new ArgumentNullException("debugString");

            if (string.IsNullOrEmpty(debugString))
                throw new ArgumentException("Parameter cannot be empty", "debugString");

            // If an error occurred during static construction, do not attempt to log
            // Also, if the specific log level is not activated, then avoid logging this message
            if (Log != null)
            {
                // The level check avoids building the formatted string, which reads HTTP and
                // Windows identity, when DEBUG is off.
                if (Log.IsDebugEnabled)
                    Log.Debug(DefaultLogString(debugString));
            }
        }

        /// <summary>
        /// Logs an informative message to the LOG file.
        /// This method only logs if the Log Level is set for INFO.
        /// </summary>
        /// <param name="infoString">String containing a message to be logged.</param>
        public static void LogInfo(string infoString)
        {
            if (infoString == null)
                throw new ArgumentNullException("infoString");

            if (string.IsNullOrEmpty(infoString))
                throw new ArgumentException("Parameter cannot be empty", "infoString");

            // If an error occurred during static construction, do not attempt to log
            // Also, if the specific log level is not activated, then avoid logging this message
            if (Log != null)
            {
                // Checked first so the message is formatted only when INFO is on.
                if (Log.IsInfoEnabled)
                    Log.Info(DefaultLogString(infoString));
            }
        }

        /// <summary>
        /// Logs an error message to the LOG file.
        /// This method only logs if the Log Level is set for ERROR.
        /// </summary>
        /// <param name="errorString">String containing a message to be logged.</param>
        public static void LogError(string errorString)
        {
            if (errorString == null)
                throw new ArgumentNullException("errorString");

            if (string.IsNullOrEmpty(errorString))
                throw new ArgumentException("Parameter cannot be empty", "errorString");

            // If an error occurred during static construction, do not attempt to log
            // Also, if the specific log level is not activated, then avoid logging this message
            if (Log != null)
            {
                // Checked first so the message is formatted only when ERROR is on.
                if (Log.IsErrorEnabled)
                    Log.Error(DefaultLogString(errorString));
            }
        }

        /// <summary>
        /// Logs an exception message to the LOG file.
        /// This method only logs if the Log Level is set for ERROR.
        /// </summary>
        /// <param name="ex"></param>
        public static void LogError(Exception ex)
        {
            if (ex == null)
                throw new ArgumentNullException("ex");

            // The full ToString output, including stack trace and inner exceptions, is logged as
            // one message.
            LogError(ex.ToString());
        }

        /// <summary>
        /// Writes and error message to the event viewer application log,
        /// with the message given.  This is useful to log errors that
        /// the logging class itself can't log (like errors in static ctor)
        /// </summary>
        /// <param name="message"></param>
        private static void WriteToEventLog(string message)
        {
            try
            {
                // Writing under a source that is not yet registered may need the right to create
                // it, which is why any failure is swallowed below.
                System.Diagnostics.EventLog eventLog = new System.Diagnostics.EventLog();
                eventLog.Source = "SYSATRO Logging Toolbox";
                eventLog.WriteEntry(message, System.Diagnostics.EventLogEntryType.Warning);
            }
            catch
            {
                // If I can't (e.g. not an admin) log here, don't worry.
            }
        }

        /// <summary>
        /// Format the log string to display
        /// </summary>
        /// <param name="logString"></param>
        /// <returns></returns>
        private static string DefaultLogString(string logString)
        { 
             if (logString == null)
                throw new ArgumentNullException("logString");

            if (string.IsNullOrEmpty(logString))
                throw new ArgumentException("Parameter cannot be empty", "logString");

            // If no custom format handler is defined, use the below logic to format the default debug string
            if (LogFormatHandler == null)
            {
                // Print the User Identity + Client IP + Message
                string user = "N/A";
                // Stays empty outside a web request, so the message then starts directly with the
                // user name.
                string ipAddress = string.Empty;

                // Add user Information if HTTP User is presented
                if (System.Web.HttpContext.Current != null)
                {
                    // The web user is taken first; a Windows identity found below is used only
                    // when there is none.
                    if (System.Web.HttpContext.Current.User != null)
                        user = System.Web.HttpContext.Current.User.Identity.Name;

                    if (System.Web.HttpContext.Current.Request != null)
                       ipAddress = string.Format("{0} ", System.Web.HttpContext.Current.Request.UserHostAddress);
                }

                // Add Local Windows User if presented
                System.Security.Principal.WindowsIdentity windowsIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
                // A Windows identity names the user only when no web user was found.
                if (windowsIdentity != null && (user == "N/A" || string.IsNullOrEmpty(user)))
                    user = windowsIdentity.Name;

                return string.Format("{0}{1}: {2}", ipAddress, user, logString);           
            }

            // A custom handler gets only the raw message; adding any user or address is up to it.
            return LogFormatHandler(new LogEventArgs(logString));
        }

    }

    /// <summary>
    /// Class providing Log Information
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        private string m_LogString = null;

        /// <summary>
        /// Log Event Arguments Constructor
        /// </summary>
        /// <param name="logString"></param>
        public LogEventArgs(string logString)
        {
            // Empty strings are accepted here; only null is refused.
            if (logString == null)
                throw new ArgumentNullException("logString");
            
            m_LogString = logString;            
        }

        /// <summary>
        /// Log Event Log String
        /// </summary>
        public string LogString
        {
            get { return m_LogString; }
        }
    }

    /// <summary>
    /// Log Formatting Delegate
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public delegate string FormatLogString(LogEventArgs args);
}
