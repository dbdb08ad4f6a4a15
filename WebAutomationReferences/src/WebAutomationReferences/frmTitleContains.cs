/*
 * Edits a browser title verification step held on a tree node: the text to look for, how it must
 * relate to the browser title (within, equal, not equal, not within) and whether case matters.
 * LoadAction takes the node's TreeViewStruct, builds its ActionC if needed and fills the controls
 * under the m_bLoading guard. After that, leaving the text box or changing a radio button sets
 * ThingsHaveChanged, whose setter calls UpdateAction. UpdateAction replaces the action's functions
 * with one title check and refreshes the node label and the shared detail view. Closing only hides
 * the form and hides the detail view, then raises CustomFormClosed_Event, so one instance serves
 * many LoadAction calls. ActionDescription renders an action as marked-up text from the same three
 * stored values.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Common;
using ErrorReporting;


using ElroLor;
using ElroLor.CalriRen;

namespace WebAutomationReferences
{
	/// <summary>
	/// Summary description for frmTitleContains.
	/// </summary>
	public class frmTitleContains : System.Windows.Forms.Form
	{
		/// <summary>
		/// Raised from the Closing handler with ReturnDialogResult and the node from LoadAction,
		/// unless CloseQuietly is set or the discard prompt is answered No.
		/// </summary>
		public event CustomFormClosed_EventHandler CustomFormClosed_Event;
		private Buttons.Button btnDetailView;
		private Buttons.Button btnOK;
		private Buttons.Button btnCancel;
		private System.Windows.Forms.TextBox txtTitle;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.RadioButton rdbInsensitive;
		private System.Windows.Forms.RadioButton rdbSensitive;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton rdbEqualTo;
		private System.Windows.Forms.RadioButton rdbWithin;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton rdbNotWithin;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ToolTip toolTip1;
		private Buttons.Button btnBrowserTitle;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.RadioButton rdbNotEqual;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// After LoadAction this is the same object as m_myTreeViewStruct.actionC, which is why the
		/// two names are used interchangeably below.
		/// </summary>
		private ActionC m_ActionC = null;
        /// <summary>
        /// True while SetDisplayAccordingToAction fills the controls; the text handlers and
        /// UpdateAction check it so programmatic changes are not taken as edits.
        /// </summary>
        private bool m_bLoading = false;
        private bool m_bCloseQuietly = false;
        /// <summary>
        /// Reset to Cancel by each LoadAction and switched to OK only by btnOK_Click, then handed
        /// to CustomFormClosed_Event.
        /// </summary>
        private DialogResult ReturnDialogResult = DialogResult.Cancel;
		/// <summary>
		/// Struct taken from the loaded node's Tag; holds the script manager, XML node and cached
		/// ActionC.
		/// </summary>
		private TreeViewStruct m_myTreeViewStruct = null;
        /// <summary>
        /// Pending-edit flag; the Closing handler asks before discarding only while it is true.
        /// </summary>
        private bool ThingsHaveChanged
        {
            get { return m_bThingsHaveChanged; }
            set
            {
                // Only a change to true writes the step: every edit is pushed into the action and
                // tree at once, while setting false just clears the flag.
                if (value == true)
                    UpdateAction();
                m_bThingsHaveChanged = value;
            }
        }
        private bool m_bThingsHaveChanged = false;
        private bool m_bDetailViewVisable = false;
        /// <summary>
        /// Drives both the shared detail view and this form's toggle button from one flag.
        /// </summary>
        public bool DetailViewVisable
        {
            get { return m_bDetailViewVisable; }
            set
            {
                m_bDetailViewVisable = value;
                Globals.g_myDetailedView.Visible = m_bDetailViewVisable;
                if (m_bDetailViewVisable == true)
                {
                    btnDetailView.State = Buttons.enButtonState.Down;
                    Globals.g_myDetailedView.Show();
                    Globals.SetDetailLocation(this);
                    // Watches the detail view so closing it elsewhere resets this form's button;
                    // removed on hide, which works because delegates compare by target and method.
                    Globals.g_myDetailedView.VisibleChanged += new EventHandler(this.g_myDetailedView_VisibleChanged);
                }
                else
                {
                    btnDetailView.State = Buttons.enButtonState.Normal;
                    Globals.g_myDetailedView.Hide();
                    Globals.g_myDetailedView.VisibleChanged -= new EventHandler(this.g_myDetailedView_VisibleChanged);
                }
            }
        }

        /// <summary>
        /// Node being edited; its Text is rewritten from the action title after each update, and it
        /// is passed to the detail view and the closed event.
        /// </summary>
        private ElroLor.CalriRen.TreeNode m_treeNode = null;

        public frmTitleContains()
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
				if(components != null)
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
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rdbInsensitive = new System.Windows.Forms.RadioButton();
            this.rdbSensitive = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.rdbEqualTo = new System.Windows.Forms.RadioButton();
            this.rdbWithin = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.rdbNotWithin = new System.Windows.Forms.RadioButton();
            this.btnBrowserTitle = new Buttons.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label4 = new System.Windows.Forms.Label();
            this.rdbNotEqual = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // btnDetailView
            // 
            this.btnDetailView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDetailView.BackColor = System.Drawing.Color.Transparent;
            this.btnDetailView.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDetailView.Location = new System.Drawing.Point(4, 166);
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
            this.btnOK.ButtonSize = Buttons.enSize.Medium;
            this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(256, 166);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(59, 28);
            this.btnOK.State = Buttons.enButtonState.Normal;
            this.btnOK.TabIndex = 29;
            this.btnOK.text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right );
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.ButtonSize = Buttons.enSize.Medium;
            this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(320, 166);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(59, 28);
            this.btnCancel.State = Buttons.enButtonState.Normal;
            this.btnCancel.TabIndex = 30;
            this.btnCancel.text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtTitle
            // 
            this.txtTitle.Anchor = ( (System.Windows.Forms.AnchorStyles)( ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right) ) );
            this.txtTitle.Location = new System.Drawing.Point(8, 32);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(372, 21);
            this.txtTitle.TabIndex = 35;
            this.txtTitle.Text = "";
            this.txtTitle.TextChanged += new System.EventHandler(this.txtTitle_TextChanged);
            this.txtTitle.Leave += new System.EventHandler(this.txtTitle_Leave);
            // 
            // panel1
            // 
            this.panel1.Anchor = ( (System.Windows.Forms.AnchorStyles)( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right) );
            this.panel1.BackColor = System.Drawing.Color.DimGray;
            this.panel1.Location = new System.Drawing.Point(4, 162);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(374, 2);
            this.panel1.TabIndex = 36;
            // 
            // rdbInsensitive
            // 
            this.rdbInsensitive.AutoCheck = false;
            this.rdbInsensitive.Location = new System.Drawing.Point(144, 144);
            this.rdbInsensitive.Name = "rdbInsensitive";
            this.rdbInsensitive.Size = new System.Drawing.Size(88, 16);
            this.rdbInsensitive.TabIndex = 47;
            this.rdbInsensitive.Text = "Insensitive";
            this.rdbInsensitive.Click += new System.EventHandler(this.rdbInsensitive_Click);
            this.rdbInsensitive.CheckedChanged += new System.EventHandler(this.rdbInsensitive_CheckedChanged);
            // 
            // rdbSensitive
            // 
            this.rdbSensitive.AutoCheck = false;
            this.rdbSensitive.Location = new System.Drawing.Point(144, 128);
            this.rdbSensitive.Name = "rdbSensitive";
            this.rdbSensitive.Size = new System.Drawing.Size(80, 16);
            this.rdbSensitive.TabIndex = 46;
            this.rdbSensitive.Text = "Sensitive";
            this.rdbSensitive.Click += new System.EventHandler(this.rdbSensitive_Click);
            this.rdbSensitive.CheckedChanged += new System.EventHandler(this.rdbSensitive_CheckedChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 128);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(136, 16);
            this.label3.TabIndex = 48;
            this.label3.Text = "Compare text as case";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(168, 16);
            this.label1.TabIndex = 49;
            this.label1.Text = "Searching for this text:";
            // 
            // rdbEqualTo
            // 
            this.rdbEqualTo.AutoCheck = false;
            this.rdbEqualTo.Location = new System.Drawing.Point(96, 72);
            this.rdbEqualTo.Name = "rdbEqualTo";
            this.rdbEqualTo.Size = new System.Drawing.Size(88, 16);
            this.rdbEqualTo.TabIndex = 51;
            this.rdbEqualTo.Text = "Equal To";
            this.rdbEqualTo.Click += new System.EventHandler(this.rdbEqualTo_Click);
            this.rdbEqualTo.CheckedChanged += new System.EventHandler(this.rdbEqualTo_CheckedChanged);
            // 
            // rdbWithin
            // 
            this.rdbWithin.AutoCheck = false;
            this.rdbWithin.Location = new System.Drawing.Point(96, 56);
            this.rdbWithin.Name = "rdbWithin";
            this.rdbWithin.Size = new System.Drawing.Size(64, 16);
            this.rdbWithin.TabIndex = 50;
            this.rdbWithin.Text = "Within";
            this.rdbWithin.Click += new System.EventHandler(this.rdbWithin_Click);
            this.rdbWithin.CheckedChanged += new System.EventHandler(this.rdbWithin_CheckedChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 57);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 16);
            this.label2.TabIndex = 52;
            this.label2.Text = "Above text is ";
            // 
            // rdbNotWithin
            // 
            this.rdbNotWithin.AutoCheck = false;
            this.rdbNotWithin.Location = new System.Drawing.Point(96, 104);
            this.rdbNotWithin.Name = "rdbNotWithin";
            this.rdbNotWithin.Size = new System.Drawing.Size(88, 16);
            this.rdbNotWithin.TabIndex = 53;
            this.rdbNotWithin.Text = "Not Within";
            this.rdbNotWithin.Click += new System.EventHandler(this.rdbNotWithin_Click);
            this.rdbNotWithin.CheckedChanged += new System.EventHandler(this.rdbNotWithin_CheckedChanged);
            // 
            // btnBrowserTitle
            // 
            this.btnBrowserTitle.Anchor = ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right );
            this.btnBrowserTitle.BackColor = System.Drawing.Color.Transparent;
            this.btnBrowserTitle.ButtonSize = Buttons.enSize.Large;
            this.btnBrowserTitle.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBrowserTitle.Location = new System.Drawing.Point(264, 2);
            this.btnBrowserTitle.Name = "btnBrowserTitle";
            this.btnBrowserTitle.Size = new System.Drawing.Size(115, 28);
            this.btnBrowserTitle.State = Buttons.enButtonState.Normal;
            this.btnBrowserTitle.TabIndex = 54;
            this.btnBrowserTitle.text = "Browser Title";
            this.toolTip1.SetToolTip(this.btnBrowserTitle, "Set text to current browser title.");
            this.btnBrowserTitle.Click += new System.EventHandler(this.btnBrowserTitle_Click);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(152, 57);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(88, 16);
            this.label5.TabIndex = 56;
            this.label5.Text = "browser title.";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(200, 10);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(72, 16);
            this.label4.TabIndex = 57;
            this.label4.Text = "Set text to ";
            // 
            // rdbNotEqual
            // 
            this.rdbNotEqual.AutoCheck = false;
            this.rdbNotEqual.Location = new System.Drawing.Point(96, 88);
            this.rdbNotEqual.Name = "rdbNotEqual";
            this.rdbNotEqual.Size = new System.Drawing.Size(104, 16);
            this.rdbNotEqual.TabIndex = 58;
            this.rdbNotEqual.Text = "Not Equal To";
            this.rdbNotEqual.Click += new System.EventHandler(this.rdbNotEqual_Click);
            this.rdbNotEqual.CheckedChanged += new System.EventHandler(this.rdbNotEqual_CheckedChanged);
            // 
            // frmTitleContains
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(386, 200);
            this.Controls.Add(this.rdbNotEqual);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnBrowserTitle);
            this.Controls.Add(this.rdbNotWithin);
            this.Controls.Add(this.rdbEqualTo);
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
            this.Controls.Add(this.label4);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MinimumSize = new System.Drawing.Size(392, 216);
            this.Name = "frmTitleContains";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " Browser title verification";
            this.Resize += new System.EventHandler(this.frmWaitOnBrowser_Resize);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmForEach_Closing);
            this.Move += new System.EventHandler(this.frmWaitOnBrowser_Move);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// When true, the Closing handler neither prompts nor raises CustomFormClosed_Event but
        /// still hides the form; LoadAction sets it back to false.
        /// </summary>
        public bool CloseQuietly
        {
            get { return m_bCloseQuietly; }
            set { m_bCloseQuietly = value; }
        }

        /// <summary>
        /// Returns false for a null node, a null Tag or an action with no function of type "None",
        /// and true once the controls show the stored values. The node is stored before the Tag
        /// check, so a false result still leaves it as the current node; a Tag of another type
        /// makes the cast throw.
        /// </summary>
        public bool LoadAction( ElroLor.CalriRen.TreeNode treeNode )
        {
            if (treeNode == null)
                return false;
            m_treeNode = treeNode;

            // Reset on every load so a reused form raises its closed event again.
            CloseQuietly = false;
            ReturnDialogResult = DialogResult.Cancel;
            // The node's Tag must hold the TreeViewStruct; a null Tag returns false.
            m_myTreeViewStruct = (TreeViewStruct)treeNode.Tag;
            if (m_myTreeViewStruct == null)
                return false;
            // Built once from the script manager and XML node and kept on the struct, so later
            // loads reuse it.
            if (m_myTreeViewStruct.actionC == null)
                m_myTreeViewStruct.actionC = new ActionC( m_myTreeViewStruct.scriptMgr, m_myTreeViewStruct.xmlNode);
            m_ActionC = m_myTreeViewStruct.actionC;

            return SetDisplayAccordingToAction();
        }

        /// <summary>
        /// Returns null for a null action; otherwise reads the base function's three values in the
        /// order UpdateAction writes them: title text, match mode, case flag.
        /// </summary>
        public string ActionDescription( ActionC myActionC )
        {
            string subject = "";
            string match = "";
            string sensitive = "";

            if (myActionC == null) return null;

            // The indexing below needs the base function to hold at least three values.
            FunctionC f = myActionC.BaseFunction;

            subject = "NotSet";             // This case should never happen
            // Subject stays "NotSet" when the first value is null; otherwise the text passes
            // through DisplayString and then XmlSafeStr before it goes into the markup.
            if (f.Variables[0].obj != null)
                subject = Common.XmlHelper.XmlSafeStr(CommonOTTView.DisplayString((string)f.Variables[0].Text));
            if (f.Variables[1].obj != null)
                switch (((string)f.Variables[1].obj).ToLower())
                {
                    case "contains": match = "Contains"; break;
                    case "equals":  match = "Equals"; break;
                    case "not equal": match = "Not Equal"; break;
                    case "not contained": match = "Not Within"; break;
                }
            if (f.Variables[2].obj != null)
                switch (((string)f.Variables[2].obj).ToLower())
                {
                    case "true": sensitive = "Case Sensitive"; break;
                    case "false": sensitive = "Case Insensitive"; break;
                }

            // The match goes in the visible text and the case setting in Alt; "contains" with
            // "true" gives Alt="Case Sensitive" and text "Contains". Unknown values give empty
            // strings.
            return "<Font Style=\"Function\">TitleVerification</Font> " + subject + "<Font Style=\"DescriptiveText\" Alt=\"" + sensitive +"\">" + match + "</Font>";
        }

        /// <summary>
        /// Resets the controls, then copies the stored values into them with m_bLoading set, so the
        /// resulting CheckedChanged and TextChanged events do not write the step back; returns
        /// false when no function of type "None" exists.
        /// </summary>
        private bool SetDisplayAccordingToAction()
        {
            FunctionC f = null;

            m_bLoading = true;

            // The defaults raise CheckedChanged and set the change flag, but UpdateAction returns
            // at once under m_bLoading and the flag is cleared again further down.
            SetFormToDefaults();
            // Takes the first function whose type is "None"; m_ActionC and the struct's actionC
            // are the same object.
            for (int i = 0; i < m_myTreeViewStruct.actionC.Functions.Count; i++)
                if (m_myTreeViewStruct.actionC.Functions[i].FunctionType == "None")
            {
                f = m_ActionC.Functions[i];
                break;
            }

            if (f == null) return false;            // Should never happen

            // Load controls with f's items...
            txtTitle.Text = (string)f.Variables[0].obj;
            // For example, stored values "Home", "equals", "false" give text Home with Equal To
            // and Insensitive checked; each Checked = true clears the other buttons through the
            // CheckedChanged handlers.
            if (f.Variables[1].obj != null)
                switch (((string)f.Variables[1].obj).ToLower())
                {
                    case "contains": rdbWithin.Checked = true; break;
                    case "equals": rdbEqualTo.Checked = true; break;
                    case "not equal": rdbNotEqual.Checked = true; break;
                    case "not contained": rdbNotWithin.Checked = true; break;
                }
            if (f.Variables[2].obj != null)
                switch (((string)f.Variables[2].obj).ToLower())
                {
                    case "true": rdbSensitive.Checked = true; break;
                    case "false": rdbInsensitive.Checked = true; break;
                }

            // Must run while m_bLoading is still true, so the flag is cleared without writing the
            // step again.
            ThingsHaveChanged = false;
            m_bLoading = false;
            // Reloaded only after the flags are settled, so the detail view shows the step as
            // stored.
            Globals.g_myDetailedView.LoadAction(m_treeNode);

            return true;
        }

        private void SetFormToDefaults()
        {
            // Within and Sensitive stay when the stored values are null or unrecognised.
            rdbWithin.Checked = true;
            rdbSensitive.Checked = true;
            txtTitle.Text = "";
        }

        private void frmForEach_Closing(object sender, CancelEventArgs e)
        {
            // The prompt appears only for a normal close with pending changes; answering No keeps
            // the dialog open and sends no event.
            if (!CloseQuietly && ThingsHaveChanged && (DialogResult.No == MessageBox.Show("Any changes made to this criteria are not yet saved. \r\n\r\n" +
                "Do you really want to discard these changes?", "Ixmerio Functional Tester", MessageBoxButtons.YesNo, MessageBoxIcon.Warning)))
                e.Cancel = true;
            else
            {
                DetailViewVisable = false;
                Hide();
                // The close is always cancelled and the form only hidden, so the same instance can
                // be reused through LoadAction.
                e.Cancel=true;
                // Edits already written by UpdateAction stay in the action and node whichever
                // result is sent here.
                if (!CloseQuietly && CustomFormClosed_Event != null)
                    CustomFormClosed_Event(ReturnDialogResult, m_treeNode);
            }
        }

        /// <summary>
        /// The step has normally been written already by the Leave or CheckedChanged handlers;
        /// calling UpdateAction again also takes text still in the box if Leave has not run.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            UpdateAction();
            // Cleared after writing so the Closing handler does not ask about discarding.
            ThingsHaveChanged = false;
            ReturnDialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Closing then asks about discarding if ThingsHaveChanged is still true.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            ReturnDialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Rebuilds the step from the controls. For example, text "Home" with Within and
        /// Insensitive checked gives the values { "Home", "Contains", "False" }; with no match
        /// button of the first three checked, the match falls back to Contains.
        /// </summary>
        private void UpdateAction()
        {
            string inputText = null;
            string match = "";
            string sensitive = "";

            // Loading sets controls that raise CheckedChanged, which sets ThingsHaveChanged and
            // lands here; without this guard the function would be rebuilt from half-loaded
            // controls.
            if (m_bLoading) return;

            // An empty box is stored as null, not as an empty string.
            if (txtTitle.Text.Length > 0)                                   inputText = txtTitle.Text;
            // Stored in mixed case; the readers compare lower-cased, so "Not Contained" matches
            // "not contained".
            if ( rdbNotWithin.Checked)                                      match = "Not Contained";
            else if (rdbEqualTo.Checked)                                    match = "Equals";
            else if (rdbNotEqual.Checked)                                   match = "Not Equal";
            else match = "Contains";
            if (rdbSensitive.Checked)                                       sensitive = "True";
            else                                                            sensitive = "False";

            // The action is left with exactly one function, the title check with its three values.
            m_myTreeViewStruct.actionC.Functions.Clear();
            // Array order must stay text, match, case, because SetDisplayAccordingToAction and
            // ActionDescription read Variables[0], [1] and [2] in that order.
            m_ActionC.Functions.Add(Globals.BuiltInFunctions.TitleContains, new object[] { inputText, match, sensitive });

            m_ActionC.UpdateGenericTitle();
            // The tree label comes from the title the action generates, so the node text follows
            // every written edit.
            m_treeNode.Text = m_ActionC.Title;
            m_treeNode.TreeView.Refresh();

            // Reloaded so the detail view shows the rewritten step.
            Globals.g_myDetailedView.LoadAction(m_treeNode);
        }

        private void btnDetailView_Click(object sender, System.EventArgs e)
        {
            // The button has already changed its State when Click is raised, so its state gives
            // the visibility to set.
            if (btnDetailView.State == Buttons.enButtonState.Down)
                DetailViewVisable = true;
            else
                DetailViewVisable = false;
        }

        private void txtTitle_TextChanged(object sender, System.EventArgs e)
        {
            if (m_bLoading) return;
            // Typing only enables OK; the step is written when the box loses focus or OK is
            // pressed.
            btnOK.Enabled = true;
        }

        /// <summary>
        /// Leaving the box is the point where typed text is written to the step, through the
        /// ThingsHaveChanged setter.
        /// </summary>
        private void txtTitle_Leave(object sender, System.EventArgs e)
        {
            if (m_bLoading) return;
            ThingsHaveChanged = true;
        }

        private void frmWaitOnBrowser_Move(object sender, System.EventArgs e)
        {
            // Keeps the detail view placed beside this form.
            Globals.SetDetailLocation(this);
        }

        /// <summary>
        /// Mirrors the view's visibility back into DetailViewVisable, so hiding the view from
        /// elsewhere resets this form's button and detaches this handler.
        /// </summary>
        private void g_myDetailedView_VisibleChanged(object sender, System.EventArgs e)
        {
            DetailViewVisable = Globals.g_myDetailedView.Visible;
        }

        /// <summary>
        /// Same repositioning as on Move.
        /// </summary>
        private void frmWaitOnBrowser_Resize(object sender, System.EventArgs e)
        {
            Globals.SetDetailLocation(this);
        }
        /// <summary>
        /// Each match handler clears the other three, keeping one of the four checked, then marks
        /// an edit, which writes the step at once unless loading.
        /// </summary>
        private void rdbWithin_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking the others raises their CheckedChanged with Checked false, which does
            // nothing, so there is no loop.
            if (rdbWithin.Checked)
            {
                rdbEqualTo.Checked = false;
                rdbNotWithin.Checked = false;
                rdbNotEqual.Checked = false;
                ThingsHaveChanged = true;
            }
        }

        private void rdbEqualTo_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbEqualTo.Checked)
            {
                rdbWithin.Checked = false;
                rdbNotWithin.Checked = false;
                rdbNotEqual.Checked = false;
                ThingsHaveChanged = true;
            }
        }
        private void rdbNotEqual_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbNotEqual.Checked)
            {
                rdbWithin.Checked = false;
                rdbNotWithin.Checked = false;
                rdbEqualTo.Checked = false;
                ThingsHaveChanged = true;
            }
        }
        private void rdbNotWithin_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbNotWithin.Checked)
            {
                rdbEqualTo.Checked = false;
                rdbWithin.Checked = false;
                rdbNotEqual.Checked = false;
                ThingsHaveChanged = true;
            }
        }

        /// <summary>
        /// The two case buttons form their own pair, separate from the match group; checking either
        /// one writes the step in the same way.
        /// </summary>
        private void rdbSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbSensitive.Checked)
            {
                rdbInsensitive.Checked = false;
                ThingsHaveChanged = true;
            }
        }

        private void rdbInsensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbInsensitive.Checked)
            {
                rdbSensitive.Checked = false;
                ThingsHaveChanged = true;
            }
        }

        private void btnBrowserTitle_Click(object sender, System.EventArgs e)
        {
            // Goes through TextChanged only, so the new title reaches the step on Leave or OK.
            txtTitle.Text = Globals.g_GlobalRefs.g_BrowserMgr.Title;
        }

        /// <summary>
        /// AutoCheck is off, so a click never checks a button by itself; these handlers check it
        /// and the CheckedChanged handlers uncheck the rest.
        /// </summary>
        private void rdbWithin_Click(object sender, EventArgs e)
        {
            rdbWithin.Checked = true;
        }

        private void rdbEqualTo_Click(object sender, EventArgs e)
        {
            rdbEqualTo.Checked = true;
        }

        private void rdbNotWithin_Click(object sender, EventArgs e)
        {
            rdbNotWithin.Checked = true;
        }

        private void rdbSensitive_Click(object sender, EventArgs e)
        {
            rdbSensitive.Checked = true;
        }

        private void rdbInsensitive_Click(object sender, EventArgs e)
        {
            rdbInsensitive.Checked = true;
        }

        private void rdbNotEqual_Click(object sender, EventArgs e)
        {
            rdbNotEqual.Checked = true;
        }

    }
}
