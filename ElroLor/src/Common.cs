/*
 * Static helpers for a Windows Forms program: they poll keyboard and mouse state through user32,
 * build and split file paths, open URLs and mailto links through the shell, write text files, and
 * read, set or call control members by reflection. SaveToFile leans on Parser.GoodString and
 * CreateDirectory, so a file's folder chain exists before writing. InvokeMethod moves itself onto
 * a control's UI thread before calling by reflection. The only shared state is the
 * read-only-in-practice flags field used by InvokeMethod.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ElroLor {
	public class Common
	{
		#region User32.dll functions
		/// <summary>
		/// GetAsyncKeyState returns a short whose high bit is set while the key is down and whose
		/// low bit may be set if the key was pressed since an earlier query; the properties below
		/// compare the whole value with zero.
		/// </summary>
		[DllImport("User32",CharSet = CharSet.Auto)]
		private static extern short GetAsyncKeyState(int vkey);
		#endregion

		#region Properties
		public static bool IsCtrlKeyDown {
			get {
				// The first, discarded call clears the pressed-since-last-query bit, so the second
				// call's non-zero result mostly reflects whether the key is held now; Esc and
				// Shift use the same double call.
				GetAsyncKeyState((int)Keys.ControlKey);
				return GetAsyncKeyState((int)Keys.ControlKey)!=0;
			}
		}

		public static bool IsEscKeyDown {
			get {
				GetAsyncKeyState((int)Keys.Escape);
				return GetAsyncKeyState((int)Keys.Escape)!=0;
			}
		}

		public static bool IsShiftKeyDown {
			get {
				GetAsyncKeyState((int)Keys.ShiftKey);
				return GetAsyncKeyState((int)Keys.ShiftKey)!=0;
			}
		}

		public static bool IsLeftMouseButtonDown {
			get {
				// A single call, so a click since the previous query can also count as down.
				return GetAsyncKeyState((int)Keys.LButton) != 0;
			}
		}

		public static bool IsRightMouseButtonDown {
			get {
				return GetAsyncKeyState((int)Keys.RButton) != 0;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// The argument is treated as a file path: only the folders above its last segment are
		/// created. Returns false on null, empty or any exception.
		/// </summary>
		public static bool CreateDirectory(string strDirectory)
		{
			if (strDirectory == null || strDirectory.Length == 0)
				return false;

			FileInfo aFileInfo = new FileInfo(strDirectory);
			if(Directory.Exists(aFileInfo.DirectoryName))
				return true;

			try
			{
				// Each pass walks up to the nearest existing ancestor and creates its direct
				// child, one level at a time; for C:\a\b\f.txt with only C:\ present, the first
				// pass makes C:\a and the second C:\a\b.
				while(!aFileInfo.Directory.Exists)
				{
					DirectoryInfo dirTemp = aFileInfo.Directory;
					DirectoryInfo dirTemp2;
					do
					{
						dirTemp2 = dirTemp;
						dirTemp = dirTemp.Parent;
					}while(!dirTemp.Exists);
					Directory.CreateDirectory(dirTemp2.FullName);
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
			return JustFilename(strFilename,false);
		}

		public static string JustFilename(string strFilename,bool bShowExtention)
		{
			if(strFilename == null || strFilename.Length == 0)
				return "";
			
			FileInfo aFileInfo = new FileInfo(strFilename);
			if(bShowExtention)
				return aFileInfo.Name;
			// Cuts the extension off by length: "C:\x\report.txt" gives "report"; with no
			// extension, Extension is empty and the whole name is kept.
			return aFileInfo.Name.Substring(0,aFileInfo.Name.Length - aFileInfo.Extension.Length);
		}

		public static string JustFileExtention(string strFilename)
		{
			if(strFilename == null || strFilename.Length == 0)
				return "";
			
			FileInfo aFileInfo = new FileInfo(strFilename);
			return aFileInfo.Extension;		
		}
		public static string JustDirectory(string strFilename)
		{
			if(strFilename == null || strFilename.Length == 0)
				return "";

			// Only an existing file is reduced to its folder; a directory path or a path to a file
			// not yet on disk comes back unchanged.
			if(File.Exists(strFilename))
			{
				FileInfo aFileInfo = new FileInfo(strFilename);
				return aFileInfo.DirectoryName;
			}
			return strFilename;
		}

		public static string DotDotDot(string strString,int nLenght)
		{
			if(strString == null || strString.Length <= nLenght)
				return strString;

			// The result is exactly nLenght characters, dots included: "Hello world" with 8 gives
			// "Hello...".
			return strString.Substring(0,nLenght-3) + "...";
		}

		public static string PasswordMask(string strPassword)
		{ 
			String strStars= "*";
			string strReturn = "";
			// One star per character, so the mask keeps the password's length.
			for (int i = 0; i < strPassword.Length; i++)
				strReturn += strStars;
			return strReturn;
		}

		public static Process LoachIE(string strURL)
		{
			Process aProgress = null;
			try
			{
				// Process.Start hands the string to the shell, which opens it with its registered
				// program; on failure the exception text is shown and null is returned.
				aProgress = System.Diagnostics.Process.Start (strURL);   
			}
			catch(Exception exc)
			{
				MessageBox.Show("Could not navigate to "+strURL+"\r\n\r\nException:\r\n"+exc.ToString(),"Problem"); 
			}
			return aProgress;
		}

		public static bool SendEmail(string eMailAddress)
		{
			return SendEmail(eMailAddress,null);
		}

		public static bool SendEmail(string eMailAddress,string Subject)
		{
			return SendEmail(eMailAddress,Subject,null);
		}

		public static bool SendEmail(string eMailAddress,string Subject,string Body)
		{
			string mailto_link="";
			if (eMailAddress == null || eMailAddress.Length == 0)
				return false;

			mailto_link = "mailto:"+eMailAddress;
			if (Subject != null && Subject.Length != 0)
				mailto_link = mailto_link + "?subject="+Subject;

			if (Body != null && Body.Length != 0)
				mailto_link = mailto_link + (mailto_link.IndexOf('?') >= 0 ? "&" : "?") + "body=" + Body;
			
			try
			{
				System.Diagnostics.Process.Start(mailto_link);   
			}
			catch(Exception)
			{
				MessageBox.Show("No default email program.","Problem",MessageBoxButtons.OK,MessageBoxIcon.Error);       
				return false;
			}
			return true;
		}

		public static bool SaveToFile(string strFilename,string strOutput)
		{
			Debug.Assert(strFilename != null && strFilename.Length > 0,"Function SaveToFile:  Filename can not be empty");
			// GoodString turns null into an empty string, so WriteLine always gets text.
			strOutput = Parser.GoodString(strOutput);
			try
			{
				if(!Common.CreateDirectory(strFilename))
					return false;

				// Replaces any existing file, writes UTF-16 text, and WriteLine adds a trailing
				// line break.
				StreamWriter aSW = new StreamWriter(strFilename,false,System.Text.Encoding.Unicode);
				if( aSW == null)
					return false;

				aSW.WriteLine(strOutput);
				aSW.Close();
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}

		public static bool IsPointWithinRec(Point myPoint,Rectangle rec)
		{
			// All edges count as inside, right and bottom included: for a 10×10 rectangle at
			// (0,0), point (10,10) returns true, unlike Rectangle.Contains.
			if(myPoint.X < rec.X || myPoint.Y < rec.Y)
				return false;
			if(myPoint.X > (rec.X+rec.Width) || myPoint.Y > (rec.Y+rec.Height))
				return false;
			return true;
		}

		public static object GetControlPropertyValue(Control control,string propertyName)
		{
			Type MyPropertyInfo = control.GetType();
			// Looks up a public property by name on the control's runtime type; an unknown name
			// makes InvokeMember throw.
			object myValue = MyPropertyInfo.InvokeMember(propertyName, BindingFlags.GetProperty, null, control, null);
			return myValue;
		}

		public static object GetControlPropertyValue(Control control, Type type,string propertyName)
		{ 
			// The given type is searched instead of the control's runtime type.
			object myValue = type.InvokeMember(propertyName, BindingFlags.GetProperty, null, control, null);
			return myValue;
		}
		public static void SetControlPropertyValue(Control control,string propertyName,object value) 
		{ 
			Type MyPropertyInfo = control.GetType();
			MyPropertyInfo.InvokeMember(propertyName, BindingFlags.SetProperty, null, control, new object[]{value});
		}

		public static void SetControlPropertyValue(Control control, Type type,string propertyName,object value)
		{ 
			type.InvokeMember(propertyName, BindingFlags.SetProperty, null, control,new object[]{value});
		}

		public static bool MethodExists(Control control,string methodName)
		{ 
			System.Reflection.MemberInfo[] memberInfo=null;
			Type MyPropertyInfo=null;
			if(control == null)
				return false;

			try
			{
				MyPropertyInfo = control.GetType();
				// GetMember matches any public member kind, so a property or field with that name
				// also yields true.
				memberInfo = MyPropertyInfo.GetMember(methodName); 
			}
			catch
			{
				return false;
			}
			return memberInfo.Length > 0;
		}

		/// <summary>
		/// Limits InvokeMethod to public methods, instance or static.
		/// </summary>
		private static BindingFlags flags	= BindingFlags.Instance | BindingFlags.Static |
											BindingFlags.Public;
		/// <summary>
		/// Calls a public instance or static method by name, marshalling to the control's UI thread
		/// when called from another thread and the control has a window.
		/// </summary>
		public static object InvokeMethod(Control control,string methodName,params object[] parms)
		{
			Debug.Assert(!(control == null),"Control cannot be null");
			// When marshalled, the method re-enters itself on the UI thread, where InvokeRequired
			// is false. Without a window handle Invoke cannot marshal, so the call runs on the
			// current thread.
			if(control.InvokeRequired && control.IsHandleCreated)
				return control.Invoke(new InvokeMethodHandler(InvokeMethod),new object[]{control,methodName,parms});
			Type MyPropertyInfo = control.GetType();
			// GetMethod matches by name alone, so an overloaded method name cannot be resolved
			// here.
			System.Reflection.MethodInfo methodInf = MyPropertyInfo.GetMethod(methodName,flags);
			return methodInf.Invoke(control,parms);
			
		}
		/// <summary>
		/// Same signature as InvokeMethod, so Control.Invoke can call it with the packed arguments.
		/// </summary>
		private delegate object InvokeMethodHandler(Control control,string methodName,params object[] parms);
		#endregion
	}
}
