/*
 * Converts strings to numbers, booleans and dates, returning a fallback instead of throwing, and
 * extracts or removes text between marker strings. Each parser first checks the leading character
 * and lets Convert handle only strings that start the way the target type can; text rejected by
 * that check, or text Convert throws on, yields the default. GoodString turns null or non-string
 * input into an empty string, and SaveToFile relies on it before writing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Common
{
    public class Parser
    {
        public static long LongParser(string str)
        {
            return LongParser(str, 0);
        }

        /// <summary>
        /// Only a digit or '-' may come first, so " 42" and "+42" return nDefault; values outside
        /// the long range make Convert throw and also return nDefault.
        /// </summary>
        public static long LongParser(string str, long nDefault)
        {
            try
            {
                if (str != null && str.Length > 0 && (
                    (str[0] >= '0' && str[0] <= '9') || str[0] == '-'))
                {
                    return Convert.ToInt64(str);
                }
            }
            catch { }

            return nDefault;
        }




        public static Int32 Int32Parser(string str)
        {
            return Int32Parser(str, 0);
        }

        public static Int32 Int32Parser(string str, Int32 nDefault)
        {
            try
            {
                if (str != null && str.Length > 0 && (
                    (str[0] >= '0' && str[0] <= '9') || str[0] == '-'))
                {
                    return Convert.ToInt32(str);
                }
            }
            catch { }

            return nDefault;
        }




        /// <summary>
        /// Same checks as LongParser but with no default parameter; failures give 0.
        /// </summary>
        public static Int64 Int64Parser(string str)
        {
            try
            {
                if (str != null && str.Length > 0 && (
                    (str[0] >= '0' && str[0] <= '9') || str[0] == '-'))
                {
                    return Convert.ToInt64(str);
                }
            }
            catch { }

            return 0;
        }




        public static double DoubleParser(string str)
        {
            return DoubleParser(str, 0);
        }

        public static double DoubleParser(string str, double dblDefault)
        {
            try
            {
                if (str != null && str.Length > 0 && (
                    (str[0] >= '0' && str[0] <= '9') || str[0] == '-' || str[0] == '.'))
                {
                    return Convert.ToDouble(str);
                }
            }
            catch { }

            return dblDefault;
        }



        public static bool BooleanParser(string str)
        {
            return BooleanParser(str, false);
        }

        /// <summary>
        /// Only text starting with t or f reaches Convert.ToBoolean, which accepts "true" or
        /// "false" in any case; "tru" throws there and gives fDefault.
        /// </summary>
        public static bool BooleanParser(string str, bool fDefault)
        {
            try
            {
                if (str != null && str.Length > 0 &&
                    (str[0] == 'f' || str[0] == 'F' || str[0] == 't' || str[0] == 'T'))
                {
                    return Convert.ToBoolean(str);
                }
            }
            catch { }

            return fDefault;
        }



        public static DateTime DateTimeParser(string str, DateTime aTimeDateDefault)
        {
            try
            {
                if (str != null && str.Length > 0)
                    return Convert.ToDateTime(str);
            }
            catch { }

            return aTimeDateDefault;
        }



        /// <summary>
        /// An empty string still reaches Convert here and throws, so empty, null and unparseable
        /// text all give DateTime(1,1,1), which equals DateTime.MinValue.
        /// </summary>
        public static DateTime DateTimeParser(string str)
        {
            try
            {
                if (str != null && str.Length >= 0)
                    return Convert.ToDateTime(str);
            }
            catch
            { }

            return new DateTime(1, 1, 1);
        }




        /// <summary>
        /// Returns the text strictly between the first FirstStr at or after StartIndex and the next
        /// EndStr: GetBetween(0, "a[b]c", "[", "]") sets nStart to 1+1=2 and nEnd to 3, returning
        /// "b". A null FirstStr starts at 0, ignoring StartIndex, a null EndStr runs to the end,
        /// and an unfound marker returns SearchStr whole.
        /// </summary>
        public static string GetBetween(Int32 StartIndex, string SearchStr, string FirstStr, string EndStr)
        {
            Int32 nStart;
            Int32 nEnd;

            if (FirstStr == null)
            {
                nStart = 0;
            }
            else
            {
                nStart = SearchStr.IndexOf(FirstStr, StartIndex);
                if (nStart < 0)
                    return SearchStr;
                nStart += FirstStr.Length;
            }

            if (EndStr == null)
            {
                nEnd = SearchStr.Length;
            }
            else
            {
                nEnd = SearchStr.IndexOf(EndStr, nStart);
                if (nEnd < 0)
                    return SearchStr;
            }

            return SearchStr.Substring(nStart, nEnd - nStart);
        }



        /// <summary>
        /// Unlike GetBetween, the markers are removed too: for "a[b]c" with "[" and "]", nStart is
        /// 1, nEnd is 3+1=4, and Remove(1,3) leaves "ac". Unfound markers return SearchStr
        /// unchanged.
        /// </summary>
        public static string RemoveBetween(Int32 StartIndex, string SearchStr, string FirstStr, string EndStr)
        {
            Int32 nStart;
            Int32 nEnd;

            if (FirstStr == null)
            {
                nStart = 0;
            }
            else
            {
                nStart = SearchStr.IndexOf(FirstStr, StartIndex);
                if (nStart < 0)
                    return SearchStr;
            }

            if (EndStr == null)
            {
                nEnd = SearchStr.Length;
            }
            else
            {
                nEnd = SearchStr.IndexOf(EndStr, nStart);
                if (nEnd < 0)
                    return SearchStr;

                // Add the ending one to it to totally get out all the text
                nEnd += EndStr.Length;
            }

            // Remove the bits in between
            return SearchStr.Remove(nStart, nEnd - nStart);
        }






        /// <summary>
        /// This function safely gets a string from an object
        /// </summary>
        /// <param name="obj">The object to convert to a string</param>
        /// <returns>The string representing the string</returns>
        public static string GoodString(object obj)
        {
            string strReturn = "";

            // Check silly bounds
            if (obj == null)
                return "";

            // We try/catch because we could get an exception
            try
            {
                // Only an actual string survives the cast; any other object, such as a boxed
                // number, throws and yields "" instead of its ToString text.
                strReturn = (string)obj;    // Just cast it - else we loose our object symantics
            }
            catch
            { 
                return ""; 
            }

            // Send it back
            return strReturn;
        }






        /// <summary>
        /// This returns the name of the domain.  For example, "http://www.example.com/" would return "Example"
        /// </summary>
        /// <param name="strDomain">The domain</param>
        /// <returns>The name of the domain</returns>
        public static string ExtractDomainName(string strDomain)
        {
            string strReturn = "";

            // Check for cases when we won't be able to give a good answer
            if (strDomain == null || strDomain.Length == 0)
                return "";

            string[] strArray = strDomain.Split('.');
            if (strArray.Length <= 1)
                   strReturn = strDomain;
            else
                    strReturn = (string)strArray.GetValue(strArray.Length - 2);   // Length is 1 based

            // Make sure the 1st letter is cap'd
            strReturn = strReturn.Substring(0, 1).ToUpper() + strReturn.Substring(1, strReturn.Length - 1); 

            return strReturn;
        }


        public static ContentAlignment ContentAlignmentParser(string strContentAlignment, ContentAlignment Default)
        {
            // The string argument is ignored and Default is returned every time.
            return Default;
        }
    }
}
