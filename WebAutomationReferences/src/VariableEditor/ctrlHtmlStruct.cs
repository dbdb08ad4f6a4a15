/*
 * Shows and stores a variable that holds a recorded html element description of type
 * HtmlElementStruct.BASE. Setting Value fills the label and refreshes the snapshot picture through
 * CommonOTTView. SetXmlValue writes the description's Xml into the value's node, and GetXmlValue
 * reads that text back and hands it to HtmlElementStruct.CreateStruct. ApplyFormat accepts only a
 * conversion from this type to the same type. Resizing the snapshot panel moves the picture to
 * match.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using WebAutomationReferences;
using Common;
using nsTypesCollection;

using mshtml;

namespace VariableEditor
{
	/// <summary>
	/// Handler for recorded html element descriptions (HtmlElementStruct.BASE and its
	/// subclasses). The description is saved as its own XML text, escaped, in the value's node,
	/// and shown with its snapshot.
	/// </summary>
	public class ctrlHtmlStruct : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Raised only when ThingsHaveChanged is set to true. It carries the flag and the label's
		/// current text.
		/// </summary>
		public event ThingsChanged_EventHandler ThingsChanged_Event;

		#region Class Specific Needs
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblElement;
		private System.Windows.Forms.Panel pnlHolder;
		private System.Windows.Forms.PictureBox picbImageDisplay;
		#endregion

		#region Members
		public string Description
		{
			get { return "A recorded html element: the description used to find the element on the page."; }
		}
		public string type
		{
			get { return "WebAutomationReferences.HtmlElementStruct+BASE"; }
		}
		public string BaseType
		{
			get { return type; }
		}
		public string TypeDescription
		{
			get { return "Html Element Structure"; }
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
				HtmlElementStruct.BASE myBaseStruct = null;
				// Any obj that is not a BASE, null included, leaves myBaseStruct null and takes
				// the "no value" branch below.
				if(m_ValueStruct != null)
					myBaseStruct = m_ValueStruct.obj as HtmlElementStruct.BASE;

				// With no element the label says so and the snapshot is cleared.
				if(myBaseStruct == null)
				{
					lblElement.Text = "null (No Value)";
					picbImageDisplay.Image = null;
				}
				else
				{
					// RevertXmlSafeStr undoes any XML-safe escaping in the generic description,
					// because the label shows plain text and not markup.
					lblElement.Text = XmlHelper.RevertXmlSafeStr(HtmlElementStruct.GenericDesc(myBaseStruct)) + " " + myBaseStruct.TypeDescription;
					CommonOTTView.RefreshImageDisplay(myBaseStruct, pnlHolder, picbImageDisplay);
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
				if(m_bThingsHaveChanged && ThingsChanged_Event != null)
					ThingsChanged_Event(m_bThingsHaveChanged, lblElement.Text);
			}
		}
		#endregion

		#region Functions
		System.ComponentModel.Container components = null;

		public ctrlHtmlStruct()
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
			this.lblElement = new System.Windows.Forms.Label();
			this.pnlHolder = new System.Windows.Forms.Panel();
			this.picbImageDisplay = new System.Windows.Forms.PictureBox();
			this.pnlHolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Html Element:";
			// 
			// lblElement
			// 
			this.lblElement.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblElement.Location = new System.Drawing.Point(8, 16);
			this.lblElement.Name = "lblElement";
			this.lblElement.Size = new System.Drawing.Size(248, 32);
			this.lblElement.TabIndex = 4;
			// 
			// pnlHolder
			// 
			this.pnlHolder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlHolder.AutoScroll = true;
			this.pnlHolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlHolder.Controls.Add(this.picbImageDisplay);
			this.pnlHolder.Location = new System.Drawing.Point(8, 56);
			this.pnlHolder.Name = "pnlHolder";
			this.pnlHolder.Size = new System.Drawing.Size(240, 128);
			this.pnlHolder.TabIndex = 5;
			this.pnlHolder.Resize += new System.EventHandler(this.pnlHolder_Resize);
			// 
			// picbImageDisplay
			// 
			this.picbImageDisplay.BackColor = System.Drawing.Color.Transparent;
			this.picbImageDisplay.Location = new System.Drawing.Point(0, 8);
			this.picbImageDisplay.Name = "picbImageDisplay";
			this.picbImageDisplay.Size = new System.Drawing.Size(64, 40);
			this.picbImageDisplay.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picbImageDisplay.TabIndex = 1;
			this.picbImageDisplay.TabStop = false;
			// 
			// ctrlHtmlStruct
			// 
			this.Controls.Add(this.pnlHolder);
			this.Controls.Add(this.lblElement);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ctrlHtmlStruct";
			this.Size = new System.Drawing.Size(256, 192);
			this.pnlHolder.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Standard Value Functions
		public object GetValue(ValueStruct valueStruct)
		{
			// The recorded description is handed to the find functions as is.
			return valueStruct.obj;
		}
		#endregion

		#region XML Value Functions
		/// <summary>
		/// The description's XML is escaped before storing, and GetXmlValue reverts that
		/// escaping.
		/// </summary>
		public bool SetXmlValue(ValueStruct valueStruct)
		{
			// A null value is written as no text. GetXmlValue turns an empty node back into null,
			// so null survives the round trip.
			if(valueStruct.obj == null)
				return valueStruct.xmlMgr.SetValue(valueStruct.xmlNode, "", (string) null);
			// The cast throws if obj holds anything other than a BASE or one of its subclasses.
			return valueStruct.xmlMgr.SetValue(valueStruct.xmlNode, "", XmlHelper.XmlSafeStr(((HtmlElementStruct.BASE)valueStruct.obj).Xml));
		}
		/// <summary>
		/// Rebuilds the subclass that matches the stored tag (INPUT, SELECT, ...).
		/// </summary>
		public object GetXmlValue(ValueStruct valueStruct)
		{
			string strXml = XmlHelper.RevertXmlSafeStr(valueStruct.xmlNode.InnerText);
			// An empty or missing stored text gives null and never reaches CreateStruct.
			if(strXml == null || strXml.Length == 0)
				return null;
			return HtmlElementStruct.CreateStruct(strXml);
		}
		#endregion

		#region Interface Functions
		public bool SupportedTypes(string strType)
		{
			// The type string is compared exactly here, while ApplyFormat first passes both types
			// through Globals.TypeFriendly.
			switch (strType)
			{
				case "WebAutomationReferences.HtmlElementStruct+BASE":
					return true;
			}
			return false;
		}
		public string CreateDescription(object obj, string strFormat)
		{
			if(obj == null)
				return null;

			// The cast throws for a non-null obj that is not a BASE. CreateAlt below has the same
			// rule.
			return HtmlElementStruct.GenericDesc((HtmlElementStruct.BASE)obj);
		}
		public string CreateAlt(object obj, string strFormat)
		{
			if(obj == null)
				return null;

			return HtmlElementStruct.GenericAlt((HtmlElementStruct.BASE)obj);
		}
		#endregion

		#region Exchange Functions
		/// <summary>
		/// Element descriptions convert only to themselves; obj comes back unchanged.
		/// </summary>
		public object ApplyFormat(object obj, string strFromType, string strToType, string strFormat, ref object Tag)
		{
			// Both types are normalised with TypeFriendly and must each equal type. Any other pair
			// throws.
			if(!Globals.TypeFriendly(strFromType).Equals(type) || !Globals.TypeFriendly(strToType).Equals(type))
				throw new Exception("Convert from type '" + strFromType + "' to '" + strToType + "' is not supported by " + TypeDescription + ".");

			return obj;
		}
		#endregion

		#region Event Handlers
		private void pnlHolder_Resize(object sender, System.EventArgs e)
		{
			// Keeps the snapshot placed inside the panel after its size changes.
			CommonOTTView.ChangeImageLocation(pnlHolder, picbImageDisplay);
		}
		#endregion
		#endregion
	}
}
