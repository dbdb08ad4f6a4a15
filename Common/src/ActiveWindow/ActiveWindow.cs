/*
 * Exposes whichever window is in the foreground as an IWin32Window, so Windows Forms calls that
 * take an owner window can be parented to it. One shared instance is handed out through Active,
 * and the handle is looked up again on every read.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ActiveWindow 
{
	public class ActiveWindow : IWin32Window
	{
		#region AppActivate and SendMessage Declaratons
		[DllImport("user32.dll", EntryPoint="GetForegroundWindow")]
		private static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll", EntryPoint="GetFocus")]
		private static extern IntPtr GetFocus();

		[DllImport("user32.dll", EntryPoint="AttachThreadInput")]
		private static extern bool AttachThreadInput(long idAttach, long idAttachTo, bool fAttach);

		public static IntPtr FormHandle { get { return GetForegroundWindow(); } }
		public static IntPtr FocusHandle { get { return GetFocus(); } }
		#endregion	

		static ActiveWindow _window = new ActiveWindow();
		/// <summary>
		/// The constructor is private, so the static _window behind Active is the only instance.
		/// </summary>
		private ActiveWindow()
		{
		}

		public static IWin32Window Active
		{
			get {return _window;}
		}

		#region IWin32Window Members

		IntPtr IWin32Window.Handle
		{
			get 
			{
				// The handle is fetched on each access rather than stored, so a dialog shown later
				// is owned by the window in front at that moment.
				return GetForegroundWindow();
			}
		}

		#endregion
	}
}
