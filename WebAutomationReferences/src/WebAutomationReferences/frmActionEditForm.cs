/*
 * Edits one action held in a tree node and writes each edit straight back into that node's data.
 * LoadAction reads the TreeViewStruct from the node's Tag and fills the criteria list from its
 * actionC. It also sets the True/False/Variable radio buttons from the first variable of the base
 * function. The list cells, radio buttons, return-variable link and context menu all set
 * ThingsHaveChanged, and a true assignment runs UpdateAction unless a load is in progress. Closing
 * only hides the form and raises CustomFormClosed_Event with the OK or Cancel result, so the same
 * instance can be loaded again with another node.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SHDocVw;
using System.Text.RegularExpressions;
using System.Diagnostics;
using Common;
using ElroLor;

namespace WebAutomationReferences
{
	/// <summary>
	/// Summary description for frmActionEditForm.
	/// </summary>
	public class frmActionEditForm : System.Windows.Forms.Form
	{
        #region Events
        /// <summary>
        /// Button of the latest MouseDown in the list; LabelClicked edits only when it was Left,
        /// and the Right default blocks edits before any press is recorded.
        /// </summary>
        MouseButtons m_MyLastMouseButton = MouseButtons.Right;
        /// <summary>
        /// memberStruct of the action's base function, captured in LoadAction; UpdateAction appends
        /// its Function as the last entry, carrying the return value.
        /// </summary>
        private WebAutomationReferences.MemberStruct m_MemberStruct = null;

        private ElroLor.TelnoTro.ListView CriteriaView;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
		private Buttons.Button btnDetailView;
		private Buttons.Button btnAddCriteria;
		private Buttons.Button btnOk;
		private Buttons.Button btnCancel;
		private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.ContextMenu menuCriteria;
        private System.Windows.Forms.MenuItem menuRemoveCriteria;
        private System.Windows.Forms.MenuItem menuEditValue;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.LinkLabel lblReturn;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.RadioButton rdbVariable;
        /// <summary>
        /// Placeholder shown in lblReturn when no return variable is chosen; UpdateAction compares
        /// the label against it so the placeholder is never stored as a variable name.
        /// </summary>
        private string m_NoVariableSet = "Click to Set Variable";
        private System.Windows.Forms.RadioButton rdbFalse;
        private System.Windows.Forms.RadioButton rdbTrue;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuGroup;
        private System.Windows.Forms.MenuItem menuAddAction;
        private System.Windows.Forms.MenuItem menuSetValueUsingVar;
        /// <summary>
        /// Result handed to CustomFormClosed_Event; LoadAction resets it to Cancel and only the OK
        /// button sets it to OK.
        /// </summary>
        private System.Windows.Forms.DialogResult ReturnDialogResult = System.Windows.Forms.DialogResult.Cancel;
        /// <summary>
        /// The DialogHasClosed_EventHandler is raised when the form has closed. The DialogResult will be 
        /// passed back to the called (OK/Cancel) and the myTreeView node associated with this dialog. The 
        /// caller may want to update the title of the TreeNode based on this new functionality.
        /// </summary>
        public event CustomFormClosed_EventHandler CustomFormClosed_Event;

        /// <summary>
        /// Tag of the node being edited, holding the actionC and scriptMgr that every edit writes
        /// into.
        /// </summary>
        TreeViewStruct m_myTreeViewStruct = null;
        bool m_bDetailViewVisable = false;
        /// <summary>
        /// When true, closing skips the discard prompt and does not raise CustomFormClosed_Event;
        /// LoadAction sets it back to false.
        /// </summary>
        bool m_bCloseQuietly = false;

        /// <summary>
        /// True during LoadAction so that CheckedChanged events raised while the radio buttons are
        /// set do not run UpdateAction through ThingsHaveChanged.
        /// </summary>
        bool m_bLoading = false;
        ElroLor.CalriRen.TreeNode m_treeNode = null;

        bool m_bThingsHaveChanged = false;
        /// <summary>
        /// Action picker, created on first use and reused for later adds.
        /// </summary>
        frmActions m_frmAction = null;

        /// <summary>
        /// Event args of the last MouseUp; the context-menu handlers act on its row and cell.
        /// </summary>
        private ElroLor.TelnoTro.OTTEventArgs m_LastOTTEventArgs;
        /// <summary>
        /// First variable of the base function, holding the overall return: either a local bool in
        /// obj, or a variable reference when Extract is set.
        /// </summary>
        ValueStruct m_RtnValueStruct;

        private ElroLor.TelnoTro.ListViewItem m_ListViewIemToRemove = null;

        private System.ComponentModel.Container components = null;
        

		/// <summary>
		/// A ThingsHaveChanged indicator is used to notify the caller when the dialog closed. If I know the information 
		/// changed, then I'm going to set the SaveEnabled.
		/// </summary>
		private bool ThingsHaveChanged
		{
			get{return m_bThingsHaveChanged;}
			set
			{
				// While loading, the assignment is ignored entirely, so the flag keeps whatever
				// value it had before.
				if(m_bLoading)
					return;

				// A true value rewrites the action from the view at once, keeping the tree node,
				// detail view and variable list in step with each edit; false only clears the
				// flag.
				if(value)
					UpdateAction();
				m_bThingsHaveChanged = value; //Don't do anything here as it is out of the scope of this dialog
			}
		}

        #endregion

		/// <summary>
		/// Creates an Instance of the frmActionEditForm
		/// </summary>
		public frmActionEditForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			#region Styles
            ElroLortyles.ElroLortyles.SetVisualDefaults(CriteriaView);
            // Three columns: variable, an equals sign, and the function text, with widths in
            // pixels.
            CriteriaView.Columns.Add("Variables", 75);
            CriteriaView.Columns.Add("=", 25);
            CriteriaView.Columns.Add("Function Strings", 550);
			#endregion
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblReturn = new System.Windows.Forms.LinkLabel();
            this.rdbVariable = new System.Windows.Forms.RadioButton();
            this.rdbFalse = new System.Windows.Forms.RadioButton();
            this.rdbTrue = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.btnAddCriteria = new Buttons.Button();
            this.btnDetailView = new Buttons.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnCancel = new Buttons.Button();
            this.btnOk = new Buttons.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.menuCriteria = new System.Windows.Forms.ContextMenu();
            this.menuEditValue = new System.Windows.Forms.MenuItem();
            this.menuSetValueUsingVar = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuAddAction = new System.Windows.Forms.MenuItem();
            this.menuGroup = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuRemoveCriteria = new System.Windows.Forms.MenuItem();
            this.panel1.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // CriteriaView
            // 
            this.CriteriaView.AltVisable = true;
            this.CriteriaView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.CriteriaView.DefaultBackColor = System.Drawing.Color.White;
            this.CriteriaView.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
            this.CriteriaView.DefaultSelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(106)))), ((int)(((byte)(197)))));
            this.CriteriaView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CriteriaView.DropMarker = 48;
            this.CriteriaView.DropMarkerArrowsColor = System.Drawing.Color.Black;
            this.CriteriaView.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
            this.CriteriaView.DropMarkerColor = System.Drawing.Color.Gray;
            this.CriteriaView.DropMarkerInvalidColor = System.Drawing.Color.Red;
            this.CriteriaView.DropMarkerLeftArrow = 48;
            this.CriteriaView.DropMarkerRightArrow = -4;
            this.CriteriaView.FullRowSelect = true;
            this.CriteriaView.Location = new System.Drawing.Point(8, 0);
            this.CriteriaView.MouseOverPreSelect = false;
            this.CriteriaView.MultiSelect = true;
            this.CriteriaView.Name = "CriteriaView";
            this.CriteriaView.PreSelectColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(228)))), ((int)(((byte)(181)))));
            this.CriteriaView.Selectable = false;
            this.CriteriaView.SelectedIndex = -1;
            this.CriteriaView.SelectedItem = null;
            this.CriteriaView.ShowAsInvalidDropZone = false;
            this.CriteriaView.ShowColumnHeader = true;
            this.CriteriaView.ShowMarkersColumn = false;
            this.CriteriaView.Size = new System.Drawing.Size(680, 214);
            this.CriteriaView.SmallImageList = null;
            this.CriteriaView.TabIndex = 15;
            this.CriteriaView.ViewablePoint = new System.Drawing.Point(0, 0);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblReturn);
            this.panel1.Controls.Add(this.rdbVariable);
            this.panel1.Controls.Add(this.rdbFalse);
            this.panel1.Controls.Add(this.rdbTrue);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.panel7);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 214);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(696, 40);
            this.panel1.TabIndex = 12;
            // 
            // lblReturn
            // 
            this.lblReturn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblReturn.Location = new System.Drawing.Point(392, 24);
            this.lblReturn.Name = "lblReturn";
            this.lblReturn.Size = new System.Drawing.Size(168, 16);
            this.lblReturn.TabIndex = 14;
            this.lblReturn.TabStop = true;
            this.lblReturn.Text = "Click to Set Variable";
            this.lblReturn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblReturn.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblReturn_LinkClicked);
            // 
            // rdbVariable
            // 
            this.rdbVariable.Location = new System.Drawing.Point(320, 23);
            this.rdbVariable.Name = "rdbVariable";
            this.rdbVariable.Size = new System.Drawing.Size(80, 16);
            this.rdbVariable.TabIndex = 18;
            this.rdbVariable.Text = "Variable:";
            this.rdbVariable.CheckedChanged += new System.EventHandler(this.rdbVariable_CheckedChanged);
            // 
            // rdbFalse
            // 
            this.rdbFalse.Location = new System.Drawing.Point(392, 4);
            this.rdbFalse.Name = "rdbFalse";
            this.rdbFalse.Size = new System.Drawing.Size(80, 16);
            this.rdbFalse.TabIndex = 17;
            this.rdbFalse.Text = "False";
            this.rdbFalse.CheckedChanged += new System.EventHandler(this.rdbFalse_CheckedChanged);
            // 
            // rdbTrue
            // 
            this.rdbTrue.Location = new System.Drawing.Point(320, 4);
            this.rdbTrue.Name = "rdbTrue";
            this.rdbTrue.Size = new System.Drawing.Size(80, 16);
            this.rdbTrue.TabIndex = 16;
            this.rdbTrue.Text = "True";
            this.rdbTrue.CheckedChanged += new System.EventHandler(this.rdbTrue_CheckedChanged);
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Left;
            this.label1.Location = new System.Drawing.Point(192, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(128, 40);
            this.label1.TabIndex = 13;
            this.label1.Text = "Evaluate overall return as:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.btnAddCriteria);
            this.panel7.Controls.Add(this.btnDetailView);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel7.Location = new System.Drawing.Point(0, 0);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(192, 40);
            this.panel7.TabIndex = 15;
            // 
            // btnAddCriteria
            // 
            this.btnAddCriteria.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.btnAddCriteria.BackColor = System.Drawing.Color.Transparent;
            this.btnAddCriteria.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddCriteria.Location = new System.Drawing.Point(96, 8);
            this.btnAddCriteria.Name = "btnAddCriteria";
            this.btnAddCriteria.Size = new System.Drawing.Size(85, 28);
            this.btnAddCriteria.State = Buttons.enButtonState.Normal;
            this.btnAddCriteria.TabIndex = 15;
            this.btnAddCriteria.text = "Add Action";
            this.btnAddCriteria.Click += new System.EventHandler(this.btnAddCriteria_Click);
            // 
            // btnDetailView
            // 
            this.btnDetailView.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.btnDetailView.BackColor = System.Drawing.Color.Transparent;
            this.btnDetailView.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDetailView.Location = new System.Drawing.Point(8, 8);
            this.btnDetailView.Name = "btnDetailView";
            this.btnDetailView.Selectable = true;
            this.btnDetailView.Size = new System.Drawing.Size(85, 28);
            this.btnDetailView.State = Buttons.enButtonState.Normal;
            this.btnDetailView.TabIndex = 14;
            this.btnDetailView.text = "Detail View";
            this.btnDetailView.Click += new System.EventHandler(this.btnDetailView_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnOk);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(560, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(136, 40);
            this.panel2.TabIndex = 12;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.ButtonSize = Buttons.enSize.Normal;
            this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(76, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(59, 28);
            this.btnCancel.State = Buttons.enButtonState.Normal;
            this.btnCancel.TabIndex = 13;
            this.btnCancel.text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnOk.BackColor = System.Drawing.Color.Transparent;
            this.btnOk.ButtonSize = Buttons.enSize.Normal;
            this.btnOk.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOk.Location = new System.Drawing.Point(12, 8);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(59, 28);
            this.btnOk.State = Buttons.enButtonState.Normal;
            this.btnOk.TabIndex = 12;
            this.btnOk.text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.CriteriaView);
            this.panel3.Controls.Add(this.panel5);
            this.panel3.Controls.Add(this.panel4);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(696, 214);
            this.panel3.TabIndex = 13;
            // 
            // panel5
            // 
            this.panel5.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel5.Location = new System.Drawing.Point(688, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(8, 214);
            this.panel5.TabIndex = 9;
            // 
            // panel4
            // 
            this.panel4.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(8, 214);
            this.panel4.TabIndex = 8;
            // 
            // menuCriteria
            // 
            this.menuCriteria.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuEditValue,
            this.menuSetValueUsingVar,
            this.menuItem2,
            this.menuAddAction,
            this.menuGroup,
            this.menuItem1,
            this.menuRemoveCriteria});
            // 
            // menuEditValue
            // 
            this.menuEditValue.DefaultItem = true;
            this.menuEditValue.Index = 0;
            this.menuEditValue.Text = "Edit Local Value";
            this.menuEditValue.Click += new System.EventHandler(this.menuEditValue_Click);
            // 
            // menuSetValueUsingVar
            // 
            this.menuSetValueUsingVar.Index = 1;
            this.menuSetValueUsingVar.Text = "Set Value using a Variable";
            this.menuSetValueUsingVar.Click += new System.EventHandler(this.menuSetValueUsingVar_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 2;
            this.menuItem2.Text = "-";
            // 
            // menuAddAction
            // 
            this.menuAddAction.Index = 3;
            this.menuAddAction.Text = "Add Action";
            this.menuAddAction.Click += new System.EventHandler(this.menuAddAction_Click);
            // 
            // menuGroup
            // 
            this.menuGroup.Index = 4;
            this.menuGroup.Text = "Group";
            this.menuGroup.Visible = false;
            this.menuGroup.Click += new System.EventHandler(this.menuGroup_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 5;
            this.menuItem1.Text = "-";
            // 
            // menuRemoveCriteria
            // 
            this.menuRemoveCriteria.Index = 6;
            this.menuRemoveCriteria.Text = "Remove Action";
            this.menuRemoveCriteria.Click += new System.EventHandler(this.menuRemoveCriteria_Click);
            // 
            // frmActionEditForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(696, 254);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(400, 112);
            this.Name = "frmActionEditForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " Action Edit Form";
            this.Resize += new System.EventHandler(this.frmActionEditForm_Resize);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.InputClick_Closing);
            this.Load += new System.EventHandler(this.InputClick_Load);
            this.Move += new System.EventHandler(this.frmActionEditForm_Move);
            this.panel1.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

		}


		#endregion

		#region BaseView Interface
        /// <summary>
        /// Set DetailViewVisable = true to display the detailed view
        /// </summary>
        public bool DetailViewVisable
        {
            get{return m_bDetailViewVisable;}
            set
            {
                // The detail view is one shared window in Globals. Assigning Visible while this
                // form is subscribed re-enters this setter through g_myDetailedView_VisibleChanged
                // with the same value, and that nested pass ends at once.
                m_bDetailViewVisable = value;
                Globals.g_myDetailedView.Visible = m_bDetailViewVisable;
                if(m_bDetailViewVisable)
                {
                    btnDetailView.State = Buttons.enButtonState.Hover;
                    Globals.g_myDetailedView.Show();
                    Globals.SetDetailLocation(this);
                    // The subscription lets a close of the detail view from elsewhere update this
                    // property and the button state.
                    Globals.g_myDetailedView.VisibleChanged += new System.EventHandler(this.g_myDetailedView_VisibleChanged);
                }
                else
                {
                    btnDetailView.State = Buttons.enButtonState.Normal;
                    Globals.g_myDetailedView.Hide();
                    // A new delegate with the same target and method compares equal, so this
                    // removes the handler added in the show branch.
                    Globals.g_myDetailedView.VisibleChanged -= new System.EventHandler(this.g_myDetailedView_VisibleChanged);
                }
            }
        }
		/// <summary>
        /// CloseQuietly will not interrupt an exit with "Are You Sure".
		/// </summary>
		public bool CloseQuietly
		{
            get{return m_bCloseQuietly;}
            set{m_bCloseQuietly = value;}
		}


		/// <summary>
		/// Loads the action held by the tree node.
		/// </summary>
		/// <param name="treeNode"></param>
		/// <returns></returns>
		public bool LoadAction(ElroLor.CalriRen.TreeNode treeNode)
		{
            // The node is kept so UpdateAction can retitle it and reload the detail view.
            m_treeNode = treeNode;
            CloseQuietly = false;
            ReturnDialogResult = DialogResult.Cancel;
			// Stays true until the radio buttons and label are filled, so those changes do not
			// trigger UpdateAction.
			m_bLoading = true;
			m_myTreeViewStruct = (TreeViewStruct)treeNode.Tag;
			// A node whose tag holds no TreeViewStruct returns false without loading anything.
			if(m_myTreeViewStruct == null)
				return false;

            // The actionC is built from the node's script manager and XML the first time the node
            // is edited, then kept on the struct.
            if(m_myTreeViewStruct.actionC == null)
                m_myTreeViewStruct.actionC = new ActionC(m_myTreeViewStruct.scriptMgr,m_myTreeViewStruct.xmlNode);
            Globals.g_myDetailedView.LoadAction(m_treeNode);

            FunctionC baseFunction = m_myTreeViewStruct.actionC.BaseFunction;
            m_MemberStruct = baseFunction.memberStruct;
            CommonOTTView.LoadCriteria(CriteriaView,m_myTreeViewStruct.actionC,"Criteria");

			// Extract means the return names a variable; otherwise obj holds a bool that picks
			// True or False; a null obj leaves every radio button unchecked.
			m_RtnValueStruct = baseFunction.Variables[0];
			if(m_RtnValueStruct.Extract)
				rdbVariable.Checked = true;
			else if(m_RtnValueStruct.obj != null)
			{
				if((bool)m_RtnValueStruct.GetValue)
					rdbTrue.Checked = true;
				else
					rdbFalse.Checked = true;
			}
			else
			{
				// All three are cleared so a choice left from an earlier load on this reused form
				// does not carry over.
				rdbTrue.Checked = false;
				rdbFalse.Checked = false;
				rdbVariable.Checked = false;
			}
			UpdateReturnLabel();
            // Registers the return value of every loaded function with the script manager.
            UpdateLoadArray();

			m_bLoading = false;
			// Assigned after m_bLoading is cleared so the flag really resets; a false value does
			// not call UpdateAction.
			ThingsHaveChanged = false;
			return true;

		}

		#endregion

		#region Events
		private void InputClick_Load(object sender, System.EventArgs e)
		{
            // List view handlers are attached on Load, which fires the first time the form is
            // shown, so hiding and reshowing the form does not attach them twice.
            CriteriaView.Click += new ElroLor.TelnoTro.Click_EventHandler(this.LabelClicked);
            CriteriaView.DoubleClick += new ElroLor.TelnoTro.DoubleClick_EventHandler(this.CriteriaView_DoubleClick);
			CriteriaView.BeforeItemMove += new ElroLor.TelnoTro.BeforeItemMove_EventHandler(this.BeforeRowMove);
			CriteriaView.AfterItemMoved += new ElroLor.TelnoTro.AfterItemMove_EventHandler(this.AfterRowMoved);
			CriteriaView.MouseDown += new ElroLor.TelnoTro.MouseDown_EventHandler(this.ItemMouseDown);
			CriteriaView.MouseUp += new ElroLor.TelnoTro.MouseUp_EventHandler(this.ItemMouseUp);
			CriteriaView.ComboBoxValueChanged_Event += new ElroLor.TelnoTro.ComboBoxValueChanged_EventHandler(this.ComboBoxValueChanged);
            CriteriaView.RowDragDrop_Event += new ElroLor.TelnoTro.RowDragDrop_EventHandler(this.RowDragDrop);
        }

        private void LabelClicked(object sender, System.EventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs, ref bool Cancel)
        {
            bool bEditLocal = false;
            // Only a left click on a cell of a row tagged with a FunctionC is handled; right
            // clicks are handled by ItemMouseUp.
            if(m_MyLastMouseButton == MouseButtons.Left && ottEventArgs.listViewItem != null && ottEventArgs.listViewSubItemControl != null && ottEventArgs.listViewItem.Tag != null)
            {
                // Editing in place applies to the return cell, or to an argument cell whose
                // variable is a literal; the cell id is the index into Variables. For example, id
                // "1" with Variables[1].Extract false edits locally.
                if(ottEventArgs.listViewSubItemControl.Type == "ReturnVariable" || (ottEventArgs.listViewSubItemControl.Type == "Variable" && !((FunctionC)ottEventArgs.listViewItem.Tag).Variables[Common.Parser.Int32Parser(ottEventArgs.listViewSubItemControl.id)].Extract))
                    bEditLocal = true;

                // When the shared handler reports a change, the whole list is rebuilt from actionC
                // so the shown text matches the stored values.
                if(CommonOTTView.HandleGeneric_LabelClicked(CriteriaView,ottEventArgs,bEditLocal))
                {
                    CommonOTTView.LoadCriteria(CriteriaView,m_myTreeViewStruct.actionC,"Criteria");
                    ThingsHaveChanged = true;
                }
            }
        }

        private void CriteriaView_DoubleClick(object sender, System.EventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs, ref bool Cancel)
        {
            // A double click is treated exactly like a single click.
            LabelClicked(sender, e, ottEventArgs, ref Cancel);
        }

        private void BeforeRowMove(object sender, System.Windows.Forms.DragEventArgs e, ElroLor.TelnoTro.ListViewItem FromListViewItem, ElroLor.TelnoTro.ListViewItem ToListViewItem, bool bDropAfter, ref bool Cancel)
        {
        }

        private void AfterRowMoved(object sender, System.Windows.Forms.DragEventArgs e, ElroLor.TelnoTro.ListViewItem listViewItem)
        {
        }

        private void ComboBoxValueChanged(System.Windows.Forms.ComboBox ChangedCombo, ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
        {
            if(CommonOTTView.HandleGeneric_ComboBoxValueChanged(CriteriaView,ChangedCombo,ottEventArgs))
                ThingsHaveChanged = true;
        }

        private void AddSelectedRule(ElroLor.TelnoTro.ListViewItem listViewItem)
        {
            // The picked row's Tag is a MemberStruct; if LoadFunction fails, nothing is added and
            // the flag is left alone.
            MemberStruct memberStruct = (MemberStruct)listViewItem.Tag;
            FunctionC functionC = new FunctionC();
            if(!functionC.LoadFunction(memberStruct))
                return;
            m_myTreeViewStruct.actionC.Functions.Add(functionC);
            CommonOTTView.HandleGeneric_AddFunctionToView(CriteriaView,functionC,"Criteria");
            m_myTreeViewStruct.actionC.scriptMgr.LocalVarArray.Add(functionC.RetStruct);
            // Setting the flag runs UpdateAction, which rebuilds Functions from the rows and
            // LocalVarArray from Functions, replacing the two additions above with the rebuilt
            // lists.
            ThingsHaveChanged = true;
        }

        private void ItemMouseDown(object sender, System.Windows.Forms.MouseEventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
        {
            // Recorded for LabelClicked, which runs after this press.
            m_MyLastMouseButton = e.Button;

            // Holding Ctrl at press turns on selection and dropping for reordering rows. The next
            // press without Ctrl clears the selection and turns both off again.
            if(Globals.IsCtrlKeyDown)
            {
                CriteriaView.AllowDrop = true;
                CriteriaView.Selectable = true;
            }
            else if(CriteriaView.AllowDrop)
            {
                CriteriaView.ClearAllSelected();
                CriteriaView.AllowDrop = false;
                CriteriaView.Selectable = false;
            }
            
        }

        private void ItemMouseUp(object sender, System.Windows.Forms.MouseEventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
        {
            int xPos = e.X;
            // With no row under the pointer, the menu opens 5 pixels below it.
            int yPos = e.Y + 5;
            m_LastOTTEventArgs = ottEventArgs;

            if(e.Button == MouseButtons.Right)
            {
                // The edit items start disabled and are enabled only for a Variable or
                // ReturnVariable cell, which is then highlighted and the menu aligned to its left
                // edge.
                menuEditValue.Enabled = false;
                menuSetValueUsingVar.Enabled = false;
                if(ottEventArgs.listViewItem != null)
                {
                    // The row is selected only while the menu is up and is deselected once Show
                    // returns.
                    ottEventArgs.listViewItem.Selected = true;
                    m_LastOTTEventArgs = ottEventArgs;
                    m_LastOTTEventArgs.listViewSubItemControl = ottEventArgs.listViewSubItemControl;
                    if(m_LastOTTEventArgs.listViewSubItemControl  != null)
                        if(m_LastOTTEventArgs.listViewSubItemControl.Type == "Variable" || m_LastOTTEventArgs.listViewSubItemControl.Type == "ReturnVariable")
                        {
                            menuEditValue.Enabled = true;
                            menuSetValueUsingVar.Enabled = true;
                            m_LastOTTEventArgs.listViewSubItemControl.BackColor = Color.LightBlue;
                            m_LastOTTEventArgs.listViewSubItemControl.ForeColor = Color.DarkBlue;
                            xPos = m_LastOTTEventArgs.listViewSubItemControl.Bounds.Left;
                        }
                    yPos = ottEventArgs.listViewItem.Bounds.Bottom;
                }
                menuCriteria.Show(CriteriaView,new Point(xPos,yPos));
                if(ottEventArgs.listViewItem != null)
                    ottEventArgs.listViewItem.Selected = false;
            }
        }

        private void RowDragDrop()
        {
            if(m_ListViewIemToRemove != null)
                CriteriaView.Items.Remove(m_ListViewIemToRemove);
            // After a drop the new row order is written back to the action.
            ThingsHaveChanged = true;
        }

        // Update the actionC from the OTTView contents
        private void UpdateAction()
        {
            // Functions is rebuilt wholly from the rows now in the view, so whatever the view
            // holds becomes the action.
            m_myTreeViewStruct.actionC.Functions.Clear();
            m_myTreeViewStruct.actionC.ExtractCriteria(CriteriaView);

            // Extract is reset first. True or False converts the return to a local bool, and any
            // other choice keeps it a variable reference.
            m_RtnValueStruct.Extract = false;
            if(rdbTrue.Checked)
            {
                CommonOTTView.ConvertValueStructFromExtractToLocal(m_RtnValueStruct);
                m_RtnValueStruct.obj = true;
            }
            else if(rdbFalse.Checked)
            {
                CommonOTTView.ConvertValueStructFromExtractToLocal(m_RtnValueStruct);
                m_RtnValueStruct.obj = false;
            }
            else
            {
                // A name is taken from the label only when the struct has none and the label is
                // not the placeholder.
                if(m_RtnValueStruct.VariableName.Length == 0 && lblReturn.Text != m_NoVariableSet)
                    m_RtnValueStruct.VariableName = lblReturn.Text;
                m_RtnValueStruct.Extract = true;
            }
            // The base function goes last, after the criteria rows, carrying the return value
            // struct.
            m_myTreeViewStruct.actionC.Functions.Add(m_MemberStruct.Function,null,m_RtnValueStruct);
            m_myTreeViewStruct.actionC.UpdateGenericTitle();
            // Retitles and repaints the tree, reloads the shared detail view, then refreshes the
            // script manager's variable list.
            m_treeNode.Text = m_myTreeViewStruct.actionC.Title;
            m_treeNode.TreeView.Refresh();
            Globals.g_myDetailedView.LoadAction(m_treeNode);
            UpdateLoadArray();
        }

        // Let the test ScriptMgr know about all the added coded blocks
        private void UpdateLoadArray()
        {
            // Cleared and refilled with one return struct per function, in order; with three
            // entries in Functions it ends with those three structs.
            m_myTreeViewStruct.actionC.scriptMgr.LocalVarArray.Clear();
            ValueStruct tempVS;
            for(int i=0;i<m_myTreeViewStruct.actionC.Functions.Count;i++)
            {
                tempVS = m_myTreeViewStruct.actionC.Functions[i].RetStruct;
                m_myTreeViewStruct.actionC.scriptMgr.LocalVarArray.Add(tempVS);
            }
        }

		private void InputClick_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            // With changes flagged and the close not quiet, answering No to the prompt cancels the
            // close.
            if (!CloseQuietly && ThingsHaveChanged && DialogResult.No == MessageBox.Show("Any changes made have not yet saved. \r\n\r\nDo you really want to discard these changes?","Ixmerio Functional Tester", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
				e.Cancel = true;
			else
			{
                // The flag is cleared without calling UpdateAction, and the shared detail view is
                // hidden before the caller is told.
                ThingsHaveChanged = false;
                DetailViewVisable = false;
                Hide();
                // The close is always cancelled here, so the form instance survives for the next
                // LoadAction.
                e.Cancel = true;

                if(!CloseQuietly && CustomFormClosed_Event != null)
                    CustomFormClosed_Event(ReturnDialogResult,m_treeNode);
			}
		}

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // The flag is left as it is, so pending changes still bring up the discard prompt in
            // Closing.
            ReturnDialogResult = DialogResult.Cancel;
            Close();
        }

		private void btnOk_Click(object sender, System.EventArgs e)
		{
            ReturnDialogResult = DialogResult.OK;
            // Writes the action, then clears the flag so Closing does not prompt before hiding.
            UpdateAction();
            ThingsHaveChanged = false;
            Close();
		}

        private void btnAddCriteria_Click(object sender, System.EventArgs e)
        {
            if(m_frmAction == null)
                m_frmAction = new frmActions();

            // The picker opens modally on the "all" filter; only when it reports Updated is its
            // Value, a list row, added.
            m_frmAction.LoadBasedOffFilter("all");
            m_frmAction.ShowDialog();
            if(m_frmAction.Updated)
            {
                AddSelectedRule((ElroLor.TelnoTro.ListViewItem)m_frmAction.Value);
                ThingsHaveChanged = true;
            }
        }

        private void menuAddAction_Click(object sender, System.EventArgs e)
        {
            btnAddCriteria_Click(null,null);
        }

        private void menuRemoveCriteria_Click(object sender, System.EventArgs e)
        {
            // Acts on the row from the last right-click and does nothing when there was none.
            if(m_LastOTTEventArgs.listViewItem == null)
                return;
            CriteriaView.RemoveItem(m_LastOTTEventArgs.listViewItem.Index);
            ThingsHaveChanged = true;
        }


        private void lblReturn_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // A return struct is created as an unset Boolean if none exists.
            if(m_RtnValueStruct == null)
            {
                m_RtnValueStruct = new ValueStruct("System.Boolean",null);
                m_RtnValueStruct.scriptMgr = m_myTreeViewStruct.scriptMgr;
            }
            // If rdbVariable was not already checked, this raises CheckedChanged, which runs
            // UpdateAction before the picker opens.
            rdbVariable.Checked = true;
            VariableList variableList = new VariableList();
            // Extract is set before the picker loads the current value so it shows variable
            // choices; the label changes only on OK.
            m_RtnValueStruct.Extract = true;
            variableList.LoadLastValue(m_myTreeViewStruct.scriptMgr,m_RtnValueStruct,false);
            variableList.Owner = this;
            variableList.ShowDialog();

            if(variableList.Return == DialogResult.OK)
            {
                UpdateReturnLabel();
                ThingsHaveChanged = true;
            }
            variableList.Dispose();
        }
        private void UpdateReturnLabel()
        {
            // The label shows the variable name only for a variable reference with a non-empty
            // name; every other case shows the placeholder.
            if(m_RtnValueStruct != null && m_RtnValueStruct.Extract && m_RtnValueStruct.VariableName.Length > 0)
                lblReturn.Text = m_RtnValueStruct.VariableName;
            else
                lblReturn.Text = m_NoVariableSet;
        }

        private void menuEditValue_Click(object sender, System.EventArgs e)
        {
            Debug.Assert(m_LastOTTEventArgs.listViewItem != null && m_LastOTTEventArgs.listViewItem.Tag != null,"The last row needs to be set before calling this function");
            // The cell id gives the argument's index into the function's variables.
            int index = Common.Parser.Int32Parser(m_LastOTTEventArgs.listViewSubItemControl.id);
            ValueStruct valueStruct;
            FunctionC functionC;
            if(!CommonOTTView.ExtractInformation(m_LastOTTEventArgs,index,out functionC,out valueStruct))
                return;
            // A variable reference at a non-negative index becomes a local value again. Its array
            // location is cleared and its name is restored from the function definition's variable
            // at the same index.
            if(index >=0 && valueStruct.Extract)
            {
                valueStruct.Extract = false;
                valueStruct.ArrayLocation = ValueStruct.enArrayLocation.None;
                valueStruct.VariableName = functionC.memberStruct.Function.Variables[index].VariableName;
            }

            // The shared editor then runs in local mode, and the list reloads if the value
            // changed.
            if(CommonOTTView.HandleGeneric_LabelClicked(CriteriaView,m_LastOTTEventArgs,true))
            {
                CommonOTTView.LoadCriteria(CriteriaView,m_myTreeViewStruct.actionC,"Criteria");
                ThingsHaveChanged = true;
            }
        }
        private void menuSetValueUsingVar_Click(object sender, System.EventArgs e)
        {
            ValueStruct valueStruct;
            // On success the list reloads from the row's action; otherwise any value struct
            // returned refreshes its value.
            if(CommonOTTView.SetValueWithVariable(this,m_LastOTTEventArgs,out valueStruct))
            {
                FunctionC functionC = (FunctionC)m_LastOTTEventArgs.listViewItem.Tag;
                CommonOTTView.LoadCriteria(CriteriaView,functionC.actionC,"Criteria");
            }
            else if(valueStruct != null)
                valueStruct.RefreshValue();
        }

        private void menuGroup_Click(object sender, System.EventArgs e)
        {
        }

        private void g_myDetailedView_VisibleChanged(object sender, System.EventArgs e)
        {
            // Copies the detail view's real visibility back into the property.
            DetailViewVisable = Globals.g_myDetailedView.Visible;
        }
		private void btnDetailView_Click(object sender, System.EventArgs e)
		{
            // The button's state at click time decides: Hover shows the detail view and any other
            // state hides it.
            if(btnDetailView.State == Buttons.enButtonState.Hover)
				DetailViewVisable = true;
			else
                DetailViewVisable = false;
		}
        private void frmActionEditForm_Resize(object sender, System.EventArgs e)
        {
            // Keeps the detail window placed beside this form on resize.
            Globals.SetDetailLocation(this);
        }

        private void frmActionEditForm_Move(object sender, System.EventArgs e)
        {
            // Keeps the detail window placed beside this form on move.
            Globals.SetDetailLocation(this);
        }

        private void rdbTrue_CheckedChanged(object sender, System.EventArgs e)
        {
            // Unchecking also raises CheckedChanged, so only the newly checked button reports,
            // giving one UpdateAction per switch.
            if(rdbTrue.Checked)
                ThingsHaveChanged = true;
        }

        private void rdbFalse_CheckedChanged(object sender, System.EventArgs e)
        {
            if(rdbFalse.Checked)
                ThingsHaveChanged = true;
        }

        private void rdbVariable_CheckedChanged(object sender, System.EventArgs e)
        {
            if(rdbVariable.Checked)
                ThingsHaveChanged = true;
        }

#endregion

    }
}
