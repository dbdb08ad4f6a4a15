/*
 * Shows debug text in an error message box; the exception overload appends the exception's text
 * under "Location" and passes it on.
 */
using System;
using System.Windows.Forms;

namespace ElroLor
{
	public partial class Debugging
	{
		public static void DebugMessage(string strMessage,Exception exc)
		{
			string strTemp = strMessage + "\r\n\r\nLocation: "+exc.ToString();
			DebugMessage(strTemp);
		}

		public static void DebugMessage(string strMessage)
		{
			MessageBox.Show(strMessage,"DebugMessage",MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
	}
}
