/*
 * Holds product constants and two static helpers: one shows an error dialog for an exception,
 * limited by a shared counter, and one turns a TimeSpan into short text.
 */
using System;
using System.Windows.Forms;

namespace ReportViewer
{
    public class Globals
    {
        public Globals()
        {
        }

        public const int myProductType = 1;
        public const string myProduct = "ReportViewer";
        public const double myProductVersion = 1.06;
        public const string myCompanyName = "Ixmerio Technologies";
        public static string PATH_BasePath = "";

        /// <summary>
        /// Number of error dialogs still allowed; each shown dialog lowers it, and at zero or below
        /// only calls passing "Main" still show one.
        /// </summary>
        public static int g_nShowLimit		= 2;
        public static void ShowError(Exception exc, string strFunction)
        {
            try
            {
                if(g_nShowLimit <= 0 && strFunction != "Main")
                    return;
                System.Threading.Interlocked.Decrement(ref g_nShowLimit);

                ErrorReporting.ReportError frmError = new ErrorReporting.ReportError("", myCompanyName, myProduct, myProductVersion, "http://www.IxmerioTech.com/", exc,strFunction);
                frmError.ShowDialog();
                frmError.Dispose();
            }
            catch
            {
                // If building or showing the dialog throws, the exception text goes to
                // WriteErrorEvent instead.
                Common.Debugging.WriteErrorEvent(myProduct, "Please send this exception to: Support@IxmerioTech.com \r\n\r\nEXCEPTION:\r\n" + exc.ToString());
            }
        }

        public static string FormatTimeSpan(TimeSpan timeSpan)
        {
            string result = "";
            if(timeSpan.Hours > 0)
                result += timeSpan.Hours.ToString("0") + "hr";

            // Once a larger unit is written, every smaller unit follows even when zero: 1h 0m 5s
            // 7ms gives "1hr 00min 05sec 07ms".
            if(result.Length > 0 || timeSpan.Minutes > 0)
                result += " " + timeSpan.Minutes.ToString("00") + "min";

            if(result.Length > 0 || timeSpan.Seconds > 0)
                result += " " + timeSpan.Seconds.ToString("00") + "sec";

            if(result.Length > 0 || timeSpan.Milliseconds > 0)
                result += " " + timeSpan.Milliseconds.ToString("00") + "ms";

            // Without hours the text starts with a space, as in " 02min 00sec 00ms"; an all-zero
            // span gives "Zero".
            if(result.Length == 0)
                    result = "Zero";

            return result;
        }

    }
}
