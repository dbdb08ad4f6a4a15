namespace WebAutomationReferences
{
	using System;
	using System.Xml;
	using System.Windows.Forms;

	using Win32Api;
	using Common;

/// <summary>
	/// Summary description for ScriptletC
	/// </summary>
	public class ScriptletC
	{
		public string Title
		{
			// The title is rebuilt on every read, so it follows parameter changes. When the script
			// title can't be read, a fixed message is returned instead.
			get{ return (UpdateTitle())? m_strTitle : "Problem creating scriptlet Title" ; }
		}

		public string Ref
		{
			get { return this.m_strRef   ; }
			set { this.m_strRef = value       ; }
		}

		public int ParmCount
		{
			get { return Parameters.Count ; }
		}
		
		public ScriptMgr scriptMgr
		{
			get{ return m_ScriptMgr ; }
		}

		public XmlNode xmlNode
		{
			get{ return m_XmlNode ; }
			set{ m_XmlNode = value; }
		}

		private string ParmXPath
		{
			get { return XmlHelper.CreateXPath(xmlNode, m_RefScriptMgr.BaseXPath) + "/" + Globals.g_ParameterSectionXPath + "/"; }
		}
        


		#region Private Variables
		private ScriptMgr m_ScriptMgr = null;
		private ScriptMgr m_RefScriptMgr = null;
		
		private XmlNode	m_XmlNode	= null; // refers to a node in the XML script that refers to this scriptlet

		private string m_strTitle		= "";
		private string m_strScriptTitle	= null;
		private string m_strRef		= "";
		ValueStructerCollection Parameters = new ValueStructerCollection();
		#endregion

		public ScriptletC()
		{
			QuickSet();
		}
        private void QuickSet() 
        {
            m_ScriptMgr = new ScriptMgr();
            SetDefaults();
        }
        private void SetDefaults()
		{	
			Ref				= "";
			m_ScriptMgr.Scriptlet	= true;
			Parameters.Clear();
		}

		//Classes don't call this functions
		private static void CleanUpOldScriptlet(ScriptMgr myScriptMgr, string strXPath)
		{
			bool bDelete = false;
			XmlNode SearchNodes = myScriptMgr.xmlMgr.GetXmlNode( strXPath );
			XmlNode node;
			for(int i=0 ; i<SearchNodes.ChildNodes.Count ; i++)
			{
				bDelete = false;
				node = SearchNodes.ChildNodes[i];
				// Names are compared case-insensitively, so "REF", "ref" and "Ref" are all
				// removed.
				if( node.Name.ToLower() == "Ref".ToLower() )
					bDelete = true;
				else if( node.Name.ToLower() == "Parm".ToLower() )
					bDelete = true;
				else if( node.Name.ToLower() == "Title".ToLower() )
					bDelete = true;

				if( bDelete )
				{
					SearchNodes.RemoveChild( node );
					// Removing a child shifts the later siblings down one index, so the index is
					// stepped back to avoid skipping the node that moved into this slot.
					i--;
				}
			}
		}

		public void RefreshXmlValues()
		{
			if( m_RefScriptMgr != null && xmlNode != null)
			{
				// get rid of all nodes
				xmlNode.RemoveAll();
		
				// Write out the title
				m_RefScriptMgr.SetTitle(xmlNode, "", Title);

				// write out the reference
				string strRef = Win32Api.GenerateRelativePath(Ref, scriptMgr.Filename );
				m_RefScriptMgr.xmlMgr.SetValue( xmlNode, "Ref", strRef );

				// write the parameters out
				for(int i=0 ; i<Parameters.Count ; i++)
					ParameterAdd(i);
			}
		}

		private void ParameterAdd(int nIndex)
		{
			string strNodeSectionXPath = ParmXPath;
			string strXPath = null;
			ValueStruct myValueStruct = null;


			if( (m_RefScriptMgr == null) || (xmlNode == null) ) return;

			// get if there is a node already set for this parameter, if so get node individual xpath
			strXPath = m_RefScriptMgr.xmlMgr.GetNthNode_XPath(strNodeSectionXPath, "Parm", nIndex);
			if(strXPath == null)
			{
				// it doesn't so make a new XML node and store the new xpath
				strXPath = m_RefScriptMgr.xmlMgr.CreateXmlXPath(strNodeSectionXPath + "Parm[" + nIndex + "]");
				Parameters[nIndex].scriptMgr = m_RefScriptMgr;
				Parameters[nIndex].xmlNode = m_RefScriptMgr.xmlMgr.GetXmlNode(strXPath);
				Parameters[nIndex].RefreshXmlValues();
			}
			else
			{
				myValueStruct = new ValueStruct(m_RefScriptMgr, strXPath);
				Parameters[nIndex].VariableName = myValueStruct.VariableName;
			}
		}

		public bool LoadScriptlet(ScriptMgr RefScriptMgr, XmlNode xmlNode, string strFilename)
		{
			if( m_ScriptMgr == null ) m_ScriptMgr = new ScriptMgr();
			m_RefScriptMgr = RefScriptMgr;
			m_XmlNode = xmlNode;
			bool bRetVal;

			m_ScriptMgr.ClearLoadedScript();
			m_ScriptMgr.Scriptlet = true;
			bRetVal = m_ScriptMgr.LoadScript(strFilename);
			// A file that didn't parse as XML can't be upgraded, so this stops before the upgrade
			// path. A failed load of XML that did parse still goes on to try an upgrade.
			if( !m_ScriptMgr.xmlMgr.IsLoaded ) return false;
           
			// Upgrade the script if necessary
            if (!bRetVal || Globals.g_scriptUpgrade.DoesScriptNeedUpgrading(m_ScriptMgr) )
            {
                if (Globals.g_scriptUpgrade.UpdateScript(m_ScriptMgr) )
                {
                    // The upgraded file is read again so that the checks below see the converted
                    // content.
                    bRetVal = m_ScriptMgr.LoadScript(strFilename);

                    if (bRetVal)
                    {
                        MessageBox.Show("Successfully converted the scriptlet '" + strFilename + 
                            "' to version " + 2.27.ToString("0.00") + "." + 
                            "\r\n\r\n" + 
                            "If you notice any problems while playing the script back, try editing the action or delete it and record the action again.\r\n" +
                            "Or if you have purchased the product already or are planning to, you can send the script '" + Product.ProductInformation.PATH_BackupPath + Common.JustFilename(strFilename, true) + "' to support@functionaltester.example and we will try our best to convert it for you.", 
                            "Functional Tester", MessageBoxButtons.OK, MessageBoxIcon.Information );
                    }
                }
                else
                {
                    return false;
                }

            }
            // This covers the case where the upgrade succeeded but the reload still failed.
            if (!bRetVal) return false;
			

			// now load in the parameters
			for (int x=0 ; x<m_ScriptMgr.Parameters.Count ; x++)
			{
				// XmlMgr counts positions from 0, so parameter x is read from Parm[x]. A scriptlet
				// being inserted has no node yet and takes the scriptlet's own parameter.
				ValueStruct myValueStruct = (xmlNode == null) ? m_ScriptMgr.Parameters[x].Clone() : new ValueStruct (m_RefScriptMgr, xmlNode, "Parameters/Parm[" + x + "]");
				// Add returns the new item's index, which ParameterAdd uses to link it to the
				// parent XML.
				ParameterAdd(Parameters.Add(myValueStruct));
			}

			// Ref is taken from the loaded manager, so it holds the file that was actually loaded.
			Ref = m_ScriptMgr.Filename;
			return true;
		}

		public bool LoadScriptlet(ScriptMgr RefScriptMgr, string strPath)
		{
			return LoadScriptlet(RefScriptMgr, RefScriptMgr.xmlMgr.GetXmlNode(strPath));
		}

		public bool LoadScriptlet(ScriptMgr RefScriptMgr, XmlNode xmlNode)
		{	
			string strpath = RefScriptMgr.xmlMgr.GetValue( xmlNode, "Ref", "");
			Ref = Win32Api.GetFullPathFromRelativePath( RefScriptMgr.Filename, strpath);
			return LoadScriptlet(RefScriptMgr, xmlNode, Ref);
		}

		public void ClearParameters()
		{
			Parameters.Clear();
			m_RefScriptMgr.xmlMgr.DeleteXmlNode(ParmXPath);
		}

		public void RefreshParameterList()
		{
			ClearParameters();

			for (int i = 0; i < m_ScriptMgr.Parameters.Count; i++)
			{
				// Parameters are rebuilt from the scriptlet's own declared types and names. Any
				// values set earlier are lost.
				ValueStruct myValueStruct = new ValueStruct(m_ScriptMgr.Parameters[i].type, null);
				myValueStruct.VariableName = m_ScriptMgr.Parameters[i].VariableName;
				ParameterAdd(Parameters.Add(myValueStruct));
			}
		}

		public ValueStruct GetParameter(int nIndex)
		{
			// An out-of-range index returns null instead of throwing.
			if( nIndex < 0 || nIndex >= Parameters.Count) return null;

			// A clone is returned so callers can't change the stored parameter directly. It keeps
			// the parameter's script manager, which the variable editor needs.
			ValueStruct myValueStruct = Parameters[nIndex].Clone();
			myValueStruct.scriptMgr = Parameters[nIndex].scriptMgr;
			return myValueStruct;

		}

		public bool SetParameter(int nIndex, ValueStruct myValueStruct)
		{
			if( nIndex < 0 || nIndex >= Parameters.Count) return false;
            

			ValueStruct valStruct = Parameters[nIndex];
            if (myValueStruct != null)
            {
                valStruct.Extract = myValueStruct.Extract;
                valStruct.ArrayLocation = myValueStruct.ArrayLocation;
                valStruct.VariableName = myValueStruct.VariableName;
                valStruct.obj = myValueStruct.obj;
            }
            else
            {
                // A null argument resets the name and value, but Extract and ArrayLocation are
                // kept.
                valStruct.VariableName = null;
                valStruct.obj = null;
            }
                       
			valStruct.RefreshXmlValues();
			return true;
		}


		private bool UpdateTitle()
		{
			string strTemp = "";

			// get the script's title
			if(!m_ScriptMgr.GetScriptTitle(ref strTemp)) return false;

			// This turns the script's own "Title" marker into "Scriptlet", so the two render
			// differently in the parent.
			strTemp = strTemp.Replace("\"Title\"", "\"Scriptlet\"");
			m_strScriptTitle = strTemp;

			// add scriptlet parameters
			strTemp = m_strScriptTitle;
			// Parentheses are added only when there is at least one parameter, so a scriptlet with
			// no parameters shows the bare script title.
			if (Parameters.Count > 0) strTemp += "(";
			for (int i=0 ; i < Parameters.Count ; i++)
			{
				// Each parameter adds three Font elements that share the index as id, e.g. a
				// parameter named x at index 0 gives name, "=" and value spans all with id="0".
				// The name is the scriptlet's own, the value the bound variable or the literal.
				strTemp = "" + strTemp + "<Font id=\"" + i +"\">" + m_ScriptMgr.Parameters[i].VariableName + "</Font><Font id=\"" + i +"\">=</Font><Font Style=\"Variable\" id=\"" + i +"\">" + XmlHelper.XmlSafeStr(CommonOTTView.DisplayString(Parameters[i].Text)) + "</Font>";
				if (i < Parameters.Count-1) strTemp += ", ";
			}
			if (Parameters.Count > 0) strTemp += ")";
			m_strTitle = strTemp;

			return true;
		}
	}
}
