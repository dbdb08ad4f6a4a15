/*
 * Static helpers for a Windows Forms application: polling keyboard and mouse state through the
 * Win32 GetAsyncKeyState call, splitting and creating file paths, shortening and masking strings,
 * launching URLs and mailto links through Process.Start, writing text files, testing whether a
 * point lies in a rectangle, and reading, writing or calling control members by name through
 * reflection. The only shared state is the binding flags field used by InvokeMethod. SaveToFile
 * calls Parser.GoodString to turn a null text into an empty one, then CreateDirectory to make the
 * target folder, before writing. The launch helpers catch exceptions and show a message box
 * instead.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;

using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using System.Drawing;


namespace Common
{
    /// <summary>
    /// Summary description for Common.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// GetAsyncKeyState takes a Win32 virtual-key code and returns a short whose high-order bit
        /// is set while the key is held; the properties below treat any nonzero result as down.
        /// </summary>
        [DllImport("User32", CharSet = CharSet.Auto)]
        private static extern short GetAsyncKeyState(int vkey);
        public static bool IsCtrlKeyDown
        {
            get
            {
                // The result of this first call is discarded, and only the second call's result is
                // tested; the Esc and Shift properties do the same, while the mouse properties
                // make a single call.
                GetAsyncKeyState(0x11);
                if (GetAsyncKeyState(0x11) != 0)
                    return true;
                else
                    return false;
            }
        }

        public static bool IsEscKeyDown
        {
            get
            {
                GetAsyncKeyState(0x1B);
                if (GetAsyncKeyState(0x1B) != 0)
                    return true;
                else
                    return false;
            }
        }

        public static bool IsShiftKeyDown
        {
            get
            {
                GetAsyncKeyState(0x10);
                if (GetAsyncKeyState(0x10) != 0)
                    return true;
                else
                    return false;
            }
        }

        public static bool IsLeftMouseButtonDown
        {
            get
            {
                if (GetAsyncKeyState(0x01) != 0)
                    return true;
                else
                    return false;
            }
        }

        public static bool IsRightMouseButtonDown
        {
            get
            {
                if (GetAsyncKeyState(0x02) != 0)
                    return true;
                else
                    return false;
            }
        }



        /// <summary>
        /// Expects a file path, not a folder path: only the folder that would hold the file is made
        /// to exist, so "C:\a\b" ensures C:\a and treats b as a file name. Returns true if that
        /// folder exists or gets created, and false for null or empty input or when any step
        /// throws.
        /// </summary>
        public static bool CreateDirectory(string strDirectory)
        {
            // Safety first
            if (strDirectory == null || strDirectory.Length == 0)
                return false;


            // First see if it exists
            FileInfo fileInfo = new FileInfo(strDirectory);
            if (Directory.Exists(fileInfo.DirectoryName))
                return true;

            // Otherwise work backwards from the top, creating all the directories you find
            try
            { 
                // Each pass climbs from the file's folder to the highest missing ancestor and
                // creates just that one, then repeats; for C:\x\y\f.txt with only C:\ present, the
                // first pass creates C:\x and the second creates C:\x\y.
                while (!fileInfo.Directory.Exists)
                {
                    DirectoryInfo topParent = fileInfo.Directory;
                    DirectoryInfo tempDirectory;
                    do
                    {
                        tempDirectory = topParent;
                        topParent = topParent.Parent;
                    } while (!topParent.Exists);

                    Directory.CreateDirectory(tempDirectory.FullName);
                }
            }
            catch
            { 
                // Any exception while probing or creating gives false; folders made by earlier
                // passes remain.
                return false;
            }

            return true;
        }
        



        public static string JustFilename(string strFilename)
        {
            return JustFilename(strFilename, false);
        }

        /// <summary>
        /// The extension is cut off by its length from the end of the name: "C:\docs\report.txt"
        /// gives "report", or "report.txt" when bShowExtention is true.
        /// </summary>
        public static string JustFilename(string strFilename, bool bShowExtention)
        {
            if (strFilename == null || strFilename.Length == 0)
                return "";

            FileInfo fileInfo = new FileInfo(strFilename);

            if (bShowExtention)
                return fileInfo.Name;
            else
                return fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length);
        }

        
        public static string JustFileExtention(string strFilename)
        {
            if (strFilename == null || strFilename.Length == 0)
                return "";

            FileInfo fileInfo = new FileInfo(strFilename);

            // Includes the leading dot, as in ".txt"; empty when the name has no extension.
            return fileInfo.Extension;
        }




        /// <summary>
        /// Returns the containing folder only when strFilename names an existing file; for a folder
        /// path or a missing file the input comes back unchanged.
        /// </summary>
        public static string JustDirectory(string strFilename)
        {
            if (strFilename == null || strFilename.Length == 0)
                return "";

            if (File.Exists(strFilename))
            {
                FileInfo fileInfo = new FileInfo(strFilename);
                return fileInfo.DirectoryName;
            }
            return strFilename;
        }


        /// <summary>
        /// The result is exactly nLenght characters: nLenght - 3 characters plus "...", so
        /// "abcdefghij" with 8 gives "abcde...". Null and strings that already fit come back as
        /// they are; a longer string needs nLenght of at least 3.
        /// </summary>
        public static string DotDotDot(string strString, int nLenght)
        {
            if (strString == null || strString.Length <= nLenght)
                return strString;

            return strString.Substring(0, nLenght - 3) + "...";
        }

        
        /// <summary>
        /// Produces one '*' per character of the input; strPassword must not be null.
        /// </summary>
        public static string PasswordMask(string strPassword)
        {
            string strMask = "*";
            string strReturn = "";

            for (int i = 0; i < strPassword.Length; i++)
                strReturn += strMask;
            
            return strReturn;
        }



        public static Process LoachDefaultBrowser(string strURL)
        {
            Process processReturn = null;

            //Load up the URL as if the user had typed it into the browser
            try
            {
                // The URL is passed to Process.Start as the thing to open; on failure a message
                // box shows the exception text and null is returned.
                processReturn = Process.Start(strURL);
            }
            catch (System.Exception exc)
            {
                MessageBox.Show("Could not navigate to " + strURL + "\r\n\r\nException:\r\n" + exc.ToString(), "Problem");
            }

            return processReturn;   
        }


        public static bool SendEmail(string eMailAddress)
        {
            return SendEmail(eMailAddress, null);
        }



        public static bool SendEmail(string eMailAddress, string Subject)
        {
            return SendEmail(eMailAddress, Subject, null);
        }



        public static bool SendEmail(string eMailAddress, string Subject, string Body)
        {
            string strURL = "";

            if (eMailAddress == null || eMailAddress.Length == 0)
                return false;


            strURL = "mailto:" + eMailAddress;

            string strSeparator = "?";

            if (Subject != null && Subject.Length != 0)
            {
                strURL += strSeparator + "subject=" + Subject;
                strSeparator = "&";
            }

            if (Body != null && Body.Length != 0)
                strURL += strSeparator + "body=" + Body;


            //Load up the URL as if the user had typed it into the browser
            try
            {
                Process.Start(strURL);
            }
            catch (System.Exception)
            {
                // Every launch failure is reported as a missing email program and returns false.
                MessageBox.Show("No default email program.", "Problem", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }



        /// <summary>
        /// Overwrites strFilename with strOutput plus a line break, encoded as UTF-16
        /// (Encoding.Unicode); a null strOutput becomes an empty line. Returns false if the folder
        /// cannot be made or any write step throws.
        /// </summary>
        public static bool SaveToFile(string strFilename, string strOutput)
        {
            // Always make sure that we are dealing with a valid string
            strOutput = Parser.GoodString(strOutput);

            // CreateDirectory receives the file path itself, the form it expects, so the file's
            // folder exists before the writer opens it.
            try
            {
                // Make sure the directory path is there
                if (!CreateDirectory(strFilename))
                    return false;

                // Get a stream to write to the file
                StreamWriter streamWriter = new StreamWriter(strFilename, false, System.Text.Encoding.Unicode);
                if (streamWriter == null)
                    return false;

                // Write out the data and close the stream
                streamWriter.WriteLine(strOutput);
                streamWriter.Close();
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }




        /// <summary>
        /// Edges count as inside on all four sides: for a rectangle at (0,0) of size 10 by 10, both
        /// (0,0) and (10,10) return true.
        /// </summary>
        public static bool IsPointWithinRec(Point myPoint, Rectangle rec)
        {
            if (myPoint.X < rec.X || myPoint.Y < rec.Y)
                return false;

            if (myPoint.X > rec.X + rec.Width || myPoint.Y > rec.Y + rec.Height)
                return false;

            return true;
        }



        

        /// <summary>
        /// Reads a property by name through reflection on the control's runtime type and returns
        /// the value as an object; an unknown name makes InvokeMember throw.
        /// </summary>
        public static object GetControlPropertyValue(System.Windows.Forms.Control control, string propertyName)
        {
            Type t = control.GetType();

            // Invoke the property
            object objReturnValue = t.InvokeMember(propertyName, BindingFlags.GetProperty, null, control, null);

            return objReturnValue;
        }

        /// <summary>
        /// The name is resolved on the given type instead of the control's runtime type, so the
        /// caller chooses which type's declaration is read.
        /// </summary>
        public static object GetControlPropertyValue(System.Windows.Forms.Control control, Type type, string propertyName)
        {
            // Invoke the property
            object objReturnValue = type.InvokeMember(propertyName, BindingFlags.GetProperty, null, control, null);

            return objReturnValue;
        }


        /// <summary>
        /// The value is passed as the single setter argument and must suit the property's type.
        /// </summary>
        public static void SetControlPropertyValue(System.Windows.Forms.Control control, string propertyName, object value)
        {
            Type t = control.GetType();

            t.InvokeMember(propertyName, BindingFlags.SetProperty, null, control, new object[] { value });
        }


        public static void SetControlPropertyValue(System.Windows.Forms.Control control, Type type, string propertyName, object value)
        {
            type.InvokeMember(propertyName, BindingFlags.SetProperty, null, control, new object[] { value });
        }

        /// <summary>
        /// GetMember matches any public member kind, so this is also true when the name belongs to
        /// a public property, field or event; a null control gives false.
        /// </summary>
        public static bool MethodExists(System.Windows.Forms.Control control, string methodName)
        {
            MemberInfo[] memberInfo = null;
            Type type = null;

            if (control == null)
                return false;

            try
            {
                type = control.GetType();

                memberInfo = type.GetMember(methodName);
            }
            catch
            {
                return false;
            }

            return memberInfo.Length > 0;
        }


        #region InvokeMethod - allows for invoke on methods.
        /// <summary>
        /// Summary for InvokeMethod - allows for invoke on methods.
        /// </summary>
        private delegate object InvokeMethodHandler(System.Windows.Forms.Control control, string methodName, params object[] parms);

        /// <summary>
        /// Only non-public instance methods match these flags, so InvokeMethod finds private or
        /// protected methods but not public ones.
        /// </summary>
        private static BindingFlags flags =
              BindingFlags.NonPublic
            | BindingFlags.Instance
            | BindingFlags.InvokeMethod;


        /// <summary>
        /// Off the control's UI thread it re-enters itself through Control.Invoke, so the
        /// reflection call runs on the owning thread and its result is returned across; parms is
        /// wrapped as a single element so it binds to the params parameter. methodName must name a
        /// method that matches the flags above.
        /// </summary>
        public static object InvokeMethod(Control control, string methodName, params object[] parms)
        {
            if (control.InvokeRequired)
                return control.Invoke(new InvokeMethodHandler(InvokeMethod),
                    new object[] { (object)control, (object)methodName, (object)parms });

            Type t = control.GetType();
            MethodInfo info = t.GetMethod(methodName, flags);
            return info.Invoke(control, parms);
        }
        
        #endregion


    }
}
