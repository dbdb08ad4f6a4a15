using System;

namespace WebAutomationReferences
{
	/// <summary>
	/// Text helpers shared by the action views.
	/// </summary>
	public class SpecialViewsCommon
	{
		/// <summary>
		/// Gives the number with its English ordinal ending: 1st, 2nd, 3rd, 4th, 11th, 12th, 13th,
		/// 21st, 22nd, 23rd.
		/// </summary>
		public static string AddEnding(int nNumber)
		{
			string strEnding = "th";

			if ((nNumber % 100) < 11 || (nNumber % 100) > 13)
			{
				switch (nNumber % 10)
				{
					case 1: strEnding = "st"; break;
					case 2: strEnding = "nd"; break;
					case 3: strEnding = "rd"; break;
				}
			}

			return nNumber.ToString() + strEnding;
		}
	}
}
