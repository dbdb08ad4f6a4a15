/*
 * A set of static helpers for a Windows Forms app. It polls key and mouse state, works with file
 * paths and folders, truncates and masks strings, and opens URLs or mailto links through the
 * shell. It also writes text files, hit-tests rectangles, and reads or calls control members by
 * name through reflection. SaveToFile relies on CreateDirectory and Parser.GoodString.
 * InvokeMethod calls itself through Control.Invoke to move the call onto the control's own thread.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;

namespace Common
{
	public class Common
	{
		[DllImport("User32",EntryPoint="GetAsyncKeyState", CharSet=CharSet.Auto)]
		private static extern short GetAsyncKeyState(int vkey);

		public static bool IsCtrlKeyDown
		{
			get 
			{
				// The first result is thrown away. The low bit of GetAsyncKeyState reports a press
				// since the previous query, so after this call the second result mostly reflects
				// whether Ctrl (virtual key 17) is down now. Esc (27) and Shift (16) below follow
				// the same pattern.
				GetAsyncKeyState(17);
				return (GetAsyncKeyState(17) != 0) ? true : false ;
			}
		}

		public static bool IsEscKeyDown
		{
			get 
			{
				GetAsyncKeyState(27);
				return (GetAsyncKeyState(27) != 0) ? true : false ;
			}
		}

		public static bool IsShiftKeyDown
		{
			get 
			{
				GetAsyncKeyState(16);
				return (GetAsyncKeyState(16) != 0) ? true : false ;
			}
		}

		public static bool IsLeftMouseButtonDown
		{
			get 
			{
				// The mouse checks query only once, so a click since the last query can also read
				// as down.
				return (GetAsyncKeyState(0x01) != 0) ? true : false ;
			}
		}

		public static bool IsRightMouseButtonDown
		{
			get 
			{
				return (GetAsyncKeyState(0x02) != 0) ? true : false ;
			}
		}

		public static bool CreateDirectory(string strDirectory)
		{
			// The argument is treated as a file path. The method makes sure the folder that would
			// hold the file exists; it does not create a folder named by the whole string.
			if (strDirectory == null || strDirectory.Length == 0) return false;
			
			FileInfo fInfo = new FileInfo(strDirectory);	

			if (Directory.Exists(fInfo.DirectoryName)) return true;
			try
			{

				// Each pass walks up from the target folder to its highest missing ancestor and
				// creates it. For C:\a\b\c\f.txt with only C:\a existing, the first pass creates
				// C:\a\b and the second creates C:\a\b\c. If no ancestor exists at all, Parent
				// becomes null, the exception is caught, and the result is false.
				while (!fInfo.Directory.Exists)
				{
					DirectoryInfo ParentDirInfo = fInfo.Directory;
					DirectoryInfo SaveParentDirInfo;
					do
					{
						SaveParentDirInfo = ParentDirInfo;
						ParentDirInfo = ParentDirInfo.Parent;

					} while (!ParentDirInfo.Exists);

					Directory.CreateDirectory(SaveParentDirInfo.FullName);
				}

			}
			catch
			{
				return false;
			}

			return true;
		}

		public static string JustFilename(string strFilename)
		{
			return JustFilename(strFilename, false);
		}
	
		public static string JustFilename(string strFilename, bool bShowExtention)
		{
			if (strFilename==null || strFilename.Length==0) return "";	

			FileInfo fInfo = new FileInfo(strFilename);						
			if (bShowExtention) return fInfo.Name;
			// The extension is cut off by its length: for c:\x\report.txt, Name is report.txt and
			// Extension is .txt, which gives report.
			return fInfo.Name.Substring(0, fInfo.Name.Length - fInfo.Extension.Length);
		}

		public static string JustFileExtention(string strFilename)
		{
			if (strFilename==null || strFilename.Length==0) return "";	

			FileInfo fInfo = new FileInfo(strFilename);						
			return fInfo.Extension;
		}

		public static string JustDirectory(string strFilename)
		{
			if (strFilename==null || strFilename.Length==0) return "";									
			
			// The parent folder is returned only when the path names an existing file. Any other
			// input comes back unchanged, on the assumption that it is already a folder.
			if (File.Exists(strFilename))
			{
				FileInfo fInfo = new FileInfo(strFilename);
				return fInfo.DirectoryName;
			}
			return strFilename;
		}

		public static string DotDotDot(string strString, int nLenght)
		{
			if (strString == null || strString.Length <= nLenght) return strString;

			// The truncated result is exactly nLenght characters long: "abcdefgh" with 6 gives
			// "abc...". This requires nLenght of at least 3, because anything smaller gives
			// Substring a negative length, which throws.
			return strString.Substring(0, nLenght-3) + "...";
		}

		public static string PasswordMask(string strPassword)
		{
			string Pass;
			string x = "*";
			string s = "";

			// The mask has one '*' for each character of the input, so "abc" gives "***".
			for (int i = 0; i < strPassword.Length; i++)
				s += x;

			Pass = s;

			return Pass;
		}

        public static System.Diagnostics.Process LoachDefaultBrowser(string strURL)
		{
			System.Diagnostics.Process process = null;
			try
			{
				// Process.Start hands the URL to the shell's registered handler. On failure the
				// user is shown the exception text and null is returned.
				process = System.Diagnostics.Process.Start(strURL);
			}
			catch (Exception exc)
			{	
			    MessageBox.Show(
					"Could not navigate to " + strURL + "\r\n\r\nException:\r\n" + exc.ToString(),
					"Problem");
			}
			return process;
		}

		/// <summary>
		/// start the default email app with the email addresss inserted
		/// </summary>
		/// <param name="eMailAddress"></param>
		/// <returns></returns>
		public static bool SendEmail(string eMailAddress)
		{
			return SendEmail(eMailAddress, null);
		}

		/// <summary>
		///  start the default email app with the email addresss, subject inserted
		/// </summary>
		/// <param name="eMailAddress"></param>
		/// <param name="Subject"></param>
		/// <returns></returns>
		public static bool SendEmail(string eMailAddress, string Subject)
		{
			return SendEmail(eMailAddress, Subject, null);
		}

		/// <summary>
		/// start the default email app with the email addresss, subject, body inserted
		/// </summary>
		/// <param name="eMailAddress"></param>
		/// <param name="Subject"></param>
		/// <param name="Body"></param>
		/// <returns></returns>
		public static bool SendEmail(string eMailAddress, string Subject, string Body)
		{
			string mailToSTR = "";
			if (eMailAddress == null || eMailAddress.Length==0) return false;

			mailToSTR = "mailto:"+eMailAddress;
			if (Subject != null && Subject.Length!=0) mailToSTR = mailToSTR + "?subject=" + Subject;
			if (Body != null && Body.Length!=0) mailToSTR = mailToSTR + (mailToSTR.IndexOf("?") < 0 ? "?" : "&") + "body=" + Body;
			try
			{
				Process.Start(mailToSTR);
			}
			catch (Exception exc)
			{	
				exc = null;
				MessageBox.Show("No default email program.", 
					"Problem", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Stop);
				return false;
			}
			return true;
		}


		public static bool SaveToFile(string strFilename, string strOutput)
		{
			Debug.Assert(strFilename != null && strFilename.Length>0 , "Function SaveToFile:  Filename can not be empty");

			//to be sure there is not a null it will remove it if it is
            strOutput = Parser.GoodString(strOutput);

			try
			{
				if (!CreateDirectory(strFilename)) return false;

				// The file is overwritten, not appended to, and written in UTF-16. WriteLine also
				// adds a trailing line break.
				StreamWriter sw = new StreamWriter(strFilename, false, System.Text.Encoding.Unicode); 
				if (sw == null) return false;

				sw.WriteLine(strOutput);
						
				sw.Close();

			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		public static bool IsPointWithinRec(Point myPoint, Rectangle rec)
		{

			// Both edges count as inside: Rectangle(0,0,10,10) accepts (10,10). Rectangle.Contains
			// would reject that point.
			if (myPoint.X <  rec.X ||
				myPoint.Y <  rec.Y)
			{
				return false;
			}

			if (myPoint.X >  rec.X + rec.Width ||
				myPoint.Y >  rec.Y + rec.Height)
			{
				return false;
			}

			return true;
		}


		//GetProperyValue via reflection
		public static object GetControlPropertyValue(Control control, string propertyName)
		{			
			Type controlType = control.GetType();
			// GetProperty looks up a public instance property by name on the control's runtime
			// type. A missing name throws MissingMethodException back to the caller.
			object pValue = controlType.InvokeMember(propertyName, 
				BindingFlags.GetProperty,
				null,
				control,
				null);
			return pValue;
		}

		//GetProperyValue via reflection for non-standard controls
		public static object GetControlPropertyValue(Control control, Type type, string propertyName)
		{			
			// The explicit type sets where the member is looked up, for example a base or
			// interface type, while control is still the object it is read from.
			object pValue = type.InvokeMember(propertyName, 
				BindingFlags.GetProperty,
				null,
				control,
				null);
			return pValue;
		}

		//SetProperyValue via reflection
		public static void SetControlPropertyValue(Control control, string propertyName, object value)
		{
			Type controlType = control.GetType();
			controlType.InvokeMember(propertyName, 
				BindingFlags.SetProperty,
				null,
				control,
				new object[]{value});
		}
		//SetProperyValue via reflection for non-standard controls
		public static void SetControlPropertyValue(Control control, Type type, string propertyName, object value)
		{
			type.InvokeMember(propertyName, 
				BindingFlags.SetProperty,
				null,
				control,
				new object[]{value});
		}

		/// <summary>
		/// MethodExists - check to see if the method exist
		/// </summary>
		/// <param name="control"></param>
		/// <param name="methodName"></param>
		/// <returns></returns>
		public static bool MethodExists(Control control, string methodName)
		{
			MemberInfo[] aMembers = null;
			Type objType = null;


			if (control == null) return false;
			
			try 
			{					
				objType = control.GetType();
				// GetMember matches any public member kind by name, so a property or event with
				// that name also returns true.
				aMembers = objType.GetMember(methodName);
			}
			catch
			{ 
	            return false; 
			} 
			return (aMembers.Length > 0);
		}

		//call a methos via reflection
		//Usage: Common.InvokeMethod(this, "Show");
		public static object InvokeMethod(Control control, string methodName, params object[] parms)
		{
			// Called from a thread other than the control's, and only once the handle exists, the
			// call is marshalled synchronously onto the UI thread. The call re-enters here with
			// parms passed as the third argument. Without a handle it runs directly on the calling
			// thread.
			if (control.InvokeRequired && control.IsHandleCreated) //not created by this thread
			{
				return control.Invoke(
					new InvokeMethodHandler(InvokeMethod), 
					new object[3]{control, methodName, parms});					
			}
			Type controlType = control.GetType();						
			// flags include Static, so static methods are found as well. GetMethod throws
			// AmbiguousMatchException when the name is overloaded, and returns null when the name
			// is missing, which makes mi.Invoke throw.
			MethodInfo mi = controlType.GetMethod(methodName, flags);											

			return mi.Invoke(control,parms);
		}
		/// <summary>
		/// This delegate matches InvokeMethod's own signature so that Control.Invoke can call back
		/// into it.
		/// </summary>
		private delegate object InvokeMethodHandler(Control control, string methodName, params object[] parms);
		private static BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | 
			BindingFlags.Static;
	}
}
