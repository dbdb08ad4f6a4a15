/*
 * Edits a string value in a multiline text box and reports edits to a ThingsChanged_Event
 * subscriber. Assigning Value loads the struct's object into the box. Each later text change
 * copies the box back into Value.obj through a pass-through ApplyFormat and sets
 * ThingsHaveChanged. That setter raises the event with the value wrapped in double quotes. XML
 * reads and writes are handed to the System.String TypeStruct from the global type collection,
 * which is looked up once and cached.
 */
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
	public class ctrlTextArea : System.Windows.Forms.UserControl
	{
		public event ThingsChanged_EventHandler ThingsChanged_Event;
	
		#region Class Specific Needs
		/// <summary>
		/// Cached on the first XML call; stays null until SetXmlValue or GetXmlValue runs.
		/// </summary>
		private TypeStruct m_StringTypeStruct;
		private System.Windows.Forms.TextBox txtString;
		private System.Windows.Forms.ContextMenu menuList;
		private System.Windows.Forms.MenuItem menuDelete;
		private System.Windows.Forms.ToolTip ToolTip;
		private System.Windows.Forms.Label label1;
		private bool m_bLoading = false;
		private ctrlDate m_ctrlDate		= new ctrlDate();
		private ctrlInt32 m_ctrlInt32	= new ctrlInt32();
		#endregion
	
		#region OTTValueTypeStruct Defaults
		
		#region Constructors
		#endregion
		
		#region Class Specific Members

		#endregion
		
		#region Members
		public string Description
		{
			get { return "TextArea's are treated as text even when a number is defined.  The value will result in exactly as entered."; }
		}
		public string type
		{
			get { return "TextArea"; }
		}
		public string BaseType
		{
			get { return "System.String"; }
		}
		public string TypeDescription
		{
			get { return "TextArea"; }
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

		System.Random m_Random = new Random(DateTime.Now.Millisecond);
		ValueStruct m_ValueStruct	= null;
		public ValueStruct Value
		{
			get { return m_ValueStruct; }
			set 
			{ 
				// Value is required: the lines below and ThingsHaveChanged both dereference it.
				Debug.Assert(value != null, "You should never pass in a structure the is null.");
				m_ValueStruct = value;
				// Setting Text fires txtString_TextChanged, which writes the text back to
				// Value.obj and marks the control changed. The next line then resets the flag, so
				// a freshly loaded value reads as unchanged. The cast throws if obj holds
				// something other than a string.
				txtString.Text = (string)m_ValueStruct.obj;
				ThingsHaveChanged = false;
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
				string strDescription	= "";
				object tag				= null;
				
				m_bThingsHaveChanged = value; 

				// The event fires on every assignment, true or false, but only when a subscriber
				// exists. It needs Value set, since the description is built from Value.obj.
				if(ThingsChanged_Event != null)
				{
					// For obj abc the subscriber receives abc wrapped in double quotes.
					strDescription = CreateDescription(Value.obj, Value.Format);
					if(strDescription == null)
						strDescription = (string)ApplyFormat(Value.obj, type, BaseType, Value.Format);

					ThingsChanged_Event(m_bThingsHaveChanged, strDescription);
				}
			}
		}
		#endregion

		#region Events
		#endregion

		#region Functions
		// Copied from OTT.
		System.ComponentModel.Container components = null;

		public ctrlTextArea()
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
			this.components = new System.ComponentModel.Container();
			this.txtString = new System.Windows.Forms.TextBox();
			this.menuList = new System.Windows.Forms.ContextMenu();
			this.menuDelete = new System.Windows.Forms.MenuItem();
			this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtString
			// 
			this.txtString.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.txtString.Location = new System.Drawing.Point(0, 16);
			this.txtString.Multiline = true;
			this.txtString.Name = "txtString";
			this.txtString.Size = new System.Drawing.Size(254, 178);
			this.txtString.TabIndex = 0;
			this.txtString.Text = "";
			this.txtString.WordWrap = false;
			this.txtString.TextChanged += new System.EventHandler(this.txtString_TextChanged);
			// 
			// menuList
			// 
			this.menuList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuDelete});
			// 
			// menuDelete
			// 
			this.menuDelete.Index = 0;
			this.menuDelete.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Text:";
			// 
			// ctrlTextArea
			// 
			this.Controls.Add(this.txtString);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ctrlTextArea";
			this.Size = new System.Drawing.Size(256, 192);
			this.ResumeLayout(false);

		}
		#endregion


		#region Standard Value Functions
		#endregion

		#region XML Value Functions
		/// <summary>
		/// SetValue
		/// </summary>
		public bool SetXmlValue(ValueStruct valueStruct)
		{
			// Requires a registered type whose type name is System.String; otherwise GetTypeStruct
			// returns null and the next line throws.
			if(m_StringTypeStruct == null)
				m_StringTypeStruct = WebAutomationReferences.Globals.g_TypesCollection.GetTypeStruct("System.String");
			return m_StringTypeStruct.SetXmlValue(valueStruct);
		}
		/// <summary>
		/// GetValue
		/// </summary>
		/// <returns></returns>
		public object GetXmlValue(ValueStruct valueStruct)
		{
			// Same lazy lookup as SetXmlValue, sharing the cached field.
			if(m_StringTypeStruct == null)
				m_StringTypeStruct = WebAutomationReferences.Globals.g_TypesCollection.GetTypeStruct("System.String");
			object objReturn = m_StringTypeStruct.GetXmlValue(valueStruct);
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
			// TextArea and System.String are the only accepted names, and matching is
			// case-sensitive.
			switch (strType)
			{
				case "TextArea":
				case "System.String":
					return true;
			}
			return false;
		}
		public string Style(object obj, string strFormat)
		{
			// Any null object, or a null or empty format, yields Default; everything else yields
			// DescriptiveText.
			if((obj == null) || (strFormat == null) || (strFormat.Length == 0))
				return "Default";

			return "DescriptiveText";
		}

		public string CreateDescription(object obj, string strFormat)
		{
			// A null obj concatenates as empty, giving just two quote characters.
			return "\"" + (string)obj + "\"";
		}

		public string CreateAlt(object obj, string strFormat)
		{
			return "\"" + (string)obj + "\"";
		}
		
		private object ApplyFormat(object obj, string strFromType, string strToType, string strFormat)
		{
			object tag = null;
			return ApplyFormat(obj, strFromType, strToType, strFormat, ref tag);
		}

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
			// Pass-through: the object is returned unchanged whatever the from and to types, so
			// text stays exactly as typed.
			if(obj == null)
				return null;
			return obj;
		}
		#endregion

		#region Event Handlers

		private void txtString_TextChanged(object sender, System.EventArgs e)
		{
			if(m_bLoading)
				return;
			// Converting from System.String to Value.type leaves the text as it is, because
			// ApplyFormat returns its input.
			Value.obj = ApplyFormat(txtString.Text, "System.String", Value.type, null);
			ThingsHaveChanged = true;
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// An object plus a string concatenates, so obj ab and text c give abc; a null obj
			// gives just the text.
			Value.obj += txtString.Text;
			ThingsHaveChanged = true;
		}

		private void txtNewValue_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter arrives as a carriage return and reuses the append handler with null
			// arguments.
			if(e.KeyChar == '\r')
				btnAdd_Click(null, null);
		}

		private void rdbTextString_Click(object sender, System.EventArgs e)
		{
			if(m_bLoading)
				return;
			ThingsHaveChanged = true;
		}
		#endregion
		#endregion
		#endregion
		#region Class Specific Functions

		#endregion
	}
}
