/*
 * Holds an optional description and three public TimeSpan fields that no code in this class fills
 * in or reads.
 */
using System;

namespace Common
{
	public class CountTimer
	{
		private string m_strDescription = "";

		public TimeSpan TimeStart;
		public TimeSpan TimeFinish;

		public TimeSpan myTimeSpan;

		public CountTimer()
		{
		}

		public CountTimer(string description)		
		{
			// A null description is stored as "".
			if (description == null) description = "";

			m_strDescription = description;
		}
	}
}
