/*
 * Lenient converters from string to number, boolean and date that return a default instead of
 * throwing. A check on the first character screens out obvious mismatches, and Parse errors are
 * caught as well. The file also has marker-based substring helpers that WebConnection and
 * XmlHelper use, a null-safe string cast, and a domain-name extractor.
 */
using System;
using System.Diagnostics;
using System.Drawing;

namespace Common
{
	public class Parser
	{		
		public static long LongParser(string str)
		{
			return LongParser(str, 0);
		}

		public static long LongParser(string str, long nDefault)
		{		
			try
			{
				// Only a digit or '-' in first place reaches Parse. " 12" or "+5" therefore gets
				// the default even though Int64.Parse accepts them. "12abc" passes the check,
				// Parse throws, and the catch returns the default.
				if (str != null && str.Length > 0)
					if (str[0] >= '0' && str[0] <= '9' || str[0] == '-')
						return Int64.Parse(str);
			}
			catch
			{
			}
			return nDefault;
		}

		public static int Int32Parser(string str)
		{
			return Int32Parser(str, 0);
		}

		public static int Int32Parser(string str, int nDefault)
		{		
			try
			{
				// A value outside the Int32 range, such as "3000000000", throws OverflowException
				// and falls back to nDefault.
				if (str != null && str.Length > 0)
					if (str[0] >= '0' && str[0] <= '9' || str[0] == '-')
						return Int32.Parse(str);
			}
			catch
			{
			}
			return nDefault;
		}

		public static Int64 Int64Parser(string str)
		{		
			try
			{
				if (str != null && str.Length > 0)
					if (str[0] >= '0' && str[0] <= '9' || str[0] == '-')
						return Int64.Parse(str);
			}
			catch
			{
			}
			return (Int64)0;
		}

		
		public static double DoubleParser(string str)
		{
			return DoubleParser( str, 0);
		}

		public static double DoubleParser(string str, double dblDefault)
		{		
			try
			{
				// A leading '.' is accepted here, so ".5" parses as 0.5.
				if (str != null && str.Length > 0)
					if (str[0] >= '0' && str[0] <= '9' || str[0] == '-' || str[0] == '.')
						return Double.Parse(str);
			}
			catch 
			{
			}
			return dblDefault;
		}

		public static bool BooleanParser(string str)
		{			
			return BooleanParser(str, false);
		}

		public static bool BooleanParser(string str, bool fDefault)
		{		
			try
			{
				// Only text starting with t or f is tried, so "1" or "yes" gives the default. A
				// partial word such as "tru" throws and also gives the default.
				if (str != null && str.Length > 0)
					if (str[0] == 'f' || str[0] == 'F' || str[0] == 't' || str[0] == 'T')
						return Boolean.Parse(str);
			}
			catch
			{
			}
			return fDefault;
		}

		public static DateTime DateTimeParser(string str, DateTime aTimeDateDefault)
		{		
			try
			{
				if (str != null && str.Length > 0)
					return DateTime.Parse(str);
			}
			catch 
			{
			}
			return aTimeDateDefault;
		}

		public static DateTime DateTimeParser(string str)
		{		
			try
			{
				// The length test lets "" through. DateTime.Parse rejects it, and the result is
				// DateTime(1,1,1), the same value as DateTime.MinValue.
				if (str != null && str.Length >= 0)
					return DateTime.Parse(str);
			}
			catch 
			{
			}
			return new DateTime(1, 1, 1);
		}

		
		/// <summary>
		/// GetBetween - get a substring with the FirstStr and the EndStr are strings
		/// are strings to be used in the Searching.  
		/// </summary>
		/// <param name="SearchStr">This is string being searched</param>
		/// <param name="FirstStr">+ represents the first string to be searched for</param>
		/// <param name="EndStr">+ represents the second string to be searched for</param>
		/// <returns>return the found substring or return the orignal if a substring was not returned. </returns>
		public static string GetBetween(int StartIndex, string SearchStr, string FirstStr, string EndStr)
		{		
			int FirstIndex=0, EndIndex=0;

			Debug.Assert((StartIndex >= 0), "StartIndex has to be greater then or equal to 0.");

			// A null FirstStr starts the match at 0 regardless of StartIndex, and a null EndStr
			// runs to the end. When a marker is not found, the whole input comes back. For
			// example, GetBetween(0, "a[b]c", "[", "]") gives FirstIndex 2 and EndIndex 3, so the
			// result is "b". An empty FirstStr matches at StartIndex itself.
			if (FirstStr == null)
				FirstIndex = 0;
			else
			{
				FirstIndex = SearchStr.IndexOf(FirstStr,StartIndex);
				if (FirstIndex < 0) return SearchStr;
				FirstIndex += FirstStr.Length;
			}
	
			if (EndStr == null)
				EndIndex = SearchStr.Length;
			else
			{
				EndIndex = SearchStr.IndexOf(EndStr, FirstIndex);
				if (EndIndex < 0) return SearchStr;
			}

			return SearchStr.Substring(FirstIndex, EndIndex-FirstIndex);
		}

		public static string RemoveBetween(int StartIndex, string SearchStr, string FirstStr, string EndStr)
		{		
			int FirstIndex=0, EndIndex=0;

			// Unlike GetBetween, both markers are removed along with the text between them:
			// "a[b]c" with "[" and "]" becomes "ac".
			if (FirstStr == null)
				FirstIndex = 0;
			else
			{
				FirstIndex = SearchStr.IndexOf(FirstStr,StartIndex);
				if (FirstIndex < 0) return SearchStr;
			}
	
			if (EndStr == null)
				EndIndex = SearchStr.Length;
			else
			{
				EndIndex = SearchStr.IndexOf(EndStr, FirstIndex);
				if (EndIndex < 0) return SearchStr;
				EndIndex += EndStr.Length;
			}

			return SearchStr.Remove(FirstIndex, EndIndex-FirstIndex);
		}


        public static string GoodString(object obj)
		{
			string str = "";
			if (obj == null) return "";

			try
			{
				// A non-string object makes the cast throw, and the catch turns it into "", just
				// as for null.
				str = (string) obj;
			}
			catch
			{
				return "";
			}
			return str;
		}

		public static string ExtractDomainName(string strDomain)
		{
			string strDomainName = "";
			if (strDomain == null || strDomain.Length == 0) return "";
			
			string [] d = strDomain.Split('.');
			if (d.Length <= 1)
				strDomainName = strDomain;
			else
				strDomainName = (string)d.GetValue(d.Length-2);
	
			strDomainName = strDomainName.Substring(0,1).ToUpper() + strDomainName.Substring(1, strDomainName.Length-1);
			return strDomainName;
		}

		public static ContentAlignment ContentAlignmentParser(string strContentAlignment, ContentAlignment Default)
		{
			// The string argument is ignored, and Default is returned.
			return Default;
		}


	}
}
