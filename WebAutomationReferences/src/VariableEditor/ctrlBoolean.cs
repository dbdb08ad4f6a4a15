/*
 * A WinForms user control edits a boolean variable through three radio buttons (True, False and
 * Random), and it converts values among the string, Int32 and Boolean type names. Setting Value
 * loads the radio state while change handling is suppressed, then clears the changed flag. Each
 * radio handler writes its choice into the shared ValueStruct, converted to that variable's own
 * type, and sets ThingsHaveChanged, which raises ThingsChanged_Event. ApplyFormat dispatches on
 * the source type to one of three converters, and the format "random" makes them draw a fresh
 * value instead of using the stored one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using WebAutomationReferences;
using Common;
using mshtml;

namespace VariableEditor
{
	public class ctrlBoolean : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The converters compare a format to this exactly, but the Value setter lowercases the
		/// format first, so "Random" selects the Random button there.
		/// </summary>
		private const string RANDOM = "random";

		public event WebAutomationReferences.ThingsChanged_EventHandler	ThingsChanged_Event;

		public string Description
		{
			get
			{
				return "It is used to declare variables to store the Boolean values, true and false.";
			}
		}
		public string type
		{
			get
			{
				return "System.Boolean";
			}
		}
		public string BaseType
		{
			get
			{
				return type;
			}
		}
		public string TypeDescription
		{
			get
			{
				return "Boolean";
			}
		}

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

		public ValueStruct Value
		{
			get
			{
				return m_ValueStruct;
			}
			set
			{
				// m_bLoading is raised before the radios are cleared, so the CheckedChanged
				// handlers return early and do not write back into the structure being loaded.
				System.Diagnostics.Debug.Assert(value != null, "You should never pass in a structure that is null.");
				
				m_bLoading = true;
				rdbTrue.Checked = false;
				rdbFalse.Checked = false;
				rdbRandom.Checked = false;
				m_ValueStruct = value;
				// If the format is not random and obj is null, all three buttons stay unchecked.
				if(m_ValueStruct.Format.ToLower () == RANDOM)
					rdbRandom.Checked = true;
				else if(m_ValueStruct.obj != null)
					if((bool) ApplyFormat(m_ValueStruct.obj, m_ValueStruct.type, "System.Boolean", m_ValueStruct.Format))
						rdbTrue.Checked = true;
					else
						rdbFalse.Checked = true;
				m_bLoading = false;
				// This assignment still raises ThingsChanged_Event, with the flag false.
				ThingsHaveChanged = false;
			}
		}
		public HTMLDocument BaseHtmlDoc
		{
			set
			{
				m_Doc = value;
			}
		}
		private bool				m_bLoading = false;
		private bool				m_bThingsHaveChanged = false;
		public bool ThingsHaveChanged
		{
			get
			{
				return m_bThingsHaveChanged;
			}
			set
			{
				m_bThingsHaveChanged = value;
				// The value is sent as a string using the stored format; with the random format,
				// each raise carries a freshly drawn "True" or "False".
				if(ThingsChanged_Event != null)
					ThingsChanged_Event(m_bThingsHaveChanged, (string) ApplyFormat(Value.obj, Value.type, "System.String", Value.Format));
			}
		}

		// This instance will be used to generate the random numbers.
		private Random	m_Random = new Random(DateTime.Now.Millisecond);

		private ValueStructerCollection	m_Script = null;
		private ValueStructerCollection	m_Local = null;
		private ValueStruct				m_ValueStruct = null;
		private HTMLDocument			m_Doc = null;
        private Label label1;
        private RadioButton rdbTrue;
        private RadioButton rdbFalse;
        private RadioButton rdbRandom;
		private System.ComponentModel.Container components = null;


		public ctrlBoolean()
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
            this.rdbTrue = new System.Windows.Forms.RadioButton();
            this.rdbFalse = new System.Windows.Forms.RadioButton();
            this.rdbRandom = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 16);
            this.label1.TabIndex = 3;
            this.label1.Text = "Boolean:";
            // 
            // rdbTrue
            // 
            this.rdbTrue.Location = new System.Drawing.Point(8, 16);
            this.rdbTrue.Name = "rdbTrue";
            this.rdbTrue.Size = new System.Drawing.Size(104, 16);
            this.rdbTrue.TabIndex = 4;
            this.rdbTrue.Text = "True";
            this.rdbTrue.CheckedChanged += new System.EventHandler(this.rdbTrue_CheckedChanged);
            // 
            // rdbFalse
            // 
            this.rdbFalse.Location = new System.Drawing.Point(8, 32);
            this.rdbFalse.Name = "rdbFalse";
            this.rdbFalse.Size = new System.Drawing.Size(104, 16);
            this.rdbFalse.TabIndex = 5;
            this.rdbFalse.Text = "False";
            this.rdbFalse.CheckedChanged += new System.EventHandler(this.rdbFalse_CheckedChanged);
            // 
            // rdbRandom
            // 
            this.rdbRandom.Location = new System.Drawing.Point(8, 48);
            this.rdbRandom.Name = "rdbRandom";
            this.rdbRandom.Size = new System.Drawing.Size(104, 16);
            this.rdbRandom.TabIndex = 6;
            this.rdbRandom.Text = "Random";
            this.rdbRandom.CheckedChanged += new System.EventHandler(this.rdbRandom_CheckedChanged);
            // 
            // ctrlBoolean
            // 
            this.Controls.Add(this.rdbRandom);
            this.Controls.Add(this.rdbFalse);
            this.Controls.Add(this.rdbTrue);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ctrlBoolean";
            this.Size = new System.Drawing.Size(256, 192);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// A null obj writes a null string; otherwise obj is cast to bool, so it must hold a
		/// boolean here, not an Int32 or a string.
		/// </summary>
		public bool SetXmlValue(ValueStruct valueStruct)
		{
			if(valueStruct.obj == null)
				return valueStruct.xmlMgr.SetValue(valueStruct.xmlNode, "", (string) null);
			else
				return valueStruct.xmlMgr.SetValue(valueStruct.xmlNode, "", (bool) valueStruct.obj);
		}
		public object GetXmlValue(ValueStruct valueStruct)
		{
			// The node text is un-escaped from its XML-safe form before it is parsed.
			string strValue = XmlHelper.RevertXmlSafeStr(valueStruct.xmlNode.InnerText);
			return Parser.BooleanParser(strValue);
		}
		/// <summary>
		/// These are the type names that the ApplyFormat converters accept.
		/// </summary>
		public bool SupportedTypes(string strType)
		{
			switch(strType)
			{
				case "System.Boolean":	return true;
				case "System.String":	return true;
				case "System.Int32":	return true;
			}
			return false;
		}

		/// <summary>
		/// Only the random format gets alt text; every other format yields an empty string.
		/// </summary>
		public string CreateAlt(object obj, string strFormat)
		{
			string strAlt = "";
			if(strFormat == RANDOM)
				strAlt = "Randomly return a boolean.";
			return strAlt;
		}
		/// <summary>
		/// Unlike CreateAlt, a non-random format yields null rather than an empty string.
		/// </summary>
		public string CreateDescription(object obj, string strFormat)
		{
			string strDesc = "";
			if(strFormat == RANDOM)
				strDesc = "Random Bool";
			else
				strDesc = null;
			return strDesc;
		}

		/// <summary>
		/// This is a convenience overload for internal calls that discards Tag; the public overload
		/// never assigns Tag.
		/// </summary>
		private object ApplyFormat(object obj, string strFromType, string strToType, string strFormat)
		{
			object	Tag = null;
			return ApplyFormat(obj, strFromType, strToType, strFormat, ref Tag);
		}
		/// <summary>
		/// A null obj returns null before any type check; an unknown source type throws.
		/// </summary>
		public object ApplyFormat(object obj, string strFromType, string strToType, string strFormat, ref object Tag)
		{
			if(obj == null)
				return null;

			switch(strFromType)
			{
				case "System.String":	return ApplyFormatFromString(obj, strFromType, strToType, strFormat);
				case "System.Int32":	return ApplyFormatFromInt(obj, strFromType, strToType, strFormat);
				case "System.Boolean":	return ApplyFormatFromBool(obj, strFromType, strToType, strFormat);
			}
			throw new Exception(Name + " does not support the convertion from \'" + strFromType + "\' to \'" + strToType + ".");
		}
		private object ApplyFormatFromString(object obj, string strFromType, string strToType, string strFormat)
		{
			bool bValue = false;
			switch(strToType)
			{
				case "System.String":
					if(strFormat == RANDOM)
						return ReturnRandomBool().ToString();
					else if(strFormat != null && (strFormat.Length >= 0))
					{
						bValue = Parser.BooleanParser((string) obj, false);
						return bValue.ToString();
					}
					return obj;
				case "System.Int32":
					if(strFormat == RANDOM)
						bValue = ReturnRandomBool();
					else
						bValue = Parser.BooleanParser((string) obj, false);
					
					// Int32 output encodes true as 1 and false as 0.
					if(bValue == true)
						return 1;
					else
						return 0;
				case "System.Boolean":
					if(strFormat == RANDOM)
						return ReturnRandomBool();
					else
					{
						bValue = Parser.BooleanParser((string) obj, false);
						return bValue;
					}
			}
			throw new Exception(Name + " does not support the convertion from \'" + strFromType + "\' to \'" + strToType + ".");
		}
		private object ApplyFormatFromInt(object obj, string strFromType, string strToType, string strFormat)
		{
			int nValue = 0;
			bool bReturn = false;
			switch(strToType)
			{
				case "System.String":
					if(strFormat == RANDOM)
						return ReturnRandomBool().ToString();

					// Any nonzero integer counts as true; for example, 5 becomes true and is then
					// rendered as a string by the bool converter.
					nValue = 0;
					if(obj != null)
						nValue = (int) obj;
					if(nValue == 0)
						bReturn = false;
					else
						bReturn = true;
					
					// Routing through the bool converter applies the same string rules used for
					// booleans.
					return ApplyFormatFromBool(bReturn, "System.Boolean", strToType, strFormat);
				case "System.Boolean":
					if(strFormat == RANDOM)
						return ReturnRandomBool();

					nValue = 0;
					if(obj != null)
						nValue = (int) obj;
					if(nValue == 0)
						bReturn = false;
					else
						bReturn = true;
					return bReturn;
				case "System.Int32":
					if(strFormat == RANDOM)
					{
						bReturn = ReturnRandomBool();
						if(bReturn == true)
							return 1;
						else
							return 0;
					}
					else
						return obj;
			}
			throw new Exception(Name + " does not support the convertion from \'" + strFromType + "\' to \'" + strToType + ".");
		}
		private object ApplyFormatFromBool(object obj, string strFromType, string strToType, string strFormat)
		{
			bool	bValue = false;
			// Any non-bool input is treated as false, so the later null checks always pass.
			if(!(obj is bool))
				obj = false;

			switch(strToType)
			{
				case "System.String":
					if(strFormat == RANDOM)
						return ReturnRandomBool().ToString();
					if(obj != null)
						bValue = (bool) obj;
					// Going through the string converter gives "True" or "False" for a non-null
					// format, and bValue.ToString() when the format is null.
					return ApplyFormatFromString(bValue.ToString(), "System.Boolean", strToType, strFormat);
				case "System.Boolean":
					if(strFormat == RANDOM)
						bValue = ReturnRandomBool();
					else if(obj != null)
						bValue = (bool) obj;
					return bValue;
				case "System.Int32":
					if(strFormat == RANDOM)
						bValue = ReturnRandomBool();
					else if(obj != null)
						bValue = (bool) obj;
                    if (bValue == true)
                        return 1;
                    else
                        return 0;
			}
			throw new Exception(Name + " does not support the convertion from \'" + strFromType + "\' to \'" + strToType + ".");
		}
		private bool ReturnRandomBool()
		{
			// Next(2) returns 0 or 1, and 0 maps to true, so each result is roughly equally
			// likely.
			int nValue = m_Random.Next(2);
			if(nValue == 0)
				return true;
			else
				return false;
		}
		private void rdbTrue_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_bLoading == true)
				return;
			// The value is stored in the variable's own type; for example, an Int32 variable
			// receives 1. Clearing Format makes later conversions use this fixed value.
			m_ValueStruct.obj = ApplyFormat(true, "System.Boolean", Value.type, null);
			m_ValueStruct.Format = null;
			ThingsHaveChanged = true;
		}

		private void rdbFalse_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_bLoading == true)
				return;
			m_ValueStruct.obj = ApplyFormat(false, "System.Boolean", Value.type, null);
			m_ValueStruct.Format = null;
			ThingsHaveChanged = true;
		}
		private void rdbRandom_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_bLoading == true)
				return;
			// false is stored only as a placeholder; because Format is set to RANDOM, each later
			// ApplyFormat call draws a new value instead of reading it.
			m_ValueStruct.obj = ApplyFormat(false, "System.Boolean", Value.type, null);
			m_ValueStruct.Format = RANDOM;
			ThingsHaveChanged = true;
		}
	}
}
