using System.Diagnostics;

namespace Common
{
	/// <summary>
	/// Summary description for Logging.
	/// </summary>
	public class Logging
	{
		public static void WriteDebugEvent(string Source, string Message)
		{
		}


		public static void WriteErrorEvent(string Source, string Message)
		{
			// open up the event log and write something out
			try
			{
				// Every failure is swallowed so that logging never takes down the caller.
				EventLog.WriteEntry(Source, Message, EventLogEntryType.Error);
			}
			catch{}
		}
	}
}
