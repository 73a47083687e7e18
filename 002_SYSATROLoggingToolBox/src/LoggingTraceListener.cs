using System.Diagnostics;

namespace SYSATRO.LoggingToolBox
{
    /// <summary>
    /// Trace listener which just sends all message to
    /// the log files
    /// </summary>
     public class LoggingTraceListener : TraceListener
     {
         #region Overridden Methods

	    /// <summary>
        /// Write message without newline
	    /// </summary>
	    /// <param name="message"></param>
	    public override void Write(string message)
	    {
            // Every trace write is logged at DEBUG, so it is dropped unless DEBUG is enabled, and
            // a null or empty message throws.
            Logging.LogDebug(message);
	    }

	    /// <summary>
	    /// Write message with newline
	    /// </summary>
	    /// <param name="message"></param>
	    public override void WriteLine(string message)
	    {
            // The newline is not added; each call becomes its own log entry anyway.
            Logging.LogDebug(message);
	    }

         #endregion Overridden Methods

     }
}
