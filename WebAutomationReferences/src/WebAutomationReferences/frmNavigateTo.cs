/*
 * Provides a reusable dialog that edits a NavigateTo action on a script tree node, taking the URL
 * either from literal text or from a variable. LoadAction reads the TreeViewStruct in the node's
 * Tag, creates its ActionC if absent, and fills the radio buttons, link label and list view from
 * the base function's first variable. Each user edit sets ThingsHaveChanged, whose setter at once
 * rebuilds the action's function list, retitles the node and reloads the shared detailed view.
 * Closing only hides the form and reports the result through CustomFormClosed_Event.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ElroLor.CalriRen;
using ElroLor.TelnoTro;
using ElroLor;
using Buttons;
using Common;


namespace WebAutomationReferences
{
	public class frmNavigateTo : Form
	{
		/// <summary>
		/// Raised by the Closing handler with ReturnDialogResult and the loaded tree node, unless
		/// CloseQuietly is true.
		/// </summary>
		public event CustomFormClosed_EventHandler	CustomFormClosed_Event;
		
		private Buttons.Button		btnDetailView;
		private Buttons.Button		btnOK;
		private Buttons.Button		btnCancel;
		private Label				label1;
		private LinkLabel			lnkVariable;
		private RadioButton			rdbtnVariable;
		private RadioButton			rdbtnText;
		private Label				lblVariable;
		private Label				lblText;
		private ElroLor.TelnoTro.ListView	lstvText;
		private Panel				panel1;
		
		ActionC						m_ActionC			= null;
		/// <summary>
		/// True while SetDisplayAccordingToAction fills the controls; UpdateAction and the radio
		/// button handlers return early so that filling is not counted as an edit.
		/// </summary>
		bool						m_bLoading			= false;
		/// <summary>
		/// When true, closing neither asks about unsaved changes nor raises CustomFormClosed_Event;
		/// LoadAction sets it back to false.
		/// </summary>
		bool						m_bCloseQuietly		= false;
		FunctionC					m_functionC			= null;
		/// <summary>
		/// Stays Cancel unless OK closed the form; LoadAction resets it on every load.
		/// </summary>
		DialogResult				ReturnDialogResult	= DialogResult.Cancel;
		TreeViewStruct				m_myTreeViewStruct	= null;
		bool						m_bThingsHaveChanged	= false;
		bool						m_bDetailViewVisable	= false;
		/// <summary>
		/// The value under edit; after a load it is the base function's Variables[0], and
		/// UpdateAction adds it to the rebuilt action.
		/// </summary>
		ValueStruct					m_ValueStruct = null;
		ElroLor.CalriRen.TreeNode	m_treeNode = null;

		private System.ComponentModel.Container components = null;

		public frmNavigateTo()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// SetText wraps plain text in StringDesc and renames DescriptiveText to LocalDesc, so
			// both styles must be registered before any text is shown.
			lstvText.AddStyle("LocalDesc", Color.Blue, this.BackColor, new Font("Verdana", 8.25f, FontStyle.Italic|FontStyle.Underline), Cursors.Hand);
			lstvText.AddStyle("StringDesc", Color.Blue, this.BackColor, new Font("Verdana", 8.25f, FontStyle.Underline), Cursors.Hand);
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

		#region Windows Form Designer generated code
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
			this.lnkVariable = new System.Windows.Forms.LinkLabel();
			this.rdbtnVariable = new System.Windows.Forms.RadioButton();
			this.rdbtnText = new System.Windows.Forms.RadioButton();
			this.lblText = new System.Windows.Forms.Label();
			this.lblVariable = new System.Windows.Forms.Label();
			this.lstvText = new ElroLor.TelnoTro.ListView();
			this.panel1 = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// btnDetailView
			// 
			this.btnDetailView.Anchor = ( (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left) );
			this.btnDetailView.BackColor = System.Drawing.Color.Transparent;
			this.btnDetailView.Font = new System.Drawing.Font("Verdana", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ( (Byte)(0) ));
			this.btnDetailView.Location = new System.Drawing.Point(4, 76);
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
			this.btnOK.Anchor = ( (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right) );
			this.btnOK.BackColor = System.Drawing.Color.Transparent;
			this.btnOK.ButtonSize = Buttons.enSize.Medium;
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ( (Byte)(0) ));
			this.btnOK.Location = new System.Drawing.Point(416, 76);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(59, 28);
			this.btnOK.State = Buttons.enButtonState.Normal;
			this.btnOK.TabIndex = 29;
			this.btnOK.text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ( (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right) );
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.ButtonSize = Buttons.enSize.Medium;
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ( (Byte)(0) ));
			this.btnCancel.Location = new System.Drawing.Point(480, 76);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(59, 28);
			this.btnCancel.State = Buttons.enButtonState.Normal;
			this.btnCancel.TabIndex = 30;
			this.btnCancel.text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Verdana", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ( (Byte)(0) ));
			this.label1.Location = new System.Drawing.Point(8, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(264, 16);
			this.label1.TabIndex = 33;
			this.label1.Text = "Set the URL:";
			// 
			// lnkVariable
			// 
			this.lnkVariable.Anchor = ( (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right) );
			this.lnkVariable.Location = new System.Drawing.Point(203, 49);
			this.lnkVariable.Name = "lnkVariable";
			this.lnkVariable.Size = new System.Drawing.Size(331, 16);
			this.lnkVariable.TabIndex = 56;
			this.lnkVariable.TabStop = true;
			this.lnkVariable.Text = "Variable";
			this.lnkVariable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkVariable_LinkClicked);
			// 
			// rdbtnVariable
			// 
			this.rdbtnVariable.Location = new System.Drawing.Point(8, 48);
			this.rdbtnVariable.Name = "rdbtnVariable";
			this.rdbtnVariable.Size = new System.Drawing.Size(208, 16);
			this.rdbtnVariable.TabIndex = 55;
			this.rdbtnVariable.Text = "Set text based off this variable";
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
			this.lblText.Location = new System.Drawing.Point(392, 18);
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
			this.lstvText.Anchor = ( (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right) );
			this.lstvText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lstvText.DefaultBackColor = System.Drawing.Color.White;
			this.lstvText.DefaultFont = new System.Drawing.Font("Verdana", 8.25f);
			this.lstvText.DefaultSelectedColor = System.Drawing.Color.FromArgb(((Byte)(49)), ((Byte)(106)), ((Byte)(197)));
			this.lstvText.DropMarker = 48;
			this.lstvText.DropMarkerArrowsColor = System.Drawing.Color.Black;
			this.lstvText.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
			this.lstvText.DropMarkerColor = System.Drawing.Color.Gray;
			this.lstvText.DropMarkerInvalidColor = System.Drawing.Color.Red;
			this.lstvText.DropMarkerLeftArrow = 48;
			this.lstvText.DropMarkerRightArrow = 24;
			this.lstvText.FullRowSelect = true;
			this.lstvText.Location = new System.Drawing.Point(151, 19);
			this.lstvText.MouseOverPreSelect = false;
			this.lstvText.Name = "lstvText";
			this.lstvText.PreSelectColor = System.Drawing.Color.FromArgb(((Byte)(255)), ((Byte)(228)), ((Byte)(181)));
			this.lstvText.Selectable = false;
			this.lstvText.SelectedIndex = -1;
			this.lstvText.SelectedItem = null;
			this.lstvText.ShowAsInvalidDropZone = false;
			this.lstvText.ShowDragBar = false;
			this.lstvText.ShowDropMarker = false;
			this.lstvText.ShowMarkersColumn = false;
			this.lstvText.Size = new System.Drawing.Size(382, 16);
			this.lstvText.SmallImageList = null;
			this.lstvText.TabIndex = 60;
			this.lstvText.ViewablePoint = new System.Drawing.Point(0, 0);
			this.lstvText.Click += new ElroLor.TelnoTro.Click_EventHandler(this.lstvText_Click);
			// 
			// panel1
			// 
			this.panel1.Anchor = ( (AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
				| AnchorStyles.Right)) );
			this.panel1.BackColor = System.Drawing.Color.DimGray;
			this.panel1.Location = new System.Drawing.Point(0, 71);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(550, 2);
			this.panel1.TabIndex = 61;
			// 
			// frmNavigateTo
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(544, 110);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lblText);
			this.Controls.Add(this.lstvText);
			this.Controls.Add(this.lblVariable);
			this.Controls.Add(this.rdbtnText);
			this.Controls.Add(this.lnkVariable);
			this.Controls.Add(this.rdbtnVariable);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnDetailView);
			this.Font = new System.Drawing.Font("Verdana", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximumSize = new System.Drawing.Size(3000, 136);
			this.MinimumSize = new System.Drawing.Size(552, 136);
			this.Name = "frmNavigateTo";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = " Set the URL";
			this.Resize += new System.EventHandler(this.frmSetText_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmSetText_Closing);
			this.Load += new System.EventHandler(this.frmSetText_Load);
			this.Move += new System.EventHandler(this.frmSetText_Move);
			this.ResumeLayout(false);

		}
		#endregion
		public bool DetailViewVisable
		{
			get 
			{
				return m_bDetailViewVisable;
			}
			set 
			{
				m_bDetailViewVisable = value;

				Globals.g_myDetailedView.Visible = m_bDetailViewVisable;

				if(m_bDetailViewVisable)
				{
					btnDetailView.State = enButtonState.MouseDown;
					Globals.g_myDetailedView.Show();
					Globals.SetDetailLocation(this);
					// While the view is shown, its VisibleChanged handler copies the view's
					// visibility back into this property, so hiding the view elsewhere also resets
					// the button.
					Globals.g_myDetailedView.VisibleChanged += new EventHandler(g_myDetailedView_VisibleChanged);
				}
				else
				{
					btnDetailView.State = enButtonState.Normal;
					Globals.g_myDetailedView.Hide();
					Globals.g_myDetailedView.VisibleChanged -= new EventHandler(g_myDetailedView_VisibleChanged);
				}
			}
		}

		public bool CloseQuietly
		{
			get { return m_bCloseQuietly; }
			set { m_bCloseQuietly = value; }
		}

		public bool LoadAction(ElroLor.CalriRen.TreeNode treeNode)
		{
			m_treeNode = treeNode;
			// The same form instance is reused, so per-load state is cleared here.
			CloseQuietly = false; //reset it
			ReturnDialogResult = DialogResult.Cancel;


			// Get the actionC class for the xmlNode for this treeNode.
			m_myTreeViewStruct = (TreeViewStruct)treeNode.Tag;
			if (m_myTreeViewStruct == null)
			{
				return false;
			}
			if (m_myTreeViewStruct.actionC == null)
			{
				// Created on demand and stored back on the struct, so later loads of the same node
				// reuse it.
				m_myTreeViewStruct.actionC = new ActionC(m_myTreeViewStruct.scriptMgr, m_myTreeViewStruct.xmlNode);
			}
			m_ActionC = m_myTreeViewStruct.actionC;
			return SetDisplayAccordingToAction();
		}

		/// <summary>
		/// Builds display markup for the action. For example, a variable-mode value named url gives
		/// the NavigateTo function span followed by a Variable-styled span holding url; an unnamed
		/// variable gives NotSet; a null action gives null.
		/// </summary>
		public string ActionDescription(ActionC myActionC)
		{
			if (myActionC == null)
			{
				return null;
			}
			FunctionC functionC = myActionC.BaseFunction;

			string				strValueForDisplay = "";

			if (functionC.Variables[0].Extract)
			{
				if (functionC.Variables[0].VariableName.Length > 0)
				{
					strValueForDisplay = "<Font Style=\"Variable\">" + functionC.Variables[0].VariableName + "</Font> ";
				}
				else
				{
					strValueForDisplay = "NotSet";
				}
			}
			else
			{
				string				strURLReadOnly = "";

				// Alt holds the escaped Alt value only when Format is non-empty; otherwise it is
				// an empty string.
				if (functionC.Variables[0].Format.Length > 0)
				{
					strURLReadOnly = Common.XmlHelper.XmlSafeStr(functionC.Variables[0].Alt);
				}

				strValueForDisplay = "<Font Style=\"" + functionC.Variables[0].Style + "\" Alt=\"" + strURLReadOnly + "\">" + 
						Common.XmlHelper.XmlSafeStr(CommonOTTView.DisplayString(functionC.Variables[0].Text, 50)) + "</Font>";
			}

			return "<Font Style=\"Function\">NavigateTo</Font> " + strValueForDisplay;
		}

		private void frmSetText_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Asks only when an edit is pending and the close is not quiet; answering No cancels
			// the close and leaves the form open.
			if (CloseQuietly == false && ThingsHaveChanged)
			{
				if(MessageBox.Show("Any changes made to this criteria are not yet saved. \r\n\r\nDo you really want to discard these changes?", "Ixmerio Functional Tester", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
				{
					e.Cancel = true;
					return;
				}
			}
			DetailViewVisable = false;

			// hide this form, but don't allow it to actually close.
			this.Hide();
			// Cancelling keeps the form alive for the next LoadAction; the detail view was already
			// hidden above.
			e.Cancel = true;

			// Listeners learn of the close only when CloseQuietly is false. ReturnDialogResult is
			// OK only when the OK button closed the form.
			if (CloseQuietly == false && CustomFormClosed_Event != null)
			{
				CustomFormClosed_Event(ReturnDialogResult, m_treeNode);
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Clearing the flag first stops the Closing handler from asking; the action was
			// already updated as each edit was made.
			ThingsHaveChanged = false;
			ReturnDialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			ReturnDialogResult = DialogResult.Cancel;
			this.Close();		
		}

		private void btnDetailView_Click(object sender, System.EventArgs e)
		{
			// Shows the detail view when the button is in the MouseDown state at click time,
			// otherwise hides it.
			if(btnDetailView.State == enButtonState.MouseDown)
				DetailViewVisable = true;
			else
				DetailViewVisable = false;			
		}

		private bool SetDisplayAccordingToAction()
		{
			m_bLoading = true;

			SetFormToDefaults();

			m_functionC = m_myTreeViewStruct.actionC.BaseFunction;
			// Returns false when the action has no base function or it is not NavigateTo; the
			// controls then keep their defaults.
			if (m_functionC == null || m_functionC.FunctionName != Globals.BuiltInFunctions.NavigateTo.FunctionName)
			{
				return false;
			}

			m_ValueStruct = m_functionC.Variables[0];

			// Extract marks variable mode; otherwise the value's Text is shown in the list view.
			if (m_ValueStruct.Extract)
			{
				rdbtnVariable.Checked = true;
				SetVariable(m_ValueStruct);
			}
			else
			{
				SetText(m_ValueStruct.Text);
			}
			// Setting false does not call UpdateAction, so loading never rewrites the action.
			ThingsHaveChanged = false;

			m_bLoading = false;

			Globals.g_myDetailedView.LoadAction(m_treeNode);
			
			return true;
		}

		private void UpdateAction()
		{
			if (m_bLoading)
				return;

			// Clear m_ActionC.Functions
			m_ActionC.Functions.Clear();

			// The value is passed through ConvertValueStructFromExtractToLocal before being
			// stored, because lnkVariable_LinkClicked may have set Extract on it.
			if (rdbtnText.Checked)
			{
				CommonOTTView.ConvertValueStructFromExtractToLocal(m_ValueStruct);
			}
			m_ActionC.Functions.Add(Globals.BuiltInFunctions.NavigateTo, m_ValueStruct);

			m_ActionC.UpdateGenericTitle();
			m_treeNode.Text = m_ActionC.Title;

			// Force the treeView to fully redraw.  If the text is shorter then it prevously was, and you don't
			// do this refresh it will look like we didn't do the ReDraw..
			m_treeNode.TreeView.Refresh();
			Globals.g_myDetailedView.LoadAction(m_treeNode);
		}



		private void SetFormToDefaults()
		{
			// SetVariable(null) clears m_ValueStruct, resets the link text and checks the variable
			// button, so the text button is checked afterwards to make text the default.
			SetVariable(null);
			
			rdbtnText.Checked = true;
		}

		private void frmSetText_Move(object sender, EventArgs e)
		{
			Globals.SetDetailLocation(this);			
		}

		private void g_myDetailedView_VisibleChanged(object sender, EventArgs e)
		{
			DetailViewVisable = Globals.g_myDetailedView.Visible;	
		}

		private void frmSetText_Resize(object sender, EventArgs e)
		{
			Globals.SetDetailLocation(this);					
		}

		private void lnkVariable_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			VariableList myVariableList = new VariableList();

			rdbtnVariable.Checked = true;

			// A new System.String value is created when none exists, and Extract is set so the
			// variable list edits it as a variable.
			if (m_ValueStruct == null)
			{
				m_ValueStruct = new ValueStruct("System.String", null);
			}
			m_ValueStruct.Extract = true;

			myVariableList.LoadLastValue(m_myTreeViewStruct.scriptMgr, m_ValueStruct, false);
			myVariableList.Owner = null;
			myVariableList.Owner = this;
			myVariableList.ShowDialog();
			// Only an OK result replaces the value and marks a change, which pushes the chosen
			// variable into the action.
			if (myVariableList.Return == DialogResult.OK)
			{
				SetVariable(myVariableList.Value);
				ThingsHaveChanged = true;
			}
			myVariableList.Dispose();
		}

		private void SetVariable(ValueStruct value)
		{
			m_ValueStruct = value;

			rdbtnVariable.Checked = true;

			if (m_ValueStruct != null && m_ValueStruct.VariableName.Length > 0)
			{
				lnkVariable.Text = m_ValueStruct.VariableName;
			}
			else
			{
				lnkVariable.Text = "Variable";
			}
			AdjustText(lnkVariable, lblVariable);
		}

		private void AdjustText(ElroLor.TelnoTro.ListView lnkLabel, Label lblText)
		{
			int					intWidth;
			Graphics			gfx = null;
			gfx = lnkLabel.CreateGraphics();
			// Measures only the visible text between the markup's first '>' and '<'. For example,
			// a measured width of 120.4 gives (int)120.4 + 3 = 123, so with the list view at Left
			// 151 the label moves to 274.
			intWidth = (int)gfx.MeasureString(Common.Parser.GetBetween(0, lnkLabel.Items[0].Text, ">", "<"), lnkLabel.Font).Width + 3;
			lblText.Left = lnkLabel.Left + intWidth;
		}

		private void AdjustText(LinkLabel lnkLabel, Label lblText)
		{
			int					intWidth;
			Graphics			gfx = null;

			gfx = lnkLabel.CreateGraphics();

			// Places the label 3 pixels past the end of the link's text, so it follows the link as
			// the variable name grows or shrinks.
			intWidth = (int)gfx.MeasureString(lnkLabel.Text, lnkLabel.Font).Width + 3;
			lblText.Left = lnkLabel.Left + intWidth;
		}

		private void rdbtnVariable_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_bLoading)
				return;

			// Both buttons raise CheckedChanged on a switch; only the newly checked one counts as
			// an edit.
			if(rdbtnVariable.Checked)
				ThingsHaveChanged = true;
		}

		private void rdbtnText_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_bLoading)
				return;
		
			if(rdbtnText.Checked)
				ThingsHaveChanged = true;
		}

		private void lblVariable_Click(object sender, System.EventArgs e)
		{
			// The handler ignores its arguments, so nulls are passed.
			lnkVariable_LinkClicked(null, null);
		}

		private void frmSetText_Load(object sender, System.EventArgs e)
		{
			lstvText.BackColor = this.BackColor;
			lstvText.ScrollBars = false;
		}

		private void lblText_Click(object sender, System.EventArgs e)
		{
			EditText();
		}

		private void lstvText_Click(object sender, System.EventArgs e, OTTEventArgs ottEventArgs, ref bool Cancel)
		{
			EditText();
		}

		private void EditText()
		{
			rdbtnText.Checked = true;

			// The text is redisplayed and a change recorded only when EditValueStruct returns
			// true.
			if (CommonOTTView.EditValueStruct(m_functionC, m_ValueStruct.type, "0"))
			{
				SetText(m_ValueStruct.Text);
				ThingsHaveChanged = true;
			}
		}

		private void SetText(string strText)
		{
			// Text with no '>' is treated as plain: for example, a bare URL is escaped and wrapped
			// in a StringDesc span, while text that already holds markup is used as it is.
			if(strText.IndexOf(">") == -1)
				strText = "<Font Style=\"StringDesc\">" + Common.XmlHelper.XmlSafeStr(strText) + "</Font>";
			lstvText.ScrollBars = false;
			lstvText.Items.Clear();
			lstvText.Items.Add(strText.Replace("DescriptiveText", "LocalDesc"));
			// For some reason the Items.Insert(0, "");
			// will not take the backcolors of the control..
			lstvText.Items[0].BackColor = this.BackColor;
			AdjustText(lstvText, lblText);
		}

		bool ThingsHaveChanged
		{
			get { return m_bThingsHaveChanged; }
			set 
			{ 
				// Every true set calls UpdateAction, even when the flag is already true, and this
				// happens before the flag is stored.
				if (value == true)
				{
					UpdateAction();
				}
				m_bThingsHaveChanged = value; 
			}
		}
	}
}
