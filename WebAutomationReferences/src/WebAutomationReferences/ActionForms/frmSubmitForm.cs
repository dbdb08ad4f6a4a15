/*
 * Edits one submit-form step attached to a tree node. LoadAction reads the node's TreeViewStruct,
 * builds or reuses its ActionC, and shows the stored HTML element as a snapshot image. A new
 * element can come from capture or from pasted element XML, and either one sets ThingsHaveChanged.
 * That setter rewrites the action at once as a FindHtmlElm call followed by SubmitForm, retitles
 * the node and reloads the global detail view. OK and Cancel both go through Close, which the
 * Closing handler turns into a Hide plus CustomFormClosed_Event carrying ReturnDialogResult and
 * the node.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;

using Common;
using ElroLor.CalriRen;
using Buttons;


namespace WebAutomationReferences.ActionForms
{
    /// <summary>
    /// Editor for one submit-form step. Closing only hides the window, so one instance is reused
    /// across LoadAction calls, and the result goes out through CustomFormClosed_Event.
    /// </summary>
    public class frmSubmitForm : Form
    {        
        /// <summary>
        /// Raised by the closing handler with ReturnDialogResult and m_treeNode, so subscribers get
        /// the node whether the user chose OK or Cancel.
        /// </summary>
        public event CustomFormClosed_EventHandler CustomFormClosed_Event;

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel pnlHolder;

        /// <summary>
        /// Taken from the node's Tag by LoadAction; its actionC is the object UpdateAction
        /// rewrites.
        /// </summary>
        private TreeViewStruct m_myTreeViewStruct = null;

        private bool m_bThingsHaveChanged = false;
        private bool m_bLoading = false;
        private bool m_bCloseQuietly = false;
        ElroLor.TelnoTro.ListViewItem m_LastSelectedRow = null;
        private bool m_bDetailViewVisable = false;
        /// <summary>
        /// Node being edited; UpdateAction overwrites its Text with the new title, and the closed
        /// event hands it back.
        /// </summary>
        private ElroLor.CalriRen.TreeNode m_treeNode = null;
        private int m_nSelectedVariable = 0;
        private PictureBox picbImageDisplay;
        private Buttons.Button btnCancel;
        private Buttons.Button btnOK;
        private Buttons.Button btnDetailView;
        private ContextMenu menuImage;
        private MenuItem menuChangeElement;
        private MenuItem menuShowElement;
        private MenuItem menuShowAllElements;
        private MenuItem menuItem1;
        private MenuItem menuCopy;
        private MenuItem menuPaste;
        private Buttons.Button btnChangeForm;
        /// <summary>
        /// Element the step targets; capture or paste replaces it, and it becomes the argument of
        /// the FindHtmlElm call.
        /// </summary>
        private HtmlElementStruct.BASE m_myBaseStruct = null;
        private ValueStruct m_ClickVariable = null;
        /// <summary>
        /// Reset to Cancel by each LoadAction and set to OK only by btnOK_Click.
        /// </summary>
        private DialogResult ReturnDialogResult = DialogResult.Cancel;

        private System.ComponentModel.Container components = null;

        public frmSubmitForm()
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

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.label3 = new System.Windows.Forms.Label();
            this.pnlHolder = new System.Windows.Forms.Panel();
            this.picbImageDisplay = new System.Windows.Forms.PictureBox();
            this.btnCancel = new Buttons.Button();
            this.btnOK = new Buttons.Button();
            this.btnDetailView = new Buttons.Button();
            this.btnChangeForm = new Buttons.Button();
            this.menuImage = new System.Windows.Forms.ContextMenu();
            this.menuChangeElement = new System.Windows.Forms.MenuItem();
            this.menuShowElement = new System.Windows.Forms.MenuItem();
            this.menuShowAllElements = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuCopy = new System.Windows.Forms.MenuItem();
            this.menuPaste = new System.Windows.Forms.MenuItem();
            this.pnlHolder.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.label3.Location = new System.Drawing.Point(16, 1);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 16);
            this.label3.TabIndex = 21;
            this.label3.Text = "Snapshot of form";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlHolder
            // 
            this.pnlHolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
            this.pnlHolder.AutoScroll = true;
            this.pnlHolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlHolder.Controls.Add(this.picbImageDisplay);
            this.pnlHolder.Location = new System.Drawing.Point(8, 16);
            this.pnlHolder.Name = "pnlHolder";
            this.pnlHolder.Size = new System.Drawing.Size(448, 168);
            this.pnlHolder.TabIndex = 22;
            this.pnlHolder.Resize += new System.EventHandler(this.pnlHolder_Resize);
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
            this.picbImageDisplay.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picbImageDisplay_MouseDown);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.ButtonSize = Buttons.enSize.Small;
            this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnCancel.Location = new System.Drawing.Point(397, 190);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(59, 28);
            this.btnCancel.State = Buttons.enButtonState.BtnStateNormal;
            this.btnCancel.TabIndex = 41;
            this.btnCancel.text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.BackColor = System.Drawing.Color.Transparent;
            this.btnOK.ButtonSize = Buttons.enSize.Small;
            this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnOK.Location = new System.Drawing.Point(336, 190);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(59, 28);
            this.btnOK.State = Buttons.enButtonState.BtnStateNormal;
            this.btnOK.TabIndex = 40;
            this.btnOK.text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnDetailView
            // 
            this.btnDetailView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDetailView.BackColor = System.Drawing.Color.Transparent;
            this.btnDetailView.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnDetailView.Location = new System.Drawing.Point(8, 190);
            this.btnDetailView.Name = "btnDetailView";
            this.btnDetailView.Selectable = true;
            this.btnDetailView.Size = new System.Drawing.Size(85, 28);
            this.btnDetailView.State = Buttons.enButtonState.BtnStateNormal;
            this.btnDetailView.TabIndex = 39;
            this.btnDetailView.text = "Detail View";
            this.btnDetailView.Click += new System.EventHandler(this.btnDetailView_Click);
            // 
            // btnChangeForm
            // 
            this.btnChangeForm.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnChangeForm.BackColor = System.Drawing.Color.Transparent;
            this.btnChangeForm.ButtonSize = Buttons.enSize.Medium;
            this.btnChangeForm.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnChangeForm.Location = new System.Drawing.Point(160, 190);
            this.btnChangeForm.Name = "btnChangeForm";
            this.btnChangeForm.Size = new System.Drawing.Size(115, 28);
            this.btnChangeForm.State = Buttons.enButtonState.BtnStateNormal;
            this.btnChangeForm.TabIndex = 42;
            this.btnChangeForm.text = "Change Form";
            this.btnChangeForm.Click += new System.EventHandler(this.menuChangeElement_Click);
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
            // frmSubmitForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(464, 222);
            this.Controls.Add(this.btnChangeForm);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnDetailView);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pnlHolder);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(472, 248);
            this.Name = "frmSubmitForm";
            this.Text = " Submit Form";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmSubmitForm_Closing);
            this.pnlHolder.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Setting this to true rebuilds the action at once through UpdateAction. Setting it to
        /// false only clears the flag and writes nothing.
        /// </summary>
        private bool ThingsHaveChanged
        {
            get { return m_bThingsHaveChanged; }
            set
            {
                if ( value )
                    UpdateAction();
                // UpdateAction runs before the flag is stored, so an exception there leaves the
                // flag unchanged.
                m_bThingsHaveChanged = value;
            }
        }

        public bool DetailViewVisable
        {
            get { return m_bDetailViewVisable; }
            set
            {
                // Returning on an unchanged value keeps at most one VisibleChanged handler
                // attached, even though the handler sets this property again.
                if ( m_bDetailViewVisable == value )
                    return;
            
                m_bDetailViewVisable = value;
            
                Globals.g_myDetailedView.Visible = m_bDetailViewVisable;
            
                if ( m_bDetailViewVisable )
                {
                    btnDetailView.State = Buttons.enButtonState.BtnStatePressed;
                    Globals.g_myDetailedView.Show();
                    Globals.SetDetailLocation(this);
                    // Lets the detail view being hidden elsewhere flow back into this property, so
                    // the button pops up again; the false branch of this setter then detaches the
                    // handler.
                    Globals.g_myDetailedView.VisibleChanged += new EventHandler(g_myDetailedView_VisibleChanged);
                }
                else
                {
                    btnDetailView.State = Buttons.enButtonState.BtnStateNormal;
                    Globals.g_myDetailedView.Hide();
                    // A new delegate for the same target and method compares equal, so this
                    // removes the handler added when the view was shown.
                    Globals.g_myDetailedView.VisibleChanged -= new EventHandler(g_myDetailedView_VisibleChanged);
                }
            }
        }

        /// <summary>
        /// When true, closing still hides the form but skips the discard prompt and the closed
        /// event.
        /// </summary>
        public bool CloseQuietly
        {
            get { return m_bCloseQuietly; }
            set
            {
                m_bCloseQuietly = value;
            }
        }

        /// <summary>
        /// Returns false for a null node, a node without a TreeViewStruct tag, or an action whose
        /// base function is not SubmitForm. The element is cleared first so a failed load does not
        /// keep the previous one.
        /// </summary>
        public bool LoadAction(ElroLor.CalriRen.TreeNode treeNode)
        {
            m_myBaseStruct = null;

            if ( treeNode == null )
                return false;
 
            m_treeNode = treeNode;

            // Reset on every load so an earlier quiet close does not suppress the prompt or the
            // closed event.
            CloseQuietly = false;
            ReturnDialogResult = DialogResult.Cancel;

            // The explicit cast throws if Tag holds some other type; only a null Tag leads to the
            // false return below.
            m_myTreeViewStruct = (TreeViewStruct) treeNode.Tag;

            if ( m_myTreeViewStruct == null )
                return false;
            else
            {
                // The ActionC is built on first use and cached on the tree struct for later loads.
                if ( m_myTreeViewStruct.actionC == null )
                    m_myTreeViewStruct.actionC = new ActionC(m_myTreeViewStruct.scriptMgr, m_myTreeViewStruct.xmlNode);

                m_myBaseStruct = m_myTreeViewStruct.actionC.BaseHtmlStuct;

                // The load result is whether the action's base function fits this editor.
                return SetDisplayAccordingToAction();
            }
        }

        /// <summary>
        /// Returns null when there is no action or no element. Otherwise it returns the styled
        /// markup for the tree title.
        /// </summary>
        public string ActionDescription(ActionC myActionC)
        {
            if ( myActionC == null )
                return null;

            HtmlElementStruct.BASE myHtmlStruct = myActionC.BaseHtmlStuct;
            if ( myHtmlStruct == null )
                return null;

            // Example: if GenericDesc gives X, the result is the Function-styled word SubmitForm,
            // a space, then X wrapped in the HtmlElm style.
            string style = "<Font Style=\"HtmlElm\">" + HtmlElementStruct.GenericDesc(myHtmlStruct) + "</Font>";
            return "<Font Style=\"Function\">SubmitForm</Font> " + style ;
        }

        private void g_myDetailedView_VisibleChanged(object sender, EventArgs e)
        {
            // Mirrors the shared view's visibility into this form's button state.
            this.DetailViewVisable = Globals.g_myDetailedView.Visible;
        }
   
        #region EventHandlers
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Cleared before Close so the closing handler does not ask about discarding.
            ThingsHaveChanged = false;
            // Nothing is written here; each change already rewrote the action when it was made,
            // and clearing the flag only skips the prompt.
            ReturnDialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Does not undo changes already written to the action by ThingsHaveChanged.
            ReturnDialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The close is always cancelled and the window hidden instead. Answering No to the prompt
        /// keeps it open. The closed event is raised only when CloseQuietly is false.
        /// </summary>
        private void frmSubmitForm_Closing(object sender, CancelEventArgs e)
        {
            // Short-circuit evaluation shows the message box only when the close is not quiet and
            // changes are pending.
            if ( !CloseQuietly && ThingsHaveChanged && 
                DialogResult.No == MessageBox.Show( "Any changes made to this criteria are not yet saved. \r\n\r\nDo you really want to discard these changes?","Ixmerio Functional Tester",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) )
            {
                e.Cancel = true;
            }
            else
            {
                // Setting false writes nothing, so declining to keep changes does not trigger
                // another rewrite.
                ThingsHaveChanged = false;
                // Hides the shared detail view along with this form and detaches its
                // VisibleChanged handler.
                DetailViewVisable = false;
                Hide();
                // Cancelling keeps the form undisposed so the same instance can be loaded and
                // shown again.
                e.Cancel = true;
                if (!CloseQuietly && CustomFormClosed_Event != null)
                    CustomFormClosed_Event.Invoke(ReturnDialogResult, m_treeNode);
            }
        }

        #endregion
        #region UpdateAction
        /// <summary>
        /// Rebuilds the function list in a fixed order. SubmitForm takes the RetStruct of the last
        /// function added, which must be the FindHtmlElm call just before it.
        /// </summary>
        private void UpdateAction()
        {
            if (m_bLoading)
                return;

            // Clearing first keeps repeated updates from piling up duplicate calls.
            m_myTreeViewStruct.actionC.Functions.Clear();

            // 
            // Generate Html_Elm call...
            //
            m_myTreeViewStruct.actionC.Functions.Add(Globals.BuiltInFunctions.FindHtmlElm, new object[] { m_myBaseStruct });

            // 
            // Generate SubmitForm call...
            // 
            m_myTreeViewStruct.actionC.Functions.Add(Globals.BuiltInFunctions.SubmitForm, new object[] { m_myTreeViewStruct.actionC.Functions[m_myTreeViewStruct.actionC.Functions.Count - 1].RetStruct});

            // 
            // Update the Action's title...
            // 
            m_myTreeViewStruct.actionC.UpdateGenericTitle();
            
            // 
            // Reload the Action...
            // 
            m_treeNode.Text = m_myTreeViewStruct.actionC.Title;
            // Redraws the tree so the new title shows right away.
            m_treeNode.TreeView.Refresh();

            // Reloads the shared detail view so it lists the rebuilt functions.
            Globals.g_myDetailedView.LoadAction(m_treeNode);
        }
        #endregion
        #region SetDisplayAccordingToAction
        /// <summary>
        /// An action with no base function yet is accepted as a new submit-form step. Any other
        /// function name is rejected.
        /// </summary>
        private bool SetDisplayAccordingToAction()
        {
            //
            // check to see if this action belongs to this function
            //
            FunctionC FunctionUsed = null;
            // Null for an action that has no functions yet.
            FunctionUsed = m_myTreeViewStruct.actionC.BaseFunction;
            if ( FunctionUsed != null && FunctionUsed.FunctionName != Globals.BuiltInFunctions.SubmitForm.FunctionName)
                return false;

            // Refresh the snapshot
            CommonOTTView.RefreshImageDisplay(m_myBaseStruct, pnlHolder, picbImageDisplay);

            // Points the detail view at this node on every display refresh.
            Globals.g_myDetailedView.LoadAction(m_treeNode);
            
            return true;
        }
        #endregion

        private void pnlHolder_Resize(object sender, EventArgs e)
        {
            // Keeps the snapshot placed correctly as the panel grows or shrinks.
            CommonOTTView.ChangeImageLocation(pnlHolder, picbImageDisplay);
        }

        private void btnDetailView_Click(object sender, EventArgs e)
        {
            // The button's state after the click is taken as the wanted visibility.
            if ( btnDetailView.State == Buttons.enButtonState.BtnStatePressed )
                DetailViewVisable = true;
            else
                DetailViewVisable = false;

        }


        private void picbImageDisplay_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if ( e.Button == MouseButtons.Right )
			{
                // Show all elements is offered only when the element matches more than one
                // identical element.
                if ( m_myBaseStruct != null && m_myBaseStruct.TotalIdenticalIndex > 1 )
                    menuShowAllElements.Enabled = true;
                else
                    menuShowAllElements.Enabled = false;

                // Opens the menu at the click point, relative to the control that got the click.
                menuImage.Show (((Control) sender), new Point(e.X, e.Y));
			}
        }

        private void menuShowElement_Click(object sender, System.EventArgs e)
        {
            // Passes the current element to the shared helper, which may receive null if no
            // element is loaded.
            CommonOTTView.ShowElement(m_myBaseStruct);
        }

        private void menuShowAllElements_Click(object sender, System.EventArgs e)
        {
            CommonOTTView.ShowAllHtmlElements(m_myBaseStruct);
        }

        /// <summary>
        /// Wired to both the Change element menu item and the Change Form button.
        /// </summary>
        private void menuChangeElement_Click(object sender, System.EventArgs e)
        {
            // Disable the button so it won't be clicked while the Capture form is showing for this window
            btnChangeForm.Enabled = false;

            // If failure, abort action
            if ( ! CommonOTTView.ChangeHtmlElement(this, ref this.m_myBaseStruct, pnlHolder, picbImageDisplay, true) )
            {
                // Re-enabled on failure as well, so the button is not left dead after a cancelled
                // capture.
                btnChangeForm.Enabled = true;
                return;
            }
          
            // Redraws the snapshot for the new element; its return value is ignored here.
            SetDisplayAccordingToAction();
            // Rewrites the action and the node title at once.
            ThingsHaveChanged = true;

            // Re-enabled on the success path after the action has been rewritten.
            btnChangeForm.Enabled = true;
            // Switching TopMost on and off brings the window to the front after the capture form
            // without keeping it above others.
            TopMost = true;
            TopMost = false;
        }

        /// <summary>
        /// Has the same logic as picbImageDisplay_MouseDown for whatever control it is attached to.
        /// </summary>
        private void ShowingMenu_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if ( e.Button == MouseButtons.Right )
			{
                if ( m_myBaseStruct != null && m_myBaseStruct.TotalIdenticalIndex > 1 )
                    menuShowAllElements.Enabled = true;
                else
                    menuShowAllElements.Enabled = false;

                menuImage.Show (((Control) sender), new Point(e.X, e.Y));
			}
        }

        private void menuCopy_Click(object sender, System.EventArgs e)
        {
            // Nothing to copy when no element is loaded.
            if ( m_myBaseStruct == null )
                return;

            // The element's XML is what paste and the popup check later parse back.
            ClipboardClass.SetData(m_myBaseStruct.Xml);
        }

        private void menuPaste_Click(object sender, System.EventArgs e)
        {
            string strClipText = "";
            // The clipboard helper may return null, which the next check handles.
            strClipText = ClipboardClass.GetData();
            // Clipboard text that does not start with "<" is ignored before any parse is tried.
            if ( strClipText == null || !strClipText.StartsWith("<") )
                return;

            HtmlElementStruct.BASE myStruct;
            try
            {
                // A null result and an exception both leave the current element unchanged.
                myStruct = HtmlElementStruct.CreateStruct(strClipText);

                if ( myStruct == null )
                    return;
            }
            catch
            {
                return;
            }

            // The element is replaced only after a successful parse; redraw and action rewrite
            // follow in that order.
            m_myBaseStruct = myStruct;
            SetDisplayAccordingToAction();
            ThingsHaveChanged = true;
        }

        /// <summary>
        /// Copy is enabled only when an element exists. Paste is enabled only when the clipboard
        /// text starts with "&lt;" and parses to an element with a non-empty TagName.
        /// </summary>
        private void menuImage_Popup(object sender, System.EventArgs e)
        {
            string strClipText = "";
            
            menuPaste.Enabled = false;
            menuCopy.Enabled = true;

            if ( m_myBaseStruct == null )
                menuCopy.Enabled = false;

            strClipText = ClipboardClass.GetData();			
			if ( strClipText != null && strClipText.StartsWith("<") )
			{
				try
				{
					// Builds the element only to test it; any exception leaves Paste disabled.
					HtmlElementStruct.BASE myHtmlStruct = new HtmlElementStruct.BASE(strClipText);
					if ( myHtmlStruct.TagName.Length > 0 )
						menuPaste.Enabled = true;
				}
				catch
				{ }
			}
        }
    }
}
