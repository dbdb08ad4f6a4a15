/*
 * A Windows Forms control that edits an ArrayList of ValueStruct elements stored in the obj of the
 * ValueStruct given through Value. Setting Value calls RefreshView, which rebuilds the list view
 * and picks the element-type radio button from Value.objType, locking the type choice once the
 * list holds elements. The Add button and the right-click menu both lead to menuAddItem_Click,
 * which opens a ControlHolder dialog hosting the editor control for the checked type. The list
 * view's add and remove handlers keep the total label and the type buttons in step, and edits are
 * reported through ThingsChanged_Event by setting ThingsHaveChanged.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using WebAutomationReferences;
using mshtml;
using VariableEditor;
using ElroLor;

namespace VariableEditor
{
	public class ctrlArrayList : System.Windows.Forms.UserControl
	{
		//input
		ctrlDate m_ctrlDate = new ctrlDate();
		ctrlInt32 m_ctrlInt32 = new ctrlInt32();
		ctrlBoolean m_ctrlBool = new ctrlBoolean();
		ctrlString m_ctrlString = new ctrlString();
		ctrlHtmlStruct m_ctrlHtmlStruct = new ctrlHtmlStruct();
		/// <summary>
		/// Handed to each ControlHolder dialog; its CurrentUserControlType decides which editor
		/// control the dialog hosts.
		/// </summary>
		nsTypesCollection.TypeStruct m_myTypeStruct = new nsTypesCollection.TypeStruct();
		
		//output
		private WebAutomationReferences.ThingsChanged_EventHandler q;
		/// <summary>
		/// Subscribers are combined into q under a lock on this instance, so adding and removing
		/// handlers from several threads does not lose any.
		/// </summary>
		public event WebAutomationReferences.ThingsChanged_EventHandler ThingsChanged_Event
		{
			add{lock(this){q=q+value;}}
			remove{lock(this){q=q-value;}}
		}

		System.Windows.Forms.Label label1;
		private ElroLor.TelnoTro.ListView lstvMics;
		private ValueStructerCollection m_Script=null;
		private ValueStructerCollection m_Local=null;
		private ValueStruct m_ValueStruct=null;
		private HTMLDocument m_Doc=null;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.ContextMenu menuArrayList;
		private System.Windows.Forms.MenuItem menuAddItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuRemove;
		private System.Windows.Forms.RadioButton rdbNumber;
		private System.Windows.Forms.RadioButton rdbDate;
		private System.Windows.Forms.RadioButton rdbString;
		private System.Windows.Forms.RadioButton rdbHtmlStruct;
		private bool m_bThingsHaveChanged=false;
		private System.Windows.Forms.Label lblTotal;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.RadioButton rdbBoolean;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.RadioButton rdbUnknown;
		private ElroLor.TelnoTro.ListView lstvArrayList;

		public string Description{get{return "Array list of variables";}}
		public string type{get{return "System.Collections.ArrayList";}}
		public string BaseType{get{return this.type;}}
		public string TypeDescription{get{return "ArrayList";}}
		public ValueStructerCollection Script{get{return m_Script;}set{m_Script=value;}}
		public ValueStructerCollection Local{get{return m_Local;}set{m_Local=value;}}
		public ValueStruct Value
		{
			get{return m_ValueStruct;}
			set
			{
				m_ValueStruct = value;
				RefreshView();
			}
		}
		public HTMLDocument BaseHtmlDoc{set{m_Doc=value;}}
		public bool ThingsHaveChanged
		{
			get{return m_bThingsHaveChanged;}
			set
			{
				m_bThingsHaveChanged = value;
				// Every assignment, true or false, raises the event with the new flag and the
				// fixed text "Not displayable".
				if (q!=null) q(m_bThingsHaveChanged,"Not displayable");
			}
		}
         
		/// <summary>
		/// Creates an empty ArrayList in m_ValueStruct.obj on first read, so callers never see a
		/// null list. Value must be set first, or reading m_ValueStruct.obj throws
		/// NullReferenceException.
		/// </summary>
		private ArrayList arList
		{
			get
			{
				if(this.m_ValueStruct.obj==null)
					this.m_ValueStruct.obj = new ArrayList();
				return (ArrayList) this.m_ValueStruct.obj;
			}
			set
			{
				this.m_ValueStruct.obj = value;
			}
		}
		private System.ComponentModel.Container components = null;

		public ctrlArrayList()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.lstvArrayList.AfterItemAdd+=new ElroLor.TelnoTro.AfterItemAdd_EventHandler(lstvArrayList_AfterItemAdd);
			this.lstvArrayList.AfterItemRemove+=new ElroLor.TelnoTro.AfterItemRemove_EventHandler(lstvArrayList_AfterItemRemove);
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
			this.lstvMics = new ElroLor.TelnoTro.ListView();
			this.lstvArrayList = new ElroLor.TelnoTro.ListView();
			this.btnAdd = new System.Windows.Forms.Button();
			this.menuArrayList = new System.Windows.Forms.ContextMenu();
			this.menuAddItem = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuRemove = new System.Windows.Forms.MenuItem();
			this.rdbNumber = new System.Windows.Forms.RadioButton();
			this.rdbDate = new System.Windows.Forms.RadioButton();
			this.rdbString = new System.Windows.Forms.RadioButton();
			this.rdbHtmlStruct = new System.Windows.Forms.RadioButton();
			this.lblTotal = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.rdbBoolean = new System.Windows.Forms.RadioButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.rdbUnknown = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(104, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Array List:";
			// 
			// lstvMics
			// 
			this.lstvMics.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lstvMics.DefaultBackColor = System.Drawing.Color.White;
			this.lstvMics.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
			this.lstvMics.DefaultSelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(106)), ((System.Byte)(197)));
			this.lstvMics.DropMarker = 48;
			this.lstvMics.DropMarkerArrowsColor = System.Drawing.Color.Black;
			this.lstvMics.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
			this.lstvMics.DropMarkerColor = System.Drawing.Color.Gray;
			this.lstvMics.DropMarkerInvalidColor = System.Drawing.Color.Red;
			this.lstvMics.DropMarkerLeftArrow = 48;
			this.lstvMics.DropMarkerRightArrow = 26;
			this.lstvMics.Location = new System.Drawing.Point(0, 0);
			this.lstvMics.Name = "lstvMics";
			this.lstvMics.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
			this.lstvMics.SelectedIndex = -1;
			this.lstvMics.SelectedItem = null;
			this.lstvMics.ShowAsInvalidDropZone = false;
			this.lstvMics.ShowMarkersColumn = false;
			this.lstvMics.Size = new System.Drawing.Size(520, 232);
			this.lstvMics.SmallImageList = null;
			this.lstvMics.TabIndex = 0;
			this.lstvMics.ViewablePoint = new System.Drawing.Point(0, 0);
			// 
			// lstvArrayList
			// 
			this.lstvArrayList.AltVisable = true;
			this.lstvArrayList.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.lstvArrayList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lstvArrayList.DefaultBackColor = System.Drawing.Color.White;
			this.lstvArrayList.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
			this.lstvArrayList.DefaultSelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(106)), ((System.Byte)(197)));
			this.lstvArrayList.DropMarker = 48;
			this.lstvArrayList.DropMarkerArrowsColor = System.Drawing.Color.Black;
			this.lstvArrayList.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
			this.lstvArrayList.DropMarkerColor = System.Drawing.Color.Gray;
			this.lstvArrayList.DropMarkerInvalidColor = System.Drawing.Color.Red;
			this.lstvArrayList.DropMarkerLeftArrow = 48;
			this.lstvArrayList.DropMarkerRightArrow = -20;
			this.lstvArrayList.FullRowSelect = true;
			this.lstvArrayList.Location = new System.Drawing.Point(0, 16);
			this.lstvArrayList.Name = "lstvArrayList";
			this.lstvArrayList.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
			this.lstvArrayList.SelectedIndex = -1;
			this.lstvArrayList.SelectedItem = null;
			this.lstvArrayList.ShowAsInvalidDropZone = false;
			this.lstvArrayList.ShowMarkersColumn = false;
			this.lstvArrayList.Size = new System.Drawing.Size(168, 176);
			this.lstvArrayList.SmallImageList = null;
			this.lstvArrayList.TabIndex = 34;
			this.lstvArrayList.ViewablePoint = new System.Drawing.Point(0, 0);
			this.lstvArrayList.MouseUp += new ElroLor.TelnoTro.MouseUp_EventHandler(this.lstvArrayList_MouseUp);
			// 
			// btnAdd
			// 
			this.btnAdd.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnAdd.Location = new System.Drawing.Point(170, 120);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(80, 23);
			this.btnAdd.TabIndex = 35;
			this.btnAdd.Text = "Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// menuArrayList
			// 
			this.menuArrayList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuAddItem,
																						   this.menuItem2,
																						   this.menuRemove});
			// 
			// menuAddItem
			// 
			this.menuAddItem.Enabled = false;
			this.menuAddItem.Index = 0;
			this.menuAddItem.Text = "Add Item";
			this.menuAddItem.Click += new System.EventHandler(this.menuAddItem_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// menuRemove
			// 
			this.menuRemove.Enabled = false;
			this.menuRemove.Index = 2;
			this.menuRemove.Text = "Remove Item";
			this.menuRemove.Click += new System.EventHandler(this.menuRemove_Click);
			// 
			// rdbNumber
			// 
			this.rdbNumber.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.rdbNumber.Location = new System.Drawing.Point(168, 64);
			this.rdbNumber.Name = "rdbNumber";
			this.rdbNumber.Size = new System.Drawing.Size(72, 16);
			this.rdbNumber.TabIndex = 38;
			this.rdbNumber.Text = "Number";
			// 
			// rdbDate
			// 
			this.rdbDate.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.rdbDate.Location = new System.Drawing.Point(168, 32);
			this.rdbDate.Name = "rdbDate";
			this.rdbDate.Size = new System.Drawing.Size(64, 16);
			this.rdbDate.TabIndex = 37;
			this.rdbDate.Text = "Date";
			// 
			// rdbString
			// 
			this.rdbString.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.rdbString.Location = new System.Drawing.Point(168, 16);
			this.rdbString.Name = "rdbString";
			this.rdbString.Size = new System.Drawing.Size(64, 16);
			this.rdbString.TabIndex = 36;
			this.rdbString.Text = "String";
			// 
			// rdbHtmlStruct
			// 
			this.rdbHtmlStruct.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.rdbHtmlStruct.Location = new System.Drawing.Point(168, 80);
			this.rdbHtmlStruct.Name = "rdbHtmlStruct";
			this.rdbHtmlStruct.Size = new System.Drawing.Size(88, 16);
			this.rdbHtmlStruct.TabIndex = 39;
			this.rdbHtmlStruct.Text = "Html Struct";
			// 
			// lblTotal
			// 
			this.lblTotal.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.lblTotal.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTotal.Location = new System.Drawing.Point(208, 176);
			this.lblTotal.Name = "lblTotal";
			this.lblTotal.Size = new System.Drawing.Size(48, 16);
			this.lblTotal.TabIndex = 40;
			this.lblTotal.Text = "0";
			this.lblTotal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.label3.Location = new System.Drawing.Point(170, 176);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(40, 16);
			this.label3.TabIndex = 41;
			this.label3.Text = "Total:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// rdbBoolean
			// 
			this.rdbBoolean.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.rdbBoolean.Location = new System.Drawing.Point(168, 48);
			this.rdbBoolean.Name = "rdbBoolean";
			this.rdbBoolean.Size = new System.Drawing.Size(72, 16);
			this.rdbBoolean.TabIndex = 42;
			this.rdbBoolean.Text = "Boolean";
			// 
			// panel1
			// 
			this.panel1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.panel1.BackColor = System.Drawing.Color.Black;
			this.panel1.Location = new System.Drawing.Point(170, 172);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(80, 1);
			this.panel1.TabIndex = 43;
			// 
			// rdbUnknown
			// 
			this.rdbUnknown.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.rdbUnknown.Enabled = false;
			this.rdbUnknown.Location = new System.Drawing.Point(168, 96);
			this.rdbUnknown.Name = "rdbUnknown";
			this.rdbUnknown.Size = new System.Drawing.Size(88, 16);
			this.rdbUnknown.TabIndex = 44;
			this.rdbUnknown.Text = "Unknown";
			// 
			// ctrlArrayList
			// 
			this.Controls.Add(this.lblTotal);
			this.Controls.Add(this.rdbUnknown);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.rdbBoolean);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.rdbHtmlStruct);
			this.Controls.Add(this.rdbNumber);
			this.Controls.Add(this.rdbDate);
			this.Controls.Add(this.rdbString);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.lstvArrayList);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ctrlArrayList";
			this.Size = new System.Drawing.Size(256, 192);
			this.ResumeLayout(false);

		}
		#endregion

		#region apResponder_1 Members
		public bool SetXmlValue(ValueStruct valueStruct)
		{
			return true;
		}

		public object GetXmlValue(ValueStruct valueStruct)
		{
			object returnObj = null;
			XmlNode nodeXml=null;

			return returnObj;
		}

		/// <summary>
		/// Only the exact ArrayList type name is accepted; any other string, including null,
		/// returns false.
		/// </summary>
		public bool SupportedTypes(string strType)
		{
			switch (strType)
			{
				case "System.Collections.ArrayList": return true;
			}
			return false;
		}

		/// <summary>
		/// No conversion is made: obj comes back unchanged, strToType and strFormat are ignored,
		/// and any source type other than ArrayList throws.
		/// </summary>
		public object ApplyFormat(object obj, string strFromType, string strToType, string strFormat, ref object Tag)
		{
			if (strFromType != "System.Collections.ArrayList")
				throw new Exception("'" + strFromType + "' is not supported by ArrayList.");
			return obj;
		}
		#endregion

		public void RefreshView()
		{
			bool userCanSetType = true;

			// Starts from String as the default selection, which stays in place when objType
			// matches no case and the list is empty.
			rdbString.Checked = true;
			this.lstvArrayList.Items.Clear();
			
			// Type buttons stay enabled only while the list is empty, so every element of one list
			// shares a type.
			if (arList.Count>0) userCanSetType = false;


			rdbString.Enabled = userCanSetType;
			rdbDate.Enabled = userCanSetType;
			rdbBoolean.Enabled = userCanSetType;
			rdbNumber.Enabled = userCanSetType;
			rdbHtmlStruct.Enabled = userCanSetType;
			rdbUnknown.Enabled = false;
			this.m_myTypeStruct.CurrentUserControlType = null;
			// A known type re-enables and checks its own button after the others were disabled.
			// For example, three Int32 elements give userCanSetType false, then only rdbNumber
			// ends up enabled and checked.
			switch (Value.objType)
			{
				case "System.String": 
					rdbString.Checked = (rdbString.Enabled=true); 
					this.m_myTypeStruct.CurrentUserControlType = m_ctrlString;
					break;
				case "System.DateTime": 
					rdbDate.Checked = (rdbDate.Enabled=true); 
					this.m_myTypeStruct.CurrentUserControlType = m_ctrlDate;
					break;
				case "System.Boolean": 
					rdbBoolean.Checked = (rdbBoolean.Enabled=true); 
					this.m_myTypeStruct.CurrentUserControlType = m_ctrlBool;
					break;
				case "System.Int32": 
					rdbNumber.Checked = (rdbNumber.Enabled=true); 
					this.m_myTypeStruct.CurrentUserControlType = m_ctrlInt32;
					break;
				case "WebAutomationReferences.HtmlElementStruct+BASE": 
					rdbHtmlStruct.Checked = (rdbHtmlStruct.Enabled=true); 
					this.m_myTypeStruct.CurrentUserControlType = m_ctrlHtmlStruct;
					break;
				default:
					// An unrecognised objType with elements present leaves only Unknown enabled
					// and checked, which menuAddItem_Click then refuses.
					if (arList.Count > 0)
					{
						rdbString.Enabled = false;
						rdbDate.Enabled = false;
						rdbBoolean.Enabled = false;
						rdbNumber.Enabled = false;
						rdbHtmlStruct.Enabled = false;
						rdbUnknown.Checked = (rdbUnknown.Enabled = true); 
					}
					break;
			}

			// Every element is cast to ValueStruct; an element of any other type throws
			// InvalidCastException here.
			for (int i = 0; i<arList.Count; i++)
				this.lstvArrayList.Items.Add(((ValueStruct) arList[i]).Text);
		}

		private void menuAddItem_Click(object sender, System.EventArgs e)
		{
			ValueStruct myValueStruct;

			// The checked radio button picks both the editor control and the type name of the new
			// element.
			if (this.rdbString.Checked)
			{
				this.m_myTypeStruct.CurrentUserControlType = this.m_ctrlString;
				myValueStruct = new ValueStruct("System.String",null);
			}
			else if (this.rdbDate.Checked)
			{
				this.m_myTypeStruct.CurrentUserControlType = this.m_ctrlDate;
				myValueStruct = new ValueStruct("System.DateTime",null);
			}
			else if (this.rdbBoolean.Checked)
			{
				this.m_myTypeStruct.CurrentUserControlType = this.m_ctrlBool;
				myValueStruct = new ValueStruct("System.Boolean",null);
			}
			else if (this.rdbNumber.Checked)
			{
				this.m_myTypeStruct.CurrentUserControlType = this.m_ctrlInt32;
				myValueStruct = new ValueStruct("System.Int32",null);
			}
			else if (this.rdbHtmlStruct.Checked)
			{
				this.m_myTypeStruct.CurrentUserControlType = this.m_ctrlHtmlStruct;
				myValueStruct = new ValueStruct("WebAutomationReferences.HtmlElementStruct+BASE",null);
			}
			else
			{
				WebAutomationReferences.Globals.ShowError("Unknown value selected.  You may need to add a new type for this.","menuAddItem_Click");
				return;
			}

			// The selected element's value, if any, becomes the starting obj shown in the entry dialog.
			// With no selection the dialog starts empty.
			if (this.lstvArrayList.SelectedItem!=null)
				myValueStruct.obj = ((ValueStruct) arList[this.lstvArrayList.SelectedItem.Index]).obj;
			else
				myValueStruct.obj = null;

			// The element is passed by ref, so the dialog can set its value before returning.
			ControlHolder m = new ControlHolder(this.m_myTypeStruct, "Adds an item to the array.",ref myValueStruct);
			m.ShowDialog(this);
			if (m.Return == DialogResult.OK)
			{
				// The view and arList get the element at the same position, keeping their indexes
				// aligned; menuRemove_Click relies on that.
				this.lstvArrayList.Items.Add(myValueStruct.Text);
				this.arList.Add(myValueStruct);

				this.Value.FormatType = myValueStruct.type;

				// After a successful add only the checked button stays enabled, fixing the element
				// type for the rest of the list.
				rdbString.Enabled = rdbString.Checked;
				rdbDate.Enabled = rdbDate.Checked;
				rdbBoolean.Enabled = rdbBoolean.Checked;
				rdbNumber.Enabled = rdbNumber.Checked;
				rdbHtmlStruct.Enabled = rdbHtmlStruct.Checked;


				ThingsHaveChanged=true;
			}
			// The dialog is disposed whether it was confirmed or cancelled.
			m.Dispose();
		}

		private void menuRemove_Click(object sender, System.EventArgs e)
		{
			int index=0;
			// Nothing happens without a selection; otherwise the same index is removed from arList
			// and from the view.
			if (this.lstvArrayList.SelectedItem!=null)
			{
				index = this.lstvArrayList.SelectedItem.Index;
				this.arList.RemoveAt(index);
				this.lstvArrayList.Items.RemoveAt(index);
			}
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// Handing in null sender and args is harmless because menuAddItem_Click never reads
			// them.
			this.menuAddItem_Click(null, null);
		}

		private void lstvArrayList_AfterItemAdd(int nIndex)
		{
			this.lblTotal.Text = this.lstvArrayList.Items.Count.ToString();
		}

		private void lstvArrayList_AfterItemRemove(ElroLor.TelnoTro.ListViewItem listViewItem)
		{
			this.lblTotal.Text = this.lstvArrayList.Items.Count.ToString();
			// Removing the last element unlocks the five known type buttons again; Unknown stays
			// as it was.
			if (this.lstvArrayList.Items.Count==0)
			{
				this.rdbString.Enabled = true;
				this.rdbDate.Enabled = true;
				this.rdbBoolean.Enabled = true;
				this.rdbNumber.Enabled = true;
				this.rdbHtmlStruct.Enabled = true;
			}
			ThingsHaveChanged=true;
		}

		private void lstvArrayList_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
		{
			int offset = 0;

			// Only a right-button release opens the menu; other buttons return at once.
			if (e.Button != System.Windows.Forms.MouseButtons.Right) return;

			// Add is offered on every right-click, while Remove is enabled only when the click
			// landed on an item.
			this.menuAddItem.Enabled = true;
			this.menuRemove.Enabled = false;
			if (ottEventArgs.listViewItem == null)
				menuArrayList.Show(this.lstvArrayList,new Point(e.X,e.Y));
			else
			{
				this.menuRemove.Enabled = true;
				ElroLor.TelnoTro.ListView listView = ottEventArgs.listViewItem.listView;
				if (ottEventArgs.listViewSubItemControl!=null)
					offset = ottEventArgs.listViewSubItemControl.Bounds.X;
				// The menu's x is the sub-item's left edge minus the horizontal scroll position
				// plus 5, but never less than the markers column width plus 5. For example,
				// sub-item X 120, ViewablePoint.X 40 and MarkersWidth 0 give max(85, 5) = 85; the
				// menu then opens at the clicked item's bottom edge.
				offset = Math.Max(offset-this.lstvArrayList.ViewablePoint.X+5,ottEventArgs.listViewItem.listView.MarkersWidth+5);
				menuArrayList.Show(listView,new Point(offset,ottEventArgs.listViewItem.Bounds.Bottom));
			}
		}
	}
}
