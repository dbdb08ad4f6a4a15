/*
 * Lets the user edit the Click action stored on a script tree node and choose which HTML element
 * it clicks. LoadAction takes the TreeViewStruct from the node's Tag, and
 * SetDisplayAccordingToAction maps the action's function list onto the radio buttons and the
 * position combo. Any user edit sets ThingsHaveChanged, whose setter calls UpdateAction. That
 * rebuilds the function list from the controls, retitles the node and reloads the shared detailed
 * view. While m_bLoading is set, control changes made by code do not rebuild anything, and closing
 * hides the form and raises CustomFormClosed_Event instead of disposing it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Button = Buttons.Button;
using TreeNode = ElroLor.CalriRen.TreeNode;
using ListViewItem = ElroLor.TelnoTro.ListViewItem;
using ElroLor;
using ElroLor.CalriRen;
using System.Diagnostics;
using Common;

namespace WebAutomationReferences
{
	/// <summary>
	/// This form lets the user set up which html element a click action clicks on.
	/// </summary>
	public class frmClickElm : Form
	{
		public frmClickElm()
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
				if( components != null )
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
			this.menuImage = new System.Windows.Forms.ContextMenu();
			this.menuChangeElement = new System.Windows.Forms.MenuItem();
			this.menuShowElement = new System.Windows.Forms.MenuItem();
			this.menuShowAllElements = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuCopy = new System.Windows.Forms.MenuItem();
			this.menuPaste = new System.Windows.Forms.MenuItem();
			this.lnkVariable = new System.Windows.Forms.LinkLabel();
			this.label3 = new System.Windows.Forms.Label();
			this.rdbtnVariable = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.rdbtnClickOn = new System.Windows.Forms.RadioButton();
			this.rdbtnTop = new System.Windows.Forms.RadioButton();
			this.rdbtnBottom = new System.Windows.Forms.RadioButton();
			this.rdbtnRandom = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.cmbPosition = new System.Windows.Forms.ComboBox();
			this.pnlHolder = new System.Windows.Forms.Panel();
			this.picbImageDisplay = new System.Windows.Forms.PictureBox();
			this.btnDetailView = new Buttons.Button();
			this.btnOK = new Buttons.Button();
			this.btnCancel = new Buttons.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pnlHolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuImage
			// 
			this.menuImage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                       this.menuChangeElement,
                                                                                       this.menuShowElement,
                                                                                       this.menuShowAllElements,
                                                                                       this.menuItem1,
                                                                                       this.menuCopy,
                                                                                       this.menuPaste});
			this.menuImage.Popup += new System.EventHandler(this.menuImage_Popup);
			// 
			// menuChangeElement
			// 
			this.menuChangeElement.Index = 0;
			this.menuChangeElement.Text = "Change element";
			this.menuChangeElement.Click += new System.EventHandler(this.menuChangeElement_Click);
			// 
			// menuShowElement
			// 
			this.menuShowElement.Index = 1;
			this.menuShowElement.Text = "Show element";
			this.menuShowElement.Click += new System.EventHandler(this.menuShowElement_Click);
			// 
			// menuShowAllElements
			// 
			this.menuShowAllElements.Enabled = false;
			this.menuShowAllElements.Index = 2;
			this.menuShowAllElements.Text = "Show all elements";
			this.menuShowAllElements.Click += new System.EventHandler(this.menuShowAllElements_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 3;
			this.menuItem1.Text = "-";
			// 
			// menuCopy
			// 
			this.menuCopy.Index = 4;
			this.menuCopy.Text = "Copy";
			this.menuCopy.Click += new System.EventHandler(this.menuCopy_Click);
			// 
			// menuPaste
			// 
			this.menuPaste.Index = 5;
			this.menuPaste.Text = "Paste";
			this.menuPaste.Click += new System.EventHandler(this.menuPaste_Click);
			// 
			// lnkVariable
			// 
			this.lnkVariable.Location = new System.Drawing.Point(160, 72);
			this.lnkVariable.Name = "lnkVariable";
			this.lnkVariable.Size = new System.Drawing.Size(80, 16);
			this.lnkVariable.TabIndex = 12;
			this.lnkVariable.TabStop = true;
			this.lnkVariable.Text = "Variable";
			this.lnkVariable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkVariable_LinkClicked);
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(254, 1);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(176, 16);
			this.label3.TabIndex = 19;
			this.label3.Text = "Snapshot of Html Element";
			this.label3.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// rdbtnVariable
			// 
			this.rdbtnVariable.Location = new System.Drawing.Point(8, 72);
			this.rdbtnVariable.Name = "rdbtnVariable";
			this.rdbtnVariable.Size = new System.Drawing.Size(168, 16);
			this.rdbtnVariable.TabIndex = 11;
			this.rdbtnVariable.Text = "Click on element within ";
			this.rdbtnVariable.CheckedChanged += new System.EventHandler(this.rdbtnVariable_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(24, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(160, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "starting counting from the";
			// 
			// rdbtnClickOn
			// 
			this.rdbtnClickOn.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdbtnClickOn.Location = new System.Drawing.Point(8, 8);
			this.rdbtnClickOn.Name = "rdbtnClickOn";
			this.rdbtnClickOn.Size = new System.Drawing.Size(96, 16);
			this.rdbtnClickOn.TabIndex = 1;
			this.rdbtnClickOn.Text = "Click on the";
			this.rdbtnClickOn.CheckedChanged += new System.EventHandler(this.rdbtnClickOn_CheckedChanged);
			// 
			// rdbtnTop
			// 
			this.rdbtnTop.AutoCheck = false;
			this.rdbtnTop.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdbtnTop.Location = new System.Drawing.Point(184, 32);
			this.rdbtnTop.Name = "rdbtnTop";
			this.rdbtnTop.Size = new System.Drawing.Size(64, 16);
			this.rdbtnTop.TabIndex = 4;
			this.rdbtnTop.Text = "Top";
			this.rdbtnTop.Click += new System.EventHandler(this.rdbtnTop_Click);
			this.rdbtnTop.CheckedChanged += new System.EventHandler(this.rdbtnTop_CheckedChanged);
			// 
			// rdbtnBottom
			// 
			this.rdbtnBottom.AutoCheck = false;
			this.rdbtnBottom.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdbtnBottom.Location = new System.Drawing.Point(184, 48);
			this.rdbtnBottom.Name = "rdbtnBottom";
			this.rdbtnBottom.Size = new System.Drawing.Size(64, 19);
			this.rdbtnBottom.TabIndex = 5;
			this.rdbtnBottom.Text = "Bottom";
			this.rdbtnBottom.Click += new System.EventHandler(this.rdbtnBottom_Click);
			this.rdbtnBottom.CheckedChanged += new System.EventHandler(this.rdbtnBottom_CheckedChanged);
			// 
			// rdbtnRandom
			// 
			this.rdbtnRandom.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdbtnRandom.Location = new System.Drawing.Point(8, 96);
			this.rdbtnRandom.Name = "rdbtnRandom";
			this.rdbtnRandom.Size = new System.Drawing.Size(184, 16);
			this.rdbtnRandom.TabIndex = 6;
			this.rdbtnRandom.Text = "Click on a random instance";
			this.rdbtnRandom.CheckedChanged += new System.EventHandler(this.rdbtnRandom_CheckedChanged);
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(176, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 16);
			this.label2.TabIndex = 9;
			this.label2.Text = "instance of";
			// 
			// cmbPosition
			// 
			this.cmbPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPosition.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cmbPosition.Items.AddRange(new object[] {
                                                             "1st",
                                                             "2nd",
                                                             "3rd",
                                                             "4th",
                                                             "5th",
                                                             "6th",
                                                             "7th"});
			this.cmbPosition.Location = new System.Drawing.Point(104, 8);
			this.cmbPosition.Name = "cmbPosition";
			this.cmbPosition.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.cmbPosition.Size = new System.Drawing.Size(64, 21);
			this.cmbPosition.TabIndex = 2;
			this.cmbPosition.SelectedIndexChanged += new System.EventHandler(this.cmbPosition_SelectedIndexChanged);
			// 
			// pnlHolder
			// 
			this.pnlHolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
			this.pnlHolder.AutoScroll = true;
			this.pnlHolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlHolder.Controls.Add(this.picbImageDisplay);
			this.pnlHolder.Location = new System.Drawing.Point(247, 16);
			this.pnlHolder.Name = "pnlHolder";
			this.pnlHolder.Size = new System.Drawing.Size(204, 112);
			this.pnlHolder.TabIndex = 20;
			this.pnlHolder.Resize += new System.EventHandler(this.pnlHolder_Resize);
			this.pnlHolder.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ShowingMenu_MouseDown);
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
			this.picbImageDisplay.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ShowingMenu_MouseDown);
			// 
			// btnDetailView
			// 
			this.btnDetailView.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnDetailView.BackColor = System.Drawing.Color.Transparent;
			this.btnDetailView.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
			this.btnDetailView.Location = new System.Drawing.Point(8, 140);
			this.btnDetailView.Name = "btnDetailView";
			this.btnDetailView.Selectable = true;
			this.btnDetailView.Size = new System.Drawing.Size(85, 28);
			this.btnDetailView.State = Buttons.enButtonState.Normal;
			this.btnDetailView.TabIndex = 23;
			this.btnDetailView.text = "Detail View";
			this.btnDetailView.Click += new System.EventHandler(this.btnDetailView_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.BackColor = System.Drawing.Color.Transparent;
			this.btnOK.ButtonSize = Buttons.enSize.Normal;
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
			this.btnOK.Location = new System.Drawing.Point(328, 140);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(59, 28);
			this.btnOK.State = Buttons.enButtonState.Normal;
			this.btnOK.TabIndex = 24;
			this.btnOK.text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.ButtonSize = Buttons.enSize.Normal;
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
			this.btnCancel.Location = new System.Drawing.Point(392, 140);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(59, 28);
			this.btnCancel.State = Buttons.enButtonState.Normal;
			this.btnCancel.TabIndex = 25;
			this.btnCancel.text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.Color.DimGray;
			this.panel1.Location = new System.Drawing.Point(8, 134);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(444, 1);
			this.panel1.TabIndex = 38;
			// 
			// frmClickElm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(460, 174);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lnkVariable);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnDetailView);
			this.Controls.Add(this.pnlHolder);
			this.Controls.Add(this.rdbtnVariable);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.rdbtnClickOn);
			this.Controls.Add(this.rdbtnTop);
			this.Controls.Add(this.rdbtnBottom);
			this.Controls.Add(this.rdbtnRandom);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cmbPosition);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MinimumSize = new System.Drawing.Size(468, 200);
			this.Name = "frmClickElm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = " Click";
			this.Resize += new System.EventHandler(this.frmClickElm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.InputClick_Closing);
			this.Move += new System.EventHandler(this.frmClickElm_Move);
			this.pnlHolder.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Attributes

		/// <summary>
		/// Comes from the tree node's Tag in LoadAction, and its actionC holds the function list
		/// that this form rewrites.
		/// </summary>
		TreeViewStruct m_myTreeViewStruct = null;
		private bool	m_bThingsHaveChanged = false;
		/// <summary>
		/// Reported through CustomFormClosed_Event. It is reset to Cancel by every LoadAction and
		/// set to OK only by btnOK_Click.
		/// </summary>
		private System.Windows.Forms.DialogResult ReturnDialogResult = DialogResult.Cancel;
		/// <summary>
		/// While true, UpdateAction returns at once and the position and top/bottom handlers do not
		/// mark changes, so controls set by code leave the action untouched.
		/// </summary>
		private bool m_bLoading = false;
		public event CustomFormClosed_EventHandler CustomFormClosed_Event;
		/// <summary>
		/// When set, closing skips both the discard prompt and CustomFormClosed_Event.
		/// </summary>
		bool m_bCloseQuietly = false;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ContextMenu menuImage;
		private System.Windows.Forms.MenuItem menuShowElement;
		private System.Windows.Forms.MenuItem menuShowAllElements;
		private System.Windows.Forms.MenuItem menuChangeElement;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel pnlHolder;
		private System.Windows.Forms.PictureBox picbImageDisplay;
		/// <summary>
		/// Read by menuChangeVar_Click, which expects this row to be set with a FunctionC in its
		/// Tag before it runs.
		/// </summary>
		ListViewItem m_LastSelectedRow = null;
		private System.Windows.Forms.RadioButton rdbtnVariable;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton rdbtnClickOn;
		private System.Windows.Forms.RadioButton rdbtnTop;
		private System.Windows.Forms.RadioButton rdbtnBottom;
		private System.Windows.Forms.RadioButton rdbtnRandom;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cmbPosition;
		private System.Windows.Forms.LinkLabel lnkVariable;
		private Button btnDetailView;
		private bool m_bDetailViewVisable = false;
		private TreeNode m_treeNode = null;
		/// <summary>
		/// -1 selects the function's return struct; 0 or more selects that argument index.
		/// </summary>
		private int m_nSelectedVariable = 0;
		private HtmlElementStruct.BASE m_myBaseStruct = null;
		/// <summary>
		/// Variable that the action clicks when the "Click on element within" option is chosen;
		/// null until loaded from an action or created by the link.
		/// </summary>
		private ValueStruct m_ClickVariable = null;
		private Button btnOK;
		private Button btnCancel;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuCopy;
		private System.Windows.Forms.MenuItem menuPaste;
		private System.Windows.Forms.Panel panel1;
	
		/// <summary>
		/// Setting true applies the edit at once through UpdateAction, so the action and tree node
		/// follow the controls live, not only on OK. Setting false only clears the flag.
		/// </summary>
		bool ThingsHaveChanged
		{
			get
			{
				return m_bThingsHaveChanged;
			}
			set
			{
				if (value)
					UpdateAction();

				m_bThingsHaveChanged = value;
			}
		}

		/// <summary>
		/// The detailed view is one global window. The early return on an unchanged value keeps the
		/// VisibleChanged handler subscribed at most once per show.
		/// </summary>
		public bool DetailViewVisable
		{
			get
			{
				return m_bDetailViewVisable;
			}
			set
			{
				if (m_bDetailViewVisable == value)
					return;

				m_bDetailViewVisable = value;
				
				Globals.g_myDetailedView.Visible = m_bDetailViewVisable;

				if (m_bDetailViewVisable)
				{
					this.btnDetailView.State = Buttons.enButtonState.ForcedDown;
					Globals.g_myDetailedView.Show();

					Globals.SetDetailLocation(this);
                    
                    // Lets the form notice when the detailed view is hidden from elsewhere; the
                    // handler then sets this property to false, which runs the else branch.
                    Globals.g_myDetailedView.VisibleChanged += new System.EventHandler(this.g_myDetailedView_VisibleChanged);
				}
				else
				{
					this.btnDetailView.State = Buttons.enButtonState.Normal;
					Globals.g_myDetailedView.Hide();
                    // A newly built delegate still removes the earlier subscription, because
                    // delegates compare equal by target and method.
                    Globals.g_myDetailedView.VisibleChanged -= new System.EventHandler(this.g_myDetailedView_VisibleChanged);
				}
			}
		}
		
		public bool CloseQuietly
		{
			get
			{
				return m_bCloseQuietly;
			}
			set
			{
				m_bCloseQuietly = value;
			}
		}
		
		#endregion 

		#region	LoadAction
		/// <summary>
		/// This function will load the form for viewing and editing.
		/// </summary>
		/// <returns >true if the action identified is a "Click" action.</returns>
		public bool LoadAction(TreeNode treeNode)
		{
			// Cleared first so that a failed load keeps no element from the previously loaded
			// node.
			m_myBaseStruct = null;
			if (treeNode == null)
				return false;

			m_treeNode = treeNode;

			// Per-load state is reset because the same form instance is hidden and reused rather
			// than closed.
			this.CloseQuietly = false;
			this.ReturnDialogResult = DialogResult.Cancel;

			// The cast throws if the Tag holds a different type.
			m_myTreeViewStruct  = (TreeViewStruct)treeNode.Tag;

			if (m_myTreeViewStruct == null)
				return false;
			
			// The ActionC is built on demand from the script manager and the node's XML.
			if (m_myTreeViewStruct.actionC == null)
				m_myTreeViewStruct.actionC = new ActionC (m_myTreeViewStruct.scriptMgr , m_myTreeViewStruct.xmlNode);

			m_myBaseStruct = m_myTreeViewStruct.actionC.BaseHtmlStuct;

			// The result is false unless the function list ends with a known selection function
			// followed by Click.
			return SetDisplayAccordingToAction();
		}
		#endregion
		
		#region ActionDescription
		/// <summary>
		/// Builds the styled title markup for a click action from the function just before Click.
		/// With [GetMatchingElements, ReturnXthHtmlElmFromTop, Click] it reads index 1. It returns
		/// null for a null action and assumes at least two functions.
		/// </summary>
		public string ActionDescription(ActionC myActionC)
		{
			string sDetail = "";

			if (myActionC == null)
				return null;

			/* Get the action for this criteria. */
			FunctionC functionClickOn = myActionC.Functions[myActionC.Functions.Count - 2];

			HtmlElementStruct.BASE htmlStruct = myActionC.BaseHtmlStuct;
			// Shown when the action has no element description.
			string sType = "unknown";
			if (htmlStruct != null)
				sType = htmlStruct.TypeDescription;

			if (functionClickOn.FunctionName == Globals.BuiltInFunctions.FindHtmlElm.FunctionName)
			{
				// No element description means FindHtmlElm targets a variable, so the first
				// argument's variable name is shown, or "NotSet" when that name is empty.
				if (htmlStruct == null)
				{
					String sVariableName = "NotSet";

					ValueStruct vs = functionClickOn.Variables[0];
					if (vs.VariableName.Length > 0)
						sVariableName = vs.VariableName;

					sDetail = "<Font Style=\"Variable\">" + sVariableName + "</Font>";
				}
				else sDetail = "<Font Style=\"HtmlElm\">" + HtmlElementStruct.GenericDesc(htmlStruct) + "</Font> <Font Style=\"HtmlElmType\">" + sType + "</Font>";	
			}
			else if (functionClickOn.FunctionName == Globals.BuiltInFunctions.ReturnXthHtmlElmFromTop.FunctionName)
			{
				// Argument 1 holds the 1-based position as a boxed int, and the cast needs exactly
				// that type.
				int nPosition = (int) functionClickOn.Variables[1].obj;
				// The plain sentence is built first and then reused as the Alt text inside the
				// markup.
				sDetail = "Select the " + SpecialViewsCommon.AddEnding(nPosition) + " " + sType + " from the top";

				sDetail = "<Font Style=\"HtmlElmType\" Alt=\"" + sDetail + "\">" + SpecialViewsCommon.AddEnding(nPosition) + "</Font> <Font Style=\"HtmlElm\">" + HtmlElementStruct.GenericDesc(htmlStruct) + "</Font> <Font Style=\"HtmlElmType\">" + sType + "</Font>";
			}
			else if (functionClickOn.FunctionName == Globals.BuiltInFunctions.ReturnXthHtmlElmFromBottom.FunctionName)
			{
				int nPosition = (int) functionClickOn.Variables[1].obj;
				sDetail = "Select the " + SpecialViewsCommon.AddEnding(nPosition) + " " + sType + " from the bottom";

				sDetail = "<Font Style=\"DescriptiveText\" Alt=\"" + sDetail + "\">" + SpecialViewsCommon.AddEnding(nPosition) + "</Font> <Font Style=\"HtmlElm\">" + HtmlElementStruct.GenericDesc(htmlStruct) + "</Font> <Font Style=\"HtmlElmType\">" + sType + "</Font> <Font Style=\"DescriptiveText\" Alt=\"" + sDetail + "\">from bottom</Font>";
			}
			else if (functionClickOn.FunctionName == Globals.BuiltInFunctions.RandomlySelect.FunctionName)
				sDetail = "<Font Style=\"DescriptiveText\" Alt=\"Randomly select " + sType + "\">Random</Font> <Font Style=\"HtmlElm\">" + HtmlElementStruct.GenericDesc(htmlStruct) + "</Font> <Font Style=\"HtmlElmType\">" + sType + "</Font>";

			// An unrecognised function name leaves sDetail empty, so only the Click label is
			// returned.
			return "<Font Style=\"Function\">Click</Font> " + sDetail;
		}
		#endregion	
				
		#region UpdateAction
		/// <summary>
		/// Clears and rebuilds the function list, passing each function's RetStruct to the next.
		/// Top at the element's own index gives FindHtmlElm, Click. Top elsewhere gives
		/// GetMatchingElements, ReturnXthHtmlElmFromTop, Click, and Bottom works the same way with
		/// ReturnXthHtmlElmFromBottom. Random gives GetMatchingElements, RandomlySelect, Click, and
		/// Variable gives FindHtmlElm(variable), Click. Click stays last, which
		/// SetDisplayAccordingToAction and ActionDescription rely on, and with no mode checked the
		/// list stays empty.
		/// </summary>
		private void UpdateAction()
		{
			if (m_bLoading)
				return;

			m_myTreeViewStruct.actionC.Functions.Clear();

			if (rdbtnClickOn.Checked)
			{
				/* Add a "Get matching Html Elements" function. */
				if (rdbtnTop.Checked)
				{
					// Example: IdenticalIndex 2 with "2nd" chosen (SelectedIndex 1, plus 1 gives
					// 2) finds the element directly. With "3rd" chosen it gets all matches and
					// returns the 3rd from the top.
					if (m_myBaseStruct.IdenticalIndex != this.cmbPosition.SelectedIndex + 1)
					{
						m_myTreeViewStruct.actionC.Functions.Add(Globals.BuiltInFunctions.GetMatchingElements, new object[]{m_myBaseStruct});

						/* Add a "Return Xth HtmlElement from top" function. */
						m_myTreeViewStruct.actionC.Functions.Add(Globals.BuiltInFunctions.ReturnXthHtmlElmFromTop, new object[] {m_myTreeViewStruct.actionC.Functions[m_myTreeViewStruct.actionC.Functions.Count - 1].RetStruct, this.cmbPosition.SelectedIndex + 1});
					}
					else
					{
						m_myTreeViewStruct.actionC.Functions.Add(Globals.BuiltInFunctions.FindHtmlElm, new object[]{m_myBaseStruct});							
					}
				}
				else
				{
					/* Add a "Get matching Html Elements" function. */
					m_myTreeViewStruct.actionC.Functions.Add(Globals.BuiltInFunctions.GetMatchingElements, new object[]{m_myBaseStruct});
					
					/* Add a "Return Xth HtmlElement from bottom" function. */
					m_myTreeViewStruct.actionC.Functions.Add(Globals.BuiltInFunctions.ReturnXthHtmlElmFromBottom, new object[] {m_myTreeViewStruct.actionC.Functions[m_myTreeViewStruct.actionC.Functions.Count - 1].RetStruct, this.cmbPosition.SelectedIndex + 1});
				}

				// Add a Click function
				m_myTreeViewStruct.actionC.Functions.Add(Globals.BuiltInFunctions.Click, new object[] {m_myTreeViewStruct.actionC.Functions[m_myTreeViewStruct.actionC.Functions.Count - 1].RetStruct});
			}	
			else if (rdbtnRandom.Checked)
			{
				// Add a "Get matching Html Elements" function
				m_myTreeViewStruct.actionC.Functions.Add(Globals.BuiltInFunctions.GetMatchingElements, new object[]{m_myBaseStruct});

				// Add a "Randomly select" function
				m_myTreeViewStruct.actionC.Functions.Add(Globals.BuiltInFunctions.RandomlySelect, new object[] {m_myTreeViewStruct.actionC.Functions[m_myTreeViewStruct.actionC.Functions.Count - 1].RetStruct});

				// Add a Click function
				m_myTreeViewStruct.actionC.Functions.Add(Globals.BuiltInFunctions.Click, new object[] {m_myTreeViewStruct.actionC.Functions[m_myTreeViewStruct.actionC.Functions.Count - 1].RetStruct});
			}	
			else if (rdbtnVariable.Checked)
			{
				// Add in the find html element function
				m_myTreeViewStruct.actionC.Functions.Add(Globals.BuiltInFunctions.FindHtmlElm, new object[] {m_ClickVariable});

				// Add a Click function 
				m_myTreeViewStruct.actionC.Functions.Add(Globals.BuiltInFunctions.Click, new object[] {m_myTreeViewStruct.actionC.Functions[m_myTreeViewStruct.actionC.Functions.Count - 1].RetStruct});
			
			}
		
			// The title is regenerated first so the tree node and detailed view both show the
			// rebuilt action.
			m_myTreeViewStruct.actionC.UpdateGenericTitle();
	        
			m_treeNode.Text = m_myTreeViewStruct.actionC.Title;
			m_treeNode.TreeView.Refresh();
			
			Globals.g_myDetailedView.LoadAction(m_treeNode);	
		}
		#endregion	//private void UpdateAction()	
		
		#region SetFormToDefaults
		/// <summary>
		/// Saves and restores m_bLoading so the method can run inside a load without clearing the
		/// flag early.
		/// </summary>
		private void SetFormToDefaults()
		{
			bool saveLoading = m_bLoading;
			m_bLoading = true;

			rdbtnClickOn.Checked = true;
			// Checking Top raises rdbtnTop_CheckedChanged, which unchecks Bottom to keep the pair
			// exclusive.
			rdbtnTop.Checked = true;

			m_ClickVariable = null;
			m_bLoading = saveLoading;
		}
		#endregion	//private void SetFormToDefaults()
		
		#region SetDisplayAccordingToAction
		/// <summary>
		/// Returns false when there are fewer than two functions, when the last is not Click, or
		/// when the one before it is not a known selection function. Otherwise it fills the
		/// controls and returns true.
		/// </summary>
		private bool SetDisplayAccordingToAction()
		{
			FunctionC functionSelectedHtmlElm = null;

			try
			{
				if (m_myTreeViewStruct.actionC.Functions.Count < 2)
					return false;

				// Set so that checking radio buttons and filling the combo below do not rebuild
				// the action.
				m_bLoading = true;
				SetFormToDefaults();
				
				functionSelectedHtmlElm = m_myTreeViewStruct.actionC.Functions[m_myTreeViewStruct.actionC.Functions.Count - 2];
				if (functionSelectedHtmlElm == null
					||
					(functionSelectedHtmlElm.FunctionName != Globals.BuiltInFunctions.FindHtmlElm.FunctionName
					&& 
					functionSelectedHtmlElm.FunctionName != Globals.BuiltInFunctions.GetMatchingElements.FunctionName
					&
					functionSelectedHtmlElm.FunctionName != Globals.BuiltInFunctions.RandomlySelect.FunctionName
					&
					functionSelectedHtmlElm.FunctionName != Globals.BuiltInFunctions.ReturnXthHtmlElmFromBottom.FunctionName
					&
					functionSelectedHtmlElm.FunctionName != Globals.BuiltInFunctions.ReturnXthHtmlElmFromTop.FunctionName
					)
					||
					m_myTreeViewStruct.actionC.Functions[m_myTreeViewStruct.actionC.Functions.Count - 1].FunctionName != Globals.BuiltInFunctions.Click.FunctionName)
					return false;

				CommonOTTView.RefreshImageDisplay(m_myBaseStruct, this.pnlHolder, this.picbImageDisplay);

				/* Populate the combo with numbers. */
				cmbPosition.Items.Clear();
		
				if (m_myBaseStruct != null)
				
				{
					for (int i = 1; i <= m_myBaseStruct.TotalIdenticalIndex; i++)
					{
						cmbPosition.Items.Add(SpecialViewsCommon.AddEnding(i));						
					}

					SetIndex(m_myBaseStruct.IdenticalIndex);
				}

				// Everything is re-enabled because an earlier load of a variable-target action may
				// have disabled these controls.
				rdbtnClickOn.Enabled = true;
				rdbtnRandom.Enabled = true;
				cmbPosition.Enabled = true;
				rdbtnTop.Enabled = true;
				rdbtnBottom.Enabled = true;
				picbImageDisplay.Enabled = true;

				if (functionSelectedHtmlElm.FunctionName == Globals.BuiltInFunctions.FindHtmlElm.FunctionName)
				{
					rdbtnClickOn.Checked = true;
					rdbtnTop.Checked = true;

					// A FindHtmlElm with no element description targets a variable, so the element
					// controls are disabled and the variable from argument 0 is shown on the link.
					if (m_myBaseStruct == null)
					{
						picbImageDisplay.Controls.Clear();

						rdbtnClickOn.Enabled = false;
						rdbtnRandom.Enabled = false;
						cmbPosition.Enabled = false;
						rdbtnTop.Enabled = false;
						rdbtnBottom.Enabled = false;
						picbImageDisplay.Enabled = false;

						rdbtnVariable.Checked = true;
						m_ClickVariable = functionSelectedHtmlElm.Variables[0];
						SetClickVariable();
					}
				}	
				else if (functionSelectedHtmlElm.FunctionName == Globals.BuiltInFunctions.ReturnXthHtmlElmFromTop.FunctionName)
				{
					int nValue = -1;

					rdbtnClickOn.Checked = true;
					rdbtnTop.Checked = true; 

					// Fallback order is the stored position, then the element's IdenticalIndex,
					// then the first entry. For example, a stored 5 with three entries fails, and
					// IdenticalIndex 2 then selects "2nd".
					if (functionSelectedHtmlElm.Variables[1].obj != null)
						nValue = (int) functionSelectedHtmlElm.Variables[1].obj;
					
					/* First try the index, second the base structure's identical index. */
					if (SetIndex(nValue) == false)
						if (m_myBaseStruct != null)
							if (SetIndex(m_myBaseStruct.IdenticalIndex) == false) 
								cmbPosition.SelectedIndex = 0;
				}
				else if (functionSelectedHtmlElm.FunctionName == Globals.BuiltInFunctions.ReturnXthHtmlElmFromBottom.FunctionName)
				{
					rdbtnClickOn.Checked = true;
					rdbtnBottom.Checked = true;
					// There is no fallback here, so an out-of-range position leaves the combo
					// unselected.
					SetIndex((int) functionSelectedHtmlElm.Variables[1].obj);
				}
				else if (functionSelectedHtmlElm.FunctionName == Globals.BuiltInFunctions.RandomlySelect.FunctionName)
					rdbtnRandom.Checked = true;

				// The controls now mirror the action, so the change flag starts clear.
				ThingsHaveChanged = false;
	      
				Globals.g_myDetailedView.LoadAction(m_treeNode);
			}
			finally
			{
				// Runs on the early returns too, so the flag is never left set.
				m_bLoading = false;
			}
							
			return true;
		}	
		
		/// <summary>
		/// Converts a 1-based position to a combo index: 3 selects index 2 when there are at least
		/// three items. Out-of-range values, including 0 and -1, clear the selection and return
		/// false.
		/// </summary>
		private bool SetIndex(int nIndex)
		{
			nIndex--;
			if (nIndex >=0 && nIndex < cmbPosition.Items.Count)
			{
				this.cmbPosition.SelectedIndex = nIndex;
			}
			else
			{
				cmbPosition.SelectedIndex = -1;
				return false;
			}

			return true;
		}

		#endregion	//private void SetDisplayAccordingToAction()		

		#region Event Handlers
		/// <summary>
		/// Prompts only when not quiet and something changed, and answering No keeps the form open.
		/// Otherwise the form hides itself and cancels the close so the instance can be reused,
		/// then reports the result and node unless quiet.
		/// </summary>
		private void InputClick_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.CloseQuietly == false)
				if (ThingsHaveChanged)
					if (DialogResult.No == MessageBox.Show("Any changes made to this criteria are not yet saved. " + "\r\n\r\n" + "Do you really want to discard these changes?","Ixmerio Functional Tester",MessageBoxButtons.YesNo,MessageBoxIcon.Warning))
					{
						e.Cancel = true;
						return;
					}

			// Setting false does not call UpdateAction, so the action's function list is left as
			// it is.
			ThingsHaveChanged = false;
			DetailViewVisable = false;
			this.Hide();
			e.Cancel = true;
			if (this.CloseQuietly == false)
				if (CustomFormClosed_Event != null)
					this.CustomFormClosed_Event(this.ReturnDialogResult,m_treeNode);
		}
		
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.ReturnDialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Rebuilds once more so the action matches the controls even if no edit fired, then clears
		/// the flag so Closing does not prompt.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			UpdateAction();
			ThingsHaveChanged = false;
			this.ReturnDialogResult = DialogResult.OK;
			this.Close();	
		}

		/// <summary>
		/// Only the newly checked button reacts, so switching modes rebuilds once rather than also
		/// for the button being unchecked.
		/// </summary>
		private void rdbtnClickOn_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rdbtnClickOn.Checked)
				ThingsHaveChanged = true;
		}

		private void rdbtnRandom_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rdbtnRandom.Checked)
				ThingsHaveChanged = true;
		}

		private void rdbtnVariable_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rdbtnVariable.Checked)
				ThingsHaveChanged = true;
		}

		/// <summary>
		/// Top and Bottom have AutoCheck off and are kept exclusive by hand, each setting the other
		/// to the opposite. Assigning an unchanged Checked value raises no event, so this stops
		/// after one hop.
		/// </summary>
		private void rdbtnBottom_CheckedChanged(object sender, System.EventArgs e)
		{
			rdbtnTop.Checked = !rdbtnBottom.Checked;

			if (m_bLoading)
				return;

			// Choosing Top or Bottom implies the "Click on the" mode.
			rdbtnClickOn.Checked = true;

			if (rdbtnBottom.Checked)
				ThingsHaveChanged = true;
		}

		private void rdbtnTop_CheckedChanged(object sender, System.EventArgs e)
		{
			rdbtnBottom.Checked = !rdbtnTop.Checked;

			if (m_bLoading)
				return;
			rdbtnClickOn.Checked = true;

			if (rdbtnTop.Checked)
				ThingsHaveChanged = true;
		}

		/// <summary>
		/// Needed because AutoCheck is off. Clicking a checked Top unchecks it, and its handler
		/// then checks Bottom.
		/// </summary>
		private void rdbtnTop_Click(object sender, System.EventArgs e)
		{
			// Toggle the value
			rdbtnTop.Checked = !rdbtnTop.Checked;
		}

		private void rdbtnBottom_Click(object sender, System.EventArgs e)
		{
			// Toggle the value
			this.rdbtnBottom.Checked = !this.rdbtnBottom.Checked;
		}
		#endregion
				
		/// <summary>
		/// Choosing a position switches to the "Click on the" mode and rebuilds the action.
		/// </summary>
		private void cmbPosition_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_bLoading)
				return;
			rdbtnClickOn.Checked = true;
			ThingsHaveChanged = true;
		}

		/// <summary>
		/// Lets the user pick a new value for one argument, or the return struct, of the function
		/// on m_LastSelectedRow through the VariableList dialog.
		/// </summary>
		private void menuChangeVar_Click(object sender, System.EventArgs e)
		{
			Debug.Assert(m_LastSelectedRow != null && m_LastSelectedRow.Tag != null,"The last row needs to be set before calling this function");
			
			FunctionC myActionXmlVariables = (FunctionC) m_LastSelectedRow.Tag;

			ValueStruct vs;

			if (m_nSelectedVariable == -1)
				vs = myActionXmlVariables.RetStruct;
			else if (m_nSelectedVariable >= 0)
				vs = myActionXmlVariables.Variables[m_nSelectedVariable];
			else
			{
				Debug.Assert(false, "Unknown variable.");
				return;
			}

			VariableList variableList = new VariableList();
			
			variableList.LoadLastValue(m_myTreeViewStruct.scriptMgr, vs, false);
			// This is here because when this dialog was being displayed (from detail view) the parent form would
			// appear behind the other OTT windows.
			variableList.Owner = null;
			// Reassigning the owner ties the dialog to this form so they stay in front together.
			variableList.Owner = this;
			variableList.ShowDialog();
			if (variableList.Return == DialogResult.OK)
			{
				myActionXmlVariables.Variables[m_nSelectedVariable] = variableList.Value;
				ThingsHaveChanged = true;
			}
			// Disposed by hand because a form shown with ShowDialog is not disposed when it
			// closes.
			variableList.Dispose();
		}

		/// <summary>
		/// Reads the button's state after the click and mirrors it into the detailed view's
		/// visibility.
		/// </summary>
		private void btnDetailView_Click(object sender, System.EventArgs e)
		{
			if (btnDetailView.State == Buttons.enButtonState.ForcedDown)
				DetailViewVisable = true;
			else
				DetailViewVisable = false;
		}

		/// <summary>
		/// Keeps the detailed view placed next to this form.
		/// </summary>
		private void frmClickElm_Move(object sender, System.EventArgs e)
		{
			// This will position the detailed view in the right place.
			Globals.SetDetailLocation(this);
		}

		private void frmClickElm_Resize(object sender, System.EventArgs e)
		{
			Globals.SetDetailLocation(this);
		}

		/// <summary>
		/// Repositions the snapshot image inside its scrolling panel.
		/// </summary>
		private void pnlHolder_Resize(object sender, System.EventArgs e)
		{
			CommonOTTView.ChangeImageLocation(pnlHolder, picbImageDisplay);	
		}

		/// <summary>
		/// Checking the variable radio rebuilds the action through its handler before the dialog
		/// opens. OK shows the chosen name and rebuilds again.
		/// </summary>
		private void lnkVariable_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			VariableList VarListForm = new VariableList();
			this.rdbtnVariable.Checked = true;
			if (m_ClickVariable == null)
				m_ClickVariable = new ValueStruct("WebAutomationReferences.HtmlElementStruct+BASE", null);

			// The flag is set on every open, including on an existing variable, before the dialog
			// loads it.
			m_ClickVariable.Extract = true;

			VarListForm.LoadLastValue(m_myTreeViewStruct.scriptMgr, m_ClickVariable, false);
			// This is here because when this dialog was being displayed (from detail view) the parent form would
			// appear behind the other OTT windows.
			VarListForm.Owner = null;
			VarListForm.Owner = this;
			VarListForm.ShowDialog();
			if (VarListForm.Return == DialogResult.OK)
			{
				SetClickVariable();
				ThingsHaveChanged = true;
			}
			VarListForm.Dispose();
		}

		/// <summary>
		/// Shows the variable name on the link, or the "Variable" placeholder when none is set.
		/// </summary>
		private void SetClickVariable()
		{
			this.rdbtnVariable.Checked = true;
			if (m_ClickVariable != null && m_ClickVariable.VariableName.Length > 0)
				lnkVariable.Text = m_ClickVariable.VariableName;
			else
				lnkVariable.Text = "Variable";
		}

		private void menuShowElement_Click(object sender, System.EventArgs e)
		{
			CommonOTTView.ShowElement(m_myBaseStruct);
		}

		private void menuShowAllElements_Click(object sender, System.EventArgs e)
		{
			CommonOTTView.ShowAllHtmlElements(m_myBaseStruct);
		}

		/// <summary>
		/// On success the combo is refilled under m_bLoading so SetIndex does not trigger a
		/// rebuild, then a single rebuild follows.
		/// </summary>
		private void menuChangeElement_Click(object sender, System.EventArgs e)
		{
			if (CommonOTTView.ChangeHtmlElement(this, ref m_myBaseStruct, pnlHolder, picbImageDisplay, true))
			{
				m_bLoading = true;
				cmbPosition.Items.Clear();
				for (int i = 1; i <= m_myBaseStruct.TotalIdenticalIndex; i++)
				{
					cmbPosition.Items.Add(SpecialViewsCommon.AddEnding(i));
				}
				SetIndex(m_myBaseStruct.IdenticalIndex);
				m_bLoading = false;
				ThingsHaveChanged = true;

				// Highlight the action dialog so the user can see it.
				this.TopMost = true;
				this.TopMost = false;
			}
		}

		/// <summary>
		/// Right-click menu appears only while the snapshot is enabled, which it is not for
		/// variable targets. "Show all elements" needs more than one identical element.
		/// </summary>
		private void ShowingMenu_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && picbImageDisplay.Enabled == true)
			{
				if (m_myBaseStruct != null && 
					m_myBaseStruct.TotalIdenticalIndex > 1)
					menuShowAllElements.Enabled = true;
				else
					menuShowAllElements.Enabled = false;

				menuImage.Show((Control) sender, new Point(e.X, e.Y));

			}
		}

		private void menuCopy_Click(object sender, System.EventArgs e)
		{
			if (m_myBaseStruct == null)
				return;

			// Copies the element's XML so it can be pasted into another action.
			ClipboardClass.SetData(m_myBaseStruct.Xml);
		}

		private void menuPaste_Click(object sender, System.EventArgs e)
		{
			string clipboardData = "";

			/* Grab the XML out of the clipboard. */
			clipboardData = ClipboardClass.GetData();

			// Only text starting with "<" that CreateStruct can parse is accepted; anything else
			// is ignored silently.
			if (clipboardData == null || clipboardData.StartsWith("<") == false)
				return;
           
			HtmlElementStruct.BASE htmlElementPasted;
			
			/* See if it is a valid Html element structure. */
			try
			{
				htmlElementPasted = HtmlElementStruct.CreateStruct(clipboardData);
				if (htmlElementPasted == null)
					return;
			}
			catch (Exception)
			{
				return;
			}

			m_myBaseStruct = htmlElementPasted;

			// The redisplay clears ThingsHaveChanged, so it must run before the flag is set true,
			// which rebuilds the action with the pasted element.
			SetDisplayAccordingToAction();
			ThingsHaveChanged = true;
		}

		/// <summary>
		/// Paste is enabled only when the clipboard text parses into a BASE with a non-empty
		/// TagName. Parse exceptions leave it disabled, and Copy needs an element to copy.
		/// </summary>
		private void menuImage_Popup(object sender, System.EventArgs e)
		{
			string clipboardData = "";
			
			menuPaste.Enabled = false;
			menuCopy.Enabled = true;

			if (m_myBaseStruct == null)
				menuCopy.Enabled = false;
 
			/* Grab the XML out of the clipboard. */
			clipboardData = ClipboardClass.GetData();

			if (clipboardData != null && clipboardData.StartsWith("<"))
			{
				HtmlElementStruct.BASE htmlElementPasted;
			
				/* See if it is a valid Html element structure. */
				try
				{
					
					htmlElementPasted = new HtmlElementStruct.BASE(clipboardData);
					
					if (htmlElementPasted.TagName.Length > 0)
						menuPaste.Enabled = true;

				}
				catch (Exception)
				{
					
				}
			}
		}

		/// <summary>
		/// Follows the global detailed view's visibility, for example when it is closed on its own.
		/// The property setter ignores an unchanged value.
		/// </summary>
		private void g_myDetailedView_VisibleChanged(object sender, System.EventArgs e)
		{
			this.DetailViewVisable =  Globals.g_myDetailedView.Visible;
		}
    }
}
