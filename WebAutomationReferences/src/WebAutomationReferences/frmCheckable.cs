/*
 * A WinForms editor that lets the user choose how a checkable HTML element should be set (checked,
 * unchecked, toggled or set at random) and writes that choice back into the action stored on a
 * tree node. LoadAction takes the TreeViewStruct from the node's Tag and makes sure it has an
 * ActionC. SetDisplayAccordingToAction then reads the find-element function and the Checkable
 * function to set the radio buttons and the element snapshot. Each accepted user change sets
 * ThingsHaveChanged, which runs UpdateAction to rebuild the function list, retitle the node and
 * reload the shared detailed view. m_bLoading holds those rebuilds off while the form fills its
 * own controls, and closing only hides the form before raising CustomFormClosed_Event.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ElroLor;
using mshtml;
using System.Diagnostics;
using Common; 

namespace WebAutomationReferences
{
	/// <summary>
	/// Editor for a Checkable action.
	/// </summary>
	public class frmCheckable : System.Windows.Forms.Form
	{
		/// <summary>
		/// Raised from the Closing handler with ReturnDialogResult and the edited node, unless
		/// CloseQuietly is set.
		/// </summary>
		public event CustomFormClosed_EventHandler CustomFormClosed_Event = null;

		private ActionC m_ActionC = null;
		/// <summary>
		/// True while SetDisplayAccordingToAction sets the radio buttons, so the CheckedChanged
		/// handlers and UpdateAction do not rebuild the action from a half-filled form.
		/// </summary>
		private bool m_bLoading = false;
		private bool m_bThingsHaveChanged = false;
		private bool m_bCloseQuietly = false;
		private bool m_bDetailViewVisable = false;
		private FunctionC m_functionC = null;
		/// <summary>
		/// Reset to Cancel by each LoadAction and set to OK only in btnOK_Click, then passed out
		/// through CustomFormClosed_Event.
		/// </summary>
		private DialogResult ReturnDialogResult = DialogResult.Cancel;
		private ElroLor.CalriRen.TreeNode m_treeNode = null;
		private TreeViewStruct m_myTreeViewStruct = null;
		private ValueStruct m_ValueStruct;
		/// <summary>
		/// The element description fed to the find-element function; cleared by LoadAction, read
		/// from the action only while null, and replaced by Change element or Paste.
		/// </summary>
		private HtmlElementStruct.BASE m_myBaseStruct;

		private Buttons.Button btnDetailView;
		private Buttons.Button btnOK;
		private Buttons.Button btnCancel;
		private System.Windows.Forms.RadioButton rdbChecked;
		private System.Windows.Forms.RadioButton rdbUnChecked;
		private System.Windows.Forms.RadioButton rdbToggle;
		private System.Windows.Forms.Label lblSnapShot;
		private System.Windows.Forms.Panel pnlHolder;
		private System.Windows.Forms.PictureBox picbImageDisplay;
		private System.Windows.Forms.ContextMenu menuImage;
		private System.Windows.Forms.MenuItem menuChangeElement;
		private System.Windows.Forms.MenuItem menuShowElement;
		private System.Windows.Forms.MenuItem menuShowAllElements;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuCopy;
		private System.Windows.Forms.MenuItem menuPaste;
		private System.Windows.Forms.RadioButton rdbRandomlySet;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmCheckable()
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

		private void InitializeComponent()
		{
			this.btnDetailView = new Buttons.Button();
			this.btnOK = new Buttons.Button();
			this.btnCancel = new Buttons.Button();
			this.rdbChecked = new System.Windows.Forms.RadioButton();
			this.rdbUnChecked = new System.Windows.Forms.RadioButton();
			this.rdbToggle = new System.Windows.Forms.RadioButton();
			this.lblSnapShot = new System.Windows.Forms.Label();
			this.pnlHolder = new System.Windows.Forms.Panel();
			this.picbImageDisplay = new System.Windows.Forms.PictureBox();
			this.menuImage = new System.Windows.Forms.ContextMenu();
			this.menuChangeElement = new System.Windows.Forms.MenuItem();
			this.menuShowElement = new System.Windows.Forms.MenuItem();
			this.menuShowAllElements = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuCopy = new System.Windows.Forms.MenuItem();
			this.menuPaste = new System.Windows.Forms.MenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.rdbRandomlySet = new System.Windows.Forms.RadioButton();
			this.pnlHolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnDetailView
			// 
			this.btnDetailView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDetailView.BackColor = System.Drawing.Color.Transparent;
			this.btnDetailView.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnDetailView.Location = new System.Drawing.Point(8, 112);
			this.btnDetailView.Name = "btnDetailView";
			this.btnDetailView.Selectable = true;
			this.btnDetailView.Size = new System.Drawing.Size(85, 28);
			this.btnDetailView.State = Buttons.enButtonState.Normal;
			this.btnDetailView.TabIndex = 28;
			this.btnDetailView.text = "Detail View";
			this.btnDetailView.Click += new System.EventHandler(this.btnDetailView_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.BackColor = System.Drawing.Color.Transparent;
			this.btnOK.ButtonSize = Buttons.enSize.SizeOne;
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnOK.Location = new System.Drawing.Point(314, 112);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(59, 28);
			this.btnOK.State = Buttons.enButtonState.Normal;
			this.btnOK.TabIndex = 29;
			this.btnOK.text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.ButtonSize = Buttons.enSize.SizeOne;
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(378, 112);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(59, 28);
			this.btnCancel.State = Buttons.enButtonState.Normal;
			this.btnCancel.TabIndex = 30;
			this.btnCancel.text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// rdbChecked
			// 
			this.rdbChecked.Location = new System.Drawing.Point(8, 8);
			this.rdbChecked.Name = "rdbChecked";
			this.rdbChecked.Size = new System.Drawing.Size(192, 16);
			this.rdbChecked.TabIndex = 32;
			this.rdbChecked.Text = "Ensure the box is checked.";
			this.rdbChecked.CheckedChanged += new System.EventHandler(this.rdbChecked_CheckedChanged);
			// 
			// rdbUnChecked
			// 
			this.rdbUnChecked.Location = new System.Drawing.Point(8, 32);
			this.rdbUnChecked.Name = "rdbUnChecked";
			this.rdbUnChecked.Size = new System.Drawing.Size(192, 16);
			this.rdbUnChecked.TabIndex = 33;
			this.rdbUnChecked.Text = "Ensure the box is unchecked.";
			this.rdbUnChecked.CheckedChanged += new System.EventHandler(this.rdbUnChecked_CheckedChanged);
			// 
			// rdbToggle
			// 
			this.rdbToggle.Location = new System.Drawing.Point(8, 80);
			this.rdbToggle.Name = "rdbToggle";
			this.rdbToggle.Size = new System.Drawing.Size(192, 16);
			this.rdbToggle.TabIndex = 34;
			this.rdbToggle.Text = "Toggle the current value.";
			this.rdbToggle.CheckedChanged += new System.EventHandler(this.rdbToggle_CheckedChanged);
			// 
			// lblSnapShot
			// 
			this.lblSnapShot.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSnapShot.Location = new System.Drawing.Point(216, 0);
			this.lblSnapShot.Name = "lblSnapShot";
			this.lblSnapShot.Size = new System.Drawing.Size(176, 16);
			this.lblSnapShot.TabIndex = 36;
			this.lblSnapShot.Text = "Snapshot of Html Element";
			// 
			// pnlHolder
			// 
			this.pnlHolder.AutoScroll = true;
			this.pnlHolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlHolder.Controls.Add(this.picbImageDisplay);
			this.pnlHolder.Location = new System.Drawing.Point(208, 8);
			this.pnlHolder.Name = "pnlHolder";
			this.pnlHolder.Size = new System.Drawing.Size(224, 88);
			this.pnlHolder.TabIndex = 35;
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
			// menuImage
			// 
			this.menuImage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuChangeElement,
																					  this.menuShowElement,
																					  this.menuShowAllElements,
																					  this.menuItem1,
																					  this.menuCopy,
																					  this.menuPaste});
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
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.Color.DimGray;
			this.panel1.Location = new System.Drawing.Point(4, 104);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(432, 2);
			this.panel1.TabIndex = 37;
			// 
			// rdbRandomlySet
			// 
			this.rdbRandomlySet.Location = new System.Drawing.Point(8, 56);
			this.rdbRandomlySet.Name = "rdbRandomlySet";
			this.rdbRandomlySet.Size = new System.Drawing.Size(192, 16);
			this.rdbRandomlySet.TabIndex = 38;
			this.rdbRandomlySet.Text = "Randomly check or uncheck.";
			this.rdbRandomlySet.CheckedChanged += new System.EventHandler(this.rdbRandomlySet_CheckedChanged);
			// 
			// frmCheckable
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(442, 144);
			this.Controls.Add(this.rdbRandomlySet);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lblSnapShot);
			this.Controls.Add(this.pnlHolder);
			this.Controls.Add(this.rdbToggle);
			this.Controls.Add(this.rdbUnChecked);
			this.Controls.Add(this.rdbChecked);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnDetailView);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximumSize = new System.Drawing.Size(448, 168);
			this.Name = "frmCheckable";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
			this.Text = " Checkable Elements";
			this.Resize += new System.EventHandler(this.frmCheckable_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmForEach_Closing);
			this.Move += new System.EventHandler(this.frmCheckable_Move);
			this.pnlHolder.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		public bool DetailViewVisable
		{
			get { return m_bDetailViewVisable; }
			set 
			{
				m_bDetailViewVisable = value;
				Globals.g_myDetailedView.Visible = m_bDetailViewVisable;
				if (m_bDetailViewVisable)
				{
					btnDetailView.State = Buttons.enButtonState.Selected;	
					Globals.g_myDetailedView.Show();
					Globals.SetDetailLocation(this);
					// Subscribing lets the handler copy the view's visibility back into this
					// property if the view is hidden elsewhere; removing a new delegate for the
					// same method and target detaches the one added here.
					Globals.g_myDetailedView.VisibleChanged+=new EventHandler(g_myDetailedView_VisibleChanged);
				}
				else
				{
					btnDetailView.State = Buttons.enButtonState.Normal;	
					Globals.g_myDetailedView.Hide();
					Globals.g_myDetailedView.VisibleChanged-=new EventHandler(g_myDetailedView_VisibleChanged);
				}
			}
		}
		private bool ThingsHaveChanged
		{
			get { return m_bThingsHaveChanged; } 
			set
			{ 
				// UpdateAction runs before the flag is stored, so every accepted change is written
				// to the action at once; setting false only clears the flag.
				if (value) UpdateAction();
				m_bThingsHaveChanged = value;
			}
		}

		public bool CloseQuietly
		{
			get {return m_bCloseQuietly;}
			set {m_bCloseQuietly = value;}
		}
		public bool LoadAction(ElroLor.CalriRen.TreeNode treeNode)
		{
			// Cleared first so SetDisplayAccordingToAction rereads the element from this node's
			// action instead of keeping the previous node's element.
			m_myBaseStruct = null;
			if (treeNode == null) return false;
			m_treeNode = treeNode;
			CloseQuietly = false;
			ReturnDialogResult = DialogResult.Cancel;
			m_myTreeViewStruct = (TreeViewStruct)treeNode.Tag;
			if (m_myTreeViewStruct == null) return false;

			// The action is created lazily and stored back on the tag, so later loads of the same
			// node reuse it.
			if (m_myTreeViewStruct.actionC == null)
				m_myTreeViewStruct.actionC = new ActionC(m_myTreeViewStruct.scriptMgr,m_myTreeViewStruct.xmlNode);
			m_ActionC = m_myTreeViewStruct.actionC;		
	
			if (!SetDisplayAccordingToAction()) return false;		
			return true;
		}
		/// <summary>
		/// Builds styled markup for the action's title and returns null when the action or its
		/// element struct is null. For example, a Variables[1] value of "Unchecked" adds "Uncheck"
		/// with the Alt text "Ensures the element is unchecked". Any other literal keeps "Unknown".
		/// </summary>
		public string ActionDescription(ActionC myActionC)
		{
			string sRet;
			string sCheck;
			string sBlurb;
			FunctionC baseFunc = null;
			if (myActionC == null) return null;
			baseFunc = myActionC.BaseFunction;
			HtmlElementStruct.BASE myBaseStruct = myActionC.BaseHtmlStuct;

			if (myBaseStruct == null) return null;
			string sType = myBaseStruct.TypeDescription;
			
			sRet = "<Font Style=\"HtmlElm\">" + HtmlElementStruct.GenericDesc(myBaseStruct)
				 +"</Font> <Font Style=\"HtmlElmType\">" + sType + "</Font>";
						
			// When the value is extracted from a variable, the variable name is shown instead of a
			// fixed mode.
			if (baseFunc.Variables[1].Extract)
				sRet += " <Font Style=\"Variable\">" + baseFunc.Variables[1].VariableName + "</Font>";
			else
			{
				sBlurb = "Unknown";
				sCheck = "Unknown";

				if ((string)baseFunc.Variables[1].obj == "Checked")
				{
					sCheck = "Check";
					sBlurb = "Ensures the element is checked";
				}
				else if ((string) baseFunc.Variables[1].obj == "Unchecked")
				{
					sCheck = "Uncheck";
					sBlurb = "Ensures the element is unchecked";
				}
				else if ((string) baseFunc.Variables[1].obj == "Toggle")
				{
					sCheck = "Toggle";
					sBlurb = "Toggle the current value";
				}
				sRet += " <Font Style=\"Comment\" Alt=\"" + sBlurb + "\">" + sCheck + "</Font>";
			}
			return "<Font Style=\"Function\">Checkable</Font> " + sRet;
		}
		private bool SetDisplayAccordingToAction()
		{
			FunctionC func = null;
			string sVal;
			m_bLoading = true;	
			
			// Resets to Checked while m_bLoading is already true, so the handler does not trigger
			// an update.
			SetFormToDefaults();

			// Find the function that will initialize the html element.
			for(int x=0; x < m_myTreeViewStruct.actionC.Functions.Count; x++)
				if (m_myTreeViewStruct.actionC.Functions[x].FunctionType == "None")
				{
					func = m_myTreeViewStruct.actionC.Functions[x];
					break;
				}

			// Only an action whose first "None"-typed function is the built-in find-element
			// function is handled.
			if (func == null || func.FunctionName != Globals.BuiltInFunctions.FindHtmlElm.FunctionName) return false; // Not right type of function to handle.

			// The struct is looked up by variable type name only when none is held, so an element
			// from Change element or Paste survives this redisplay.
			if (m_myBaseStruct == null)
			{
				for(int x=0; x < func.Variables.Count; x++)
					if (func.Variables[x].type == "WebAutomationReferences.HtmlElementStruct+BASE")
					{
						m_myBaseStruct = (HtmlElementStruct.BASE)func.Variables[x].obj;
						break;
					}
			}
			m_functionC = m_myTreeViewStruct.actionC.BaseFunction;
			if (m_functionC != null && m_functionC.FunctionName != Globals.BuiltInFunctions.Checkable.FunctionName) return false; // Not right type of function to handle.

			// Random setting is offered only for elements whose type description is "checkbox".
			if (m_myBaseStruct.TypeDescription == "checkbox")
				rdbRandomlySet.Enabled = true;
			else
				rdbRandomlySet.Enabled = false;

			CommonOTTView.RefreshImageDisplay(m_myBaseStruct,pnlHolder,picbImageDisplay);

			m_ValueStruct = m_functionC.Variables[1];
			// The mode is compared in lower case, so "Random" becomes "random" and selects
			// rdbRandomlySet.
			sVal = ((string)m_ValueStruct.obj).ToLower();
			if (sVal == "checked")
				rdbChecked.Checked = true;
			else if (sVal == "unchecked")
				rdbUnChecked.Checked = true;
			else if (sVal == "toggle")
				rdbToggle.Checked = true;
			else if (sVal == "random")
				rdbRandomlySet.Checked = true;
			else
			{
				Debug.Assert(false, "Value is not supported.  Figure out why.");
				return false;
			}

			// Clears the flag without calling UpdateAction, then leaves loading mode.
			ThingsHaveChanged = false;
			m_bLoading = false;
			
			Globals.g_myDetailedView.LoadAction(m_treeNode);
			
			return true;
		}
		private void SetFormToDefaults()
		{
			rdbChecked.Checked = true;
		}
		private void frmForEach_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// OK clears ThingsHaveChanged before Close, so only Cancel or the window's close box
			// with unsaved edits reaches the prompt. Answering No cancels and leaves the form
			// open.
			if (!CloseQuietly && ThingsHaveChanged)  //only ask if needed.
			{
				if (MessageBox.Show("Any changes made to this criteria are not yet saved. \r\n\r\nDo you really want to discard these changes?", "Ixmerio Functional Tester", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
				{
					e.Cancel = true;
					return;
				}
			}

			// Just hide the form instead so we can display it faster next time.
			DetailViewVisable = false;
			Hide();
			// Close is always cancelled here, so the form stays alive and callers learn the result
			// only through the event.
			e.Cancel = true;

			// Fire custom event.
			if (!CloseQuietly && CustomFormClosed_Event != null) 
				CustomFormClosed_Event(ReturnDialogResult, m_treeNode);
			
		
		}
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Clearing the flag skips the discard prompt. UpdateAction has already written each
			// change into the action.
			ThingsHaveChanged = false;
			ReturnDialogResult = DialogResult.OK;
			Close();
		}
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The flag only decides whether the prompt appears. Edits already written by
			// UpdateAction stay in the action.
			ReturnDialogResult = DialogResult.Cancel;
			Close();
		}
		private void UpdateAction()
		{
			string sCompareWith="";
			if (m_bLoading) return;
			// Rebuilds from scratch. The find-element function must be added first because the
			// Checkable function takes Functions[0].RetStruct as its element.
			m_ActionC.Functions.Clear();

			// Found Element Function
			m_ActionC.Functions.Add(Globals.BuiltInFunctions.FindHtmlElm, m_myBaseStruct);

			// Verification Functions.
			if (rdbChecked.Checked) sCompareWith = "Checked";
			else if (rdbUnChecked.Checked) sCompareWith = "Unchecked";
			else if (rdbToggle.Checked) sCompareWith = "Toggle";
			else if (rdbRandomlySet.Checked) sCompareWith = "Random";

			m_ActionC.Functions.Add(Globals.BuiltInFunctions.Checkable, null, m_ActionC.Functions[0].RetStruct, sCompareWith);

			// Update Tag and Tree
			m_ActionC.UpdateGenericTitle();
			// The node shows the regenerated title at once.
			m_treeNode.Text = m_ActionC.Title;	
			m_treeNode.TreeView.Refresh();
			
			// Update Detail View.
			Globals.g_myDetailedView.LoadAction(m_treeNode);
		}
		private void btnDetailView_Click(object sender, System.EventArgs e)
		{
			// Follows the button's state as read after the click: Selected shows the detail view,
			// and any other state hides it.
			if (btnDetailView.State == Buttons.enButtonState.Selected)
				DetailViewVisable = true;
			else
				DetailViewVisable = false;
		}

		private void rdbChecked_CheckedChanged(object sender, System.EventArgs e)
		{
			// A radio group also raises CheckedChanged on the button being cleared. Reacting only
			// to the newly checked one gives one update per switch.
			if (m_bLoading || !rdbChecked.Checked) return;
			ThingsHaveChanged = true;
		}

		private void rdbUnChecked_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_bLoading || !rdbUnChecked.Checked) return;
			ThingsHaveChanged = true;
		}

		private void rdbRandomlySet_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_bLoading || !rdbRandomlySet.Checked) return;
			ThingsHaveChanged = true;
		}

		private void rdbToggle_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_bLoading || !rdbToggle.Checked) return;
			ThingsHaveChanged = true;
		}



		private void menuShowElement_Click(object sender, System.EventArgs e)
		{
			CommonOTTView.ShowElement(m_myBaseStruct);
		}

		private void menuShowAllElements_Click(object sender, System.EventArgs e)
		{
			CommonOTTView.ShowAllHtmlElements(m_myBaseStruct);
		}

		private void menuChangeElement_Click(object sender, System.EventArgs e)
		{
			// Returns when no new element was chosen. Otherwise the action is rebuilt with the new
			// struct, then redisplayed.
			if (!CommonOTTView.ChangeHtmlElement(this,ref m_myBaseStruct, pnlHolder,picbImageDisplay,true)) return;
			
			//Now fix the action.
			UpdateAction();
			SetDisplayAccordingToAction();
			// SetDisplayAccordingToAction cleared the flag, so setting it again rebuilds the
			// action and marks the edit as unsaved.
			ThingsHaveChanged = true;
			// Toggling TopMost brings the form back in front after element selection.
			TopMost = true;
			TopMost = false;
		}
	

		private void ShowingMenu_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{		
				// Show all elements is enabled only when more than one identical element exists.
				if (m_myBaseStruct != null && m_myBaseStruct.TotalIdenticalIndex > 1)
					this.menuShowAllElements.Enabled = true;
				else
					this.menuShowAllElements.Enabled = false;

				menuImage.Show((Control)sender, new Point(e.X, e.Y));
			}
		}
		private void menuCopy_Click(object sender, System.EventArgs e)
		{
			if (m_myBaseStruct == null) return;
			// Copies the element as XML text, which Paste can parse back.
			ClipboardClass.SetData(m_myBaseStruct.Xml);
		}

		private void menuPaste_Click(object sender, System.EventArgs e)
		{
			string sVal = "";
			sVal = ClipboardClass.GetData();
			// A null clipboard value, a null struct or a parse exception leaves the form
			// unchanged.
			if (sVal == null) return;

			HtmlElementStruct.BASE tempStruct = null;
			try
			{
				tempStruct =  HtmlElementStruct.CreateStruct(sVal);
				if (tempStruct == null) return;
			}
			catch 
			{
				return;
			}
      
			m_myBaseStruct = tempStruct;
			// The pasted struct is kept because m_myBaseStruct is no longer null. Setting the flag
			// afterwards rebuilds the action with it and marks the edit unsaved.
			SetDisplayAccordingToAction();
			ThingsHaveChanged = true;
		}


		private void frmCheckable_Move(object sender, System.EventArgs e)
		{
			// Keeps the detailed view placed beside this form as it moves or resizes.
			Globals.SetDetailLocation(this);		
		}

		private void frmCheckable_Resize(object sender, System.EventArgs e)
		{
			Globals.SetDetailLocation(this);
		}
		private void g_myDetailedView_VisibleChanged(object sender, EventArgs e)
		{
			// Feeds the view's visibility back so the button state matches it.
			DetailViewVisable = Globals.g_myDetailedView.Visible;
		}

		
	}
}
