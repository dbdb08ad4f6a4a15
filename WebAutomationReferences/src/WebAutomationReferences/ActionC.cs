/*
 * Keeps an action's XML node, held by a ScriptMgr, in step with in-memory state: a title, the
 * Optional and AllowDrag flags, and a FunctionStructCollection of FunctionC objects. The
 * constructors call RefreshScriptAction, which reads the title and attributes and then recursively
 * walks the Function and Group children to build the functions. Property setters write back to the
 * XML at once, but only while UpdateXml is true, meaning no load is in progress and AutoUpdateXml
 * is on. RefreshXmlValues rebuilds the node from memory, and ThingsHaveChanged records edits made
 * since the last load.
 */
using System;
using System.Diagnostics;
using System.Xml;
using Globals = WebAutomationReferences.Globals;
using Common;
using XmlMgr;
using ElroLor.TelnoTro ;
using System.ComponentModel;

namespace WebAutomationReferences
{
	public class ActionC
	{
	
		//This is data that is stored in the action (xml)
		private ScriptMgr m_ScriptMgr = null;
		private XmlNode m_ActionXmlNode = null;
		private string m_strTitle;
		/// <summary>
		/// Nesting depth of StartLoading/EndLoading pairs; any value above zero stops the setters
		/// from writing to the XML.
		/// </summary>
		private int  m_nLoading = 0;
		private bool m_bOptional = false;
		private bool m_bAllowDrag = true;
		public FunctionStructCollection Functions;
		private bool m_bAutoUpdateXml = true;
		/// <summary>
		/// Set by every setter and by the function add/update events; cleared only at the end of
		/// RefreshScriptAction.
		/// </summary>
		private bool m_bThingsHaveChanged = false;

		public string Title
		{
			get { return m_strTitle; }
			set 
			{
				m_strTitle = Common.Parser.GoodString(value);
				ThingsHaveChanged = true;
				if (UpdateXml)
				{
					// Keeps the Title element as the first child, moving it to the front if it is
					// not already there.
					XmlNode tempNode = xmlMgr.CreateXmlNode(ActionXmlNode, "Title");
					xmlMgr.SetValue(tempNode,"",m_strTitle);
					if(ActionXmlNode.FirstChild != tempNode)
						ActionXmlNode.InsertBefore(tempNode,ActionXmlNode.FirstChild);
				}
			}
		}
		public bool ThingsHaveChanged
		{
			get { return m_bThingsHaveChanged; }
			set { m_bThingsHaveChanged = value; }
		}
		public bool Optional
		{
			get { return m_bOptional; }
			set 
			{ 
				m_bOptional = value;
				ThingsHaveChanged = true;
				// The attribute is written only when true and removed when false, so a missing
				// attribute means false, matching the default read in RefreshScriptAction.
				if(UpdateXml)
					if(m_bOptional)
						xmlMgr.SetAttributeValue(ActionXmlNode,"Optional",m_bOptional.ToString());
					else
						xmlMgr.RemoveAttributeValue(ActionXmlNode,"Optional");
			}
		}
		public bool AllowDrag
		{
			
			get { return m_bAllowDrag; }
			set 
			{
				m_bAllowDrag = value;
				ThingsHaveChanged = true;
				// The reverse of Optional: the attribute is stored only when false, so a missing
				// attribute reads back as the default true.
				if(UpdateXml)
					if(!m_bAllowDrag)
						xmlMgr.SetAttributeValue(ActionXmlNode,"AllowDrag",m_bAllowDrag.ToString());
					else
						xmlMgr.RemoveAttributeValue(ActionXmlNode,"AllowDrag");
			}
			 
		}

		//UI access functions below
		//This just returns the whole xml action
		//this is a lot easier to handlel but dose not give find grain
		public string Xml
		{
			get 
			{
				// InnerXml leaves out the action element's own tag and attributes.
				if(ActionXmlNode!= null)
					return ActionXmlNode.InnerXml;
				return null;
			}
		}
		//Modify this is an xpath were you use the value with Refresh values
		public string XPath
		{
			get 
			{
				// The trailing slash lets a caller append a child name directly after the path.
				return XmlHelper.CreateXPath(ActionXmlNode,"Script")+"/";
			}
		}


		public ScriptMgr scriptMgr
		{
			get {return m_ScriptMgr;}
			set {m_ScriptMgr = value;}
		}
		public XmlMgr.XmlMgr xmlMgr
		{
			get 
			{ 
				if(scriptMgr != null)
					return scriptMgr.xmlMgr;
				return null;
			}
		}
		public XmlNode ActionXmlNode
		{
			get 
			{ 
				// Returns null when no ScriptMgr is set, even if a node was stored.
				if(scriptMgr != null)
					return m_ActionXmlNode;
				return null;
			}
		}
		[DefaultValue(true)]
		public bool AutoUpdateXml
		{
			get {return m_bAutoUpdateXml;}
			set 
			{
				// Only a false-to-true change triggers RefreshXmlValues; the field is set first so
				// the setters it calls actually write. Every other change just assigns the value.
				if(m_bAutoUpdateXml != value)
				{
					if(!m_bAutoUpdateXml)
					{
						if(value)
						{
							m_bAutoUpdateXml = value;
							RefreshXmlValues();
						}
					}
				}

				m_bAutoUpdateXml = value;
			}
		}
		public bool UpdateXml { get {return (m_nLoading <= 0 && AutoUpdateXml);} }
		public HtmlElementStruct.BASE BaseHtmlStuct
		{
			get
			{
				FunctionC temp = null;
				// Uses the first function whose FunctionType is "None", while BaseFunction takes
				// the last, so the two can differ when several functions match.
				for (int nCount = 0; nCount < Functions.Count; nCount++)
				{
					if(Functions[nCount].FunctionType == "None")
					{
						temp = Functions[nCount];
						break;
					}
				}
				if(temp == null)
					return null;
				for (int nCount = 0; nCount < temp.Variables.Count; nCount++)
				{
					// Matches on the type-name string of the nested BASE type; returns null if no
					// variable has that type.
					if(temp.Variables[nCount].type == "WebAutomationReferences.HtmlElementStruct+BASE")
					{
						return (HtmlElementStruct.BASE)temp.Variables[nCount].obj;
					}
				}
				return null;
			}
		}
		public FunctionC BaseFunction
		{
			get
			{
				FunctionC ret = null;
				// Scans backwards, so the most recently added "None" function wins.
				for (int nCount = Functions.Count - 1; nCount >= 0 ; nCount--)
				{
					if(Functions[nCount].FunctionType == "None")
					{
						ret = Functions[nCount];
						break;
					}
				}
				return ret;
			}
		}

		private void StartLoading()
		{
			m_nLoading++;
		}
		private void EndLoading()
		{
			m_nLoading--;
		}
		public void RefreshXmlValues()
		{
			// Forces auto-update on so the self-assignments below rewrite the XML, then restores
			// the old setting; writes still happen only if no load is in progress.
			bool bOldValue = m_bAutoUpdateXml;
			m_bAutoUpdateXml = true;
			Debug.Assert(ActionXmlNode != null,"If this happens then you need an xpath pointing to the action. You may also need the insert before / after.");
			// Removes every child except Section first, so the Title element and attributes are
			// recreated from scratch.
			CleanUpOldAction();
			Title = Title;
			Optional = Optional;
			AllowDrag = AllowDrag;
			for(int nCount = 0;nCount < Functions.Count;nCount++)
			{
				Functions[nCount].RefreshXmlValues();
			}
			m_bAutoUpdateXml = bOldValue;
			
		}
		/// <summary>
		/// Resolves the action node through the manager's XmlMgr from the given path.
		/// </summary>
		public ActionC(ScriptMgr myScriptMgr,string strXPath)
		{
			scriptMgr = myScriptMgr;
			m_ActionXmlNode = myScriptMgr.xmlMgr.GetXmlNode(strXPath);
			// Must run before RefreshScriptAction, because the Functions collection is created
			// there.
			InitialSettings();
			RefreshScriptAction();
		}
		
		public ActionC(ScriptMgr myScriptMgr,System.Xml.XmlNode xmlNode)
		{
			scriptMgr = myScriptMgr;
			m_ActionXmlNode = xmlNode;
			InitialSettings();
			RefreshScriptAction();
			
		}
		private void InitialSettings()
		{
			Functions = new FunctionStructCollection(this);
			// The add event passes the new item's index; both handlers mark the action changed.
			Functions.OnFunctionCAdd_Event +=new OnValueAdded_EventHandler(Functions_OnFunctionCAdd_Event);
			Functions.OnFunctionCUpdate_Event +=new OnFunctionChange_EventHandler(Functions_OnFunctionCUpdate_Event);
		}
        public bool ExtractCriteria(ListView OTTView)
		{
                
			if(OTTView == null)
				return false;
			// Appends each item's Tag as a FunctionC; returns false only when the view is null.
			for(int nInnerCount = 0;nInnerCount < OTTView.Items.Count;nInnerCount++)
			{
				FunctionC tFunctionC = (FunctionC)OTTView.Items[nInnerCount].Tag;
				Functions.Add(tFunctionC);
			}
			return true; 
		}


		public void UpdateGenericTitle()
		{
			string m_strImg = "";
			string strStyle;
			ValueStruct tValueStruct;
			string strParm = "";
			string strParms = "";
			// This local shadows the field; the result is stored through the Title property so it
			// passes through GoodString and the XML write.
			string m_strTitle = "????";
			FunctionC tFunctionC = null;
			if((tFunctionC = BaseFunction) == null)
			{
				Title = "";
				return;
			}
			// A description from CommonOTTView takes priority; the markup below is built only when
			// it is null or empty.
			m_strTitle = CommonOTTView.GetActionDescription(tFunctionC);
			if(m_strTitle == null || m_strTitle.Length == 0)
			{
				for(int nVarCount = 0;nVarCount < tFunctionC.Variables.Count;nVarCount++)
				{
					tValueStruct = tFunctionC.Variables[nVarCount];
					strStyle =tValueStruct.Style;
					strParm = XmlHelper.XmlSafeStr(CommonOTTView.DisplayString(tValueStruct.Text));
					// A parameter that is neither extracted nor holding an object is shown as
					// "NotSet".
					if(tValueStruct.Extract == false &&
						tValueStruct.obj == null)
						strParm = "NotSet";
					if(strStyle.Length != 0)
					{
						strParms += "<Font Style=\"" + strStyle + "\">"+strParm+"</Font>"; 
					}
					else
						strParms += strParm;
				}
				// Example: FunctionName "Click" with one parameter of style "Parm" and text "OK"
				// gives <Font Style="Function">Click</Font> <Font Style="Parm">OK</Font>; multiple
				// parameters are joined with no separator.
				m_strTitle = "<Font Style=\"Function\">" + tFunctionC.FunctionName + "</Font>"; 
				if(strParms.Length > 0)
					m_strTitle += " "+ strParms;
			}
			if(tFunctionC.memberStruct != null && tFunctionC.memberStruct.ValidFilter("verify"))
			{
				m_strImg = "<IMG Name=\"Verify\" Alt=\"Page Verification\"/>"; 
				m_strTitle = m_strImg+m_strTitle;
			}
			// Added after the verify image, so "(opt)" comes before it in the final title.
			if(Optional)
			{
				m_strImg = "<Font Style=\"Optional\" Alt=\"Optional Action\">(opt)</Font> "; 
				m_strTitle = m_strImg+m_strTitle;
			}
			m_strTitle = m_strTitle.Replace("\r","").Replace("\n","");
			Title = m_strTitle;
			
		}


		public void RefreshScriptAction()
		{
            string m_strTitle = "";
            // Loading mode stops the setters below from writing values back into the node they
            // were just read from.
            StartLoading();
            Functions.Clear();

            //initial settings load

            if (!scriptMgr.GetTitle(ActionXmlNode, "", ref m_strTitle))
                m_strTitle = "No title found.";
            Title = m_strTitle;
            Optional = xmlMgr.GetAttributeValue(ActionXmlNode, "Optional", false);
            AllowDrag = xmlMgr.GetAttributeValue(ActionXmlNode, "AllowDrag", true);

            ExtractFunctions(ActionXmlNode, 0);
            EndLoading();
            // Cleared last, because the setters above set it to true.
            ThingsHaveChanged = false;
        }

        public void StartGroup()
        {
            // Opens a Group under the XmlMgr's shared TopXmlNode and makes it the new top; each
            // call must be paired with EndGroup to restore the parent.
            xmlMgr.TopXmlNode = xmlMgr.CreateNewXmlNode(xmlMgr.TopXmlNode, "", "Group");
        }

        public void EndGroup()
        {
            xmlMgr.TopXmlNode = xmlMgr.TopXmlNode.ParentNode;
        }


        public void ClearResults()
        {
            // Clears error messages and last returned values so a new run starts without earlier
            // results.
            for (int nFunCount = 0; nFunCount < Functions.Count; nFunCount++)
            {
                Functions[nFunCount].ErrorMessages.Clear();
                for (int nVarCount = 0; nVarCount < Functions[nFunCount].Variables.Count; nVarCount++)
                {
                    Functions[nFunCount].Variables[nVarCount].LastGetValueReturn = null;
                }
            }
        }

		/// <summary>
		/// nNumOfStartOfGroup counts the Groups opened just before the next function. Example:
		/// Group&gt;Group&gt;Function gives that function 2 and, if it is the base function,
		/// NumOfEndOfGroup 2 once both recursions return.
		/// </summary>
		private void ExtractFunctions(System.Xml.XmlNode xmlBaseNode,int nNumOfStartOfGroup)
		{

			FunctionC tFunctionC;
			ValueStruct tValueStruct;
			System.Xml.XmlNode xmlNode = null;
			System.Xml.XmlNode xmlParmNode = null;
			int nTotal = 0;
			string strNameSpace = "";
			string strClass = "";
			string strAssembly = "";
			string strMethodName = "";
			string strConditional = "";
			
			if(xmlBaseNode == null)
				return;
			
			StartLoading();
			nTotal = xmlBaseNode.ChildNodes.Count;
			for(int nCount = 0;nCount < nTotal;nCount++)
			{
				xmlNode = xmlBaseNode.ChildNodes[nCount];
				// Element names are compared case-insensitively.
				if(xmlNode.Name.ToLower() == "Group".ToLower())
				{
					ExtractFunctions(xmlNode,nNumOfStartOfGroup + 1);
					// The Group's closing is credited to the last "None" function in the whole
					// collection.
					tFunctionC = BaseFunction;
					if(tFunctionC != null)
						tFunctionC.NumOfEndOfGroup += 1;
				}
				else if(xmlNode.Name.ToLower() == "Function".ToLower())
				{
					strAssembly = xmlMgr.GetAttributeValue(xmlNode,"DllName","");
					strNameSpace = xmlMgr.GetAttributeValue(xmlNode,"NameSpace","");
					strClass = xmlMgr.GetAttributeValue(xmlNode,"Class","");
					strMethodName = xmlMgr.GetAttributeValue(xmlNode,"FunctionName","");
					// Conditional stays null when absent, while the other attributes default to
					// empty.
					strConditional = xmlMgr.GetAttributeValue(xmlNode,"Conditional",(string)null);
					
					
					int nParmTotal = xmlMgr.GetTotalNode_XPath(xmlNode,"Parm");
					Object[] parms = new Object[nParmTotal];
					//Variable Type are used when looking for method overloading.
					string[] arrTypes = new string[nParmTotal];
					for (Int32 nParmCount = 0;nParmCount < nParmTotal;nParmCount ++)
					{	
						xmlParmNode = xmlMgr.GetXmlNode(xmlNode,"Parm["+nParmCount+"]");
						// we need to load the values HERE so that we know the types of return variables
						// and then we can find the functions by name and pass correct values
						tValueStruct = new ValueStruct(scriptMgr,xmlParmNode);
						parms[nParmCount] = tValueStruct.obj;
						arrTypes[nParmCount] = tValueStruct.type;
					}
					xmlParmNode = xmlMgr.GetXmlNode(xmlNode,"Return");
					Debug.Assert(xmlParmNode != null,"You have to have a return definition or else this will not work.");

					tFunctionC = new FunctionC(); 
					Globals.FunctionStruct NewFunctionStruct = new Globals.FunctionStruct(strAssembly,strNameSpace,strClass,strMethodName,arrTypes);
					// On failure the remaining siblings are skipped and the loading counter is
					// balanced; functions already added stay in the collection.
					if(!tFunctionC.LoadFunction(this,xmlNode,NewFunctionStruct,strConditional,parms))
					{
						EndLoading();
						return;
					}
					// The group count is set while the function itself is in its loading state.
					tFunctionC.StartLoading();
					tFunctionC.NumOfStartOfGroup = nNumOfStartOfGroup;
					tFunctionC.EndLoading();
					// Adding fires the add event, which loads the member and may refresh the
					// return XML.
					Functions.Add(tFunctionC);

					// Only the first function after a Group opening receives the count.
					nNumOfStartOfGroup = 0;
				}
			}
			EndLoading();
		}
		private void CleanUpOldAction()
		{
			XmlNode tempNode = null;
			XmlNode delNode  = null;
			for(int nCount = 0;nCount < Functions.Count;nCount++)
			{
				Functions[nCount].CleanUpFunction();
			}
			
			tempNode = ActionXmlNode.FirstChild;
			while(tempNode != null)
			{
				// The next sibling is taken before deleting, so removing a node does not break the
				// walk.
				delNode = tempNode;
				tempNode = tempNode.NextSibling;
				if(delNode.Name != "Section")
					xmlMgr.DeleteXmlNode(delNode);
			}
		}
		private void Functions_OnFunctionCUpdate_Event(FunctionC myFunctionC)
		{
			ThingsHaveChanged = true;
			// The return structure's XML is refreshed only when the function itself allows XML
			// updates.
			if(myFunctionC.UpdateXml)
			{
				myFunctionC.RetStruct.RefreshXmlValues();
			}
		}

		private void Functions_OnFunctionCAdd_Event(int nIndex)
		{
			// Makes sure the member is loaded before the return structure is refreshed.
			Functions[nIndex].EnsureMemberIsLoaded();
			ThingsHaveChanged = true;
			if(Functions[nIndex].UpdateXml)
			{
				Functions[nIndex].RetStruct.RefreshXmlValues();
			}
		}
	}
}
