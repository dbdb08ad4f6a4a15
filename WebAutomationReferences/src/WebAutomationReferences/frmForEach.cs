/*
 * Edits a for-each action stored on a tree node. LoadAction takes the action's base function and
 * reads its first three variables as the array list, the loop variable and the index, then
 * UpdateView fills the list view from the array list's object. The two links open VariableList
 * dialogs to choose the array list and the loop variable. Each accepted choice rebuilds the action
 * through UpdateAction, which retitles the node and reloads the shared detail view. The context
 * menu adds or removes entries in the underlying ArrayList and the list view together. Closing
 * hides the form for reuse and reports OK or Cancel through CustomFormClosed_Event. LoadAction
 * must run first, because the link and menu handlers dereference the fields it sets.
 */
namespace WebAutomationReferences
{
	using ElroLor.CalriRen;
	using ElroLor.TelnoTro;
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.ComponentModel;
	using SHDocVw;

	#region Class: frmForEach
	public class frmForEach : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblTotal;
	#region Code
		private ValueStruct m_ArrayList = null;
		private ValueStruct m_ForEachVar = null;
		private ValueStruct m_ValueStructIndex = null;
		private FunctionC m_ForEachFunction = null;
		private DialogResult ReturnDialogResult = DialogResult.Cancel;
		private TreeViewStruct m_myTreeViewStruct = null;
		public event CustomFormClosed_EventHandler CustomFormClosed_Event;
		private bool m_bThingsHaveChanged = false;
		/// <summary>
		/// Keeps btnOK enabled exactly when the dirty flag is set, so OK becomes clickable only
		/// after an edit.
		/// </summary>
		private bool ThingsHaveChanged
		{
			get
			{
				return m_bThingsHaveChanged;
			}
			set
			{
				if (value)
					btnOK.Enabled = true;
				else
					btnOK.Enabled = false;
				m_bThingsHaveChanged = value; 
			}
		}
		/// <summary>
		/// When true, Closing skips both the discard prompt and CustomFormClosed_Event.
		/// </summary>
		private bool m_bCloseQuietly = false;
		/// <summary>
		/// While true, UpdateAction returns without touching the action.
		/// </summary>
		private bool m_bLoading = false;
		private bool m_bDetailViewVisable = false;
		private ElroLor.CalriRen.TreeNode m_treeNode = null;
		private System.ComponentModel.Container components = null;
		private Buttons.Button btnDetailView;
		private Buttons.Button btnOK;
		private Buttons.Button btnCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel lnkArrayList;
		private ElroLor.TelnoTro.ListView lstvArrayList;
		private System.Windows.Forms.LinkLabel lnkAL;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.LinkLabel lnkVariable;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ContextMenu menuArrayList;
		private System.Windows.Forms.MenuItem menuAddItem;
		private System.Windows.Forms.MenuItem menuRemove;
		private System.Windows.Forms.MenuItem menuItem2;
	#endregion
	#region Windows Form Designer generated code

		/// <summary>
		/// Both list events refresh lblTotal, so the total follows every add and remove made on the
		/// list view.
		/// </summary>
		public frmForEach()
		{
			InitializeComponent();
			lstvArrayList.AfterItemAdd += new ElroLor.TelnoTro.AfterItemAdd_EventHandler(lstvArrayList_AfterItemAdd);
			lstvArrayList.AfterItemRemove += new ElroLor.TelnoTro.AfterItemRemove_EventHandler(lstvArrayList_AfterItemRemove);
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

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnDetailView = new Buttons.Button();
			this.btnOK = new Buttons.Button();
			this.btnCancel = new Buttons.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.lnkArrayList = new System.Windows.Forms.LinkLabel();
			this.lstvArrayList = new ElroLor.TelnoTro.ListView();
			this.lnkAL = new System.Windows.Forms.LinkLabel();
			this.label2 = new System.Windows.Forms.Label();
			this.lnkVariable = new System.Windows.Forms.LinkLabel();
			this.label3 = new System.Windows.Forms.Label();
			this.menuArrayList = new System.Windows.Forms.ContextMenu();
			this.menuAddItem = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuRemove = new System.Windows.Forms.MenuItem();
			this.label4 = new System.Windows.Forms.Label();
			this.lblTotal = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnDetailView
			// 
			this.btnDetailView.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom;
			this.btnDetailView.BackColor = System.Drawing.Color.Transparent;
			this.btnDetailView.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnDetailView.Location = new System.Drawing.Point(4, 168);
			this.btnDetailView.Name = "btnDetailView";
			this.btnDetailView.Selectable = true;
			this.btnDetailView.Size = new System.Drawing.Size(85, 28);
			this.btnDetailView.State = Buttons.enButtonState.OutOfFocus;
			this.btnDetailView.TabIndex = 28;
			this.btnDetailView.text = "Detail View";
			this.btnDetailView.Click += new System.EventHandler(this.btnDetailView_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.BackColor = System.Drawing.Color.Transparent;
			this.btnOK.ButtonSize = Buttons.enSize.Small;
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnOK.Location = new System.Drawing.Point(252, 168);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(59, 28);
			this.btnOK.State = Buttons.enButtonState.OutOfFocus;
			this.btnOK.TabIndex = 29;
			this.btnOK.text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.ButtonSize = Buttons.enSize.Small;
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(316, 168);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(59, 28);
			this.btnCancel.State = Buttons.enButtonState.OutOfFocus;
			this.btnCancel.TabIndex = 30;
			this.btnCancel.text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(144, 16);
			this.label1.TabIndex = 31;
			this.label1.Text = "Set each value with the ";
			// 
			// lnkArrayList
			// 
			this.lnkArrayList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lnkArrayList.Location = new System.Drawing.Point(68, 24);
			this.lnkArrayList.Name = "lnkArrayList";
			this.lnkArrayList.Size = new System.Drawing.Size(200, 16);
			this.lnkArrayList.TabIndex = 32;
			this.lnkArrayList.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkArrayList_LinkClicked);
			// 
			// lstvArrayList
			// 
			this.lstvArrayList.AltVisable = true;
			this.lstvArrayList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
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
			this.lstvArrayList.Location = new System.Drawing.Point(4, 40);
			this.lstvArrayList.Name = "lstvArrayList";
			this.lstvArrayList.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
			this.lstvArrayList.Selectable = false;
			this.lstvArrayList.SelectedIndex = -1;
			this.lstvArrayList.SelectedItem = null;
			this.lstvArrayList.ShowAsInvalidDropZone = false;
			this.lstvArrayList.ShowMarkersColumn = false;
			this.lstvArrayList.Size = new System.Drawing.Size(368, 120);
			this.lstvArrayList.SmallImageList = null;
			this.lstvArrayList.TabIndex = 33;
			this.lstvArrayList.ViewablePoint = new System.Drawing.Point(0, 0);
			this.lstvArrayList.MouseUp += new ElroLor.TelnoTro.MouseUp_EventHandler(this.lstvArrayList_MouseUp);
			// 
			// lnkAL
			// 
			this.lnkAL.Location = new System.Drawing.Point(144, 8);
			this.lnkAL.Name = "lnkAL";
			this.lnkAL.Size = new System.Drawing.Size(64, 16);
			this.lnkAL.TabIndex = 34;
			this.lnkAL.TabStop = true;
			this.lnkAL.Text = "Array List";
			this.lnkAL.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkArrayList_LinkClicked);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(204, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 16);
			this.label2.TabIndex = 35;
			this.label2.Text = "to this ";
			// 
			// lnkVariable
			// 
			this.lnkVariable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lnkVariable.Location = new System.Drawing.Point(244, 8);
			this.lnkVariable.Name = "lnkVariable";
			this.lnkVariable.Size = new System.Drawing.Size(120, 16);
			this.lnkVariable.TabIndex = 36;
			this.lnkVariable.TabStop = true;
			this.lnkVariable.Text = "Variable";
			this.lnkVariable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkVariable_LinkClicked);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(4, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 16);
			this.label3.TabIndex = 37;
			this.label3.Text = "Array List:";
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
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Bottom)));
			this.label4.Location = new System.Drawing.Point(288, 24);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(40, 16);
			this.label4.TabIndex = 38;
			this.label4.Text = "Total:";
			// 
			// lblTotal
			// 
			this.lblTotal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Bottom)));
			this.lblTotal.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTotal.Location = new System.Drawing.Point(324, 24);
			this.lblTotal.Name = "lblTotal";
			this.lblTotal.Size = new System.Drawing.Size(40, 16);
			this.lblTotal.TabIndex = 39;
			this.lblTotal.Text = "0";
			// 
			// frmForEach
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(376, 200);
			this.Controls.Add(this.lblTotal);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.lnkVariable);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lnkAL);
			this.Controls.Add(this.lstvArrayList);
			this.Controls.Add(this.lnkArrayList);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnDetailView);
			this.Controls.Add(this.label3);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "frmForEach";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = " Foreach";
			this.Resize += new System.EventHandler(this.frmForEach_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmForEach_Closing);
			this.Move += new System.EventHandler(this.frmForEach_Move);
			this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// Shows or hides the shared detail view and matches the button state to it. The
		/// VisibleChanged handler is attached only while the view is shown, so if the view is
		/// hidden elsewhere, this property is reset through g_myDetailedView_VisibleChanged.
		/// </summary>
		public bool DetailViewVisable
		{
			get{return m_bDetailViewVisable;}
			set
			{
				m_bDetailViewVisable = value;
				Globals.g_myDetailedView.Visible = m_bDetailViewVisable;
				if(m_bDetailViewVisable)
				{
					btnDetailView.State = Buttons.enButtonState.MouseDown;
					Globals.g_myDetailedView.Show();
					Globals.SetDetailLocation(this);
					Globals.g_myDetailedView.VisibleChanged += new EventHandler(g_myDetailedView_VisibleChanged);
				}
				else
				{
					btnDetailView.State = Buttons.enButtonState.OutOfFocus;
					Globals.g_myDetailedView.Hide();
					Globals.g_myDetailedView.VisibleChanged -= new EventHandler(g_myDetailedView_VisibleChanged);
				}
			}
		}

		
		public bool CloseQuietly
		{
			get{return m_bCloseQuietly;}
			set{m_bCloseQuietly = value;}
		}
		/// <summary>
		/// Returns false for a null node or a null Tag. An ActionC is built from the struct's
		/// scriptMgr and xmlNode when absent. CloseQuietly and ReturnDialogResult are reset first,
		/// so a reused form does not carry over the previous session's outcome. Indexes 0 to 2
		/// assume the base function holds at least three variables in this order.
		/// </summary>
		public bool LoadAction(ElroLor.CalriRen.TreeNode treeNode)
		{
			if(treeNode == null) return false;

			m_treeNode = treeNode;

			CloseQuietly = false;
			ReturnDialogResult = DialogResult.Cancel;

			m_myTreeViewStruct = (TreeViewStruct)treeNode.Tag;

			if(m_myTreeViewStruct == null) return false;
			if(m_myTreeViewStruct.actionC == null)
				m_myTreeViewStruct.actionC = new ActionC(m_myTreeViewStruct.scriptMgr,m_myTreeViewStruct.xmlNode);
			

			m_ForEachFunction = m_myTreeViewStruct.actionC.BaseFunction;
			
			m_ArrayList = m_ForEachFunction.Variables[0];
			m_ForEachVar = m_ForEachFunction.Variables[1];
			m_ValueStructIndex = m_ForEachFunction.Variables[2];
			//load Detail view
			Globals.g_myDetailedView.LoadAction(m_treeNode);

			UpdateView();
			return true;
		}

		/// <summary>
		/// Refills the links and the list view from the current fields. The list is cleared only
		/// when an array list is set. A null list object leaves the view empty.
		/// </summary>
		private void UpdateView()
		{
			// Set Buttons; disable
		
			btnOK.Enabled = false;
				
			lnkVariable.Text = "Variable";
			lnkArrayList.Text = "";

			if(m_ForEachVar != null && m_ForEachVar.VariableName.Length >0)
				lnkVariable.Text = m_ForEachVar.VariableName ; 
				
			if(m_ArrayList != null)
			{
				lnkArrayList.Text = m_ArrayList.VariableName ;

				lstvArrayList.Items.Clear();
				ArrayList tempList = (ArrayList)m_ArrayList.obj;
				if(tempList!=null)
					for(int nIndex = 0; nIndex < tempList.Count; nIndex++)
						lstvArrayList.Items.Add(ConvertItemToOutput(tempList[nIndex]));
			}


			// This disables OK again, so callers that want OK enabled after refreshing must set
			// the flag after calling UpdateView.
			ThingsHaveChanged  = false;
			
		}
		
		/// <summary>
		/// When the form is dirty and not closing quietly, answering No cancels the close and keeps
		/// the form open. Otherwise the detail view and the form are hidden and the close is still
		/// cancelled, so the instance survives for the next LoadAction.
		/// </summary>
		private void frmForEach_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(!CloseQuietly && ThingsHaveChanged
				&& System.Windows.Forms.DialogResult.No == MessageBox.Show("Any changes made to this criteria are not yet saved. \r\n\r\nDo you really want to discard these changes?","Ixmerio Functional Tester",MessageBoxButtons.YesNo,MessageBoxIcon.Warning))
				e.Cancel = true;
			else
			{
				DetailViewVisable = false;
				this.Hide();	

				//no matter what happens, we cancel the close.. ie. just hide it
				e.Cancel = true;
				if(!CloseQuietly && CustomFormClosed_Event != null)
					CustomFormClosed_Event(ReturnDialogResult,m_treeNode);
			}
		}

		/// <summary>
		/// The flag is cleared before Close, so Closing does not prompt, and the event reports OK.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{

			ThingsHaveChanged = false;
			ReturnDialogResult = DialogResult.OK;
			this.Close();
		}
		/// <summary>
		/// The dirty flag is left as is, so cancelling after an edit still triggers the discard
		/// prompt.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			ReturnDialogResult = DialogResult.Cancel;
			this.Close();
		}
		#region TreeNode Actions
		/// <summary>
		/// Replaces every function on the action with a single ForEach call over the array list,
		/// the loop variable and the index. The title is then regenerated and pushed to the tree
		/// node and the detail view.
		/// </summary>
		private void UpdateAction()
		{
			if(m_bLoading) return;

			m_myTreeViewStruct.actionC.Functions.Clear();
			
			m_myTreeViewStruct.actionC.Functions.Add(
				
				Globals.BuiltInFunctions.ForEach,
				m_ArrayList,
				m_ForEachVar, 
				m_ValueStructIndex);
			
			m_myTreeViewStruct.actionC.UpdateGenericTitle();
			m_treeNode.Text = m_myTreeViewStruct.actionC.Title;
			m_treeNode.TreeView.Refresh();
			Globals.g_myDetailedView.LoadAction(m_treeNode);
		}
		
		/// <summary>
		/// Only raises m_bLoading, which makes later UpdateAction calls do nothing, and always
		/// returns true.
		/// </summary>
		private bool SetDisplayAccordingToAction()
		{
			m_bLoading = true;

			return true;
		}
		
		

		#endregion

		/// <summary>
		/// Decides visibility from the button's State at click time: MouseDown shows the view, and
		/// any other state hides it.
		/// </summary>
		private void btnDetailView_Click(object sender, System.EventArgs e)
		{
			if(btnDetailView.State == Buttons.enButtonState.MouseDown)
				DetailViewVisable = true;
			else
				DetailViewVisable = false;
		}


		#region Locational
		/// <summary>
		/// Keeps the detail view positioned next to this form; Resize does the same.
		/// </summary>
		private void frmForEach_Move(object sender, System.EventArgs e)
		{
			Globals.SetDetailLocation(this);
		}
		#endregion


		#region VariableList Events
		/// <summary>
		/// Refuses to proceed until the array list is extractable. If the loop variable's type is
		/// the full ValueStruct type name, extraction is forced. After OK, the loop variable's type
		/// is copied into the array list's objType, which ConvertItemToOutput and the Add menu
		/// depend on. The flag is set last because UpdateView clears it.
		/// </summary>
		private void lnkVariable_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			bool bForceExtraction = false;
			if(!m_ArrayList.Extract)
			{
				MessageBox.Show("You must first set the Array List.","Must set Array List first", MessageBoxButtons.OK,MessageBoxIcon.Information);
				return;
			}

			VariableList dVariableList = new VariableList();

			if(m_ForEachVar.type == "WebAutomationReferences.ValueStruct")
				bForceExtraction = true;
			
			dVariableList.LoadLastValue(m_myTreeViewStruct.scriptMgr,m_ForEachVar, bForceExtraction);

			dVariableList.Owner = null;
			dVariableList.Owner = this;
			dVariableList.ShowDialog();
			if(dVariableList.Return == System.Windows.Forms.DialogResult.OK)
			{
				m_ForEachVar = dVariableList.Value;
				m_ArrayList.objType = m_ForEachVar.type;
				UpdateView();
				UpdateAction();
				ThingsHaveChanged = true;

			}
			dVariableList.Dispose();
		}

		/// <summary>
		/// Works like the variable link but never forces extraction. On OK it swaps in the chosen
		/// array list and rebuilds the view and the action.
		/// </summary>
		private void lnkArrayList_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			VariableList dVariableList = new VariableList();
			dVariableList.LoadLastValue(m_myTreeViewStruct.scriptMgr,m_ArrayList, false);

			dVariableList.Owner = null;
			dVariableList.Owner = this;
			dVariableList.ShowDialog();
			if(dVariableList.Return == System.Windows.Forms.DialogResult.OK)
			{
				m_ArrayList = dVariableList.Value;
				UpdateView();
				UpdateAction();
				ThingsHaveChanged = true;

			}
			dVariableList.Dispose();
			return;
		}
		#endregion

		#region ArrayList Options
		/// <summary>
		/// Acts on a right click only. Add is enabled when the array list is extractable and either
		/// it already holds items or the loop variable's objType is not ValueStruct; since
		/// &amp;&amp; binds tighter than ||, the count test pairs with the null test. A click on
		/// empty space shows the menu at the mouse. A click on an item also enables Remove and
		/// keeps the item selected while the menu is shown, so menuRemove_Click can read
		/// SelectedItem.
		/// </summary>
		private void lstvArrayList_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
		{
			int x = 0;
			
			if(e.Button != System.Windows.Forms.MouseButtons.Right) return;
			menuAddItem.Enabled = false;
			menuRemove.Enabled = false;

			if(m_ArrayList != null && m_ArrayList.Extract)
				if(m_ArrayList.obj != null && ((ArrayList)m_ArrayList.obj).Count  > 0
					|| m_ForEachVar.objType != "WebAutomationReferences.ValueStruct")
					menuAddItem.Enabled = true;

			if(ottEventArgs.listViewItem == null)
				menuArrayList.Show(lstvArrayList, new Point(e.X, e.Y));
			else
			{
				menuRemove.Enabled = true;
				ElroLor.TelnoTro.ListView list = ottEventArgs.listViewItem.listView;
				list.Selectable = true;
				ottEventArgs.listViewItem.Selected = true;
				if(ottEventArgs.listViewSubItemControl  != null)
					x	= ottEventArgs.listViewSubItemControl.Bounds.X;
				
				// Example: a subitem at X 120 with the view scrolled by 40 and MarkersWidth 0
				// gives max(85, 5) = 85.
				x = Math.Max(x - lstvArrayList.ViewablePoint.X + 5, ottEventArgs.listViewItem.listView.MarkersWidth+5);
				menuArrayList.Show(list, new Point(x, ottEventArgs.listViewItem.Bounds.Bottom));
				ottEventArgs.listViewItem.Selected = false;
				list.Selectable = false;
			}
			
		}

		/// <summary>
		/// Edits a new value of the loop variable's objType in the shared variable editor. On OK,
		/// the value is appended to the ArrayList (created on first use) and to the list view. The
		/// dirty flag is set even when the editor is cancelled.
		/// </summary>
		private void menuAddItem_Click(object sender, System.EventArgs e)
		{
			System.Collections.ArrayList al;
			ValueStruct value;
			System.Windows.Forms.DialogResult returnResult = DialogResult.Cancel;

			value = new ValueStruct(m_ForEachVar.objType ,null);
			value.ArrayLocation = ValueStruct.enArrayLocation.None;
			Globals.g_myfrmVariableEditor.LoadView(value,false);
			Globals.g_myfrmVariableEditor.Owner = this;
			Globals.g_myfrmVariableEditor.ShowDialog();
			
			returnResult = Globals.g_myfrmVariableEditor.Return;
			if(returnResult == System.Windows.Forms.DialogResult.OK)
			{
				al = (ArrayList) m_ArrayList.obj;
				if(al == null)
				{
					al = new ArrayList();
					m_ArrayList.obj = al;
				}
				al.Add(Globals.g_myfrmVariableEditor.Value.obj);
				lstvArrayList.Items.Add(ConvertItemToOutput(Globals.g_myfrmVariableEditor.Value.obj));
			}
			ThingsHaveChanged = true;
		}

		/// <summary>
		/// Removes the same index from the ArrayList and the list view, relying on both holding
		/// items in the order UpdateView added them.
		/// </summary>
		private void menuRemove_Click(object sender, System.EventArgs e)
		{
			int nIndex = 0;
			if(lstvArrayList.SelectedItem != null)
			{
				nIndex = lstvArrayList.SelectedItem.Index;

				ArrayList al = (ArrayList) m_ArrayList.obj;
				al.RemoveAt(nIndex);				
				lstvArrayList.Items.RemoveAt(nIndex);
			}

		
			ThingsHaveChanged = true;
		}
		private void lstvArrayList_AfterItemAdd(int nIndex)
		{
			lblTotal.Text = lstvArrayList.Items.Count.ToString();
		}
		private void lstvArrayList_AfterItemRemove(ElroLor.TelnoTro.ListViewItem listViewItem)
		{
			lblTotal.Text = lstvArrayList.Items.Count.ToString();
		}
		# endregion
		/// <summary>
		/// Values whose array list objType is the nested HtmlElementStruct BASE type are shown
		/// through GenericDesc. Anything else goes through Convert.ToString, which turns null into
		/// an empty string.
		/// </summary>
		private string ConvertItemToOutput(object obj)
		{


			string s = "";

			if(m_ArrayList.objType  == "WebAutomationReferences.HtmlElementStruct+BASE")
				s = WebAutomationReferences.HtmlElementStruct.GenericDesc((WebAutomationReferences.HtmlElementStruct.BASE) obj);
			else
				s = Convert.ToString(obj);
			return s;
		}

		/// <summary>
		/// Mirrors the detail view's visibility back into DetailViewVisable and the button state.
		/// </summary>
		private void g_myDetailedView_VisibleChanged(object sender, EventArgs e)
		{
			DetailViewVisable = Globals.g_myDetailedView.Visible;
		}

		private void frmForEach_Resize(object sender, System.EventArgs e)
		{
			Globals.SetDetailLocation(this);
		}
	
	}
	#endregion
}
