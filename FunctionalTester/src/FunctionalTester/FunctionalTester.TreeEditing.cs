/*
 * Edits the recorder tree and the script variable and parameter lists, keeping each tree node's
 * TreeViewStruct bound to the XML node it shows. A move saves the node's OuterXml, deletes that
 * XML, reinserts it at a target XPath through xmlMgr.InsertXml, and rebinds xmlNode from the XPath
 * that call returns. It then moves the tree node and, through ReAlignChildXmlNodes, rebinds every
 * descendant. The conditional menu items create a new action with AddBaseAction and move the
 * selected node into it as a child. The status helpers share m_FlashRecordingThread, which blinks
 * the status panel on a background thread.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using ElroLor.CalriRen;
using ElroLor.TelnoTro;
using SHDocVw;
using WebAutomationReferences;
using Common;
using System.Runtime.InteropServices;
using TreeNode = ElroLor.CalriRen.TreeNode;

namespace FunctionalTester
{
	public partial class FunctionalTester : System.Windows.Forms.Form
	{
		/// <summary>
		/// Moves FromTreeNode and its XML next to ToTreeNode: bDropAfter puts it after (true) or
		/// before (false) the target, and bAsChild puts it inside the target. The XML is cut and
		/// reinserted before the tree node moves, so the tree position always follows the XML
		/// position that InsertXml picked.
		/// </summary>
		public void TreeNodeMove(ElroLor.CalriRen.TreeNode FromTreeNode, ElroLor.CalriRen.TreeNode ToTreeNode, bool bDropAfter, bool bAsChild) 
		{
			string strItemToMove = "";
			string strXPath = null;
			TreeNode ExtraTreeNode = null;
			TreeViewStruct ToTreeViewStruct = null;
			TreeViewStruct FromTreeViewStruct = null;

			// ConvertToValidDrop may replace the target and both flags through ref, so everything
			// below works with the adjusted values; false aborts before anything is changed.
			if(ConvertToValidDrop(FromTreeNode, ref ToTreeNode, ref bDropAfter, ref bAsChild) == false) 
				return;

            // The comparison comes after the conversion because the conversion may have changed
            // the target.
            if(FromTreeNode == ToTreeNode)
                return;

			// will prevent errors within deleting text boxes
			Globals.g_TreeViewMgr.ActiveTreeNode = null;

			// ActionC objects are created lazily from the struct's own scriptMgr and xmlNode, so
			// both ends get one before their XML is touched.
			FromTreeViewStruct = (TreeViewStruct)FromTreeNode.Tag;
			if(FromTreeViewStruct.actionC == null)
				FromTreeViewStruct.actionC = new ActionC(FromTreeViewStruct.scriptMgr, FromTreeViewStruct.xmlNode);
            
			ToTreeViewStruct = (TreeViewStruct)ToTreeNode.Tag;
			if(ToTreeViewStruct.actionC == null)
				ToTreeViewStruct.actionC = new ActionC(ToTreeViewStruct.scriptMgr, ToTreeViewStruct.xmlNode);
		
			// save off the tree view item that is being moved
			strItemToMove = FromTreeViewStruct.xmlNode.OuterXml;
			// remove the node from the script
			FromTreeViewStruct.scriptMgr.xmlMgr.DeleteXmlNode(FromTreeViewStruct.xmlNode);
			
			// The following sibling is captured before Remove, because afterwards FromTreeNode no
			// longer has a place in the tree; CheckIfTie uses it to pull a trailing ELSEIF or ELSE
			// along.
			ExtraTreeNode =  FromTreeNode.NextNode;
			FromTreeNode.Remove();

			// Dropping as a child on an empty target appends to the target's path, for example
			// ToXPath + "Action", and inserts after it. On a target with children it becomes a
			// drop before the first child, as its sibling.
			if(bAsChild) 
			{
				// inserting node into a non-container based action
				// we must create an action container and insert it within that action and insert as a child of the action collection
				if(WebAutomationReferences.Globals.BaseNodeType(FromTreeViewStruct)) 
				{
					// InsureActionLevel can hand back a different struct, so the tree node is
					// taken from the returned struct to keep both in step.
					ToTreeViewStruct = Globals.g_RecordMgr.InsureActionLevel(ToTreeViewStruct);
					ToTreeNode = ToTreeViewStruct.treeNode;
				}
				if(ToTreeNode.FirstNode == null) 
				{
					strXPath = ToTreeViewStruct.XPath + FromTreeViewStruct.nodeType.ToString();
					bAsChild = true;
					bDropAfter = true;
                }
				else 
				{
					ToTreeNode = ToTreeNode.FirstNode;
					ToTreeViewStruct = (TreeViewStruct)ToTreeNode.Tag;
                    strXPath = ToTreeViewStruct.XPath;
					bAsChild = false;
					bDropAfter = false;
				}
			}
			else
				strXPath = ToTreeViewStruct.XPath;

			// add the action into the active script at the desired location
			strXPath = ToTreeViewStruct.scriptMgr.xmlMgr.InsertXml(strXPath, strItemToMove, bDropAfter);


			// The moved node now belongs to the target's script manager, and its xmlNode is
			// fetched again from the new XPath because the old XML node was deleted.
			FromTreeViewStruct.scriptMgr = ToTreeViewStruct.scriptMgr;
            FromTreeViewStruct.xmlNode = FromTreeViewStruct.scriptMgr.xmlMgr.GetXmlNode(strXPath);

			// move the tree node
			RecorderTreeView.MoveTreeNode(FromTreeNode, ToTreeNode, bDropAfter, bAsChild);
            // Expanding keeps the moved node visible when it went into a collapsed target.
            ToTreeNode.Expand();

			// Scriptlet nodes keep their ActionC and children as they are, matching
			// ReAlignChildXmlNodes, which does not recurse into scriptlets either.
			if(FromTreeViewStruct.nodeType != WebAutomationReferences.Globals.NodeType.Scriptlet) 
			{
				FromTreeViewStruct.actionC = new ActionC(FromTreeViewStruct.scriptMgr, FromTreeViewStruct.xmlNode);
				// adjust the xml nodes
				ReAlignChildXmlNodes(ToTreeViewStruct.scriptMgr, FromTreeNode, FromTreeViewStruct.XPath);
				// If the node that used to follow the moved one is an ELSEIF or ELSE, it follows.
				// For example, moving an IF whose next sibling is ELSEIF drags the ELSEIF, and
				// that nested move checks the node after it, so IF, ELSEIF, ELSE travel together
				// one by one.
				this.CheckIfTie(FromTreeNode, ExtraTreeNode);
			}

		}
	
		/// <summary>
		/// Sets Cancel to block selection of a node that has a breakpoint, whose last action
		/// returned false, or that is the active node; the root node is also blocked while playing.
		/// Nodes without a Tag are left alone.
		/// </summary>
		private void RecorderTreeView_BeforeTreeNodePreSelect(ElroLor.CalriRen.TreeNode treeNode, ref bool Cancel)
		{
			TreeViewStruct treeViewStruct = (TreeViewStruct)treeNode.Tag;

			if(treeViewStruct == null)
				return;

			// prevent the user from sect the selected node and allow them to perform actions like delete and double click to edit
			if(treeViewStruct.Breakpoint || !treeViewStruct.LastReturnStruct.bActionReturn  || treeNode.Equals(Globals.g_TreeViewMgr.ActiveTreeNode)) 
				Cancel = true;
			else if(treeNode == this.RecorderTreeView.Nodes[0] && this.State == WebAutomationReferences.Globals.enCurrentState.Playing) 
				Cancel = true;
		}

		/// <summary>
		/// Mirrors a list reorder in the XML. The item is cut and reinserted after the item that
		/// now precedes it, or before the next one when it is first. With a single item nothing is
		/// changed.
		/// </summary>
		private void lstvwScriptVariable_AfterItemMoved(object sender, System.Windows.Forms.DragEventArgs e, ElroLor.TelnoTro.ListViewItem listViewItem)
		{
			string strNewXPath = null;
			string strItemToMoveXPath = null;
			string strItemToMove = "";
			ValueStruct NewVarStruct = null;
			ValueStruct ItemToMovePath = (ValueStruct)listViewItem.Tag;

			// With fewer than two rows there is no neighbour to anchor the reinsertion, so the XML
			// is left untouched.
			if(lstvwScriptVariable.Items.Count < 2)
				return;

			strItemToMove = ItemToMovePath.xmlNode.OuterXml;
			// The XML is deleted before the reinsert. A row dragged to index 2 of 4 is then
			// inserted after the row at index 1, and a row dragged to index 0 is inserted before
			// the row at index 1.
			ItemToMovePath.scriptMgr.xmlMgr.DeleteXmlNode(ItemToMovePath.xmlNode);

			if(listViewItem.Index > 0) 
			{
				NewVarStruct = (ValueStruct)lstvwScriptVariable.Items[listViewItem.Index - 1].Tag;
				strNewXPath = ItemToMovePath.scriptMgr.xmlMgr.InsertXml(NewVarStruct.XPath, strItemToMove, true);
            }
			else if(listViewItem.Index < lstvwScriptVariable.Items.Count -1) 
			{
				NewVarStruct = (ValueStruct)lstvwScriptVariable.Items[listViewItem.Index+1].Tag;
				strNewXPath = ItemToMovePath.scriptMgr.xmlMgr.InsertXml(NewVarStruct.XPath, strItemToMove, false);
            }
			else 
				return;

			strItemToMoveXPath = ItemToMovePath.XPath;

			// The struct is rebound to the node at the XPath returned by InsertXml, because its
			// old XML node no longer exists.
			ItemToMovePath.xmlNode = ItemToMovePath.scriptMgr.xmlMgr.GetXmlNode(strNewXPath);
		}

		/// <summary>
		/// Acts only on a right click, and only once a script is loaded (TopTreeNode set).
		/// </summary>
		private void lstvwScriptVariable_MouseUp(object sender, MouseEventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
		{
			if(Globals.g_TreeViewMgr.TopTreeNode == null)
				return;

			if (e.Button == MouseButtons.Right)
			{ 
				// The edit, remove and run-once items are enabled only when a row is selected and
				// a row lies under the cursor, and Run Once shows the selected variable's RunOnce
				// flag.
				this.menuRunOnce.Checked = false;
				if(this.lstvwScriptVariable.SelectedItem != null && ottEventArgs.listViewItem != null) 
				{
					this.menuRunOnce.Enabled = true;
					this.menuEditVariable.Enabled = true;
					this.menuRemoveGlobal.Enabled = true;
					if(lstvwScriptVariable.SelectedItem != null && lstvwScriptVariable.SelectedItem.Tag != null) 
					{
						ValueStruct val = (ValueStruct)lstvwScriptVariable.SelectedItem.Tag;
						this.menuRunOnce.Checked = val.RunOnce;
					}
				}
				else 
				{
					this.menuRunOnce.Enabled = false;
					this.menuEditVariable.Enabled = false;
					this.menuRemoveGlobal.Enabled = false;
				}
	
				// if the user clicks on a listviewitem then show the context menu on the listviewitem
				if(ottEventArgs.listViewItem != null) 
					ScriptVariableMenu.Show(this.lstvwScriptVariable, new Point(e.X, ottEventArgs.listViewItem.Bounds.Y + ottEventArgs.listViewItem.Height));
				else 
					ScriptVariableMenu.Show(this.lstvwScriptVariable, new Point(e.X,e.Y));
				
			}
		}


		/// <summary>
		/// Adds a dragged variable as a parameter of the current script, matched by name. A name
		/// that is already a parameter is refused with a warning. The new ValueStruct copies only
		/// the type and the variable name, and the scriptlet's tree node is refreshed afterwards.
		/// </summary>
		private void lstvwParms_DragDrop(object sender, ref System.Windows.Forms.DragEventArgs e, ElroLor.TelnoTro.ListViewItem DragItem, ElroLor.TelnoTro.OTTEventArgs ottEventArgs, ref bool Cancel)
		{

			if(DragItem != null) 
			{
				ValueStruct val = (ValueStruct)DragItem.Tag;
				if(this.CurrentScriptMgr.Parameters.FindByVarName(val.Name) != null) 
				{
					MessageBox.Show("Variable '" + val.Name + "' is already a parameter.  \r\n\r\nYou can not add a variable more then once.", "Duplicate paramater found",  MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
				else 
				{
					ValueStruct VarStruct = new ValueStruct(val.type, null);
					VarStruct.VariableName = val.Name;
					CurrentScriptMgr.Parameters.Add(VarStruct);
					CheckForScriptletTitleUpdate();
				}
			}
		}

		/// <summary>
		/// Treats the first sub-control whose text has no comma as the variable name. It highlights
		/// that control, stores it in m_SelectedParmSubItem for the parameter menu, and opens
		/// ParmMenu just under the sub-item.
		/// </summary>
		private void lstvwParms_MouseUp(object sender, MouseEventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
		{		
			ElroLor.TelnoTro.ListViewSubItemControl selectedParmControl = null;

			if(e.Button == MouseButtons.Right && ottEventArgs.listViewItem != null && ottEventArgs.listViewSubItem != null) 
			{
				// need to find subitem that is the variable name
				for(int idx = 0; idx < ottEventArgs.listViewSubItem.SubItemControls.Count; ++idx) 
				{
					if(ottEventArgs.listViewSubItem.SubItemControls[idx].Text.IndexOf(",") == -1) 
					{
						selectedParmControl = ottEventArgs.listViewSubItem.SubItemControls[idx];
						break;
					}
				}

				System.Diagnostics.Debug.Assert(selectedParmControl != null, "Could not find the variable name within the selected control. Figure out why");

				selectedParmControl.BackColor = Color.LightBlue;
				selectedParmControl.ForeColor = Color.DarkBlue;
				this.m_SelectedParmSubItem = selectedParmControl;		
				this.ParmMenu.Show(this.lstvwParms, new Point(selectedParmControl.Bounds.Left + 5,ottEventArgs.listViewSubItem.Bounds.Bottom));
				ottEventArgs.listViewItem.Refresh();
			}
		}
	
		/// <summary>
		/// Every collapse is cancelled, so the activities tree always stays fully expanded.
		/// </summary>
		private void tvwActivities_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			e.Cancel = true;
		}

		private void menuRemoveGlobal_Click(object sender, System.EventArgs e)
		{
			if(this.lstvwScriptVariable.SelectedItem == null || this.lstvwScriptVariable.SelectedItem.Tag == null)
				return;
			ValueStruct val = (ValueStruct)this.lstvwScriptVariable.SelectedItem.Tag;
			// Removal is by the row's variable, as a dragged row's index no longer matches
			// ScriptVarArray order.
			this.CurrentScriptMgr.ScriptVarArray.Remove(val);
			// The list is refreshed from the script manager so its rows reflect the array after
			// the removal.
			RefreshScriptVar(CurrentScriptMgr);
		}

		/// <summary>
		/// The menu check is flipped first and then copied to RunOnce, and RefreshXmlValues writes
		/// the flag into the script's XML.
		/// </summary>
		private void menuRunOnce_Click(object sender, System.EventArgs e)
		{
			if(this.lstvwScriptVariable.SelectedItem == null || this.lstvwScriptVariable.SelectedItem.Tag == null)
				return;

			ValueStruct val = (ValueStruct)this.lstvwScriptVariable.SelectedItem.Tag;
			menuRunOnce.Checked = !menuRunOnce.Checked;
			val.RunOnce = menuRunOnce.Checked;
			val.RefreshXmlValues();
		}

		/// <summary>
		/// Loads the node's OuterXml and XPath into the shared viewer. The viewer is shown if
		/// hidden or brought forward if open, so one window is reused.
		/// </summary>
		private void menuViewXml_Click(object sender, System.EventArgs e)
		{
			if(RecorderTreeView.SelectedNode == null || RecorderTreeView.SelectedNode.Tag == null)
				return;

			TreeViewStruct treeViewStruct = (TreeViewStruct)RecorderTreeView.SelectedNode.Tag;
			if(treeViewStruct.xmlNode != null) 
			{
				m_myXmlView.LoadOutput(treeViewStruct.xmlNode.OuterXml, treeViewStruct.XPath);
				if(!m_myXmlView.Visible)
					m_myXmlView.Show();
				else
					m_myXmlView.Activate();
			}
		}

		private void menuShowDomsDoc_Click(object sender, System.EventArgs e)
		{
			// The browser's base document is cast to mshtml.DispHTMLDocument, and its body
			// outerHTML goes to the same viewer used for node XML.
			m_myXmlView.LoadOutput(((mshtml.DispHTMLDocument)WebAutomationReferences.Globals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc).body.outerHTML);
			if(!m_myXmlView.Visible)
				m_myXmlView.Show();
			else
				m_myXmlView.Activate();

		}

		private void menuDelete_Click(object sender, System.EventArgs e)
		{
			DeleteTreeNode(RecorderTreeView.SelectedNode);
		}

		/// <summary>
		/// Marks the selected node active before switching to PlayOne, so single-step playback
		/// starts from it.
		/// </summary>
		private void menuPlayNext_Click(object sender, System.EventArgs e)
		{
			Globals.g_TreeViewMgr.ActiveTreeNode = RecorderTreeView.SelectedNode;
			SetState(WebAutomationReferences.Globals.enCurrentState.PlayOne);
		}

		private void menuComment_Click(object sender, System.EventArgs e)
		{
			if(RecorderTreeView.SelectedNode == null)
				return;

			TreeViewStruct treeViewStruct;
			string strXPath;

			TreeNode currentTreeNode = RecorderTreeView.SelectedNode;

			// this function will create a new comment section and add the comment to it
			treeViewStruct = (TreeViewStruct) currentTreeNode.Tag;
			// CreateNewComment returns the new comment's XPath. The title is then set, the tree
			// node is inserted from that XPath, and only then is the new node's type changed to
			// Comment.
			strXPath = treeViewStruct.scriptMgr.CreateNewComment(treeViewStruct.xmlNode);
			// set some default stuff for the comment
			treeViewStruct.scriptMgr.SetTitle(strXPath, "<Font Style=\"Comment\">Double click to add comment</Font>");
			// insert the comment into the treeview
			currentTreeNode = Globals.g_TreeViewMgr.InsertAction(treeViewStruct.scriptMgr, currentTreeNode, strXPath, false);
			// convert the node type to comment
			treeViewStruct = (TreeViewStruct)currentTreeNode.Tag;
			treeViewStruct.nodeType = WebAutomationReferences.Globals.NodeType.Comment;
		}

		private void menuSetBreakpoint_Click(object sender, System.EventArgs e)
		{
			if(RecorderTreeView.SelectedNode == null || RecorderTreeView.SelectedNode.Tag == null) 
				return;

			TreeViewStruct treeViewStruct = (TreeViewStruct)RecorderTreeView.SelectedNode.Tag;
			// A breakpoint node can no longer be selected, because BeforeTreeNodePreSelect cancels
			// selection for it.
			treeViewStruct.Breakpoint = !treeViewStruct.Breakpoint;
			RecorderTreeView.SelectedNode.Refresh();
		}

		/// <summary>
		/// Unlike the IF, ELSEIF and WHILE items, ForEach leaves its first variable alone. The
		/// title is regenerated and written to XML before it is copied into the node text.
		/// </summary>
		private void menuForEach_Click(object sender, System.EventArgs e)
		{
			TreeNode newTreeNode = this.InsertConditional(WebAutomationReferences.Globals.BuiltInFunctions.ForEach);
			TreeViewStruct newTreeViewStruct = (TreeViewStruct)newTreeNode.Tag;
			// The first variable of a Foreach is the list it walks; it stays unset until its form
			// names one.
			newTreeViewStruct.actionC.UpdateGenericTitle();
			newTreeViewStruct.actionC.RefreshXmlValues();
			newTreeNode.Text = newTreeViewStruct.actionC.Title;
		}

		private void menuWhile_Click(object sender, System.EventArgs e)
		{
			TreeNode newTreeNode = this.InsertConditional(WebAutomationReferences.Globals.BuiltInFunctions.WHILE);
			TreeViewStruct newTreeViewStruct = (TreeViewStruct)newTreeNode.Tag;
			// The first variable of the condition is set to true before the title is rebuilt, so
			// the new WHILE starts satisfied and its title and XML show that value.
			newTreeViewStruct.actionC.Functions[0].Variables[0].obj = true;
			newTreeViewStruct.actionC.UpdateGenericTitle();
			newTreeViewStruct.actionC.RefreshXmlValues();
			newTreeNode.Text = newTreeViewStruct.actionC.Title;
		}

		private void menuIF_Click(object sender, System.EventArgs e)
		{
			TreeNode newTreeNode = this.InsertConditional(WebAutomationReferences.Globals.BuiltInFunctions.IF);
			TreeViewStruct newTreeViewStruct = (TreeViewStruct)newTreeNode.Tag;
			// Same order as WHILE: set the condition to true, rebuild the title, write the XML,
			// then copy the title to the node text.
			newTreeViewStruct.actionC.Functions[0].Variables[0].obj = true;
			newTreeViewStruct.actionC.UpdateGenericTitle();
			newTreeViewStruct.actionC.RefreshXmlValues();
			newTreeNode.Text = newTreeViewStruct.actionC.Title;
		}

		private void menuElseIF_Click(object sender, System.EventArgs e)
		{
			TreeNode newTreeNode = this.InsertConditional(WebAutomationReferences.Globals.BuiltInFunctions.ELSEIF);
			TreeViewStruct newTreeViewStruct = (TreeViewStruct)newTreeNode.Tag;
			newTreeViewStruct.actionC.Functions[0].Variables[0].obj = true;
			newTreeViewStruct.actionC.UpdateGenericTitle();
			newTreeViewStruct.actionC.RefreshXmlValues();
			newTreeNode.Text = newTreeViewStruct.actionC.Title;
		}

		private void menuElse_Click(object sender, System.EventArgs e)
		{
			this.InsertConditional(WebAutomationReferences.Globals.BuiltInFunctions.ELSE);
		}

		/// <summary>
		/// Reads the selection before AddBaseAction, then moves that node into the new conditional
		/// as its child with TreeNodeMove(…, true, true), which wraps it. Returns null when no
		/// action could be created; otherwise it selects and returns the new node.
		/// </summary>
		private TreeNode InsertConditional(WebAutomationReferences.Globals.FunctionStruct functionStruct) 
		{
			TreeNode currentTreeNode = RecorderTreeView.SelectedNode;
			TreeNode newTreeNode = AddBaseAction(functionStruct);
			if(newTreeNode == null) 
				return null;

			TreeViewStruct newTreeViewStruct = (TreeViewStruct)newTreeNode.Tag;
			newTreeViewStruct.actionC.UpdateGenericTitle();
			newTreeNode.Text = newTreeViewStruct.actionC.Title;
			TreeNodeMove(currentTreeNode, newTreeNode, true, true);
			RecorderTreeView.SelectedNode = newTreeNode;
			return newTreeNode;
		}

		/// <summary>
		/// Toggles Optional and writes it to the XML through an ActionC, which is created if the
		/// node has none yet.
		/// </summary>
		private void menuOptional_Click(object sender, System.EventArgs e)
		{
			if(RecorderTreeView.SelectedNode == null || RecorderTreeView.SelectedNode.Tag == null)
				return;

			TreeViewStruct treeViewStruct = (TreeViewStruct)RecorderTreeView.SelectedNode.Tag;
			if(treeViewStruct.actionC == null)
				treeViewStruct.actionC = new ActionC(treeViewStruct.scriptMgr, treeViewStruct.xmlNode);

			treeViewStruct.Optional = !treeViewStruct.Optional;
			treeViewStruct.actionC.RefreshXmlValues();
		}

		private void mnuNewSection_Click(object sender, System.EventArgs e)
		{
			if(RecorderTreeView.SelectedNode == null)
				return;

			TreeNode treeNode = RecorderTreeView.SelectedNode;
			Globals.g_TreeViewMgr.InsertNewSection(treeNode);
		}

		private void menuEditAction_Click(object sender, System.EventArgs e)
		{
			DoubleClickOnTreeNode(RecorderTreeView.SelectedNode);
		}

		private void menuCopy_Click(object sender, System.EventArgs e)
		{
			if(RecorderTreeView.SelectedNode == null)
				return;

			TreeNode treeNode = RecorderTreeView.SelectedNode;
			TreeViewStruct treeViewStruct = (TreeViewStruct)treeNode.Tag;
			if(treeViewStruct == null || treeViewStruct.xmlNode == null) 
				return;

			// Copies the node's full OuterXml. menuPaste_Click accepts clipboard text only when it
			// starts with "<Action".
			ClipboardClass.SetData(treeViewStruct.xmlNode.OuterXml);
		}

		/// <summary>
		/// Pastes only onto base node types. bInsertAs is false for both InsertXml and
		/// InsertAction, so the XML and the tree take the same position. LoadSection then builds
		/// the pasted node's children from its XPath.
		/// </summary>
		private void menuPaste_Click(object sender, EventArgs e)
		{
			string strXPath;
			bool bInsertAs = true;


			string data = "";
			if(RecorderTreeView.SelectedNode == null)
				return;

			data = ClipboardClass.GetData();
			if(data == null || data.StartsWith("<Action") == false)
				return;
	
			TreeNode newTreeNode;
			TreeViewStruct treeViewStruct = (TreeViewStruct)RecorderTreeView.SelectedNode.Tag;
			if(treeViewStruct == null)
				return;
			
			if(WebAutomationReferences.Globals.BaseNodeType(treeViewStruct.nodeType) == false) 
				return;

			bInsertAs = false;

			// set the paste xpath 
			strXPath = treeViewStruct.scriptMgr.xmlMgr.InsertXml(treeViewStruct.xmlNode, "", data, bInsertAs);
			// insert the tree node
			newTreeNode = Globals.g_TreeViewMgr.InsertAction(treeViewStruct.scriptMgr, RecorderTreeView.SelectedNode, strXPath, bInsertAs);
			treeViewStruct = (TreeViewStruct) newTreeNode.Tag;
			Globals.g_TreeViewMgr.LoadSection(treeViewStruct.scriptMgr, newTreeNode, treeViewStruct.XPath);
		}

		private void menuInsertActionCollection_Click(object sender, System.EventArgs e)
		{
			// inserts a new action container
			TreeNode treeNode;
			TreeViewStruct treeViewStruct = (TreeViewStruct)this.RecorderTreeView.SelectedNode.Tag;
			// The new container becomes the only selection and opens for editing right away.
			treeNode = Globals.g_RecordMgr.InsertActionCollection(RecorderTreeView.SelectedNode, treeViewStruct.XPath, false);
			RecorderTreeView.ClearAllSelected();
			treeNode.Selected = true;
			DoubleClickOnTreeNode(treeNode);
		}

		/// <summary>
		/// Inserts a blank placeholder, selects it, and shows the action picker, filtered to "base"
		/// actions, beside it. On a choice, the real action goes next to the placeholder, after it
		/// when the placeholder has a previous sibling, and the placeholder is deleted. On cancel,
		/// menuDelete_Click deletes the still-selected placeholder. The form is disposed either
		/// way.
		/// </summary>
		private void menuInsertAction_Click(object sender, System.EventArgs e)
		{
			int x = 0;
			int y = 0;
			bool bInsertAs = true;

			TreeNode BlankActionTreeNode;
			this.RecorderTreeView.SelectedNode = BlankActionTreeNode = Globals.g_RecordMgr.InsertBlankAction(RecorderTreeView.SelectedNode, false);
			RecorderTreeView.ClearAllSelected();
			this.RecorderTreeView.SelectedNode.Selected = true;
			frmActions m_FormActions = new frmActions();
			m_FormActions.LoadBasedOffFilter("base");
			SetFormLocation(RecorderTreeView.SelectedNode, ref x, ref y);
			m_FormActions.Location = new Point(x,y);
			m_FormActions.ShowDialog();

			if(m_FormActions.Updated) 
			{
				MemberStruct memberStruct = (MemberStruct) m_FormActions.Value.Tag;
				if(this.RecorderTreeView.SelectedNode.PrevNode != null)
					bInsertAs = true;
				else
					bInsertAs = false;

				RecorderTreeView.SelectedNode = Globals.g_RecordMgr.InsertBlankBaseAction(BlankActionTreeNode, bInsertAs, memberStruct.Function);
				DeleteTreeNode(BlankActionTreeNode);
				RecorderTreeView.ClearAllSelected();
				RecorderTreeView.SelectedNode.Selected = true;
			}	
			else 
				menuDelete_Click(null, null);
			
			m_FormActions.Dispose();
		}

		private void menuInsertScriptlet_Click(object sender, System.EventArgs e)
		{
			if(RecorderTreeView.SelectedNode == null || RecorderTreeView.SelectedNode.Tag == null)
				return;

			// set the dialog defaults
			Common.Common.CreateDirectory(Product.ProductInformation.PATH_ScriptPath);
			OpenScriptDialog.Title = "Open Script";
			OpenScriptDialog.Filter = "Nscr Files (*.nscr)|*.nscr";
			OpenScriptDialog.FileName = "";
			OpenScriptDialog.InitialDirectory = Product.ProductInformation.PATH_ScriptPath;

			// if OK was clicked
			if(DialogResult.OK == OpenScriptDialog.ShowDialog(this)) 
				InsertScriptlet(RecorderTreeView.SelectedNode, OpenScriptDialog.FileName, true);
			
		}

		/// <summary>
		/// Builds a default script with one section using the default section title. It is inserted
		/// only if SaveScriptAs succeeds, because InsertScriptlet needs the file name that the save
		/// sets.
		/// </summary>
		private void menuInsertBlankScriptlet_Click(object sender, System.EventArgs e)
		{
			ScriptletC scriptlet;
			
			TreeViewStruct treeViewStruct = (TreeViewStruct)this.RecorderTreeView.SelectedNode.Tag;
			scriptlet = new ScriptletC();
			scriptlet.scriptMgr.SetScriptToDefault();
			scriptlet.scriptMgr.CreateNewSection();
			scriptlet.scriptMgr.SetSectionTitle(scriptlet.scriptMgr.CurSectionXPath, WebAutomationReferences.Globals.DefaultStrings.Section);

			// Save the scriptlet
			if(SaveScriptAs(scriptlet.scriptMgr, "Save New Scriptlet As")) 
				InsertScriptlet(RecorderTreeView.SelectedNode, scriptlet.scriptMgr.Filename, true);
		}

		private void mnuConvertToActionC_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("Take the select action and add the action collection to the end and have the overall return take the now second to last return");
		}

		private void menuConvertToScriptLet_Click(object sender, System.EventArgs e)
		{
			TreeNode treeNode;
			TreeNode[] ActionsToMove;

			TreeViewStruct treeViewStruct = (TreeViewStruct)RecorderTreeView.SelectedNode.Tag;
			// get the script we are saving 
			ScriptletC scriptlet = new ScriptletC();		
			scriptlet.scriptMgr.SetScriptToDefault();
			scriptlet.scriptMgr.CreateNewSection();
			scriptlet.scriptMgr.SetSectionTitle(scriptlet.scriptMgr.CurSectionXPath, WebAutomationReferences.Globals.DefaultStrings.Section);

			// save the new script
			if(SaveScriptAs(scriptlet.scriptMgr, "Save New Scriptlet As")) 
			{
                // Ref points at the saved file so the inserted scriptlet node refers to it.
                scriptlet.Ref = scriptlet.scriptMgr.Filename;
				// insert the action container collection into the tree
				treeNode = Globals.g_RecordMgr.InsertScriptlet(RecorderTreeView.SelectedNode, scriptlet, true);
				// move the old nodes, with their XML, into the scriptlet; each goes in first, so the
				// last one is moved first to keep their order
				ActionsToMove = RecorderTreeView.SelectedNodes;
				RecorderTreeView.ClearAllSelected();
				for(int x = ActionsToMove.Length - 1; x >= 0; --x) 
					TreeNodeMove(ActionsToMove[x], treeNode, true, true);
			
				// The scriptlet is saved after the loop, once all selected actions have been moved
				// in.
				scriptlet.scriptMgr.SaveScript();
				treeNode.ExpandAll();
			}
		}

		#region other 

		/// <summary>
		/// Rebinds every child of treeNode to its XML node after a move, building each child's
		/// XPath from its parent path plus the type name and a per-type index counted from 0, as
		/// XmlMgr counts, as in "…/Section/Action[1]" for the second action. The tree order must
		/// already match the XML order, because the index comes from the position among siblings
		/// of the same type.
		/// </summary>
		private void ReAlignChildXmlNodes(ScriptMgr scriptMgr, TreeNode treeNode, string strParentXPath) 
		{
			string strXPath;
			int actionC = 0;
			int scriptlet = 0;
			int comment = 0;
			string strNode = "";

			TreeViewStruct treeViewStruct;
			
			for(int i = 0; i < treeNode.Nodes.Count; ++i) 
			{
				treeViewStruct = (TreeViewStruct)treeNode.Nodes[i].Tag;
				// Action, Scriptlet and Comment each keep their own counter, and other types get
				// no index. For children Action, Comment, Action the paths end Action[0],
				// Comment[0], Action[1].
				switch(treeViewStruct.nodeType) 
				{
					case WebAutomationReferences.Globals.NodeType.Action:
						strNode = treeViewStruct.nodeType.ToString() + "[" + actionC + "]";
						actionC++;
						break;
					case WebAutomationReferences.Globals.NodeType.Scriptlet:
						strNode = treeViewStruct.nodeType.ToString() + "[" + scriptlet + "]";
						scriptlet++;
						break;
					case WebAutomationReferences.Globals.NodeType.Comment:
						strNode = treeViewStruct.nodeType.ToString() + "[" + comment + "]";
						comment++;
						break;
					default:
						strNode = treeViewStruct.nodeType.ToString();
						break;
				} // switch
				strXPath = strParentXPath + strNode;
				treeViewStruct.scriptMgr = scriptMgr;
				treeViewStruct.xmlNode = treeViewStruct.scriptMgr.xmlMgr.GetXmlNode(strXPath);
				// The loop stops at the first child whose XML node is not found, and later
				// siblings keep their previous bindings.
				if(treeViewStruct.xmlNode == null)
					return;
				treeViewStruct.actionC = new ActionC(treeViewStruct.scriptMgr, treeViewStruct.xmlNode);
				// Recurses with the child's own XPath as the parent path; scriptlet children are
				// not rebound here.
				if(treeNode.Nodes[i].Nodes.Count > 0 && treeViewStruct.nodeType != WebAutomationReferences.Globals.NodeType.Scriptlet) 
					ReAlignChildXmlNodes(scriptMgr, treeNode.Nodes[i], treeViewStruct.XPath);
			} // for(int i = 0	
		}

		/// <summary>
		/// Runs only when a scriptlet, not the main script, is being edited. It finds the scriptlet
		/// tree node whose ScriptletC uses CurrentScriptMgr, rebuilds its parameter list if the
		/// counts differ, copies its title into the node description, and repaints the node and the
		/// parameter view.
		/// </summary>
		private void CheckForScriptletTitleUpdate()
		{
			ScriptletC Scriptlet = null;
			TreeViewStruct tvStruct = null; 

			// if the current path is the main script then 
			if(CurrentScriptMgr == WebAutomationReferences.Globals.g_GlobalRefs.g_ScriptMgr)
				return;

			foreach(TreeNode treeNode in this.RecorderTreeView.AllNodes) 
			{
				tvStruct = (TreeViewStruct)treeNode.Tag;
				if(tvStruct != null && tvStruct.nodeType == WebAutomationReferences.Globals.NodeType.Scriptlet) 
				{
					Scriptlet = (ScriptletC)tvStruct.Tag;
					if(Scriptlet.scriptMgr == CurrentScriptMgr) 
					{
						break;
					}
					else 
						Scriptlet = null;
				}
				// tvStruct is cleared on each pass that does not break, so after the loop it is
				// non-null only when a match was found.
				tvStruct = null;
			}
			System.Diagnostics.Debug.Assert(tvStruct != null && Scriptlet != null, "Could not find the script that the user was working on.  This should never happen");
			if(Scriptlet.ParmCount != this.CurrentScriptMgr.Parameters.Count) 
				Scriptlet.RefreshParameterList();
			tvStruct.Description = Scriptlet.Title;
			Globals.g_TreeViewMgr.RefreshTreeNode(tvStruct.treeNode);
			Globals.g_WebAutomation.RefreshParameters();
		}

		private void ClearStatusWindow()
		{
			try 
			{
				// if there is a flash thread running
				if(null != m_FlashRecordingThread) {					
					// kill thread flashing recording icon
					if(m_FlashRecordingThread.ThreadState == ThreadState.Running || m_FlashRecordingThread.ThreadState == ThreadState.WaitSleepJoin) 
					{
						// The flash thread is aborted only while running or sleeping, and the
						// short sleep gives it time to stop before the panel is cleared.
						m_FlashRecordingThread.Abort();
						Thread.Sleep(10);
						m_FlashRecordingThread = null;
					}
				}
				// reset the status window
				statusPanel.Icon = null;
				statusPanel.Text = "";
			}
			catch(Exception e)
			{
				WebAutomationReferences.Globals.ShowError(e, "ClearStatusWindow");
			}
		}

		private void SetStatusWindows(string strDescription, string strIcon)
		{
			Icon icon = null;
			// The icon is read from an embedded manifest resource at 16×16, and an empty or null
			// name leaves no icon.
			if(strIcon != null && strIcon.Length > 0)				
				icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(strIcon),16,16);
			
			// Clearing first stops any flash thread, so it cannot restore its old text over the
			// new one.
			ClearStatusWindow();
			statusPanel.Icon = icon;
			statusPanel.Text = strDescription;
		}

		private void StartFlashStatusWindows(string strDescription, string strIcon)
		{
			Icon icon = null;
			try 
			{
				if(strIcon != null && strIcon.Length > 0)
					icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(strIcon),16,16);
				
				ClearStatusWindow();
				statusPanel.Icon = icon;
				statusPanel.Text = strDescription;
				// A thread that is still alive is aborted before a new one starts, so only one
				// flasher runs at a time.
				if(m_FlashRecordingThread != null && m_FlashRecordingThread.IsAlive) 
				{
					m_FlashRecordingThread.Abort();
					m_FlashRecordingThread = null;
				}
				m_FlashRecordingThread = new Thread(new ThreadStart(FlashStatusWindow));
				m_FlashRecordingThread.Start();
			}
			catch(Exception e)
			{
				WebAutomationReferences.Globals.ShowError(e,"StartFlashStatusWindows");
			}
		}

		private void FlashStatusWindow()
		{
			Icon icon = null;
			string strDescription = "";
			try 
			{
				// The text and icon to restore are read from the panel as the caller left them.
				// Three blink cycles of 350 ms off and 350 ms on take about 2.1 seconds.
				icon = statusPanel.Icon;
				strDescription = statusPanel.Text;
				for(int cnt = 0; cnt < 3; ++cnt) 
				{
					// An abort request is checked once per cycle, and the empty catch absorbs the
					// abort and any error.
					if(m_FlashRecordingThread.ThreadState == System.Threading.ThreadState.AbortRequested)
						break;

					statusPanel.Icon = null;
					statusPanel.Text = "";					
					Thread.Sleep(350);
					statusPanel.Icon = icon;
					statusPanel.Text = strDescription;
					Thread.Sleep(350);			
				}
			}
			catch{}
		}

		/// <summary>
		/// Despite its name, ifTreeViewStruct holds the struct of the node that follows the moved
		/// one. If that node's base function is ELSEIF or ELSE, it is moved after IfTreeNode as its
		/// sibling.
		/// </summary>
		private void CheckIfTie(TreeNode IfTreeNode, TreeNode NextTreeNode)
		{
			FunctionC functionC = null;

			if(NextTreeNode == null || NextTreeNode.Tag == null)
				return;

			TreeViewStruct ifTreeViewStruct = (TreeViewStruct)NextTreeNode.Tag;	

			if(ifTreeViewStruct.actionC == null)
				ifTreeViewStruct.actionC = new ActionC(ifTreeViewStruct.scriptMgr, ifTreeViewStruct.xmlNode);

			if((functionC = ifTreeViewStruct.actionC.BaseFunction) == null)
				return;

			if(functionC.FunctionName == WebAutomationReferences.Globals.BuiltInFunctions.ELSEIF.FunctionName || functionC.FunctionName == WebAutomationReferences.Globals.BuiltInFunctions.ELSE.FunctionName) 
				Globals.g_FunctionalTester.TreeNodeMove(NextTreeNode, IfTreeNode, true, false);
		}

		/// <summary>
		/// Returns true when both nodes have the same type or are both base types, and false when
		/// either is null.
		/// </summary>
		private bool CheckLevelElements(TreeViewStruct ToTreeViewStruct, TreeViewStruct FromTreeViewStruct)
		{
			// not sure how the case this could happen but put it in to be save
			if(FromTreeViewStruct == null || ToTreeViewStruct == null)
				return false;

			// if they are the same type than return
			if(FromTreeViewStruct.nodeType == ToTreeViewStruct.nodeType)
				return true;

			// if they are both containers
			if(WebAutomationReferences.Globals.BaseNodeType(FromTreeViewStruct.nodeType) && WebAutomationReferences.Globals.BaseNodeType(ToTreeViewStruct.nodeType)) 
				return true;

			return false;
		}
		#endregion

	}
}
