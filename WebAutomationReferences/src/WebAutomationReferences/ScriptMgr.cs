using System;
using System.Xml;
using Common;

namespace WebAutomationReferences
{
	/// <summary>
	/// Owns one script file: its XML document, its variable lists (script level, local and
	/// parameters), the members it uses, and the cursor the tree loader walks the sections with.
	/// Script level variables and parameters are kept in step with their XML nodes.
	/// </summary>
	public class ScriptMgr
	{
		public event ParametersChanged_EventHandler ParametersChanged_Event;
		public event ScriptLevelVarHasChanged_EventHandler ScriptLevelVarHasChanged_Event;

		#region Private Members
		private XmlMgr.XmlMgr m_xmlMgr = new XmlMgr.XmlMgr();
		private string m_strFilename = "";
		private bool m_bScriptlet = false;
		private bool m_bLoading = false;
		private string m_strCurSectionXPath = "";
		private string m_strCurActionXPath = "";

		private ValueStructerCollection m_ScriptVarArray = new ValueStructerCollection();
		private ValueStructerCollection m_LocalVarArray = new ValueStructerCollection();
		private ValueStructerCollection m_Parameters = new ValueStructerCollection();
		private MemberCollectionClass.MemberCollection m_MemberArray = new MemberCollectionClass.MemberCollection();
		#endregion

		static ScriptMgr()
		{
			Globals.g_ParameterSectionXPath = ScriptXmlElms.ScriptXmlElm.Parameters;
			Globals.g_GlobalSectionXPath = ScriptXmlElms.ScriptXmlElm.Globals;
			Globals.g_MembersSectionXPath = ScriptXmlElms.ScriptXmlElm.Members;
		}

		/// <summary>
		/// Starts with an empty script, so xmlMgr can be used at once.
		/// </summary>
		public ScriptMgr()
		{
			m_xmlMgr.CreateEmptyScript(ScriptXmlElms.BASE_NODE);
			m_ScriptVarArray.OnParameterAdd_Event += new OnValueAdded_EventHandler(ScriptVarArray_Changed);
			m_ScriptVarArray.OnParameterUpdate_Event += new OnValueUpdated_EventHandler(ScriptVarArray_Changed);
			m_ScriptVarArray.OnParameterRemoved_Event += new OnValueRemoved_EventHandler(ScriptVarArray_Removed);
			m_Parameters.OnParameterAdd_Event += new OnValueAdded_EventHandler(Parameters_Changed);
			m_Parameters.OnParameterUpdate_Event += new OnValueUpdated_EventHandler(Parameters_Changed);
			m_Parameters.OnParameterRemoved_Event += new OnValueRemoved_EventHandler(Parameters_Removed);
		}

		#region Properties
		public XmlMgr.XmlMgr xmlMgr
		{
			get { return m_xmlMgr; }
		}

		public string Filename
		{
			get { return m_strFilename; }
			set { m_strFilename = Parser.GoodString(value); }
		}

		/// <summary>
		/// The file name without its folder and extension.
		/// </summary>
		public string ScriptName
		{
			get { return Common.Common.JustFilename(m_strFilename); }
		}

		public bool NeedToSave
		{
			get { return m_xmlMgr.NeedToSave; }
			set { m_xmlMgr.NeedToSave = value; }
		}

		/// <summary>
		/// The version of the program that last saved the script; 0 when the script has none.
		/// </summary>
		public double AppVersion
		{
			get { return m_xmlMgr.GetValue(ScriptXmlElms.ScriptXmlElm.AppVersion, 0.0); }
		}

		public bool Scriptlet
		{
			get { return m_bScriptlet; }
			set { m_bScriptlet = value; }
		}

		public string BaseXPath
		{
			get { return ScriptXmlElms.BASE_NODE; }
		}

		public ValueStructerCollection ScriptVarArray
		{
			get { return m_ScriptVarArray; }
		}

		public ValueStructerCollection LocalVarArray
		{
			get { return m_LocalVarArray; }
		}

		public ValueStructerCollection Parameters
		{
			get { return m_Parameters; }
		}

		public MemberCollectionClass.MemberCollection MemberArray
		{
			get { return m_MemberArray; }
		}

		public string CurSectionXPath
		{
			get { return m_strCurSectionXPath; }
			set { m_strCurSectionXPath = Parser.GoodString(value); }
		}

		public string CurActionXPath
		{
			get { return m_strCurActionXPath; }
			set { m_strCurActionXPath = Parser.GoodString(value); }
		}
		#endregion

		#region Load / Save
		/// <summary>
		/// Opens the script file and fills the parameter and script variable lists from it. False
		/// when the file does not open as XML or its top element is not a script.
		/// </summary>
		public bool LoadScript(string strFilename)
		{
			ClearLoadedScript();

			if (!m_xmlMgr.OpenXmlFile(strFilename))
				return false;

			Filename = m_xmlMgr.Filename;

			if (m_xmlMgr.BaseName != ScriptXmlElms.BASE_NODE)
				return false;

			m_bLoading = true;
			LoadVariables(m_Parameters, ScriptXmlElms.ScriptXmlElm.Parameters);
			LoadVariables(m_ScriptVarArray, ScriptXmlElms.ScriptXmlElm.Globals);
			m_bLoading = false;

			m_xmlMgr.NeedToSave = false;
			return true;
		}

		private void LoadVariables(ValueStructerCollection valueStructerCollection, string strSectionXPath)
		{
			XmlNode sectionXmlNode = m_xmlMgr.GetXmlNode(strSectionXPath);
			if (sectionXmlNode == null)
				return;

			foreach (XmlNode xmlNode in sectionXmlNode.ChildNodes)
				if (xmlNode.NodeType == XmlNodeType.Element)
					valueStructerCollection.Add(new ValueStruct(this, xmlNode));
		}

		public void ClearLoadedScript()
		{
			m_bLoading = true;
			m_ScriptVarArray.Clear();
			m_LocalVarArray.Clear();
			m_Parameters.Clear();
			m_MemberArray.Clear();
			m_bLoading = false;

			m_xmlMgr.CreateEmptyScript(ScriptXmlElms.BASE_NODE);
			m_strFilename = "";
			m_strCurSectionXPath = "";
			m_strCurActionXPath = "";
		}

		/// <summary>
		/// Makes an empty script: the title, the version and the empty parameter and variable lists.
		/// </summary>
		public void SetScriptToDefault()
		{
			ClearLoadedScript();

			SetTitle("", "<Font Style=\"Title\">" + XmlHelper.XmlSafeStr(Globals.DefaultStrings.ScriptTitle) + "</Font>");
			m_xmlMgr.SetValue(ScriptXmlElms.ScriptXmlElm.AppVersion, Product.ProductInformation.myProductVersion);
			m_xmlMgr.CreateXmlNode(ScriptXmlElms.ScriptXmlElm.Parameters);
			m_xmlMgr.CreateXmlNode(ScriptXmlElms.ScriptXmlElm.Globals);
		}

		public bool SaveScript()
		{
			return SaveScriptAs(m_strFilename);
		}

		/// <summary>
		/// Saves under strFilename, which becomes the script's file, stamped with this version.
		/// </summary>
		public bool SaveScriptAs(string strFilename)
		{
			if (strFilename == null || strFilename.Length == 0 || m_xmlMgr.TopXmlNode == null)
				return false;

			m_xmlMgr.SetValue(ScriptXmlElms.ScriptXmlElm.AppVersion, Product.ProductInformation.myProductVersion);
			if (!m_xmlMgr.SaveXmlAsFile(strFilename))
				return false;

			Filename = strFilename;
			return true;
		}
		#endregion

		#region Titles
		public bool GetScriptTitle(ref string strTitle)
		{
			return GetTitle("", ref strTitle);
		}

		public bool GetTitle(string strXPath, ref string strTitle)
		{
			return GetTitle(null, strXPath, ref strTitle);
		}

		/// <summary>
		/// Reads the Title below the node at strXPath (from xmlNode, or from the top when null).
		/// False when that node does not exist; strTitle is left as it was when it has no title.
		/// </summary>
		public bool GetTitle(XmlNode xmlNode, string strXPath, ref string strTitle)
		{
			XmlNode myXmlNode = m_xmlMgr.GetXmlNode(xmlNode, strXPath);
			if (myXmlNode == null)
				return false;

			strTitle = m_xmlMgr.GetValue(myXmlNode, ScriptXmlElms.ScriptXmlElm.Title, strTitle);
			return true;
		}

		public string GetActionTitle(string strXPath)
		{
			string strTitle = null;
			if (!GetTitle(strXPath, ref strTitle) || strTitle == null)
				return "";
			return strTitle;
		}

		public void SetTitle(string strXPath, string strTitle)
		{
			SetTitle(null, strXPath, strTitle);
		}

		public void SetTitle(XmlNode xmlNode, string strXPath, string strTitle)
		{
			m_xmlMgr.SetValue(xmlNode, TitleXPath(strXPath), strTitle);
		}

		public void SetSectionTitle(string strXPath, string strTitle)
		{
			SetTitle(strXPath, "<Font Style=\"SectionTitle\">" + XmlHelper.XmlSafeStr(strTitle) + "</Font>");
		}

		private static string TitleXPath(string strXPath)
		{
			strXPath = Parser.GoodString(strXPath).TrimEnd('/');
			if (strXPath.Length == 0)
				return ScriptXmlElms.ScriptXmlElm.Title;
			return strXPath + "/" + ScriptXmlElms.ScriptXmlElm.Title;
		}
		#endregion

		#region Sections, Actions, Comments
		/// <summary>
		/// Finds the nIndex-th Section directly below strXPath and makes it CurSectionXPath.
		/// </summary>
		public bool FindSection(string strXPath, int nIndex)
		{
			string strSectionXPath = m_xmlMgr.GetNthNode_XPath(strXPath, ScriptXmlElms.ScriptXmlElm.Section, nIndex);
			if (strSectionXPath == null)
				return false;

			CurSectionXPath = strSectionXPath;
			return true;
		}

		/// <summary>
		/// The first Action, Comment or Scriptlet child of the section at or after position nIndex;
		/// nIndex is moved to its position. Null when there is none.
		/// </summary>
		public XmlNode FindNextNode(string strSectionXPath, ref int nIndex)
		{
			XmlNode sectionXmlNode = m_xmlMgr.GetXmlNode(strSectionXPath);
			if (sectionXmlNode == null)
				return null;

			for (; nIndex < sectionXmlNode.ChildNodes.Count; nIndex++)
			{
				XmlNode xmlNode = sectionXmlNode.ChildNodes[nIndex];
				if (xmlNode.Name == ScriptXmlElms.ScriptXmlElm.Action || xmlNode.Name == ScriptXmlElms.ScriptXmlElm.Comment || xmlNode.Name == ScriptXmlElms.ScriptXmlElm.Scriptlet)
					return xmlNode;
			}
			return null;
		}

		public string CreateNewSection()
		{
			return CreateNewSection("");
		}

		/// <summary>
		/// Appends a new Section below strParentXPath; its XPath is returned and becomes
		/// CurSectionXPath.
		/// </summary>
		public string CreateNewSection(string strParentXPath)
		{
			CurSectionXPath = m_xmlMgr.CreateNewXmlNode_XPath(strParentXPath, ScriptXmlElms.ScriptXmlElm.Section);
			return CurSectionXPath;
		}

		/// <summary>
		/// A new titled Section: inside the script when treeViewStruct is the script, otherwise
		/// beside treeViewStruct's section (after it when bAfter).
		/// </summary>
		public string InsertNewSection(TreeViewStruct treeViewStruct, string strTitle, bool bAfter)
		{
			XmlNode xmlNode;

			if (treeViewStruct.xmlNode == null || treeViewStruct.xmlNode == m_xmlMgr.TopXmlNode)
				xmlNode = m_xmlMgr.CreateNewXmlNode(m_xmlMgr.TopXmlNode, "", ScriptXmlElms.ScriptXmlElm.Section);
			else
				xmlNode = m_xmlMgr.InsertXmlNode(treeViewStruct.xmlNode, ScriptXmlElms.ScriptXmlElm.Section, bAfter);

			string strXPath = XmlHelper.CreateXPath(xmlNode);
			SetSectionTitle(strXPath, strTitle);
			return strXPath;
		}

		/// <summary>
		/// A new Comment placed before xmlNode; its XPath is returned.
		/// </summary>
		public string CreateNewComment(XmlNode xmlNode)
		{
			XmlNode commentXmlNode = m_xmlMgr.InsertXmlNode(xmlNode, ScriptXmlElms.ScriptXmlElm.Comment, false);
			m_xmlMgr.NeedToSave = true;
			return XmlHelper.CreateXPath(commentXmlNode);
		}

		public void RemoveXML(string strXPath)
		{
			m_xmlMgr.DeleteXmlNode(strXPath);
		}
		#endregion

		#region Variable lists
		private void ScriptVarArray_Changed(int nIndex)
		{
			if (m_bLoading)
				return;

			WriteVariable(m_ScriptVarArray[nIndex], ScriptXmlElms.ScriptXmlElm.Globals, ScriptXmlElms.ScriptXmlElm.Variable);

			if (ScriptLevelVarHasChanged_Event != null)
				ScriptLevelVarHasChanged_Event();
		}

		private void ScriptVarArray_Removed(ValueStruct myValueStruct)
		{
			if (m_bLoading)
				return;

			DeleteVariable(myValueStruct, ScriptXmlElms.ScriptXmlElm.Globals);

			if (ScriptLevelVarHasChanged_Event != null)
				ScriptLevelVarHasChanged_Event();
		}

		private void Parameters_Changed(int nIndex)
		{
			if (m_bLoading)
				return;

			WriteVariable(m_Parameters[nIndex], ScriptXmlElms.ScriptXmlElm.Parameters, ScriptXmlElms.ScriptXmlElm.Parm);

			if (ParametersChanged_Event != null)
				ParametersChanged_Event();
		}

		private void Parameters_Removed(ValueStruct myValueStruct)
		{
			if (m_bLoading)
				return;

			DeleteVariable(myValueStruct, ScriptXmlElms.ScriptXmlElm.Parameters);

			if (ParametersChanged_Event != null)
				ParametersChanged_Event();
		}

		/// <summary>
		/// A value with no XML node gets a new node at the end of its list's section; a value
		/// already in that section is rewritten in place. A value kept elsewhere (a function's
		/// return value) is left as it is.
		/// </summary>
		private void WriteVariable(ValueStruct myValueStruct, string strSectionXPath, string strNodeName)
		{
			if (m_xmlMgr.TopXmlNode == null)
				return;

			if (myValueStruct.xmlNode == null)
			{
				myValueStruct.scriptMgr = this;
				myValueStruct.xmlNode = m_xmlMgr.CreateNewXmlNode(strSectionXPath, strNodeName);
			}
			else if (myValueStruct.scriptMgr != this || myValueStruct.xmlNode.ParentNode != m_xmlMgr.GetXmlNode(strSectionXPath))
				return;

			myValueStruct.RefreshXmlValues();
			m_xmlMgr.NeedToSave = true;
		}

		private void DeleteVariable(ValueStruct myValueStruct, string strSectionXPath)
		{
			if (myValueStruct.xmlNode == null || myValueStruct.scriptMgr != this || m_xmlMgr.TopXmlNode == null)
				return;

			if (myValueStruct.xmlNode.ParentNode != m_xmlMgr.GetXmlNode(strSectionXPath))
				return;

			m_xmlMgr.DeleteXmlNode(myValueStruct.xmlNode);
			myValueStruct.xmlNode = null;
		}
		#endregion
	}
}
