/*
 * Represents one callable function step inside an action. It holds the target DLL, namespace,
 * class and method names, the argument values and a return slot, and mirrors them into an XML
 * node. Setters write attributes to FunctionXmlNode and raise the update event only while
 * UpdateXml holds. That requires a parent actionC with XML updating on, a reachable manager and
 * node, and no load in progress. The LoadFunction overloads fill the names and arguments, resolve
 * the matching member through CommonOTTView and build the return value. OverallReturn folds the
 * collected error states, or a boolean return, into one result state.
 */
using System;
using System.Runtime;
using System.Xml;
using System.Diagnostics;
using System.Windows.Forms;
using Globals = WebAutomationReferences.Globals;
using Common;

namespace WebAutomationReferences
{
	public class FunctionC
	{
		public FunctionC() // Constructor
		{
			SetInitialSettings();
		}

		#region Variables/Properties
		/// <summary>
		/// Prefers the script manager's XML manager once the function is attached to an action with
		/// a script manager; the stored field is returned only when scriptMgr is null.
		/// </summary>
		public XmlMgr.XmlMgr xmlMgr
		{
			get
			{
				if(scriptMgr != null)
					return scriptMgr.xmlMgr;
				return m_XmlMgr;
			}
			set{m_XmlMgr = value;}
		}
		private XmlMgr.XmlMgr m_XmlMgr = null;

		public ActionC actionC
		{
			get {return m_ActionC;}
			// Attaching to an action pushes the action's script manager into every argument and
			// the return value. When XML updating is active, each argument is bound to the node
			// Parm[i] under the function node and rewrites its values there.
			set
			{
				m_ActionC = value;

				for(int i = 0; i < Variables.Count; i++)
				{
					Variables[i].scriptMgr = scriptMgr;

					if(UpdateXml)
					{
						Variables[i].xmlNode = xmlMgr.CreateXmlNode(
							FunctionXmlNode,
							"Parm[" + i + "]");
					
						Variables[i].RefreshXmlValues();
					}
				}
				if(RetStruct != null)
					RetStruct.scriptMgr = scriptMgr;
			}
		}
		private ActionC m_ActionC = null;

		public ScriptMgr scriptMgr
		{
			get 
			{
				if(actionC == null)
					return null;
				else
					return actionC.scriptMgr;
			}
		}

		string m_strDllName = "";
		string m_strNameSpace = "";
		string m_strClass = "";
		string m_strFunctionName = "";

		private string m_FuncType = null;
		private string m_strConditional = null;
		XmlNode m_FunctionXmlNode = null;
		MemberStruct m_MemberStruct = null;

		/// <summary>
		/// Nesting counter raised by StartLoading and lowered by EndLoading; while it is above
		/// zero, UpdateXml is false and setters change only memory.
		/// </summary>
		int m_nLoading = 0;
		bool m_bThingsHaveChanged = false;
		private bool ThingsHaveChanged
		{
			get{return m_bThingsHaveChanged;}
			set{m_bThingsHaveChanged = value;}
		}

		/// <summary>
		/// Uses CommonOTTView's description, falling back to EditableDescription when that is null
		/// or empty. It prefixes a verify image when the member passes the "verify" filter and
		/// strips CR and LF so the markup stays on one line.
		/// </summary>
		public string Title
		{
			get
			{
				string strImage = "";
				string strReturn = "";

				strReturn = CommonOTTView.GetFunctionDescription(this);
				if(strReturn == null || strReturn.Length == 0)
					strReturn = EditableDescription;

				if(memberStruct != null && memberStruct.ValidFilter("verify"))
				{
					strImage = "<IMG Name=\"Verify\" Alt=\"Page Verification\"/>";
					strReturn = strImage + strReturn;
				}

				strReturn = strReturn.Replace("\r", "").Replace("\n", "");
				return strReturn;
			}
		}

		#region Copmpleted with Grabbing multi conditions
		public Globals.enState OverallReturn
		{
			// With no errors: no action gives NotSet, and a function that is not the action's
			// BaseFunction counts as Successful. Otherwise a non-null System.Boolean return is
			// needed, and false is Error unless the name is a conditional action. With errors the
			// worst state wins, ranked Successful < Warning < Error; Exception returns at once and
			// Informational is ignored. Example: Warning, Error, Warning gives Error.
			get
			{
				Globals.enState enReturn = Globals.enState.Successful;

				if(ErrorMessages.Count == 0)
				{
					if(actionC == null)
						return Globals.enState.NotSet;
					else if(!actionC.BaseFunction.Equals(this))
						return Globals.enState.Successful;
					else if(RetStruct.type != "System.Boolean" || RetStruct.obj == null)
						return Globals.enState.NotSet;
					else if(Globals.ConditionalAction(FunctionName))
						return Globals.enState.Successful;
					else if((bool)RetStruct.obj)
						return Globals.enState.Successful;
					else
						return Globals.enState.Error;
				}
				else
				{
					ErrorStruct es;
					for(int i = 0; i < ErrorMessages.Count; i++)
					{
						es = (ErrorStruct)ErrorMessages[i];
						// Doing it this way so I can't miss any states
						switch(es.State)
						{
							case Globals.enState.Warning:
								if(enReturn == Globals.enState.Successful)
									enReturn = Globals.enState.Warning;
							break;
							case Globals.enState.Error:
								if(enReturn == Globals.enState.Successful ||
								   enReturn == Globals.enState.Warning)
									enReturn = Globals.enState.Error;
							break;
							case Globals.enState.Exception:
								return Globals.enState.Exception;
							case Globals.enState.Informational:
								break;
							default:
								MessageBox.Show("You need to be able to handle this type: '" + es.State + "'");
							break;
						}
					}
					return enReturn;
				}
			}
		}
		#endregion

		public ValueStructerCollection Variables = new ValueStructerCollection();
		public ErrorStructCollection ErrorMessages = new ErrorStructCollection();
		
		/// <summary>
		/// String values kept in the FunctionType attribute; FunctionType reports None while
		/// nothing was set.
		/// </summary>
		public struct FunctionTypes
		{
			public const string Criteria = "Criteria";
			public const string Misc = "Misc";
			public const string None = "None";
			public const string Other = "Other";
		}


		public ValueStruct RetStruct
		{
			get {return m_RetStruct;}
			set{m_RetStruct = value;}
		}
		private ValueStruct m_RetStruct = null;


		#region Node Structure
		/// <summary>
		/// Reports null whenever no XML manager is reachable, even if a node is stored, so
		/// UpdateXml and XPath see no node then.
		/// </summary>
		public XmlNode FunctionXmlNode
		{
			get
			{
				if(xmlMgr == null)
					return null;
				return m_FunctionXmlNode;
			}
			set
			{
				m_FunctionXmlNode = value;
			}
		}
		
		/// <summary>
		/// Appends a trailing slash so callers can add child names, as Load does with "Parm[0]" and
		/// "Return"; stays empty when no path is produced.
		/// </summary>
		public string XPath
		{
			get
			{
				string strXmlPath = XmlHelper.CreateXPath(FunctionXmlNode);
				if(strXmlPath.Length > 0)
					strXmlPath += "/";
				return strXmlPath;
			}
		}


		#region Start/End of Group
		public bool StartOfGroup
		{
			get{return m_nNumOfStartOfGroup > 0;}
		}

		private int m_nNumOfStartOfGroup = 0;
		/// <summary>
		/// Negative counts are clamped to zero, so StartOfGroup is true only for a count of one or
		/// more.
		/// </summary>
		public int NumOfStartOfGroup
		{
			get{return m_nNumOfStartOfGroup;}
			set
			{
				if(value < 0)
					value = 0;
				m_nNumOfStartOfGroup = value;
			}
		}

		public bool EndOfGroup
		{
			get{return m_nNumOfEndOfGroup > 0;}
		}

		private int m_nNumOfEndOfGroup = 0;
		/// <summary>
		/// Clamped the same way; EndOfGroup is true only for a count of one or more.
		/// </summary>
		public int NumOfEndOfGroup
		{
			get{return m_nNumOfEndOfGroup;}
			set
			{
				if(value < 0)
					value = 0;
				m_nNumOfEndOfGroup = value;
			}
		}
		#endregion
		#endregion

		#region Function Info and helpers
		/// <summary>
		/// Each of the four identity setters normalizes through Parser.GoodString and drops the
		/// cached member, so the next memberStruct read looks it up again with the new identity.
		/// </summary>
		public string DllName
		{
			get{return m_strDllName;}
			set
			{
				m_strDllName = Parser.GoodString(value);
				m_MemberStruct = null;

				if(UpdateXml)
				{
					xmlMgr.SetAttributeValue(FunctionXmlNode, "DllName", m_strDllName);
					Updated();
				}
			}
		}

		public string NameSpace
		{
			get{return m_strNameSpace;}
			set
			{
				m_strNameSpace = Parser.GoodString(value);
				m_MemberStruct = null;

				if(UpdateXml)
				{
					xmlMgr.SetAttributeValue(FunctionXmlNode, "NameSpace", m_strNameSpace);
					Updated();
				}
			}
		}

		public string ClassName
		{
			get{return m_strClass;}
			set
			{
				m_strClass = Parser.GoodString(value);
				m_MemberStruct = null;

				if(UpdateXml)
				{
					xmlMgr.SetAttributeValue(FunctionXmlNode, "Class", m_strClass);

					Updated();
				}
			}
		}

		public string FunctionName
		{
			get{return m_strFunctionName;}
			set
			{
				m_strFunctionName = Parser.GoodString(value);
				m_MemberStruct = null;

				if(UpdateXml)
				{
					xmlMgr.SetAttributeValue(FunctionXmlNode, "FunctionName", m_strFunctionName);
					Updated();
				}
			}
		}

		/// <summary>
		/// Lazily resolves the member from scriptMgr, the four names and the current argument list,
		/// and caches it. A null result is not cached, so each later read tries the lookup again.
		/// </summary>
		public MemberStruct memberStruct
		{
			get
			{
				if(m_MemberStruct != null)
					return m_MemberStruct;

				m_MemberStruct = CommonOTTView.FindAndAddMemberStruct(scriptMgr, DllName, NameSpace, ClassName, FunctionName, Variables);

				return m_MemberStruct;
			}
			set{m_MemberStruct = value;}
		}
		#endregion

		public string FunctionType
		{
			get
			{
				if(m_FuncType != null)
					return m_FuncType;
				return FunctionTypes.None;
			}
			set
			{
				m_FuncType = value;
				
				if(UpdateXml)
				{
					xmlMgr.SetAttributeValue(FunctionXmlNode, "FunctionType", m_FuncType);
					Updated();
				}
			}
		}
		/// <summary>
		/// Builds editor markup: the function name, then one clickable Font per argument whose ID
		/// is its index. An extracted argument shows its variable name or a prompt. Any other
		/// argument shows its format description; failing that, the member's parameter name when
		/// the value is null, else its Text. An exception appends an error Font to the partial
		/// markup instead of throwing.
		/// </summary>
		public string EditableDescription
		{
			get
			{
				string strReturn = "";
				string value = "";
				string strMemberSummary = "";
				try
				{
					if (memberStruct != null)
						strMemberSummary = memberStruct.Summary;

					// The member summary goes into the Alt attribute made XML safe. Each argument is
					// wrapped in a clickable Font element whose ID is its index, and the editor
					// uses that ID to find the argument.
					strReturn = "<Font Type=\"Function\" Style=\"Function\" Alt=\"" + XmlHelper.XmlSafeStr(strMemberSummary) + "\">" + FunctionName + "</Font>(";
					for(int i = 0; i < Variables.Count; i++)
					{
						if(i > 0)
							strReturn += ", ";
						if(Variables[i].Extract)
						{
							if(Variables[i].VariableName.Length != 0)
								value = Variables[i].VariableName;
							else
								value = "Click to Set Variable";
						}
						else if((value = Variables[i].FormatTypeStruct.GetDescription(Variables[i].obj,Variables[i].Format)) == null)
							if(Variables[i].obj == null)
								value = memberStruct.Function.Variables[i].Name;
							else
								value = Variables[i].Text;
						
						value = XmlHelper.XmlSafeStr(CommonOTTView.DisplayString(value));
						strReturn += 
							"<Font Type=\"Variable\" Style=\"BlueUnderline_Hand\" Alt=\"" + 
							XmlHelper.XmlSafeStr(CommonOTTView.CreateDetailedViewAlt(this, i)) + "\" ID=\"" + i + "\">" + 
							value + 
							"</Font>";
					}
					strReturn += ")";
				}
				catch{strReturn += "<Font Style=\"Error\">Problem loading description</Font>";}
	
				return strReturn;
			}
		}

		/// <summary>
		/// Gives the return value the same clickable form, using ID -1 to keep it apart from
		/// argument indexes 0 and up.
		/// </summary>
		public string ReturnEditableDescription
		{
			get
			{
				string strReturn = "";

				strReturn = 
							"<Font Type=\"ReturnVariable\" Style=\"BlueUnderline_Hand\" Alt=\"" + 
							XmlHelper.XmlSafeStr(CommonOTTView.CreateDetailedViewAlt(this, -1)) + "\" ID=\"-1\">" + 
							RetStruct.Name + 
							"</Font>";

				return strReturn;
			}
		}


		/// <summary>
		/// A null conditional removes the attribute rather than writing an empty value.
		/// </summary>
		public string Conditional
		{
			get{return m_strConditional;}
			set
			{
				m_strConditional = value;
				if(UpdateXml)
				{
					//do not auto-replace an if conditional statement, since the conditional will contain a complex expression, which would get ruined
					if(m_strConditional != null)
						xmlMgr.SetAttributeValue(FunctionXmlNode, "Conditional", m_strConditional);
					else
						xmlMgr.RemoveAttributeValue(FunctionXmlNode, "Conditional");
					Updated();
				}
			}
		}

		#region Events
		OnUpdatedFunctionCStruct_EventHandler aa;
		/// <summary>
		/// Handlers are kept in the backing delegate that Updated invokes after each XML write.
		/// </summary>
		public event OnUpdatedFunctionCStruct_EventHandler OnUpdatedFunctionCStruct_Event
		{
			add { aa   += value;	}
			remove { aa -= value;	}
		}

		#endregion

		public bool AutoUpdateXml
		{
			get
			{
				if(actionC == null || 
					!actionC.AutoUpdateXml)
					return false;
				return true;
			}
		}
		/// <summary>
		/// Every gate must pass: no load in progress, an action with both UpdateXml and
		/// AutoUpdateXml on, and a manager and node present. If any one fails, every setter changes
		/// only memory and raises no event.
		/// </summary>
		public bool UpdateXml
		{
			get
			{
				if(m_nLoading > 0)
					return false;

				if(actionC == null || 
					!actionC.UpdateXml)
					return false;

				if(!AutoUpdateXml)
					return false;


				if(xmlMgr == null || FunctionXmlNode == null)
					return false;
				return true;
			}
		}



		// Compares the member structures of both functions
		public static bool operator != (FunctionC f1, FunctionC f2)
		{
			return !(f1 == f2);
		}
		/// <summary>
		/// Two functions are equal when both are null or both resolve to the same MemberStruct
		/// instance; reading memberStruct here may trigger a lookup.
		/// </summary>
		public static bool operator == (FunctionC f1, FunctionC f2)
		{
			if(( (object)f1 == null && (object)f2 == null) )
				return true;
			if( (object)f1 == null || (object)f2 == null )
				return false;

			return ((object)f1.memberStruct == (object)f2.memberStruct);
		}

		// Compares that function structes are the same
		public bool EqualsFunctionStruct(Globals.FunctionStruct fs2)
		{
			bool bSame = false;

			if(fs2 == null)
				return false;

			bSame = Variables.Count == fs2.Variables.Count;
			bSame = bSame && FunctionName == fs2.FunctionName;
			if(bSame)
				for(int i = 0; i < Variables.Count; i++)
				{
					bSame = bSame && Variables[i].type == fs2.Variables[i].type;
					if(!bSame)
						break;
				}
			return bSame;
		}

		#endregion


		#region Functions
		
		#region Loading
			
		#region New Constructors
		// Load and set callers defaults
		public bool LoadFunction(MemberStruct myMemberStruct)
		{
			object[] args = new object[myMemberStruct.Function.Variables.Count];
			for(int i = 0; i < myMemberStruct.Function.Variables.Count; i++)
				args[i] = myMemberStruct.Function.Variables[i].Clone();

			LoadFunction( myMemberStruct.Function, args );

			SetInitialSettings();

			return true;
		}

		// Load and set callers defaults
		public bool LoadFunction(ActionC myActionC, XmlNode xmlNode, Globals.FunctionStruct Function, string strConditional, params object[] args)
		{
			if(!Load(myActionC, xmlNode, Function, strConditional, args))
				return false;

			SetInitialSettings();

			return true;
		}

		// Create XML and set callers defaults
		public bool LoadFunction(Globals.FunctionStruct Function, params object[] args)
		{
			return LoadFunction(Function, null, args);
		}

		/// <summary>
		/// Sets the names and conditional first. It then returns false, keeping the old arguments,
		/// when the argument count differs from the parameter count.
		/// </summary>
		public bool LoadFunction(Globals.FunctionStruct Function, string strConditional, params object[] args)
		{
			int i = 0;
			int nCount = 0;

			FunctionName = Function.FunctionName;
			DllName = Function.DllName;
			NameSpace = Function.NameSpace;
			ClassName = Function.ClassName;

			this.Conditional = strConditional;

			if(Function.Variables.Count == args.Length)
			{
				Variables.Clear();
				for(i = 0; args != null && i < args.Length; i++)
				{
					// A Store value is cloned and turned into an extract variable named after the
					// original's Name, so the caller's object is not altered; other values are
					// wrapped with the declared parameter type.
					if(args[i] is ValueStruct)
					{
						ValueStruct vs = ((ValueStruct)args[i]);
						if(vs.Store)
						{
							vs = vs.Clone();
							vs.scriptMgr = scriptMgr;
							vs.Extract = true;
							vs.VariableName = vs.Name;
							vs.Name = null;
						}
						
						nCount = Variables.Add(vs);
					}
					else
						nCount = Variables.Add(Function.Variables[i].type, args[i]);
				}
				// Resolves against the new argument list; a missing member throws instead of
				// returning false, naming the function and argument count.
				memberStruct = CommonOTTView.FindAndAddMemberStruct(scriptMgr, DllName, NameSpace, ClassName, FunctionName, Variables);
				
				if(memberStruct == null)
					throw new Exception("Could not find function '" + FunctionName + "' with " + Variables.Count + " variables.");

				for(i = 0; i < Variables.Count; i++)
				{
					// Only null arguments take the member's default value; arguments already given
					// keep theirs.
					if(Variables[i].obj == null)
					{
						Variables[i].obj = memberStruct.Function.Variables[i].obj;
						if(UpdateXml)
						{
							if(Variables[i].xmlNode == null)
							{
								Variables[i].scriptMgr = scriptMgr;
								Variables[i].xmlNode = xmlMgr.CreateNewXmlNode(
									FunctionXmlNode,(""),"Parm");
							}
							Variables[i].RefreshXmlValues();
						}
					}
				}
				// The return slot is a stored local value typed from the member's return type,
				// with no value until the function runs.
				RetStruct = new ValueStruct(memberStruct.Function.Return.type, null);
				RetStruct.Store = true;
				RetStruct.ArrayLocation = ValueStruct.enArrayLocation.Local;
				if(UpdateXml)
				{
					RetStruct.scriptMgr = scriptMgr;
					RetStruct.xmlNode = xmlMgr.CreateXmlNode(
						FunctionXmlNode,
						"Return");
					
					RetStruct.RefreshXmlValues();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Routes additions and updates in the argument collection through UpdateValue.
		/// </summary>
		void SetInitialSettings()
		{
			Variables.OnParameterAdd_Event += new OnValueAdded_EventHandler(Variables_OnParameterAdd_Event);
			Variables.OnParameterUpdate_Event += new OnValueUpdated_EventHandler(Variables_OnParameterUpdate_Event);
		}

		/// <summary>
		/// Runs with the loading counter raised, so the name and type setters do not write back
		/// into the node being read. Each argument gets a ValueStruct addressed by XPath plus
		/// Parm[i], with its description copied from the function definition.
		/// </summary>
		bool Load(ActionC myActionC, XmlNode xmlNode, Globals.FunctionStruct Function, string strConditional, params object[] args)
		{

			int i = 0;
			bool bGood = true;
			string strPath = "";

			StartLoading();

			actionC = myActionC;
			FunctionXmlNode = xmlNode;

			FunctionName = Function.FunctionName;
			DllName = Function.DllName;
			NameSpace = Function.NameSpace;
			ClassName = Function.ClassName;

			this.Conditional = strConditional;
			Debug.Assert(!(xmlMgr == null), "XmlMgr Should never be null");

			this.FunctionType = xmlMgr.GetAttributeValue(xmlNode, "FunctionType", null);

			for(i = 0; args != null && i < args.Length; i++)
			{
				strPath = XPath + "Parm[" + i + "]";
				ValueStruct vs = new ValueStruct(this.scriptMgr, strPath){obj = args[i]};
				vs.Description = (Function.Variables[i].Description);
				Variables.Add(vs);
			}

			// Clearing the cache makes the next read resolve the member afresh from the names and
			// arguments just loaded. If nothing resolves, the load counter is closed before
			// returning false.
			memberStruct = null;
		
			if(memberStruct == null)
			{
				EndLoading();
				return false;
			}


			RetStruct = new ValueStruct(this.scriptMgr, XPath + "Return");
			EndLoading();

			return bGood;
		}
		#endregion
		
		/// <summary>
		/// Reading memberStruct forces the lookup and caches a found member.
		/// </summary>
		public void EnsureMemberIsLoaded()
		{
			MemberStruct ms = this.memberStruct;
		}

		/// <summary>
		/// Each call must be paired with EndLoading; the counter allows nested loads.
		/// </summary>
		public void StartLoading()
		{
			m_nLoading++;
		}
		
		public void EndLoading()
		{
			m_nLoading--;
		}

		#endregion



		#region Output
		void Updated()
		{
			if(aa != null)
				aa(this);
		}


		#region Xml
		/// <summary>
		/// Creates the Function node under the action when missing, placing it before an existing
		/// Section child. Arguments without nodes are bound to Parm[i], and the return value to
		/// Return. Needs actionC and RetStruct to be set.
		/// </summary>
		public void RefreshXmlValues()
		{
			string strPath = "";
			XmlNode xn = null;

			if(FunctionXmlNode == null)
			{
				Debug.Assert(!(actionC.ActionXmlNode == null), "This should never happen");
				FunctionXmlNode = xmlMgr.CreateNewXmlNode(actionC.ActionXmlNode, (""), "Function");
				xn = xmlMgr.GetXmlNode(actionC.ActionXmlNode, "Section");
				if(xn != null)
					actionC.ActionXmlNode.InsertBefore(FunctionXmlNode, xn);
			}

			// Reassigning each property to itself runs its setter, which writes the attribute and
			// raises the update event when UpdateXml holds.
			FunctionName = FunctionName;
			FunctionType = FunctionType;
			DllName = DllName;
			NameSpace = NameSpace;
			ClassName = ClassName;

			for(int i = 0; i < Variables.Count; i++)
			{
				if(Variables[i].xmlNode == null)
				{
					strPath = "Parm[" + i + "]";
					xn = xmlMgr.CreateXmlNode(FunctionXmlNode, strPath);
					Variables[i].scriptMgr = this.scriptMgr;
					Variables[i].xmlNode = xn;
				}
				Variables[i].RefreshXmlValues();

			}
			RetStruct.scriptMgr = this.scriptMgr;
			RetStruct.xmlNode = xmlMgr.CreateXmlNode(
				FunctionXmlNode,
				"Return");

			RetStruct.RefreshXmlValues();
		}

		#endregion


		/// <summary>
		/// Deletes the node only while XML updating is allowed, then detaches arguments and return
		/// value from their manager and nodes in either case.
		/// </summary>
		internal void CleanUpFunction()
		{
			if(UpdateXml)
				xmlMgr.DeleteXmlNode(FunctionXmlNode);
			FunctionXmlNode = null;

			for(int i = 0; i < Variables.Count; i++)
			{
				Variables[i].scriptMgr = null;
				Variables[i].xmlNode = null;
			}
			RetStruct.scriptMgr = null;
			RetStruct.xmlNode = null;
		}

		private void Variables_OnParameterAdd_Event(int nIndex)
		{
			UpdateValue(nIndex);
		}

		private void Variables_OnParameterUpdate_Event(int nIndex)
		{
			UpdateValue(nIndex);
		}

		/// <summary>
		/// A Store argument is replaced in its slot by a clone marked Extract, so the object that
		/// was added leaves the collection. When XML updating is on, a missing node is created as
		/// Parm[index] before the values are written.
		/// </summary>
		private void UpdateValue(int nIndex)
		{
			Variables[nIndex].scriptMgr = this.scriptMgr;
			if(Variables[nIndex].Store)
			{
				ValueStruct vs = Variables[nIndex].Clone();
				Variables.RemoveAt(nIndex);
				Variables.Insert(nIndex, vs);
				Variables[nIndex].Extract = true;
			}
			if(UpdateXml)
			{
				if(Variables[nIndex].xmlNode == null)
					Variables[nIndex].xmlNode = xmlMgr.CreateXmlNode(FunctionXmlNode, "Parm[" + nIndex + "]");
				Variables[nIndex].RefreshXmlValues();
			}
		}

		#endregion

		#endregion
		
		/// <summary>
		/// Equals and GetHashCode keep base reference semantics, while == compares resolved
		/// members.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals (obj);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
	}
}
