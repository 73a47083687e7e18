using System;
using System.Runtime.InteropServices;

namespace SYSATRO.LoggingToolBox
{
	/// <summary>
	/// This class is a timer providing high precision using Windows QueryPerformance methods
	/// </summary>
	public class HiPerfTimer
	{
		#region Members

		private long m_StartTime = 0;
		private long m_StopTime = 0;
		private long m_Frequency = 0;

		#endregion Members

		#region Win32 High Perf Timer APIs

		/// <summary>
		/// Windows API used to get performance time counter
		/// </summary>
		/// <param name="lpPerformanceCount"></param>
		/// <returns></returns>
		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);
        
		/// <summary>
		/// Windows API used to get ticks/second
		/// </summary>
		/// <param name="lpFrequency"></param>
		/// <returns></returns>
		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceFrequency(out long lpFrequency);

		#endregion Win32 High Perf Timer APIs

		#region Constructors
		/// <summary>
		/// Class constructor
		/// </summary>
		public HiPerfTimer()		
		{
			// A zero frequency would make Duration divide by zero, so construction fails with the
			// Win32 error when the counter is unavailable.
			if(!QueryPerformanceFrequency(out m_Frequency))
				// let the user know why we failed
				throw new System.ComponentModel.Win32Exception();			

		}
		#endregion Constructors

		#region Public Methods
		/// <summary>
		/// This method starts the performance counter
		/// </summary>
		public void Start()
		{
			// Yielding the rest of the time slice first lowers the chance of a context switch
			// between Start and the measured code.
			System.Threading.Thread.Sleep(0);
			QueryPerformanceCounter(out m_StartTime);			
		}

		/// <summary>
		/// This method stops the performance counter
		/// </summary>
		/// <returns>Double value for the time elapsed since the timer had been started</returns>
		public double Stop()
		{
			// Stop may be called more than once; each call measures again from the same start.
			QueryPerformanceCounter(out m_StopTime);
			return Duration;
		}
		#endregion Public Methods

		#region Properties
		/// <summary>
		/// Property to get the duration the timer
		/// </summary>
		public double Duration
		{
			get
			{
				// Counts are converted to seconds; for example 3000000 counts at a frequency of
				// 10000000 per second gives 0.3. Before Stop has been called this uses a stop
				// value of zero.
				return (double)(m_StopTime - m_StartTime) / m_Frequency;
			}
		}
		#endregion Properties

	}
}
