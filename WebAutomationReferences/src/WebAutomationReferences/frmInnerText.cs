/*
 * A dialog that edits one verification: whether a search text is or is not within the browser's
 * inner text or inner HTML, compared with or without case. LoadAction (from a tree node) or
 * LoadFunction (a function on its own) fills the controls through SetDisplayAccordingToFunction
 * while m_bLoading is set. After that, each committed edit sets ThingsHaveChanged, which calls
 * UpdateAction to write the controls back into the function. When editing an action, UpdateAction
 * also updates the node title and the shared detail view. Closing is cancelled and the form
 * hidden, then CustomFormClosed_Event reports the dialog result and node. FunctionDescription
 * builds a markup summary from a function's first three variables.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using ElroLor;
using WSR=Common;

namespace WebAutomationReferences
{
	/// <summary>
	/// Edits an inner text or inner html verification.
	/// </summary>
	public class frmInnerText : System.Windows.Forms.Form
	{
		#region Custom event
		// This is the code to add your own custom event
		private CustomFormClosed_EventHandler i;
		/// <summary>
		/// The accessors combine handlers into the private delegate i. frmForEach_Closing invokes
		/// it with ReturnDialogResult and m_treeNode, which is null after LoadFunction.
		/// </summary>
		public event CustomFormClosed_EventHandler CustomFormClosed_Event
		{ 
			add {i = (CustomFormClosed_EventHandler) 
					Delegate.Combine(i, value);}
			remove {i = (CustomFormClosed_EventHandler) 
					Delegate.Remove(i, value);}
		} //End CustomFormClosed_Event
		#endregion

		#region action specific function and variables
		
		/// <summary>
		/// True when the loaded function is InnerHtml. It picks which built-in function
		/// UpdateAction writes back and which browser property the viewer shows.
		/// </summary>
		private bool m_bInnerHtml = false;
		
		#endregion

		#region function specific function
		
		/// <summary>
		/// The viewer of live browser text. It is null whenever no viewer is open, because its
		/// Closed handler resets it.
		/// </summary>
		frmTextDisplay m_frmTextDisplay = null;
		/// <summary>
		/// The function being edited, which UpdateAction loads new values into. It is set to null
		/// when a load gets no function, so UpdateAction then has nothing to write to.
		/// </summary>
		private FunctionC m_InnerTextFunction;
		#endregion

		#region General Function+Action stuff
		private bool m_bLoading = false;
		private bool m_bCloseQuietly = false;
		/// <summary>
		/// Reset to Cancel on each load; only btnOK_Click sets OK.
		/// </summary>
		private System.Windows.Forms.DialogResult m_ReturnDialogResult = System.Windows.Forms.DialogResult.Cancel;
		/// <summary>
		/// The Tag of the edited tree node, holding the action, script manager and XML node. It is
		/// only read on the action path.
		/// </summary>
		private TreeViewStruct m_myTreeViewStruct = null;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.RadioButton rdbInsensitive;
		private System.Windows.Forms.RadioButton rdbSensitive;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton rdbWithin;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton rdbNotWithin;
		private bool m_bThingsHaveChanged = false;
		private System.Windows.Forms.ToolTip toolTip1;
		private bool m_bDetailViewVisable = false;
		private Buttons.Button btnViewBrowserStuff;
		/// <summary>
		/// Set by LoadFunction. While it is true, the detail view, tree node and action list are
		/// not touched.
		/// </summary>
		private bool m_bEditingAFunction = false;
		private ElroLor.CalriRen.TreeNode m_treeNode=null;
		#endregion

		#region  "Windows Form Designer generated code"-Vice versa.
		
		private Buttons.Button btnDetailView;
		private Buttons.Button btnOK;
		private Buttons.Button btnCancel;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox txtTitle;

		//Form overrides dispose to clean up the component list.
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
		} //End Dispose
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnDetailView = new Buttons.Button();
			this.btnOK = new Buttons.Button();
			this.btnCancel = new Buttons.Button();
			this.txtTitle = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.rdbInsensitive = new System.Windows.Forms.RadioButton();
			this.rdbSensitive = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.rdbWithin = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.rdbNotWithin = new System.Windows.Forms.RadioButton();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btnViewBrowserStuff = new Buttons.Button();
			this.SuspendLayout();
			// 
			// btnDetailView
			// 
			this.btnDetailView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDetailView.BackColor = System.Drawing.Color.Transparent;
			this.btnDetailView.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.btnDetailView.Location = new System.Drawing.Point(4, 164);
			this.btnDetailView.Name = "btnDetailView";
			this.btnDetailView.Selectable = true;
			this.btnDetailView.Size = new System.Drawing.Size(85, 28);
			this.btnDetailView.State = Buttons.enButtonState.Up;
			this.btnDetailView.TabIndex = 28;
			this.btnDetailView.text = "Detail View";
			this.btnDetailView.Click += new System.EventHandler(this.btnDetailView_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.BackColor = System.Drawing.Color.Transparent;
			this.btnOK.ButtonSize = Buttons.enSize.Small;
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.btnOK.Location = new System.Drawing.Point(280, 164);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(59, 28);
			this.btnOK.State = Buttons.enButtonState.Up;
			this.btnOK.TabIndex = 29;
			this.btnOK.text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.ButtonSize = Buttons.enSize.Small;
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(344, 164);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(59, 28);
			this.btnCancel.State = Buttons.enButtonState.Up;
			this.btnCancel.TabIndex = 30;
			this.btnCancel.text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// txtTitle
			// 
			this.txtTitle.AcceptsReturn = true;
			this.txtTitle.AcceptsTab = true;
			this.txtTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtTitle.Location = new System.Drawing.Point(8, 16);
			this.txtTitle.Multiline = true;
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtTitle.Size = new System.Drawing.Size(392, 64);
			this.txtTitle.TabIndex = 35;
			this.txtTitle.Text = "";
			this.txtTitle.WordWrap = false;
			this.txtTitle.TextChanged += new System.EventHandler(this.txtTitle_TextChanged);
			this.txtTitle.Leave += new System.EventHandler(this.txtTitle_Leave);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.Color.DimGray;
			this.panel1.Location = new System.Drawing.Point(4, 160);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(398, 1);
			this.panel1.TabIndex = 36;
			// 
			// rdbInsensitive
			// 
			this.rdbInsensitive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.rdbInsensitive.AutoCheck = false;
			this.rdbInsensitive.Location = new System.Drawing.Point(136, 144);
			this.rdbInsensitive.Name = "rdbInsensitive";
			this.rdbInsensitive.Size = new System.Drawing.Size(88, 16);
			this.rdbInsensitive.TabIndex = 47;
			this.rdbInsensitive.Text = "Insensitive";
			this.rdbInsensitive.Click += new System.EventHandler(this.rdbInsensitive_Click);
			this.rdbInsensitive.CheckedChanged += new System.EventHandler(this.rdbInsensitive_CheckedChanged);
			// 
			// rdbSensitive
			// 
			this.rdbSensitive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.rdbSensitive.AutoCheck = false;
			this.rdbSensitive.Location = new System.Drawing.Point(136, 128);
			this.rdbSensitive.Name = "rdbSensitive";
			this.rdbSensitive.Size = new System.Drawing.Size(80, 16);
			this.rdbSensitive.TabIndex = 46;
			this.rdbSensitive.Text = "Sensitive";
			this.rdbSensitive.Click += new System.EventHandler(this.rdbSensitive_Click);
			this.rdbSensitive.CheckedChanged += new System.EventHandler(this.rdbSensitive_CheckedChanged);
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label3.Location = new System.Drawing.Point(7, 127);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(136, 16);
			this.label3.TabIndex = 48;
			this.label3.Text = "Compare text as case";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(6, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(170, 16);
			this.label1.TabIndex = 49;
			this.label1.Text = "Searching for this text:";
			// 
			// rdbWithin
			// 
			this.rdbWithin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.rdbWithin.AutoCheck = false;
			this.rdbWithin.Location = new System.Drawing.Point(88, 88);
			this.rdbWithin.Name = "rdbWithin";
			this.rdbWithin.Size = new System.Drawing.Size(192, 16);
			this.rdbWithin.TabIndex = 50;
			this.rdbWithin.Text = "Within ....";
			this.rdbWithin.Click += new System.EventHandler(this.rdbWithin_Click);
			this.rdbWithin.CheckedChanged += new System.EventHandler(this.rdbWithin_CheckedChanged);
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label2.Location = new System.Drawing.Point(8, 88);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 16);
			this.label2.TabIndex = 52;
			this.label2.Text = "Above text is ";
			// 
			// rdbNotWithin
			// 
			this.rdbNotWithin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.rdbNotWithin.AutoCheck = false;
			this.rdbNotWithin.Location = new System.Drawing.Point(88, 104);
			this.rdbNotWithin.Name = "rdbNotWithin";
			this.rdbNotWithin.Size = new System.Drawing.Size(88, 16);
			this.rdbNotWithin.TabIndex = 53;
			this.rdbNotWithin.Text = "Not Within";
			this.rdbNotWithin.Click += new System.EventHandler(this.rdbNotWithin_Click);
			this.rdbNotWithin.CheckedChanged += new System.EventHandler(this.rdbNotWithin_CheckedChanged);
			// 
			// btnViewBrowserStuff
			// 
			this.btnViewBrowserStuff.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnViewBrowserStuff.BackColor = System.Drawing.Color.Transparent;
			this.btnViewBrowserStuff.ButtonSize = Buttons.enSize.Large;
			this.btnViewBrowserStuff.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.btnViewBrowserStuff.Location = new System.Drawing.Point(288, 87);
			this.btnViewBrowserStuff.Name = "btnViewBrowserStuff";
			this.btnViewBrowserStuff.Selectable = true;
			this.btnViewBrowserStuff.Size = new System.Drawing.Size(115, 28);
			this.btnViewBrowserStuff.State = Buttons.enButtonState.Up;
			this.btnViewBrowserStuff.TabIndex = 57;
			this.btnViewBrowserStuff.text = "View Inner Text";
			this.btnViewBrowserStuff.Click += new System.EventHandler(this.btnViewBrowserStuff_Click);
			// 
			// frmInnerText
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(408, 198);
			this.Controls.Add(this.btnViewBrowserStuff);
			this.Controls.Add(this.rdbNotWithin);
			this.Controls.Add(this.rdbWithin);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.rdbInsensitive);
			this.Controls.Add(this.rdbSensitive);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.txtTitle);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnDetailView);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MinimumSize = new System.Drawing.Size(392, 216);
			this.Name = "frmInnerText";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Verify Inner Text";
			this.Resize += new System.EventHandler(this.frmWaitOnBrowser_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmForEach_Closing);
			this.Move += new System.EventHandler(this.frmWaitOnBrowser_Move);
			this.ResumeLayout(false);

		}
		#endregion

		#region Form Initialization...Creation....CustomCode
			
		public frmInnerText()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		} //End Constructor

		/// <summary>
		/// The getter returns the stored flag even when editing a function, where the setter leaves
		/// the shared view alone.
		/// </summary>
		public bool DetailViewVisable
		{
			get{return m_bDetailViewVisable;}
			set
			{
				m_bDetailViewVisable = value;
				// When a function is edited on its own, the shared detail view is not touched.
				if (!m_bEditingAFunction)
				{
					Globals.g_myDetailedView.Visible = m_bDetailViewVisable;
					if (m_bDetailViewVisable)
					{
						btnDetailView.State = Buttons.enButtonState.Down;
						Globals.g_myDetailedView.Show();
						Globals.SetDetailLocation(this);
						// The handler is added on show and removed on hide, so closing the detail
						// view elsewhere resets this button.
						Globals.g_myDetailedView.VisibleChanged += new System.EventHandler(this.g_myDetailedView_VisibleChanged);
					}
					else
					{
						btnDetailView.State = Buttons.enButtonState.Up;
						Globals.g_myDetailedView.Hide();
						Globals.g_myDetailedView.VisibleChanged -= new System.EventHandler(this.g_myDetailedView_VisibleChanged);
					}
				}
			}
		}

		public bool CloseQuietly
		{
			get{return m_bCloseQuietly;}
			set{m_bCloseQuietly = value;}
		} //End CloseQuietly
		public System.Windows.Forms.DialogResult ReturnDialogResult
		{
			get{return m_ReturnDialogResult;}
		}

		/// <summary>
		/// Returns false for a null node or a node with no Tag. Otherwise it returns the result of
		/// SetDisplayAccordingToAction, which fails when the action holds no function of type
		/// "None". The node and dialog result are stored before the Tag check, so a failed load
		/// still replaces them.
		/// </summary>
		public bool LoadAction(ElroLor.CalriRen.TreeNode	treeNode)
		{
			if (treeNode == null)
				return false;
			
			m_treeNode = treeNode;
			CloseQuietly = false;
			m_ReturnDialogResult = System.Windows.Forms.DialogResult.Cancel;
			m_myTreeViewStruct = (TreeViewStruct)treeNode.Tag;

			if (m_myTreeViewStruct == null)
				return false;

			// Created on first edit, from the node's script manager and XML.
			if (m_myTreeViewStruct.actionC == null)
				m_myTreeViewStruct.actionC = new ActionC(m_myTreeViewStruct.scriptMgr,m_myTreeViewStruct.xmlNode);	
			
			btnDetailView.Visible = true;
			m_bEditingAFunction = false;

			return SetDisplayAccordingToAction(m_myTreeViewStruct.actionC);
		} //End LoadAction

		/// <summary>
		/// The function is edited in place and no action list is rebuilt. Because SetFormToDefaults
		/// is not called here, radio buttons keep their last state for any null or unrecognised
		/// variable.
		/// </summary>
		public bool LoadFunction(FunctionC	functionC)
		{
			if (functionC == null)
				return false;
			
			// With no tree node, UpdateAction leaves the tree alone and the event passes null.
			m_treeNode = null;
			CloseQuietly = false;
			m_ReturnDialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnDetailView.Visible = false;
			m_bEditingAFunction = true;

			return SetDisplayAccordingToFunction(functionC);
		} //End LoadFunction
		#endregion

		/// <summary>
		/// Returns null for a null action or when the base function is neither InnerText nor
		/// InnerHtml, since FunctionDescription returns null then.
		/// </summary>
		public string ActionDescription(ActionC myActionC)
		{
			FunctionC myFunctionC = null;
			if (myActionC == null)
				return null;

			myFunctionC = (FunctionC)myActionC.BaseFunction;
			return FunctionDescription(myFunctionC);
		} //End ActionDescription
		public string FunctionDescription(FunctionC functionC)
		{
			string strInnerHtml = "";
			string withinStr = "";
			string caseSense = "";
			string strInnerXXX = "";

			if (functionC == null)
				return null;

			// Null means the function is neither InnerText nor InnerHtml.
			if (functionC.FunctionName == Globals.BuiltInFunctions.InnerText.FunctionName)
				strInnerXXX = "InnerText"; 
			else if (functionC.FunctionName == Globals.BuiltInFunctions.InnerHtml.FunctionName)
				strInnerXXX = "InnerHtml";
			else
				return null;
	
			strInnerHtml = "NotSet";
			// The function must have at least three variables: search text, contain mode and case
			// flag.
			if (functionC.Variables[0].obj != null)
				strInnerHtml = Common.XmlHelper.XmlSafeStr(CommonOTTView.DisplayString((string)functionC.Variables[0].Text));

			// An unrecognised mode leaves withinStr empty, which yields an empty DescriptiveText
			// element. Likewise, an unrecognised case flag gives an empty Alt value.
			if (functionC.Variables[1].obj != null)
				switch (((string)functionC.Variables[1].obj).ToLower())
				{
					case "contains": withinStr = "Contains"; break;
					case "not contained": withinStr = "Not Within"; break;
				}
			if (functionC.Variables[2].obj != null)
				switch (((string)functionC.Variables[2].obj).ToLower())
				{
					case "true":  caseSense = "Case Sensitive";  break;
					case "false": caseSense = "Case Insensitive";  break;
				}

			// For example, InnerText with "abc", "Contains" and "True" gives <Font
			// Style="Function">InnerText</Font> abc<Font Style="DescriptiveText" Alt="Case
			// Sensitive">Contains</Font>, after the text passes through DisplayString and
			// XmlSafeStr.
			return "<Font Style=\"Function\">" + strInnerXXX + "</Font> " + strInnerHtml + "<Font Style=\"DescriptiveText\" Alt=\"" + caseSense + "\">" + withinStr + "</Font>";
		} //End FunctionDescription
		
		/// <summary>
		/// Starts from defaults (Within, Sensitive, empty text), so any variable that the function
		/// leaves null or unrecognised shows the default.
		/// </summary>
		private bool SetDisplayAccordingToAction(ActionC	actionC)
		{
			FunctionC myFunctionC = null;
	
			// Set before SetFormToDefaults so the default checks do not trigger UpdateAction.
			m_bLoading = true;
			SetFormToDefaults();
			// The first function whose type is "None" is the one edited. If there is none, null is
			// passed on and loading fails.
			for (int loop = 0; loop < actionC.Functions.Count; loop++)
				if (actionC.Functions[loop].FunctionType == "None")
				{
					myFunctionC = (FunctionC)actionC.Functions[loop];
					break;
				}

			return SetDisplayAccordingToFunction(myFunctionC);
		} //End SetDisplayAccordingToAction

		/// <summary>
		/// m_InnerTextFunction is assigned before the null check, so a failed load leaves it null.
		/// </summary>
		private bool SetDisplayAccordingToFunction(FunctionC	myFunctionC)
		{
			m_InnerTextFunction = myFunctionC;
			if (myFunctionC == null)
				return false;

			m_bLoading = true;
			if (myFunctionC.FunctionName == Globals.BuiltInFunctions.InnerHtml.FunctionName)
			{
				m_bInnerHtml = true;
				this.Text = "Verify Inner Html";
				btnViewBrowserStuff.text = "View Inner Html";
				this.rdbWithin.Text = "Within browser inner html.";
			}
			else
			{
				m_bInnerHtml = false;
				this.Text = "Verify Inner Text";
				btnViewBrowserStuff.text = "View Inner Text";
				this.rdbWithin.Text = "Within browser inner text.";
			}

			// A null first variable shows as an empty text box. Select(0,0) puts the caret at the
			// start instead of selecting all the text.
			this.txtTitle.Text = (string)myFunctionC.Variables[0].obj;
			this.txtTitle.Select(0,0);
			// An unrecognised or null value leaves the radio buttons as they were. On the action
			// path those are the defaults: Within and Sensitive.
			if (myFunctionC.Variables[1].obj != null)
				switch (((string)myFunctionC.Variables[1].obj).ToLower())
				{
					case "contains":   
						rdbWithin.Checked = true; 
						rdbNotWithin.Checked = false;
						break;
					case "not contained": 
						rdbWithin.Checked = false; 
						rdbNotWithin.Checked = true;
						break;
				}
			if (myFunctionC.Variables[2].obj != null)
				switch (((string)myFunctionC.Variables[2].obj).ToLower())
				{
					case "true":  
						rdbSensitive.Checked = true;   
						rdbInsensitive.Checked = false;
						break;
					case "false": 
						rdbSensitive.Checked = false;  
						rdbInsensitive.Checked = true;
						break;
				}

			// Loading counts as unchanged, so closing right after opening does not prompt.
			ThingsHaveChanged = false;
			m_bLoading = false;

			// On the function path m_treeNode is null here.
			Globals.g_myDetailedView.LoadAction(m_treeNode);
			return true;
		} //End SetDisplayAccordingToFunction

		/// <summary>
		/// The Checked assignments fire CheckedChanged, but those handlers return early under
		/// m_bLoading.
		/// </summary>
		private void SetFormToDefaults()
		{
			rdbWithin.Checked = true;
			rdbSensitive.Checked = true;
			this.txtTitle.Text = "";
		} //End SetFormToDefaults

		private bool ThingsHaveChanged
		{
			get{return m_bThingsHaveChanged;}
			// Setting true writes the form into the function and tree node at once via
			// UpdateAction. The flag only decides whether closing prompts, and setting false
			// updates nothing.
			set 
			{
				if (value)
					UpdateAction();
				m_bThingsHaveChanged = value;
			}
		} //End ThingsHaveChanged

		private void frmForEach_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Close is always cancelled and the form only hidden, so one instance can be loaded
			// again. Answering No to the prompt keeps it open; otherwise the event is raised
			// unless CloseQuietly is set.
			if (!CloseQuietly && ThingsHaveChanged && System.Windows.Forms.DialogResult.No == MessageBox.Show("Any changes made to this criteria are not yet saved. \r\n\r\nDo you really want to discard these changes?", "Ixmerio Functional Tester", System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
				e.Cancel = true;
			else
			{
				DetailViewVisable = false;
				this.Hide();

				// The viewer is closed together with the dialog. Its Closed handler then clears
				// the field and resets the view button.
				if (m_frmTextDisplay != null)
					m_frmTextDisplay.Close();

				e.Cancel = true;
				if (!CloseQuietly && i != null)
					i(this.ReturnDialogResult, m_treeNode);
			}
		} //End frmForEach_Closing
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Covers text typed but not yet committed by the text box's Leave. The flag is then
			// cleared so closing does not prompt.
			UpdateAction();
			ThingsHaveChanged = false;
			m_ReturnDialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}
		/// <summary>
		/// No write-back happens here. Edits already committed by Leave or a radio change remain in
		/// the function, and only the prompt on closing can stop the dialog.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			m_ReturnDialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Needs m_InnerTextFunction to be non-null. On the action path it also needs the tree
		/// struct and node set by LoadAction.
		/// </summary>
		private void UpdateAction()
		{
			string searchForStr = null;
			string strContains = "";
			string strCaseSense = "";
			
			// While values are loaded into the controls, their change events must not write them
			// back.
			if (m_bLoading)
				return;

			// Empty text is stored as null, which FunctionDescription shows as "NotSet".
			if (txtTitle.Text.Length > 0)
				searchForStr = txtTitle.Text;

			// These values are read back lower-cased, so "Not Contained" matches the "not
			// contained" case when loading.
			if (rdbWithin.Checked)
				strContains = "Contains";
			else
				strContains = "Not Contained";

			// The flag is stored as the strings "True"/"False", matching the "true"/"false" cases
			// that SetDisplayAccordingToFunction reads back in lower case.
			if (rdbSensitive.Checked)
				strCaseSense = "True";
			else 
				strCaseSense = "False";

			// This will set the function so the action is accurate.
			if (m_bInnerHtml)
				m_InnerTextFunction.LoadFunction(Globals.BuiltInFunctions.InnerHtml,searchForStr,strContains,strCaseSense);
			else
				m_InnerTextFunction.LoadFunction(Globals.BuiltInFunctions.InnerText,searchForStr,strContains,strCaseSense);
			
			// UpdateGenericTitle rebuilds the title from the single function. The node label takes
			// that title, the tree is repainted, and the detail view reloads the same node.
			if (!m_bEditingAFunction)
			{
				// The action is left holding only this function.
				m_myTreeViewStruct.actionC.Functions.Clear();
				m_myTreeViewStruct.actionC.Functions.Add(m_InnerTextFunction);

				m_myTreeViewStruct.actionC.UpdateGenericTitle();
				m_treeNode.Text = m_myTreeViewStruct.actionC.Title;
				m_treeNode.TreeView.Refresh();
				Globals.g_myDetailedView.LoadAction(m_treeNode);
			}
		} //End UpdateAction
		/// <summary>
		/// The button's current State decides whether the detail view is shown or hidden.
		/// </summary>
		private void btnDetailView_Click(object sender, System.EventArgs e)
		{
			if (btnDetailView.State == Buttons.enButtonState.Down)
				DetailViewVisable = true;
			else
				DetailViewVisable = false;
		}

		/// <summary>
		/// The OK button is enabled here but never disabled by this form.
		/// </summary>
		private void txtTitle_TextChanged(object sender, System.EventArgs e)
		{
			if (m_bLoading) return;

			// Typing only enables OK; the text is applied on Leave.
			this.btnOK.Enabled = true;
		}
		private void txtTitle_Leave(object sender, System.EventArgs e)
		{
			if (m_bLoading) return;

			// Leaving the box commits the text at once through UpdateAction, even if it is
			// unchanged.
			ThingsHaveChanged = true;
		}
		/// <summary>
		/// btnDetailView is visible only after LoadAction, so moving the form while editing a
		/// function does not reposition the view.
		/// </summary>
		private void frmWaitOnBrowser_Move(object sender, System.EventArgs e)
		{
			// The detail view is only placed when editing an action.
			if (btnDetailView.Visible)
				Globals.SetDetailLocation(this);
		}
		/// <summary>
		/// Keeps this form's flag and button in step when the detail view is shown or hidden
		/// elsewhere. Hiding also unhooks this handler through the setter.
		/// </summary>
		private void g_myDetailedView_VisibleChanged(object sender, System.EventArgs e)
		{
			DetailViewVisable = Globals.g_myDetailedView.Visible;
		}

		private void frmWaitOnBrowser_Resize(object sender, System.EventArgs e)
		{
			if (btnDetailView.Visible)
				Globals.SetDetailLocation(this);
		}

		/// <summary>
		/// Only the newly checked button acts; the other button's event sees Checked false and
		/// returns. Trace: with Not Within checked, clicking Within checks it, unchecks Not Within,
		/// and calls UpdateAction once. Clicking an already checked button changes nothing, so
		/// nothing is written.
		/// </summary>
		private void rdbWithin_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_bLoading)
				return;
			if (this.rdbWithin.Checked)
			{
				rdbNotWithin.Checked = false;
				ThingsHaveChanged = true;
			}
		}

		private void rdbNotWithin_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.m_bLoading) return;

			if (this.rdbNotWithin.Checked)
			{
				rdbWithin.Checked = false;
				ThingsHaveChanged = true;
			}
		}

		private void rdbSensitive_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.m_bLoading) return;
			
			if (this.rdbSensitive.Checked)
			{
				rdbInsensitive.Checked = false;
				ThingsHaveChanged = true;
			}
		}

		private void rdbInsensitive_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.m_bLoading) return;
			
			if (this.rdbInsensitive.Checked)
			{					
				rdbSensitive.Checked = false;
				ThingsHaveChanged = true;
			}
		}

		/// <summary>
		/// The radio buttons have AutoCheck off because all four share the form as one container
		/// and would otherwise act as a single group. Each pair is kept exclusive by hand in these
		/// Click and CheckedChanged handlers.
		/// </summary>
		private void rdbWithin_Click(object sender, System.EventArgs e)
		{
			rdbWithin.Checked = true; 
			rdbNotWithin.Checked = false;
		}

		private void rdbNotWithin_Click(object sender, System.EventArgs e)
		{
			rdbWithin.Checked = false; 
			rdbNotWithin.Checked = true;
		}

		private void rdbSensitive_Click(object sender, System.EventArgs e)
		{
			rdbSensitive.Checked = true;   
			rdbInsensitive.Checked = false;
		}

		private void rdbInsensitive_Click(object sender, System.EventArgs e)
		{
			rdbSensitive.Checked = false;   
			rdbInsensitive.Checked = true;
		}

		/// <summary>
		/// When the button is not Up, an existing viewer is reused and refreshed, and a new one is
		/// created only when none is open.
		/// </summary>
		private void btnViewBrowserStuff_Click(object sender, System.EventArgs e)
		{
			// Up means the user toggled the display off. Its Closed handler then clears the
			// reference.
			if (btnViewBrowserStuff.State == Buttons.enButtonState.Up)
			{
				if (m_frmTextDisplay != null)
					m_frmTextDisplay.Close();
			}
			else
			{
				if (m_frmTextDisplay == null)
				{
					m_frmTextDisplay = new frmTextDisplay();
					m_frmTextDisplay.Closed +=new System.EventHandler(this.m_frmTextDisplay_Closed);
				}
				btnViewBrowserStuff.State = Buttons.enButtonState.Down;

				// The text is read from the browser manager at the moment of the click, so the
				// viewer shows that snapshot.
				if (this.m_bInnerHtml)
					m_frmTextDisplay.InnerText = Globals.g_GlobalRefs.g_BrowserMgr.innerHTML;
				else
					m_frmTextDisplay.InnerText = Globals.g_GlobalRefs.g_BrowserMgr.innerText;
				// TopMost keeps the viewer above this tool window while the two are used side by
				// side.
				m_frmTextDisplay.TopMost = true;
				m_frmTextDisplay.Show();
				m_frmTextDisplay.Focus();
			}
		} //End btnViewBrowserStuff_Click
		/// <summary>
		/// Resetting the button to Up makes the next click take the create-and-show path.
		/// </summary>
		private void m_frmTextDisplay_Closed(object sender, System.EventArgs e)
		{
			// A closed form cannot be shown again, so the next click creates a new one.
			m_frmTextDisplay = null;
			btnViewBrowserStuff.State = Buttons.enButtonState.Up;
		}
	} //End public class frmInnerText : System.Windows.Forms.Form

} //End namespace WebAutomationReferences
