using System;
using System.Collections.Specialized;

namespace ParseCommandLine
{
	/// <summary>
	/// The program's switches: "/name value" (or "-name value") pairs and bare switches such as
	/// "/r", which read as "true". A token is a switch when it starts with / or - and holds no
	/// further path characters, so "/s /home/me/a.nscr" gives s = "/home/me/a.nscr". A name that
	/// was not given reads as null.
	/// </summary>
	public class Arguments
	{
		private StringDictionary m_Parameters = new StringDictionary();

		public Arguments(string[] Args)
		{
			string strParameter = null;

			foreach (string strArg in Args)
			{
				if (IsSwitch(strArg))
				{
					if (strParameter != null && !m_Parameters.ContainsKey(strParameter))
						m_Parameters.Add(strParameter, "true");
					strParameter = strArg.Substring(1);
				}
				else if (strParameter != null)
				{
					if (!m_Parameters.ContainsKey(strParameter))
						m_Parameters.Add(strParameter, strArg);
					strParameter = null;
				}
			}

			if (strParameter != null && !m_Parameters.ContainsKey(strParameter))
				m_Parameters.Add(strParameter, "true");
		}

		private static bool IsSwitch(string strArg)
		{
			if (strArg == null || strArg.Length < 2 || (strArg[0] != '/' && strArg[0] != '-'))
				return false;
			return strArg.IndexOfAny(new char[] { '/', '\\', '.', ':' }, 1) < 0;
		}

		public string this[string Param]
		{
			get { return m_Parameters[Param]; }
		}
	}
}
