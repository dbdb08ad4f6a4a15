/*
 * A dialog that edits one "wait on browser" action stored on a tree node and writes the edits back
 * to it. LoadAction reads the TreeViewStruct from the node's Tag, creates or reuses its ActionC,
 * and SetDisplayAccordingToAction picks one of five radio options from the action's base function.
 * Each later edit sets ThingsHaveChanged, which runs UpdateAction to replace the action's
 * functions, retitle the node and reload the shared detail view in Globals. Closing hides the form
 * instead of disposing it and reports OK or Cancel through CustomFormClosed_Event.
 * ActionDescription builds the tree markup from an action on its own, without reading the form's
 * controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ElroLor.CalriRen;
using Microsoft.Win32;
using System.Xml.XPath;
using WebAutomationReferences;
namespace WebAutomationReferences
{
    public class frmWaitOnBrowser : System.Windows.Forms.Form
    {
		private Buttons.Button btnDetailView;
		private Buttons.Button btnOK;
		private Buttons.Button btnCancel;
		public event CustomFormClosed_EventHandler CustomFormClosed_Event;
		/// <summary>
		/// Inner value struct read from the first variable in the retry and max wait cases; set
		/// back to null at the start of every load.
		/// </summary>
		private ValueStruct		m_RetryStruct = null;
		/// <summary>
		/// Same instance as m_myTreeViewStruct.actionC after LoadAction; UpdateAction clears
		/// through one reference and adds through the other, so both must point at the same object.
		/// </summary>
		private ActionC			m_ActionC = null;
		/// <summary>
		/// True while the controls are being filled from the action, so their change handlers do
		/// not write back into it.
		/// </summary>
		private bool			m_bLoading = false;
		/// <summary>
		/// Reset to false by every LoadAction, so a quiet close applies only to the load in which
		/// it was set.
		/// </summary>
		private bool			m_bCloseQuietly = false;
		/// <summary>
		/// Passed to CustomFormClosed_Event; only the OK button sets it to OK, and every load
		/// resets it to Cancel.
		/// </summary>
		private DialogResult	ReturnDialogResult = DialogResult.Cancel;
		private TreeViewStruct	m_myTreeViewStruct = null;
		private bool			m_bThingsHaveChanged = false;
		private bool			m_bDetailViewVisable = false;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lblDescr;
		private ElroLor.CalriRen.TreeNode m_treeNode = null;
		private System.Windows.Forms.RadioButton rdbShortWait;
		private System.Windows.Forms.RadioButton rdbPushPageWait;
		private System.Windows.Forms.RadioButton rdbTitle;
		private System.Windows.Forms.TextBox txtTitle;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.NumericUpDown numRetryCount;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.RadioButton rdbShortWaitUntil;
		private System.Windows.Forms.TextBox txtMaxWaitTime;
		private System.Windows.Forms.TextBox txtMinWaitTime;
		private System.Windows.Forms.RadioButton rdbWaitMin;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.ComponentModel.IContainer components;

		public frmWaitOnBrowser()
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
				if ( components != null )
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
			this.components = new System.ComponentModel.Container();
			this.btnDetailView = new Buttons.Button();
			this.btnOK = new Buttons.Button();
			this.btnCancel = new Buttons.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lblDescr = new System.Windows.Forms.Label();
			this.rdbShortWait = new System.Windows.Forms.RadioButton();
			this.rdbPushPageWait = new System.Windows.Forms.RadioButton();
			this.rdbTitle = new System.Windows.Forms.RadioButton();
			this.txtTitle = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.numRetryCount = new System.Windows.Forms.NumericUpDown();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.txtMaxWaitTime = new System.Windows.Forms.TextBox();
			this.txtMinWaitTime = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.rdbShortWaitUntil = new System.Windows.Forms.RadioButton();
			this.rdbWaitMin = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numRetryCount)).BeginInit();
			this.SuspendLayout();
			// 
			// btnDetailView
			// 
			this.btnDetailView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDetailView.BackColor = System.Drawing.Color.Transparent;
			this.btnDetailView.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnDetailView.Location = new System.Drawing.Point(8, 198);
			this.btnDetailView.Name = "btnDetailView";
			this.btnDetailView.Selectable = true;
			this.btnDetailView.Size = new System.Drawing.Size(85, 28);
			this.btnDetailView.State = Buttons.enButtonState.Up;
			this.btnDetailView.TabIndex = 28;
			this.btnDetailView.TabStop = false;
			this.btnDetailView.text = "Detail View";
			this.btnDetailView.Click += new System.EventHandler(this.btnDetailView_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.BackColor = System.Drawing.Color.Transparent;
			this.btnOK.ButtonSize = Buttons.enSize.Normal;
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnOK.Location = new System.Drawing.Point(226, 198);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(59, 28);
			this.btnOK.State = Buttons.enButtonState.Up;
			this.btnOK.TabIndex = 13;
			this.btnOK.text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.ButtonSize = Buttons.enSize.Normal;
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(290, 198);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(59, 28);
			this.btnCancel.State = Buttons.enButtonState.Up;
			this.btnCancel.TabIndex = 14;
			this.btnCancel.text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.lblDescr);
			this.groupBox1.Location = new System.Drawing.Point(8, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(344, 64);
			this.groupBox1.TabIndex = 31;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Description";
			// 
			// lblDescr
			// 
			this.lblDescr.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblDescr.Location = new System.Drawing.Point(3, 17);
			this.lblDescr.Name = "lblDescr";
			this.lblDescr.Size = new System.Drawing.Size(338, 44);
			this.lblDescr.TabIndex = 0;
			// 
			// rdbShortWait
			// 
			this.rdbShortWait.Location = new System.Drawing.Point(8, 72);
			this.rdbShortWait.Name = "rdbShortWait";
			this.rdbShortWait.Size = new System.Drawing.Size(200, 16);
			this.rdbShortWait.TabIndex = 1;
			this.rdbShortWait.Text = "Wait until browser is not busy.";
			this.rdbShortWait.CheckedChanged += new System.EventHandler(this.rdbShortWait_CheckedChanged);
			// 
			// rdbPushPageWait
			// 
			this.rdbPushPageWait.Location = new System.Drawing.Point(8, 133);
			this.rdbPushPageWait.Name = "rdbPushPageWait";
			this.rdbPushPageWait.Size = new System.Drawing.Size(336, 16);
			this.rdbPushPageWait.TabIndex = 10;
			this.rdbPushPageWait.Text = "Wait until you are no longer on a browser push page.";
			this.rdbPushPageWait.CheckedChanged += new System.EventHandler(this.rdbPushPageWait_CheckedChanged);
			// 
			// rdbTitle
			// 
			this.rdbTitle.Location = new System.Drawing.Point(8, 152);
			this.rdbTitle.Name = "rdbTitle";
			this.rdbTitle.Size = new System.Drawing.Size(336, 16);
			this.rdbTitle.TabIndex = 11;
			this.rdbTitle.Text = "Wait for page title to contain:";
			this.rdbTitle.CheckedChanged += new System.EventHandler(this.rdbTitle_CheckedChanged);
			// 
			// txtTitle
			// 
			this.txtTitle.Location = new System.Drawing.Point(24, 168);
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.Size = new System.Drawing.Size(320, 21);
			this.txtTitle.TabIndex = 12;
			this.txtTitle.Text = "";
			this.txtTitle.Enter += new System.EventHandler(this.txtTitle_Enter);
			this.txtTitle.Leave += new System.EventHandler(this.txtTitle_Leave);
			this.txtTitle.TextChanged += new System.EventHandler(this.txtTitle_Enter);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.Color.DimGray;
			this.panel1.Location = new System.Drawing.Point(4, 194);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(344, 2);
			this.panel1.TabIndex = 36;
			// 
			// numRetryCount
			// 
			this.numRetryCount.Location = new System.Drawing.Point(288, 67);
			this.numRetryCount.Name = "numRetryCount";
			this.numRetryCount.Size = new System.Drawing.Size(56, 21);
			this.numRetryCount.TabIndex = 3;
			this.toolTip1.SetToolTip(this.numRetryCount, "Increases the speed by allowing this action to return with less information and if" +
				" the following action fails this action will be called again X times. ");
			this.numRetryCount.ValueChanged += new System.EventHandler(this.numRetryCount_ValueChanged);
			this.numRetryCount.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numRetryCount_KeyDown);
			// 
			// txtMaxWaitTime
			// 
			this.txtMaxWaitTime.Location = new System.Drawing.Point(288, 87);
			this.txtMaxWaitTime.Name = "txtMaxWaitTime";
			this.txtMaxWaitTime.Size = new System.Drawing.Size(56, 21);
			this.txtMaxWaitTime.TabIndex = 6;
			this.txtMaxWaitTime.Text = "";
			this.toolTip1.SetToolTip(this.txtMaxWaitTime, "Increases the speed by allowing this action to return with less information and if" +
				" the following action fails this action will continue to be called until the Ma" +
				"x Wait time is reached. ");
			this.txtMaxWaitTime.Enter += new System.EventHandler(this.txtMaxWaitTime_Enter);
			this.txtMaxWaitTime.TextChanged += new System.EventHandler(this.txtMaxWaitTime_Enter);
			// 
			// txtMinWaitTime
			// 
			this.txtMinWaitTime.Location = new System.Drawing.Point(288, 108);
			this.txtMinWaitTime.Name = "txtMinWaitTime";
			this.txtMinWaitTime.Size = new System.Drawing.Size(56, 21);
			this.txtMinWaitTime.TabIndex = 9;
			this.txtMinWaitTime.Text = "";
			this.toolTip1.SetToolTip(this.txtMinWaitTime, "Wait the set minimum time before waiting on the browsers busy state and continuing" +
				" to next action. No retries are performed.");
			this.txtMinWaitTime.Enter += new System.EventHandler(this.txtMinWaitTime_Enter);
			this.txtMinWaitTime.TextChanged += new System.EventHandler(this.txtMinWaitTime_Enter);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.Blue;
			this.label1.Location = new System.Drawing.Point(200, 72);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 37;
			this.label1.Text = "Retry Count";
			this.toolTip1.SetToolTip(this.label1, "Increases the speed by allowing this action to return with less information and if" +
				" the following action fails this action will be called again X times. ");
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.ForeColor = System.Drawing.Color.Blue;
			this.label2.Location = new System.Drawing.Point(200, 92);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 16);
			this.label2.TabIndex = 38;
			this.label2.Text = "Max Wait (ms)";
			this.toolTip1.SetToolTip(this.label2, "Increases the speed by allowing this action to return quicker and if the following" +
				" action fails this action will continue to be called until the Max Wait time is " +
				"reached. ");
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.ForeColor = System.Drawing.Color.Blue;
			this.label3.Location = new System.Drawing.Point(200, 113);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 16);
			this.label3.TabIndex = 39;
			this.label3.Text = "Min Wait (ms)";
			this.toolTip1.SetToolTip(this.label3, "Wait the set minimum time before waiting on the browsers busy state and continuing" +
				" to next action. No retries are performed.");
			// 
			// rdbShortWaitUntil
			// 
			this.rdbShortWaitUntil.Location = new System.Drawing.Point(8, 92);
			this.rdbShortWaitUntil.Name = "rdbShortWaitUntil";
			this.rdbShortWaitUntil.Size = new System.Drawing.Size(200, 16);
			this.rdbShortWaitUntil.TabIndex = 4;
			this.rdbShortWaitUntil.Text = "Wait until browser is not busy.";
			this.rdbShortWaitUntil.CheckedChanged += new System.EventHandler(this.rdbShortWaitUntil_CheckedChanged);
			// 
			// rdbWaitMin
			// 
			this.rdbWaitMin.Location = new System.Drawing.Point(8, 113);
			this.rdbWaitMin.Name = "rdbWaitMin";
			this.rdbWaitMin.Size = new System.Drawing.Size(200, 16);
			this.rdbWaitMin.TabIndex = 7;
			this.rdbWaitMin.Text = "Wait until browser is not busy.";
			this.rdbWaitMin.CheckedChanged += new System.EventHandler(this.rdbWaitMin_CheckedChanged);
			// 
			// frmWaitOnBrowser
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(354, 232);
			this.Controls.Add(this.txtMinWaitTime);
			this.Controls.Add(this.txtMaxWaitTime);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtTitle);
			this.Controls.Add(this.rdbWaitMin);
			this.Controls.Add(this.rdbShortWaitUntil);
			this.Controls.Add(this.numRetryCount);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.rdbTitle);
			this.Controls.Add(this.rdbPushPageWait);
			this.Controls.Add(this.rdbShortWait);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnDetailView);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MinimumSize = new System.Drawing.Size(360, 256);
			this.Name = "frmWaitOnBrowser";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = " Wait On Browser";
			this.Resize += new System.EventHandler(this.frmWaitOnBrowser_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmForEach_Closing);
			this.Move += new System.EventHandler(this.frmWaitOnBrowser_Move);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numRetryCount)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Showing the detail view subscribes to its VisibleChanged and hiding it unsubscribes. If
		/// the view is closed on its own, this flag and the button state follow it. Removing with a
		/// new delegate works because delegates compare by target and method.
		/// </summary>
		public bool DetailViewVisable
		{
			get{ return m_bDetailViewVisable; }
			set
			{
				m_bDetailViewVisable = value;
				Globals.g_myDetailedView.Visible = m_bDetailViewVisable;

				if ( m_bDetailViewVisable)
				{
					btnDetailView.State = Buttons.enButtonState.Down;
					Globals.g_myDetailedView.Show(); 
					Globals.SetDetailLocation(this); 
					Globals.g_myDetailedView.VisibleChanged += new EventHandler(g_myDetailedView_VisibleChanged);
				}
				else
				{
					btnDetailView.State = Buttons.enButtonState.Up;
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
		/// <summary>
		/// Returns false when the node or its Tag is null. A missing ActionC is created and stored
		/// on the tag, so later loads of the same node reuse it.
		/// </summary>
		public bool LoadAction(ElroLor.CalriRen.TreeNode treeNode)
		{
			// A null node returns before any stored state is touched, so the previous node stays
			// loaded.
			if ( treeNode == null ) return false;
			m_treeNode = treeNode;
			CloseQuietly = false;
			ReturnDialogResult = DialogResult.Cancel;
			// A null Tag casts to null and is caught on the next line; a Tag of another type makes
			// the cast throw.
			this.m_myTreeViewStruct = (TreeViewStruct) treeNode.Tag;
			if  (m_myTreeViewStruct == null)  return false;
			if (m_myTreeViewStruct.actionC == null)
				m_myTreeViewStruct.actionC = new ActionC(m_myTreeViewStruct.scriptMgr, m_myTreeViewStruct.xmlNode);
			m_ActionC = m_myTreeViewStruct.actionC;
			return SetDisplayAccordingToAction();
		}

		public string BaseDescription()
		{
			return "Wait on browser to finish loading a page.";
		}

		/// <summary>
		/// Builds the markup for the tree. For example, WaitOnBrowserUntil with 5000 gives &lt;Font
		/// Style="Function"&gt;WaitOnBrowser&lt;/Font&gt; followed by a Comment font reading "Wait
		/// time 5000ms". A count of "0" leaves out the comment part. The final else branch covers
		/// plain WaitOnBrowser.
		/// </summary>
		public string ActionDescription(ActionC myActionC)
		{
			if ( myActionC == null ) return null;
			FunctionC myFunction = myActionC.BaseFunction;
			string sDescr = "";
            string sAltText = "";
            string sTitle = "";


			// Push page and title are tested first, and the final else also covers any function
			// these tests do not match.
			if (myFunction.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowserWithPushPageOption))
			{
				sDescr = "Wait on push page";
				sAltText = "An extended wait, looks for a push page.";
			}
			else if (myFunction.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowserWithTitleCheck))
			{
				sDescr = "Title check";
                sAltText = "Waits until the return page contains the specified title.";
				// Example: a string variable "Login" turns sTitle into a space, the quoted word
				// and no trailing space; a non-string or null value keeps " Title Not Set ".
				sTitle = " Title Not Set ";
				if (myFunction.Variables[0].objType == "System.String")
				{
                    if ( myFunction.Variables[0].obj != null)
                        sTitle = " \"" + (string)myFunction.Variables[0].obj + "\"";
				}
			}
				
			//Retry Case
			else if (myFunction.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowserUntil))
			{
				// A variable name or an error text from GetCount is not "0", so it still produces
				// a comment, for example "Wait time Invalid Typems".
				string sNumber = GetCount(myFunction.Variables[0]);
				if ( sNumber != "0")	sDescr = "Wait time " + sNumber + "ms";
				sAltText = "If the following action fails, this action will retry for a maximum amount of "+ sNumber + " milliseconds.";
			}
			else if (myFunction.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowserMinTime))
			{
				string sNumber = GetCount(myFunction.Variables[0]);
				if ( sNumber != "0")	sDescr = "Wait min time " + sNumber + "ms";
				sAltText = "Wait's a minimum of "+ sNumber + " milliseconds.";
			}
			else
			{
				string sNumber = GetCount(myFunction.Variables[0]);
				if ( sNumber != "0")	sDescr = "Retry " + sNumber + " times";
				sAltText = "If the following action fails, this action will retry "+ sNumber + " times.";
			}

			if ( sDescr.Length > 0 )	sDescr = " <Font Style=\"Comment\" Alt=\"" + sAltText + "\">" +sDescr + "</Font>";

			// In the title case the result is the function font, then the quoted title, then a
			// Comment font reading "Title check".
			return "<Font Style=\"Function\">WaitOnBrowser</Font>" + sTitle + sDescr;
		}

		/// <summary>
		/// Returns text rather than a number. A variable reference gives its name, a value that is
		/// not Int32 gives "Invalid Type", and a null value gives "Problem getting obj".
		/// </summary>
		private string GetCount(ValueStruct valueStruct)
		{
			// A variable reference returns its name before any type check is made.
			if (valueStruct.Extract) return valueStruct.VariableName;
			if ( valueStruct.objType == "WebAutomationReferences.ValueStruct" ) valueStruct = (ValueStruct)valueStruct.obj;
			if (valueStruct.type != "System.Int32") return "Invalid Type";
			object value = valueStruct.GetValue;
			if (value == null) return "Problem getting obj";
			return ((int)value).ToString();
		}

		/// <summary>
		/// Rebuilds every control from the action. m_bLoading stays true until the end, so the
		/// CheckedChanged, TextChanged and ValueChanged handlers fired by the defaults and the
		/// loaded values skip ThingsHaveChanged and do not write the half-loaded form back into the
		/// action.
		/// </summary>
		private bool SetDisplayAccordingToAction()
		{
			FunctionC myFunction = null;
			m_bLoading = true;
			m_RetryStruct = null;
			numRetryCount.Value = 0;
			SetFormToDefaults();
			myFunction = m_myTreeViewStruct.actionC.BaseFunction;
			if (myFunction == null) return false;

			//Retry Case
			if (myFunction.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowser))
			{
				// The first variable is the outer wrapper made by CreateValueStructArg, so its obj
				// is the inner struct, and that struct's obj holds the int count.
				m_RetryStruct = (ValueStruct) myFunction.Variables[0].obj;
				if ( m_RetryStruct != null && m_RetryStruct.obj != null )
				{
					// Negative stored counts are raised to 0 because NumericUpDown throws when
					// Value is below its Minimum, which defaults to 0.
					numRetryCount.Value = Math.Max((int)m_RetryStruct.obj, 0);
					numRetryCount.Focus();
				}
				// Checking the radio fires its CheckedChanged, which sets lblDescr but skips the
				// write-back because m_bLoading is still true.
				rdbShortWait.Checked = true;
			}
			//Retry Case
			else if (myFunction.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowserUntil))
			{
				m_RetryStruct = (ValueStruct) myFunction.Variables[0].obj;
                if (m_RetryStruct != null && m_RetryStruct.obj != null)
                {
                    txtMaxWaitTime.Text = ((int)m_RetryStruct.obj).ToString();
                    txtMaxWaitTime.Focus();
                }
				rdbShortWaitUntil.Checked = true;
			}
			//Push Page Case
			else if (myFunction.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowserWithPushPageOption))
				rdbPushPageWait.Checked = true;
			else if (myFunction.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowserWithTitleCheck))
			{
				rdbTitle.Checked	= true;
				// A null stored title casts to null, and the TextBox then shows empty text.
				txtTitle.Text		= (string) myFunction.Variables[0].obj;
				txtTitle.Focus();
			}
			else if (myFunction.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowserMinTime))
			{
				rdbWaitMin.Checked = true;
				// The min wait is a plain int, so it is cast directly with no unwrapping.
				txtMinWaitTime.Text = ((int)myFunction.Variables[0].obj).ToString();
				txtMinWaitTime.Focus();
			}
			else
			{
				// An unrecognised function fails the assertion in debug builds and returns false
				// before the detail view is reloaded.
				System.Diagnostics.Debug.Assert(false,"This combination of variables is not supported.  You must have chaged something.");
				return false;
			}

			// Setting false does not call UpdateAction, so the action loaded from the node is left
			// untouched.
			ThingsHaveChanged = false;
			m_bLoading = false;
			Globals.g_myDetailedView.LoadAction(this.m_treeNode);
			return true;}

		/// <summary>
		/// The defaults are 3 retries and 60000 ms for both waits. The values loaded afterwards
		/// overwrite only the fields of the stored case.
		/// </summary>
		private void SetFormToDefaults()
		{
			// Checking this radio unchecks the other four, because all five sit directly on the
			// form and form one group.
			rdbShortWait.Checked = true;
			txtTitle.Text = "";
			numRetryCount.Value = 3;
			txtMaxWaitTime.Text = "60000";
			txtMinWaitTime.Text = "60000";
		}

        /// <summary>
        /// Closing is always cancelled and the form is hidden, so the same instance can be loaded
        /// again. CloseQuietly skips both the discard prompt and the CustomFormClosed_Event
        /// callback.
        /// </summary>
        private void frmForEach_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Answering No cancels the close and keeps the form open with its edits; Yes, or no
            // pending changes, falls through to hiding.
            if (!CloseQuietly && ThingsHaveChanged && DialogResult.No == MessageBox.Show("Any changes made to this criteria are not yet saved. \r\n\r\nDo you really want to discard these changes?", "Ixmerio Functional Tester", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                e.Cancel = true;
            else
            {
                // The detail view is hidden and unsubscribed before the form is hidden.
                DetailViewVisable = false;
                this.Hide();
                e.Cancel = true;
                if (!CloseQuietly && CustomFormClosed_Event != null)
                    CustomFormClosed_Event(ReturnDialogResult, this.m_treeNode);
            }
        }

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// UpdateAction runs here as well, so the current control values are written even if no
			// handler has fired since the last edit.
			UpdateAction();
			// Cleared after the update so that Close does not show the discard prompt.
			ThingsHaveChanged = false;
			ReturnDialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Cancel does not restore the earlier action; edits already written by ThingsHaveChanged
		/// stay, and the result only tells the listener which button closed the form.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			ReturnDialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Replaces the action's functions with the one function that matches the checked radio
		/// button. It does nothing while loading. The retry and max wait values are wrapped by
		/// CreateValueStructArg, but the min wait is stored as a plain int, which is the same shape
		/// that SetDisplayAccordingToAction casts back.
		/// </summary>
		private void UpdateAction()
		{
			if (m_bLoading) return;

			// Clearing first leaves the action with exactly one function. Example: a retry count
			// of 5 becomes WaitOnBrowser with one wrapped argument of 5.
			m_myTreeViewStruct.actionC.Functions.Clear();

			if (rdbShortWait.Checked)
			{
				m_ActionC.Functions.Add(Globals.BuiltInFunctions.WaitOnBrowser,new object[]{CreateValueStructArg((int)numRetryCount.Value)});
			}
			else if (rdbShortWaitUntil.Checked)
			{
				// The text is parsed with 0 as the second argument; the parsed number is then
				// wrapped in the same two levels as the retry count.
				m_ActionC.Functions.Add(Globals.BuiltInFunctions.WaitOnBrowserUntil,new object[]{CreateValueStructArg((Common.Parser.Int32Parser(txtMaxWaitTime.Text,0)))});
			}
			else if (rdbPushPageWait.Checked)
			{
				m_ActionC.Functions.Add(Globals.BuiltInFunctions.WaitOnBrowserWithPushPageOption, new object[0]);
			}
			else if (rdbTitle.Checked)
			{
				// Stored as a plain string, the shape that SetDisplayAccordingToAction casts back.
				m_ActionC.Functions.Add(Globals.BuiltInFunctions.WaitOnBrowserWithTitleCheck,new object[]{(string) txtTitle.Text});
			}
			else if (rdbWaitMin.Checked)
			{
				m_ActionC.Functions.Add(Globals.BuiltInFunctions.WaitOnBrowserMinTime,new object[]{Common.Parser.Int32Parser(txtMinWaitTime.Text,0)});
			}
			else
			{
				System.Diagnostics.Debug.Assert(false,"This combination of variables is not supported.  You must have chaged something.");
			}



			// The generic title is rebuilt from the new function, copied into the node text, and
			// the tree is repainted so the node shows it at once.
			m_ActionC.UpdateGenericTitle(); 
			this.m_treeNode.Text =m_ActionC.Title;
			this.m_treeNode.TreeView.Refresh();
			Globals.g_myDetailedView.LoadAction(this.m_treeNode);
		}



		/// <summary>
		/// Builds a two-level value: an outer "WebAutomationReferences.ValueStruct" that holds an
		/// inner "System.Int32" struct. GetCount unwraps exactly one level of this.
		/// </summary>
		private ValueStruct CreateValueStructArg(int value)
		{
			// Example: 5000 gives an outer struct typed "WebAutomationReferences.ValueStruct"
			// whose value is an inner "System.Int32" struct holding 5000, and GetCount on it
			// returns "5000".
			ValueStruct arg = new ValueStruct("WebAutomationReferences.ValueStruct"
				,new ValueStruct("System.Int32" ,value ));
			return arg;
		}

		private void btnDetailView_Click(object sender, System.EventArgs e)
		{
			// The property sets the button State again, so the button and the view stay in step.
			if (btnDetailView.State == Buttons.enButtonState.Down)
				this.DetailViewVisable  = true;
			else
				this.DetailViewVisable  = false;
		}

		/// <summary>
		/// Setting this to true also rewrites the action through UpdateAction, so the tree node
		/// changes on every edit, not only on OK. Setting it to false only clears the flag.
		/// </summary>
		private bool ThingsHaveChanged
		{
			get { return m_bThingsHaveChanged; }
			set
			{
				// UpdateAction runs before the flag is stored, so the tree node already shows the
				// edit when the flag becomes true.
				if (value) UpdateAction();
				m_bThingsHaveChanged = value;
			}
		}

		private void rdbShortWait_CheckedChanged(object sender, System.EventArgs e)
		{
			// The label is updated even while loading, so the description always matches the
			// checked option.
			if (rdbShortWait.Checked)
				lblDescr.Text = "Wait the shortest amount of time before moving onto the next action. But if the next action fails, retry this action 'Retry Count' number of times.";

            if (m_bLoading) return;
            // CheckedChanged fires on the radio that loses the check as well as on the one that
            // gains it; this test lets only the newly checked one rewrite the action.
            if (!rdbShortWait.Checked) return;
                ThingsHaveChanged = true;
		}

		private void rdbShortWaitUntil_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rdbShortWaitUntil.Checked)
				lblDescr.Text = "Wait the shortest amount of time before moving onto the next action. But if the next action fails, continue to retry the this action until the 'Max Wait' time has been reached.";

			if (m_bLoading) return;
			if (!rdbShortWaitUntil.Checked) return;
			ThingsHaveChanged = true;
		}

		private void rdbPushPageWait_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rdbPushPageWait.Checked)
				lblDescr.Text = "Longer wait to ensure that you are not falsely on an intermittent page.";

            if (m_bLoading) return;
                if (!rdbPushPageWait.Checked) return;
                    ThingsHaveChanged = true;
		}

		private void rdbTitle_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rdbTitle.Checked)
				lblDescr.Text = "Wait until the title contains the desired words.";

			if (m_bLoading) return;
			if (!rdbTitle.Checked) return;
			ThingsHaveChanged = true;
		}
		/// <summary>
		/// Also wired to TextChanged, so typing selects the title option. The text itself reaches
		/// the action when this radio first becomes checked and again on Leave.
		/// </summary>
		private void txtTitle_Enter(object sender, System.EventArgs e)
		{
			if (m_bLoading) return;
			// Checked only fires CheckedChanged when it changes, so after the first keystroke
			// typing does not rewrite the action.
			rdbTitle.Checked = true;
		}

		private void txtTitle_Leave(object sender, System.EventArgs e)
		{
			if (m_bLoading) return;
			// Writes the finished title text into the action when focus leaves the box.
			ThingsHaveChanged = true;
		}

		/// <summary>
		/// Keeps the detail view positioned next to this form when the form moves; the Resize
		/// handler does the same.
		/// </summary>
		private void frmWaitOnBrowser_Move(object sender, System.EventArgs e)
		{
			Globals.SetDetailLocation(this);	 
		}

		private void g_myDetailedView_VisibleChanged(object sender, EventArgs e)
		{
			// Keeps the flag, the button state and the event subscription in step when the detail
			// view shows or hides itself.
			DetailViewVisable = Globals.g_myDetailedView.Visible;
		}

		private void frmWaitOnBrowser_Resize(object sender, EventArgs e)
		{
			Globals.SetDetailLocation(this);	
		}

		/// <summary>
		/// Also wired to TextChanged, so each keystroke selects this option and rewrites the
		/// action.
		/// </summary>
		private void txtMaxWaitTime_Enter(object sender, EventArgs e)
		{
			if (m_bLoading) return;
			// When this radio was not checked, its own handler has already rewritten the action;
			// the next line still writes the new text when it was already checked. Example: typing
			// 5000 writes 5, 50, 500 and then 5000.
			rdbShortWaitUntil.Checked = true;
			ThingsHaveChanged = true;
		}

		private void numRetryCount_ValueChanged(object sender, EventArgs e)
		{
			if (m_bLoading) return;
			// Editing the count switches to the retry option and rewrites the action with the new
			// value.
			rdbShortWait.Checked = true;
			ThingsHaveChanged = true;
		}

		/// <summary>
		/// Fires on any key press, before the value has changed. ValueChanged handles the new
		/// value.
		/// </summary>
		private void numRetryCount_KeyDown(object sender, KeyEventArgs e)
		{
			// Unlike the other edit handlers this does not test m_bLoading, and it writes the
			// action with the value as it stood before the key.
			rdbShortWait.Checked = true;
			ThingsHaveChanged = true;
		}

		private void txtMinWaitTime_Enter(object sender, EventArgs e)
		{
			if (m_bLoading) return;
			// Typing a min wait selects that option and writes each change into the action, as the
			// max wait box does.
			rdbWaitMin.Checked = true;
			ThingsHaveChanged = true;
		}

		private void rdbWaitMin_CheckedChanged(object sender, EventArgs e)
		{
			if (rdbWaitMin.Checked)
				lblDescr.Text = "Wait a minimum amount of time before waiting on the browser's busy state.";

			if (m_bLoading) return;
			// Only the newly checked radio writes back, so a switch between options rewrites the
			// action once.
			if (!rdbWaitMin.Checked) return;
			ThingsHaveChanged = true;
		}
    }
}
