/*
 * Handles the recorder tree's editing, keyboard shortcuts, file and node dragging, and
 * step-by-step playback. Each tree node carries a TreeViewStruct in its Tag. A double-click or
 * right-click either selects a scriptlet parameter or opens the node's action form. That form is
 * found through Globals.g_MemberArray by the action's function and is driven by reflection. When a
 * function has no action form, the shared Globals.g_myDetailedView is shown instead. LoadedForm
 * records the last window placed beside a node, and the key handlers only act while this form, the
 * detailed view, the image display or LoadedForm has focus. F11 keeps m_myActionC across presses
 * so each press runs one function of the active action. CheckLoadedFile must pass, closing forms
 * and settling unsaved changes, before a dropped script file is loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;

using System.Windows.Forms;
using Microsoft.Win32;



using WebAutomationReferences;

using Common;

namespace FunctionalTester
{
    //***************************************************************************
    //Action Recorder Class
    //***************************************************************************
    #region " Class "

    public partial class FunctionalTester : System.Windows.Forms.Form
    {

        #region " Methods "

        //delete a node
        private void DeleteTreeNode(ElroLor.CalriRen.TreeNode treeNode)
        {
            // Nodes without a TreeViewStruct tag are left alone; nothing is removed from either
            // the tree or the script XML.
            if (treeNode == null)
                return;

            if (treeNode.Tag == null)
                return;

            // The active node is cleared first so the playback pointer never refers to a node that
            // is leaving the tree.
            if (Globals.g_TreeViewMgr.ActiveTreeNode == treeNode)
                Globals.g_TreeViewMgr.ActiveTreeNode = null;

            TreeViewStruct myTreeViewStruct = (TreeViewStruct)treeNode.Tag;
            // The XML is removed through the node's own scriptMgr, not CurrentScriptMgr, using the
            // XPath stored with the node, before the tree node itself is removed.
            myTreeViewStruct.scriptMgr.RemoveXML(myTreeViewStruct.XPath);

            treeNode.Remove();
            // After removal the tree may have a different selection; the display view is refreshed
            // for whichever node is selected now, if any.
            if (RecorderTreeView.SelectedNode != null)
                UpdateDisplayView((TreeViewStruct)RecorderTreeView.SelectedNode.Tag);

            // If the active section node no longer belongs to any tree after this removal (its
            // TreeView is null), the stale reference is dropped.
            if (Globals.g_TreeViewMgr.ActiveSectionTreeNode != null && Globals.g_TreeViewMgr.ActiveSectionTreeNode.TreeView == null)
                Globals.g_TreeViewMgr.ActiveSectionTreeNode = null;
        }

        //double click on a variable in the variable tree
        private void lstvwScriptVariable_DoubleClick(object sender, EventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs, ref bool Cancel)
        {
            // Double-click reuses the Edit Variable menu handler, so both paths edit the selected
            // row the same way.
            menuEditVariable_Click(null, null);
        }

        //allow the user to edit a variable - called when you select menu item
        private void menuEditVariable_Click(object sender, EventArgs e)
        {
            // The selected index is kept so the same row can be redrawn and reselected after the
            // editor closes.
            int nSelectedIndex = lstvwScriptVariable.SelectedIndex;
            System.Windows.Forms.DialogResult dlgResult = System.Windows.Forms.DialogResult.Cancel;

            ValueStruct myValueStruct = (ValueStruct)lstvwScriptVariable.Items[nSelectedIndex].Tag;
            // The value is re-read only when State is Nothing; in any other state the editor shows
            // the value as it was last stored.
            if (State == Globals.enCurrentState.Nothing)
                myValueStruct.RefreshValue();

            Globals.g_myfrmVariableEditor.LoadView(myValueStruct, false);
            // Clearing Owner before assigning this form re-parents the shared editor dialog on
            // every edit.
            Globals.g_myfrmVariableEditor.Owner = null;
            Globals.g_myfrmVariableEditor.Owner = this;
            Globals.g_myfrmVariableEditor.ShowDialog();
            // The editor's own Return property, not ShowDialog's return value, decides whether the
            // edit is applied.
            dlgResult = Globals.g_myfrmVariableEditor.Return;
            if (dlgResult == System.Windows.Forms.DialogResult.OK)
            {
                // On OK the row is redrawn and reselected, and then the value's XML is refreshed
                // from the edited value.
                RefreshScriptVariableItem(nSelectedIndex);
                lstvwScriptVariable.Items[nSelectedIndex].Selected = true;
                myValueStruct.RefreshXmlValues();
            }
        }

        //called when you select create menu item
        private void menuCreateVariable_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.DialogResult dlgResult = System.Windows.Forms.DialogResult.Cancel;

            // The editor is opened with the current script manager and the Script array location.
            // On OK the whole variable list is rebuilt with RefreshScriptVar rather than
            // refreshing a single row.
            Globals.g_myfrmVariableEditor.LoadView(this.CurrentScriptMgr, ValueStruct.enArrayLocation.Script);
            Globals.g_myfrmVariableEditor.ShowDialog();
            dlgResult = Globals.g_myfrmVariableEditor.Return;
            if (dlgResult == System.Windows.Forms.DialogResult.OK)
                RefreshScriptVar(this.CurrentScriptMgr);
        }





        #endregion




        #region " Event Handlers "

        //delete the currently selected parameter
        private void mnuRemoveParm_Click(object sender, System.EventArgs e)
        {
            // m_SelectedParmSubItem's Index is used as the position in
            // CurrentScriptMgr.Parameters. The scriptlet title check runs afterwards because the
            // parameter list has changed.
            if (m_SelectedParmSubItem != null)
            {
                CurrentScriptMgr.Parameters.RemoveAt(m_SelectedParmSubItem.Index);
                CheckForScriptletTitleUpdate();
            }
        }

        //refresh script variables
        private void tmrRefreshScriptVar_Tick(object sender, System.EventArgs e)
        {
            try
            {
                // The flag is cleared only after RefreshScriptVar returns. If the refresh throws,
                // the flag stays set and the next tick tries again.
                if (Globals.g_bRefreshScriptVar)
                {
                    RefreshScriptVar(this.CurrentScriptMgr);
                    Globals.g_bRefreshScriptVar = false;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown through Globals.ShowError instead of escaping the tick handler.
                Globals.ShowError(ex, "tmrRefreshScriptVar_Tick");
            }
        }


        private void MenuItem_MouseEnter(object sender, System.EventArgs e)
        {
            // The sender must be a Label. The hover look is a single border plus a bitmap read
            // from the assembly's embedded resources.
            Label lblItem = (Label)sender;

            lblItem.BorderStyle = BorderStyle.FixedSingle;
            // A new Image is created from the resource stream on every hover.
            lblItem.Image = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("FunctionalTester.Images.MouseOverMenuItem.bmp"), true);
        }

        private void MenuItem_MouseLeave(object sender, System.EventArgs e)
        {
            Label lblItem = (Label)sender;

            lblItem.BorderStyle = BorderStyle.None;
            // Leaving removes both the border and the image, which restores the plain label.
            lblItem.Image = null;
        }

        #endregion

        #region "Movment"

        private void DoubleClickOnTreeNode(ElroLor.CalriRen.TreeNode treeNode)
        {
            // Forwards default event arguments for callers that have no list-view hit information.
            DoubleClickOnTreeNode(treeNode, default(ElroLor.TelnoTro.OTTEventArgs));
        }

        // A scriptlet's title shows each parameter in controls whose id is the parameter's index.
        private bool SelectScriptletParameter(ElroLor.CalriRen.TreeNode treeNode, ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
        {
            int nIndex;
            TreeViewStruct myTreeViewStruct = (TreeViewStruct)treeNode.Tag;

            // Succeeds only for a Scriptlet node that was hit on a sub-item control whose id
            // parses as an integer. For example, an id of "2" stores 2 in
            // m_SelectedScriptletVariable. A non-numeric id, or a node that is not a scriptlet,
            // returns false.
            if (myTreeViewStruct.nodeType != Globals.NodeType.Scriptlet || ottEventArgs.listViewSubItemControl == null
                || !int.TryParse(ottEventArgs.listViewSubItemControl.id, out nIndex))
                return false;

            // The three selection fields are written only on success, so a failed hit leaves the
            // previous scriptlet selection unchanged.
            m_SelectedScriptletTreeNode = treeNode;
            m_SelectedScriptletC = (ScriptletC)myTreeViewStruct.Tag;
            m_SelectedScriptletVariable = nIndex;
            return true;
        }

        //edit what was double clicked: a scriptlet's parameter, or the action in its form
        private void DoubleClickOnTreeNode(ElroLor.CalriRen.TreeNode treeNode, ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
        {
            // A node without a TreeViewStruct tag has nothing to edit and is ignored.
            if (treeNode == null || treeNode.Tag == null)
                return;

            // A hit on a parameter opens the parameter editor through its menu handler. Any other
            // hit opens the action form without forcing the detail view on.
            if (SelectScriptletParameter(treeNode, ottEventArgs))
                menuEditParameter_Click(null, null);
            else
                LoadActionForm(treeNode, false);
        }

        //right click: the scriptlet parameter menu over a parameter, else the tree's menu
        private void RecorderTreeView_MouseUp(object sender, MouseEventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
        {
            ElroLor.CalriRen.TreeNode treeNode;

            // Only right-button releases over a list item are handled; the item's Tag holds the
            // tree node that the item shows.
            if (e.Button != MouseButtons.Right || ottEventArgs.listViewItem == null)
                return;

            treeNode = (ElroLor.CalriRen.TreeNode)ottEventArgs.listViewItem.Tag;
            if (treeNode == null || treeNode.Tag == null)
                return;

            if (SelectScriptletParameter(treeNode, ottEventArgs))
            {
                // The click's screen position is saved in m_SelectedScripletVariableLocation
                // before the scriptlet menu opens at the click point.
                m_SelectedScripletVariableLocation = RecorderTreeView.PointToScreen(new Point(e.X, e.Y));
                ScriptletsMenu.Show(RecorderTreeView, new Point(e.X, e.Y));
                return;
            }

            TreeViewStruct myTreeViewStruct = (TreeViewStruct)treeNode.Tag;
            // Menu items are re-enabled for each click according to the node type. Edit is enabled
            // only for Action nodes. Delete and comment are enabled for every node except the
            // ScriptTitle. Copy, the insert items, while, optional, breakpoint and play-next are
            // enabled only when Globals.BaseNodeType accepts the type.
            bool bBaseNode = Globals.BaseNodeType(myTreeViewStruct.nodeType);
            menuEditAction.Enabled = myTreeViewStruct.nodeType == Globals.NodeType.Action;
            menuCopy.Enabled = bBaseNode;
            menuDelete.Enabled = myTreeViewStruct.nodeType != Globals.NodeType.ScriptTitle;
            menuComment.Enabled = myTreeViewStruct.nodeType != Globals.NodeType.ScriptTitle;
            menuInsertValidation.Enabled = bBaseNode;
            menuInsertConditional.Enabled = bBaseNode;
            menuWhile.Enabled = bBaseNode;
            menuOptional.Enabled = bBaseNode;
            menuSetBreakpoint.Enabled = bBaseNode;
            menuPlayNext.Enabled = bBaseNode;
            TreeViewMenu.Show(RecorderTreeView, new Point(e.X, e.Y));
        }


        private bool SaveScriptAs(ScriptMgr scriptMgr, string Title)
        {
            // The default script folder is created so the dialog can fall back to it.
            Common.Common.CreateDirectory(Product.ProductInformation.PATH_ScriptPath);
            SaveScriptDialog.Title = Title;
            SaveScriptDialog.Filter = "Nscr Files (*.nscr)|*.nscr";
            // FileName is blanked so a name from an earlier save is not proposed again.
            SaveScriptDialog.FileName = "";
            // The dialog starts in the main script's folder; when that folder comes back empty,
            // the product's script path is used instead.
            SaveScriptDialog.InitialDirectory = Common.Common.JustDirectory(Globals.g_GlobalRefs.g_ScriptMgr.Filename);

            if (SaveScriptDialog.InitialDirectory.Length == 0)
                SaveScriptDialog.InitialDirectory = Product.ProductInformation.PATH_ScriptPath;

            if (SaveScriptDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                // Declining to overwrite a read-only file returns false, just as cancelling the
                // dialog does.
                if (!CheckFileForReadOnly(SaveScriptDialog.FileName))
                    return false;

                // True is returned only after the chosen file name has been handed to
                // scriptMgr.SaveScriptAs.
                scriptMgr.SaveScriptAs((string)SaveScriptDialog.FileName);
                return true;
            }
            return false;
        }

        private bool CheckFileForReadOnly(string strFileName)
        {
            // A file that does not exist always passes. An existing read-only file needs an
            // explicit Yes; both No and Cancel of the three-button box return false.
            if (File.Exists(strFileName))
            {
                FileAttributes attr = File.GetAttributes(strFileName);
                if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    if (System.Windows.Forms.DialogResult.Yes != System.Windows.Forms.MessageBox.Show(this, "The file '" + strFileName + "' is mark as read only. \r\n\r\nWould you like to proceed anyways?", "Ixmerio Functional Tester", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning))
                        return false;
                }
            }
            return true;
        }

        #region "Window Key Up and Down"
        /// <summary>
        /// Sets Cancel for the 0x79 key-up (F10, the same key that Apps_KeyDown uses to play one
        /// step), but only when one of this application's windows has focus. Any other key or
        /// window leaves Cancel unchanged.
        /// </summary>
        private void Apps_KeyUp(int wParm, ref bool Cancel)
        {
            IntPtr ptr;
            // Under Mono the message filter also sees the keys of other threads' dialogs (the
            // expiry notice of the user-input thread); the windows' handles are read on the
            // window's own thread only, else a window not yet shown is created on the other one.
            if (InvokeRequired)
                return;
            // Any exception while reading the active window's handle or the forms' handles ends
            // the handler without setting Cancel.
            try
            {
                ptr = ActiveWindow.ActiveWindow.FormHandle;
                if (ptr != this.Handle && ptr != Globals.g_myDetailedView.Handle && (System.IntPtr)ptr != Globals.g_ImageDisplay.Handle && ((System.IntPtr)ptr != LoadedForm.Handle | LoadedForm == null))
                    return;
            }
            catch
            {
                return;
            }

            switch (wParm)
            {
                case 0x79:
                    Cancel = true;
                    break;
            }
        }

        /// <summary>
        /// Maps key-downs to menu and playback commands, but only while one of this application's
        /// windows has focus.
        /// </summary>
        private void Apps_KeyDown(int wParm, ref bool Cancel)
        {
            IntPtr ptr;
            // As in Apps_KeyUp.
            if (InvokeRequired)
                return;
            try
            {
                ptr = ActiveWindow.ActiveWindow.FormHandle;
                if (ptr != this.Handle && ptr != Globals.g_myDetailedView.Handle && (System.IntPtr)ptr != Globals.g_ImageDisplay.Handle && ((System.IntPtr)ptr != LoadedForm.Handle | LoadedForm == null))
                    return;
            }
            catch
            {
                return;
            }

            switch (wParm)
            {
                case 0x2E: // delete
                    // Delete acts only when the main form itself has focus, so pressing Delete
                    // inside the detailed view or an action form never deletes a tree node.
                    if (ptr == this.Handle)
                        this.menuDelete_Click(null, null);
                    break;
                // Common.IsCtrlKeyDown is checked when the key arrives; without Ctrl held, the S,
                // C (0x43) and V (0x56) keys do nothing here.
                case 0x53: // control S
                    if (Common.Common.IsCtrlKeyDown)
                        menuSave_Click(null, null);
                    break;
                case 0x43:
                    if (Common.Common.IsCtrlKeyDown)
                        menuCopy_Click(null, null);
                    break;

                case 0x56:
                    if (Common.Common.IsCtrlKeyDown)
                        menuPaste_Click(null, null);
                    break;

                // F5 and F9 act without any modifier check.
                case 0x74:  //F5
                    btnPlay_Click(null, null);
                    break;

                case 0x78:   //F9
                    menuSetBreakpoint_Click(null, null);
                    break;

                // Once registration has expired, F10 only shows the expiry window. Otherwise it
                // first closes any open action or detail form, then switches the state to PlayOne
                // and sets Cancel.
                case 0x79:   //F10
                    if (Globals.RegisterValues.bExpired)
                        ShowExpiredWindow();
                    else
                    {
                        CloseOpenForm(null);
                        SetState(Globals.enCurrentState.PlayOne);
                        Cancel = true;
                    }
                    break;

                // F11 steps through the active action one function at a time.
                case 0x7A: //F11
                    HandleAnF11();
                    break;
            }
        }
        #endregion

        #region "TreeNode Selection"

        //show the action form
        private bool LoadActionForm(ElroLor.CalriRen.TreeNode treeNode, bool bShowDetailView)
        {
            // Traced outcomes: a hidden action form is loaded and shown, returning true. A visible
            // form with bShowDetailView set only has its detail view switched on and returns
            // false; without that flag nothing changes and the result is true. An unknown function
            // shows an error and returns false. A function with no action form falls back to
            // LoadDetailedView. HandleAnF11 reads false as "step within what is already open".
            bool bRetVal = true;
            Type tmpType = null;
            System.Reflection.EventInfo eventInfo;
            System.Reflection.MemberInfo[] TmpMemberInfoArray;


            MemberStruct TmpMemberStruct;
            FunctionC TmpFunctionC = null;
            TreeViewStruct myTreeViewStruct = null;

            // Owner is reset to null before being set to this, which re-parents the shared detailed
            // view when it has another owner. Left alone when it is already this window: under
            // Mono a hidden form given its owner again this way is not mapped by its next Show.
            if (Globals.g_myDetailedView.Owner != this)
            {
                Globals.g_myDetailedView.Owner = null;
                Globals.g_myDetailedView.Owner = this;
            }
            // The node is remembered before the null checks.
            // g_myDetailedView_SetFunctionAsActive_Event later marks this node as the active one.
            m_LastLoadedTreeNode = treeNode;

            if (treeNode == null) return false;

            myTreeViewStruct = (TreeViewStruct)treeNode.Tag;
            if (myTreeViewStruct == null) return false;


            // The ActionC is built from the node's XML only once and then cached on the
            // TreeViewStruct. AutoUpdateXml is switched off so the form's edits reach the XML only
            // when they are written back explicitly, as CustomFormClosed_Event does on OK.
            if (myTreeViewStruct.actionC == null) myTreeViewStruct.actionC = new ActionC(myTreeViewStruct.scriptMgr, myTreeViewStruct.xmlNode);
            myTreeViewStruct.actionC.AutoUpdateXml = false;
            // An action with no functions has no form to show, so the result is false.
            if (myTreeViewStruct.actionC.Functions.Count == 0) return false;

            TmpFunctionC = myTreeViewStruct.actionC.BaseFunction;
            // The action form is looked up by the action's base function in the global member
            // list.
            TmpMemberStruct = Globals.g_MemberArray.Find(TmpFunctionC);

            if (TmpMemberStruct != null && TmpMemberStruct.ActionForm != null)
            {
                if (! TmpMemberStruct.ActionForm.Visible)
                {
                    tmpType = TmpMemberStruct.ActionForm.GetType();
                    myTreeViewStruct.actionC.AutoUpdateXml = false;
                    // Action forms are only known at run time, so LoadAction is called through
                    // reflection. A form that lacks LoadAction raises an exception instead of
                    // showing an error message.
                    TmpMemberInfoArray = tmpType.GetMember("LoadAction");
                    if (TmpMemberInfoArray != null && TmpMemberInfoArray.Length > 0)
                        tmpType.InvokeMember("LoadAction", BindingFlags.InvokeMethod, null, TmpMemberStruct.ActionForm, new Object[] { treeNode });
                    else
                        throw new Exception("All actions forms have to have a LoadAction method");

                    if (TmpMemberStruct.ActionForm.Owner != this)
                    {
                        TmpMemberStruct.ActionForm.Owner = null;
                        TmpMemberStruct.ActionForm.Owner = this;
                    }
                    // The form is shown before it is positioned. SetViewLocation also records it
                    // as LoadedForm, which the key handlers compare against the focused window.
                    TmpMemberStruct.ActionForm.Show();
                    SetViewLocation(TmpMemberStruct.ActionForm, treeNode);

                    // When the node's last return has bActionReturn false, the detail view is
                    // shown even though the caller did not ask for it.
                    if (!myTreeViewStruct.LastReturnStruct.bActionReturn)
                        bShowDetailView = true;

                    // DetailViewVisable is set only when the form declares that member; a form
                    // without it is still accepted.
                    TmpMemberInfoArray = tmpType.GetMember("DetailViewVisable");
                    if (TmpMemberInfoArray != null && TmpMemberInfoArray.Length > 0)
                        tmpType.InvokeMember("DetailViewVisable", BindingFlags.SetProperty, null, TmpMemberStruct.ActionForm, new Object[] { bShowDetailView });
                    TmpMemberStruct.ActionForm.Activate();


                    // The event is looked up with Globals.flags and used directly, so every action
                    // form must declare CustomFormClosed_Event. Removing the handler before adding
                    // it keeps a single subscription across repeated loads of the same form.
                    eventInfo = tmpType.GetEvent("CustomFormClosed_Event", Globals.flags);
                    eventInfo.RemoveEventHandler(TmpMemberStruct.ActionForm, new CustomFormClosed_EventHandler(CustomFormClosed_Event));
                    eventInfo.AddEventHandler(TmpMemberStruct.ActionForm, new CustomFormClosed_EventHandler(CustomFormClosed_Event));

                    bRetVal = true;
                }
                else if (bShowDetailView)
                {
                    tmpType = TmpMemberStruct.ActionForm.GetType();
                    TmpMemberInfoArray = tmpType.GetMember("DetailViewVisable");
                    if (TmpMemberInfoArray != null && TmpMemberInfoArray.Length > 0)
                        tmpType.InvokeMember("DetailViewVisable", BindingFlags.SetProperty, null, TmpMemberStruct.ActionForm, new Object[] { bShowDetailView });
                    // The form is already up, so only its detail view is switched on. False tells
                    // HandleAnF11 to step inside it.
                    bRetVal = false;
                }
            }
            else if (TmpMemberStruct == null)
            {
                // Builds an error text for a function that cannot be found. It lists the name,
                // DLL, namespace, class and parameter types. With variables of TypeDescription A
                // and B the last line reads "A, B"; with no variables it stays "None".
                string strArgs1 = "None";
                string strArgs2 = "";
                strArgs2 = "The below function no longer exists or you are missing a custom function: \r\n\r\n";
                strArgs2 = strArgs2 + " ● Function Name:\t\t" + TmpFunctionC.FunctionName + "\r\n";
                strArgs2 = strArgs2 + " ● Function DLL:\t\t" + TmpFunctionC.DllName + "\r\n";
                strArgs2 = strArgs2 + " ● Function Name Space:\t" + TmpFunctionC.NameSpace + "\r\n";
                strArgs2 = strArgs2 + " ● Function Class:\t\t" + TmpFunctionC.ClassName + "\r\n";

                for (int x = 0; x < TmpFunctionC.Variables.Count; x++)
                {
                    if (x == 0)
                        strArgs1 = "";
                    else
                        strArgs1 = strArgs1 + ", ";
                    strArgs1 = strArgs1 + TmpFunctionC.Variables[x].objTypeStruct.TypeDescription;
                }
                strArgs2 = strArgs2 + " ● Function Variables:\t" + strArgs1 + "\r\n";

                System.Windows.Forms.MessageBox.Show(strArgs2, "Function could not be found", MessageBoxButtons.OK, MessageBoxIcon.Error);
                bRetVal = false;
            }
            else
                bRetVal = LoadDetailedView(myTreeViewStruct);

            return bRetVal;
        }

        //show the detailed view a user can make a selection
        private bool LoadDetailedView(TreeViewStruct myTreeViewStruct)
        {
            try
            {
                // Returns false only when the detailed view is already visible. Otherwise it marks
                // the node with a green background and green triangle, loads and shows the view
                // beside the node, and returns true. Errors along the way are reported through
                // ShowError and still give true.
                if (Globals.g_myDetailedView.Visible)
                    return false;
                ElroLor.CalriRen.TreeNode treeNode = myTreeViewStruct.treeNode;

                treeNode.BackColor = Color.FromArgb(0, 255, 0);
                treeNode.MarkerImage = ElroLor.TelnoTro.MarkerImages.GreenTriangle;

                Globals.g_myDetailedView.LoadAction(treeNode);
                Globals.g_myDetailedView.Show();
                SetViewLocation(Globals.g_myDetailedView, treeNode);

            }
            catch (System.Exception ex)
            {
                Globals.ShowError(ex, "LoadDetailedView");
            }
            return true;
        }

        //close the action or detail form
        private bool CloseOpenForm(TreeViewStruct myTreeViewStruct)
        {
            MemberStruct TmpMemberStruct;
            FunctionC TmpFunctionC = null;

            // Returns true when nothing needs closing: either no action is loaded in the detailed
            // view, or the detailed view already holds this node's ActionC. A null argument skips
            // that second test.
            if (Globals.g_myDetailedView.LoadedAction == null)
                return true;

            if (myTreeViewStruct != null)
                if (Globals.g_myDetailedView.LoadedAction.Equals(myTreeViewStruct.actionC))
                    return true;

            // The base function's action form is closed, then the detailed view. False is returned
            // only if that action form is still visible afterwards, for example when its own close
            // was cancelled. CheckLoadedFile stops on false.
            TmpFunctionC = Globals.g_myDetailedView.LoadedAction.BaseFunction;
            TmpMemberStruct = Globals.g_MemberArray.Find(TmpFunctionC);

            if (TmpMemberStruct != null && TmpMemberStruct.ActionForm != null && TmpMemberStruct.ActionForm.Visible)
            {
                TmpMemberStruct.ActionForm.Close();
            }

            if (Globals.g_myDetailedView.Visible)
            {
                Globals.g_myDetailedView.Close();
            }

            if (TmpMemberStruct != null && TmpMemberStruct.ActionForm != null)
                return !TmpMemberStruct.ActionForm.Visible;

            return true;
        }

        private void SetViewLocation(Form frm, ElroLor.CalriRen.TreeNode treeNode)
        {
            // The form is recorded as LoadedForm before it is positioned; the key handlers treat
            // LoadedForm as one of this application's windows.
            LoadedForm = frm;
            SetViewLocation(treeNode);
        }

        //set where the view will be displayed
        private void SetViewLocation(ElroLor.CalriRen.TreeNode treeNode)
        {
            int X = 0;
            int Y = 0;

            // Nothing moves unless both a form has been recorded and a node has been given.
            if (LoadedForm == null) return;
            if (treeNode == null) return;

            // SetFormLocation fills X and Y for the node, and the form is placed 10 pixels right
            // and 2 pixels down from that point. For example, X=200 and Y=150 put it at (210,
            // 152).
            SetFormLocation(treeNode, ref X, ref Y);

            LoadedForm.Location = new Point(X + 10, Y + 2);
        }


        #endregion
        //handles what happens when you select F11
        private void HandleAnF11()
        {
            // If registration has expired, only the expiry window is shown. With no active node,
            // any open form is closed and the currently active node is run as a whole.
            if (Globals.RegisterValues.bExpired)
                ShowExpiredWindow();
            else if (Globals.g_TreeViewMgr.ActiveTreeNode == null)
            {
                CloseOpenForm(null);
                RunCurrentlyActiveNode();
            }
            else
            {
                ElroLor.CalriRen.TreeNode treeNode = Globals.g_TreeViewMgr.ActiveTreeNode;
                TreeViewStruct myTreeViewStruct = (TreeViewStruct)treeNode.Tag;
                // A different action from the one being stepped (or no action yet) replaces
                // m_myActionC, building its ActionC if needed, and closes the form that belonged
                // to the previous action.
                if (m_myActionC == null || !(m_myActionC == myTreeViewStruct.actionC))
                {
                    if (myTreeViewStruct.actionC == null)
                        myTreeViewStruct.actionC = new ActionC(myTreeViewStruct.scriptMgr, myTreeViewStruct.xmlNode);
                    m_myActionC = myTreeViewStruct.actionC;
                    CloseOpenForm(null);
                }

                // An action with no functions is run whole, and stepping ends with m_myActionC
                // cleared.
                if (m_myActionC.Functions.Count <= 0)
                {
                    RunCurrentlyActiveNode();
                    m_myActionC = null;
                }
                else if (!LoadActionForm(treeNode, true))
                {
                    if (Globals.g_myDetailedView.Visible)
                    {
                        bool bActionFailed = false;
                        // An index below zero means every function has been stepped through. The
                        // form closes, the tree moves to the next node, and when no node is left
                        // the state returns to Nothing.
                        if (Globals.g_myDetailedView.ActiveFunctionIndex < 0)
                        {
                            CloseOpenForm(null);
                            Globals.g_TreeViewMgr.MoveToNextNode();
                            m_myActionC = null;

                            if (Globals.g_TreeViewMgr.ActiveTreeNode == null)
                                Globals.g_WebAutomation.SetState(Globals.enCurrentState.Nothing);
                        }
                        else
                        {
                            // The current function is marked as running and then run. On success
                            // the view moves to the next function. On failure the index becomes
                            // -1, and the active node and m_myActionC are cleared.
                            Globals.g_myDetailedView.SetActiveNodeAsRunning();

                            if (Globals.g_ScriptPlaybackMgr.RunFunction(myTreeViewStruct, Globals.g_myDetailedView.ActiveFunctionIndex, out bActionFailed))
                            {
                                Globals.g_myDetailedView.MoveNextFunction();
                            }
                            else
                            {
                                Globals.g_myDetailedView.ActiveFunctionIndex = -1;
                                Globals.g_TreeViewMgr.ActiveTreeNode = null;
                                m_myActionC = null;
                            }
                        }
                    }
                }
                else
                    Globals.g_myDetailedView.ActiveFunctionIndex = 0;
            }
        }




        /// <summary>
        /// Runs before the loaded script is replaced. Returns false when an open form will not
        /// close, or when the user cancels any save prompt. Each changed scriptlet in the tree is
        /// offered for saving first, then the main script.
        /// </summary>
        private bool CheckLoadedFile()
        {

            System.Windows.Forms.DialogResult dlgResult;
            // Default wording for a main script without a filename gives "The untitled script has
            // changed."; a named script reads "The script '<name>' has changed."
            string strFilename = "untitled script";
            if (!CloseOpenForm(null))
                return false;
            foreach (ElroLor.CalriRen.TreeNode treeNode in RecorderTreeView.AllNodes)
            {
                TreeViewStruct myTreeViewStruct = (TreeViewStruct)treeNode.Tag;
                if (myTreeViewStruct != null && myTreeViewStruct.nodeType == Globals.NodeType.Scriptlet)
                {
                    // A scriptlet is saved to its existing file with SaveScript. Yes saves, No
                    // skips to the next scriptlet, and Cancel aborts the whole check.
                    if (((ScriptletC)myTreeViewStruct.Tag).scriptMgr.NeedToSave)
                    {
                        dlgResult = System.Windows.Forms.MessageBox.Show("The scriptlet " + ((ScriptletC)myTreeViewStruct.Tag).scriptMgr.Filename + " has changed. \r\n\r\nDo you want to save the changes?", this.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                        if (dlgResult == System.Windows.Forms.DialogResult.Cancel)
                            return false;
                        if (dlgResult == System.Windows.Forms.DialogResult.Yes)
                            ((ScriptletC)myTreeViewStruct.Tag).scriptMgr.SaveScript();
                    }
                }
            }

            if (Globals.g_GlobalRefs.g_ScriptMgr.NeedToSave)
            {
                if (Globals.g_GlobalRefs.g_ScriptMgr.Filename.Length > 0)
                    strFilename = "script '" + Globals.g_GlobalRefs.g_ScriptMgr.Filename + "'";

                dlgResult = System.Windows.Forms.MessageBox.Show("The " + strFilename + " has changed. \r\n\r\nDo you want to save the changes?", "Script has changed", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (dlgResult == System.Windows.Forms.DialogResult.Cancel)
                    return false;
                // The main script goes through Save; a false result from it stops the load just as
                // Cancel does.
                if (dlgResult == System.Windows.Forms.DialogResult.Yes)
                    if (!Save(Globals.g_GlobalRefs.g_ScriptMgr))
                        return false;
            }

            return true;
        }



        #region "From Global Reference"

        public void NeedToSaveChanged()
        {
            // Called when the unsaved-changes flag changes; it only refreshes the window title.
            UpdateTitle();
        }

        private void g_myDetailedView_SetFunctionAsActive_Event(int nIndex)
        {
            // When the detailed view activates a function, the node last loaded by LoadActionForm
            // becomes the active tree node and gets the same green marking that LoadDetailedView
            // applies.
            if (m_LastLoadedTreeNode != null)
            {
                Globals.g_TreeViewMgr.ActiveTreeNode = m_LastLoadedTreeNode;
                m_LastLoadedTreeNode.BackColor = Color.FromArgb(0, 255, 0);
                m_LastLoadedTreeNode.MarkerImage = ElroLor.TelnoTro.MarkerImages.GreenTriangle;
            }
        }





        #region "CustomForm_Event"

        private void DetailViewUpdate(System.Windows.Forms.DialogResult dialogResult, ElroLor.CalriRen.TreeNode treeNode)
        {
            Type tmpType = null;
            MemberStruct TmpMemberStruct;
            FunctionC TmpFunctionC = null;

            // Does nothing unless the detailed view holds an action other than treeNode's. In that
            // case a visible form of that action's last function is closed quietly, and the
            // detailed view is reloaded for treeNode and placed beside it.
            TreeViewStruct myTreeViewStruct = (TreeViewStruct)treeNode.Tag;
            if (Globals.g_myDetailedView.LoadedAction == null)
                return;

            if (myTreeViewStruct != null && Globals.g_myDetailedView.LoadedAction.Equals(myTreeViewStruct.actionC))
                return;

            // Unlike CloseOpenForm, the lookup here uses the action's last function rather than
            // its base function.
            TmpFunctionC = Globals.g_myDetailedView.LoadedAction.Functions[Globals.g_myDetailedView.LoadedAction.Functions.Count - 1];
            TmpMemberStruct = Globals.g_MemberArray.Find(TmpFunctionC);
            if (TmpMemberStruct != null && TmpMemberStruct.ActionForm != null && TmpMemberStruct.ActionForm.Visible)
            {
                tmpType = TmpMemberStruct.ActionForm.GetType();
                // CloseQuietly is set through reflection only when the form declares it, before
                // Close is called.
                MemberInfo[] TmpMemberInfoArray = tmpType.GetMember("CloseQuietly");
                if (TmpMemberInfoArray != null && TmpMemberInfoArray.Length > 0)
                    tmpType.InvokeMember("CloseQuietly", BindingFlags.SetProperty, null, TmpMemberStruct.ActionForm, new object[] { true });   //sets the form to close quitly without saving result
                TmpMemberStruct.ActionForm.Close();

                Globals.g_myDetailedView.LoadAction(treeNode);
                Globals.g_myDetailedView.Show();
                SetViewLocation(Globals.g_myDetailedView, treeNode);
            }
            // The detailed view's current action has its XML values refreshed whether or not a
            // form was swapped.
            Globals.g_myDetailedView.LoadedAction.RefreshXmlValues();
        }

        private void CustomFormClosed_Event(System.Windows.Forms.DialogResult dialogResult, ElroLor.CalriRen.TreeNode treeNode)
        {
            TreeViewStruct myTreeViewStruct = null;

            // Handles an action form closing; the handler is subscribed in LoadActionForm. A null
            // node is ignored, and a missing ActionC is built from the node's XML.
            if (treeNode == null)
                return;
            myTreeViewStruct = (TreeViewStruct)treeNode.Tag;
            if (myTreeViewStruct.actionC == null)
                myTreeViewStruct.actionC = new ActionC(myTreeViewStruct.scriptMgr, myTreeViewStruct.xmlNode);

            // OK regenerates the generic title, writes the values to XML and copies the title to
            // the node. Any other result rereads the script action only when ThingsHaveChanged is
            // set, and then copies the title.
            if (dialogResult == System.Windows.Forms.DialogResult.OK)
            {
                myTreeViewStruct.actionC.UpdateGenericTitle();
                myTreeViewStruct.actionC.RefreshXmlValues();
                myTreeViewStruct.treeNode.Text = myTreeViewStruct.actionC.Title;
            }
            else
            {
                if (myTreeViewStruct.actionC.ThingsHaveChanged == true)
                {
                    myTreeViewStruct.actionC.RefreshScriptAction();
                    myTreeViewStruct.treeNode.Text = myTreeViewStruct.actionC.Title;
                }
            }

            // Focus returns to the main window after either outcome.
            this.Activate();
        }


        #endregion


        #endregion

        #region " Footer Buttons "

        private void btnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Pressed look: the button's picture drops to Top 4 and the background switches to the
            // pressed image. Record is skipped while Recording and Play while Playing, so their
            // active look stays; Stop always reacts.
            string btnResource = "FunctionalTester.Images.ButtonMouseDown.gif";

            try
            {
                if (sender.Equals(btnRecord) || sender.Equals(picRecordButton))
                {
                    if (State != Globals.enCurrentState.Recording)
                    {
                        picRecordButton.Top = 4;
                        btnRecord.BackgroundImage = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(btnResource), true);
                    }
                }
                else if (sender.Equals(btnStop) || sender.Equals(picStopButton))
                {
                    picStopButton.Top = 4;
                    btnStop.BackgroundImage = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(btnResource), true);
                }
                else if (sender.Equals(btnPlay) || sender.Equals(picPlayButton))
                {
                    if (State != Globals.enCurrentState.Playing)
                    {
                        picPlayButton.Top = 4;
                        btnPlay.BackgroundImage = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(btnResource), true);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Globals.ShowError(ex, "btnMouseDown");
            }
        }

        private void btnMouseEnter(object sender, System.EventArgs e)
        {
            // Hover look: the picture goes to Top 3 and the mouse-over image is used, with the
            // same Recording and Playing exceptions as the pressed look.
            string btnResource = "FunctionalTester.Images.ButtonMouseOver.gif";
            if (sender == null)
                return;

            try
            {
                if (sender.Equals(btnStop) || sender.Equals(picStopButton))
                {
                    picStopButton.Top = 3;
                    btnStop.BackgroundImage = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(btnResource), true);
                }
                else if (sender.Equals(btnPlay) || sender.Equals(picPlayButton))
                {
                    if (State != Globals.enCurrentState.Playing)
                    {
                        picPlayButton.Top = 3;
                        btnPlay.BackgroundImage = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(btnResource), true);
                    }
                }
                else if (sender.Equals(btnRecord) || sender.Equals(picRecordButton))
                {
                    if (State != Globals.enCurrentState.Recording)
                    {
                        picRecordButton.Top = 3;
                        btnRecord.BackgroundImage = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(btnResource), true);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Globals.ShowError(ex, "btnMouseEnter");
            }
        }

        private void btnMouseLeave(object sender, System.EventArgs e)
        {
            // Leaving restores Top 3 and the plain button image, again skipping Record while
            // recording and Play while playing.
            string btnResource = "FunctionalTester.Images.Button.gif";
            if (sender == null)
                return;
            try
            {
                if (sender.Equals(btnStop) || sender.Equals(picStopButton))
                {
                    picStopButton.Top = 3;
                    btnStop.BackgroundImage = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(btnResource), true); ;
                }
                else if (sender.Equals(btnPlay) || sender.Equals(picPlayButton))
                {
                    if (State != Globals.enCurrentState.Playing)
                    {
                        picPlayButton.Top = 3;
                        btnPlay.BackgroundImage = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(btnResource), true); ;
                    }
                }
                else if (sender.Equals(btnRecord) || sender.Equals(picRecordButton))
                {
                    if (State != Globals.enCurrentState.Recording)
                    {
                        picRecordButton.Top = 3;
                        btnRecord.BackgroundImage = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(btnResource), true); ;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Globals.ShowError(ex, "btnMouseLeave");
            }
        }
        #endregion

        #region " Dragging Files "

        private void FunctionalTester_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            string strFileName = "";

            // The drag shows a link effect only for a file that ValidDragFileName accepts;
            // anything else shows no effect.
            if (ValidDragFileName(e, ref strFileName))
                e.Effect = System.Windows.Forms.DragDropEffects.Link;
            else
                e.Effect = System.Windows.Forms.DragDropEffects.None;
        }

        private void FunctionalTester_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            string strFileName = "";

            // The script is loaded only after CheckLoadedFile has closed open forms and settled
            // pending saves; cancelling there drops the file.
            if (ValidDragFileName(e, ref strFileName) && CheckLoadedFile())
            {
                LoadScript(strFileName);
            }
        }

        private bool ValidDragFileName(System.Windows.Forms.DragEventArgs e, ref string strFileName)
        {

            // The "FileName" format is read, else the FileDrop list. The first file is used, and
            // its name must end in "nscr", case-insensitive.
            string strFormat = e.Data.GetDataPresent("FileName", true) ? "FileName" : System.Windows.Forms.DataFormats.FileDrop;
            if (e.Data.GetDataPresent(strFormat, true))
            {
                try
                {
                    // Any failure reading or casting the dropped data counts as not valid.
                    Array myFileNames = (Array)e.Data.GetData(strFormat);
                    if (myFileNames.Length > 0)
                    {

                        // The path is expanded to its long form before the extension test. For
                        // example, "test.NSCR" passes, while "test.nscr.bak" fails.
                        strFileName = Win32Api.Win32Api.GetFilesLongPathName((string)myFileNames.GetValue(0));
                        if (strFileName != null && strFileName.ToLower().EndsWith("nscr"))
                            return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        #endregion

        #region "TreeNode Dragging"

        private void RecorderTreeView_DragEnter(object sender, System.Windows.Forms.DragEventArgs e, ElroLor.TelnoTro.ListViewItem DragItem, ElroLor.TelnoTro.OTTEventArgs ottEventArgs, ref bool Cancel)
        {
            string strFileName = "";
            // Cancel starts as the inverse of m_bTreeNodeMove, so node moves are refused unless
            // that flag is set. A valid script file is linked when over empty space and moved when
            // over an item. A drag that is neither such a file nor a tree node item shows no
            // effect and is always cancelled.
            Cancel = !m_bTreeNodeMove;
            if (ValidDragFileName(e, ref strFileName))
            {
                if (ottEventArgs.listViewItem == null)
                    e.Effect = System.Windows.Forms.DragDropEffects.Link;
                else
                    e.Effect = System.Windows.Forms.DragDropEffects.Move;
            }
            else if (DragItem == null || !(DragItem.Tag is ElroLor.CalriRen.TreeNode))
            {
                e.Effect = System.Windows.Forms.DragDropEffects.None;
                Cancel = true;
            }

        }


        #endregion

        #endregion
    }

    #endregion
}
