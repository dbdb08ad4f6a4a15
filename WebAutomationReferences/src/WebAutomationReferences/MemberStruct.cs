/*
 * Represents one exposed function built from a member XML fragment. LoadMember stores the
 * fragment, notes whether it has an expose element and reads its filter list. ParseMember then
 * extracts the function's identity, resolves its MethodInfo by reflection, rejects void functions
 * and reads the summary. It builds one parameter entry per param element, using the types written
 * between the first parentheses in the XML, and requires a returns element. The reflected type,
 * MethodInfo and base description are computed on first use and cached in fields; grouping counts
 * and forms are plain settable state.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Reflection;

using ErrorReporting;
using WebAutomationReferences;
using Common;
using System.Xml;
using System.Runtime.Remoting.Messaging;
using Globals = WebAutomationReferences.Globals;

namespace WebAutomationReferences
{
	public class MemberStruct
	{
#region Variables
		// Function functionality
		XmlMgr.XmlMgr m_XmlMgr									= new XmlMgr.XmlMgr();
		Type	m_Type											= null;
		MethodInfo	m_MethodInfo								= null;
		Globals.FunctionStruct m_FunctionStruct;
		string	m_strBaseDescription							= null;
		string	m_strSummary									= null;
		System.Windows.Forms.Form m_FunctionForm				= null;
		System.Windows.Forms.Form m_ActionForm					= null;
		bool	m_bClosingBracket								= false;
		bool	m_bWithinGroup									= false;
		bool	m_bExpose										= false;
		int		m_nNumOfStartOfGroup							= 0;
		int		m_nNumOfEndOfGroup								= 0;
		public Globals.FunctionStruct Function
		{
			// Created on demand so callers never see null; ParseMember replaces it with the
			// extracted function.
			get
			{
				if(m_FunctionStruct == null)
					m_FunctionStruct = new Globals.FunctionStruct();

				return m_FunctionStruct;
			}
		}
		public XmlMgr.XmlMgr xmlMgr {get {return m_XmlMgr;}}
		public System.Windows.Forms.Form ActionForm {get{return m_ActionForm;}set{m_ActionForm = value;}}
		public System.Windows.Forms.Form FunctionForm {get{return m_FunctionForm;}set{m_FunctionForm = value;}}
		public Type type
		{
			get
			{
				if(m_Type != null)
					return m_Type;

        // Loaded from PATH_ExposedDLLPath plus the function's DLL name and cached after a
        // successful lookup. A null GetType result is not cached, so the lookup is retried on the
        // next read.
        Assembly assembly   = Assembly.LoadFrom(Product.ProductInformation.PATH_ExposedDLLPath + Function.DllName);
				if(assembly == null)
					return null;
				m_Type = assembly.GetType(Function.NameSpace + "." + Function.ClassName);
				return m_Type;
			}
		}
    public MethodInfo methodInfo
		{
			get
			{
				if(m_MethodInfo != null)
					return m_MethodInfo;

				try
				{
					// Errors are shown and null is returned. Null is not cached, so each later
					// read retries the lookup.
					m_MethodInfo = Globals.GetMethodInfo(Function);
					return m_MethodInfo;
				}
				catch(System.Exception err)
				{
					Globals.ShowError(err, "methodInfo");
					return null;
				}
			}
			set{m_MethodInfo = value;}
		}

   // Filter functionality
		private string[]	m_arFilter								= null;
		public string[] FilterArray
		{
			get{return m_arFilter;}
			// Lowercases and trims the given array in place, so the caller's array is changed too;
			// a null value throws.
			set
			{
				// Make the filter array all lower
				for(int i=0;i<value.Length;i++)
					value[i] = value[i].ToLower().Trim();

				m_arFilter = value;
			}
		}
		/// <summary>
		/// Trims and lowercases the argument before an exact comparison, so " Click " matches a
		/// stored "click". No filter list means no match.
		/// </summary>
		public bool ValidFilter(string strFilter)
		{
			// Test for valid parameters
			strFilter = strFilter.Trim().ToLower();
			if(FilterArray == null)
				return false;

			// Look at the function and see if it should be displayed with that filter
			for(int i=0;i<FilterArray.Length;i++)
				if(FilterArray[i] == strFilter)
					return true;
   
			return false;
		}


		// Helper function
		public string MemberXml{get{return m_XmlMgr.TopXmlNode.OuterXml;}}

		public string ComplexDescription
		{
			get
			{
				string strDescription = "";

				if(!CommonOTTView.CreateExposedDescription(Function.Variables, this, ref strDescription, true))
					return "Problem creating description";

				// Unlike BaseDescription, this is rebuilt on every read and passes true as the
				// last argument.
				return Parser.GoodString(strDescription);
			}
		}
		public string BaseDescription
		{
			get
			{
				string strDescription = null;
				object obj            = null;

				if(m_strBaseDescription != null)
					return m_strBaseDescription;

				// A form that provides its own BaseDescription method wins. An exception, or a
				// non-string result (the cast throws), falls back to the generated description.
				if(ActionForm != null && Globals.MethodExists(ActionForm, "BaseDescription"))
				{
					try
					{
						obj = Globals.ExecuteFunction(ActionForm, "BaseDescription", null);

						strDescription = (string)obj;
					}
					catch
					{
						strDescription = null;
					}
				}

				// The result, even the problem text, is cached below, so a failed description is
				// not retried.
				if(strDescription == null)
					if(!CommonOTTView.CreateExposedDescription(Function.Variables, this, ref strDescription, false))
						strDescription = "Problem creating description";

				// Assign the regular description to the member so it doesnt have to be called again
				m_strBaseDescription = Parser.GoodString(strDescription);
				return m_strBaseDescription;
			}
		}
		public string Summary{get{return Parser.GoodString(m_strSummary);}}
    public bool Exposed{get{return m_bExpose;}}
		
		public bool StartOfGroup{get{return m_nNumOfStartOfGroup > 0;}}
    public bool WithinGroup{get{return m_bWithinGroup;} set{m_bWithinGroup = value;}}
    public bool ClosingBracket{get{return m_bClosingBracket;} set{m_bClosingBracket = value;}}
    public int NumOfStartOfGroup
		{
			get
			{
				return m_nNumOfStartOfGroup;
			}
			set
			{
				// Negative counts are clamped to 0, so StartOfGroup and EndOfGroup turn true only
				// for positive values.
				if(value < 0)
					value = 0;
				m_nNumOfStartOfGroup = value;
			}
		}

		public bool EndOfGroup{get{return m_nNumOfEndOfGroup > 0;}}
		public int NumOfEndOfGroup
		{
			get
			{
				return m_nNumOfEndOfGroup;
			}
			set
			{
				// Same clamp as NumOfStartOfGroup.
				if(value < 0)
					value = 0;
				m_nNumOfEndOfGroup = value;
			}
		}
#endregion

		// Load Functionality
		public bool LoadMember
			( string strDllName
			, string strXml
			, ref string strErrorMessage)
		{
			XmlNode node				= null;
			XmlAttributeCollection att	= null;
			
			// Reset so that a reused instance does not keep a previous expose flag.
			m_bExpose					= false;

#region Load xml
			// Load the passed in string into the Exposed XML file class
			if(!m_XmlMgr.LoadXmlStr(strXml))
			{
				strErrorMessage = "Had a problem loading the member xml file";
				return false;
			}
#endregion

#region Look for expose
			// Look for expose node
			node = m_XmlMgr.TopXmlNode.FirstChild;
			while(node != null)
			{
				// Element names are compared case-insensitively, and any expose child marks the
				// member exposed.
				if(node.Name.ToLower() == "expose")
				{
					if(node != null)
					{
						m_bExpose = true;
						// Grab any attributes that the exposed function should not have
						att = node.Attributes;
					}
				}
				else if(node.Name.ToLower() == "filter")
				{
					string strFilter = node.InnerText;
					// For example, "Web, Click" becomes {"web", "click"} through the FilterArray
					// setter.
					this.FilterArray = strFilter.Split(',');	
					if(this.FilterArray == null || this.FilterArray.Length == 0)
						this.FilterArray = new string[] {"all"};
				}
				node = node.NextSibling;
			}
#endregion

			// Runs only after a successful load, because ParseMember reads MemberXml and its child
			// elements.
			return ParseMember(strDllName, ref strErrorMessage);
		}

		private bool ParseMember(string strDllName, ref string strErrorMessage)
		{
			int nIndex				= 0;
			string strFuncVariables	= "";
			Type[] arParamTypes		= null;
			string strValueStruct	= "";

			XmlNode node			= null;
			ValueStruct value;

			string[] arBlank		= new string[] {};

			// Grab the functions information
			m_FunctionStruct = CommonOTTView.ExtractFunction(strDllName, MemberXml);

			// Parameter validation
			if(methodInfo == null)
        return false;
			
			// Don't load void functions
			if(methodInfo.ReturnType.FullName == "System.Void")
				return false;

			// Find Summary
			node = m_XmlMgr.TopXmlNode.FirstChild;
			// Finds the first summary element. Its text has line breaks removed rather than
			// replaced with spaces, so words split across lines are joined.
			while(node != null)
			{
				if(node.Name.ToLower() == "summary")
					break;
       
				node = node.NextSibling;
			}

			// Read in the Summary for the member
			if(node != null)
				m_strSummary = node.InnerText.Replace("\r\n", "").Trim();

#region Import Parameters
			// Reset the Parameters on the function
			Function.Variables.Clear();

#region Better way to load parameters
			// Begin helping the user think about creating help tags
			if(MemberXml.IndexOf("(") > 0)
			{
				// The signature is taken from the first "(" to the following ")" anywhere in the
				// member XML, so text such as Click(System.String,System.Int32) yields two types.
				strFuncVariables = Parser.GetBetween(0, MemberXml, "(", ")");
				string[] allParams;

				// Turn the function parameters into string[]
				if(strFuncVariables.Length > 0)
				{
					allParams = strFuncVariables.Split(',');						
					arParamTypes = new Type[allParams.Length];
					for(int i=0;i<allParams.Length;i++)
					{
						// If there cant be a problem transforming the function parameters into a System.type field
						// we need to know in order to create WebReg help tags
						try
						{
							// A type name that cannot be resolved aborts the member with an error
							// message, which the collection shows before dropping the member.
							arParamTypes[i] = CommonOTTView.GetTypeBasedOffString(allParams[i]);
						}
						catch
						{	// Stop here we cannot handle this function member yet
							strErrorMessage = "Had problem loading type '" + allParams[i] + "', for function '" + Function.FunctionName + "'.";
							return false;
						}
					}

					nIndex = 0;
					node = m_XmlMgr.TopXmlNode.FirstChild;
					while(node != null)
					{
						if(node.Name.ToLower() == "param")
						{
							// Provide generic message
							if(arParamTypes.Length == Function.Variables.Count)
							{
								strErrorMessage = "User defined two many parameters for '" + Function.FunctionName + "', you need to tell them that before you get here.";
								return false;
							}

							// Create a ValueStruct
							value = new ValueStruct(arParamTypes[Function.Variables.Count].ToString(), null);
							
							// Set the name
							value.Name = m_XmlMgr.GetAttributeValue(node,"name","");
              
							// Set Description
							value.Description = node.InnerText;
							
              #region Handle ValueStruct
              // A ValueStruct parameter wraps an inner ValueStruct whose type comes from
              // ValueStructDefault, or System.String when that attribute is absent. A default
              // value is then converted to the inner type.
              if(value.type == "WebAutomationReferences.ValueStruct")
							{ // Look for ability to create base object type
								strValueStruct = m_XmlMgr.GetAttributeValue(node,"ValueStructDefault", null);
								if(strValueStruct != null)
									value.obj  = new ValueStruct(strValueStruct, null);
								else // use a generic string
									value.obj  = new ValueStruct("System.String", null);
							}
							else
								value.obj = null;
   
              #endregion

							// Look for a default attribute for this parameter
              strValueStruct = m_XmlMgr.GetAttributeValue(node,"default", null);
							if(strValueStruct != null)
								if(value.type == "WebAutomationReferences.ValueStruct")
                  ((ValueStruct)value.obj).obj = CommonOTTView.GetValueStructObjectBasedOffString(((ValueStruct)value.obj).type, strValueStruct);
                else
									value.obj = CommonOTTView.GetValueStructObjectBasedOffString(value.type, strValueStruct);


							Function.Variables.Add(value);
						}
						nIndex++;
						node = node.NextSibling;
					}
				
					// Too few param elements only sets the message and does not fail, so the
					// member can still load and this message then goes unshown.
					if(arParamTypes.Length != Function.Variables.Count)
						strErrorMessage = "The user did not define all parameters within '" + Function.FunctionName + "', you need to tell them that before you get here.";
				}//end if for string length not 0
			}
#endregion

#endregion
#region Import Returns
			// Find Returns
			node = m_XmlMgr.TopXmlNode.FirstChild;
			// If several returns elements exist, the last one sets Function.Return.
			while(node != null)
			{
				if(node.Name.ToLower() == "returns")
				{
					Function.Return				= new ValueStruct(methodInfo.ReturnType.ToString(), null);
					Function.Return.Store			= true;
					Function.Return.Description	= node.InnerText;
				}
				node = node.NextSibling;
			}
			// Missing returns documentation fails the member with a message, so the collection
			// shows it and removes the node from the XML.
			if(Function.Return == null)
			{
				// Give class library users a more generic message
				strErrorMessage = "The user did not define all the returns within '" + m_FunctionStruct.FunctionName + "', you need to tell them that before you get here. Or the function declaration has changed and could not be found.";
				return false;
			}
			else if(methodInfo == null)
			{
				strFuncVariables = "None";
				strErrorMessage = "Could not find the below member function: \r\n\r\n";
				strErrorMessage += " ● Function Name:\t\t" + m_FunctionStruct.FunctionName + "\r\n";
				strErrorMessage += " ● Function DLL:\t\t" + m_FunctionStruct.DllName + "\r\n";
				strErrorMessage += " ● Function Name Space:\t" + m_FunctionStruct.NameSpace + "\r\n";
				strErrorMessage += " ● Function Class:\t\t" + m_FunctionStruct.ClassName + "\r\n";
				// Parameter types are listed comma-separated, or "None" when there are none.
				for(int i=0;i<m_FunctionStruct.Variables.Count;i++)
				{
					if(i == 0)
						strFuncVariables = "";
					else
						strFuncVariables += ", ";
					strFuncVariables += m_FunctionStruct.Variables[i].objTypeStruct.TypeDescription;
				}
				strErrorMessage += " ● Function Variables:\t" + strFuncVariables + "\r\n";

				return false;
			}
#endregion       

			return true;
		}

	}
}
