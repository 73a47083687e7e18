namespace SYSATRO.LoggingToolBox
{
	/// <summary>
	/// Delegate for Log Events
	/// </summary>
	public delegate void LogEventHandler(object sender, string logString);
	/// <summary>
	/// Delegate for Static Log Events
	/// </summary>
	public delegate void StaticLogEventHandler(string logString);
}
