using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using WebAutomationReferences;
using ElroLor;
using nsTypesCollection;

using mshtml;
using System.Diagnostics;

namespace VariableEditor
{
	/// <summary>
	/// Handler for values that are themselves ValueStruct objects. They are saved as a nested
	/// "ValueStruct" child of the value's XML node.
	/// </summary>
	public class ctrlValueStruct : System.Windows.Forms.UserControl
	{
		public event ThingsChanged_EventHandler ThingsChanged_Event;
	
		#region Class Specific Needs
		private System.Windows.Forms.Label label1;
		#endregion
	
		#region OTTValueTypeStruct Defaults
		
		#region Constructors
		#endregion
		
		#region Class Specific Members

		// Class Specific
		#endregion
		
		#region Members
		public string Description
		{
			get { return "Value struct."; }
		}
		public string type
		{
			get { return "WebAutomationReferences.ValueStruct"; }
		}
		public string BaseType
		{
			get { return type; }
		}
		public string TypeDescription
		{
			get { return "Value Structure"; }
		}

		ValueStructerCollection m_Script 	= null;
		ValueStructerCollection m_Local 	= null;
		public ValueStructerCollection Script
		{
			get { return m_Script; }
			set { m_Script = value; }
		}
		public ValueStructerCollection Local
		{
			get { return m_Local; }
			set { m_Local = value; }
		}


		ValueStruct m_ValueStruct	= null;
		public ValueStruct Value
		{
			get { return m_ValueStruct; }
			set 
			{ 
				m_ValueStruct = value;
				if(m_ValueStruct != null && m_ValueStruct.obj != null)
				{

				}
			}
		}
		HTMLDocument m_Doc = null;
		public HTMLDocument BaseHtmlDoc
		{
			set { m_Doc = value; }
		}
		bool m_bThingsHaveChanged	= false;
		public bool ThingsHaveChanged
		{
			get { return m_bThingsHaveChanged; }
			set 
			{ 
				m_bThingsHaveChanged = value; 
				// The event fires only when the flag is set to true, always with the fixed text
				// "Not Displayable". Setting it to false raises nothing.
				if(m_bThingsHaveChanged && ThingsChanged_Event != null)
					ThingsChanged_Event(m_bThingsHaveChanged, "Not Displayable");
			}
		}
		#endregion

		#region Events
		#endregion

		#region Functions
		// Copied from OTT.
		System.ComponentModel.Container components = null;

		public ctrlValueStruct()
		{
			InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "String:";
			// 
			// ctrlValueStruct
			// 
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ctrlValueStruct";
			this.Size = new System.Drawing.Size(256, 192);
			this.ResumeLayout(false);

		}
		#endregion

		#region Standard Value Functions
		/// <summary>
		/// GetValue
		/// </summary>
		/// <returns></returns>
		public object GetValue(ValueStruct valueStruct)
		{
			// The nested struct is returned as is, with no conversion. valueStruct must not be
			// null.
			object objReturn = valueStruct.obj;
			return objReturn;
		}
		#endregion

		#region XML Value Functions
		/// <summary>
		/// SetValue
		/// </summary>
		public bool SetXmlValue(ValueStruct valueStruct)
		{
			// Remove any child that we currently have.
			valueStruct.xmlMgr.DeleteXmlNode(valueStruct.xmlNode.FirstChild);

			// For a null obj, the node is left with no child, because the old child has already
			// been deleted above.
			if(valueStruct.obj == null)
				return true;

			// The nested struct gets this script manager and a new "ValueStruct" child node before
			// it refreshes, so it is bound to that node when RefreshXmlValues runs.
			if(valueStruct.objType == "WebAutomationReferences.ValueStruct")
			{
				((ValueStruct)valueStruct.obj).scriptMgr = valueStruct.scriptMgr;
				((ValueStruct)valueStruct.obj).xmlNode = valueStruct.xmlMgr.CreateXmlNode(valueStruct.xmlNode, "ValueStruct");
				((ValueStruct)valueStruct.obj).RefreshXmlValues();
			}
			else
			{
				// Debug.Assert only acts in debug builds. In release, any other objType falls
				// through and returns true with no child written.
				Debug.Assert(false, "Unknown Type for ValueStruct code.");
			}
			return true;
		}
		/// <summary>
		/// GetValue
		/// </summary>
		/// <returns></returns>
		public object GetXmlValue(ValueStruct valueStruct)
		{
			// "ValueStruct" matches the child element name that SetXmlValue creates.
			object objReturn = new ValueStruct(valueStruct.scriptMgr, valueStruct.xmlNode, "ValueStruct");
			return objReturn;
		}
		#endregion

		#region Incoming Message Functions
		#endregion

		#region Interface Functions
		/// <summary>
		/// what type is supported by this control?
		/// </summary>
		/// <param name="strType">Type default</param>
		/// <returns>true is supported</returns>
		public bool SupportedTypes(string strType)
		{
			switch (strType)
			{
				case "WebAutomationReferences.ValueStruct":
					return true;
			}
			return false;
		}
		public string CreateDescription(object obj, string strFormat)
		{
			// A null obj returns null, which TypeStruct.GetDescription passes on to its caller.
			// Any non-ValueStruct obj throws InvalidCastException at the cast.
			if(obj == null)
				return null;

			ValueStruct valueStructObj = (ValueStruct)obj;
			return valueStructObj.Description;
		}
		public string CreateAlt(object obj, string strFormat)
		{
			if(obj == null)
				return null;

			ValueStruct valueStructObj = (ValueStruct)obj;
			return valueStructObj.Alt;
		}
		#endregion

		#region Exchange Functions
		/// <summary>
		/// ApplyFormat
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="strFromType">Type that obj is is</param>
		/// <param name="strToType">Type that you would like obj to be made to follow</param>
		/// <param name="strFormat">This is pertanent to the type.  I am not sure if this is useful</param>
		/// <param name="Tag">Usefull for having information for future conversions - example - assign to this the html document so that ApplyFormat could validate style names.</param>
		/// <returns>will contain the obj that was has been changed to be similar to the ToType</returns>
		public object ApplyFormat(object obj, string strFromType, string strToType, string strFormat, ref object Tag)
		{
			// Only the source type is checked. strToType is ignored and obj comes back unchanged.
			if(strFromType != "WebAutomationReferences.ValueStruct")
				throw new Exception("Convert from type '" + strFromType + "' is not supported by ValueStruct.");

			return obj;
		}
		#endregion

		#region Event Handlers

		private void txtString_TextChanged(object sender, System.EventArgs e)
		{
			ThingsHaveChanged = true;
		}

		#endregion
		#endregion
		#endregion
		#region Class Specific Functions
		#endregion
	}
}
