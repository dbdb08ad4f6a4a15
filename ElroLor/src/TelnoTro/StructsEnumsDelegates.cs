/*
 * Declares the delegate types for the TelnoTro list view's events, and OTTEventArgs, the struct
 * that many of them pass. Several, such as BeforeItemSelect, take ref Cancel or other ref values
 * so the handler can answer the raiser. Most of the OnInternal ones report a sub-item change by
 * index. Some names also exist in ElroLor.CalriRen, some with different parameters, so the
 * namespace decides which one a bare name means.
 */
using System.Windows.Forms;
using System.Drawing;

// All needed protected, public structs, enums, delegates, event args
namespace ElroLor.TelnoTro
{
    // all delegates
    public delegate void AddControlDelegate(Panel MyPanel, object NewControl);
    /// <summary>
    /// Column events report the column's index, except removal, which reports nothing.
    /// </summary>
    public delegate void AfterColumnAdd_EventHandler(int nIndex);
    public delegate void AfterColumnInsert_EventHandler(int nIndex);
    public delegate void AfterColumnRemove_EventHandler();
    public delegate void AfterItemAdd_EventHandler(int nIndex);
    public delegate void AfterItemInsert_EventHandler(int nIndex);
    public delegate void AfterItemMove_EventHandler(object sender, DragEventArgs e, ListViewItem listViewItem);
    public delegate void AfterItemRefresh_EventHandler(ListViewItem listViewItem);
    public delegate void AfterItemRemove_EventHandler(ListViewItem listViewItem);
    public delegate void AfterItemSelect_EventHandler(object sender, OTTEventArgs ottEventArgs);
    public delegate void AfterSubItemAdd_EventHandler(ListViewItem listViewItem, int nIndex);
    public delegate void AfterSubItemControlAdded_EventHandler(ListViewSubItemControl listViewSubItemControl);
    public delegate void AfterSubItemInsert_EventHandler(ListViewItem listViewItem, int nIndex);
    public delegate void AfterSubItemRemove_EventHandler(ListViewItem listViewItem);
    public delegate void AfterSubItemUpdatedValue_EventHandler(ListViewItem listViewItem, int nIndex);
    public delegate void BeforeColumnAdd_EventHandler();
    /// <summary>
    /// Handlers can shift the drop mark by rewriting Y and the arrow X positions, and they can
    /// refuse the drop through ValidDrop. The target item comes before the source here.
    /// </summary>
    public delegate void BeforeDropMarkMove_EventHandler(ListViewItem ToListViewItem, ListViewItem FromListViewItem, bool bDropAfter, Point MouseLocation, ref int Y, ref int LeftArrowX, ref int RightArrowX, ref bool ValidDrop);
    public delegate void BeforeItemMove_EventHandler(object sender, DragEventArgs e, ListViewItem FromListViewItem, ListViewItem ToListViewItem, bool bDropAfter, ref bool Cancel);
    public delegate void BeforeItemPreSelect_EventHandler(ListViewItem listViewItem, ref bool Cancel);
    public delegate void BeforeItemRemove_EventHandler(ListViewItem listViewItem);
    /// <summary>
    /// Cancel is passed by ref so that a handler's choice reaches the raiser.
    /// </summary>
    public delegate void BeforeItemSelect_EventHandler(object sender, OTTEventArgs ottEventArgs, ref bool Cancel);
    public delegate void Click_EventHandler(object sender, System.EventArgs e, OTTEventArgs ottEventArgs, ref bool Cancel);
    public delegate void ComboBoxValueChanged_EventHandler(ComboBox ChangedCombo, OTTEventArgs ottEventArgs);
    public delegate void DoubleClick_EventHandler(object sender, System.EventArgs e, OTTEventArgs ottEventArgs, ref bool Cancel);
    /// <summary>
    /// DragEventArgs is passed by ref, so a handler may replace the object that the raiser goes on
    /// using; the CalriRen delegate of the same name takes it by value.
    /// </summary>
    public delegate void DragDrop_EventHandler(object sender, ref DragEventArgs e, ListViewItem DragItem, OTTEventArgs ottEventArgs, ref bool Cancel);
    public delegate void DragEnter_EventHandler(object sender, ref DragEventArgs e, ListViewItem DragItem, OTTEventArgs ottEventArgs, ref bool Cancel);
    public delegate void ItemClick_EventHandler();
    public delegate void MouseDown_EventHandler(object sender, MouseEventArgs e, OTTEventArgs ottEventArgs);
    public delegate void MouseHover_EventHandler(object sender, System.EventArgs e, OTTEventArgs ottEventArgs, ref bool Cancel);
    public delegate void MouseMove_EventHandler(object sender, MouseEventArgs e, OTTEventArgs ottEventArgs);
    public delegate void MouseUp_EventHandler(object sender, MouseEventArgs e, OTTEventArgs ottEventArgs);
    public delegate void OnInternalSubItemAdd_EventHandler(int nIndex);
    public delegate void OnInternalSubItemControlAdd_EventHandler(ListViewSubItemControl listViewSubItemControl);
    public delegate void OnInternalSubItemInsert_EventHandler(int nIndex);
    public delegate void OnInternalSubItemRemove_EventHandler(int nIndex);
    public delegate void OnInternalSubItemUpdatedValue_EventHandler(int nIndex);
    public delegate void OnValueChanged_EventHandler(ListViewItem listViewItem);
    public delegate void RowDragDrop_EventHandler();

    // event args used in delegate calls
    public struct OTTEventArgs
    {
        /// <summary>
        /// OTTEventArgs is a struct, so each delegate call gets a copy and a handler's field
        /// changes do not reach the raiser; fields that are not set stay null.
        /// </summary>
        public ListViewItem listViewItem;
        public ListViewSubItem listViewSubItem;
        public ListViewSubItemControl listViewSubItemControl;
    }
}
