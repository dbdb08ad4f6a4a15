using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace Win32Api 
{
	/// <summary>
	/// Useful win32 external functions
	/// </summary>
	public class Win32Api
	{
		#region Constants used in calls
		public const int WM_CLOSE = 0x10;
		public const int WM_COPY = 0x301;
		public const int WM_PASTE = 0x302;
		public const int WM_COMMAND = 0x0111;
		public const int BM_CLICK = 0x00F5;
		public const int GW_HWNDNEXT = 2;
		public const int GW_CHILD = 5;
		private const int WM_GETTEXT = 0x0D;
		private const int GWL_HWNDPARENT = -8;
		private const int GWL_EXSTYLE = -20;
		private const int WS_EX_TOOLWINDOW = 0x00000080;
		private const int MAX_PATH = 260;
		private const long S_OK = 0x00000000;
		private const int SND_SYNC = 0x0000;
		private const int SND_ASYNC = 0x0001;
		private const int SND_FILENAME = 0x00020000;
		public const int SRCCOPY = 13369376;
		public const int FILE_ATTRIBUTE_DIRECTORY = 16;

		public enum layeredWndFlags
		{
			LWA_COLORKEY = 0x00000001,
			LWA_ALPHA = 0x00000002,
			colorKey = 0x00000001,
			alpha = 0x00000002
		}
		#endregion
		#region Functions
		#region PlatformInvokeMethods

		[DllImport("winmm")]
		private static extern bool PlaySound(string pszSound, string hFile, uint fdwSound);

		[DllImport("user32.dll", EntryPoint ="GetWindowText", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern int GetWindowText(System.IntPtr hWnd, System.Text.StringBuilder s, int nMaxCount);

		[DllImport("User32",CharSet=CharSet.Auto, SetLastError=true)]
		public static extern System.IntPtr SendMessage(
			System.IntPtr hwnd
			, int msg
			, System.IntPtr wParam
			, [In] [Out] 
			[MarshalAs(UnmanagedType.AsAny)] 
			object lParam
			);

		[DllImport("user32.dll",CharSet=CharSet.Auto, SetLastError=true)]
		public static extern bool PostMessage(
			System.IntPtr hWnd // handle to destination window
			, [MarshalAs(UnmanagedType.U4)]
			int Msg            // message
			, System.IntPtr wParam   // first message parameter
			, System.IntPtr lParam   // second message parameter
			);

		[DllImport("Kernel32")]
		public static extern int GetLastError();

		[DllImport("user32.dll",CharSet=CharSet.Auto, SetLastError=true)]
		public static extern int GetWindowThreadProcessId(System.IntPtr hWnd, ref long lpdwProcessId);

		[DllImport("user32.dll")]
		private static extern bool GetWindowRect(System.IntPtr hWnd, ref System.Drawing.Rectangle rectangle);

		/// <summary>
		/// The window's place on the screen. GetWindowRect fills left, top, right and bottom, which
		/// are turned here into a position and a size. False when there is no such window.
		/// </summary>
		public static bool GetHWndWindowRect(System.IntPtr hWnd, out System.Drawing.Rectangle rectangle)
		{
			System.Drawing.Rectangle rect = System.Drawing.Rectangle.Empty;
			bool bResult = GetWindowRect(hWnd, ref rect);
			rectangle = System.Drawing.Rectangle.FromLTRB(rect.X, rect.Y, rect.Width, rect.Height);
			return bResult;
		}

		[DllImport("User32")]
		public static extern System.IntPtr FindWindow(string lpClassName, string lpWindowName);
		
		[DllImport("User32", EntryPoint="FindWindowExA", CharSet=CharSet.Ansi)]
		public static extern System.IntPtr FindWindowEx(
			System.IntPtr hwndParent,   // handle to parent window
			System.IntPtr hwndChildAfter,  // handle to child window
			string szClass, // class name
			string szWindow      // window title
			); 

		[DllImport("user32.dll")]
		public static extern System.IntPtr GetWindowLongA(
			System.IntPtr hWnd,  // handle to window
			int nIndex   // offset of value to retrieve
			);

		[DllImport("user32.dll")]
		public static extern bool IsWindowVisible(
			System.IntPtr hWnd 
			);

		[DllImport("user32.dll")]
		public static extern System.IntPtr GetParent(
			System.IntPtr hWnd)
			;

		[DllImport("user32.dll")]
		public static extern System.IntPtr GetTopWindow(System.IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern System.IntPtr GetWindow(
			System.IntPtr hWnd,
			uint wFlag
			);

		[DllImport("user32",EntryPoint="SetLayeredWindowAttributes", ExactSpelling=true, SetLastError=true)]
		public static extern int SetLayeredWindowAttributes(
			System.IntPtr hwnd,
			uint colorKey,
			byte bAlpha,
			layeredWndFlags flags);

		[DllImport("user32.dll",CharSet=CharSet.Auto)]
		public static extern System.IntPtr SetWindowLong(System.IntPtr hWnd, int index, System.IntPtr newWndProc);
		
		[DllImport("kernel32.dll")]
		private static extern bool Beep(
			int freq, 
			int dur
			);

		[DllImport("shell32.dll")]
		private static extern bool SHGetSpecialFolderPath(
			IntPtr hwndOwner, 
			System.Text.StringBuilder lpszPath, 
			int nFolder, 
			bool fCreate
			);

		[DllImport("Shell32.dll")]
		public static extern System.IntPtr ExtractIconEx(
			string FileName,     //The name of the .exe or .dll.
			int nIconIndex,      //The index of the first icon to extract.
			int[] lgIcon,   //Array that receives handles to large icons.
			int[] smIcon,   //Array that receives handles to small icons.
			int nIcons  //The number of icons to extract.
			);

		[DllImport("Shell32.dll", EntryPoint="ExtractIconEx")]
		private static extern uint ExtractIconExPtr(
			string FileName,     //The name of the .exe or .dll.
			int nIconIndex,      //The index of the first icon to extract.
			System.IntPtr[] lgIcon,   //Array that receives handles to large icons.
			System.IntPtr[] smIcon,   //Array that receives handles to small icons.
			int nIcons  //The number of icons to extract.
			);

		[DllImport("user32.dll")]
		public static extern System.IntPtr DestroyIcon(IntPtr hIcon);

		[DllImport("user32.dll")]
		public static extern bool IsWindow(System.IntPtr hwnd);

		[DllImport("kernel32.dll",CharSet=CharSet.Auto,SetLastError=true)]
		private static extern int GetLongPathName(string strShortPath, System.Text.StringBuilder lpBuffer, int nBufferLength);

		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(
			System.IntPtr hdcDest,  // handle to destination DC
			int nXDest,   // x-coord of destination upper-left corner
			int nYDest,   // y-coord of destination upper-left corner
			int nWidth,   // width of destination rectangle
			int nHeight,   // height of destination rectangle
			System.IntPtr hdcSrc,  // handle to source DC
			int nXSrc,    // x-coordinate of source upper-left corner
			int nYSrc,    // y-coordinate of source upper-left corner 
			int dwRop    // raster operation code
			);

		[DllImport("User32.dll")]
		public static extern System.IntPtr GetDC(System.IntPtr hwnd);

		[DllImport("User32.dll")]
		public static extern int ReleaseDC(System.IntPtr hwnd, System.IntPtr hdc);

		[DllImport("shlwapi.dll",CharSet=CharSet.Auto)] // never use ansi charset on newer programs
		public static extern bool PathRelativePathTo
			(
			System.Text.StringBuilder pszPath, 
			string pszFrom,
			[MarshalAs(UnmanagedType.U4)]
			int dwAttrFrom, 
			string pszTo,
			[MarshalAs(UnmanagedType.U4)]
			int dwAttrTo
			);

		#endregion
		/// <summary>
		/// Get a Windows's title (caption)
		/// </summary>
		/// <param name="hWnd">Handle of the window</param>
		/// <returns></returns>
		public static string GetWindowTextStub(System.IntPtr hWnd)
		{
			String strRv="";
			try
			{
				// GetWindowText writes at most Capacity characters including the terminator, so
				// titles longer than 1023 characters come back cut short rather than failing.
				System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
				int size = GetWindowText(hWnd, sb, sb.Capacity);
				strRv=sb.ToString();
				size=0;
			}
			catch {}
			return strRv;
		}

		/// <summary>
		/// Get the parent (owner) window of a form by its hWnd
		/// </summary>
		/// <param name="hWnd"></param>
		/// <returns></returns>
		public static System.IntPtr GetFormsParent(System.IntPtr hWnd) { return GetWindowLongA(hWnd,GWL_HWNDPARENT); }
		
		/// <summary>
		/// Get the Text box caption
		/// </summary>
		/// <param name="hWnd">Handle of the text window with the text</param>
		/// <returns>The caption</returns>
		public static String GetTextBoxCaption(System.IntPtr hWnd) { return GetTextBoxCaption(hWnd, 1024); }
		
		public static String GetTextBoxCaption(System.IntPtr hWnd, int nSize)
		{
			System.IntPtr bufSize;
			// A size of zero or below falls back to 1024 so the buffer handed to WM_GETTEXT is
			// never empty.
			System.Text.StringBuilder localbuf = new System.Text.StringBuilder(nSize > 0 ? nSize : 1024);
			
			try
			{
				// WM_GETTEXT returns the number of characters copied, so zero means an empty or
				// unreadable control and gives "" without reading the buffer.
				bufSize = SendMessage(hWnd, WM_GETTEXT, (System.IntPtr)localbuf.Capacity, localbuf);
				if(bufSize != System.IntPtr.Zero)
					return localbuf.ToString();
				else
					return "";
			}
			catch(Exception) 
			{
				return "";
			}
		}// end of GetTextBoxCaption

		/// <summary>
		/// Get the Caption of a window by its handle
		/// </summary>
		/// <param name="hwnd">Windows, which title we're interested in</param>
		/// <returns></returns>
		public static String GetWindowTitle(System.IntPtr hwnd)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
			GetWindowText(hwnd, sb, sb.Capacity);
			return sb.ToString();
		}// end if GetWindowTitle

		/// <summary>
		/// Returns the Exe path from the hWnd handle
		/// </summary>
		/// <param name="hwnd"></param>
		/// <returns></returns>
		public static String GetAppsFileName(System.IntPtr hwnd)
		{
			String strPath="";
			System.Diagnostics.Process proc=null;

			try
			{
				proc=GetProcessFromHwnd(hwnd);
				// MainModule can throw for processes of another bitness or higher privilege; any
				// failure yields null, unlike the "" start value.
				strPath=proc.MainModule.FileName;
			}
			catch
			{return null;}

			return strPath;
		}// end GetAppsFileName

		/// <summary>
		/// Get Process object from handle of a window
		/// </summary>
		/// <param name="hwnd">Handle of a window</param>
		/// <returns></returns>
		public static System.Diagnostics.Process GetProcessFromHwnd(System.IntPtr hwnd)
		{
			long pid=0;

			try
			{
				// If the window is gone, pid stays 0 and the lookup below decides the result.
				GetWindowThreadProcessId(hwnd, ref pid);
			}
			catch {return null;}

			// Returns null when no process has that id, since GetProcessById swallows the
			// exception.
			return GetProcessById((int)pid);
			
		}// end of GetProcessFromHwnd

		/// <summary>
		/// Gets the Process object from a Process ID
		/// </summary>
		/// <param name="ProcessId">A PID</param>
		/// <returns></returns>
		public static System.Diagnostics.Process GetProcessById(int ProcessId)
		{
			System.Diagnostics.Process proc=null;

			try
			{
				proc=System.Diagnostics.Process.GetProcessById(ProcessId);
			}
			catch
			{return null;}

			return proc;
		}// end of GetProcessById

		/// <summary>
		/// Performs a click on a command button using its handle
		/// </summary>
		/// <param name="HWND">Handle of the button to click</param>
		public static void Click(System.IntPtr HWND)
		{
			// SendMessage waits until the target window has handled the click, so this call blocks
			// while the button's handler runs.
			SendMessage(HWND, BM_CLICK, System.IntPtr.Zero, null);
		}// end of Click(HWND)

		/// <summary>
		/// Play a short beep
		/// </summary>
		public static void Beep()
		{
			Beep(800,200);
		}// end of Beep()

		/// <summary>
		/// Plays a sound file
		/// </summary>
		/// <param name="strSoundFile">A full path to a .WAV file</param>
		/// <returns></returns>
		public static bool PlayMySound(String strSoundFile)
		{
			// does it exist
			if(!File.Exists(strSoundFile))
				return false;

			// kill the sound
			PlaySound(null, null, Win32Api.SND_ASYNC);

			// play the new sound
			PlaySound(strSoundFile, null, Win32Api.SND_ASYNC|Win32Api.SND_FILENAME);
			return true;
		}// end of PlayMySound


		/// <summary>
		/// Returns the full path to the all users startup folder
		/// </summary>
		/// <returns></returns>
		public static String GetAllUsersStartUpFolder()
		{
			String strPath="";
			System.Text.StringBuilder sb = new System.Text.StringBuilder(MAX_PATH);
			// The last argument true asks the shell to create the folder when it does not exist;
			// on failure "" is returned.
			if(SHGetSpecialFolderPath(System.IntPtr.Zero, sb, 0X18, true))
				strPath=sb.ToString();
			return strPath;
		}// GetStartUpFolder

		/// <summary>
		/// Returns the full path to the users startup folder
		/// </summary>
		/// <returns></returns>
		public static String GetUsersStartUpFolder()
		{
			String strPath="";
			System.Text.StringBuilder sb = new System.Text.StringBuilder(MAX_PATH);
			if(SHGetSpecialFolderPath(System.IntPtr.Zero, sb, 0X7, true))
				strPath=sb.ToString();
			return strPath;
		}// GetStartUpFolder

		/// <summary>
		/// Gets an icon from a file
		/// </summary>
		/// <param name="FileName">Full path to file</param>
		/// <param name="IconIndex">0-based index of the icon</param>
		/// <returns></returns>
		public static Icon GetIcon(
			string FileName,     //The name of the .exe or .dll.
			int IconIndex      //The index of the first icon to extract.
			) 
		{
			Icon ico=null;
			System.IntPtr[] phiconLarge = new System.IntPtr[1];   //Array that receives the icon handle.
			
			try
			{

				// The single handle lands in the small-icon slot because the large array is passed
				// as null; when extraction fails the slot stays 0.
				ExtractIconExPtr(
					FileName,     //The name of the .exe or .dll.
					IconIndex,      //The index of the first icon to extract.
					null,   //Array that receives handles to large icons.
					phiconLarge,   //Array that receives handles to small icons.
					1  //The number of icons to extract.
					);

				// turn it into an icon object
				ico = Icon.FromHandle(phiconLarge[0]);
			}
			catch(Exception)
			{
				ico=null;
			}

			return ico;
		}// end of GetIcon

		/// <summary>
		/// Returns the long form of a path given in the short (8.3) format
		/// </summary>
		/// <param name="strFullPath"></param>
		/// <returns></returns>
		public static String GetFilesLongPathName(String strFullPath)
		{
			int iLebgrt=0;
			System.Text.StringBuilder sbBuffer=new StringBuilder(512);
			
			// Null or empty input returns null without calling the API.
			if( strFullPath==null || strFullPath.Length==0 )
				return null;

			try
			{
				iLebgrt = GetLongPathName(strFullPath, sbBuffer, sbBuffer.Capacity);
				// GetLongPathName returns the required size, terminator included, when the buffer
				// is too small, and the copied length otherwise; only the first case is larger
				// than Capacity, so one retry with that size is enough.
				if(iLebgrt>sbBuffer.Capacity)
				{
					sbBuffer=new StringBuilder(iLebgrt);
					GetLongPathName(strFullPath, sbBuffer, sbBuffer.Capacity);
				}
			}
			catch{return null;}
			return sbBuffer.ToString();
		}// end of GetFilesLongPathName

		/// <summary>
		/// Create a relative path from a full path
		/// </summary>
		/// <param name="strFullFilenamePath">Full path to the original file</param>
		/// <param name="strRelitivePath">From here forward</param>
		/// <returns></returns>
		public static String GenerateRelativePath( string strFullFilenamePath, string strRelitivePath )
		{
			string strRV,strFileName,strFullFilenamePath2;
			System.Text.StringBuilder sbBuffer=new StringBuilder(MAX_PATH);
			strFileName=Common.Common.JustFilename(strFullFilenamePath, true);
			strFullFilenamePath2=Common.Common.JustDirectory(strFullFilenamePath);
			// Both sides need a trailing backslash because PathRelativePathTo treats the text
			// after the last backslash as a file name, not a folder.
			if(!strFullFilenamePath2.EndsWith("\\"))
				strFullFilenamePath2+="\\";
			strRelitivePath=Common.Common.JustDirectory(strRelitivePath);
			if(!strRelitivePath.EndsWith("\\"))
				strRelitivePath+="\\";

			// The from side is passed with attribute 0 and the to side as a directory, so the
			// result is a folder path to which the bare file name is appended below.
			PathRelativePathTo
				(
				sbBuffer, 
				strRelitivePath,
				0,
				strFullFilenamePath2,
				FILE_ATTRIBUTE_DIRECTORY
				);
			strRV = sbBuffer.ToString();

			// string might be of 0 lenth and null
			if(	strRV==null || strRV.Length==0 )
				strRV= strFullFilenamePath;
			else
				strRV += strFileName;
			return strRV;
		}// end of GenerateRelativePath 


		public static String GetFullPathFromRelativePath( string strRelitivePath, string strRelativeFilename )
		{
			string strRV="";
			strRelitivePath=Common.Common.JustDirectory(strRelitivePath);
			if(!strRelitivePath.EndsWith("\\"))
				strRelitivePath+="\\";
			// A rooted file name ignores the base folder; otherwise GetFullPath folds ".."
			// segments, so "C:\a\b\" plus "..\c.txt" gives "C:\a\c.txt".
			if( Path.IsPathRooted( strRelativeFilename ))
				strRV = Path.GetFullPath( strRelativeFilename );
			else
				strRV = Path.GetFullPath( strRelitivePath + strRelativeFilename );
			return strRV;
		}// end of GetFullPathFromRelativePath 

		public static bool IsInTaskbar(System.IntPtr hWnd)
		{
			// Only visible windows with no parent can be alt-tabbed to, and
			// they must not be tool windows.

			if (IsWindowVisible(hWnd) && GetParent(hWnd) == (IntPtr)0)
			{
				// Get the owner window
				IntPtr topWnd = GetFormsParent(hWnd);
				if (topWnd == (IntPtr)0 || IsToolWindow(topWnd))
				{
					// If there is no owner window, or the owner is a tool window,
					// check that the window itself is not a tool window
					if (!IsToolWindow(hWnd))
						return true;
				}
			}
			return false;
		}// end of IsInTaskBar

		public static bool IsToolWindow(System.IntPtr hWnd)
		{
			// The initial true is always overwritten by the style test below.
			bool isTool = true;

			// Get the long Win32 window internal flags
			long flags = (long)GetWindowLongA(hWnd, GWL_EXSTYLE);

			isTool = ((flags & WS_EX_TOOLWINDOW) == WS_EX_TOOLWINDOW);
			return isTool;
		} // end of IsToolWindow
		#endregion

	}//end class Win32Api
}// end namepsace
