/*
 * Declares the delegate types for the tree control's events. Most carry the node or list item
 * involved, directly or inside OTTEventArgs, along with the mouse or drag arguments, and ref
 * parameters carry a handler's answer back to the raiser, such as Cancel to veto the action.
 * Several names also exist as delegates in ElroLor.TelnoTro, but inside ElroLor.CalriRen the bare
 * names resolve to these. The ListViewItem alias picks the TelnoTro type over the Windows Forms
 * one.
 */
using System.Windows.Forms;
using System.Drawing;
using ElroLor.TelnoTro;
using ListViewItem = ElroLor.TelnoTro.ListViewItem;

namespace ElroLor.CalriRen
{
	// Delegates for TreeViews
	public delegate void AfterTreeNodeMove_EventHandler(TreeNode value);
    public delegate void AfterTreeNodeSelect_EventHandler(object sender, TreeNode treeNode);
    /// <summary>
    /// Handlers may move the drop mark by rewriting Y and the arrow X positions, and they can set
    /// ValidDrop to accept or refuse a drop at that point.
    /// </summary>
    public delegate void BeforeDropMarkMove_EventHandler(TreeNode FromTreeNode, TreeNode ToTreeNode, bool bDropAfter, bool bAsChild, Point MouseLocation, ref int Y, ref int LeftArrowX, ref int RightArrowX, ref bool ValidDrop);
    public delegate void BeforeTreeNodeMove_EventHandler(object sender, DragEventArgs e, TreeNode FromTreeNode, TreeNode ToTreeNode, bool bDropAfter, bool bAsChild, ref bool Cancel);
    public delegate void BeforeTreeNodePreSelect_EventHandler(TreeNode treeNode, ref bool Cancel);
    public delegate void BeforeTreeNodeRemove_EventHander(TreeNode value, ref bool Cancel);
    public delegate void BeforeTreeNodeSelect_EventHandler(object sender, TreeNode treeNode, ListViewSubItem listViewSubItem, ListViewSubItemControl listViewSubElem, ref bool Cancel);
    public delegate void DoubleClick_EventHandler(object sender, System.EventArgs e, OTTEventArgs ottEventArgs, ref bool Cancel);
    public delegate void DragDrop_EventHandler(object sender, DragEventArgs e, ListViewItem DragItem, OTTEventArgs ottEventArgs, ref bool Cancel);
    public delegate void DragEnter_EventHandler(object sender, DragEventArgs e, ListViewItem DragItem, OTTEventArgs ottEventArgs, ref bool Cancel);
    public delegate void DragLeave_EventHandler(object sender, System.EventArgs e);
    public delegate void DragOver_EventHandler(object sender, DragEventArgs e);
    public delegate void MouseDown_EventHandler(object sender, MouseEventArgs e, OTTEventArgs ottEventArgs);
    public delegate void MouseHover_EventHandler(object sender, System.EventArgs e, OTTEventArgs ottEventArgs, ref bool Cancel);
    public delegate void MouseMove_EventHandler(object sender, MouseEventArgs e, OTTEventArgs ottEventArgs);
    public delegate void MouseUp_EventHandler(object sender, MouseEventArgs e, OTTEventArgs ottEventArgs);
}
