using System.Diagnostics;

namespace ElroLor
{
	/// <summary>
	/// Logging to the event log.
	/// </summary>
	public class Logging
	{
		#region Methods
		/// <summary>
		/// Write to the event log.
		/// </summary>
		public static void WriteDebugEvent(string Source,string Message)
		{	
			// Any failure writing the entry is ignored.
			try
			{
				EventLog.WriteEntry(Source,Message,EventLogEntryType.Information);
			}catch{}   
		}
		/// <summary>
		/// Write to the event log.
		/// </summary>
		public static void WriteErrorEvent(string Source,string Message)
		{	
			// Any failure writing the entry is ignored.
			try
			{
				EventLog.WriteEntry(Source,Message,EventLogEntryType.Error);
			}catch{}   
		}
		#endregion
	}
}
