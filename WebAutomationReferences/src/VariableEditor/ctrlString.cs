/*
 * A property editor for string variables, with two modes: one fixed string, or a list of values
 * joined by '~' from which one is picked at random when the format is applied. The mode is carried
 * by Value.Format: an empty format means fixed text, while "Type;nested" means a random list,
 * where Type is String, Date or Number and nested is a format handed to a date or integer editor.
 * Setting Value fills the controls with m_bLoading raised so their change handlers do not write
 * back. Each user edit rewrites Value.obj and sets ThingsHaveChanged, which rebuilds the format
 * and tells subscribers with a short description.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using WebAutomationReferences;
using Common;

namespace VariableEditor
{
	/// <summary>
	/// Summary description for ctrlString.
	/// </summary>
	public class ctrlString : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.TextBox txtString;
		private System.Windows.Forms.Button btnAdd;
		private ElroLor.TelnoTro.ListView lstvValues;
		private System.Windows.Forms.TextBox txtNewValue;
		private System.Windows.Forms.RadioButton rdbString;
		private System.Windows.Forms.RadioButton rdbDate;
		private System.Windows.Forms.RadioButton rdbNumber;
		private System.Windows.Forms.LinkLabel lnkSetFormat;
		private System.Windows.Forms.ContextMenu menuList;
		private System.Windows.Forms.MenuItem menuDelete;
		private System.Windows.Forms.ToolTip ToolTip;
		private System.Windows.Forms.RadioButton rdbRandomly;
		private System.Windows.Forms.RadioButton rdbTextString;
		/// <summary>
		/// Backing delegate for ThingsChanged_Event; it is invoked from the ThingsHaveChanged
		/// setter with the changed flag and a description.
		/// </summary>
		private WebAutomationReferences.ThingsChanged_EventHandler w;			// Callback references
		public event WebAutomationReferences.ThingsChanged_EventHandler ThingsChanged_Event {[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] add { w+=value; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] remove { w-=value; }}
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds which nested editor (date, integer or none) formats a picked list entry, for both
		/// ApplyFormat and the Set format dialog.
		/// </summary>
		private nsTypesCollection.TypeStruct m_myTypeStruct = new nsTypesCollection.TypeStruct();
		public string Description
		{ 
			get 
			{ 
				// this set me up for the tool tip 
				return "String's are treated as text even when a number is defined.  " +
						"The value will result in exactly as entered.";
			} 
		}

		public string type 
		{
			get
			{
				return typeof(string).ToString();
			}
		}
		
		public string BaseType
		{ 
			get 
			{ 
				return type; 
			} 
		}

		// this will be the nice discription that is shown to the user
		public string TypeDescription
		{
			get
			{
				return "String";
			}
		}
		private bool m_bLoading = false;

		// this will be the logic script
		private ValueStructerCollection m_Script = null;
		public ValueStructerCollection Script
		{
			get
			{
				return m_Script;
			}
			set
			{
				m_Script = value;
			}
		}

		// this will be the local variables
		private ValueStructerCollection m_Local = null;
		public ValueStructerCollection Local
		{
			get
			{
				return m_Local;
			}
			set
			{
				m_Local = value;
			}
		}

		/// <summary>
		/// Nested editors reused for the Date and Number list types; they are not placed on this
		/// control.
		/// </summary>
		private ctrlDate m_ctrlDate = new ctrlDate();
		private ctrlInt32 m_ctrlInt32 = new ctrlInt32();

		/// <summary>
		/// Seeded from the current millisecond, so the seed is in the range 0 to 999.
		/// </summary>
		private Random m_Random = new Random(System.DateTime.Now.Millisecond);
		private ValueStruct m_ValueStruct = null;
		public WebAutomationReferences.ValueStruct Value
		{
			get
			{		
				return m_ValueStruct;
			}
			// Callers must set this before any handler runs, because every handler reads Value
			// without a null check.
			set
			{
				System.Diagnostics.Debug.Assert( value != null, "You should never pass in a structure the is null.");

				// save the structure
				m_ValueStruct = value;

				// now let's get this thing set
				// this will also automatically update our Value
				// so don't set our value so we don't get into a cyclic loop
				m_bLoading = true;
				// Loading raises CheckedChanged and TextChanged events; m_bLoading makes those
				// handlers return before they touch Value.obj.
				LoadValuesBasedOffFormat(Value.Format);;
				m_bLoading = false;
				// False skips the format rebuild but still notifies subscribers, so they get a
				// fresh description of the loaded value.
				ThingsHaveChanged = false;
			}
		}

		// declarations
		private mshtml.HTMLDocument m_Doc = null;
		public mshtml.HTMLDocument BaseHtmlDoc
		{
			set
			{
				m_Doc = value;
			}
		}

		bool m_bThingsHaveChanged = false;
		public bool ThingsHaveChanged
		{
			get
			{
				return m_bThingsHaveChanged;
			}
			// When true, the format is first rebuilt from the radio buttons, so the description
			// below always sees the current mode.
			set
			{
				string strDescription = "";
				
				// save the changes
				m_bThingsHaveChanged = value;

				// apply the format
				if (m_bThingsHaveChanged)
					UpdateFormatString();
		
				// this will fire a delegate
				if(w!=null)
				{
					// If the format is not of regular string then
					// we should notify the user of it in some way
					// either by explanation or by some specific ones
					strDescription = CreateDescription(Value.obj, Value.Format);
					// CreateDescription gives null only for a null value with a format;
					// ApplyFormat then also gives null, so subscribers get a null description.
					if (strDescription == null) // if it's null then it's just a string
						strDescription = (string) ApplyFormat(Value.obj, this.type, typeof(string).ToString(), Value.Format);

					w(m_bThingsHaveChanged, strDescription); 
				}
			}
		}


		public ctrlString()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.txtString = new System.Windows.Forms.TextBox();
			this.lstvValues = new ElroLor.TelnoTro.ListView();
			this.txtNewValue = new System.Windows.Forms.TextBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.rdbString = new System.Windows.Forms.RadioButton();
			this.rdbDate = new System.Windows.Forms.RadioButton();
			this.rdbNumber = new System.Windows.Forms.RadioButton();
			this.lnkSetFormat = new System.Windows.Forms.LinkLabel();
			this.menuList = new System.Windows.Forms.ContextMenu();
			this.menuDelete = new System.Windows.Forms.MenuItem();
			this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.rdbRandomly = new System.Windows.Forms.RadioButton();
			this.rdbTextString = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// txtString
			// 
			this.txtString.AcceptsReturn = true;
			this.txtString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtString.Location = new System.Drawing.Point(16, 16);
			this.txtString.Name = "txtString";
			this.txtString.Size = new System.Drawing.Size(240, 21);
			this.txtString.TabIndex = 0;
			this.txtString.Text = "";
			this.txtString.TextChanged += new System.EventHandler(this.txtString_TextChanged);
			// 
			// lstvValues
			// 
			this.lstvValues.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstvValues.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lstvValues.DefaultBackColor = System.Drawing.Color.White;
			this.lstvValues.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
			this.lstvValues.DefaultSelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(106)), ((System.Byte)(197)));
			this.lstvValues.DropMarker = 48;
			this.lstvValues.DropMarkerArrowsColor = System.Drawing.Color.Black;
			this.lstvValues.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
			this.lstvValues.DropMarkerColor = System.Drawing.Color.Gray;
			this.lstvValues.DropMarkerInvalidColor = System.Drawing.Color.Red;
			this.lstvValues.DropMarkerLeftArrow = 48;
			this.lstvValues.DropMarkerRightArrow = 38;
			this.lstvValues.FullRowSelect = true;
			this.lstvValues.Location = new System.Drawing.Point(16, 64);
			this.lstvValues.Name = "lstvValues";
			this.lstvValues.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
			this.lstvValues.SelectedIndex = -1;
			this.lstvValues.SelectedItem = null;
			this.lstvValues.ShowAsInvalidDropZone = false;
			this.lstvValues.ShowMarkersColumn = false;
			this.lstvValues.Size = new System.Drawing.Size(176, 104);
			this.lstvValues.SmallImageList = null;
			this.lstvValues.TabIndex = 24;
			this.lstvValues.ViewablePoint = new System.Drawing.Point(0, 0);
			this.lstvValues.MouseUp += new ElroLor.TelnoTro.MouseUp_EventHandler(this.lstvValues_MouseUp);
			this.lstvValues.SelectedIndexChanged += new System.EventHandler(this.lstvValues_SelectedIndexChanged);
			// 
			// txtNewValue
			// 
			this.txtNewValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtNewValue.Location = new System.Drawing.Point(16, 168);
			this.txtNewValue.Name = "txtNewValue";
			this.txtNewValue.Size = new System.Drawing.Size(176, 21);
			this.txtNewValue.TabIndex = 26;
			this.txtNewValue.Text = "";
			this.txtNewValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNewValue_KeyPress);
			// 
			// btnAdd
			// 
			this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAdd.Location = new System.Drawing.Point(194, 170);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(62, 21);
			this.btnAdd.TabIndex = 27;
			this.btnAdd.Text = "Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// rdbString
			// 
			this.rdbString.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.rdbString.Location = new System.Drawing.Point(192, 64);
			this.rdbString.Name = "rdbString";
			this.rdbString.Size = new System.Drawing.Size(64, 16);
			this.rdbString.TabIndex = 28;
			this.rdbString.Text = "String";
			this.rdbString.CheckedChanged += new System.EventHandler(this.rdbString_CheckedChanged);
			// 
			// rdbDate
			// 
			this.rdbDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.rdbDate.Location = new System.Drawing.Point(192, 80);
			this.rdbDate.Name = "rdbDate";
			this.rdbDate.Size = new System.Drawing.Size(64, 16);
			this.rdbDate.TabIndex = 29;
			this.rdbDate.Text = "Date";
			this.rdbDate.CheckedChanged += new System.EventHandler(this.rdbDate_CheckedChanged);
			// 
			// rdbNumber
			// 
			this.rdbNumber.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.rdbNumber.Location = new System.Drawing.Point(192, 96);
			this.rdbNumber.Name = "rdbNumber";
			this.rdbNumber.Size = new System.Drawing.Size(72, 16);
			this.rdbNumber.TabIndex = 30;
			this.rdbNumber.Text = "Number";
			this.rdbNumber.CheckedChanged += new System.EventHandler(this.rdbNumber_CheckedChanged);
			// 
			// lnkSetFormat
			// 
			this.lnkSetFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lnkSetFormat.Location = new System.Drawing.Point(192, 112);
			this.lnkSetFormat.Name = "lnkSetFormat";
			this.lnkSetFormat.Size = new System.Drawing.Size(72, 16);
			this.lnkSetFormat.TabIndex = 0;
			this.lnkSetFormat.TabStop = true;
			this.lnkSetFormat.Text = "Set format";
			this.ToolTip.SetToolTip(this.lnkSetFormat, "Format");
			this.lnkSetFormat.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSetFormat_LinkClicked);
			// 
			// menuList
			// 
			this.menuList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuDelete});
			// 
			// menuDelete
			// 
			this.menuDelete.Index = 0;
			this.menuDelete.Text = "Delete";
			this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
			// 
			// rdbRandomly
			// 
			this.rdbRandomly.AutoCheck = false;
			this.rdbRandomly.Location = new System.Drawing.Point(0, 48);
			this.rdbRandomly.Name = "rdbRandomly";
			this.rdbRandomly.Size = new System.Drawing.Size(232, 16);
			this.rdbRandomly.TabIndex = 32;
			this.rdbRandomly.Text = "Randomly select from the list:";
			this.rdbRandomly.Click += new System.EventHandler(this.rdbRandomly_Click);
			this.rdbRandomly.CheckedChanged += new System.EventHandler(this.chbRandomly_CheckedChanged);
			// 
			// rdbTextString
			// 
			this.rdbTextString.AutoCheck = false;
			this.rdbTextString.Checked = true;
			this.rdbTextString.Location = new System.Drawing.Point(0, 0);
			this.rdbTextString.Name = "rdbTextString";
			this.rdbTextString.Size = new System.Drawing.Size(184, 16);
			this.rdbTextString.TabIndex = 33;
			this.rdbTextString.Text = "Fixed text string:";
			this.rdbTextString.Click += new System.EventHandler(this.rdbTextString_Click);
			// 
			// ctrlString
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.rdbTextString,
																		  this.rdbRandomly,
																		  this.lnkSetFormat,
																		  this.rdbNumber,
																		  this.rdbDate,
																		  this.rdbString,
																		  this.btnAdd,
																		  this.txtNewValue,
																		  this.lstvValues,
																		  this.txtString});
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ctrlString";
			this.Size = new System.Drawing.Size(256, 192);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Writes the value, escaped by XmlHelper.XmlSafeStr, through the value's xmlMgr into its
		/// node; the result is what SetValue reports.
		/// </summary>
		public bool SetXmlValue(ValueStruct valueStruct)
		{
			return valueStruct.xmlMgr.SetValue(valueStruct.xmlNode, "", (string) Common.XmlHelper.XmlSafeStr((string)valueStruct.obj));
		}

		/// <summary>
		/// Reverses the escaping done in SetXmlValue, reading the node's inner text.
		/// </summary>
		public object GetXmlValue(ValueStruct valueStruct)
		{
			object objValue = Common.XmlHelper.RevertXmlSafeStr(valueStruct.xmlNode.InnerText);
			return objValue;
		}

		/// <summary>
		/// Only the exact name "System.String" is accepted; any other name gives false.
		/// </summary>
		public bool SupportedTypes(string strType)
		{
			switch(strType)
			{
				case "System.String":
					return true;
			}

			return false;
		}

		/// <summary>
		/// Plain values and values with no format use the "Default" style; a formatted random list
		/// uses "DescriptiveText".
		/// </summary>
		public string Style(object obj, string strFormat)
		{
			if (obj == null ||
				strFormat == null || 
				strFormat.Length == 0)
				return "Default";
			else
				return "DescriptiveText";

		}


		/// <summary>
		/// With no format the value is shown quoted, e.g. abc becomes "abc" (a null value gives two
		/// quotes). With a format such as "Date;x", the type before ';' is lowered and pluralised,
		/// giving "Random list of dates".
		/// </summary>
		public string CreateDescription(object obj, string strFormat)
		{
			string strDescription = "";

			if (obj == null ||
				strFormat == null || 
				strFormat.Length == 0)
				if (strFormat == null || 
					strFormat.Length == 0)   
						return "\"" + (string) obj + "\"";
				else
						return null;
			
			// get the type of format that we have and convert it to 
			strDescription = Parser.GetBetween( 0, strFormat, null, ";");

			// return the description
			return "Random list of " + strDescription.ToLower() + "s";
		}

		/// <summary>
		/// Lists every '~' entry on its own indented line after the heading, e.g. "a~b" gives the
		/// heading then "\r\n   a\r\n   b", escaped for XML. The no-format cases match
		/// CreateDescription.
		/// </summary>
		public string CreateAlt(object obj, string strFormat)
		{
			string strTempAlt = "Randomly selects one of these values: ";
			string strDescription = "";
			string[] strValue;

			if (obj == null ||
				strFormat == null || 
				strFormat.Length == 0)
				if (strFormat == null || 
					strFormat.Length == 0)   
						return "\"" + (string) obj + "\"";
				else
						return null;

			strDescription = Parser.GetBetween( 0, strFormat, null, ";");
			
			strValue = ((string) obj).Split('~');
			
			for (int i=0; i < strValue.Length; i++)
				strTempAlt += "\r\n   " + strValue[i];

			return XmlHelper.XmlSafeStr(strTempAlt);

		}
		// Convert from a string to another string
		// another we use the first available "~" and split the string on that
		// and only allow the first part to be selected.
		// Format = "Types;Format"
		private object ApplyFormat(object obj, string strFromType, string strToType, string strFormat)
		{
			object Tag = null;
			return ApplyFormat(obj,strFromType,strToType,strFormat, ref Tag);

		}
		/// <summary>
		/// Picks one entry of a '~' list at random and, for Date or Number lists, passes it through
		/// the nested editor with the part of the format after ';'. Example: obj "a~b~c" with
		/// format "String;" returns a, b or c. Only a target type of System.String is handled.
		/// </summary>
		public object ApplyFormat(object obj, string strFromType, string strToType, string strFormat, ref object Tag)
		{
			string[] strValues;
			string stringValue = "";
			object tempobj = null;
			string strType = "";
			string strNestedFormat = "";

			if (obj == null)
				return null;
			
			// An empty format means fixed text, so the value is returned whole without splitting
			// on '~'.
			if(strFormat == null || 
				strFormat.Length == 0)
			{
				string s = (string) obj;
				return s;
			}

			// call the format control and 
			strType = Parser.GetBetween(0, strFormat, null, ";");
			if (strType == "String")
				m_myTypeStruct.CurrentUserControlType = null;
			else if (strType == "Date")
				m_myTypeStruct.CurrentUserControlType = m_ctrlDate;
			else if (strType == "Number")
				m_myTypeStruct.CurrentUserControlType = m_ctrlInt32;

			// The nested format is everything after the first ';', e.g. "Date;dd" gives "dd".
			strNestedFormat = Parser.GetBetween(0, strFormat, ";", null);

			strValues = ((string) obj).Split('~');
			// Now let's apply the format
			switch(strToType)
			{
				case "System.String":
					// Random.Next excludes its upper bound, so every index from 0 to Length - 1
					// can be chosen; Split always gives at least one entry.
					stringValue = strValues[m_Random.Next(0,strValues.Length)];
					if (m_myTypeStruct.CurrentUserControlType != null)
					{
						m_myTypeStruct.ApplyFormat(stringValue, strFromType, strToType, strNestedFormat, out tempobj);
						stringValue = (string) tempobj;
					}

					return stringValue;
			}

			// Reached for any target type other than System.String.
			throw new Exception(this.Name + " does not support the convertion from '" + strFromType + "' to '" + strToType + ".");
		}

		private void txtString_TextChanged(object sender, System.EventArgs e)
		{
			// Ignored while Value is being loaded, so filling txtString does not overwrite the
			// loaded value.
			if (m_bLoading)
				return;

			// shove the value to our structure
			Value.obj = ApplyFormat(txtString.Text, this.type, Value.objType, null);
			// The format passed above is null, so the text is stored unsplit, and the setter then
			// clears Value.Format because fixed mode is selected.
			ThingsHaveChanged = true;
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// If this turns random mode on, chbRandomly_CheckedChanged first rebuilds Value.obj
			// from the existing list before the new entry is appended.
			rdbRandomly.Checked = true;
			// A separator is needed only when something is already stored, e.g. "a~b" plus c gives
			// "a~b~c", while an empty value plus c gives "c".
			if (Parser.GoodString(Value.obj).Length > 0)
				Value.obj = Value.obj + "~";

			Value.obj = Value.obj + txtNewValue.Text;		
			lstvValues.Items.Add(txtNewValue.Text);
			txtNewValue.Text = "";
			txtNewValue.Focus();
			
			ThingsHaveChanged = true;
		}

		/// <summary>
		/// Called from the ThingsHaveChanged setter on every change, so the format always follows
		/// the mode and type buttons.
		/// </summary>
		private void UpdateFormatString()
		{
			string strFormat = "";
			if (!rdbRandomly.Checked)
				Value.Format = "";

			else
			{
				if(rdbString.Checked)
					strFormat = "String";
				else if(rdbDate.Checked)
					strFormat = "Date";
				else if(rdbNumber.Checked)
					strFormat = "Number";

				// The type is joined with the nested format kept from the dialog, e.g. Date
				// checked and no nested format gives "Date;".
				Value.Format = strFormat + ";" + m_strTypeFormat;
			}
			
		}
		/// <summary>
		/// Nested format for Date or Number lists, i.e. the part of Value.Format after ';'; cleared
		/// whenever the list type changes.
		/// </summary>
		string m_strTypeFormat = "";
		private void LoadValuesBasedOffFormat(string strFormat)
		{
			string strType = "";
			txtString.Text = "";
			txtNewValue.Text = "";
			m_strTypeFormat = "";

			// Resets the buttons to fixed text and type String, disables the list controls, and
			// clears the list, so values left from an earlier Value do not remain.
			SetDefualts();
			lstvValues.Items.Clear();

			if (strFormat == null || 
				strFormat.Length == 0)
			{
				rdbTextString.Checked = true;
				rdbRandomly.Checked = false;
				txtString.Text = Parser.GoodString(Value.obj);
			}
			else
			{
				// strType = We need to find out the string ty
				strType = Parser.GetBetween(0, strFormat, null, ";");
				// An unknown type leaves String checked from SetDefualts.
				if (strType == "String")
					rdbString.Checked = true;
				else if (strType == "Date")
					rdbDate.Checked = true;
				else if (strType == "Number")
					rdbNumber.Checked = true;

				m_strTypeFormat = Parser.GetBetween(0, strFormat, ";", null);


				rdbTextString.Checked = false;
				rdbRandomly.Checked = true;
				string strValue = Parser.GoodString(Value.obj);
				// Split on '~' restores the entries built by the add and delete handlers; an empty
				// value gives one empty entry.
				string[] strContent = strValue.Split('~');
				for (int i = 0 ; i < strContent.Length ; i++)
					lstvValues.Items.Add(strContent[i]);
			}
		}
		
		/// <summary>
		/// Setting the Checked properties here still raises their CheckedChanged handlers, which
		/// only touch Value when m_bLoading is false.
		/// </summary>
		private void SetDefualts()
		{
			rdbTextString.Checked = true;
			rdbRandomly.Checked = false;
			rdbTextString.Checked = true;

			rdbString.Enabled = false;
			rdbDate.Enabled = false;
			rdbNumber.Enabled = false;
			lnkSetFormat.Enabled = false;
			txtNewValue.Enabled = false;
			btnAdd.Enabled = false;
			rdbString.Checked = true;

		}
		private void chbRandomly_CheckedChanged(object sender, System.EventArgs e)
		{
			txtString.Enabled = !rdbRandomly.Checked;
			rdbString.Enabled = rdbRandomly.Checked;
			rdbDate.Enabled = rdbRandomly.Checked;
			rdbNumber.Enabled = rdbRandomly.Checked;
			// The format link is useful only for Date and Number lists, because String entries
			// need no nested format.
			lnkSetFormat.Enabled = rdbRandomly.Checked && !rdbString.Checked;
			txtNewValue.Enabled = rdbRandomly.Checked;
			btnAdd.Enabled = rdbRandomly.Checked;

			if (m_bLoading)
				return;

			// Random mode stores all list entries joined by '~', e.g. items x and y give "x~y";
			// fixed mode stores the text box contents.
			if (rdbRandomly.Checked)
			{
				// now our value obj thing needs to chaneg form a string to a custom
				// object that points to an arraylist of strings
				Value.obj = "";
				// dump all the values from our list into our string
				for(int i=0; i < this.lstvValues.Items.Count;i++)
				{
					if (i > 0)
						Value.obj = Value.obj + "~";

					Value.obj = Value.obj + this.lstvValues.Items[i].Text;
				}
			}
			else
				Value.obj = txtString.Text;

			ThingsHaveChanged = true;	
		}

		private void rdbString_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rdbString.Checked)
				lnkSetFormat.Enabled = false;
			if (m_bLoading)
				return;
			// A nested format belongs to the previous type, so changing the type drops it; the
			// same holds for the Date and Number handlers below.
			if (rdbString.Checked)
				m_strTypeFormat = "";

			ThingsHaveChanged = true;
			
		}

		private void rdbDate_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rdbDate.Checked)
				lnkSetFormat.Enabled = true;
			if (m_bLoading)
				return;
			if (rdbDate.Checked)
				m_strTypeFormat = "";

			ThingsHaveChanged = true;
		}

		private void rdbNumber_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rdbNumber.Checked)
				lnkSetFormat.Enabled = true;
			if (m_bLoading)
				return;
			if (rdbNumber.Checked)
				m_strTypeFormat = "";

			ThingsHaveChanged = true;
		}

		/// <summary>
		/// After removal the stored list is rebuilt from the remaining items, so Value.obj and the
		/// list view stay in step.
		/// </summary>
		private void menuDelete_Click(object sender, System.EventArgs e)
		{
			// delete the current
			if(this.lstvValues.SelectedIndex >= 0)
				this.lstvValues.Items.RemoveAt(this.lstvValues.SelectedIndex);

			// update the xml structures
			if (rdbRandomly.Checked)
			{
				// now our value obj thing needs to chaneg form a string to a custom
				// object that points to an arraylist of strings
				Value.obj = "";
				// dump all the values from our list into our string
				for(int i=0; i < this.lstvValues.Items.Count;i++)
				{
					if (i > 0)
						Value.obj = Value.obj + "~";

					Value.obj = Value.obj + this.lstvValues.Items[i].Text;
				}
			}

			ThingsHaveChanged = true;
		}

		/// <summary>
		/// A right click on an item opens the Delete menu just below it; clicks outside an item are
		/// ignored.
		/// </summary>
		private void lstvValues_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
		{
			// get the total of things
			int iTotal = 0;

			if (e.Button == MouseButtons.Right)
			{
				if (ottEventArgs.listViewItem == null)
					return;
		
				// The click x is shifted by the view's ViewablePoint and held to at least the
				// markers column width, e.g. x 30 with offset 0 and width 10 gives 30.
				iTotal = Math.Max(e.X - lstvValues.ViewablePoint.X, ottEventArgs.listViewItem.listView.MarkersWidth);
				menuList.Show(this.lstvValues, new Point(iTotal, ottEventArgs.listViewItem.Bounds.Bottom));
			}
		}

		/// <summary>
		/// Opens the nested editor's format dialog on a copy of Value, so cancelling leaves Value
		/// unchanged.
		/// </summary>
		private void lnkSetFormat_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			string strFormatSelection = "";

			if (rdbDate.Checked)
			{
				strFormatSelection = "Date";
				m_myTypeStruct.CurrentUserControlType = m_ctrlDate;
	
			}
			else if (rdbNumber.Checked)
			{
				strFormatSelection = "Number";
				m_myTypeStruct.CurrentUserControlType = m_ctrlInt32;
			}

			// The selected list entry, or null, goes to the dialog as the sample value with the
			// current nested format.
			ValueStruct tempValue = this.Value.Clone();
			tempValue.Format = m_strTypeFormat;
			if (lstvValues.SelectedItem != null)
				tempValue.obj = lstvValues.SelectedItem.Text;
			else
				tempValue.obj = null;

			ControlHolder tempDialog = new ControlHolder(this.m_myTypeStruct, "Set the variables format for the string", ref tempValue);
			tempDialog.ShowDialog(this);

			// On OK the new nested format is kept, shown as the link's tool tip, and joined with
			// the list type into Value.Format.
			if (tempDialog.Return == DialogResult.OK)
			{
				m_strTypeFormat = tempValue.Format;
				ToolTip.SetToolTip(this.lnkSetFormat,m_strTypeFormat);

				this.Value.Format = strFormatSelection + ";" + m_strTypeFormat;
				ThingsHaveChanged = true;
			}
			tempDialog.Dispose();
		}

		/// <summary>
		/// Enter in the new-value box acts like the Add button.
		/// </summary>
		private void txtNewValue_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
				btnAdd_Click(null, null);
		}

		/// <summary>
		/// In fixed mode a clicked list entry is copied into the text box, whose TextChanged
		/// handler then stores it.
		/// </summary>
		private void lstvValues_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (rdbRandomly.Checked)
				return;

			if (lstvValues.SelectedIndex >= 0)
				txtString.Text = lstvValues.Items[lstvValues.SelectedIndex].Text;

		}

		/// <summary>
		/// AutoCheck is off for the two mode buttons, so these click handlers set both by hand; the
		/// change to rdbRandomly raises chbRandomly_CheckedChanged, which stores the value.
		/// </summary>
		private void rdbTextString_Click(object sender, System.EventArgs e)
		{
			rdbTextString.Checked = true;
			rdbRandomly.Checked = !rdbTextString.Checked;
	
			if (m_bLoading)
				return;
			
			ThingsHaveChanged = true;
		}

		private void rdbRandomly_Click(object sender, System.EventArgs e)
		{
			rdbRandomly.Checked = true;
			rdbTextString.Checked = !rdbRandomly.Checked;
			
			if (m_bLoading)
				return;
			
			ThingsHaveChanged = true;
		}
	}
}
