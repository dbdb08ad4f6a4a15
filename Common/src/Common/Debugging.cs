/*
 * Writes information or error entries to the Windows event log under the source the caller names,
 * ignoring any failure. It also shows debug text in a modal message box with a stop icon. The
 * overload that takes an exception appends exc.ToString() to that text.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Common
{
	public class Debugging
	{
		public static void WriteMyEvent(string Source, string Message)
		{
			try
			{
				// The empty catch keeps a failed write, for example a source that cannot be
				// registered, from reaching the caller.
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

		public static void DebugMessage(string strMessage, Exception exc)
		{
			string strDebug = "";

			strDebug = strMessage + "\r\n\r\nLocation: " + exc.ToString();

			DebugMessage(strDebug);
		}

		public static void DebugMessage(string strMessage)
		{
			System.Windows.Forms.MessageBox.Show(strMessage, 
				"DebugMessage", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Stop);
		}

		
		
	}
}
