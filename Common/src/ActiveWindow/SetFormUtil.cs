/*
 * Static wrappers that act on any top-level window by its raw handle: they move it, change its
 * z-order, show, minimize, maximize, restore or hide it, fade it fully in or out, and ask it to
 * close. They share no state. Most calls return without waiting for the window's own thread. They
 * use SWP_ASYNCWINDOWPOS, the ShowWindowAsync entry point, or a posted WM_CLOSE. The fade methods
 * rely on the Win32Api helper class for the extended-style and layered-window calls.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Win32Api;

namespace ActiveWindow 
{
	public class SetFormUtil
	{
		#region Declarations
		/// <summary>
		/// These are the ShowWindow command numbers, and some names are aliases of the same value,
		/// such as NORMAL and SHOWNORMAL (1) or MAXIMIZE and SHOWMAXIMIZED (3).
		/// </summary>
		private enum SW : int
		{
			HIDE = 0,
			SHOWNORMAL = 1,
			NORMAL = 1,
			SHOWMINIMIZED = 2,
			SHOWMAXIMIZED = 3,
			MAXIMIZE = 3,
			SHOWNOACTIVATE = 4,
			SHOW = 5,
			MINIMIZE = 6,
			SHOWMINNOACTIVE = 7,
			SHOWNA = 8,
			RESTORE = 9,
			SHOWDEFAULT = 10,
			FORCEMINIMIZE = 11,
			MAX = 11
		}

		/// <summary>
		/// HWND_TOPMOST and HWND_NOTOPMOST are the special insert-after handles that SetWindowPos
		/// accepts, so they are cast to IntPtr where they are used.
		/// </summary>
		private const int
			HWND_NOTOPMOST     = -2,
			HWND_TOP           = 0,
			HWND_TOPMOST       = -1,
			HWND_MINIMIZE      = 6,
			WM_CLOSE		   = 0x0010;

		private const int
			SWP_NOSIZE        = 1,
			SWP_NOMOVE        = 2,
			SWP_NOZORDER      = 4,
			SWP_NOACTIVATE    = 0x0010,
			SWP_ASYNCWINDOWPOS = 0x4000,
			SWP_SHOWWINDOW     = 0x0040,
			SWP_HIDEWINDOW     = 0x0080,
			SWP_DRAWFRAME      = 0x0020;

		private const int 
			GWL_EXSTYLE   = -20;

		private const long 
			WS_EX_LAYERED = 0x00080000;
		#endregion

		#region API
		[DllImport("USER32.dll", EntryPoint="SetWindowPos")]
		public static extern bool SetWindowPos(
			IntPtr hWnd, 
			IntPtr hWndInsertAfter, 
			int X, 
			int Y, 
			int cx, 
			int cy,
			int uFlags);

		/// <summary>
		/// Although it is named ShowWindow here, this binds to ShowWindowAsync, so every SetTo*
		/// show state is posted to the window's thread rather than applied before the call returns.
		/// </summary>
		[DllImport("User32.DLL", EntryPoint="ShowWindowAsync")]
		private static extern IntPtr ShowWindow(IntPtr hwnd, SW showState);

		[DllImport("user32.dll")]
		public static extern IntPtr SetForegroundWindow(IntPtr hWnd);
		#endregion

		public static void MoveFormTo(IntPtr HWND, Point NewLocation)
		{
			// Because of SWP_NOSIZE and SWP_NOZORDER, the zero width and height and the
			// IntPtr.Zero insert-after handle are ignored, and only the position changes.
			SetWindowPos(
				HWND, 
				IntPtr.Zero, 
				NewLocation.X, 
				NewLocation.Y, 
				0, 
				0, 
				SWP_NOSIZE|SWP_NOZORDER|SWP_NOACTIVATE|SWP_ASYNCWINDOWPOS);
		}

		public static void SetFormAsTOPMOST(IntPtr HWND)
		{
			// With SWP_NOMOVE|SWP_NOSIZE the zero coordinates are ignored, so only the z-order
			// band changes and the window is shown.
			SetWindowPos(
				HWND, 
				(IntPtr)HWND_TOPMOST, 
				0, 
				0, 
				0, 
				0, 
				SWP_NOMOVE|SWP_NOSIZE|SWP_SHOWWINDOW|SWP_ASYNCWINDOWPOS);
		}

		public static void SetFormAsNotTOPMOST(IntPtr HWND)
		{
			SetWindowPos(
				HWND, 
				(IntPtr)HWND_NOTOPMOST, 
				0, 
				0, 
				0,
				0,
				SWP_NOMOVE|SWP_NOSIZE|SWP_SHOWWINDOW|SWP_ASYNCWINDOWPOS);
		}
		
		public static void SetVisibleNotActivate(IntPtr HWND)
		{
			ShowWindow(HWND, SW.SHOWNOACTIVATE);
			// The window is made topmost and then dropped straight back to not-topmost. This
			// leaves it above all normal windows without keeping it pinned and, with
			// SWP_NOACTIVATE, without taking focus. Reversing the two calls would leave it
			// topmost.
			SetWindowPos(
				HWND, 
				(IntPtr)HWND_TOPMOST, 
				0, 
				0, 
				0, 
				0, 
				SWP_NOMOVE|SWP_NOSIZE|SWP_SHOWWINDOW|SWP_NOACTIVATE|SWP_ASYNCWINDOWPOS);
			SetWindowPos(
				HWND, 
				(IntPtr)HWND_NOTOPMOST, 
				0, 
				0, 
				0, 
				0, 
				SWP_NOMOVE|SWP_NOSIZE|SWP_SHOWWINDOW|SWP_NOACTIVATE|SWP_ASYNCWINDOWPOS);
		}

		public static void SetFocus(IntPtr HWND)
		{
			SetForegroundWindow(HWND);
		}

		public static void SetToMin(IntPtr HWND)
		{
			ShowWindow(HWND, SW.MINIMIZE);
		}

		public static void SetToMax(IntPtr HWND)
		{
			ShowWindow(HWND, SW.SHOWMAXIMIZED);
		}

		public static void SetToRestore(IntPtr HWND)
		{
			ShowWindow(HWND, SW.RESTORE);
		}

		public static void SetToHidden(IntPtr HWND)
		{
			ShowWindow(HWND, SW.HIDE);
		}

		public static void SetToInvisable(IntPtr HWND)
		{
			IntPtr flags;
			byte alpha = 0;

			// Get current window style
			flags = Win32Api.Win32Api.GetWindowLongA(HWND, GWL_EXSTYLE);						
			
			// Set required window style
			Win32Api.Win32Api.SetWindowLong(
				HWND, 
				GWL_EXSTYLE,
				(IntPtr)(flags.ToInt64() | WS_EX_LAYERED));

			// Set window translucency
			Win32Api.Win32Api.SetLayeredWindowAttributes(HWND, 0, alpha, Win32Api.Win32Api.layeredWndFlags.LWA_ALPHA);
		}

		public static void SetToVisable(IntPtr HWND)
		{
			IntPtr flags;
			// Alpha 255 gives full opacity, and the layered style is set again rather than
			// removed, so either fade method can be called first.
			byte alpha = 255;

			// Get current window style
			flags = Win32Api.Win32Api.GetWindowLongA(HWND, GWL_EXSTYLE);						
			
			// Set required window style
			Win32Api.Win32Api.SetWindowLong(
				HWND, 
				GWL_EXSTYLE,
				(IntPtr)(flags.ToInt64() | WS_EX_LAYERED));

			// Set window translucency
			Win32Api.Win32Api.SetLayeredWindowAttributes(HWND, 0, alpha, Win32Api.Win32Api.layeredWndFlags.LWA_ALPHA);
		}

		public static void CloseWindow(IntPtr HWND)
		{
			// WM_CLOSE is queued with PostMessage and the method returns at once, so the window
			// handles the close later on its own thread.
			Win32Api.Win32Api.PostMessage(HWND, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
		}
	}
}
