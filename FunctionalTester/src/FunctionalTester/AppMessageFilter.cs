using System;
using System.Windows.Forms;

namespace FunctionalTester
{
	/// <summary>
	/// wParm is the virtual-key code of the key; set Cancel to keep the key from the window.
	/// </summary>
	public delegate void Mouse_EventHandler(int wParm, ref bool Cancel);

	/// <summary>
	/// The application's key filter: every key press and release of the program's windows goes
	/// through MouseDown and MouseUp before it reaches the window (F10 arrives as a system key).
	/// </summary>
	public class AppMessageFilter : IMessageFilter
	{
		private const int WM_KEYDOWN	= 0x0100;
		private const int WM_KEYUP		= 0x0101;
		private const int WM_SYSKEYDOWN	= 0x0104;
		private const int WM_SYSKEYUP	= 0x0105;

		public event Mouse_EventHandler MouseDown;
		public event Mouse_EventHandler MouseUp;

		public bool PreFilterMessage(ref Message m)
		{
			bool bCancel = false;

			if ((m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN) && MouseDown != null)
				MouseDown((int)m.WParam, ref bCancel);
			else if ((m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP) && MouseUp != null)
				MouseUp((int)m.WParam, ref bCancel);

			return bCancel;
		}
	}
}
