using System;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using System.Collections;

using WebAutomationReferences;


namespace nsTypesCollection
{
	/// <summary>
	/// Summary description for TypeStruct.
	/// </summary>
	public class TypeStruct
	{
		/// <summary>
		/// Wraps one type-handler control and reaches its members by name through reflection. A
		/// control only needs to define the members it supports; the others fall back below.
		/// </summary>
		System.Windows.Forms.Control m_myControl = null;
		public System.Windows.Forms.Control CurrentUserControlType
		{
			get	{ return m_myControl; }
			set	{ m_myControl = value; }
		}

		string m_strFilename = "";
		public string Filename
		{
			get	{ return m_strFilename; }
			set	{ m_strFilename = Common.Parser.GoodString(value); }
		}

		public string type
		{
			get 
			{
				// With no control, type, BaseType and Description are all empty strings. Every
				// result is passed through GoodString.
				if(CurrentUserControlType == null)
					return "";
				return Common.Parser.GoodString(Common.Common.GetControlPropertyValue(CurrentUserControlType, "type"));
			}
		}
		public string BaseType
		{
			get 
			{
				if(CurrentUserControlType == null)
					return "";
				return Common.Parser.GoodString(Common.Common.GetControlPropertyValue(CurrentUserControlType, "BaseType"));
			}
		}
		public string TypeDescription
		{
			get 
			{
				// This falls back to type, which is also the empty string when there is no
				// control.
				if(CurrentUserControlType == null)
					return type;
				return Common.Parser.GoodString(Common.Common.GetControlPropertyValue(CurrentUserControlType, "TypeDescription"));
			}
		}
		public string Description
		{
			get 
			{	
				if(CurrentUserControlType == null)
					return ""; 
				return Common.Parser.GoodString(Common.Common.GetControlPropertyValue(CurrentUserControlType, "Description")); 
			}
		}

		public mshtml.HTMLDocument BaseHtmlDoc
		{
			set	{ Common.Common.SetControlPropertyValue(CurrentUserControlType, "BaseHtmlDoc", value); }
		}

		public ValueStruct Value
		{
			get	{ return (ValueStruct)Common.Common.GetControlPropertyValue(CurrentUserControlType, "Value"); }
			set	{ Common.Common.SetControlPropertyValue(CurrentUserControlType, "Value", value); }
		}

		string m_GetLastError = "";
		public string GetLastError
		{
			get { return m_GetLastError; }
		}
		private void SetLastError(string strErrMgr)
		{
			m_GetLastError = strErrMgr;
		}

		public string GetDescription(object obj, string strFormat)
		{
			// A missing CreateDescription gives null, so callers can tell "not supported" apart
			// from a real description. GetAlt and GetStyle follow the same rule.
			if(!Common.Common.MethodExists(CurrentUserControlType, "CreateDescription"))
				return null;

			return (string)Common.Common.InvokeMethod(CurrentUserControlType, "CreateDescription", new object[]{obj, strFormat});
		}
		public string GetAlt(object obj, string strFormat)
		{
			if(!Common.Common.MethodExists(CurrentUserControlType, "CreateAlt"))
				return null;
			
			return (string)Common.Common.InvokeMethod(CurrentUserControlType, "CreateAlt", new object[]{obj, strFormat});
		}
		public string GetStyle(object obj, string strFormat)
		{
			if(!Common.Common.MethodExists(CurrentUserControlType, "Style"))
				return null;
			
			return (string)Common.Common.InvokeMethod(CurrentUserControlType, "Style", new object[]{obj, strFormat});
		}

		/// <summary>
		/// ApplyFormat
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="strFromType">Type that obj is is</param>
		/// <param name="strToType">Type that you would like obj to be made to follow</param>
		/// <param name="strFormat">This is pertanent to the type.  I am not sure if this is useful</param>
		/// <returns>will contain the obj that was has been changed to be similar to the ToType</returns>
		/// <returns>Returns true if the option was applied correctly.  False if the type did not support it.</returns>
		public bool ApplyFormat(object obj, string strFromType, string strToType, string strFormat, out object objReturn)
		{
			object tag = null;
			return ApplyFormat(obj, strFromType, strToType, strFormat, ref tag, out objReturn);
		}

		/// <summary>
		/// ApplyFormat
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="strFromType">Type that obj is is</param>
		/// <param name="strToType">Type that you would like obj to be made to follow</param>
		/// <param name="strFormat">This is pertanent to the type.  I am not sure if this is useful</param>
		/// <returns>will contain the obj that was has been changed to be similar to the ToType</returns>
		/// <returns>Returns true if the option was applied correctly.  False if the type did not support it.</returns>
		public bool ApplyFormat(object obj, string strFromType, string strToType, string strFormat, ref object Tag, out object objReturn)
		{
			// objReturn is set to null first, so a failed call yields null. Tag is passed inside a
			// new argument array that is never read back, so the caller's Tag is not updated by
			// the handler.
			objReturn = null;
			try
			{
				objReturn = Common.Common.InvokeMethod(CurrentUserControlType, "ApplyFormat", new object[]{obj, strFromType, strToType, strFormat, Tag});
			}
			catch(Exception e)
			{
				SetLastError(e.ToString());
				return false;
			}
			return true;
		}
		public bool SupportedTypes(string strType)
		{
			// Any failure, including no control or no SupportedTypes method, is reported as not
			// supported.
			try
			{
				return (bool)Common.Common.InvokeMethod(CurrentUserControlType, "SupportedTypes", new object[]{strType});
			}
			catch
			{
			}
			return false;
		}

		#region
		public bool SetXmlValue(ValueStruct valueStruct)
		{
			object strNewVal;
			// The value's own type handler must report the same base type as this handler. That is
			// what lets ctrlTextArea, with base type System.String, pass its values to the
			// System.String handler.
			if(valueStruct.objTypeStruct.BaseType != BaseType)
				throw new ArgumentException("To be correct, you can only call this function if the object type of the Passed in ValueStruct of the current type.", "valueStruct");
			
			// The handler's own SetXmlValue is preferred. Otherwise the value is converted to a
			// string, first with the object's type handler and then with its format handler.
			if(Common.Common.MethodExists(CurrentUserControlType, "SetXmlValue"))
			{
				return (bool)Common.Common.InvokeMethod(CurrentUserControlType, "SetXmlValue", new object[]{valueStruct});
			}
			else
			{
				// ApplyFormat's result flag is checked. If conversion fails, nothing is written
				// and false is returned.
				bool bConverted;
				if(valueStruct.objTypeStruct.SupportedTypes("System.String"))
					bConverted = valueStruct.objTypeStruct.ApplyFormat(valueStruct.obj, valueStruct.objType, "System.String", null, out strNewVal);
				else if(valueStruct.FormatTypeStruct.SupportedTypes("System.String"))
					bConverted = valueStruct.FormatTypeStruct.ApplyFormat(valueStruct.obj, valueStruct.objType, "System.String", null, out strNewVal);
				else
					throw new Exception("Need to implement SetXmlValue for type '" + valueStruct.objType +"'. Or you can add the support for String and this function will take care of the rest for you.");
				if(!bConverted)
					return false;
				return valueStruct.xmlMgr.SetValue(valueStruct.xmlNode, "", (string)strNewVal);
			}
		}
		public object GetXmlValue(ValueStruct valueStruct)
		{
			string strOld;
			object objReturn = null;
			if(valueStruct.objTypeStruct.BaseType != BaseType)
				throw new ArgumentException("To be correct, you can only call this function if the object type of the Passed in ValueStruct of the current type.", "valueStruct");
			
			if(Common.Common.MethodExists(CurrentUserControlType, "GetXmlValue"))
			{
				return Common.Common.InvokeMethod(CurrentUserControlType, "GetXmlValue", new object[]{valueStruct});
			}
			else
			{
				// This mirrors SetXmlValue: it reads the stored string, then converts from
				// System.String to objType using the same handler order.
				strOld = (string)valueStruct.xmlMgr.GetValue(valueStruct.xmlNode, "", "");
				if(valueStruct.objTypeStruct.SupportedTypes("System.String"))
					valueStruct.objTypeStruct.ApplyFormat(strOld, "System.String", valueStruct.objType, null, out objReturn);
				else if(valueStruct.FormatTypeStruct.SupportedTypes("System.String"))
					valueStruct.FormatTypeStruct.ApplyFormat(strOld, "System.String", valueStruct.objType, null, out objReturn);
				else
					throw new Exception("Need to implement GetXmlValue for type '" + valueStruct.objType + "'. Or you can add the support for String and this function will take care of the rest for you.");
				return objReturn;
			}
		}
		#endregion

		/// <summary>
		/// Order of resolution: an extracted variable, then the handler's own GetValue, then a
		/// format-handler conversion from objType to type. A false return means GetLastError holds
		/// the reason.
		/// </summary>
		public bool GetValue(ValueStruct valueStruct, out object objReturn)
		{
			bool bRet = true;
			object tag = null;
			objReturn = null;
			if(valueStruct.Extract)
			{
				ValueStruct foundValueStruct;
				if(!CommonOTTView.GetExtractValue(valueStruct, out foundValueStruct))
				{
					SetLastError("Could not find variable '" + valueStruct.VariableName + "' within the " + valueStruct.ArrayLocation.ToString() + " parameter list.");
					bRet = false;
				}
				else if(valueStruct.type == "WebAutomationReferences.ValueStruct")
				{
					// When the type is 'WebAutomationReferences.ValueStruct', we want to create a 
					// ValueStruct structure to pass back to the parent object.  We no longer
					// want to evaluate the structure within this object.
					objReturn = foundValueStruct;
				}
				else if(foundValueStruct.type == valueStruct.type && foundValueStruct.FormatType == valueStruct.FormatType)
				{
					// Matching type and format means the found value is taken as is, with no
					// conversion.
					objReturn = foundValueStruct.GetValue;
				}
				else if(
					valueStruct.FormatTypeStruct.SupportedTypes(foundValueStruct.type) && 
					valueStruct.FormatTypeStruct.SupportedTypes(valueStruct.type))
				{
					// The format handler must accept both the found type and the requested type
					// before a conversion is attempted.
					bRet = valueStruct.FormatTypeStruct.ApplyFormat(foundValueStruct.GetValue, foundValueStruct.type, valueStruct.type, valueStruct.Format, out objReturn);
				}
				else
				{
					SetLastError("Type '" + valueStruct.FormatTypeStruct + "' does not support convertion from type '" + foundValueStruct.type + "' to '" + valueStruct.type + "'.");
					bRet = false;
				}
			}
			else if(Common.Common.MethodExists(CurrentUserControlType, "GetValue"))
			{
				try
				{
					objReturn = Common.Common.InvokeMethod(CurrentUserControlType, "GetValue", new object[]{valueStruct});
				}
				catch(Exception e)
				{
					SetLastError(e.ToString());
					bRet = false;
				}
			}
			else if(
				valueStruct.FormatTypeStruct.SupportedTypes(valueStruct.objType) && 
				valueStruct.FormatTypeStruct.SupportedTypes(valueStruct.type))
			{
				tag = valueStruct.Tag;
				// valueStruct.Tag is passed in and written back. Because of how ApplyFormat passes
				// Tag, the value written back is the one that went in.
				bRet = valueStruct.FormatTypeStruct.ApplyFormat(valueStruct.obj, valueStruct.objType, valueStruct.type, valueStruct.Format, ref tag, out objReturn);
				valueStruct.Tag = tag;
			}
			else
			{
				SetLastError("Type '" + valueStruct.FormatTypeStruct + "' does not support convertion from type '" + valueStruct.objType + "' to '" + valueStruct.type + "'. Within GetValue.");
				bRet = false;
			}
			return bRet;
		}

		#region Constructors
		#endregion
	}
	/// <summary>
	///  Summary description for Types Collection
	/// </summary>
	public class TypesCollection : CollectionBase
	{
		/// <summary>
		/// Typed list of type handlers. Lookups by type name are linear and the first match wins,
		/// so a duplicate type name hides any later entry.
		/// </summary>
		public TypeStruct this[int index]
		{
			get	{ return ((TypeStruct)List[index]); }
			set	{ List[index] = value; }
		}
		/// <summary>
		/// Adds an instance of type <see cref="TypeStruct"/> to the end of this <see cref="TypesCollection"/>.
		/// </summary>
		/// <param name="value">The <see cref="TypeStruct"/> to be added to the end of this <see cref="TypesCollection"/>.</param>
		/// <returns>The index at which the <see cref="TypeStruct"/> was added to the list.</returns>
		public int Add(TypeStruct value)
		{
			int iRet = 0;
			iRet = List.Add(value);
			return iRet;
		}
		/// <summary>
		/// Returns -1 when no entry matches. Each entry's type is read through reflection on every
		/// call.
		/// </summary>
		public int FindTypeStruct(string strType)
		{
			for(int i=0; i< List.Count; i++)
			{
				if(((TypeStruct)List[i]).type == strType)
					return i;
			}
			return -1;
		}
		/// <summary>
		/// Returns null when no entry matches. Callers such as ctrlTextArea use the result without
		/// checking.
		/// </summary>
		public TypeStruct GetTypeStruct(string strType)
		{
			for(int i=0; i< List.Count; i++)
			{
				if(((TypeStruct)List[i]).type == strType)
					return ((TypeStruct)List[i]);
			}
			return null;
		}
		public int IndexOf(TypeStruct value)
		{
			return(List.IndexOf(value));
		}
		public void Insert(int index, TypeStruct value)
		{
			List.Insert(index, value);
		}
		public void Remove(TypeStruct value)
		{
			// A value that is not in the list throws ArgumentException.
			int index = List.IndexOf(value);

			// Weird.  If it didn't find it, about. It should have found it.
			if(index < 0)
				throw new ArgumentException("Value is not within the collection.", "value");

			List.Remove(value);
		}
		public void RemoveAt(int Index)
		{
			// This goes through Remove, which removes the first equal entry. With duplicates, that
			// entry may not be the one at Index.
			Remove((TypeStruct)List[Index]);
		}
		public void Clear()
		{
			// Entries are removed one at a time so each removal runs the checks. This method hides
			// CollectionBase.Clear, so a call through a CollectionBase reference runs the base
			// version instead.
			while(List.Count>0)
				RemoveAt(0);
		}
		public bool Contains(TypeStruct value)
		{
			return List.Contains(value);
		}
		#region Events

		/// <summary>
		/// OnUpdatedTypeStruct_Event
		/// </summary>
		/// <param name="myTypeStruct"></param>
		private void OnUpdatedTypeStruct_Event(TypeStruct myTypeStruct)
		{}


		#endregion

		#region CollectionBase Overrides
		/// <summary>
		/// These checks reject anything that is not a TypeStruct, including null, even when it
		/// arrives through the non-generic IList.
		/// </summary>
		protected override void OnInsert(int index, object value)
		{
			if (!(value is TypeStruct))
				throw new ArgumentException("value must be of type TypeStruct.", "value");
		}
		protected override void OnRemove(int index, object value)
		{
			if (!(value is TypeStruct))
				throw new ArgumentException("value must be of type TypeStruct.", "value");
		}
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			if (!(newValue is TypeStruct))
				throw new ArgumentException("newValue must be of type TypeStruct.", "newValue");
		}
		protected override void OnValidate(object value)
		{
			if (!(value is TypeStruct))
				throw new ArgumentException("value must be of type TypeStruct.");
		}
		#endregion
	}
}
