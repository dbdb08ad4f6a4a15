using System.Diagnostics;

namespace ElroLor
{
	public partial class Debugging
	{
		/// <summary>
		/// Write to the event log.
		/// </summary>
		public static void WriteMyEvent(string Source,string Message)
		{	
			// Errors are swallowed, e.g. a source that is not registered or lacks permission, so
			// logging never throws.
			try
			{
				EventLog.WriteEntry(Source,Message,EventLogEntryType.Information);
			}
			catch{}   
		}
		/// <summary>
		/// Write to the event log.
		/// </summary>
		public static void WriteErrorEvent(string Source,string Message)
		{	
			// Failures are ignored so error reporting never raises its own exception.
			try
			{
				EventLog.WriteEntry(Source,Message,EventLogEntryType.Error);
			}
			catch{}   
		}
	}


}
