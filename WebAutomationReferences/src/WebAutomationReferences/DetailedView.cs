/*
 * A borderless floating form that lists the functions of one action as rows. Each row has an
 * error-image column, a return-variable column, an "=" column and the function text. LoadAction
 * takes the action from a tree node's tag and adds one row per function, and RefreshItem redraws a
 * single row from its function. The ActiveFunctionIndex setter repaints the old and new rows so
 * that only the active one is yellow. Row clicks, combo changes and context-menu items edit values
 * through CommonOTTView helpers, then refresh the row and raise UpdateFunction_Event. The menu
 * handlers read m_LastOTTEventArgs, which only CriteriaView_MouseUp sets, so a mouse-up on the
 * list must come first.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using Common;
using ElroLor.CalriRen;
using ElroLor.TelnoTro;
using ElroLortyles;
using System.Diagnostics;
using System.Security.Permissions;
using System.Drawing.Imaging;
using System.Collections.Generic;

namespace WebAutomationReferences
{
	/// <summary>
	/// Floating view listing the functions of the loaded action.
	/// </summary>
	public class DetailedView : System.Windows.Forms.Form
	{
		/// <summary>
		/// True only while LoadAction is adding rows, so RefreshItem skips rewriting the tree node
		/// title once per row.
		/// </summary>
		private bool m_bLoading = false;		
		private ActionC m_ActiveAction = null;
	    /// <summary>
	    /// -1 means no function is active; the setter forces any out-of-range value back to -1.
	    /// </summary>
	    private int     m_ActiveFunctionIndex = -1;
		//Destination of mouse XY cords
		private int m_XCord;
		private int m_YCord;
		//Triggers for movement and button down or up
		private bool m_moveForm;
		/// <summary>
		/// Taken from the loaded tree node's Tag; supplies actionC, scriptMgr and xmlNode.
		/// </summary>
		TreeViewStruct m_myTreeViewStruct = null;
		//NOTE: Only valid during MouseUp and it's subsequent events
		private System.Windows.Forms.MouseButtons m_MyLastMouseButton = MouseButtons.Right;
		/// <summary>
		/// Secondary window created in DetailedView_Load with this form as owner; shows one
		/// function's description.
		/// </summary>
		private DocumentView m_DocumentView;
		private ElroLor.CalriRen.TreeNode m_treeNode;
		/// <summary>
		/// Arguments of the last list mouse-up; the menu handlers use its row and sub-item control.
		/// </summary>
		private ElroLor.TelnoTro.OTTEventArgs m_LastOTTEventArgs;

		private System.Windows.Forms.ContextMenu menuCriteria;
		private System.Windows.Forms.MenuItem menuDeleteAction;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuShowFuncDesc;
		private System.Windows.Forms.MenuItem menuEditValue;
		private System.Windows.Forms.MenuItem menuSpacer;
		private System.Windows.Forms.MenuItem menuSetValueUsingVar;
		private System.Windows.Forms.MenuItem menuPlayNext;
		/// <summary>
		/// Raised by the "Set Next Function" menu with the newly active index.
		/// </summary>
		public event SetFunctionAsActive_EventHandler SetFunctionAsActive_Event;
		/// <summary>
		/// Raised through Updated with DialogResult.OK and the loaded tree node after any edit.
		/// </summary>
		public event CustomFormClosed_EventHandler     UpdateFunction_Event;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.RichTextBox rtbDescription;
		private System.Windows.Forms.Panel pnlDetails;
		private System.Windows.Forms.Panel panel8;
		private ElroLor.TelnoTro.ListView lstvDescription;
		private ElroLor.TelnoTro.ListView CriteriaView;

		/// <summary>
		/// A panel used as a close button; its background image is swapped on hover and press.
		/// </summary>
		private System.Windows.Forms.Panel btnClose;
		private System.Windows.Forms.Panel pnlResize;

		public ActionC LoadedAction{get{return m_ActiveAction;}}
		/// <summary>
		/// Setting this repaints the previously active row back to white before checking the new
		/// value. The old row turns white because m_ActiveFunctionIndex no longer matches it when
		/// RefreshItem runs. Example: with 3 functions, setting 3 refreshes row 2 and then stores
		/// -1.
		/// </summary>
		public int ActiveFunctionIndex
		{
			get{return m_ActiveFunctionIndex;}
			set
			{
				int	OldIndex = m_ActiveFunctionIndex;

				m_ActiveFunctionIndex = value;
				RefreshItem(OldIndex);

				// The index must fit both the function list and the rows, since expanded error
				// rows make the two counts differ.
				if(m_ActiveAction != null && m_ActiveFunctionIndex >= 0 && m_ActiveFunctionIndex < m_ActiveAction.Functions.Count && m_ActiveFunctionIndex < CriteriaView.Items.Count)
					RefreshItem(m_ActiveFunctionIndex);
				else
					m_ActiveFunctionIndex = -1;		
			}
		}		
		private System.ComponentModel.Container components = null;


		/// <summary>
		/// The four columns match SubItems 0 to 3 as filled by RefreshItem.
		/// </summary>
		public DetailedView()
		{
			InitializeComponent();

			CriteriaView.Columns.Add("",         24);
			CriteriaView.Columns.Add("Variables",100);
			CriteriaView.Columns.Add("=",        20);
			CriteriaView.Columns.Add("Function Strings",550);
			ElroLortyles.ElroLortyles.SetVisualDefaults(CriteriaView);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are disposed when called from Dispose(); the base class
			// handles the rest either way.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.CriteriaView = new ElroLor.TelnoTro.ListView();
			this.panel8 = new System.Windows.Forms.Panel();
			this.pnlDetails = new System.Windows.Forms.Panel();
			this.rtbDescription = new System.Windows.Forms.RichTextBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.lstvDescription = new ElroLor.TelnoTro.ListView();
			this.menuCriteria = new System.Windows.Forms.ContextMenu();
			this.menuEditValue = new System.Windows.Forms.MenuItem();
			this.menuSetValueUsingVar = new System.Windows.Forms.MenuItem();
			this.menuSpacer = new System.Windows.Forms.MenuItem();
			this.menuDeleteAction = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuShowFuncDesc = new System.Windows.Forms.MenuItem();
			this.menuPlayNext = new System.Windows.Forms.MenuItem();
			this.btnClose = new System.Windows.Forms.Panel();
			this.pnlResize = new System.Windows.Forms.Panel();
			this.pnlDetails.SuspendLayout();
			this.SuspendLayout();
			// 
			// CriteriaView
			// 
			this.CriteriaView.AltVisable = true;
			this.CriteriaView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.CriteriaView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.CriteriaView.DefaultBackColor = System.Drawing.Color.White;
			this.CriteriaView.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
			this.CriteriaView.DefaultSelectedColor = System.Drawing.Color.RoyalBlue;
			this.CriteriaView.DropMarker = 48;
			this.CriteriaView.DropMarkerArrowsColor = System.Drawing.Color.Black;
			this.CriteriaView.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
			this.CriteriaView.DropMarkerColor = System.Drawing.Color.Gray;
			this.CriteriaView.DropMarkerInvalidColor = System.Drawing.Color.Red;
			this.CriteriaView.DropMarkerLeftArrow = 48;
			this.CriteriaView.DropMarkerRightArrow = -86;
			this.CriteriaView.FullRowSelect = true;
			this.CriteriaView.Location = new System.Drawing.Point(13, 13);
			this.CriteriaView.MouseOverPreSelect = false;
			this.CriteriaView.Name = "CriteriaView";
			this.CriteriaView.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
			this.CriteriaView.Selectable = false;
			this.CriteriaView.SelectedIndex = -1;
			this.CriteriaView.SelectedItem = null;
			this.CriteriaView.ShowAsInvalidDropZone = false;
			this.CriteriaView.ShowColumnHeader = true;
			this.CriteriaView.ShowMarkersColumn = false;
			this.CriteriaView.Size = new System.Drawing.Size(518, 102);
			this.CriteriaView.SmallImageList = null;
			this.CriteriaView.TabIndex = 4;
			this.CriteriaView.ViewablePoint = new System.Drawing.Point(0, 0);
			this.CriteriaView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CriteriaView_KeyDown);
			this.CriteriaView.MouseDown += new ElroLor.TelnoTro.MouseDown_EventHandler(this.CriteriaView_MouseDown);
			this.CriteriaView.Click += new ElroLor.TelnoTro.Click_EventHandler(this.CriteriaView_Click);
			this.CriteriaView.DoubleClick += new ElroLor.TelnoTro.DoubleClick_EventHandler(this.CriteriaView_DoubleClick);
			this.CriteriaView.MouseHover += new ElroLor.TelnoTro.MouseHover_EventHandler(this.CriteriaView_MouseHover);
			this.CriteriaView.BeforeItemPreSelect += new ElroLor.TelnoTro.BeforeItemPreSelect_EventHandler(this.CriteriaView_BeforeItemPreSelect);
			this.CriteriaView.ComboBoxValueChanged_Event += new ElroLor.TelnoTro.ComboBoxValueChanged_EventHandler(this.CriteriaView_ComboBoxValueChanged_Event);
			this.CriteriaView.MouseUp += new ElroLor.TelnoTro.MouseUp_EventHandler(this.CriteriaView_MouseUp);
			// 
			// panel8
			// 
			this.panel8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel8.BackColor = System.Drawing.Color.Black;
			this.panel8.Location = new System.Drawing.Point(8, 24);
			this.panel8.Name = "panel8";
			this.panel8.Size = new System.Drawing.Size(977, 1);
			this.panel8.TabIndex = 22;
			// 
			// pnlDetails
			// 
			this.pnlDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pnlDetails.AutoScroll = true;
			this.pnlDetails.BackColor = System.Drawing.SystemColors.Control;
			this.pnlDetails.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlDetails.Controls.Add(this.rtbDescription);
			this.pnlDetails.Location = new System.Drawing.Point(8, 32);
			this.pnlDetails.Name = "pnlDetails";
			this.pnlDetails.Size = new System.Drawing.Size(977, 216);
			this.pnlDetails.TabIndex = 23;
			// 
			// rtbDescription
			// 
			this.rtbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rtbDescription.BackColor = System.Drawing.SystemColors.Control;
			this.rtbDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtbDescription.Cursor = System.Windows.Forms.Cursors.Default;
			this.rtbDescription.Location = new System.Drawing.Point(8, 30);
			this.rtbDescription.Name = "rtbDescription";
			this.rtbDescription.ReadOnly = true;
			this.rtbDescription.Size = new System.Drawing.Size(1699, 146);
			this.rtbDescription.TabIndex = 2;
			this.rtbDescription.Text = "";
			this.rtbDescription.WordWrap = false;
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(0, 0);
			this.textBox1.Name = "textBox1";
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "";
			// 
			// lstvDescription
			// 
			this.lstvDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lstvDescription.DefaultBackColor = System.Drawing.Color.White;
			this.lstvDescription.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
			this.lstvDescription.DefaultSelectedColor = System.Drawing.Color.RoyalBlue;
			this.lstvDescription.DropMarker = 48;
			this.lstvDescription.DropMarkerArrowsColor = System.Drawing.Color.Black;
			this.lstvDescription.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
			this.lstvDescription.DropMarkerColor = System.Drawing.Color.Gray;
			this.lstvDescription.DropMarkerInvalidColor = System.Drawing.Color.Red;
			this.lstvDescription.DropMarkerLeftArrow = 48;
			this.lstvDescription.DropMarkerRightArrow = -72;
			this.lstvDescription.Location = new System.Drawing.Point(0, 0);
			this.lstvDescription.Name = "lstvDescription";
			this.lstvDescription.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
			this.lstvDescription.SelectedIndex = -1;
			this.lstvDescription.SelectedItem = null;
			this.lstvDescription.ShowAsInvalidDropZone = false;
			this.lstvDescription.ShowMarkersColumn = false;
			this.lstvDescription.Size = new System.Drawing.Size(520, 232);
			this.lstvDescription.SmallImageList = null;
			this.lstvDescription.TabIndex = 0;
			this.lstvDescription.ViewablePoint = new System.Drawing.Point(0, 0);
			// 
			// menuCriteria
			// 
			this.menuCriteria.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuEditValue,
																						 this.menuSetValueUsingVar,
																						 this.menuSpacer,
																						 this.menuDeleteAction,
																						 this.menuItem1,
																						 this.menuShowFuncDesc,
																						 this.menuPlayNext});
			// 
			// menuEditValue
			// 
			this.menuEditValue.DefaultItem = true;
			this.menuEditValue.Index = 0;
			this.menuEditValue.Text = "Edit Local Value";
			this.menuEditValue.Visible = false;
			this.menuEditValue.Click += new System.EventHandler(this.menuEditValue_Click);
			// 
			// menuSetValueUsingVar
			// 
			this.menuSetValueUsingVar.Index = 1;
			this.menuSetValueUsingVar.Text = "Set value using a Variable";
			this.menuSetValueUsingVar.Visible = false;
			this.menuSetValueUsingVar.Click += new System.EventHandler(this.menuSetValueUsingVar_Click);
			// 
			// menuSpacer
			// 
			this.menuSpacer.Index = 2;
			this.menuSpacer.Text = "-";
			this.menuSpacer.Visible = false;
			// 
			// menuDeleteAction
			// 
			this.menuDeleteAction.Index = 3;
			this.menuDeleteAction.Text = "Delete Action";
			this.menuDeleteAction.Visible = false;
			this.menuDeleteAction.Click += new System.EventHandler(this.menuDeleteAction_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 4;
			this.menuItem1.Text = "-";
			this.menuItem1.Visible = false;
			// 
			// menuShowFuncDesc
			// 
			this.menuShowFuncDesc.Index = 5;
			this.menuShowFuncDesc.Text = "Show Functions Description";
			this.menuShowFuncDesc.Visible = false;
			this.menuShowFuncDesc.Click += new System.EventHandler(this.menuShowFuncDesc_Click);
			// 
			// menuPlayNext
			// 
			this.menuPlayNext.Index = 6;
			this.menuPlayNext.Text = "Set Next Function";
			this.menuPlayNext.Click += new System.EventHandler(this.menuPlayNext_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnClose.Location = new System.Drawing.Point(532, 2);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(11, 11);
			this.btnClose.TabIndex = 7;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.btnClose.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnClose_MouseUp);
			this.btnClose.MouseEnter += new System.EventHandler(this.btnClose_MouseEnter);
			this.btnClose.MouseLeave += new System.EventHandler(this.btnClose_MouseLeave);
			this.btnClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnClose_MouseDown);
			// 
			// pnlResize
			// 
			this.pnlResize.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.pnlResize.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
			this.pnlResize.Location = new System.Drawing.Point(530, 114);
			this.pnlResize.Name = "pnlResize";
			this.pnlResize.Size = new System.Drawing.Size(12, 12);
			this.pnlResize.TabIndex = 8;
			this.pnlResize.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlResize_MouseUp);
			this.pnlResize.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlResize_MouseMove);
			this.pnlResize.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlResize_MouseDown);
			// 
			// DetailedView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(158)), ((System.Byte)(211)), ((System.Byte)(253)));
			this.ClientSize = new System.Drawing.Size(544, 128);
			this.Controls.Add(this.pnlResize);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.CriteriaView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MinimumSize = new System.Drawing.Size(468, 90);
			this.Name = "DetailedView";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "DetailedView";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlMove_MouseDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DetailedView_Closing);
			this.Load += new System.EventHandler(this.DetailedView_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlMove_MouseUp);
			this.Activated += new System.EventHandler(this.DetailedView_Activated);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlMove_MouseMove);
			this.Deactivate += new System.EventHandler(this.DetailedView_Deactivate);
			this.pnlDetails.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Finishes setup that the designer code does not do: the markers column, the description
		/// window, embedded images and the after-refresh hook.
		/// </summary>
		private void DetailedView_Load(object sender, System.EventArgs e)
		{
			CriteriaView.ShowMarkersColumn = true;
			m_DocumentView = new DocumentView();
			m_DocumentView.Owner = null;
			m_DocumentView.Owner = this;
			// Images are read from resources embedded in this assembly by their full manifest
			// name.
			btnClose.BackgroundImage   = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("WebAutomationReferences.Ref.Images.SmallClose.gif"));
			pnlResize.BackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("WebAutomationReferences.Ref.Images.ResizeImage.gif"));
			// Hooked here so that any row the list view repaints keeps the active-row highlight.
			CriteriaView.AfterItemRefresh_Event += new AfterItemRefresh_EventHandler(this.DetailedView_AfterItemRefresh_Event);			
		}

		#endregion

		/// <summary>
		/// Paints the active row orange with a yellow arrow. m_ActiveFunctionIndex must be a valid
		/// row index, because -1 would be passed straight to the indexer.
		/// </summary>
		public void SetActiveNodeAsRunning()
		{
			CriteriaView.Items[m_ActiveFunctionIndex].BackColor  = Color.Orange;
			CriteriaView.Refresh();
			CriteriaView.Items[m_ActiveFunctionIndex].MarkerImage = ElroLor.TelnoTro.MarkerImages.YellowArrow;
		}

		#region Handling Moving the Form
		/// <summary>
		/// Sets move form and mouse xy cords
		/// </summary>
		private void pnlMove_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Offsets are relative to the form; the move handler adds the mouse travel since the
			// press to the form location.
			m_XCord = e.X;
			m_YCord = e.Y;
			Focus();
			m_moveForm = true;
		}

		/// <summary>
		/// Move the form
		/// </summary>
		private void pnlMove_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//Checks if the mouse has moved
			if(m_moveForm)
			{
				//Cords of new mouse position
				Point location = new System.Drawing.Point(Location.X + e.X - m_XCord, Location.Y + e.Y - m_YCord);
				//Set the location to new pint
				if(Location != location)
					Location = location;
			}
		}
		private void pnlMove_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_moveForm = false;
		}
		#endregion

		#region Handling Resizing the Form
		/// <summary>
		/// Same state as the move handler, but the offsets are relative to the grip panel, and its
		/// MouseMove changes Size instead of Location.
		/// </summary>
		private void pnlResize_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{			
			m_XCord = e.X;
			m_YCord = e.Y;
			Focus();
			m_moveForm = true;
		}

		private void pnlResize_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//Checks if the mouse has moved
			if(m_moveForm)
			{
				//New size from the mouse position
				Size size = new System.Drawing.Size(Size.Width + e.X - m_XCord, Size.Height + e.Y - m_YCord);
				//Set the size if it is not below the minimum
				if(size != Size && size.Width >= MinimumSize.Width && size.Height >= MinimumSize.Height)
                    Size = size;
			}
		}

		private void pnlResize_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_moveForm = false;
		}
		#endregion

		/// <summary>
		/// Closing is cancelled and the form only hides, so the instance, its rows and its event
		/// subscribers survive; btnClose_Click ends up here.
		/// </summary>
		private void DetailedView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{			
			Hide();
			e.Cancel = true;
		}		

		#region LoadAction
		/// <summary>
		/// Returns false and loads nothing for a null node, a null Tag or a null action. For an
		/// action with no functions it also clears the rows and hides the form. The ActionC is
		/// built once from the tree struct and cached back on it, so later loads of the same node
		/// reuse it.
		/// </summary>
		public bool LoadAction(ElroLor.CalriRen.TreeNode treeNode)
		{
			int		iIndex = 0;
			int		iHeight = 0;
			string	FunctionDescription = "";
			FunctionC function = null;
				
			if(treeNode == null)
				return false;

			m_treeNode = treeNode;
			m_myTreeViewStruct=(TreeViewStruct)treeNode.Tag;
			if(m_myTreeViewStruct == null)
				return false;

			if(m_myTreeViewStruct.actionC == null)
				m_myTreeViewStruct.actionC = new ActionC(m_myTreeViewStruct.scriptMgr,m_myTreeViewStruct.xmlNode);

			// Clearing before m_ActiveAction is replaced lets the index setter run with no action
			// and leave -1.
			ClearLoadedAction();

			m_ActiveAction = m_myTreeViewStruct.actionC;
			if(m_ActiveAction == null)
				return false;

			if(m_ActiveAction.Functions.Count == 0)
			{
				ActiveFunctionIndex = -1;
				Hide();
				return false;
			}				
			
			m_bLoading = true;			
			// Set directly rather than through the setter, because no rows exist yet;
			// RefreshItem(0) then paints row 0 yellow as it is added.
			m_ActiveFunctionIndex = 0;

			// Get local variable defaults
			m_myTreeViewStruct.actionC.scriptMgr.LocalVarArray.Clear();
			for(int FunctionIndex=0;FunctionIndex<m_ActiveAction.Functions.Count;FunctionIndex++)
			{
				if(m_ActiveAction.Functions[FunctionIndex].RetStruct.ArrayLocation == ValueStruct.enArrayLocation.None && !m_ActiveAction.scriptMgr.LocalVarArray.UpdateValue(m_ActiveAction.Functions[FunctionIndex].RetStruct.Name,m_ActiveAction.Functions[FunctionIndex].RetStruct))
					m_ActiveAction.scriptMgr.LocalVarArray.Add(m_ActiveAction.Functions[FunctionIndex].RetStruct);				
				
				function = m_ActiveAction.Functions[FunctionIndex];
				FunctionDescription = function.FunctionName;		
				
				// Each row gets three more sub-items so that SubItems[0..3] exist before
				// RefreshItem writes them.
				iIndex = CriteriaView.Items.Add("",20).Index;
				CriteriaView.Items[iIndex].SubItems.Add("");
				CriteriaView.Items[iIndex].SubItems.Add("");
				CriteriaView.Items[iIndex].SubItems.Add("");
				RefreshItem(iIndex);				
			}
			// Width is set to -1 and then raised to 550 if it comes back smaller.
			CriteriaView.Columns[3].Width = -1;
			if(CriteriaView.Columns[3].Width < 550)
				CriteriaView.Columns[3].Width = 550;

			m_bLoading = false;			

			// The form is sized to fit every row. Example: last row bottom 60, header 20,
			// scrollbar 17, plus 3 gives 100, so Height is 124 once the 24 for the top strip is
			// added.
			iHeight = CriteriaView.Items[(CriteriaView.Items.Count-1)].Bounds.Bottom + CriteriaView.ColumnsHeaderHeight + CriteriaView.hScrollBar.Height + 3;
			Height = iHeight + 24;

			return true;
		}
		#endregion

		#region ClearLoadedAction
		/// <summary>
		/// The action is nulled before the index is reset, so the setter's RefreshItem calls return
		/// early and the index ends at -1.
		/// </summary>
		public void ClearLoadedAction()
		{
			m_ActiveAction = null;

			ActiveFunctionIndex = -1;
			CriteriaView.Items.Clear();
		}
		#endregion	

		#region MoveNextFunction
		/// <summary>
		/// Goes through the setter, so stepping past the last function gives -1. Example: 3
		/// functions and index 2 return -1, not 3.
		/// </summary>
		public int MoveNextFunction()
		{
			ActiveFunctionIndex++;
			return ActiveFunctionIndex;
		}		
		#endregion

		#region RefreshActiveRow
		public void RefreshActiveRow()
		{
			RefreshItem(ActiveFunctionIndex);
		}
		#endregion

		#region RefreshItem
		/// <summary>
		/// Returns without change for an index outside either the function list or the rows. Stores
		/// the function in the row Tag, which the mouse and menu handlers cast back. Resets the
		/// colours, then chooses the one message to show.
		/// </summary>
		private void RefreshItem(int nIndex)
		{
			string		function_desc = "";
			FunctionC	function      = null;
			ErrorStruct es = null;

			if(nIndex < 0 || m_ActiveAction == null || nIndex >= m_ActiveAction.Functions.Count || (nIndex >= CriteriaView.Items.Count))
				return;
			
			function      = m_ActiveAction.Functions[nIndex];
			CriteriaView.Items[nIndex].Tag = function;
			CriteriaView.Items[nIndex].BackColor = System.Drawing.Color.White;						
			CriteriaView.Items[nIndex].MarkerImage = null;						
			// Messages are scanned newest first. An Exception stops the scan; an Error always
			// replaces the pick; a Warning replaces only a non-Error; Informational replaces only
			// when there is no Error or Warning. Example: oldest to newest [Warning, Info, Error]
			// picks the Error.
			for(int i=(function.ErrorMessages.Count-1);i>=0;i--)
			{		
				if(function.ErrorMessages[i].State == Globals.enState.Exception)				
				{
					es = function.ErrorMessages[i];
					break;
				}
				if(function.ErrorMessages[i].State == Globals.enState.Error)
					es = function.ErrorMessages[i];
				else if(function.ErrorMessages[i].State == Globals.enState.Warning)
				{
					if(es == null || es.State != Globals.enState.Error)
						es = function.ErrorMessages[i];
				}
				else if(function.ErrorMessages[i].State == Globals.enState.Informational)
					if(es == null || (es.State != Globals.enState.Error && es.State != Globals.enState.Warning))
						es = function.ErrorMessages[i];
			}
			string ImageString="";
			if(es!=null)
				ImageString=CreateErrorImageString(es,false);


			// Column 0 gets an IMG markup string, which the list view turns into the clickable
			// error control.
			CriteriaView.Items[nIndex].SubItems[0].Text = ImageString;			
			CriteriaView.Items[nIndex].SubItems[1].Text = function.ReturnEditableDescription;
			CriteriaView.Items[nIndex].SubItems[2].Text = "=";			
			CriteriaView.Items[nIndex].SubItems[3].Text = function.EditableDescription;
			if(ImageString.Length>0)
			{															
				// Tag false means the error list for this row is collapsed; CriteriaView_MouseUp
				// toggles it.
				CriteriaView.Items[nIndex].SubItems[0].SubItemControls[0].Tag = false;
				CriteriaView.Items[nIndex].SubItems[0].SubItemControls[0].Control.Cursor = Cursors.Hand;
			}
			// Outside loading, the action title is regenerated and the tree node text and display
			// are refreshed after each row update.
			if(!m_bLoading || function_desc.IndexOf("<Select") >=0)
			{
				m_ActiveAction.UpdateGenericTitle();
				m_treeNode.Text = m_ActiveAction.Title;
				m_treeNode.TreeView.RefreshTreeNode(m_treeNode.TreeView.Tree,m_treeNode);
			}
			
			// Applied after the white reset so the active row stays highlighted.
			if(ActiveFunctionIndex == nIndex)			
			{
				CriteriaView.Items[m_ActiveFunctionIndex].BackColor = System.Drawing.Color.Yellow;		
				CriteriaView.Items[m_ActiveFunctionIndex].MarkerImage = MarkerImages.YellowArrow;
			}
		}		

		/// <summary>
		/// Builds the IMG tag using the state as Name and ID and the description as Alt.
		/// Descriptions are XML-escaped only when bXmlSafe is true, which is how the expanded error
		/// rows call it.
		/// </summary>
		private string CreateErrorImageString(ErrorStruct errorStruct,bool bXmlSafe)
		{
			string strAlt=errorStruct.Description;
			if(bXmlSafe)
				strAlt=XmlHelper.XmlSafeStr(errorStruct.Description);
			return("<IMG Name=\""+errorStruct.State+"\" Type=\"Error\" ID=\""+errorStruct.State+"\" Alt=\""+strAlt+"\"/>");
		}
		#endregion		

		#region CriteriaView events
		private void CriteriaView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// F1 has no selected row to act on, so the row under the mouse pointer is found by Y
			// position. That row is selected just long enough for menuShowFuncDesc_Click to read
			// SelectedIndex, then selection is turned off again.
			if(e.KeyCode == Keys.F1)
			{
				// though this is a keyboard event, there is no selected item, so find the item by position
				int nY=CriteriaView.PointToClient(System.Windows.Forms.Cursor.Position).Y;
				for(int nIndex=0;nIndex<CriteriaView.Items.Count;nIndex++)
				{
					if(nY < CriteriaView.Items[nIndex].Bounds.Top || nY > CriteriaView.Items[nIndex].Bounds.Bottom)
						continue;
					CriteriaView.Selectable=true;
					CriteriaView.Items[nIndex].Selected=true;
					menuShowFuncDesc_Click(null,null);
					CriteriaView.Items[nIndex].Selected=false;
					CriteriaView.Selectable=false;
					break;
				}
			}
		}

		/// <summary>
		/// Saves the event for the menu handlers. A right click on a row builds and shows the
		/// context menu. A click on an error control expands or collapses that row's messages.
		/// Anything else clears temporary selection or repaints the row.
		/// </summary>
		private void CriteriaView_MouseUp(object sender, MouseEventArgs e,ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
		{
			int nXPos=0;
			m_LastOTTEventArgs=ottEventArgs;
			if(e.Button == MouseButtons.Right && ottEventArgs.listViewItem != null)
			{
				if(ottEventArgs.listViewItem.Index != m_ActiveFunctionIndex)
				{
					ottEventArgs.listViewItem.listView.Selectable=true;
					ottEventArgs.listViewItem.Selected=true;
				}
				menuEditValue.Visible=false;menuEditValue.DefaultItem=false;
				menuSetValueUsingVar.Visible=false;menuSetValueUsingVar.DefaultItem=false;
				menuSpacer.Visible=false;
				if(ottEventArgs.listViewSubItemControl!=null && (ottEventArgs.listViewSubItemControl.Type == "Variable" || ottEventArgs.listViewSubItemControl.Type == "ReturnVariable" || ottEventArgs.listViewSubItemControl.Type=="Description"))
				{
					if(ottEventArgs.listViewSubItemControl != null)
						nXPos=ottEventArgs.listViewSubItemControl.Bounds.X;
					// Keeps the menu right of the markers column. Example: control X 40, no
					// scroll, markers 20 gives 65; scrolled by 100 it gives max(-35, 25) = 25.
					nXPos = Math.Max(nXPos-ottEventArgs.listViewItem.listView.ViewablePoint.X + ottEventArgs.listViewItem.listView.MarkersWidth + 5,ottEventArgs.listViewItem.listView.MarkersWidth + 5);
					// Description cells get no menu; the temporary selection is undone here.
					if(ottEventArgs.listViewSubItemControl.Type == "Description")
					{
						ottEventArgs.listViewItem.Selected=false;
						ottEventArgs.listViewItem.listView.Selectable=false;
						return;
					}
					ottEventArgs.listViewSubItemControl.BackColor=Color.LightBlue;
					ottEventArgs.listViewSubItemControl.ForeColor=Color.DarkBlue;
					if(ottEventArgs.listViewSubItemControl.Type == "Variable")
					{							
						int dwIndex=Common.Parser.Int32Parser(ottEventArgs.listViewSubItemControl.id);							
						menuSetValueUsingVar.Visible=true;
						menuEditValue.Visible=true;
						menuEditValue.Text="Edit Local Value";
						// An extracted variable makes "Set value using a Variable" the default
						// item; otherwise editing the local value is the default.
						if(((FunctionC)ottEventArgs.listViewItem.Tag).Variables[dwIndex].Extract)
							menuSetValueUsingVar.DefaultItem=true;
						else
							menuEditValue.DefaultItem=true;
					}						
					else if(ottEventArgs.listViewSubItemControl.Type == "ReturnVariable")
					{	
						menuEditValue.Text="Edit Variable";
						menuEditValue.Visible=true;
						menuEditValue.DefaultItem=true;
						menuSetValueUsingVar.Visible=true;
					}
					else
						Debug.Assert(false,"Don't know what to do with type '"+ottEventArgs.listViewSubItemControl.Type+"'");
					menuSpacer.Visible=true;
				}
				else
				{
					nXPos = Math.Max(e.X-CriteriaView.ViewablePoint.X + 5,ottEventArgs.listViewItem.listView.MarkersWidth + 5);
				}
				menuCriteria.Show(CriteriaView,new Point(nXPos,ottEventArgs.listViewItem.Bounds.Bottom));
			}
			else if(ottEventArgs.listViewSubItemControl != null && ottEventArgs.listViewSubItemControl.Tag != null && ottEventArgs.listViewSubItemControl.Type=="Error")
			{
				string strMessage;
				int nPos=-1;
				FunctionC function = ((FunctionC)ottEventArgs.listViewItem.Tag);
				if(!((bool)ottEventArgs.listViewSubItemControl.Tag))
				{
					// Inserting each message at Index+1 while walking from newest to oldest leaves
					// them listed oldest first under the row. Multi-line descriptions show their
					// first line plus " ..." and carry the full text in Alt.
					for(int nErrorIndex=function.ErrorMessages.Count-1;nErrorIndex>=0;nErrorIndex--)
					{
						ElroLor.TelnoTro.ListViewItem listViewItemError = new ElroLor.TelnoTro.ListViewItem();			
						listViewItemError.Height=15;
						ottEventArgs.listViewItem.listView.Items.Insert(ottEventArgs.listViewItem.Index + 1, listViewItemError);
						nPos=function.ErrorMessages[nErrorIndex].Description.IndexOf("\r\n");
						if(nPos >= 0)
						{
							string strTooltip=function.ErrorMessages[nErrorIndex].Description.Remove(nPos,function.ErrorMessages[nErrorIndex].Description.Length-nPos);
							strMessage="<Font Type=\"Description\" Alt=\""+XmlHelper.XmlSafeStr(function.ErrorMessages[nErrorIndex].Description)+"\">"+strTooltip+" ...</Font>";
						}
						else
							strMessage="<Font Type=\"Description\">"+function.ErrorMessages[nErrorIndex].Description+"</Font>";
						listViewItemError.SubItems.Add("");
						listViewItemError.SubItems.Add(CreateErrorImageString(function.ErrorMessages[nErrorIndex],true)+" "+strMessage);
						listViewItemError.SubItems[1].SetWidthEqualToText();
					}						
					ottEventArgs.listViewSubItemControl.Tag=true;
				}
				else
				{
					// Collapsing removes ErrorMessages.Count rows below the item, so it relies on
					// that count being unchanged since expanding.
					for(int nErrorIndex=ottEventArgs.listViewItem.Index + function.ErrorMessages.Count;nErrorIndex>ottEventArgs.listViewItem.Index;nErrorIndex--)
						CriteriaView.Items.RemoveAt(nErrorIndex);
					ottEventArgs.listViewSubItemControl.Tag=false;
				}
				return;
			}
			if(ottEventArgs.listViewItem != null && ottEventArgs.listViewItem.listView != null && ottEventArgs.listViewItem.listView.Selectable)
			{
				ottEventArgs.listViewItem.Selected=false;
				ottEventArgs.listViewItem.listView.Selectable=false;
			}
			else if(ottEventArgs.listViewItem != null)
				ottEventArgs.listViewItem.Refresh();
		}

		/// <summary>
		/// Acts only when the last press was the left button and the click hit a control on a row
		/// that has a function. A ReturnVariable, or a Variable that is not extracted, is edited as
		/// a sub-variable. Any exception is reported through Globals.ShowError.
		/// </summary>
		private void CriteriaView_DoubleClick(object sender, System.EventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs, ref bool Cancel)
		{			
			bool bSubVariable=false;
			try
			{
				if(m_MyLastMouseButton != MouseButtons.Left ||(ottEventArgs.listViewItem == null || ottEventArgs.listViewSubItemControl == null || ottEventArgs.listViewItem.Tag == null))
					return;
				if(ottEventArgs.listViewSubItemControl.Type == "ReturnVariable" || (ottEventArgs.listViewSubItemControl.Type == "Variable" && (!((FunctionC)ottEventArgs.listViewItem.Tag).Variables[Common.Parser.Int32Parser(ottEventArgs.listViewSubItemControl.id)].Extract)))
					bSubVariable=true;
				if(CommonOTTView.HandleGeneric_LabelClicked(CriteriaView,ottEventArgs,bSubVariable))
				{
					RefreshItem(ottEventArgs.listViewItem.Index);
					Updated();
				}
			}
			catch(Exception Exc)
			{
				Globals.ShowError(Exc,"CriteriaView_DoubleClick");
			}
		}

		private void CriteriaView_Click(object sender, System.EventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs, ref bool Cancel)
		{
			// A single click takes the same path, so one left click already edits.
			CriteriaView_DoubleClick(sender,e,ottEventArgs,ref Cancel);
		}		

		private void CriteriaView_ComboBoxValueChanged_Event(System.Windows.Forms.ComboBox ChangedCombo, ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
		{
			ElroLor.TelnoTro.ListView lstvEvents = ottEventArgs.listViewItem.listView;
			

			// The row is refreshed and listeners notified only when the helper reports a change.
			if(CommonOTTView.HandleGeneric_ComboBoxValueChanged(CriteriaView,ChangedCombo,ottEventArgs))
			{
				RefreshItem(ottEventArgs.listViewItem.Index);
				Updated();
			}
		}


		/// <summary>
		/// Pre-selection highlight is refused on coloured rows, such as the yellow active row or
		/// the orange running row.
		/// </summary>
		private void CriteriaView_BeforeItemPreSelect(ElroLor.TelnoTro.ListViewItem listViewItem, ref bool Cancel)
		{
			if(listViewItem.BackColor != System.Drawing.Color.White)
				Cancel = true;
		}
		#endregion

		#region Menu Eventhandlers
		/// <summary>
		/// The row index is used as the function index, so the two lists must line up (no expanded
		/// error rows above it).
		/// </summary>
		private void menuDeleteAction_Click(object sender, System.EventArgs e)
		{
			if(m_LastOTTEventArgs.listViewItem == null)
				return;
			m_ActiveAction.Functions.RemoveAt(m_LastOTTEventArgs.listViewItem.Index);
			CriteriaView.RemoveItem(m_LastOTTEventArgs.listViewItem.Index);
		}
		private void Updated()
		{
			if(UpdateFunction_Event != null)
				UpdateFunction_Event(DialogResult.OK,m_treeNode);
		}

		/// <summary>
		/// If the value currently comes from a variable, it is turned back into a local value
		/// before editing. Extract is cleared, the array location is reset, and the variable name
		/// is taken from the function definition.
		/// </summary>
		private void menuEditValue_Click(object sender, System.EventArgs e)
		{
			ValueStruct ValuePointer;
			Debug.Assert(m_LastOTTEventArgs.listViewItem != null && m_LastOTTEventArgs.listViewItem.Tag != null,"The last row needs to be set before calling this function");
			int dwIndex=Common.Parser.Int32Parser(m_LastOTTEventArgs.listViewSubItemControl.id);
			FunctionC function;
			if(CommonOTTView.ExtractInformation(m_LastOTTEventArgs,dwIndex,out function,out ValuePointer))			
			{			
				if(dwIndex >= 0 && ValuePointer.Extract)
				{
					ValuePointer.Extract=false;
					ValuePointer.ArrayLocation=ValueStruct.enArrayLocation.None;
					ValuePointer.VariableName=function.memberStruct.Function.Variables[dwIndex].VariableName;
				}
				if(CommonOTTView.HandleGeneric_LabelClicked(CriteriaView,m_LastOTTEventArgs,true))
				{					
					RefreshItem(m_LastOTTEventArgs.listViewItem.Index);
					Updated();
				}
			}
		}

		/// <summary>
		/// On failure, a value handed back by the helper is refreshed so it shows its current
		/// state.
		/// </summary>
		private void menuSetValueUsingVar_Click(object sender, System.EventArgs e)
		{
			ValueStruct ValuePointer;
			if(CommonOTTView.SetValueWithVariable(this,m_LastOTTEventArgs,out ValuePointer))
			{
				RefreshItem(m_LastOTTEventArgs.listViewItem.Index);
				Updated();
			}
			else if (ValuePointer != null)
				ValuePointer.RefreshValue();
		}
		#endregion

		/// <summary>
		/// The setter may turn an index past the function list into -1, and the event then receives
		/// -1.
		/// </summary>
		private void menuPlayNext_Click(object sender, System.EventArgs e)
		{
			if(m_LastOTTEventArgs.listViewItem != null)
			{
				ActiveFunctionIndex = m_LastOTTEventArgs.listViewItem.Index;
				if(SetFunctionAsActive_Event != null)
					SetFunctionAsActive_Event(ActiveFunctionIndex);
			}
		}		
		
		private void DetailedView_VisibleChanged(object sender, System.EventArgs e)
		{
			if(!this.Visible)
				m_DocumentView.Hide();
		}

		/// <summary>
		/// A darker blue while focused; Deactivate restores the designer colour.
		/// </summary>
		private void DetailedView_Activated(object sender, System.EventArgs e)
		{
			BackColor=Color.FromArgb(134,201,254);
		}

		private void DetailedView_Deactivate(object sender, System.EventArgs e)
		{
			BackColor=Color.FromArgb(158,211,253);
		}

		private void CriteriaView_MouseHover(object sender, System.EventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs, ref bool Cancel)
		{
			// Shows a hand cursor over controls whose id Int32Parser, given -1 as its second
			// argument, turns into a non-negative number.
			if(ottEventArgs.listViewSubItemControl != null && Common.Parser.Int32Parser(ottEventArgs.listViewSubItemControl.id,-1) >= 0)
				ottEventArgs.listViewSubItemControl.Control.Cursor=Cursors.Hand;
		}

		private void DetailedView_AfterItemRefresh_Event(ElroLor.TelnoTro.ListViewItem listViewItem)
		{
			if(ActiveFunctionIndex == listViewItem.Index)
				listViewItem.BackColor=Color.Yellow;
		}
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			Close();		
		}

		private void btnClose_MouseDown(object sender, MouseEventArgs e)
		{
			btnClose.BackgroundImage   = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("WebAutomationReferences.Ref.Images.SmallCloseMouseDown.gif"));
		}

		private void btnClose_MouseUp(object sender, MouseEventArgs e)
		{
			btnClose.BackgroundImage   = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("WebAutomationReferences.Ref.Images.SmallClose.gif"));
		}

		private void btnClose_MouseEnter(object sender, System.EventArgs e)
		{
			btnClose.BackgroundImage   = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("WebAutomationReferences.Ref.Images.SmallCloseMouseOver.gif"));
		}

		private void btnClose_MouseLeave(object sender, System.EventArgs e)
		{
			btnClose.BackgroundImage   = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("WebAutomationReferences.Ref.Images.SmallClose.gif"));
		}

		/// <summary>
		/// The selected row index is used directly as the function index.
		/// </summary>
		private void menuShowFuncDesc_Click(object sender, System.EventArgs e)
		{
			int nIndex=0;
			if(CriteriaView.SelectedIndex < 0)
				return;
			nIndex=CriteriaView.SelectedIndex;
			m_DocumentView.LoadFunction(m_ActiveAction.Functions[nIndex]);
			m_DocumentView.Show();
		}

		private void CriteriaView_MouseDown(object sender, MouseEventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
		{
			// Read later by CriteriaView_DoubleClick to ignore clicks that were not made with the
			// left button.
			m_MyLastMouseButton=e.Button;
		}

	}
}
