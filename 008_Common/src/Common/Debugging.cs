/*
 * Routes diagnostic messages: error events go to the Windows event log with any failure swallowed,
 * while WriteMyEvent and DebugMessage have empty bodies, so text given to them is discarded.
 */
using System;
using System.Windows.Forms;

namespace Common
{
	public class Debugging
	{
		#region WriteMyEvent
		public static void WriteMyEvent(string Source, string Message)
		{
		}
		#endregion

		#region WriteErrorEvent
		public static void WriteErrorEvent(string Source, string Message)
		{
			try
			{
				System.Diagnostics.EventLog.WriteEntry(Source, Message, System.Diagnostics.EventLogEntryType.Error);
			}
			catch{}
		}
		#endregion



		#region DebugMessage
		public static void DebugMessage(string strMessage, Exception exc)
		{
			// exc must not be null; its ToString text is appended.
			string strFinal = strMessage + "\r\n\r\nLocation: " + exc.ToString();

			DebugMessage(strFinal);
		}



		public static void DebugMessage(string strMessage)
		{
		}
		#endregion
	}
}
