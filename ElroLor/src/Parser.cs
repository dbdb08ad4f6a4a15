/*
 * Converts text to numbers, booleans and dates without throwing: each parser checks the leading
 * character, calls the framework Parse inside a try, and returns the default on any failure. The
 * string helpers cut or remove text between delimiters, coerce objects to strings and pick a
 * domain label.
 */
using System;
using System.Drawing;
namespace ElroLor
{
	public class Parser
	{
		#region String Parsers
		public static long LongParser(string str)
		{
			return LongParser(str,0);
		}

		public static long LongParser(string str,long nDefault)
		{
			try{
				// The first-character gate sends " 12" or "+5" to the default although Int64.Parse
				// would accept them; "12x" passes the gate, Parse throws, and the catch returns
				// the default.
				if(str != null && str.Length > 0)
					if((str[0] >='0' && str[0]<='9') || str[0] == '-')
					return Int64.Parse(str);
			}catch{}
			return nDefault;
		}

		public static int Int32Parser(string str)
		{
			return Int32Parser(str,0);
		}

		public static int Int32Parser(string str,int nDefault)
		{
			try{
				// Values outside the Int32 range make Parse throw, so they also yield the default.
				if(str != null && str.Length > 0)
					if((str[0] >='0' && str[0]<='9') || str[0] == '-')
					return Int32.Parse(str);
			}catch{}
			return nDefault;
		}

		public static long Int64Parser(string str)
		{
			try{
				if(str != null && str.Length > 0)
					if((str[0] >='0' && str[0]<='9') || str[0] == '-')
							return Int64.Parse(str);
			}catch{}
			return 0;
		} 

		public static double DoubleParser(string str)
		{
			return DoubleParser(str,0);
		}

		public static double DoubleParser(string str,double dblDefault)
		{
			try{
				// A leading '.' is also admitted, so ".5" parses to 0.5.
				if(str != null && str.Length > 0)
					if((str[0] >='0' && str[0]<='9') || str[0] == '.' || str[0] == '-')
						return double.Parse(str);
			}catch{}
			return dblDefault;
		}

		public static bool BooleanParser(string str)
		{
			return BooleanParser(str,false);
		}
		
		public static bool BooleanParser(string str,bool fDefault)
		{
			try{
				// Only text starting with t or f reaches bool.Parse, which takes "true" or "false"
				// in any case; "yes" gives the default.
				if(str != null && str.Length > 0)
					if(str[0] == 'f' || str[0] == 'F' || str[0] == 't' || str[0] == 'T')
						return bool.Parse(str);
			}catch{}
			return fDefault;
		}

		public static DateTime DateTimeParser(string str,DateTime aTimeDateDefault)
		{
			try{
				if(str != null && str.Length > 0)
					return System.DateTime.Parse(str);
			}catch{}
			return aTimeDateDefault;
		}

		public static DateTime DateTimeParser(string str)
		{
			try
			{
				// Length >= 0 holds for any non-null string, so "" reaches Parse, fails, and
				// 1/1/0001 is returned.
				if(str != null && str.Length >= 0)
					return System.DateTime.Parse(str);
			}catch{}
			return new DateTime(1,1,1);
		}
		#endregion

		#region String Functions
		public static string GetBetween(int StartIndex,string SearchStr,string FirstStr,string EndStr)
		{
			int nFirstPos = 0;
			int nSecondPos = 0;

			System.Diagnostics.Debug.Assert(StartIndex >= 0,"StartIndex has to be greater then or equal to 0.");

			//Find Needed String
			if(FirstStr == null)
				nFirstPos = 0;
			else
			{
				// A null FirstStr starts at 0 and ignores StartIndex.
				// GetBetween(0,"a[bc]d","[","]") finds "[" at 1, moves to 2, finds "]" at 4 and
				// returns "bc"; a missing delimiter returns the whole input.
				nFirstPos = SearchStr.IndexOf(FirstStr,StartIndex);
				if(nFirstPos < 0)
					return SearchStr;
				nFirstPos+=FirstStr.Length;
			}
			if(EndStr == null)
				nSecondPos = SearchStr.Length;
			else
			{
				nSecondPos = SearchStr.IndexOf(EndStr,nFirstPos);
				if(nSecondPos < 0)
					return SearchStr;
			}

			return SearchStr.Substring(nFirstPos,nSecondPos-nFirstPos);
		}

		public static string RemoveBetween(int StartIndex,string SearchStr,string FirstStr,string EndStr)
		{
			int nFirstPos = 0;
			int nSecondPos = 0;

			//Find First Needed String
			if(FirstStr == null)
				nFirstPos = 0;
			else
			{
				nFirstPos = SearchStr.IndexOf(FirstStr,StartIndex);
				if(nFirstPos < 0)
					return SearchStr;
			}

			//Find Second Needed String
			if(EndStr == null)
				nSecondPos = SearchStr.Length;
			else
			{
				nSecondPos = SearchStr.IndexOf(EndStr,nFirstPos);
				if(nSecondPos < 0)
					return SearchStr;
				// Both delimiters are removed with the text between them:
				// RemoveBetween(0,"a[bc]d","[","]") gives "ad".
				nSecondPos+=EndStr.Length;
			}

			return SearchStr.Remove(nFirstPos,nSecondPos-nFirstPos);
		}		
	
		public static string GoodString(Object obj)
		{
			string str = "";
			if(obj == null)
				return "";
			try
			{
				// A non-string object fails the cast and yields "", so GoodString(5) is "".
				str = (string)obj;
			}
			catch
			{
				return "";
			}
			return str;
		}
	
		public static string ExtractDomainName(string strDomain)
		{
			string strReturn = "";
			if(strDomain == null || strDomain.Length == 0)
				return "";
		
			string [] aStringSplit = strDomain.Split('.');
			if( aStringSplit.Length <= 1)
				strReturn = strDomain;
			else
				strReturn = (string)aStringSplit.GetValue(aStringSplit.Length-2);
			// Takes the second-to-last dot-separated label and capitalises its first letter:
			// "a.b.c" gives "B"; text without dots is capitalised whole.
			strReturn = strReturn.Substring(0,1).ToUpper()+strReturn.Substring(1,strReturn.Length-1);
			return strReturn;
		}
		#endregion

		#region Convers other data type to Standerd .Net framwork number Types
		public static ContentAlignment ContentAlignmentParser(string strContentAlignment,ContentAlignment Default)
		{
			// The input text is ignored; Default is always returned.
			return Default;
		}
		#endregion
	}
}
