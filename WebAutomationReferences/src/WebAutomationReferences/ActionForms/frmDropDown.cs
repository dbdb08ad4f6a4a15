/*
 * Edits a tree node's action: a find-element function followed by one of the four SelectDropDown
 * variants. LoadAction takes the node's TreeViewStruct and creates its ActionC if none exists.
 * SetDisplayAccordingToAction then fills the controls while m_bLoading blocks the change handlers.
 * After loading, each user change sets ThingsHaveChanged to true, which calls UpdateAction.
 * UpdateAction rebuilds the action's function list, the node's title and the shared detail view at
 * once. Closing hides the form for reuse and reports the result through CustomFormClosed_Event.
 * ActionDescription builds the styled markup that describes the action.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using Common;

namespace WebAutomationReferences.ActionForms
{
	/// <summary>
	/// Editor for a drop-down action. One form serves the four SelectDropDown functions: by
	/// option text and/or value, by position, at random, and by the option of an element
	/// structure variable.
	/// </summary>
	public class frmDropDown : System.Windows.Forms.Form
	{
		public event CustomFormClosed_EventHandler CustomFormClosed_Event = null;

		private ActionC m_ActionC = null;
		/// <summary>
		/// True while controls are filled from the action. Change handlers and UpdateAction return
		/// early during that time, so loading never rewrites the action.
		/// </summary>
		private bool m_bLoading = false;
		/// <summary>
		/// Marks an edit made since the last load or OK. Closing reads it to decide whether to ask
		/// before discarding.
		/// </summary>
		private bool m_bThingsHaveChanged = false;
		/// <summary>
		/// When true, Closing neither asks nor raises CustomFormClosed_Event. LoadAction resets it
		/// to false.
		/// </summary>
		private bool m_bCloseQuietly = false;
		private bool m_bDetailViewVisable = false;
		private FunctionC m_functionC = null;
		/// <summary>
		/// Stays Cancel unless OK was clicked. It is handed to CustomFormClosed_Event.
		/// </summary>
		private DialogResult ReturnDialogResult = DialogResult.Cancel;
		private ElroLor.CalriRen.TreeNode m_treeNode = null;
		private TreeViewStruct m_myTreeViewStruct = null;
		/// <summary>
		/// The variable used by the Variable mode. SetFormToDefaults clears it on each load.
		/// </summary>
		private ValueStruct m_VariableValueStruct = null;
		/// <summary>
		/// The element description passed to FindHtmlElm. LoadAction nulls it so the reload reads
		/// it from the action. Change element sets a new one first, and the reload keeps it.
		/// </summary>
		private HtmlElementStruct.BASE m_myBaseStruct;

		private Buttons.Button btnDetailView;
		private Buttons.Button btnOK;
		private Buttons.Button btnCancel;
		private System.Windows.Forms.RadioButton rdbText;
		private System.Windows.Forms.TextBox txtOption;
		private System.Windows.Forms.Label lblValue;
		private System.Windows.Forms.TextBox txtValue;
		private System.Windows.Forms.CheckBox chkSensitive;
		private System.Windows.Forms.RadioButton rdbIndex;
		private System.Windows.Forms.NumericUpDown nudIndex;
		private System.Windows.Forms.CheckBox chkFromBottom;
		private System.Windows.Forms.RadioButton rdbRandom;
		private System.Windows.Forms.RadioButton rdbVariable;
		private System.Windows.Forms.LinkLabel lnkVariable;
		private System.Windows.Forms.Label lblSnapShot;
		private System.Windows.Forms.Panel pnlHolder;
		private System.Windows.Forms.PictureBox picbImageDisplay;
		private System.Windows.Forms.ContextMenu menuImage;
		private System.Windows.Forms.MenuItem menuChangeElement;
		private System.Windows.Forms.MenuItem menuShowElement;
		private System.Windows.Forms.Panel panel1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmDropDown()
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
			this.rdbText = new System.Windows.Forms.RadioButton();
			this.txtOption = new System.Windows.Forms.TextBox();
			this.lblValue = new System.Windows.Forms.Label();
			this.txtValue = new System.Windows.Forms.TextBox();
			this.chkSensitive = new System.Windows.Forms.CheckBox();
			this.rdbIndex = new System.Windows.Forms.RadioButton();
			this.nudIndex = new System.Windows.Forms.NumericUpDown();
			this.chkFromBottom = new System.Windows.Forms.CheckBox();
			this.rdbRandom = new System.Windows.Forms.RadioButton();
			this.rdbVariable = new System.Windows.Forms.RadioButton();
			this.lnkVariable = new System.Windows.Forms.LinkLabel();
			this.lblSnapShot = new System.Windows.Forms.Label();
			this.pnlHolder = new System.Windows.Forms.Panel();
			this.picbImageDisplay = new System.Windows.Forms.PictureBox();
			this.menuImage = new System.Windows.Forms.ContextMenu();
			this.menuChangeElement = new System.Windows.Forms.MenuItem();
			this.menuShowElement = new System.Windows.Forms.MenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.nudIndex)).BeginInit();
			this.pnlHolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnDetailView
			// 
			this.btnDetailView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDetailView.BackColor = System.Drawing.Color.Transparent;
			this.btnDetailView.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnDetailView.Location = new System.Drawing.Point(8, 168);
			this.btnDetailView.Name = "btnDetailView";
			this.btnDetailView.Selectable = true;
			this.btnDetailView.Size = new System.Drawing.Size(85, 28);
			this.btnDetailView.State = Buttons.enButtonState.Normal;
			this.btnDetailView.TabIndex = 20;
			this.btnDetailView.text = "Detail View";
			this.btnDetailView.Click += new System.EventHandler(this.btnDetailView_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.BackColor = System.Drawing.Color.Transparent;
			this.btnOK.ButtonSize = Buttons.enSize.SizeOne;
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnOK.Location = new System.Drawing.Point(314, 168);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(59, 28);
			this.btnOK.State = Buttons.enButtonState.Normal;
			this.btnOK.TabIndex = 21;
			this.btnOK.text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.ButtonSize = Buttons.enSize.SizeOne;
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(378, 168);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(59, 28);
			this.btnCancel.State = Buttons.enButtonState.Normal;
			this.btnCancel.TabIndex = 22;
			this.btnCancel.text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// rdbText
			// 
			this.rdbText.Location = new System.Drawing.Point(8, 8);
			this.rdbText.Name = "rdbText";
			this.rdbText.Size = new System.Drawing.Size(192, 16);
			this.rdbText.TabIndex = 1;
			this.rdbText.Text = "Select the option with text:";
			this.rdbText.CheckedChanged += new System.EventHandler(this.rdbText_CheckedChanged);
			// 
			// txtOption
			// 
			this.txtOption.Location = new System.Drawing.Point(24, 26);
			this.txtOption.Name = "txtOption";
			this.txtOption.Size = new System.Drawing.Size(176, 21);
			this.txtOption.TabIndex = 2;
			this.txtOption.Leave += new System.EventHandler(this.txtText_Leave);
			// 
			// lblValue
			// 
			this.lblValue.Location = new System.Drawing.Point(24, 50);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(176, 14);
			this.lblValue.TabIndex = 3;
			this.lblValue.Text = "or the value:";
			// 
			// txtValue
			// 
			this.txtValue.Location = new System.Drawing.Point(24, 64);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(176, 21);
			this.txtValue.TabIndex = 4;
			this.txtValue.Leave += new System.EventHandler(this.txtText_Leave);
			// 
			// chkSensitive
			// 
			this.chkSensitive.Location = new System.Drawing.Point(24, 88);
			this.chkSensitive.Name = "chkSensitive";
			this.chkSensitive.Size = new System.Drawing.Size(176, 16);
			this.chkSensitive.TabIndex = 5;
			this.chkSensitive.Text = "Case sensitive";
			this.chkSensitive.CheckedChanged += new System.EventHandler(this.Setting_Changed);
			// 
			// rdbIndex
			// 
			this.rdbIndex.Location = new System.Drawing.Point(8, 110);
			this.rdbIndex.Name = "rdbIndex";
			this.rdbIndex.Size = new System.Drawing.Size(104, 16);
			this.rdbIndex.TabIndex = 6;
			this.rdbIndex.Text = "Select option";
			this.rdbIndex.CheckedChanged += new System.EventHandler(this.rdbIndex_CheckedChanged);
			// 
			// nudIndex
			// 
			this.nudIndex.Location = new System.Drawing.Point(112, 108);
			this.nudIndex.Maximum = new System.Decimal(new int[] {
																	 10000,
																	 0,
																	 0,
																	 0});
			this.nudIndex.Minimum = new System.Decimal(new int[] {
																	 1,
																	 0,
																	 0,
																	 0});
			this.nudIndex.Name = "nudIndex";
			this.nudIndex.Size = new System.Drawing.Size(48, 21);
			this.nudIndex.TabIndex = 7;
			this.nudIndex.Value = new System.Decimal(new int[] {
																   1,
																   0,
																   0,
																   0});
			this.nudIndex.ValueChanged += new System.EventHandler(this.Setting_Changed);
			// 
			// chkFromBottom
			// 
			this.chkFromBottom.Location = new System.Drawing.Point(112, 130);
			this.chkFromBottom.Name = "chkFromBottom";
			this.chkFromBottom.Size = new System.Drawing.Size(96, 16);
			this.chkFromBottom.TabIndex = 8;
			this.chkFromBottom.Text = "from bottom";
			this.chkFromBottom.CheckedChanged += new System.EventHandler(this.Setting_Changed);
			// 
			// rdbRandom
			// 
			this.rdbRandom.Location = new System.Drawing.Point(216, 110);
			this.rdbRandom.Name = "rdbRandom";
			this.rdbRandom.Size = new System.Drawing.Size(216, 16);
			this.rdbRandom.TabIndex = 9;
			this.rdbRandom.Text = "Select a random option.";
			this.rdbRandom.CheckedChanged += new System.EventHandler(this.rdbRandom_CheckedChanged);
			// 
			// rdbVariable
			// 
			this.rdbVariable.Location = new System.Drawing.Point(216, 132);
			this.rdbVariable.Name = "rdbVariable";
			this.rdbVariable.Size = new System.Drawing.Size(96, 16);
			this.rdbVariable.TabIndex = 10;
			this.rdbVariable.Text = "Variable:";
			this.rdbVariable.CheckedChanged += new System.EventHandler(this.rdbVariable_CheckedChanged);
			// 
			// lnkVariable
			// 
			this.lnkVariable.Location = new System.Drawing.Point(312, 132);
			this.lnkVariable.Name = "lnkVariable";
			this.lnkVariable.Size = new System.Drawing.Size(120, 16);
			this.lnkVariable.TabIndex = 11;
			this.lnkVariable.TabStop = true;
			this.lnkVariable.Text = "Not Set";
			this.lnkVariable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkVariable_LinkClicked);
			// 
			// lblSnapShot
			// 
			this.lblSnapShot.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSnapShot.Location = new System.Drawing.Point(216, 0);
			this.lblSnapShot.Name = "lblSnapShot";
			this.lblSnapShot.Size = new System.Drawing.Size(176, 16);
			this.lblSnapShot.TabIndex = 13;
			this.lblSnapShot.Text = "Snapshot of Html Element";
			// 
			// pnlHolder
			// 
			this.pnlHolder.AutoScroll = true;
			this.pnlHolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlHolder.Controls.Add(this.picbImageDisplay);
			this.pnlHolder.Location = new System.Drawing.Point(208, 16);
			this.pnlHolder.Name = "pnlHolder";
			this.pnlHolder.Size = new System.Drawing.Size(224, 88);
			this.pnlHolder.TabIndex = 12;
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
																					  this.menuShowElement});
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
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.Color.DimGray;
			this.panel1.Location = new System.Drawing.Point(4, 160);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(432, 2);
			this.panel1.TabIndex = 14;
			// 
			// frmDropDown
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(442, 200);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lblSnapShot);
			this.Controls.Add(this.pnlHolder);
			this.Controls.Add(this.lnkVariable);
			this.Controls.Add(this.rdbVariable);
			this.Controls.Add(this.rdbRandom);
			this.Controls.Add(this.chkFromBottom);
			this.Controls.Add(this.nudIndex);
			this.Controls.Add(this.rdbIndex);
			this.Controls.Add(this.chkSensitive);
			this.Controls.Add(this.txtValue);
			this.Controls.Add(this.lblValue);
			this.Controls.Add(this.txtOption);
			this.Controls.Add(this.rdbText);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnDetailView);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "frmDropDown";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
			this.Text = " Drop Down";
			this.Resize += new System.EventHandler(this.frmDropDown_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmDropDown_Closing);
			this.Move += new System.EventHandler(this.frmDropDown_Move);
			((System.ComponentModel.ISupportInitialize)(this.nudIndex)).EndInit();
			this.pnlHolder.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Shows or hides the shared Globals.g_myDetailedView and matches the button state. While
		/// shown it listens to VisibleChanged, so if the detail view is hidden elsewhere the change
		/// flows back here.
		/// </summary>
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
		/// <summary>
		/// Setting this to true rebuilds the action at once, as in the other action editors.
		/// </summary>
		private bool ThingsHaveChanged
		{
			get { return m_bThingsHaveChanged; } 
			set
			{ 
				// UpdateAction runs before the flag is stored. Setting the flag to false never
				// rebuilds the action.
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
			m_myBaseStruct = null;
			// Returns false when the node, its Tag, or the action's function pair is missing or of
			// the wrong kind.
			if (treeNode == null) return false;
			m_treeNode = treeNode;
			CloseQuietly = false;
			ReturnDialogResult = DialogResult.Cancel;
			m_myTreeViewStruct = (TreeViewStruct)treeNode.Tag;
			if (m_myTreeViewStruct == null) return false;

			if (m_myTreeViewStruct.actionC == null)
				m_myTreeViewStruct.actionC = new ActionC(m_myTreeViewStruct.scriptMgr,m_myTreeViewStruct.xmlNode);
			m_ActionC = m_myTreeViewStruct.actionC;		
	
			return SetDisplayAccordingToAction();
		}
		public string ActionDescription(ActionC myActionC)
		{
			string sRet;
			string sSelect;
			FunctionC baseFunc = null;
			if (myActionC == null) return null;
			baseFunc = myActionC.BaseFunction;
			HtmlElementStruct.BASE myBaseStruct = myActionC.BaseHtmlStuct;

			// Returns null when the action has no element description or no base function.
			if (myBaseStruct == null || baseFunc == null) return null;

			sRet = "<Font Style=\"HtmlElm\">" + HtmlElementStruct.GenericDesc(myBaseStruct)
				+"</Font> <Font Style=\"HtmlElmType\">" + myBaseStruct.TypeDescription + "</Font>";

			if (baseFunc.EqualsFunctionStruct(Globals.BuiltInFunctions.SelectDropDownRandom))
				sSelect = "<Font Style=\"DescriptiveText\" Alt=\"Select a random option\">Random</Font>";
			else if (baseFunc.EqualsFunctionStruct(Globals.BuiltInFunctions.SelectDropDownIndexed))
			{
				// The position is kept 0-based in the action and shown 1-based.
				int nIndex = 0;
				// Variables[1] holds a 0-based position. A stored 2 is shown as position 3, with
				// the ending AddEnding supplies.
				if (baseFunc.Variables[1].obj != null)
					nIndex = (int)baseFunc.Variables[1].obj;
				sSelect = SpecialViewsCommon.AddEnding(nIndex + 1);
				// Variables[2] is true when counting from the top, matching !chkFromBottom.Checked
				// in UpdateAction. Only an explicit false adds "from bottom".
				if (baseFunc.Variables[2].obj != null && (bool)baseFunc.Variables[2].obj == false)
					sSelect += " from bottom";
				sSelect = "<Font Style=\"DescriptiveText\" Alt=\"Select the option at this position\">" + sSelect + "</Font>";
			}
			else if (baseFunc.EqualsFunctionStruct(Globals.BuiltInFunctions.SelectDropDownVariable))
			{
				string sVariableName = "NotSet";
				// A bound variable shows its name. An unbound value holding a SELECT shows that
				// SELECT's selected option. Anything else shows "NotSet".
				if (baseFunc.Variables[1].VariableName.Length > 0)
					sVariableName = baseFunc.Variables[1].VariableName;
				else if (baseFunc.Variables[1].obj is HtmlElementStruct.SELECT)
					sVariableName = XmlHelper.XmlSafeStr(CommonOTTView.DisplayString(((HtmlElementStruct.SELECT)baseFunc.Variables[1].obj).SelectedOption));
				sSelect = "<Font Style=\"Variable\">" + sVariableName + "</Font>";
			}
			else
			{
				// Option text first; the value is shown when no text is given.
				sSelect = Parser.GoodString(baseFunc.Variables[1].obj);
				// For example, empty option text with the value "US" shows "US".
				if (sSelect.Length == 0)
					sSelect = Parser.GoodString(baseFunc.Variables[2].obj);
				sSelect = "<Font Style=\"Comment\" Alt=\"Select the option\">" + XmlHelper.XmlSafeStr(CommonOTTView.DisplayString(sSelect)) + "</Font>";
			}
			return "<Font Style=\"Function\">SelectDropDown</Font> " + sRet + " " + sSelect;
		}
		/// <summary>
		/// Resets the controls to defaults first, then takes the first function whose FunctionType
		/// is "None" as the element finder.
		/// </summary>
		private bool SetDisplayAccordingToAction()
		{
			FunctionC func = null;
			m_bLoading = true;	
			
			SetFormToDefaults();

			// Find the function that will initialize the html element.
			for(int x=0; x < m_myTreeViewStruct.actionC.Functions.Count; x++)
				if (m_myTreeViewStruct.actionC.Functions[x].FunctionType == "None")
				{
					func = m_myTreeViewStruct.actionC.Functions[x];
					break;
				}

			if (func == null || func.FunctionName != Globals.BuiltInFunctions.FindHtmlElm.FunctionName) return false; // Not right type of function to handle.

			// Change element keeps the element it set before calling here.
			if (m_myBaseStruct == null)
			{
				// Takes the first variable typed as BASE as the element description.
				for(int x=0; x < func.Variables.Count; x++)
					if (func.Variables[x].type == "WebAutomationReferences.HtmlElementStruct+BASE")
					{
						m_myBaseStruct = (HtmlElementStruct.BASE)func.Variables[x].obj;
						break;
					}
			}
			m_functionC = m_myTreeViewStruct.actionC.BaseFunction;
			// Only functions whose name matches SelectDropDown's get past this check.
			// EqualsFunctionStruct below then picks the variant.
			if (m_functionC == null || m_functionC.FunctionName != Globals.BuiltInFunctions.SelectDropDown.FunctionName) return false; // Not right type of function to handle.

			CommonOTTView.RefreshImageDisplay(m_myBaseStruct,pnlHolder,picbImageDisplay);

			if (m_functionC.EqualsFunctionStruct(Globals.BuiltInFunctions.SelectDropDownRandom))
				rdbRandom.Checked = true;
			else if (m_functionC.EqualsFunctionStruct(Globals.BuiltInFunctions.SelectDropDownIndexed))
			{
				rdbIndex.Checked = true;
				if (m_functionC.Variables[1].obj != null)
					nudIndex.Value = (int)m_functionC.Variables[1].obj + 1;
				if (m_functionC.Variables[2].obj != null)
					chkFromBottom.Checked = !(bool)m_functionC.Variables[2].obj;
			}
			else if (m_functionC.EqualsFunctionStruct(Globals.BuiltInFunctions.SelectDropDownVariable))
			{
				rdbVariable.Checked = true;
				m_VariableValueStruct = m_functionC.Variables[1];
			}
			else if (m_functionC.EqualsFunctionStruct(Globals.BuiltInFunctions.SelectDropDown))
			{
				rdbText.Checked = true;
				txtOption.Text = Parser.GoodString(m_functionC.Variables[1].obj);
				txtValue.Text = Parser.GoodString(m_functionC.Variables[2].obj);
				if (m_functionC.Variables[3].obj != null)
					chkSensitive.Checked = (bool)m_functionC.Variables[3].obj;
			}
			else
			{
				Debug.Assert(false, "Function is not supported.  Figure out why.");
				return false;
			}
			RefreshVariableDisplay();
			EnableControls();

			// Clears the flag after loading. Because the value is false, UpdateAction does not
			// run.
			ThingsHaveChanged = false;
			m_bLoading = false;
			
			Globals.g_myDetailedView.LoadAction(m_treeNode);
			
			return true;
		}
		/// <summary>
		/// Defaults: text mode, empty text and value, case-sensitive, position 1 counted from the
		/// top, and no variable.
		/// </summary>
		private void SetFormToDefaults()
		{
			rdbText.Checked = true;
			txtOption.Text = "";
			txtValue.Text = "";
			chkSensitive.Checked = true;
			nudIndex.Value = 1;
			chkFromBottom.Checked = false;
			m_VariableValueStruct = null;
		}
		private void EnableControls()
		{
			// Only the text and index modes have inputs. lnkVariable stays enabled, because
			// choosing a variable switches to Variable mode by itself.
			txtOption.Enabled = txtValue.Enabled = chkSensitive.Enabled = rdbText.Checked;
			nudIndex.Enabled = chkFromBottom.Enabled = rdbIndex.Checked;
		}
		private void RefreshVariableDisplay()
		{
			if (m_VariableValueStruct != null && m_VariableValueStruct.VariableName.Length > 0)
				lnkVariable.Text = m_VariableValueStruct.VariableName;
			else
				lnkVariable.Text = "Not Set";
		}
		private void frmDropDown_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!CloseQuietly && ThingsHaveChanged)  //only ask if needed.
			{
				// Answering No cancels the close and leaves the form showing.
				if (MessageBox.Show("Any changes made to this criteria are not yet saved. \r\n\r\nDo you really want to discard these changes?", Globals.g_MsgBoxAppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
				{
					e.Cancel = true;
					return;
				}
			}

			// Just hide the form instead so we can display it faster next time.
			DetailViewVisable = false;
			Hide();
			e.Cancel = true;

			// Fires for OK, Cancel and the title-bar close alike, with ReturnDialogResult telling
			// them apart.
			if (!CloseQuietly && CustomFormClosed_Event != null) 
				CustomFormClosed_Event(ReturnDialogResult, m_treeNode);
		}
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			UpdateAction();
			// Clearing the flag before Close keeps Closing from asking about discarding.
			ThingsHaveChanged = false;
			ReturnDialogResult = DialogResult.OK;
			Close();
		}
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The flag is left as it is, so Closing may still ask before discarding.
			ReturnDialogResult = DialogResult.Cancel;
			Close();
		}
		private void UpdateAction()
		{
			// Calls made during loading are ignored. This is also why a change handler that fires
			// while controls are filled cannot rebuild the action.
			if (m_bLoading) return;
			m_ActionC.Functions.Clear();

			// Found Element Function
			m_ActionC.Functions.Add(Globals.BuiltInFunctions.FindHtmlElm, m_myBaseStruct);

			// The select function reads the element from Functions[0].RetStruct, so the
			// find-element function must be added first.
			if (rdbRandom.Checked)
				m_ActionC.Functions.Add(Globals.BuiltInFunctions.SelectDropDownRandom, null, m_ActionC.Functions[0].RetStruct);
			else if (rdbIndex.Checked)
				m_ActionC.Functions.Add(Globals.BuiltInFunctions.SelectDropDownIndexed, null, m_ActionC.Functions[0].RetStruct, (int)nudIndex.Value - 1, !chkFromBottom.Checked);
			else if (rdbVariable.Checked)
			{
				if (m_VariableValueStruct == null)
				{
					// With no variable chosen yet, an unbound placeholder of the element type is
					// passed.
					m_VariableValueStruct = new ValueStruct("WebAutomationReferences.HtmlElementStruct+BASE", null);
					m_VariableValueStruct.Extract = true;
				}
				m_ActionC.Functions.Add(Globals.BuiltInFunctions.SelectDropDownVariable, null, m_ActionC.Functions[0].RetStruct, m_VariableValueStruct);
			}
			else
				m_ActionC.Functions.Add(Globals.BuiltInFunctions.SelectDropDown, null, m_ActionC.Functions[0].RetStruct, txtOption.Text, txtValue.Text, chkSensitive.Checked);

			// Update Tag and Tree
			m_ActionC.UpdateGenericTitle();
			// The node shows the action's new generic title right away.
			m_treeNode.Text = m_ActionC.Title;	
			m_treeNode.TreeView.Refresh();
			
			// Update Detail View.
			Globals.g_myDetailedView.LoadAction(m_treeNode);
		}
		private void btnDetailView_Click(object sender, System.EventArgs e)
		{
			// The button's State decides: Selected shows the detail view, and any other state
			// hides it.
			if (btnDetailView.State == Buttons.enButtonState.Selected)
				DetailViewVisable = true;
			else
				DetailViewVisable = false;
		}

		private void rdbText_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged fires for both the radio button being unchecked and the one being
			// checked. Only the newly checked one marks a change, so a mode switch rebuilds the
			// action once. EnableControls still runs during loading.
			EnableControls();
			if (m_bLoading || !rdbText.Checked) return;
			ThingsHaveChanged = true;
		}

		private void rdbIndex_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableControls();
			if (m_bLoading || !rdbIndex.Checked) return;
			ThingsHaveChanged = true;
		}

		private void rdbRandom_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableControls();
			if (m_bLoading || !rdbRandom.Checked) return;
			ThingsHaveChanged = true;
		}

		private void rdbVariable_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableControls();
			if (m_bLoading || !rdbVariable.Checked) return;
			ThingsHaveChanged = true;
		}

		private void Setting_Changed(object sender, System.EventArgs e)
		{
			if (m_bLoading) return;
			ThingsHaveChanged = true;
		}

		private void txtText_Leave(object sender, System.EventArgs e)
		{
			// Text edits count only when focus leaves a box, so the action is not rebuilt on each
			// keystroke.
			if (m_bLoading) return;
			ThingsHaveChanged = true;
		}

		private void lnkVariable_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Opens a modal list of variables for the element type, starting from the current
			// choice. Only OK replaces m_VariableValueStruct, and the list is disposed either way.
			VariableList variableList = new VariableList();

			if (m_VariableValueStruct == null)
				m_VariableValueStruct = new ValueStruct("WebAutomationReferences.HtmlElementStruct+BASE", null);
			m_VariableValueStruct.Extract = true;

			variableList.LoadLastValue(m_myTreeViewStruct.scriptMgr, m_VariableValueStruct, false);
			variableList.Owner = null;
			variableList.Owner = this;
			variableList.ShowDialog();
			if (variableList.Return == DialogResult.OK)
			{
				m_VariableValueStruct = variableList.Value;
				RefreshVariableDisplay();
				// Checking the button rebuilds the action when it was not checked yet.
				if (rdbVariable.Checked)
					ThingsHaveChanged = true;
				else
					rdbVariable.Checked = true;
			}
			variableList.Dispose();
		}

		private void menuShowElement_Click(object sender, System.EventArgs e)
		{
			CommonOTTView.ShowElement(m_myBaseStruct);
		}

		private void menuChangeElement_Click(object sender, System.EventArgs e)
		{
			// ChangeHtmlElement updates m_myBaseStruct by ref. When it returns false, nothing else
			// runs.
			if (!CommonOTTView.ChangeHtmlElement(this,ref m_myBaseStruct, pnlHolder,picbImageDisplay,true)) return;
			
			// Rebuilds the action with the new element and reloads the form, which keeps the
			// non-null m_myBaseStruct. The flag is then set again because the reload cleared it.
			// Toggling TopMost brings the form to the front without leaving it always on top.
			UpdateAction();
			SetDisplayAccordingToAction();
			ThingsHaveChanged = true;
			TopMost = true;
			TopMost = false;
		}

		private void ShowingMenu_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only a right click opens the menu, placed at the click point on the panel or picture
			// that was clicked.
			if (e.Button == MouseButtons.Right)
				menuImage.Show((Control)sender, new Point(e.X, e.Y));
		}

		private void frmDropDown_Move(object sender, System.EventArgs e)
		{
			// Keeps the detail view placed beside the form as the form moves or resizes.
			Globals.SetDetailLocation(this);		
		}

		private void frmDropDown_Resize(object sender, System.EventArgs e)
		{
			Globals.SetDetailLocation(this);
		}
		private void g_myDetailedView_VisibleChanged(object sender, EventArgs e)
		{
			// Keeps this form's button and subscription in step when the detail view is shown or
			// hidden elsewhere.
			DetailViewVisable = Globals.g_myDetailedView.Visible;
		}
	}
}
