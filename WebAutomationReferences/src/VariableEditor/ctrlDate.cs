using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using WebAutomationReferences;


namespace VariableEditor
{
	public class ctrlDate : System.Windows.Forms.UserControl
	{
		private WebAutomationReferences.ThingsChanged_EventHandler ThingsChanged_EventHandlerL;
		public event WebAutomationReferences.ThingsChanged_EventHandler ThingsChanged_Event
		{ 
			// Subscription changes are serialized on this instance.
			add {lock(this) {ThingsChanged_EventHandlerL += value;}}
			remove	{lock(this) {ThingsChanged_EventHandlerL -= value;}}
		}
		public string Description{get {return "Represents an instant in time, typically expressed as a date and time of day.";}}
		public string type{get {return "System.DateTime";}}
		public string BaseType{ get {return type;} }
		public string TypeDescription{get {return "Date & Time";}}
		public ValueStructerCollection Script
		{
			set{m_Script = value;}
			get{return m_Script;}
		}
		public ValueStructerCollection Local
		{
			set{m_Local = value;}
			get{return m_Local;}
		}
		public WebAutomationReferences.ValueStruct Value
		{
			set
			{
				if(value == null)
					throw new ArgumentNullException("Value", "Can not be null");
				// Stops the change handlers from treating the programmatic control updates below
				// as user edits.
				m_bLoading = true;
				// Must come before the format load, which reads it back through Value.
				m_ValueStruct = value; 

				//Load up the date formatting settings
				LoadValuesBasedOffFormat(Value.Format);

				if(m_ValueStruct.obj != null)
				{
					DateTime dtTemp = (DateTime)ApplyFormat(m_ValueStruct.obj, m_ValueStruct.objType, "System.DateTime", null);
					// A midnight value is shown as a date only, so the box doesn't gain a 12:00:00
					// AM suffix.
					if(dtTemp.Hour == 0 && dtTemp.Minute == 0 && dtTemp.Second == 0 && dtTemp.Millisecond == 0)
						txtString.Text = dtTemp.ToShortDateString();
					else
						txtString.Text = dtTemp.ToString();
				}
				else
					txtString.Text = "";
				txtString.SelectionLength = 0;

				UpdateDateFormat();
				m_bLoading = false;
				// Clearing the flag skips UpdateFormatString, so loading never rewrites the
				// incoming Format.
				ThingsHaveChanged = false;
			}
			get{return m_ValueStruct;}
		}
		public mshtml.HTMLDocument BaseHtmlDoc{ set {m_Doc = value;} }
		public bool ThingsHaveChanged
		{
			get{return m_bThingsHaveChanged;}
			set
			{
				string strTT = "";
				m_bThingsHaveChanged = value;
				
				// Rebuilds Value.Format from the controls before the event formats the value, so
				// listeners see the new settings.
				if(m_bThingsHaveChanged)
					UpdateFormatString();
				
				// Also raised when the flag is set to false, as after loading a value.
				if(ThingsChanged_EventHandlerL != null)
				{
					strTT = (string)ApplyFormat(Value.obj, Value.type, "System.String", Value.Format);
					ThingsChanged_EventHandlerL(m_bThingsHaveChanged, strTT);
				}
			}
		}
		private bool m_bLoading = false;
		private string m_strFormat = null;
		private Random m_Random = new Random(DateTime.Now.Millisecond);
		private System.Collections.ArrayList m_arDateFormat = new ArrayList();	//Keeps track of the different date formating types
		private System.Windows.Forms.TextBox txtString;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cmbIncDec;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox chbEnsureDate;
		private System.Windows.Forms.CheckBox chbIncDec;
		private System.Windows.Forms.NumericUpDown numFirst;
		private System.Windows.Forms.NumericUpDown numSecond;
		private System.Windows.Forms.ComboBox cmbEnsureDate;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ToolTip MainToolTip;
		private ElroLor.TelnoTro.ListView lstDateView;
		private System.ComponentModel.IContainer components;
		private ValueStructerCollection m_Script = null;
		private ValueStructerCollection m_Local = null;
		private string m_strDefaultFormat = "MM/dd/yyyy";
		private ValueStruct		m_ValueStruct = null;
		private mshtml.HTMLDocument	m_Doc = null;
		private bool m_bThingsHaveChanged = false;

		#region Construct and Init
		public ctrlDate()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			lstDateView.AddStyle("Header", Color.RoyalBlue, Color.White, new Font("Verdana", 8.25f, (System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline)), System.Windows.Forms.Cursors.Default);

			#region Add Supported Formatting
			//-----------------------Add Formats-----------------------
			//List of Date Patterns:
			m_arDateFormat.Add("<Font Style=\"Header\">Full Date_________________________</Font>");
			// Entries starting with "<" are disabled headers and empty strings are disabled
			// spacers. All other entries are selectable patterns, and their text is stored as the
			// format's first field.
			m_arDateFormat.Add("MM/dd/yyyy");					// "Full Date":			04/27/2006
			m_arDateFormat.Add("dddd, MMMM dd, yyyy");		// "Day and Date": 	Thursday, April 27, 2006
			m_arDateFormat.Add("M/d/yy");						// "Numeric Date": 	4/27/06
			m_arDateFormat.Add("MM/dd/yy");					// "Numeric Date": 	04/27/06
			m_arDateFormat.Add("dd-MMM-yy");					//  				27-Apr-06
			m_arDateFormat.Add("MMMM dd, yyyy");				//					April 27, 2006
			m_arDateFormat.Add("");
			//Month and Day:													
			m_arDateFormat.Add("<Font Style=\"Header\">Month &amp; Day___________________</Font>");			
			m_arDateFormat.Add("M/d");							// "Numeric Month & Day": 	4/27
			m_arDateFormat.Add("dd-MMM");						// "Alpha Month & Day": 	27-Apr
			m_arDateFormat.Add("MMMM-dd");					// "Alpha Month & Day": 	April-27
			m_arDateFormat.Add("M");							//	"Numeric Month": 		4
			m_arDateFormat.Add("");
			// Time:															
			m_arDateFormat.Add("<Font Style=\"Header\">Time______________________________</Font>");			
			m_arDateFormat.Add("hh:mm tt");						// "12-Hr Time":		03:00 PM
			m_arDateFormat.Add("hh:mm:ss tt");					// "12-Hr Extended Time":		03:00:00 PM
			m_arDateFormat.Add("HH:mm");							// "24-Hr Time": 		15:00
			m_arDateFormat.Add("HH:mm:ss");						// "24-Hr Extended Time": 		15:00:00
			m_arDateFormat.Add("");
			// Date and Time:													
			m_arDateFormat.Add("<Font Style=\"Header\">Date &amp; Time___________________</Font>");			
			m_arDateFormat.Add("M/d/yy h:mm tt");				// "Date with Time": 		4/27/06 3:00 PM
			m_arDateFormat.Add("MM/dd/yyyy h:mm tt");			// "Date with Time": 	04/27/2006 3:00 PM
			m_arDateFormat.Add("MM/dd/yyyy hh:mm tt");			// "Date with Time": 	04/27/2006 03:00 PM
			m_arDateFormat.Add("M/d/yy H:mm");					// "Numeric Date and 24-Hr Time":	4/27/06 15:00
			m_arDateFormat.Add("MM/dd/yyyy HH:mm");				// "Numeric Date and 24-Hr Time":	04/27/2006 15:00
			m_arDateFormat.Add("");
			// Month:													
			m_arDateFormat.Add("<Font Style=\"Header\">Month_____________________________</Font>");			
			m_arDateFormat.Add("month");						// "Month": 1, 2, 3, 4
			m_arDateFormat.Add("MMM");							// "Month (Abbr)": 		Dec	
			m_arDateFormat.Add("MMMM");							// "Month": 			December
			m_arDateFormat.Add("");
			// Day:													
			m_arDateFormat.Add("<Font Style=\"Header\">Day_______________________________</Font>");			
			m_arDateFormat.Add("day");						// "Day":	1, 2, 3, 4
			m_arDateFormat.Add("dd");							// "Day":	01, 02, 03, 04
			m_arDateFormat.Add("");
			// Year:													
			m_arDateFormat.Add("<Font Style=\"Header\">Year______________________________</Font>");			
			m_arDateFormat.Add("yy");							// "2 Digit Year": 	06
			m_arDateFormat.Add("yyyy");							// "4 Digit Year": 	2006
			//------------------------------------------------------------
			#endregion
		}
		#endregion

		#region Dispose and Initialize Components
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.txtString = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.chbEnsureDate = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.chbIncDec = new System.Windows.Forms.CheckBox();
			this.numFirst = new System.Windows.Forms.NumericUpDown();
			this.numSecond = new System.Windows.Forms.NumericUpDown();
			this.cmbIncDec = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.cmbEnsureDate = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.MainToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.lstDateView = new ElroLor.TelnoTro.ListView();
			((System.ComponentModel.ISupportInitialize)(this.numFirst)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numSecond)).BeginInit();
			this.SuspendLayout();
			// 
			// txtString
			// 
			this.txtString.Location = new System.Drawing.Point(0, 16);
			this.txtString.Name = "txtString";
			this.txtString.Size = new System.Drawing.Size(256, 21);
			this.txtString.TabIndex = 0;
			this.txtString.Text = "";
			this.txtString.TextChanged += new System.EventHandler(this.txtString_TextChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Date String:";
			// 
			// chbEnsureDate
			// 
			this.chbEnsureDate.Location = new System.Drawing.Point(0, 43);
			this.chbEnsureDate.Name = "chbEnsureDate";
			this.chbEnsureDate.Size = new System.Drawing.Size(104, 16);
			this.chbEnsureDate.TabIndex = 7;
			this.chbEnsureDate.Text = "Ensure date is";
			this.chbEnsureDate.CheckedChanged += new System.EventHandler(this.chbEnsureDate_CheckedChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(184, 45);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 14);
			this.label3.TabIndex = 11;
			this.label3.Text = "today.";
			// 
			// chbIncDec
			// 
			this.chbIncDec.Location = new System.Drawing.Point(0, 70);
			this.chbIncDec.Name = "chbIncDec";
			this.chbIncDec.Size = new System.Drawing.Size(16, 16);
			this.chbIncDec.TabIndex = 12;
			this.chbIncDec.CheckedChanged += new System.EventHandler(this.chbIncDec_CheckedChanged);
			// 
			// numFirst
			// 
			this.numFirst.Location = new System.Drawing.Point(144, 68);
			this.numFirst.Maximum = new System.Decimal(new int[] {
																	  9999,
																	  0,
																	  0,
																	  0});
			this.numFirst.Name = "numFirst";
			this.numFirst.Size = new System.Drawing.Size(48, 21);
			this.numFirst.TabIndex = 13;
			this.MainToolTip.SetToolTip(this.numFirst, "Increase or decrease the passed in date by the specified range");
			this.numFirst.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numFirst_KeyUp);
			this.numFirst.ValueChanged += new System.EventHandler(this.numFirst_ValueChanged);
			// 
			// numSecond
			// 
			this.numSecond.Location = new System.Drawing.Point(208, 68);
			this.numSecond.Maximum = new System.Decimal(new int[] {
																	   9999,
																	   0,
																	   0,
																	   0});
			this.numSecond.Name = "numSecond";
			this.numSecond.Size = new System.Drawing.Size(48, 21);
			this.numSecond.TabIndex = 14;
			this.MainToolTip.SetToolTip(this.numSecond, "Increase or decrease the passed in date by the specified range");
			this.numSecond.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numSecond_KeyUp);
			this.numSecond.ValueChanged += new System.EventHandler(this.numSecond_ValueChanged);
			// 
			// cmbIncDec
			// 
			this.cmbIncDec.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbIncDec.Items.AddRange(new object[] {
														   "Increase",
														   "Decrease"});
			this.cmbIncDec.Location = new System.Drawing.Point(16, 68);
			this.cmbIncDec.Name = "cmbIncDec";
			this.cmbIncDec.Size = new System.Drawing.Size(80, 21);
			this.cmbIncDec.TabIndex = 15;
			this.MainToolTip.SetToolTip(this.cmbIncDec, "Increase or decrease the passed in date by the specified range");
			this.cmbIncDec.SelectedIndexChanged += new System.EventHandler(this.cmbIncDec_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(96, 71);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(48, 14);
			this.label4.TabIndex = 16;
			this.label4.Text = "date by";
			this.MainToolTip.SetToolTip(this.label4, "Increase or decrease the passed in date by the specified range");
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(192, 71);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(20, 14);
			this.label5.TabIndex = 17;
			this.label5.Text = "to";
			this.MainToolTip.SetToolTip(this.label5, "Increase or decrease the passed in date by the specified range");
			// 
			// cmbEnsureDate
			// 
			this.cmbEnsureDate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbEnsureDate.Items.AddRange(new object[] {
															   "Equal to",
															   "Before",
															   "After"});
			this.cmbEnsureDate.Location = new System.Drawing.Point(104, 41);
			this.cmbEnsureDate.Name = "cmbEnsureDate";
			this.cmbEnsureDate.Size = new System.Drawing.Size(80, 21);
			this.cmbEnsureDate.TabIndex = 18;
			this.cmbEnsureDate.SelectedIndexChanged += new System.EventHandler(this.cmbEnsureDate_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(0, 96);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(128, 16);
			this.label2.TabIndex = 35;
			this.label2.Text = "Format date using:";
			// 
			// lstDateView
			// 
			this.lstDateView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstDateView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lstDateView.DefaultBackColor = System.Drawing.Color.White;
			this.lstDateView.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
			this.lstDateView.DefaultSelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(106)), ((System.Byte)(197)));
			this.lstDateView.DropMarker = 48;
			this.lstDateView.DropMarkerArrowsColor = System.Drawing.Color.Black;
			this.lstDateView.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
			this.lstDateView.DropMarkerColor = System.Drawing.Color.Gray;
			this.lstDateView.DropMarkerInvalidColor = System.Drawing.Color.Red;
			this.lstDateView.DropMarkerLeftArrow = 0x30;
			this.lstDateView.DropMarkerRightArrow = 0x1C;
			this.lstDateView.FullRowSelect = true;
			this.lstDateView.Location = new System.Drawing.Point(0, 112);
			this.lstDateView.Name = "lstDateView";
			this.lstDateView.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
			this.lstDateView.SelectedIndex = -1;
			this.lstDateView.SelectedItem = null;
			this.lstDateView.ShowAsInvalidDropZone = false;
			this.lstDateView.ShowMarkersColumn = false;
			this.lstDateView.Size = new System.Drawing.Size(256, 80);
			this.lstDateView.SmallImageList = null;
			this.lstDateView.TabIndex = 36;
			this.lstDateView.ViewablePoint = new System.Drawing.Point(0, 0);
			this.lstDateView.SelectedIndexChanged += new System.EventHandler(this.lstDateView_SelectedIndexChanged);
			// 
			// ctrlDate
			// 
			this.Controls.Add(this.lstDateView);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cmbEnsureDate);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.cmbIncDec);
			this.Controls.Add(this.numSecond);
			this.Controls.Add(this.numFirst);
			this.Controls.Add(this.chbIncDec);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.chbEnsureDate);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtString);
			this.Controls.Add(this.label5);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ctrlDate";
			this.Size = new System.Drawing.Size(256, 192);
			((System.ComponentModel.ISupportInitialize)(this.numFirst)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numSecond)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Control Value Retrieval

		public bool SetXmlValue(ValueStruct valueStruct)
		{	
			// obj must be a boxed DateTime or the unboxing cast throws.
			return valueStruct.xmlMgr.SetValue(valueStruct.XPath, (DateTime)valueStruct.obj);
		}
		public object GetXmlValue(ValueStruct valueStruct)
		{
			return valueStruct.xmlMgr.GetValue(valueStruct.xmlNode, System.DateTime.Now);
		}
		public bool SupportedTypes(string strType)
		{
			switch(strType)
			{
				case "System.String":
				case "System.DateTime":
					return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a tooltip from the three-field format. A non-null obj must be a DateTime or the
		/// cast throws.
		/// </summary>
		public string CreateAlt(object obj, string strFormat)
		{
			string	strToolTip = "", strObj;
			string[] arFormat;
			string[] arInnerFormat;

			if(obj == null)
				strObj = "Not Set";
			else
				strObj = ((DateTime)obj).ToShortDateString();

			strToolTip = "Random date selected between the specified range based off the input '" + strObj + "'.";

			// Break the passed in format down so that we can so list something more descriptive then just
			// passed in 1,1,1... like 'Date Before Today'
			arFormat = strFormat.Split(';');
			// Formats without exactly three ';' fields get only the plain date text.
			if(arFormat.Length != 3)
				return "Date: " + strObj;

			// The today rule is described only when the field is a single character.
			if(arFormat[1].Length == 1)
			{
				switch(arFormat[1])
				{
					case "0":
						strToolTip = "Returns today's date regardless of what you pass in.";
						break;
					case "1":
						strToolTip = "Returns that passed in date '" + strObj + "' if it's BEFORE today. Else returns yesterdays date.";
						break;
					case "2":
						strToolTip = "Returns that passed in date '" + strObj + "' if it's AFTER today. Else returns tomorrow date.";
						break;
					default:
						strToolTip = "Date: " + strObj;
						break;
				}
			}

			arInnerFormat = arFormat[2].Split(',');
			// The range field must split into exactly three comma parts. Otherwise only the plain
			// date text is returned.
			if(arInnerFormat.Length != 3)
				return "Date: " + strObj;

			// Direction "0" reads as increase. Any other value reads as decrease.
			if(arInnerFormat[0] == "0")
				strToolTip += "\r\n\r\nIncrease above date by " + arInnerFormat[1] + " to " + arInnerFormat[2];
			else
				strToolTip += "\r\n\r\nDecrease above date by " + arInnerFormat[1] + " to " + arInnerFormat[2];

			return strToolTip;
		}
		/// <summary>
		/// With no format, this gives the short date, or null when the value is unset.
		/// </summary>
		public string CreateDescription(object obj, string strFormat)
		{
			string[] arFormat;
			string strObj;
			// Break the passed in format down so that we can so list something more descriptive then just
			// passed in 1,1,1... like 'Date Before Today'
			if(strFormat == null || strFormat.Length == 0)
				if(obj == null)
					return null;
				else
					return ((DateTime)obj).ToShortDateString();

			if(obj == null)
				strObj = "Not Set";
			else
				strObj = ((DateTime)obj).ToShortDateString();

			arFormat = strFormat.Split(';');

			if(arFormat.Length != 3)
				return "Unknown Format";

			// Pattern-only formats show the date itself.
			if(arFormat[1] == "" && arFormat[2] == "")
				return strObj;

			// A range takes precedence over the today rule. For example, "MM/dd/yyyy;1;0,2,5"
			// gives "Date Range".
			if(arFormat[2].Length > 0)
				return "Date Range";

			switch(arFormat[1])
			{
				case "0":
					return "Today's Date";
				case "1":
					return "Date Before Today";
				case "2":
					return "Date After Today";
				default:
					return "Unknown Format";
			}
		}
		/// <summary>
		/// Any non-empty format is shown with the descriptive style.
		/// </summary>
		public string Style(object obj, string strFormat)
		{
			if(strFormat == null || strFormat.Length == 0)
				return "Default";

			return "DescriptiveText";

		}
		private object ApplyFormat(object obj, string strFromType, string strToType, string strFormat)
		{
			object refTag = null;
			return ApplyFormat(obj, strFromType, strToType, strFormat, ref refTag);
		}

		#region ApplyFormatting and "2nd tier" Functions
		public object ApplyFormat(object obj, string strFromType, string strToType, string strFormat, ref object Tag)
		{
			// The default pattern has no ';' fields. So with no format, a null obj gets no
			// generated date and stays null.
			if(strFormat == null || strFormat.Length == 0)
				strFormat = m_strDefaultFormat;
			
			// If obj is null then create a date that follows the formating rules
			if(obj == null)
			{
				// The generated date is rendered with the pattern, then parsed back below, so the
				// today rule and range shift also run on it.
				obj = GetDateAccordingToFormat(strFormat);
				if(obj == null)
					return null;

				// The generated date comes back as a string, so convert it
				// from a string into the requested type.
				strFromType = "System.String";
			}

			// Only String and DateTime sources are handled, matching SupportedTypes. Anything else
			// throws.
			switch(strFromType)
			{
				case "System.String":
					return ApplyFormatFromString(obj, strFromType, strToType, strFormat);
				case "System.DateTime":
					return ApplyFormatFromDate(obj, strFromType, strToType, strFormat);
			}

			throw new Exception(base.Name + " does not support the convertion from '" + strFromType + "' to '" + strToType + ".");
		}

		/// <summary>
		/// Based on the formatting of the control, come up with a date to use when one was not passed in.
		/// </summary>
		/// <param name="strFormat"></param>
		/// <returns>Returns a string format of an occurance.</returns>
		private object GetDateAccordingToFormat(string strFormat)
		{
			string[] arFormat;

			if(strFormat == null || strFormat.Length == 0)
				return null;

			arFormat = strFormat.Split(';');

			if(arFormat.Length < 2)
				return null;

			switch(arFormat[1])
			{
				case "0": // Today
					return DateTime.Today.ToString(arFormat[0]);
				case "1": // Before Today
					return DateTime.Today.AddDays(-1).ToString(arFormat[0]);
				case "2": // After Today
					return DateTime.Today.AddDays(1).ToString(arFormat[0]);
			}

			return null;
		}
		private object ApplyFormatFromString(object obj, string strFromType, string strToType, string strFormat)
		{
			DateTime dt;
			string strDateFormat = "";	//This is the format that we are going to apply to the return date if there is one

			//Try to parse the string into a date time
			dt = Common.Parser.DateTimeParser((string)obj, System.DateTime.Now);
			dt = ApplyDateProperties(dt, strFormat, ref strDateFormat);

			switch(strToType)
			{
				case "System.String":

					// Null only when strFormat was null. In that case the input string is returned
					// unformatted.
					if(strDateFormat != null)	//That means that the initial format sting didn't have a format at the end
						return ApplyStringFormat(dt, strDateFormat);
					else
						return obj;
				case "System.DateTime":
					return dt;
			}

			throw new Exception(base.Name + " does not support the conversion from '" + strFromType + "' to '" + strToType + ".");
		}

		#region Apply Specific Date/Time Formatting.
		/// <summary>
		/// This function looks for DateTime specific format and applies them creating a new 'Value' with these changes.
		/// If no format string is supplied the strDateFormat var is set to null thus letting your calling
		/// function know that they should not format the returning value.
		/// </summary>
		/// <param name="dateTime">The DateTime that we are going to affect with the passed in formatting.</param>
		/// <param name="strFormat">The string that we are to extract formatting from.</param>
		/// <param name="strDateFormat">This is the format string that we return so that we can tell the string 
		/// caller how (StringFormatting) to output the DateTime that we are returning.  If no string 
		/// format is supplied we set this to ""; this tells them to use the value.ToString() function.</param>
		private DateTime ApplyDateProperties(DateTime dateTime, string strFormat, ref string strDateFormat)
		{
			int iValue = 1, iToday = 0, iValue2 = 0, iValue3 = 0;
			DateTime dtTemp;	// Used to keep the time.
			int iRndDays = 0;
			string[] arFormat, arChange;
			// "" tells the caller to use plain ToString(). Null, set only when strFormat is null,
			// tells it to return the input as it came.
			strDateFormat = "";
			
			if(strFormat == null)
			{
				strDateFormat = null;
				return dateTime;
			}

			arFormat = strFormat.Split(';');

			// If [0] is not empty then it is the 'DateTime' format string
			if(arFormat.Length > 0)
				if(arFormat[0].Length > 0)
					strDateFormat = arFormat[0];

			// If [1] is not empty then it is the 'ensure date is equal to today' option
			if(arFormat.Length > 1)
				if(arFormat[1].Length > 0)
				{
					// An unparsable mode gives -1 and is skipped. Numbers above 2 fall through the
					// switch unchanged.
					iToday = Common.Parser.Int32Parser(arFormat[1], -1);
					if(iToday >= 0)
					{
						switch(iToday)
						{
							// Each rule replaces only the calendar day and keeps the time. "Today"
							// is taken from the local clock at call time.
							case 0:	//Make sure it's todays date
								if(dateTime.Date != System.DateTime.Now.Date)
								{
									dtTemp = System.DateTime.Now;
									dateTime = new DateTime(dtTemp.Year, dtTemp.Month, dtTemp.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond);
								}
								break;
							case 1:	//See if you changed it to today, if so, make it yesterday
								if(dateTime.Date >= System.DateTime.Now.Date)
								{
									dtTemp = System.DateTime.Now.AddDays(-1);
									dateTime = new DateTime(dtTemp.Year, dtTemp.Month, dtTemp.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond);
								}
								break;
							case 2:	//See if you changed it to today, if so, make it tomorrow
								if(dateTime.Date <= System.DateTime.Now.Date)
								{
									dtTemp = System.DateTime.Now.AddDays(1);
									dateTime = new DateTime(dtTemp.Year, dtTemp.Month, dtTemp.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond);
								}
								break;
						}
					}
				}

			// Format: Increase/Decrease Date By A Random Amount Between Specified Range: 0,iNum1,iNum2
			//    0 = Where [Increase (0)|Decrease(1)]  |  i32Num1 = Range Start  |  i32Num2 = Range End
			if(arFormat.Length > 2)
				if(arFormat[2].Length > 0)
				{
					arChange = arFormat[2].Split(',');
					// Only "1" means decrease. "0", any other number, or an unparsable value (-1)
					// all increase.
					iValue = Common.Parser.Int32Parser(arChange[0], -1);
					if(iValue == 1)
						iValue = -1;
					else
						iValue = 1;
					if(arChange.Length > 1)
						iValue2 = Common.Parser.Int32Parser(arChange[1]);
					if(arChange.Length > 2)
						iValue3 = Common.Parser.Int32Parser(arChange[2]);
					// Raises the end to at least the start, because Random.Next throws
					// ArgumentOutOfRangeException when min exceeds max. For example, "0,7,2"
					// becomes a fixed shift of 7.
					iValue3 = Math.Max(iValue2, iValue3);

					// Next's upper bound is exclusive, so the +1 makes the range end reachable.
					// For example, "1,3,5" subtracts 3, 4 or 5 days. Each call rolls again, so
					// repeated formatting of one value can give different dates.
					iRndDays = iValue * m_Random.Next(iValue2, iValue3  + 1);

					// To keep the Time
					dtTemp = dateTime.Date.AddDays(iRndDays);
					// Date dropped the time of day, so the original hour, minute, second and
					// millisecond are put back here.
					dateTime = new DateTime(dtTemp.Year, dtTemp.Month, dtTemp.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond);
				}

			return dateTime;
		}
		#endregion

		private object ApplyFormatFromDate(object obj, string strFromType, string strToType, string strFormat)
		{
			string strDateFormat = null;	//This is the format that we are going to apply to the return date if there is one
			DateTime dt = (DateTime)obj;
			dt = ApplyDateProperties(dt, strFormat, ref strDateFormat);

			switch(strToType)
			{
				case "System.String":
					return ApplyStringFormat(dt, strDateFormat);
				case "System.DateTime":
					return dt;
			}

			throw new Exception(base.Name + " does not support the convertion from '" + strFromType + "' to '" + strToType + ".");
		}

		#region ApplyStringFormat
		private string ApplyStringFormat(DateTime dateTime, string strFormat)
		{
			if(strFormat != null && strFormat.Length > 0)
			{
				try
				{
					// "day" and "month" aren't .NET patterns, so they are handled first and give
					// unpadded numbers, e.g. 4 for April.
					if(strFormat.StartsWith("day"))
						return dateTime.Day.ToString();
					if(strFormat.StartsWith("month") || strFormat == "M")
						return dateTime.Month.ToString();

					return dateTime.ToString(strFormat);
				}
				catch(Exception Exc)
				{
					// Wraps format errors together with the pattern that caused them.
					throw new Exception("Had a problem formating the number with the format string '" + strFormat + 
						"'. \r\n\r\nMore Information: \r\n\r\n" + Exc.ToString());
				}
			}
			return dateTime.ToString();
		}
		#endregion

		#endregion

		#endregion

		#region Change Events
		private void txtString_TextChanged(object sender, System.EventArgs e)
		{
			string strTemp = null;

			if(m_bLoading)
				return;

			if(txtString.Text.Trim().Length != 0)
				strTemp = txtString.Text.Trim();
			// Blank or whitespace text passes null, which yields a null value under the default
			// format. The null format here means only the default pattern is applied. The today
			// rule and range are applied when the value is rendered with Value.Format.
			Value.obj = ApplyFormat(strTemp, "System.String", Value.type, null);
			ThingsHaveChanged = true;
		}
		#endregion

		#region Date Format CheckListBox
		private void UpdateDateFormat()
		{
			lstDateView.Items.Clear();
			// m_strFormat holds only the pattern field, so the preview shows the typed date with
			// no today rule or random shift.
			DateTime dttemp = (DateTime)ApplyFormat(txtString.Text, "System.String", "System.DateTime", m_strFormat);
			for(int i=0; i<m_arDateFormat.Count; i++)
			{
				// If the date format string is a header
				if(((string)m_arDateFormat[i]).StartsWith("<"))
					lstDateView.Items.Add((string)m_arDateFormat[i]).Enabled = false;
				// Blank stings.
				else if(((string)m_arDateFormat[i]).Length == 0)
					lstDateView.Items.Add((string)m_arDateFormat[i], 5).Enabled = false;
				// Shortcuts
				else if(((string)m_arDateFormat[i]).StartsWith("day"))				
					lstDateView.Items.Add(dttemp.Day.ToString());
				else if(((string)m_arDateFormat[i]).StartsWith("month") || (string)m_arDateFormat[i] == "M")
					lstDateView.Items.Add((dttemp.Month).ToString());
				// Date Formats
				else
					lstDateView.Items.Add(dttemp.ToString((string)m_arDateFormat[i]));

				// If the formatting string that they passed in, is the same as this loop index
				if(m_strFormat != null && m_strFormat.Length > 0)
					if(m_strFormat == (string)m_arDateFormat[i])
						lstDateView.SelectedIndex = i;
			}

			// Ensure the user can see what they've currently selected
			if(lstDateView.SelectedItem != null)
				lstDateView.SelectedItem.EnsureVisible();
		}
		
		private void lstDateView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(m_bLoading)
				return;
			ThingsHaveChanged = true;
		}
		#endregion

		#region Date Format String Utilities
		private void UpdateFormatString()
		{
			string strTemp = "";
			m_strFormat = null;
			if(lstDateView.SelectedIndex >= 0)
			{
				// Relies on list indexes matching m_arDateFormat indexes one to one.
				m_strFormat = (string)m_arDateFormat[lstDateView.SelectedIndex];
				strTemp = (string)m_strFormat;
			}

			// Both separators are always written, so the stored format always has three fields.
			// For example, pattern only gives "MM/dd/yyyy;;", and all options give
			// "MM/dd/yyyy;1;0,2,5".
			strTemp += ";";
			if(chbEnsureDate.Checked)
				strTemp += cmbEnsureDate.SelectedIndex.ToString();
			
			strTemp += ";";
			if(chbIncDec.Checked)
				strTemp += cmbIncDec.SelectedIndex.ToString() + "," + numFirst.Value + "," + numSecond.Value;

			Value.Format = strTemp;
		}

		private void LoadValuesBasedOffFormat(string strFormat)
		{
			string[] arFormat, arIncDec;
			int		 i32Temp = 0;
			// Saves the caller's loading state, so nested use inside the Value setter doesn't end
			// suppression early.
			bool	 bTemp = m_bLoading;

			m_bLoading = true;

			chbEnsureDate.Checked = false;
			chbIncDec.Checked = false;
			// Resets every option first, so a field missing from the new format doesn't keep the
			// previous value's setting.
			cmbEnsureDate.SelectedIndex = 0;
			cmbIncDec.SelectedIndex = 0;
			lstDateView.SelectedIndex = -1;
			numFirst.Value = 0;
			numSecond.Value = 0;

			if(strFormat == null)
				return;

			arFormat = strFormat.Split(';');

			// Checking to see what our date format is.
			// 'MM/dd/yyyy', '&0;1;2,iNum,iNum;', etc
			if(arFormat.Length > 0 && arFormat[0].Length > 0)
				m_strFormat = arFormat[0];
			else
				m_strFormat = m_strDefaultFormat;

			// Checking to see if we have 'Ensure date is...' Item Getting Flaged
			if(arFormat.Length > 1 && arFormat[1].Length > 0)
			{
				chbEnsureDate.Checked = true;
				// An unparsable rule leaves the box checked with "Equal to" selected.
				i32Temp = Common.Parser.Int32Parser(arFormat[1], -1);
				if(i32Temp >= 0)
					cmbEnsureDate.SelectedIndex = (i32Temp);
			}

			// Checking to see if we have 'Increase/Decrease Date By A Random Amount Between Specified Range'
			// I used a ',' (comma) to seperate them just to make it abit different.
			if(arFormat.Length > 2 && arFormat[2].Length > 0)
			{
				arIncDec = arFormat[2].Split(',');

				chbIncDec.Checked = true;
				if(arIncDec.Length > 0)
					cmbIncDec.SelectedIndex = Common.Parser.Int32Parser(arIncDec[0]);
				if(arIncDec.Length > 1)
					numFirst.Value = Common.Parser.Int32Parser(arIncDec[1]);
				if(arIncDec.Length > 2)
					numSecond.Value = Common.Parser.Int32Parser(arIncDec[2]);
			}

			// Resetting value
			m_bLoading = bTemp;
		}
		private void numFirst_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Forwards typed digits at once, rather than waiting for the control to commit its
			// edit text.
			numFirst_ValueChanged(null, null);
		}

		private void numFirst_ValueChanged(object sender, System.EventArgs e)
		{
			if(m_bLoading)
				return;

			// Keeps the range end at or above the start in the controls. ApplyDateProperties also
			// clamps it.
			if(numSecond.Value < numFirst.Value)
				numSecond.Value = numFirst.Value;

			chbIncDec.Checked = true;
			ThingsHaveChanged = true;
		}

		private void numSecond_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			numSecond_ValueChanged(null, null);
		}

		private void numSecond_ValueChanged(object sender, System.EventArgs e)
		{
			if(m_bLoading)
				return;

			chbIncDec.Checked = true;
			ThingsHaveChanged = true;
		}
		private void cmbIncDec_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(m_bLoading)
				return;

			chbIncDec.Checked = true;
			ThingsHaveChanged = true;
		}

		private void cmbEnsureDate_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(m_bLoading)
				return;
			chbEnsureDate.Checked = true;
			ThingsHaveChanged = true;
		}
		private void chbEnsureDate_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_bLoading)
				return;
			ThingsHaveChanged = true;
		}
		private void chbIncDec_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_bLoading)
				return;
			ThingsHaveChanged = true;
		}
		private void chbFormatDate_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_bLoading)
				return;
			ThingsHaveChanged = true;
		}
		private void lstDateView_Click(object sender, System.EventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs, ref bool Cancel)
		{
			if(m_bLoading)
				return;
			ThingsHaveChanged = true;
		}
		#endregion

	}
}
