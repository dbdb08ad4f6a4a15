/*
 * Typed views over a run report stored in XML. ActionResults reads and writes the values under one
 * action's node, and OverAllResults reads and writes report-wide values through XmlMgr overloads
 * that take no node. Nothing is cached, so each property get or set goes straight to the XML.
 * Dates and durations are stored as tick counts, and states as enum names.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using WebAutomationReferences;
using Common;

namespace ReportView
{
  #region ActionResults class wrapper
  public class ActionResults
  {
		/// <summary>
		/// The manager and node are the caller's own objects, so setters change the caller's
		/// document in place.
		/// </summary>
		private XmlMgr.XmlMgr m_xmlMgr;
		private XmlNode		  m_xmlNode;

    public ActionResults(XmlMgr.XmlMgr xmlMgr, XmlNode xmlNode)
    {
			m_xmlMgr = xmlMgr;
      m_xmlNode = xmlNode;
		}


    public string Title
		{
			get { return m_xmlMgr.GetValue(m_xmlNode, "Title", ""); }
			set { m_xmlMgr.SetValue(m_xmlNode, "Title", value); }
		}
    public bool	Successful
		{
			get { return m_xmlMgr.GetValue(m_xmlNode, "Successful", false); }
			set { m_xmlMgr.SetValue(m_xmlNode, "Successful", value); }
		}

    public DateTime StartTime
		{
			get 
			{
				DateTime startTime = DateTime.MinValue;
				// A missing value reads as 0 ticks, so an unset time comes back as
				// DateTime.MinValue rather than failing.
				return startTime.AddTicks(m_xmlMgr.GetValue(m_xmlNode, "StartTime", (long)0));
			}
			set { m_xmlMgr.SetValue(m_xmlNode, "StartTime", value.Ticks); }
		}
    public DateTime FinishTime
    {
			get 
			{
				DateTime startTime = DateTime.MinValue;
				return startTime.AddTicks(m_xmlMgr.GetValue(m_xmlNode, "FinishTime", (long)0));
			}
			set { m_xmlMgr.SetValue(m_xmlNode, "FinishTime", value.Ticks);	}
		}

		public string Outpage 
		{
			get { return m_xmlMgr.GetValue(m_xmlNode, "Outpage", ""); }
			set { m_xmlMgr.SetValue(m_xmlNode, "Outpage", value);}
		}
    public string Domain             
    {
			get { return m_xmlMgr.GetValue(m_xmlNode, "Domain", ""); }
			set { m_xmlMgr.SetValue(m_xmlNode, "Domain", value); }
		}

    /// <summary>
    /// The state the action returned
    /// </summary>
    public WebAutomationReferences.Globals.enState ReturnState
		{
			get 
			{
				// Parsed case-insensitively. A missing value falls back to NotSet, while a stored
				// name that is not an enState member makes Enum.Parse throw ArgumentException.
				return (WebAutomationReferences.Globals.enState)Enum.Parse(typeof(WebAutomationReferences.Globals.enState), 
																			m_xmlMgr.GetValue(m_xmlNode, "ReturnState", 
																			WebAutomationReferences.Globals.enState.NotSet.ToString()), 
																			true);
			}
			set { m_xmlMgr.SetValue(m_xmlNode, "ReturnState", value.ToString()); }
		}

    public string XPath
    {
      // Recursively find my parents and get their indexes 
      // once done create an xpath string
			get
			{
				// Computed from the node on every read; nothing is stored in the XML.
				return XmlHelper.CreateXPath(m_xmlNode);
			}
    }
  }
  #endregion

  #region OverAllResults helper class
	public class OverAllResults
  {
		private XmlMgr.XmlMgr	m_xmlMgr;
    // Make it public so it doesnt have to be casted all hte time
    public DateTime		StartTime;
    /// <summary>
    /// FinishTime, like StartTime above, is a plain field kept only in memory; unlike the
    /// properties below, neither is written to the XML.
    /// </summary>
    public DateTime		FinishTime;

    public OverAllResults(XmlMgr.XmlMgr xmlMgr)
		{
			m_xmlMgr = xmlMgr;
		}

    public string ScriptName
		{
			get { return m_xmlMgr.GetValue("ScriptName", ""); }
			set { m_xmlMgr.SetValue("ScriptName", value); }
		}
    public string ScriptLocation 
		{
			get { return m_xmlMgr.GetValue("ScriptLocation", ""); }
			set { m_xmlMgr.SetValue("ScriptLocation", value); }
		}

    public WebAutomationReferences.Globals.enState OverallResult
		{
			get 
			{
				return (WebAutomationReferences.Globals.enState)Enum.Parse(typeof(WebAutomationReferences.Globals.enState), 
																			m_xmlMgr.GetValue("OverallResult", 
																			WebAutomationReferences.Globals.enState.NotSet.ToString()), 
																			true);
			}
			set { m_xmlMgr.SetValue("OverallResult", value.ToString()); }
		}

    public DateTime ReportCreationDate
		{
			get
			{
				DateTime startTime = DateTime.MinValue;
				// Same tick encoding as ActionResults, so no stored value yields
				// DateTime.MinValue.
				return startTime.AddTicks(m_xmlMgr.GetValue("ReportCreationDate", (long)0));
			}
			set { m_xmlMgr.SetValue("ReportCreationDate", value.Ticks); }
		}
    public TimeSpan TotalTime
    {
			// Stored as a tick count: a run of 1.5 seconds is saved as 15000000, and a missing
			// value reads as TimeSpan.Zero.
			get { return new TimeSpan(m_xmlMgr.GetValue("TotalTime", (long)0)); }
			set { m_xmlMgr.SetValue("TotalTime", value.Ticks); }
		}
  }
	#endregion
}
