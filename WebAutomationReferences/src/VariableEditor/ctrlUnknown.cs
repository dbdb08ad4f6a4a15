/*
 * Fallback editor for a value whose type name is empty: it only shows the ValueStruct's own type
 * string, read-only, under an Unknown type label. It claims the empty type name in SupportedTypes.
 * It returns success from SetXmlValue without writing anything. It refuses every ApplyFormat call
 * with an exception.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using WebAutomationReferences;
using ElroLor;
using nsTypesCollection;

using mshtml;

namespace VariableEditor
{
	public class ctrlUnknown : System.Windows.Forms.UserControl
	{
		public event ThingsChanged_EventHandler ThingsChanged_Event;
	
		#region Class Specific Needs
		/// <summary>
		/// Borderless read-only box styled like a label, so the type name can be selected but not
		/// edited.
		/// </summary>
		private TextBox txtType;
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
			get { return "Type is unknown."; }
		}
		public string type
		{
			// The empty string is what SupportedTypes matches, and BaseType echoes it.
			get { return ""; }
		}
		public string BaseType
		{
			get { return type; }
		}
		public string TypeDescription
		{
			get { return "Unknown"; }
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
				// There is no null check, so a null value makes the next line throw.
				m_ValueStruct = value;
				
				txtType.Text = m_ValueStruct.type;
				// Places the caret at the start with nothing selected, so the type text is not
				// shown highlighted.
				txtType.Select(0, 0);
			}
		}
		HTMLDocument m_Doc = null;
		public HTMLDocument BaseHtmlDoc
		{
			set { m_Doc = value; }
		}
		#endregion

		#region Events
		#endregion

		#region Functions
		// Copied from OTT.
		System.ComponentModel.Container components = null;

		public ctrlUnknown()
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
			this.txtType = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtType
			// 
			this.txtType.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtType.BackColor = System.Drawing.SystemColors.Control;
			this.txtType.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtType.Cursor = System.Windows.Forms.Cursors.Default;
			this.txtType.ForeColor = System.Drawing.Color.Black;
			this.txtType.Location = new System.Drawing.Point(8, 24);
			this.txtType.Name = "txtType";
			this.txtType.ReadOnly = true;
			this.txtType.Size = new System.Drawing.Size(272, 13);
			this.txtType.TabIndex = 0;
			this.txtType.TabStop = false;
			this.txtType.Text = "";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(152, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Unknown type:";
			// 
			// ctrlUnknown
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtType);
			this.Name = "ctrlUnknown";
			this.Size = new System.Drawing.Size(296, 256);
			this.ResumeLayout(false);

		}
		#endregion


		#region Incoming Message Functions
		public bool SetXmlValue(ValueStruct valueStruct)
		{
			// Reports success while writing nothing, so this call leaves the XML node as it was.
			return true;
		}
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
				// Only the empty type name is claimed.
				case "":
					return true;
			}
			return false;
		}
		#endregion

		#region Exchange Functions
		public object ApplyFormat(object obj, string strFromType, string strToType, string strFormat, ref object Tag)
		{
			// Throws on every call, whatever the arguments.
			throw new Exception("Since the type is unknown, this should never be called");
		}
		#endregion
		
		#region Event Handlers
		#endregion
		#endregion
		#endregion
		#region Class Specific Functions
		#endregion
	}
}
