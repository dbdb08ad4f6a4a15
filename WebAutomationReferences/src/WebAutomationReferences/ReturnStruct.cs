/*
 * Holds the outcome of one action run: a success flag, a state, an output path, the captured HTML
 * page and a domain. It also keeps start and finish times, and their difference gives the run
 * time.
 */
using System;

namespace WebAutomationReferences
{
	/// <summary>
	/// Summary description for ReturnStruct.
	/// </summary>
	public class ReturnStruct
	{
		#region MemberVariables
		public bool		bActionReturn = true;
		public Globals.enState ReturnState = Globals.enState.NotSet;
		public string strOutputPath = "";
		private string m_strHtmlPage = "";
		private DateTime m_StartTime = DateTime.MinValue;
		private DateTime m_FinishTime = DateTime.MinValue;
		private string m_strDomain = "";

		public ReturnStruct()
		{			SetDefaults();		}
		#endregion
		#region Functions

		/// <summary>
		/// Resets only the result fields; StartTime, FinishTime and Domain keep their values.
		/// </summary>
		public void SetDefaults()
		{
			bActionReturn = true;
			ReturnState = Globals.enState.NotSet;
			strOutputPath = "";
			HtmlPage = "";
		}
		#endregion

		public DateTime StartTime
		{
			get{return m_StartTime;}
			set{m_StartTime = value; }
		}

		public DateTime FinishTime
		{
			get{return m_FinishTime;}
			set{m_FinishTime = value; }
		}

		public TimeSpan RunTime
		{
			get
			{
				// Both times start at DateTime.MinValue, so after only SetStartTimer the span is
				// large and negative.
				TimeSpan ts = (FinishTime-StartTime);
				return ts;
			}
		}
      public void SetStartTimer()
		{
			StartTime = DateTime.Now;
		}
		public void SetFinishTimer()
		{
			FinishTime = DateTime.Now;
		}

		public string HtmlPage
		{
			get{return m_strHtmlPage;}
			set{m_strHtmlPage = value; }
		}

		public string Domain
		{
			get{return m_strDomain;}
			set{m_strDomain = value; }
		}
	}
}
