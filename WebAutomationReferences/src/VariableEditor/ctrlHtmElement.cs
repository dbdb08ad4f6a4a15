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
	/// Handler for live html elements (mshtml.IHTMLElement), such as the element a find
	/// function returns during playback. A live element belongs to the page that is loaded, so
	/// nothing of it is saved in the script.
	/// </summary>
	public class ctrlHtmElement : System.Windows.Forms.UserControl
	{
		public event ThingsChanged_EventHandler ThingsChanged_Event;

		#region Class Specific Needs
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblElement;
		#endregion

		#region Members
		public string Description
		{
			get { return "An html element of the page loaded in the browser. It is set while the script plays and is not saved."; }
		}
		public string type
		{
			get { return "mshtml.IHTMLElement"; }
		}
		public string BaseType
		{
			get { return type; }
		}
		public string TypeDescription
		{
			get { return "Html Element"; }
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
				string strDesc = null;
				if(m_ValueStruct != null)
					strDesc = CreateDescription(m_ValueStruct.obj, m_ValueStruct.Format);
				if(strDesc == null)
					strDesc = "null (No Value)";
				lblElement.Text = strDesc;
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

		public ctrlHtmElement()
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
			// ctrlHtmElement
			// 
			this.Controls.Add(this.lblElement);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ctrlHtmElement";
			this.Size = new System.Drawing.Size(256, 192);
			this.ResumeLayout(false);

		}
		#endregion

		#region Standard Value Functions
		public object GetValue(ValueStruct valueStruct)
		{
			return valueStruct.obj;
		}
		#endregion

		#region XML Value Functions
		/// <summary>
		/// A live element cannot be written down, so the node is left empty.
		/// </summary>
		public bool SetXmlValue(ValueStruct valueStruct)
		{
			return valueStruct.xmlMgr.SetValue(valueStruct.xmlNode, "", (string) null);
		}
		public object GetXmlValue(ValueStruct valueStruct)
		{
			return null;
		}
		#endregion

		#region Interface Functions
		public bool SupportedTypes(string strType)
		{
			switch (Globals.TypeFriendly(strType))
			{
				case "mshtml.IHTMLElement":
					return true;
			}
			return false;
		}
		/// <summary>
		/// The tag with its id, for example "INPUT id=user". Null when there is no element.
		/// </summary>
		public string CreateDescription(object obj, string strFormat)
		{
			IHTMLElement htmlElm = obj as IHTMLElement;
			if(htmlElm == null)
				return null;

			if(Parser.GoodString(htmlElm.id).Length > 0)
				return htmlElm.tagName + " id=" + htmlElm.id;
			return htmlElm.tagName;
		}
		#endregion

		#region Exchange Functions
		/// <summary>
		/// Elements convert only to themselves; obj comes back unchanged.
		/// </summary>
		public object ApplyFormat(object obj, string strFromType, string strToType, string strFormat, ref object Tag)
		{
			if(!SupportedTypes(strFromType) || !SupportedTypes(strToType))
				throw new Exception("Convert from type '" + strFromType + "' to '" + strToType + "' is not supported by " + TypeDescription + ".");

			return obj;
		}
		#endregion
		#endregion
	}
}
