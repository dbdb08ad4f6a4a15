/*
 * A Windows Forms user control that edits a number held in a ValueStruct as text and, for values
 * whose type is not System.Int32, builds a .NET numeric format string from checkboxes, a prefix
 * box, a decimal count and a negative-style list. Assigning Value is the entry point: it sets a
 * loading flag, resets the option controls from the struct's Format string, then shows the value
 * as plain text. Later typing parses the text back into Value.obj, and option changes rewrite
 * Value.Format. Each change goes through ThingsHaveChanged, which raises ThingsChanged_Event with
 * the flag and the formatted text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using mshtml;
using Common;
using WebAutomationReferences;


namespace VariableEditor
{
	public class ctrlInt32 : System.Windows.Forms.UserControl
	{
		#region events
		/// <summary>
		/// Backing delegate for ThingsChanged_Event; it stays null until a handler subscribes, so
		/// the ThingsHaveChanged setter checks it before invoking.
		/// </summary>
		private ThingsChanged_EventHandler v;
		public event ThingsChanged_EventHandler ThingsChanged_Event 
		{
			add {v += value;}
			remove {v -= value;}
		}
		#endregion

		#region Properties
		public string Description { get { return "The number keyword denotes a float type that stores values from ±1.5 × 10-45 to ±3.4 × 1038 with 7 digits of precision.";}}
		public string type { get { return "System.Int32";}}
		public string BaseType { get { return type;} }
		public string TypeDescription { get { return "Number";}}
		public WebAutomationReferences.ValueStructerCollection Script{ get { return m_Script;} set { m_Script = value;}}
		public WebAutomationReferences.ValueStructerCollection Local{ get { return m_Local;} set { m_Local = value;}}
		public WebAutomationReferences.ValueStruct Value
		{
			get { return m_ValueStruct;}
			set 
			{	
				#region Param Chex
				if(value == null) throw new ArgumentNullException("Value","You should never pass in a structure the is null.");
				#endregion
				// We are loading.
				// Don't fire off functions at the control.
				m_bLoading = true;
				// m_bLoading was set just above, so the control changes made by SetFormatingView
				// and the text assignment return early in txtString_TextChanged and UpdateFormat
				// instead of overwriting the struct being loaded.
				m_ValueStruct = value;
				//
				// Set the user control on how it should format the text.
				SetFormatingView();
				//
				txtString.Text = (string) ApplyFormat(m_ValueStruct.obj,m_ValueStruct.type,typeof(string).ToString(),null);	
				//

				m_bLoading = false;
				// The text box was filled with a null format, so it shows the bare number that
				// txtString_TextChanged can parse back. This assignment also raises the event with
				// false once loading ends.
				ThingsHaveChanged = false;
			}
		}
		public HTMLDocument BaseHtmlDoc { set { m_Doc = value;}}
		public bool ThingsHaveChanged 
		{get { return m_bThingsHaveChanged;} 
			set 
			{
				m_bThingsHaveChanged = value;
				// Subscribers receive the text formatted with Value.Format, unlike the text box.
				// This reads Value, so the event cannot be raised before a struct has been
				// assigned.
				if(v != null) v(m_bThingsHaveChanged,(string) ApplyFormat(Value.obj,Value.type,typeof(string).ToString(),Value.Format));
			}
		}
		#endregion

		#region Private Variables
		private bool m_bLoading = false;
		private WebAutomationReferences.ValueStructerCollection m_Script = null;
		private WebAutomationReferences.ValueStructerCollection m_Local = null;
		private WebAutomationReferences.ValueStruct m_ValueStruct = null;
		private HTMLDocument m_Doc = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtString;
		private System.Windows.Forms.NumericUpDown numDecimal;
		private System.Windows.Forms.CheckBox chbPref;
		private System.Windows.Forms.TextBox txtPrefSymbol;
		private System.Windows.Forms.CheckBox chbCommaSep;
		private bool m_bThingsHaveChanged = false;
		private System.Windows.Forms.CheckBox chbFixedDec;
		private System.Windows.Forms.ListBox lstNegDisplay;
		private System.Windows.Forms.Label label2;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region Control Setup
		public ctrlInt32()
		{
			// 
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.txtString = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.numDecimal = new System.Windows.Forms.NumericUpDown();
			this.chbCommaSep = new System.Windows.Forms.CheckBox();
			this.chbPref = new System.Windows.Forms.CheckBox();
			this.txtPrefSymbol = new System.Windows.Forms.TextBox();
			this.chbFixedDec = new System.Windows.Forms.CheckBox();
			this.lstNegDisplay = new System.Windows.Forms.ListBox();
			this.label2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.numDecimal)).BeginInit();
			this.SuspendLayout();
			// 
			// txtString
			// 
			this.txtString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtString.Location = new System.Drawing.Point(0, 16);
			this.txtString.Name = "txtString";
			this.txtString.Size = new System.Drawing.Size(256, 21);
			this.txtString.TabIndex = 0;
			this.txtString.Text = "0";
			this.txtString.TextChanged += new System.EventHandler(this.txtString_TextChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Number:";
			// 
			// numDecimal
			// 
			this.numDecimal.Location = new System.Drawing.Point(152, 46);
			this.numDecimal.Name = "numDecimal";
			this.numDecimal.Size = new System.Drawing.Size(88, 21);
			this.numDecimal.TabIndex = 5;
			this.numDecimal.Value = new System.Decimal(new int[] {
																	 2,
																	 0,
																	 0,
																	 0});
			this.numDecimal.ValueChanged += new System.EventHandler(this.numDecimal_ValueChanged);
			// 
			// chbCommaSep
			// 
			this.chbCommaSep.Location = new System.Drawing.Point(0, 80);
			this.chbCommaSep.Name = "chbCommaSep";
			this.chbCommaSep.Size = new System.Drawing.Size(192, 16);
			this.chbCommaSep.TabIndex = 6;
			this.chbCommaSep.Text = "Use 1000 Separator (,)";
			this.chbCommaSep.CheckedChanged += new System.EventHandler(this.chb_CheckedChanged);
			// 
			// chbPref
			// 
			this.chbPref.Location = new System.Drawing.Point(0, 112);
			this.chbPref.Name = "chbPref";
			this.chbPref.Size = new System.Drawing.Size(136, 16);
			this.chbPref.TabIndex = 8;
			this.chbPref.Text = "Prefix this symbol :";
			this.chbPref.CheckedChanged += new System.EventHandler(this.chb_CheckedChanged);
			// 
			// txtPrefSymbol
			// 
			this.txtPrefSymbol.Location = new System.Drawing.Point(136, 104);
			this.txtPrefSymbol.Name = "txtPrefSymbol";
			this.txtPrefSymbol.Size = new System.Drawing.Size(24, 21);
			this.txtPrefSymbol.TabIndex = 9;
			this.txtPrefSymbol.Text = "$";
			this.txtPrefSymbol.TextChanged += new System.EventHandler(this.txtPrefSymbol_TextChanged);
			// 
			// chbFixedDec
			// 
			this.chbFixedDec.Location = new System.Drawing.Point(0, 48);
			this.chbFixedDec.Name = "chbFixedDec";
			this.chbFixedDec.Size = new System.Drawing.Size(152, 16);
			this.chbFixedDec.TabIndex = 11;
			this.chbFixedDec.Text = "Fixed decimal places:";
			this.chbFixedDec.CheckedChanged += new System.EventHandler(this.chb_CheckedChanged);
			// 
			// lstNegDisplay
			// 
			this.lstNegDisplay.Items.AddRange(new object[] {
															   "-1234.00",
															   "(1234.00)"});
			this.lstNegDisplay.Location = new System.Drawing.Point(0, 152);
			this.lstNegDisplay.Name = "lstNegDisplay";
			this.lstNegDisplay.ScrollAlwaysVisible = true;
			this.lstNegDisplay.Size = new System.Drawing.Size(240, 30);
			this.lstNegDisplay.TabIndex = 13;
			this.lstNegDisplay.SelectedIndexChanged += new System.EventHandler(this.lstNegDisplay_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(0, 136);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(120, 16);
			this.label2.TabIndex = 14;
			this.label2.Text = "Negative numbers:";
			// 
			// ctrlInt32
			// 
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lstNegDisplay);
			this.Controls.Add(this.chbFixedDec);
			this.Controls.Add(this.txtPrefSymbol);
			this.Controls.Add(this.chbPref);
			this.Controls.Add(this.chbCommaSep);
			this.Controls.Add(this.numDecimal);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtString);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ctrlInt32";
			this.Size = new System.Drawing.Size(256, 192);
			((System.ComponentModel.ISupportInitialize)(this.numDecimal)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		#endregion

		#region GetSetValue
		public bool SetXmlValue(ValueStruct valueStruct)
		{
		    // Casts obj to int, so obj must already hold a boxed Int32; the node receives its
		    // plain decimal text.
		    return valueStruct.xmlMgr.SetValue(valueStruct.xmlNode,"",((int)valueStruct.obj).ToString()); 
		}
		public object GetXmlValue(ValueStruct valueStruct)
		{
			// Undoes the XML-safe escaping on the node text before it is parsed as an Int32.
			string s = Common.XmlHelper.RevertXmlSafeStr(valueStruct.xmlNode.InnerText);
			return Common.Parser.Int32Parser(s); 
		}
		#endregion

		#region Supported Type Check
		/// <summary>
		/// Accepts the same two source types that ApplyFormat can convert from.
		/// </summary>
		public bool SupportedTypes(string strType)
		{
			switch(strType)
			{
				case "System.String":
					return true;
				case "System.Int32":
					return true;
			}
			return false;
		}
		#endregion

		#region Applying Formats
		private object ApplyFormat(object obj,string strFromType,string strToType,string strFormat)
		{
			Object oTag = null;
			return ApplyFormat(obj,strFromType,strToType,strFormat,ref oTag);
		}
		public object ApplyFormat(object obj,string strFromType,string strToType,string strFormat, ref Object Tag)
		{
			// A null value yields null instead of an exception, while any source type other than
			// the two cases throws.
			if(obj == null) return null;
			switch(strFromType)
			{
				case "System.String":
					return ApplyFormatFromString(obj,strFromType,strToType,strFormat);
				case "System.Int32":
					return ApplyFormatFromInt(obj,strFromType,strToType,strFormat);
			}
			throw new Exception(this.Name + " does not support the convertion from '" + strFromType + "' to '" + strToType + ".");
		}
		
		private object ApplyFormatFromString(object obj,string strFromType,string strToType,string strFormat)
		{
			//
			switch(strToType)
			{
				case "System.String":
					// Any non-null format sends the text through a double parse and
					// ApplyStringFormat. Only a null format returns the text unchanged.
					if(strFormat != null && strFormat.Length >= 0)
					{
						double d = Parser.DoubleParser((string)obj,0d); 
						return ApplyStringFormat(d,strFormat);	
					}
					return obj;
				case "System.Int32":
					// This is the path txtString_TextChanged uses when Value.type is System.Int32,
					// which turns the typed text into the stored number.
					return (Common.Parser.Int32Parser((string)obj));
			}
			throw new Exception(this.Name + " does not support the convertion from '" + strFromType + "' to '" + strToType + ".");
		}
		private object ApplyFormatFromInt(object obj,string strFromType,string strToType,string strFormat)
		{
			//
			switch(strToType)
			{	
				case "System.String":
					// The int is widened to double here, so it goes through the same double
					// formatting as parsed strings.
					return ApplyStringFormat((int)obj,strFormat);
				case "System.Int32":
					return obj;
			}
			throw new Exception(this.Name + " does not support the convertion from '" + strFromType + "' to '" + strToType + ".");
		}
		#endregion
				
		#region Hellpers
		private string ApplyStringFormat(double d, string strFormat)
		{
			// A null or empty format falls back to the default ToString. For example, -1234 with
			// "###############.##########;(###############.##########)" gives "(1234)", because
			// the optional decimal digits and point drop out.
			if( strFormat != null && strFormat.Length > 0 )
			{
				try
				{
					return d.ToString(strFormat);
				}
				catch(Exception e)
				{
					throw new Exception("Had a problem formating the number with the format string '" + strFormat + "'. \r\n\r\nMore Information: \r\n\r\n" + e.ToString());
				}
			}
			return d.ToString();		
		}
		#endregion 

		#region UI events
		private void txtString_TextChanged(object sender, System.EventArgs e)
		{
			// Skips while Value is being loaded, so resetting the text box does not overwrite
			// Value.obj.
			if(m_bLoading) return;
			// NOTE: WE DON''T WANT TO SET THE FORMAT STRING. the way this goes is the ApplyFormat attribute is a way of conforming the
			// 'irregular' formating into something regular, to make generic controls able to adapt to 'irregular' formatted content.
			// When we read the string, we parse the number, and set it as the regular format - in this case an 'Int32' type.
			Value.obj = ApplyFormat((object)txtString.Text,typeof(String).ToString(),Value.type,null);
			ThingsHaveChanged = true;
		}
		private void chb_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateFormat();
		}
		/// <summary>
		/// The prefix symbol only appears in the format while its checkbox is ticked, so edits are
		/// ignored otherwise.
		/// </summary>
		private void txtPrefSymbol_TextChanged(object sender, System.EventArgs e)
		{
			if(chbPref.Checked) UpdateFormat();
		}
		/// <summary>
		/// The decimal count only matters when fixed decimals are on.
		/// </summary>
		private void numDecimal_ValueChanged(object sender, System.EventArgs e)
		{
			if(chbFixedDec.Checked) UpdateFormat();
		}
		private void lstNegDisplay_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateFormat();
		}
		#endregion

		#region user control formating
		/// <summary>
		/// Resets every option to its default, then reads Value.Format back into the controls. For
		/// example, "$###,###,###,###,###.00;($###,###,###,###,###.00)" selects parentheses, the
		/// separator, prefix "$" and two fixed decimals.
		/// </summary>
		private void SetFormatingView()
		{
			string strFormat = "";
			// Initalize.
			chbPref.Checked = false;
			chbCommaSep.Checked = false;
			chbFixedDec.Checked = false;
			txtString.Text = "";
			txtPrefSymbol.Text = "$";
			numDecimal.Value = 2;
			lstNegDisplay.SelectedIndex = 0;
			//
			// Set controls accordingly
			if(Value.type == "System.Int32")
			{
				chbPref.Enabled = false;
				chbCommaSep.Enabled = false;
				chbFixedDec.Enabled = false;
				txtPrefSymbol.Enabled = false;
				numDecimal.Enabled = false;
				lstNegDisplay.Enabled = false;
				// Int32 values keep no format, so every option is disabled and any stored format
				// is cleared.
				Value.Format = "";
			}
			else
			{
				chbPref.Enabled = true;
				chbCommaSep.Enabled = true;
				chbFixedDec.Enabled = true;
				txtPrefSymbol.Enabled = true;
				numDecimal.Enabled = true;
				lstNegDisplay.Enabled = true;
			}

			//
			// Set the format if it's got one.
			if(Value.Format.Length == 0) return;
			// Sets negative number view.
			if(Value.Format.IndexOf(";(") >= 0) 
			{
				lstNegDisplay.SelectedIndex = 1;
				// Takes the decimal pattern between the point and the negative section, so "00"
				// rather than the whole string is tested below.
				strFormat = Parser.GetBetween(0,Value.Format,".",";(");
			}
			else
				strFormat = Parser.GetBetween(0,Value.Format,".",null);
			// Check for comma sep.
			if(Value.Format.IndexOf("###,###") >= 0) chbCommaSep.Checked = true;
			// Check preceeding symbol. 
			if(!Value.Format.StartsWith("#"))
			{
				// The prefix is whatever precedes the first "#".
				txtPrefSymbol.Text = Parser.GetBetween(0,Value.Format,null,"#");
				chbPref.Checked = true;
			}
			// Check Fixed Deciaml
			if(strFormat.StartsWith("0")) 
			{
				chbFixedDec.Checked = true;
				// Each "0" after the point is one fixed decimal place, so "00" sets the count to
				// 2.
				numDecimal.Value = strFormat.Length;
			}
		}
		private void UpdateFormat()
		{
			// Ignores the option resets SetFormatingView makes during loading.
			if(m_bLoading) return;
			string strFormat = "";
			// First we check for the default case. if we have the default case, we should remove our format string form the XML node.
			if(	!chbPref.Checked && !chbCommaSep.Checked && 
				!chbFixedDec.Checked && lstNegDisplay.SelectedIndex == 0 )
			{
				// we don't anything about formats.
				Value.Format = "";
				// With every option at its default, the format is emptied and text is shown
				// unformatted.
				ThingsHaveChanged = true;
				return;
			}
			if(chbPref.Checked) strFormat += txtPrefSymbol.Text;
			if(chbCommaSep.Checked)	strFormat += "###,###,###,###,###";
			else strFormat += "###############";
			if(chbFixedDec.Checked)
			{
				strFormat += ".";
				// Appends one "0" per decimal place, for example three zeros when numDecimal is 3.
				for(int i = 0; i < numDecimal.Value; i++)
					strFormat += "0";
			}
			else 
				strFormat += ".##########";
			// Lastly setup for negative numbers.
			if(lstNegDisplay.SelectedIndex == 1)
				strFormat = strFormat + ";(" + strFormat + ")";
			// With parentheses chosen, the whole positive pattern is repeated inside "(...)" as
			// the negative section, which SetFormatingView detects by ";(".
			Value.Format = strFormat;
			ThingsHaveChanged = true;
			//
		}

		#endregion
	}
}
