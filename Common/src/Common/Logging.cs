/*
 * Writes information or error entries to the Windows event log under the given source, and
 * discards any exception so that logging cannot disturb the caller.
 */
using System.Diagnostics;

namespace Common
{
	public class Logging
	{
		public static void WriteDebugEvent(string Source, string Message)
		{
			try
			{
				EventLog.WriteEntry(Source, Message, EventLogEntryType.Information);
			}
			catch
			{
			}
		
		}

		public static void WriteErrorEvent(string Source, string Message)
		{
			try
			{
				EventLog.WriteEntry(Source, Message, EventLogEntryType.Error);
			}
			catch
			{
			}
		}

		
	}
}
