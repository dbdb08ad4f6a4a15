/*
 * Edits a SetText step attached to a script tree node: it finds the target HTML element and the
 * value to type into it, and lets the user set that value as literal text or as a variable.
 * LoadAction reads the node's TreeViewStruct and makes sure an ActionC exists.
 * SetDisplayAccordingToAction then reads the element from the FindHtmlElm function and the value
 * from argument 1 of the SetText function, and lays the form out for that element. The two radio
 * buttons swap the value struct's fields with cached copies, so switching back restores the
 * earlier choice. Setting ThingsHaveChanged to true rebuilds the action, the tree node title and
 * the shared detailed view, but not while m_bLoading is set. Closing only hides the form and
 * raises CustomFormClosed_Event, so the same instance is reloaded for the next node.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using Common;
using ElroLor.TelnoTro;
using ElroLor.CalriRen;

namespace WebAutomationReferences
{
	public class frmSetText : System.Windows.Forms.Form
	{
		/// <summary>
		/// Raised from the Closing handler with ReturnDialogResult and the edited tree node, unless
		/// CloseQuietly is set.
		/// </summary>
		public event CustomFormClosed_EventHandler CustomFormClosed_Event;


		#region variables

		/// <summary>
		/// Caches the text-mode obj and Format while variable mode is selected, so
		/// rdbtnText_CheckedChanged can put them back.
		/// </summary>
		private object m_TextObj = null; 
		private string m_TextFormat = null; 
		/// <summary>
		/// These three hold the variable-mode name, format and array location while text mode is
		/// selected, for rdbtnVariable_CheckedChanged to restore.
		/// </summary>
		private string m_strVariableName = null; 
		private string m_strVariableFormat = null; 
		private ValueStruct.enArrayLocation m_ArrayLocation = ValueStruct.enArrayLocation.None; 
		
		private ActionC m_ActionC = null;
		private bool m_bThingsHaveChanged = false;
		private bool m_bDetailViewVisable = false;
		/// <summary>
		/// While true, the change handlers and UpdateAction return early, so filling controls from
		/// code is not recorded as a user edit.
		/// </summary>
		private bool m_bLoading = false;
		/// <summary>
		/// Set when txtTextArea is typed in and cleared once its text is copied into m_ValueStruct
		/// on Leave.
		/// </summary>
		private bool m_bTextChanged = false;

		private bool m_bCloseQuietly = false;
		private ValueStruct m_ValueStruct;
		private FunctionC m_functionC = null;
		private HtmlElementStruct.BASE m_myBaseStruct = null;
		/// <summary>
		/// Only btnOK sets OK, and LoadAction resets it to Cancel for each node.
		/// </summary>
		private DialogResult ReturnDialogResult = DialogResult.Cancel;
		private TreeViewStruct m_myTreeViewStruct = null;
		private ElroLor.CalriRen.TreeNode m_treeNode = null;


		private System.Windows.Forms.PictureBox picbImageDisplay;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtTextArea;
		private System.Windows.Forms.Label lblSnapShot;
		private System.Windows.Forms.ContextMenu menuImage;
		private System.Windows.Forms.MenuItem menuChangeElement;
		private System.Windows.Forms.MenuItem menuShowElement;
		private System.Windows.Forms.MenuItem menuShowAllElements;
		private System.Windows.Forms.LinkLabel lnkVariable;
		private System.Windows.Forms.RadioButton rdbtnVariable;
		private System.Windows.Forms.RadioButton rdbtnText;
		private System.Windows.Forms.Label lblVariable;
		private System.Windows.Forms.Label lblText;
		private ElroLor.TelnoTro.ListView lstvText;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuCopy;
		private System.Windows.Forms.MenuItem menuPaste;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		#endregion

		
		/// <summary>
		/// Assigning true rebuilds the action through UpdateAction every time. Assigning false only
		/// clears the flag that Closing checks before warning about unsaved changes.
		/// </summary>
		private bool ThingsHaveChanged
		{
			get{return m_bThingsHaveChanged;}
			set
			{
				if (value == true)
					UpdateAction();
				m_bThingsHaveChanged = value;
			}
		}

		/// <summary>
		/// Keeps the detail button state and the shared detailed view in step. The handler is
		/// attached only while the view is shown, so closing the view elsewhere flows back here as
		/// false.
		/// </summary>
		public bool DetailViewVisable
		{
			get{return m_bDetailViewVisable;}
			set
			{
				m_bDetailViewVisable = value;
				Globals.g_myDetailedView.Visible = m_bDetailViewVisable;
				
				if (m_bDetailViewVisable)
				{
					btnDetailView.State = Buttons.enButtonState.Down;
					Globals.g_myDetailedView.Show();
					Globals.SetDetailLocation(this);
					Globals.g_myDetailedView.VisibleChanged +=new EventHandler(g_myDetailedView_VisibleChanged);
				}
				else
				{
					btnDetailView.State = Buttons.enButtonState.Normal;
					Globals.g_myDetailedView.Hide();
					Globals.g_myDetailedView.VisibleChanged -=new EventHandler(g_myDetailedView_VisibleChanged);
				}
			}

		}
		
	
		private System.Windows.Forms.Panel pnlHolder;
		private Buttons.Button btnDetailView;
		private Buttons.Button btnOK;
		private Buttons.Button btnCancel;

		public bool CloseQuietly
		{
			get{return m_bCloseQuietly;}
			set{m_bCloseQuietly = value;}
		}
		
		/// <summary>
		/// Returns false when the node or its Tag is null. Otherwise it returns whatever
		/// SetDisplayAccordingToAction returns. m_myBaseStruct is cleared first, so the element is
		/// re-read from the action rather than kept from the previous node.
		/// </summary>
		public bool LoadAction(ElroLor.CalriRen.TreeNode treeNode)
		{
			m_myBaseStruct = null;
			if (treeNode == null)
				return false;
			
			// Clears the cached radio-swap values so nothing from the previous node is restored
			// into this one.
			ResetDefaults();
			m_treeNode = treeNode;
			CloseQuietly = false;
			ReturnDialogResult = DialogResult.Cancel;

			m_myTreeViewStruct = (TreeViewStruct)treeNode.Tag;
			if (m_myTreeViewStruct == null)
				return false;

			// The action is created once and stored back on the node's struct, so later loads of
			// the same node reuse it.
			if (m_myTreeViewStruct.actionC == null)
				m_myTreeViewStruct.actionC = new ActionC(m_myTreeViewStruct.scriptMgr, m_myTreeViewStruct.xmlNode);
			
			m_ActionC = m_myTreeViewStruct.actionC;
			

			return SetDisplayAccordingToAction();
		}

		public void ResetDefaults()
		{
			m_TextObj = null;
			m_TextFormat = null;
			m_strVariableName = null; 
			m_strVariableFormat = null; 
			m_ArrayLocation = ValueStruct.enArrayLocation.None; 
		}

		public frmSetText()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			lstvText.AddStyle("LocalDesc",Color.Blue,this.BackColor,new Font("Verdana", 8.25f, System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline), Cursors.Hand);
			lstvText.AddStyle("StringDesc",Color.Blue,this.BackColor,new Font("Verdana", 8.25f, System.Drawing.FontStyle.Underline), Cursors.Hand);
		}

		/// <summary>
		/// Builds the markup line for a SetText action: the word SetText, the element, then either
		/// the variable name or the escaped display text, then the element type. Returns null when
		/// the action or its element is null. In variable mode an empty name shows as NotSet. The
		/// Alt attribute is filled only when the value has a non-empty Format.
		/// </summary>
		public string ActionDescription(ActionC myActionC)
		{
			#region Local Vars
			string strReturn = null;
			string strDesc = null;
			string strAlt = "";
			FunctionC functionC = null;
			#endregion
			if (myActionC == null)
				return null;

			functionC = myActionC.BaseFunction;
			HtmlElementStruct.BASE objBase = myActionC.BaseHtmlStuct;
			if (objBase == null)
				return null;

			string strElementDesc = objBase.TypeDescription;
			if (functionC.Variables[1].Extract)
			{
				string strVariableDesc = "NotSet";
				if (functionC.Variables[1].VariableName.Length > 0)
					strVariableDesc = "<Font Style=\"Variable\">" + functionC.Variables[1].VariableName +"</Font>";

				strDesc = "<Font Style=\"HtmlElm\">" + HtmlElementStruct.GenericDesc(objBase) + "</Font> " + 
					strVariableDesc +" <Font Style=\"HtmlElmType\">"+strElementDesc+"</Font>";
			}
			else
			{
				if (functionC.Variables[1].Format.Length > 0)
					strAlt = XmlHelper.XmlSafeStr(functionC.Variables[1].Alt);
				
				strDesc = "<Font Style=\"HtmlElm\">" + HtmlElementStruct.GenericDesc(objBase) + "</Font> <Font Style=\"" + 
					functionC.Variables[1].Style + "\" Alt=\""+strAlt+"\">" + XmlHelper.XmlSafeStr(CommonOTTView.DisplayString(functionC.Variables[1].Text)) + 
					"</Font> <Font Style=\"HtmlElmType\">"+strElementDesc+"</Font>";
			}
			strReturn = "<Font Style=\"Function\">SetText</Font> " + strDesc;
			return strReturn;
		}

		#region Foo's
		
		/// <summary>
		/// Warns only when the close is not quiet and changes are pending; answering No keeps the
		/// form open. In every other case the close is cancelled after hiding, so the form instance
		/// stays alive for reuse.
		/// </summary>
		private void frmSetText_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!CloseQuietly && ThingsHaveChanged)
			{
				if (DialogResult.No == MessageBox.Show("Any changes made to this criteria are not yet saved. \r\n\r\nDo you really want to discard these changes?", "Ixmerio Functional Tester",MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
				{
					e.Cancel = true;
					return;
				}
			}
			DetailViewVisable = false;
			Hide();
			e.Cancel = true;
			if (!CloseQuietly && CustomFormClosed_Event != null)
				CustomFormClosed_Event(ReturnDialogResult, m_treeNode);
		}
		
		/// <summary>
		/// Copies typed text that has not yet been committed by Leave. It then clears whichever
		/// field the chosen mode does not use: obj in variable mode, VariableName in text mode.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (m_bTextChanged)
			{
				m_ValueStruct.obj = txtTextArea.Text;
				ThingsHaveChanged = true;
			}

			if (m_ValueStruct.Extract)
				m_ValueStruct.obj = null;
			else
				m_ValueStruct.VariableName = null;
			
			// Cleared after the rebuild so the Closing prompt does not appear for changes just
			// accepted.
			ThingsHaveChanged = false;
			ReturnDialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			ReturnDialogResult = DialogResult.Cancel;
			Close();
		}

		private void btnDetailView_Click(object sender, System.EventArgs e)
		{
			// The button's own State decides whether the detail view is shown or hidden.
			if (btnDetailView.State == Buttons.enButtonState.Down)
				DetailViewVisable = true;
			else
				DetailViewVisable = false;
		}
		#endregion
		
		/// <summary>
		/// Returns false when the first function whose FunctionType is "None" is not FindHtmlElm,
		/// or when the base function is not SetText. Otherwise it fills the controls, repositions
		/// them, and returns true.
		/// </summary>
		private bool SetDisplayAccordingToAction()
		{
			#region Local Vars
			string strText = "";
			FunctionC functionC = null;
			#endregion
			
			m_bLoading = true;
			
			for(int t=0; t<m_myTreeViewStruct.actionC.Functions.Count; t++)
				if (m_myTreeViewStruct.actionC.Functions[t].FunctionType == "None")
				{
					functionC = m_myTreeViewStruct.actionC.Functions[t];
					break;
				}
			
			if (functionC != null && functionC.FunctionName != Globals.BuiltInFunctions.FindHtmlElm.FunctionName)
				return false;
			
			// Skipped when the element was just replaced by Change element or Paste, so the new
			// element is not overwritten by the one stored in the action.
			if (m_myBaseStruct == null)
			{
				// The element is the first variable whose type string names the nested BASE class.
				for(int t=0; t<functionC.Variables.Count; t++)
					if (functionC.Variables[t].type == "WebAutomationReferences.HtmlElementStruct+BASE")
					{
						m_myBaseStruct = (HtmlElementStruct.BASE)functionC.Variables[t].obj;
						break;
					}
			}
			
			m_functionC = m_myTreeViewStruct.actionC.BaseFunction;
			if (m_functionC != null && m_functionC.FunctionName != Globals.BuiltInFunctions.SetText.FunctionName)
				return false;
						
			CommonOTTView.RefreshImageDisplay(m_myBaseStruct, pnlHolder,picbImageDisplay);
			
			m_ValueStruct = m_functionC.Variables[1];

			// In variable mode the box shows the element's current Value. In text mode a TEXTAREA
			// shows the stored obj and any other element shows the value's Text.
			if (m_ValueStruct.Extract)
			{
				rdbtnVariable.Checked = true;
			
				if (m_myBaseStruct.TagName == "TEXTAREA")
					strText = ((HtmlElementStruct.TEXTAREA)m_myBaseStruct).Value;
				else
					strText = ((HtmlElementStruct.INPUT)m_myBaseStruct).Value;
			}
			else
			{
				rdbtnText.Checked = true;
				if (m_myBaseStruct.TagName == "TEXTAREA")
					strText = (string)m_ValueStruct.obj;
				else
					strText = m_ValueStruct.Text;
			}

			// A TEXTAREA gets the multiline box; any other element gets the one-line list view
			// filled by SetText.
			if (m_myBaseStruct.TagName == "TEXTAREA")
			{
				txtTextArea.Visible = true;
				lstvText.Visible = false;
				lblText.Visible = false;
				
				txtTextArea.Text = strText;
			
			
				rdbtnVariable.Top = txtTextArea.Bottom + 3;
				lblVariable.Top = txtTextArea.Bottom + 4;
				lnkVariable.Top = txtTextArea.Bottom + 4;
			}
			else
			{
				txtTextArea.Visible = false;
				rdbtnText.Visible = true;
				lstvText.Visible = true;
				lblText.Visible = true;
				
				if (m_ValueStruct.Extract)
					SetText(null ,"");
				else
					SetText(m_ValueStruct.Text, m_ValueStruct.Alt);

				rdbtnVariable.Top = lstvText.Bottom + 2;
				lblVariable.Top = lstvText.Bottom + 2;
				lnkVariable.Top = lstvText.Bottom + 3;
			}

			// The panel moves to 16 pixels below the variable radio button while keeping its
			// bottom edge, because Height grows by the distance Top moved up. With the designer
			// sizes and a TEXTAREA, the radio button bottom is 76+3+16=95, so the panel top
			// becomes 111, newHeight is 80-111=-31, and the panel height goes from 71 to 40. Each
			// run works from the current positions, so repeating it changes nothing.
			int newHeight = pnlHolder.Top - (rdbtnVariable.Bottom + 16);
			
			lblSnapShot.Top = rdbtnVariable.Bottom + 1;
			pnlHolder.Top = rdbtnVariable.Bottom + 16;
			pnlHolder.Height += newHeight;
			
			// The form height then changes so the buttons sit 6 pixels below the panel.
			newHeight = btnDetailView.Top - (pnlHolder.Bottom + 6);
			btnDetailView.Top = pnlHolder.Bottom + 6;
			btnOK.Top = pnlHolder.Bottom + 6;
			btnCancel.Top = pnlHolder.Bottom + 6;
			
			Height -= newHeight;

			RefreshVariableDisplay();
			
			ThingsHaveChanged = false;

			m_bLoading = false;
			
			// Called after m_bLoading is cleared, so the detailed view reflects the fully loaded
			// action.
			Globals.g_myDetailedView.LoadAction(m_treeNode);

			return true;
		}

		/// <summary>
		/// Replaces all functions with FindHtmlElm on the element, then SetText taking the first
		/// function's RetStruct and the value struct. That order lets SetText act on the element
		/// that FindHtmlElm returns. The title it produces is then copied to the tree node.
		/// </summary>
		private void UpdateAction()
		{
			if (m_bLoading)
				return;
			
			m_ActionC.Functions.Clear();
			m_ActionC.Functions.Add(Globals.BuiltInFunctions.FindHtmlElm, new Object[]{m_myBaseStruct});
			
			m_ActionC.Functions.Add(Globals.BuiltInFunctions.SetText,new Object[]{m_ActionC.Functions[0].RetStruct,m_ValueStruct});
			m_ActionC.UpdateGenericTitle();
						
			m_treeNode.Text = m_ActionC.Title;
			m_treeNode.TreeView.Refresh();
			
			Globals.g_myDetailedView.LoadAction(m_treeNode);
		}
		
		private void pnlHolder_Resize(object sender, System.EventArgs e)
		{
			CommonOTTView.ChangeImageLocation(pnlHolder, picbImageDisplay);
		}

		/// <summary>
		/// Typing selects text mode, which fires the text radio handler's field swap, and leaves
		/// the edit pending until Leave or OK.
		/// </summary>
		private void txtTextArea_TextChanged(object sender, System.EventArgs e)
		{
			if (m_bLoading)
				return;

			rdbtnText.Checked = true;
			m_bTextChanged = true;
		}

		/// <summary>
		/// Commits the box text and rebuilds the action.
		/// </summary>
		private void txtTextArea_Leave(object sender, System.EventArgs e)
		{
			if (m_bLoading)
				return;

			m_ValueStruct.obj = txtTextArea.Text;
			m_bTextChanged = false;
			ThingsHaveChanged = true;
		}

		/// <summary>
		/// Keeps the detailed view placed relative to this form whenever it moves.
		/// </summary>
		private void frmSetText_Move(object sender, System.EventArgs e)
		{
			Globals.SetDetailLocation(this);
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
		/// When the helper returns true it has replaced m_myBaseStruct through the ref parameter.
		/// The reload then keeps that new element because it is non-null.
		/// </summary>
		private void menuChangeElement_Click(object sender, System.EventArgs e)
		{
		
			if (!CommonOTTView.ChangeHtmlElement(this, ref m_myBaseStruct, pnlHolder,picbImageDisplay, true))
				return;

			SetDisplayAccordingToAction();
			ThingsHaveChanged = true;
		}

		/// <summary>
		/// Shared by the panel and the picture box. Show all elements is enabled only when the
		/// element has more than one identical match.
		/// </summary>
		private void ShowingMenu_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				if (m_myBaseStruct != null && m_myBaseStruct.TotalIdenticalIndex > 1)
					menuShowAllElements.Enabled = true;
				else
					menuShowAllElements.Enabled = false;

				menuImage.Show((Control)sender,new Point(e.X, e.Y));
			}
		}

		private void menuCopy_Click(object sender, System.EventArgs e)
		{
			if (m_myBaseStruct == null)
				return;

			// Copies the element's Xml, which Paste can turn back into an element.
			ClipboardClass.SetData(m_myBaseStruct.Xml);
		}

		/// <summary>
		/// A null clipboard string or a failed parse leaves the current element unchanged.
		/// </summary>
		private void menuPaste_Click(object sender, System.EventArgs e)
		{	
			string strPaste = "";
			strPaste = ClipboardClass.GetData();
			if (strPaste == null)
				return;

			HtmlElementStruct.BASE newBaseStruct = HtmlElementStruct.CreateStruct(strPaste);
			if (newBaseStruct == null)
				return;

			m_myBaseStruct = newBaseStruct;
			SetDisplayAccordingToAction();
			ThingsHaveChanged = true;
		}

		/// <summary>
		/// Follows visibility changes of the detailed view made outside this form.
		/// </summary>
		private void g_myDetailedView_VisibleChanged(object sender, System.EventArgs e)
		{
			DetailViewVisable = Globals.g_myDetailedView.Visible;
		}

		
		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region InitializeComponent
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnDetailView = new Buttons.Button();
			this.btnOK = new Buttons.Button();
			this.btnCancel = new Buttons.Button();
			this.pnlHolder = new System.Windows.Forms.Panel();
			this.picbImageDisplay = new System.Windows.Forms.PictureBox();
			this.lblSnapShot = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txtTextArea = new System.Windows.Forms.TextBox();
			this.menuImage = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuChangeElement = new System.Windows.Forms.MenuItem();
			this.menuShowElement = new System.Windows.Forms.MenuItem();
			this.menuShowAllElements = new System.Windows.Forms.MenuItem();
			this.menuCopy = new System.Windows.Forms.MenuItem();
			this.menuPaste = new System.Windows.Forms.MenuItem();
			this.lnkVariable = new System.Windows.Forms.LinkLabel();
			this.rdbtnVariable = new System.Windows.Forms.RadioButton();
			this.rdbtnText = new System.Windows.Forms.RadioButton();
			this.lblText = new System.Windows.Forms.Label();
			this.lblVariable = new System.Windows.Forms.Label();
			this.lstvText = new ElroLor.TelnoTro.ListView();
			this.pnlHolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnDetailView
			// 
			this.btnDetailView.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnDetailView.BackColor = System.Drawing.Color.Transparent;
			this.btnDetailView.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnDetailView.Location = new System.Drawing.Point(8, 155);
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
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.BackColor = System.Drawing.Color.Transparent;
			this.btnOK.ButtonSize = Buttons.enSize.Small;
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnOK.Location = new System.Drawing.Point(240, 155);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(59, 28);
			this.btnOK.State = Buttons.enButtonState.Normal;
			this.btnOK.TabIndex = 29;
			this.btnOK.text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.ButtonSize = Buttons.enSize.Small;
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(303, 155);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(59, 28);
			this.btnCancel.State = Buttons.enButtonState.Normal;
			this.btnCancel.TabIndex = 30;
			this.btnCancel.text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// pnlHolder
			// 
			this.pnlHolder.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.pnlHolder.AutoScroll = true;
			this.pnlHolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlHolder.Controls.Add(this.picbImageDisplay);
			this.pnlHolder.Location = new System.Drawing.Point(8, 80);
			this.pnlHolder.Name = "pnlHolder";
			this.pnlHolder.Size = new System.Drawing.Size(354, 71);
			this.pnlHolder.TabIndex = 31;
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
			// lblSnapShot
			// 
			this.lblSnapShot.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSnapShot.Location = new System.Drawing.Point(12, 65);
			this.lblSnapShot.Name = "lblSnapShot";
			this.lblSnapShot.Size = new System.Drawing.Size(176, 16);
			this.lblSnapShot.TabIndex = 32;
			this.lblSnapShot.Text = "Snapshot of Html Element";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(264, 16);
			this.label1.TabIndex = 33;
			this.label1.Text = "Set the text of the below Html element:";
			// 
			// txtTextArea
			// 
			this.txtTextArea.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.txtTextArea.Location = new System.Drawing.Point(26, 16);
			this.txtTextArea.Multiline = true;
			this.txtTextArea.Name = "txtTextArea";
			this.txtTextArea.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtTextArea.Size = new System.Drawing.Size(336, 60);
			this.txtTextArea.TabIndex = 35;
			this.txtTextArea.Text = "You need to keep this at top most or else there will  be a problem with the radio " +
				"button";
			this.txtTextArea.TextChanged += new System.EventHandler(this.txtTextArea_TextChanged);
			this.txtTextArea.Leave += new System.EventHandler(this.txtTextArea_Leave);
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
			// lnkVariable
			// 
			this.lnkVariable.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lnkVariable.Location = new System.Drawing.Point(208, 49);
			this.lnkVariable.Name = "lnkVariable";
			this.lnkVariable.Size = new System.Drawing.Size(157, 16);
			this.lnkVariable.TabIndex = 56;
			this.lnkVariable.TabStop = true;
			this.lnkVariable.Text = "Not Set";
			this.lnkVariable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkVariable_LinkClicked);
			// 
			// rdbtnVariable
			// 
			this.rdbtnVariable.Location = new System.Drawing.Point(8, 48);
			this.rdbtnVariable.Name = "rdbtnVariable";
			this.rdbtnVariable.Size = new System.Drawing.Size(208, 16);
			this.rdbtnVariable.TabIndex = 55;
			this.rdbtnVariable.Text = "Set text based off this variable:";
			this.rdbtnVariable.CheckedChanged += new System.EventHandler(this.rdbtnVariable_CheckedChanged);
			// 
			// rdbtnText
			// 
			this.rdbtnText.Location = new System.Drawing.Point(8, 18);
			this.rdbtnText.Name = "rdbtnText";
			this.rdbtnText.Size = new System.Drawing.Size(152, 16);
			this.rdbtnText.TabIndex = 57;
			this.rdbtnText.Text = "Set the text with this:";
			this.rdbtnText.CheckedChanged += new System.EventHandler(this.rdbtnText_CheckedChanged);
			// 
			// lblText
			// 
			this.lblText.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblText.ForeColor = System.Drawing.Color.Gray;
			this.lblText.Location = new System.Drawing.Point(216, 18);
			this.lblText.Name = "lblText";
			this.lblText.Size = new System.Drawing.Size(144, 16);
			this.lblText.TabIndex = 58;
			this.lblText.Text = "(click for more options)";
			this.lblText.Click += new System.EventHandler(this.lblText_Click);
			// 
			// lblVariable
			// 
			this.lblVariable.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblVariable.ForeColor = System.Drawing.Color.Gray;
			this.lblVariable.Location = new System.Drawing.Point(256, 48);
			this.lblVariable.Name = "lblVariable";
			this.lblVariable.Size = new System.Drawing.Size(88, 16);
			this.lblVariable.TabIndex = 59;
			this.lblVariable.Text = "(click to edit)";
			this.lblVariable.Click += new System.EventHandler(this.lblVariable_Click);
			// 
			// lstvText
			// 
			this.lstvText.AltVisable = true;
			this.lstvText.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lstvText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lstvText.DefaultBackColor = System.Drawing.Color.White;
			this.lstvText.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
			this.lstvText.DefaultSelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(106)), ((System.Byte)(197)));
			this.lstvText.DropMarker = 48;
			this.lstvText.DropMarkerArrowsColor = System.Drawing.Color.Black;
			this.lstvText.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
			this.lstvText.DropMarkerColor = System.Drawing.Color.Gray;
			this.lstvText.DropMarkerInvalidColor = System.Drawing.Color.Red;
			this.lstvText.DropMarkerLeftArrow = 48;
			this.lstvText.DropMarkerRightArrow = 38;
			this.lstvText.Location = new System.Drawing.Point(151, 19);
			this.lstvText.MouseOverPreSelect = false;
			this.lstvText.Name = "lstvText";
			this.lstvText.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
			this.lstvText.ScrollBars = false;
			this.lstvText.Selectable = false;
			this.lstvText.SelectedIndex = -1;
			this.lstvText.SelectedItem = null;
			this.lstvText.ShowAsInvalidDropZone = false;
			this.lstvText.ShowMarkersColumn = false;
			this.lstvText.Size = new System.Drawing.Size(208, 16);
			this.lstvText.SmallImageList = null;
			this.lstvText.TabIndex = 60;
			this.lstvText.ViewablePoint = new System.Drawing.Point(0, 0);
			this.lstvText.Click += new ElroLor.TelnoTro.Click_EventHandler(this.lstvText_Click);
			// 
			// frmSetText
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(370, 189);
			this.Controls.Add(this.txtTextArea);
			this.Controls.Add(this.lblText);
			this.Controls.Add(this.lstvText);
			this.Controls.Add(this.lblVariable);
			this.Controls.Add(this.rdbtnText);
			this.Controls.Add(this.lnkVariable);
			this.Controls.Add(this.rdbtnVariable);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblSnapShot);
			this.Controls.Add(this.pnlHolder);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnDetailView);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MinimumSize = new System.Drawing.Size(378, 215);
			this.Name = "frmSetText";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = " Set the text";
			this.Resize += new System.EventHandler(this.frmSetText_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmSetText_Closing);
			this.Load += new System.EventHandler(this.frmSetText_Load);
			this.Move += new System.EventHandler(this.frmSetText_Move);
			this.pnlHolder.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		
		/// <summary>
		/// Keeps the detailed view placed relative to this form whenever it is resized.
		/// </summary>
		private void frmSetText_Resize(object sender, System.EventArgs e)
		{
			Globals.SetDetailLocation(this);
		}

		/// <summary>
		/// Selects variable mode first, so the cached variable fields are swapped in before the
		/// picker edits m_ValueStruct. Only an OK result refreshes the link and rebuilds the
		/// action.
		/// </summary>
		private void lnkVariable_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			VariableList frmVariableList = new VariableList();
			rdbtnVariable.Checked = true;
			frmVariableList.LoadLastValue(m_myTreeViewStruct.scriptMgr, m_ValueStruct, false);
			frmVariableList.Owner = null;
			frmVariableList.Owner = this;
			frmVariableList.ShowDialog(this);
			
			if (frmVariableList.Return == DialogResult.OK)
			{
				RefreshVariableDisplay();
				ThingsHaveChanged = true;
			}
			frmVariableList.Dispose();
		}

		/// <summary>
		/// Shows the variable name, or Not Set when it is empty, then moves the edit label to just
		/// after the link text.
		/// </summary>
		private void RefreshVariableDisplay()
		{
			if (m_ValueStruct != null && m_ValueStruct.VariableName.Length > 0)
				lnkVariable.Text = m_ValueStruct.VariableName;
			else
				lnkVariable.Text = "Not Set";

			AdjustText(lnkVariable, lblVariable);
		}

		/// <summary>
		/// Measures the visible text of item 0, taken between '&gt;' and '&lt;' of its Font markup.
		/// For "&lt;Font ...&gt;abc&lt;/Font&gt;" it measures "abc", and the label is placed that
		/// width plus 3 pixels to the right.
		/// </summary>
		private void AdjustText(ElroLor.TelnoTro.ListView lnkLabel, System.Windows.Forms.Label lblText)
		{
			System.Drawing.Graphics g = null;
			int newWidth;

			g = lnkLabel.CreateGraphics();
			newWidth = (int)g.MeasureString(Parser.GetBetween(0,lnkLabel.Items[0].Text,">","<"), lnkLabel.Font).Width + 3;
			lblText.Left = lnkLabel.Left + newWidth;
			lnkLabel.ScrollBars = false;
		}

		private void AdjustText(System.Windows.Forms.LinkLabel lnkLabel, System.Windows.Forms.Label lblText)
		{
			System.Drawing.Graphics g = null;
			int newWidth;

			g = lnkLabel.CreateGraphics();
			newWidth = (int)g.MeasureString(lnkLabel.Text, lnkLabel.Font).Width + 3;
			lblText.Left = lnkLabel.Left + newWidth;
			
		}

		/// <summary>
		/// Both radio buttons raise CheckedChanged, and only the one becoming checked does the
		/// swap. This one saves the text obj and format, then loads the cached variable fields.
		/// </summary>
		private void rdbtnVariable_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_bLoading == true)
				return;
			
			if (!rdbtnVariable.Checked)
				return; //Do not need to register a change here

			m_TextObj = m_ValueStruct.obj;
			m_TextFormat = m_ValueStruct.Format; 
			m_ValueStruct.obj = null; 
			m_ValueStruct.Extract = true; 
			m_ValueStruct.VariableName = m_strVariableName; 
			m_ValueStruct.Format = m_strVariableFormat; 
			m_ValueStruct.ArrayLocation = m_ArrayLocation; 
			ThingsHaveChanged = true;
		}

		/// <summary>
		/// The reverse swap: it saves the variable fields and clears them before converting the
		/// struct to a local value. It then restores the cached text obj and format, which are null
		/// if none were cached since ResetDefaults.
		/// </summary>
		private void rdbtnText_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_bLoading == true)
				return;
			
			if (!rdbtnText.Checked)
				return; //Do not need to register a change here

			m_strVariableName = m_ValueStruct.VariableName; 
			m_strVariableFormat = m_ValueStruct.Format; 
			m_ArrayLocation = m_ValueStruct.ArrayLocation; 
			m_ValueStruct.VariableName = null;
			m_ValueStruct.ArrayLocation = ValueStruct.enArrayLocation.None; 
			CommonOTTView.ConvertValueStructFromExtractToLocal(m_ValueStruct);
			m_ValueStruct.Extract = false;
			m_ValueStruct.obj = m_TextObj; 
			m_ValueStruct.Format = m_TextFormat; 
			ThingsHaveChanged = true;
		}

		/// <summary>
		/// The label opens the same variable picker as the link.
		/// </summary>
		private void lblVariable_Click(object sender, System.EventArgs e)
		{
			lnkVariable_LinkClicked(null,null);
		}

		/// <summary>
		/// Makes the list view blend with the form background.
		/// </summary>
		private void frmSetText_Load(object sender, System.EventArgs e)
		{
			lstvText.BackColor = this.BackColor;
		}

		private void lblText_Click(object sender, System.EventArgs e)
		{
			EditText();
		}

		private void lstvText_Click(object sender, System.EventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs,  ref bool Cancel)
		{
			EditText();	
		}

		/// <summary>
		/// Selects text mode, then edits the value through the helper, passing its type and its
		/// index in the SetText function's Variables as a string. Only a successful edit redraws
		/// the text and rebuilds the action.
		/// </summary>
		private void EditText()
		{
			rdbtnText.Checked = true;
			if (CommonOTTView.EditValueStruct(m_functionC, m_ValueStruct.type, m_functionC.Variables.IndexOf(m_ValueStruct).ToString()))
			{
				SetText(m_ValueStruct.Text, m_ValueStruct.Alt);
				ThingsHaveChanged = true;
			}
		}

		/// <summary>
		/// A null text shows the placeholder Click to Set. Text and alt are escaped and wrapped in
		/// the StringDesc style registered in the constructor, and the more-options label is then
		/// moved after it.
		/// </summary>
		private void SetText(string strText, string strAlt)
		{
			if (strText == null)
				strText = "Click to Set";
			string strUnformattedText = "<Font Style=\"StringDesc\" Alt=\""+XmlHelper.XmlSafeStr(strAlt)+"\">" + XmlHelper.XmlSafeStr(strText) + "</Font>";
			lstvText.Items.Clear();
			lstvText.Items.Add(strUnformattedText);
			lstvText.Items[0].BackColor = this.BackColor;

			AdjustText(lstvText, lblText);
		}
	}
}
