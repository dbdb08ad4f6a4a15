/*
 * Holds one typed script value and can bind it to an XML node owned by a ScriptMgr's XmlMgr,
 * loading its type, format, flags and value from the node's attributes. Three type strings
 * cascade: FormatType falls back to objType, and objType falls back to type. Each resolves through
 * Globals.g_TypesCollection to a TypeStruct that converts, describes and serializes the value.
 * Assigning obj checks its runtime type against objType. Setters write back to the node only while
 * RefreshXmlValues raises the write flag, so loading never rewrites the node, and RefreshXmlValues
 * is the call that pushes in-memory state out.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using Common;

namespace WebAutomationReferences {
	/// <summary>
	/// An instance is either a plain typed value or, with Extract set, a reference to another
	/// variable named by VariableName. The Store and Extract setters keep those two flags mutually
	/// exclusive.
	/// </summary>
	public class ValueStruct {
		#region Const Strings

		/// <summary>
		/// Type-name strings matched by VerifyType and Style. HtmlElementStruct uses the nested
		/// '+BASE' form, and TextArea is a bare name that is checked as a string.
		/// </summary>
		public struct SupportedValues {
			public const string Unknown = "";
			public const string Boolean = "System.Boolean";
			public const string String = "System.String";
			public const string Integer = "System.Int32";
			public const string Date = "System.DateTime";
			public const string Object = "System.Object";
			public const string objArrayList = "System.Collections.ArrayList";
			public const string HtmlElementStruct = "WebAutomationReferences.HtmlElementStruct+BASE";
			public const string mshtml_IHtmlElement = "mshtml.IHTMLElement";
			public const string TextArea = "TextArea";
			public const string ValStruct = "WebAutomationReferences.ValueStruct";
		}

		public struct XmlStrings {
			public const string Function = "Function";
			public const string Variable = "Variable";
			public const string ReturnVariable = "ReturnVariable";
			public const string Error = "Error";
			public const string Description = "Description";
		}

		/// <summary>
		/// Persisted by name in the From attribute. None is written as no attribute at all.
		/// </summary>
		public enum enArrayLocation : int {
			None = -1,
			Local = 0,
			Script = 1,
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Master switch for write-back, combined in UpdateXml with a reachable xmlMgr and a bound
		/// node. It is raised only for the span of RefreshXmlValues.
		/// </summary>
		private bool m_bUpdateXml = false;
		private string m_GetLastError = "";

		private bool m_bStore = false;
		private bool m_bExtract = false;
		private bool m_bRunOnce = false;

		private ScriptMgr m_ScriptMgr = null;
		private XmlNode m_XmlNode = null;

		private object m_obj = null;
		/// <summary>
		/// Cache that GetValue consults when RunOnce is set; LoadStructure clears it on every load.
		/// </summary>
		private object m_objLastGetValueReturn = null;
		private object m_Tag = null;

		private string m_strType = "";
		private string m_strobjType = "";
		private string m_strFormatType = "";
		private string m_strFormat = "";
		private string m_strDescription = "";

		private enArrayLocation m_ArrayLocation = enArrayLocation.None;
		private string m_strName = "";
		private string m_strVarName = "";

		/// <summary>
		/// Cached TypeStruct lookups. The obj and format caches are revalidated against the current
		/// type strings on each read; m_TypeStruct is never revalidated, and Clear does not reset
		/// it.
		/// </summary>
		private nsTypesCollection.TypeStruct m_TypeStruct = null;
		private nsTypesCollection.TypeStruct m_objTypeStruct = null;
		private nsTypesCollection.TypeStruct m_FormatTypeStruct = null;

		#endregion

		#region Public Props

		#region string - Description -  Read/Write

		public string Description {
			get { return m_strDescription; }
			set { m_strDescription = value; }
		}

		#endregion

		#region string - Text - Readonly

		/// <summary>
		/// For a reference, returns the variable name, or 'NotSet' when it is empty. Otherwise it
		/// tries a description of obj converted to FormatType, then the null label, then a String
		/// conversion through FormatTypeStruct, then through objTypeStruct, and finally an error
		/// label. Each stage moves on when its conversion fails or yields null.
		/// </summary>
		public string Text {
			get {
				string strReturn = "";
				object ReturnValue = null;

				if (Extract == true) {
					if (VariableName.Length > 0)
						strReturn = VariableName;
					else
						strReturn = "NotSet";
				} else {
					// This asks whether the format TypeStruct accepts the obj's type as input, not
					// its own type.
					if (FormatTypeStruct.SupportedTypes(objType) == true && FormatTypeStruct.ApplyFormat(obj, objType, FormatType, null, out ReturnValue) == true) {
						if ((strReturn = FormatTypeStruct.GetDescription(ReturnValue, Format)) != null)
							return strReturn;
					}

					// The null test comes after the description attempt, so a format type gets the
					// chance to describe a null value.
					if (obj == null) {
						strReturn = "null (No Value)";
					} else {
						if (FormatTypeStruct.SupportedTypes(SupportedValues.String) && FormatTypeStruct.ApplyFormat(obj, objType, SupportedValues.String, Format, out ReturnValue) == true) {
							if ((strReturn = (string)ReturnValue) != null)
								return strReturn;
						}

						if (objTypeStruct.SupportedTypes(SupportedValues.String) && objTypeStruct.ApplyFormat(obj, objType, SupportedValues.String, Format, out ReturnValue) == true) {
							if ((strReturn = (string)ReturnValue) != null)
								return strReturn;
						}

						strReturn = "Had a problem generating Text";
					}
				}

				return strReturn;
			}
		}

		#endregion

		#region string - Alt - Readonly

		/// <summary>
		/// For a reference, the target is resolved through CommonOTTView.GetExtractValue and used
		/// in place of this instance; a target that is itself a reference throws.
		/// </summary>
		public string Alt {
			get {
				object ReturnValue;
				string strReturn = "";
				ValueStruct myValStruct = this;

				if (Extract) {
					if (CommonOTTView.GetExtractValue(this, out myValStruct) == false)
						return "Referenced variable could not be found.";

					if (myValStruct.Extract == true)
						throw new Exception("A referenced variable is also references, this is not supported.");

					// When the target's own TypeStruct gives no alt, the target goes through the
					// generic path below.
					if ((strReturn = myValStruct.objTypeStruct.GetAlt(myValStruct.obj, myValStruct.Format)) != null)
						return strReturn;
				}

				if (myValStruct.FormatTypeStruct.SupportedTypes(myValStruct.objType) == true && myValStruct.FormatTypeStruct.ApplyFormat(myValStruct.obj, myValStruct.objType, myValStruct.FormatType, null, out ReturnValue) == true && (strReturn = myValStruct.FormatTypeStruct.GetAlt(ReturnValue, myValStruct.Format)) != null) {
					//Do nothing
				} else if (myValStruct.obj == null) {
					strReturn = "null (No Value)";
				} else {
					// Unlike in Text, these String fallbacks are exclusive. If FormatTypeStruct
					// supports String but its conversion fails, objTypeStruct is not tried, and
					// the value left by earlier steps (possibly empty or null) is returned.
					if (myValStruct.FormatTypeStruct.SupportedTypes(SupportedValues.String) == true) {
						if (myValStruct.FormatTypeStruct.ApplyFormat(myValStruct.obj, myValStruct.objType, SupportedValues.String, myValStruct.Format, out ReturnValue) == true)
							strReturn = (string)ReturnValue;
					} else if (myValStruct.objTypeStruct.SupportedTypes(SupportedValues.String) == true) {
						if (myValStruct.objTypeStruct.ApplyFormat(myValStruct.obj, myValStruct.objType, SupportedValues.String, myValStruct.Format, out ReturnValue) == true)
							strReturn = (string)ReturnValue;
					} else
						strReturn = "Had a problem creating alt";
				}

				return strReturn;
			}
		}

		#endregion

		#region string - Style - Readonly

		public string Style {
			get {
				string strReturn = null;
				
				if (Extract == true) {
					return "Variable";
				} else {
					strReturn = objTypeStruct.GetStyle(obj, Format);

					if (strReturn == null) {
						// The fallback switches on the declared type, not on objType.
						switch (type) {
							case SupportedValues.Boolean:
								strReturn = "Boolean";
								break;
							case SupportedValues.HtmlElementStruct:
								strReturn = "HtmlElm";
								break;
							default:
								strReturn = "Default";
								break;
						}
					}
				}

				return strReturn;
			}
		}

		#endregion

		#region string - GetLastError- Readonly
		public string GetLastError {
			get { return m_GetLastError; }
		}
		#endregion

		#region string - objAlt - Readonly

		/// <summary>
		/// Reads the alt straight from objTypeStruct, without the reference resolution or format
		/// conversion that Alt does.
		/// </summary>
		public string objAlt {
			get {
				string strReturn = "";

				strReturn = objTypeStruct.GetAlt(obj, Format);

				return strReturn;
			}
		}

		#endregion

		#region Object - Tag - Read/Write

		public object Tag {
			get { return m_Tag; }
			set { m_Tag = value; }
		}

		#endregion

		#region object - obj - Read/Write

		public object obj {
			get { return m_obj; }
			// m_obj is assigned before VerifyType runs, so it keeps the new value even if the
			// check throws.
			set {
				m_obj = value;
				VerifyType();

				if(UpdateXml == false)
					return;

				// A null value is recorded as an empty node value plus an Empty attribute, which
				// makes LoadStructure skip deserializing. A non-null value is serialized by its
				// objTypeStruct.
				if (m_obj == null) {
					xmlMgr.SetValue(xmlNode, "", null);
					xmlMgr.SetAttributeValue(xmlNode, "Empty", bool.TrueString);
				} else {
					xmlMgr.RemoveAttributeValue(xmlNode, "Empty");
					objTypeStruct.SetXmlValue(this);
				}
			}
		}

		#endregion

		#region object - GetValue - Readonly

		public object GetValue {
			get {
				object objReturn = null;

				// Only a non-reference with RunOnce returns the cached result. A null result is
				// never served from cache, because it fails the non-null test and is recomputed on
				// each call.
				if (RunOnce && Extract == false && LastGetValueReturn != null) {
					objReturn = LastGetValueReturn;
					return objReturn;
				}

				// On failure, the TypeStruct's error text is recorded for GetLastError, or a
				// generic one when it gave none. The cache is left unchanged.
				if (objTypeStruct.GetValue(this, out objReturn) == false) {
					if(objTypeStruct.GetLastError.Length > 0)
						SetLastError(objTypeStruct.GetLastError);
					else
						SetLastError("Had a problem Getting Value. Returned value is null and this should never happen unless there was a problem. Error message string was not set and it should have been.");
					return null;
				}

				LastGetValueReturn = objReturn;

				return objReturn;
			}
		}

		#endregion

		#region object - LastGetValueReturn - Read/Write - 

		public object LastGetValueReturn {
			get { return m_objLastGetValueReturn; }
			set { m_objLastGetValueReturn = value; }
		}

		#endregion

		#region nsTypesCollection.TypeStruct - TypeStruct - Readonly - 

		public nsTypesCollection.TypeStruct TypeStruct {
			get {
				if (m_TypeStruct != null)
					return m_TypeStruct;

				// Resolved once from the declared type. An unknown type gets an empty TypeStruct
				// using the ctrlUnknown editor.
				m_TypeStruct = Globals.g_TypesCollection.GetTypeStruct(type);
				if (m_TypeStruct == null) {
					m_TypeStruct = new nsTypesCollection.TypeStruct();
					m_TypeStruct.CurrentUserControlType = new VariableEditor.ctrlUnknown();
				}

				return m_TypeStruct;
			}
		}
		#endregion

		#region nsTypesCollection.TypeStruct - objTypeStruct - Readonly - 

		public nsTypesCollection.TypeStruct objTypeStruct {
			get {
				// Re-resolved whenever the cached struct's type no longer matches objType, for
				// instance after the objType setter runs.
				if (m_objTypeStruct != null && m_objTypeStruct.type == objType)
					return m_objTypeStruct;

				m_objTypeStruct = Globals.g_TypesCollection.GetTypeStruct(objType);
				if (m_objTypeStruct == null) {
					m_objTypeStruct = new nsTypesCollection.TypeStruct();
					m_objTypeStruct.CurrentUserControlType = new VariableEditor.ctrlUnknown();
				}

				return m_objTypeStruct;
			}
		}
		#endregion

		#region nsTypesCollection.TypeStruct - FormatTypeStruct - Readonly - 

		public nsTypesCollection.TypeStruct FormatTypeStruct {
			get {
				// Same revalidation as objTypeStruct, keyed on the effective FormatType.
				if (m_FormatTypeStruct != null && m_FormatTypeStruct.type == FormatType)
					return m_FormatTypeStruct;

				m_FormatTypeStruct = Globals.g_TypesCollection.GetTypeStruct(FormatType);
				if (m_FormatTypeStruct == null) {
					m_FormatTypeStruct = new nsTypesCollection.TypeStruct();
					m_FormatTypeStruct.CurrentUserControlType = new VariableEditor.ctrlUnknown();
				}

				return m_FormatTypeStruct;
			}
		}
		#endregion

		#region string - type - readonly

		public string type {
			get { return m_strType; }
		}

		#endregion

		#region string - objType - read/write

		public string objType {
			get {
				// An empty objType falls back to the declared type.
				if (m_strobjType != null && m_strobjType.Length > 0)
					return m_strobjType;
				else
					return type;
			}
			set {
				m_strobjType = Parser.GoodString(value);
				// Re-checks the current obj against the new type, so this can throw when a value
				// of a different type is already set.
				VerifyType();

				if (UpdateXml) {
					// Any name beginning with WebAutomationReferences.HtmlElementStruct is
					// persisted as the '+BASE' constant.
					if (m_strobjType.Length == 0)
						xmlMgr.RemoveAttributeValue(xmlNode, "objType");
					else if (m_strobjType.StartsWith("WebAutomationReferences.HtmlElementStruct"))
						xmlMgr.SetAttributeValue(xmlNode, "objType", SupportedValues.HtmlElementStruct);
					else
						xmlMgr.SetAttributeValue(xmlNode, "objType", m_strobjType);
				}
			}
		}

		#endregion

		#region string - FormatType - read/write
		public string FormatType {
			get {
				// Completes the chain FormatType → objType → type. For example, with type
				// 'System.Int32' and neither override set, this returns 'System.Int32'.
				if (m_strFormatType != null && m_strFormatType.Length > 0)
					return m_strFormatType;
				else
					return objType;
			}
			set {
				// Unlike objType, changing the format type does not re-check obj.
				m_strFormatType = Parser.GoodString(value);

				if (UpdateXml) {
					if (m_strFormatType.Length == 0)
						xmlMgr.RemoveAttributeValue(xmlNode, "FormatType");
					else
						xmlMgr.SetAttributeValue(xmlNode, "FormatType", m_strFormatType);
				}
			}
		}
		#endregion

		#region string - Format - read/write

		/// <summary>
		/// Stored in its XML-escaped form and unescaped on read. Clone copies the unescaped value
		/// through this setter.
		/// </summary>
		public string Format {
			get { return XmlHelper.RevertXmlSafeStr(m_strFormat); }
			set {
				m_strFormat = XmlHelper.XmlSafeStr(Parser.GoodString(value));

				if (UpdateXml) {
					if (m_strFormat.Length == 0)
						xmlMgr.RemoveAttributeValue(xmlNode, "Format");
					else
						xmlMgr.SetAttributeValue(xmlNode, "Format", m_strFormat);
				}
			}
		}

		#endregion

		#region bool - RunOnce - Read/Write

		public bool RunOnce {
			get { return m_bRunOnce; }
			set {
				m_bRunOnce = value;

				if (UpdateXml) {
					// RunOnce is stored only when true, so an absent attribute reads back as
					// LoadStructure's default of false.
					if (m_bRunOnce)
						xmlMgr.SetAttributeValue(xmlNode, "RunOnce", m_bRunOnce);
					else
						xmlMgr.RemoveAttributeValue(xmlNode, "RunOnce");
				}
			 }
		}

		#endregion

		#region bool - Extract - Read/Write

		public bool Extract {
			get { return m_bExtract; }
			set {
				m_bExtract = value;
				// Clearing Store through its setter does not recurse, because Extract is already
				// true. The shared Special attribute is removed only when neither flag is set.
				if (m_bExtract && Store)
					Store = false;

				if (UpdateXml) {
					if (m_bExtract)
						xmlMgr.SetAttributeValue(xmlNode, "Special", "Extract");
					else if (!Store)
						xmlMgr.RemoveAttributeValue(xmlNode, "Special");
				}
			}
		}

		#endregion

		#region bool - Store - Read/Write

		public bool Store {
			get { return m_bStore; }
			set {
				m_bStore = value;
				// Mirrors Extract. Setting one flag true clears the other, and the flag being set
				// writes last, so Special ends up holding its name.
				if (m_bStore && Extract)
					Extract = false;

				if (UpdateXml) {
					if (m_bStore)
						xmlMgr.SetAttributeValue(xmlNode, "Special", "Store");
					else if (Extract == false)
						xmlMgr.RemoveAttributeValue(xmlNode, "Special");
				}
			}
		}

		#endregion

		#region enArrayLocation - ArrayLocation - Read/Write

		public enArrayLocation ArrayLocation {
			get { return m_ArrayLocation; }
			set {
				m_ArrayLocation = value;

				if (UpdateXml) {
					// ArrayLocation, Name and VariableName address the node through the XPath
					// string rather than the XmlNode.
					if (m_ArrayLocation != enArrayLocation.None)
						xmlMgr.SetAttributeValue(XPath, "From", ((enArrayLocation)m_ArrayLocation).ToString());
					else
						xmlMgr.RemoveAttributeValue(XPath, "From");
				}
			}
		}

		#endregion

		#region string - Name - Read/Write

		public string Name {
			get { return m_strName; }
			set {
				m_strName = Parser.GoodString(value);

				if (UpdateXml) {
					if (m_strName.Length > 0)
						xmlMgr.SetAttributeValue(XPath, "Name", m_strName);
					else
						xmlMgr.RemoveAttributeValue(XPath, "Name");
				}
			}
		}

		#endregion

		#region string - VariableName - Read/Write

		public string VariableName {
			get { return m_strVarName; }
			set {
				m_strVarName = Parser.GoodString(value);

				if (UpdateXml) {
					if (m_strVarName.Length > 0)
						xmlMgr.SetAttributeValue(XPath, "VariableName", m_strVarName);
					else
						xmlMgr.RemoveAttributeValue(XPath, "VariableName");
				}
			}
		}

		#endregion

		#region XmlMgr - xmlMgr - Readonly - 

		public XmlMgr.XmlMgr xmlMgr {
			get {
				// A null xmlMgr keeps UpdateXml false, so an unbound instance never writes XML.
				if (scriptMgr == null)
					return null;

				return scriptMgr.xmlMgr;
			}
		}

		#endregion

		#region ScriptMgr - scriptMgr - Read/Write - 

		public ScriptMgr scriptMgr {
			get { return m_ScriptMgr; }
			set { m_ScriptMgr = value; }
		}

		#endregion

		#region XmlNode - xmlNode - Read/Write - 

		public XmlNode xmlNode {
			get { return m_XmlNode; }
			set { m_XmlNode = value;}
		}

		#endregion

		#region string - XPath - Readonly - 

		public string XPath {
			get {
				// Returns an empty string when unbound; otherwise the node's path with a trailing
				// slash.
				if (m_XmlNode == null)
					return "";
				else
					return XmlHelper.CreateXPath(m_XmlNode, null) + "/";
			}
		}

		#endregion

		#endregion

		#region Private Prop Funcs

		private bool UpdateXml {
			get {
				if (m_bUpdateXml == true && xmlMgr != null && m_XmlNode != null)
					return true;

				return false;
			}
		}

		#endregion

		#region Private Prop Funcs
		/// <summary>
		/// Normalizes through Globals.TypeFriendly and drops the cached objTypeStruct so it is
		/// looked up again. m_TypeStruct is not cleared here.
		/// </summary>
		private void SetType(string strType) {
			m_objTypeStruct = null;
			m_strType = Globals.TypeFriendly(Parser.GoodString(strType));

			if (UpdateXml) {
				if (m_strType.Length == 0)
					xmlMgr.RemoveAttributeValue(xmlNode, "Type");
				else if (type.StartsWith("WebAutomationReferences.HtmlElementStruct"))
					xmlMgr.SetAttributeValue(xmlNode, "Type", SupportedValues.HtmlElementStruct);
				else
					xmlMgr.SetAttributeValue(xmlNode, "Type", m_strType);
			}
		}

		private void VerifyType() {
			// No check is made while obj is null or no type is known.
			if (obj == null || objType == "")
				return;

			string TypeVerify = objType;
			// Every mshtml.* type name is checked as IHTMLElement.
			if (TypeVerify.StartsWith("mshtml."))
				TypeVerify = SupportedValues.mshtml_IHtmlElement;

			switch (TypeVerify) {
				case SupportedValues.String:
				case SupportedValues.TextArea:
					if (obj is System.String == false)
						throw new Exception("Object is of type '" + obj.GetType().ToString() + "' when it was suppose to be '" + type + "'");
					break;
				case SupportedValues.Integer:
					if (obj is System.Int32 == false)
						throw new Exception("Object is of type '" + obj.GetType().ToString() + "' when it was suppose to be '" + type + "'");
					break;
				case SupportedValues.Boolean:
					if (obj is System.Boolean == false)
						throw new Exception("Object is of type '" + obj.GetType().ToString() + "' when it was suppose to be '" + type + "'");
					break;
				case SupportedValues.Date:
					if (obj is System.DateTime == false)
						throw new Exception("Object is of type '" + obj.GetType().ToString() + "' when it was suppose to be '" + type + "'");
					break;
				case SupportedValues.HtmlElementStruct:
					if (obj is HtmlElementStruct.BASE == false)
						throw new Exception("Object is of type '" + obj.GetType().ToString() + "' when it was suppose to be '" + type + "'");
					break;
				case SupportedValues.mshtml_IHtmlElement:
					try {
						if (obj is mshtml.IHTMLElement == false)
							throw new Exception("Object is of type '" + obj.GetType().ToString() + "' when it was suppose to be '" + type + "'");
					} catch {
						break;
					}
					break;
				case SupportedValues.objArrayList:
					if (obj is System.Collections.ArrayList == false)
						throw new Exception("Object is of type '" + obj.GetType().ToString() + "' when it was suppose to be '" + type + "'");
					break;
				// Object and System.__ComObject accept any value. Any objType not listed in this
				// switch throws.
				case SupportedValues.Object:
					break;
				case SupportedValues.ValStruct:
					if (obj is ValueStruct == false)
						throw new Exception("Object is of type '" + obj.GetType().ToString() + "' when it was suppose to be '" + type + "'");
					break;
				case "System.__ComObject":
					break;
				default:
					throw new Exception("Type '" + objType + "' is not supported. Object is of type '" + obj.GetType().ToString() + "'");
			}
		}

		private void SetLastError(string strErrorMsg) {
			m_GetLastError = Parser.GoodString(strErrorMsg);
		}
		#endregion

		#region Public Funcs
		public void RefreshValue() {
			if (scriptMgr == null || xmlNode == null)
				return;

			// Store, Extract and ArrayLocation are reset directly because LoadStructure sets them
			// only when their attributes are present. Using the fields skips the setters'
			// cross-clearing and XML writes. LoadStructure always overwrites the other fields.
			m_obj = null;
			m_bStore = false;
			m_bExtract = false;
			m_ArrayLocation = enArrayLocation.None;
			LoadStructure(scriptMgr, xmlNode);
		}

		public void RefreshXmlValues() {
			if (xmlMgr == null || XPath == null)
				return;

			// Each property is assigned to itself so that its setter writes the attribute while
			// the flag is up. Errors are shown through Globals.ShowError rather than thrown, and
			// the flag is lowered afterwards.
			m_bUpdateXml = true;
			try {
				ArrayLocation = ArrayLocation;
				Extract = Extract;
				Store = Store;
				RunOnce = RunOnce;

				VariableName = VariableName;
				SetType(type);
				// This writes the effective value, making fallbacks explicit. With type
				// 'System.String' and no objType set, m_strobjType becomes 'System.String' and the
				// attribute is written; FormatType likewise takes objType.
				objType = objType;
				FormatType = FormatType;
				Format = Format;
				Name = Name;

				// obj is written last, so objTypeStruct already reflects the final objType when it
				// serializes.
				obj = obj;
			} catch (Exception e) {
				Globals.ShowError(e, "RefreshXmlValues");
			}
			m_bUpdateXml = false;
		}

		public ValueStruct Clone() {
			// The copy has no scriptMgr or node, so none of its setters write XML.
			ValueStruct myVal = new ValueStruct(type, null);
			// Raw fields are copied rather than the fallback getters, so an unset objType or
			// FormatType stays unset in the copy.
			myVal.objType = m_strobjType;

			myVal.Store = m_bStore;
			myVal.Extract = m_bExtract;
			myVal.RunOnce = m_bRunOnce;

			myVal.Name = m_strName;
			myVal.Description = m_strDescription;
			myVal.LastGetValueReturn = m_objLastGetValueReturn;
			myVal.Tag = m_Tag;
			myVal.FormatType = m_strFormatType;
			myVal.Format = Format;
			myVal.ArrayLocation = m_ArrayLocation;
			myVal.VariableName = m_strVarName;

			// The obj reference is assigned as is, after objType, so VerifyType checks it against
			// the copied type.
			myVal.obj = m_obj;

			return myVal;
		}
		#endregion

		#region ValueStruct Constructors

		public ValueStruct(string type, Object obj) {
			Clear();

			// Empty type is rejected.
			if (type == "")
				throw (new ArgumentException("You have to set the type to a value type"));

			// obj is nulled first so the type change runs no value check.
			this.obj = null;
			SetType(type);

			// At this point objType still falls back to type, so the value is checked against the
			// declared type. Setting objType on the next line checks it once more.
			this.obj = obj;
			objType = type;
		}

		public ValueStruct(ScriptMgr myScriptMgr, string strXPath) {
			Clear();

			LoadStructure(myScriptMgr, strXPath);
		}

		public ValueStruct(ScriptMgr myScriptMgr, XmlNode xmlNode) {
			Clear();

			LoadStructure(myScriptMgr, xmlNode, null);
		}

		public ValueStruct(ScriptMgr myScriptMgr, XmlNode xmlNode, string strXPath) {
			Clear();

			LoadStructure(myScriptMgr, xmlNode, strXPath);
		}

		/// <summary>
		/// Leaves the declared type, its cached TypeStruct, the write flag and the last error
		/// unchanged.
		/// </summary>
		public void Clear() {
			m_bStore = false;
			m_bExtract = false;
			m_bRunOnce = false;

			m_ScriptMgr = null;
			m_XmlNode = null;

			m_obj = null;
			m_objLastGetValueReturn = null;
			m_Tag = null;

			m_strobjType = "";
			m_strFormatType = "";
			m_strFormat = "";
			m_strDescription = "";
			m_ArrayLocation = enArrayLocation.None;
			m_strVarName = "";
			m_strName = "";
			m_objTypeStruct = null;
			m_FormatTypeStruct = null;
		}

		private bool LoadStructure(ScriptMgr myScriptMgr, XmlNode xmlNode, string strXPath) {
			Debug.Assert(myScriptMgr != null, "myScriptMgr Can not be null");
			Debug.Assert(myScriptMgr.xmlMgr != null, "myScriptMgr.xmlMgr Can not be null");

			// The node is resolved through xmlMgr.CreateXmlNode from the given node and XPath.
			XmlNode myXmlNode = myScriptMgr.xmlMgr.CreateXmlNode(xmlNode, strXPath);
			return LoadStructure(myScriptMgr, myXmlNode);
		}

		private bool LoadStructure(ScriptMgr scriptMgr, string strXPath) {
			XmlNode myXmlNode = scriptMgr.xmlMgr.CreateXmlNode(strXPath);
			return LoadStructure(scriptMgr, myXmlNode);
		}

		/// <summary>
		/// The write flag is off outside RefreshXmlValues, so these setters only fill fields.
		/// Returns false, leaving other fields as they were, when there is no node or no Type
		/// attribute.
		/// </summary>
		private bool LoadStructure(ScriptMgr myScriptMgr, XmlNode xmlNode) {
			bool bIsEmpty = false;
			string strSpecial = "";
			string strArrayLocation = "";

			Debug.Assert(myScriptMgr != null, "ScriptMgr can not be null");
			m_ScriptMgr = myScriptMgr;

			m_XmlNode = xmlNode;
			LastGetValueReturn = null;

			if (this.xmlNode == null)
				return false;

			// A missing Empty attribute means a value is expected.
			bIsEmpty = xmlMgr.GetAttributeValue(xmlNode, "Empty", false);

			SetType(xmlMgr.GetAttributeValue(xmlNode, "Type", ""));

			if (type == "")
				return false;

			Name = xmlMgr.GetAttributeValue(xmlNode, "Name", "");
			VariableName = xmlMgr.GetAttributeValue(xmlNode, "VariableName", "");
			FormatType = xmlMgr.GetAttributeValue(xmlNode, "FormatType", "");
			objType = xmlMgr.GetAttributeValue(xmlNode, "objType", "");
			Format = xmlMgr.GetAttributeValue(xmlNode, "Format", "");
			RunOnce = xmlMgr.GetAttributeValue(xmlNode, "RunOnce", false);

			// Only the exact texts 'Extract' and 'Store' set a flag; any other value leaves both
			// as they were.
			strSpecial = xmlMgr.GetAttributeValue(xmlNode, "Special", "");
			if (strSpecial == "Extract")
				Extract = true;
			else if (strSpecial == "Store")
				Store = true;

			strArrayLocation = xmlMgr.GetAttributeValue(xmlNode, "From", "");
			// 'Script' maps to Script and any other non-empty text maps to Local. Without the
			// attribute, the location is unchanged.
			if (strArrayLocation.Length != 0) {
				if (strArrayLocation == enArrayLocation.Script.ToString())
					ArrayLocation = enArrayLocation.Script;
				else
					ArrayLocation = enArrayLocation.Local;
			}

			if (bIsEmpty == false && myScriptMgr != null) {
				try {
					// objType is already loaded, so the right TypeStruct deserializes. A failure
					// here, including a type mismatch thrown by the obj setter's check, leaves obj
					// null.
					obj = objTypeStruct.GetXmlValue(this);
				} catch {
					obj = null;
				}
			} else {
				obj = null;
			}

			return true;
		}

		#endregion
	}
}
