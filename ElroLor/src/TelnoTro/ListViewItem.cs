/*
 * Represents one row of a custom list view as a Panel holding the row's sub-item controls, with a
 * SubItemCollection whose internal events the constructor wires to handlers that re-raise them as
 * this item's own events. Assigning listView removes the panel from any earlier list view, then
 * parents it in the new list view's panel at the item's index and restacks later rows. Height,
 * visibility and selection changes push layout or selection back to the list view, so much
 * behaviour depends on whether listView is set. Appearance setters write to every sub-item and,
 * with FullRowSelect on, to the row panel; getters read the panel in that mode and the first
 * sub-item otherwise.
 */
namespace ElroLor.TelnoTro
{
    using System;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows;
    using System.Windows.Forms;

    /// <summary>
    /// The item owns its Panel from construction onward; that panel is what gets parented inside
    /// the list view's panel, so moving or hiding the row means moving or hiding the panel.
    /// </summary>
    public class ListViewItem
    {
        /// <summary>
        /// Name given to every row panel in the constructor.
        /// </summary>
        internal const string cListViewItemPanel = "ListViewItemPanel";
        // *********************************** EVENTS
        protected internal event AfterSubItemInsert_EventHandler AfterSubItemInsert_Event;
        /// <summary>
        /// These four sub-item events are raised by the private handlers at the end of the class,
        /// which the constructor hooks to the SubItemCollection's internal events.
        /// </summary>
        protected internal event AfterSubItemAdd_EventHandler AfterSubItemAdd_Event;
        protected internal event AfterSubItemRemove_EventHandler AfterSubItemRemove_Event;
        protected internal event AfterSubItemUpdatedValue_EventHandler AfterSubItemUpdatedValue_Event;
        protected internal event AfterSubItemControlAdded_EventHandler AfterSubItemControlAdded_Event;
        /// <summary>
        /// Raised by the Text and MarkerImage setters, even when the new value equals the old one.
        /// </summary>
        protected internal event OnValueChanged_EventHandler OnValueChanged_Event;
        /// <summary>
        /// Raised through AfterRefresh, after the Selected setter and after Refresh.
        /// </summary>
        protected internal event AfterItemRefresh_EventHandler AfterItemRefresh_Event;

        // *********************************** VARIABLES
        bool m_bSelected = false;
        /// <summary>
        /// Read by SetItemsLocation, which skips rows that are not visible when choosing the row to
        /// stack under.
        /// </summary>
        bool m_bVisible = true;
        bool m_bEnabled = true;
        bool m_bAllowDrag = true;
        /// <summary>
        /// Created once in the constructor and exposed only through a getter, so the row keeps the
        /// same panel for its whole life.
        /// </summary>
        System.Windows.Forms.Panel m_Panel = null;
        public SubItemCollection SubItems;
        System.Drawing.ContentAlignment m_TextAlign = ContentAlignment.MiddleLeft;
        object m_TagObj = null;
        System.Drawing.Image m_MarkerImage = null;

        // *********************************** PROPERTIES
        public string Text
        {
            // Text lives in the first sub-item; setting it on an empty item creates that sub-item.
            set
            {
                if (SubItems.Count > 0)
                    SubItems[0].Text = value;
                else SubItems.Add(value);
                // The event fires after the first sub-item is written or created, so listeners
                // already see the new text.
                if (OnValueChanged_Event != null)
                    OnValueChanged_Event(this);
            }
            get
            {
                if (this.SubItems.Count == 0)
                    return "";
                else return this.SubItems[0].Text;
            }
        }
        /// <summary>
        /// Only the row panel's width; setting it leaves the sub-items and the list view's layout
        /// untouched.
        /// </summary>
        public int Width
        {
            get
            {
                return this.Panel.Width;
            }
            set
            {
                this.Panel.Width = value;
            }
        }
        public int TrueWidth
        {
            get
            {
                // The right edge of the last child control, taken as the width the content needs;
                // 0 when the row has no controls.
                if (this.Panel.HasChildren)
                    return this.Panel.Controls[this.Panel.Controls.Count - 1].Right;
                else
                    return 0;
            }
        }
        public int Height
        {
            get
            {
                return Panel.Height;
            }
            set
            {
                // Negative heights are clamped to 0.
                if (value < 0)
                    value = 0;
                // Returns early when the height is unchanged, so the later rows are not moved
                // again.
                if (Panel.Height == value)
                    return;
                Panel.Height = value;
                // Every sub-item is given the row's height, so cells and row stay the same height.
                for (int nA = 0; nA < this.SubItems.Count; nA++)
                    this.SubItems[nA].Height = value;
                if (listView != null)
                {
                    // Each later row is stacked directly under the one before it once this row's
                    // height has changed.
                    for (int nI = this.Index + 1; nI < this.listView.Items.Count; nI++)
                    {
                        // For example, with three 14-pixel rows, setting row 0 to 20 moves row 1
                        // to Top 20 and row 2 to Top 34; here the previous row's Bottom is used
                        // whether or not that row is visible.
                        this.listView.Items[nI].Panel.Top = this.listView.Items[nI - 1].Panel.Bottom;
                    }
                    // Runs once, after all later rows have been moved.
                    this.listView.RefreshHeightCalc();
                }
            }
        }
        public System.Drawing.Rectangle Bounds
        {
            get
            {
                // An empty rectangle is returned for a row that has no sub-item controls or no
                // list view.
                if (this.Panel == null
                    || this.Panel.Controls.Count == 0
                    || this.listView == null)
                    return new Rectangle(0, 0, 0, 0);
                else
                {
                    Rectangle re;
                    // Turns panel coordinates into list-view coordinates by adding the marker
                    // column and header height and subtracting the scroll offset.
                    int nB = this.Panel.Bounds.X + listView.MarkersWidth - listView.ViewablePoint.X;
                    int nT = this.Panel.Bounds.Y + listView.ColumnsHeaderHeight - listView.ViewablePoint.Y;

                    // For example, a panel at (0, 28) with a 16-pixel marker column, a 20-pixel
                    // header and a scroll offset of (0, 14) yields X 16 and Y 34; the size comes
                    // from the panel.
                    re = new Rectangle(nB, nT,
                    this.Panel.Width,
                    this.Height);
                    return re;
                }
            }
        }
        /// <summary>
        /// The value is only stored here; the shown code does not pass it on to the sub-items.
        /// </summary>
        public System.Drawing.ContentAlignment TextAlign
        {
            get
            {
                return m_TextAlign;
            }
            set
            {
                m_TextAlign = value;
            }
        }
        public int Index
        {
            get
            {
                // Stays -1 when the item is in no list view and its panel has no parent.
                int nRetVal = -1;
                if (this.listView != null)
                    nRetVal = this.listView.Items.IndexOf(this);
                // Falls back on the panel's position among its siblings when the item is not found
                // in the list view's Items.
                if (nRetVal < 0 && this.Panel != null && this.Panel.Parent != null)
                    nRetVal = this.Panel.Parent.Controls.IndexOf(this.Panel);
                return nRetVal;
            }
        }
        public ListViewItem Prev
        {
            get
            {
                // Both the first row (Index 0) and an item that is not found (Index -1) give null.
                int nIndex = this.Index;
                if (nIndex <= 0)
                    return null;
                else return this.listView.Items[nIndex - 1];
            }
        }
        public ListViewItem Next
        {
            get
            {
                int nIndex = this.Index;
                // Needs a list view; on a detached item this throws once Index is 0 or more.
                if (nIndex < 0 || nIndex + 1 >= this.listView.Items.Count)
                    return null;
                else return this.listView.Items[nIndex + 1];
            }
        }
        public object Tag
        {
            get
            {
                return m_TagObj;
            }
            set
            {
                m_TagObj = value;
            }
        }
        public bool Selected
        {
            get
            {
                return m_bSelected;
            }
            set
            {
                m_bSelected = value;
                // Every sub-item is told the new state before the list view hears of it.
                for (int nI = 0; nI < this.SubItems.Count; nI++)
                    this.SubItems[nI].SetAsSelected(this.Selected);
                if (this.listView != null)
                {
                    // Only selecting sets SelectedItem; setting false leaves the list view's
                    // SelectedItem as it is.
                    if (value)
                        this.listView.SelectedItem = this;
                    // With full-row select, the whole row panel takes the first sub-item's colour
                    // so the gaps between cells match.
                    if (this.listView != null && this.SubItems.Count > 0 && this.listView.FullRowSelect)
                        this.BackColor = this.SubItems[0].BackColor;
                }
                // Raised whether or not the item belongs to a list view.
                this.AfterRefresh();
            }
        }
        public bool AllowDrag
        {
            get
            {
                return m_bAllowDrag;
            }
            set
            {
                m_bAllowDrag = value;
            }
        }
        public System.Windows.Forms.Panel Panel
        {
            get
            {
                return m_Panel;
            }
        }
        public System.Drawing.Color BackColor
        {
            get
            {
                // An item in no list view reads its colour from its first sub-item.
                if (this.listView != null && this.listView.FullRowSelect)
                    return this.Panel.BackColor;
                else if (this.SubItems.Count > 0)
                    return SubItems[0].BackColor;
                else
                    return System.Drawing.Color.White;
            }
            set
            {
                // Every sub-item takes the colour; the row panel takes it only when FullRowSelect
                // is on.
                for (int nA = 0; nA < this.SubItems.Count; nA++)
                    this.SubItems[nA].BackColor = value;
                if (Panel != null && listView != null && this.listView.FullRowSelect)
                    this.Panel.BackColor = value;
            }
        }
        /// <summary>
        /// Without a list view the fallback is the same colour value as RenteDor.SelectedBGColor.
        /// </summary>
        public System.Drawing.Color DefaultSelectedColor
        {
            get
            {
                if (this.listView != null)
                    return this.listView.DefaultSelectedColor;
                else return Color.FromArgb(49, 106, 197);
            }
        }
        public System.Drawing.Color DefaultBackColor
        {
            get
            {
                if (this.listView != null)
                    return listView.DefaultBackColor;
                else return Color.White;
            }
        }
        /// <summary>
        /// Backing field of listView, read by RemoveYourselfFromListView before the setter replaces
        /// it.
        /// </summary>
        ListView m_listView = null;
        public System.Drawing.Color ForeColor
        {
            get
            {
                if (this.listView != null && this.listView.FullRowSelect)
                    return this.Panel.ForeColor;
                else if (this.SubItems.Count > 0)
                    return SubItems[0].ForeColor;
                else
                    return System.Drawing.Color.Black;
            }
            set
            {
                // Layout is suspended so recolouring many sub-items does not lay the row out once
                // per sub-item.
                if (Panel != null)
                    Panel.SuspendLayout();
                for (int nI = 0; nI < this.SubItems.Count; nI++)
                    this.SubItems[nI].ForeColor = value;
                if (Panel != null && listView != null && this.listView.FullRowSelect)
                    this.Panel.ForeColor = value;
                if (Panel != null)
                    Panel.ResumeLayout();
            }
        }
        public System.Drawing.Image BackgroundImage
        {
            get
            {
                if (this.listView != null && this.listView.FullRowSelect)
                    return this.Panel.BackgroundImage;
                else if (this.SubItems.Count > 0)
                    return SubItems[0].BackgroundImage;
                else
                    return null;
            }
            set
            {
                // Same pattern as BackColor: each sub-item, then the panel only with
                // FullRowSelect.
                for (int nI = 0; nI < this.SubItems.Count; nI++)
                    this.SubItems[nI].BackgroundImage = value;
                if (Panel != null && listView != null && this.listView.FullRowSelect)
                    this.Panel.BackgroundImage = value;
            }
        }
        public ListView listView
        {
            get
            {
                return m_listView;
            }
            set
            {
                try
                {
                    // The item is detached from its current list before the new one is stored,
                    // because removal relies on the old list view to find its index.
                    if (this.m_listView == null || !this.m_listView.Equals(value) )
                        this.RemoveYourselfFromListView();

                    // AddItemIntoListView acts only when the panel has no parent, so assigning the
                    // same list view again changes no layout, and assigning null leaves the panel
                    // detached.
                    m_listView = value;
                    this.AddItemIntoListView();

                    // tell our subitems who's there Top Dog
                    for (int nI = 0; nI < this.SubItems.Count; nI++)
                        SubItems[nI].listViewItem = this;
                } catch (Exception ex)
                {
                    // Any exception is caught and passed to Globals.ShowError rather than
                    // rethrown, so the setter itself never throws.
                    Globals.ShowError(ex, "AddControlToSubItem");
                }
            }
        }
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                // Nothing happens when the value does not change, so repeated Hide or Show calls
                // do not relayout the list.
                if (m_bVisible != value)
                {
                    m_bVisible = value;
                    this.Panel.Visible = m_bVisible;
                    if (this.listView != null)
                        this.listView.RefreshRowLocation(this.Index);
                }
            }
        }
        public bool Enabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                m_bEnabled = value;
            }
        }
        public System.Drawing.Image MarkerImage
        {
            get
            {
                return m_MarkerImage;
            }
            set
            {
                m_MarkerImage = value;
                if (OnValueChanged_Event != null)
                    OnValueChanged_Event(this);
            }
        }
        protected internal System.Windows.Forms.PictureBox m_MyMarkersBox = null;

        // *********************************** METHODS        
        public ListViewItem()
        {
            m_Panel = new System.Windows.Forms.Panel();
            m_Panel.Name = cListViewItemPanel;
            // New rows start at RenteDor.PANEL_HEIGHT, which is 14 pixels, and zero width.
            m_Panel.Height = RenteDor.PANEL_HEIGHT;
            m_Panel.Width = 0;
            SubItems = new SubItemCollection(this);
            // These subscriptions are what turn sub-item collection changes into the item's own
            // events.
            SubItems.OnInternalSubItemAdd_Event += new OnInternalSubItemAdd_EventHandler(AfterSubItemAdded);
            SubItems.OnInternalSubItemInsert_Event += new OnInternalSubItemInsert_EventHandler(AfterSubItemInserted);
            SubItems.OnInternalSubItemRemove_Event += new OnInternalSubItemRemove_EventHandler(AfterSubItemRemoved);
            SubItems.OnInternalSubItemUpdatedValue_Event += new OnInternalSubItemUpdatedValue_EventHandler(SubItemUpdatedValue);
            SubItems.OnInternalSubItemControlAdd_Event += new OnInternalSubItemControlAdd_EventHandler(SubItemControlAdd);
        }
        private void RemoveYourselfFromListView()
        {
            int nI = 0;
            if (this.Panel.Parent != null && listView != null)
            {
                // The index is read before the panel is removed, and the rows from that position
                // on are then restacked under the remaining attached rows.
                nI = Index;
                this.listView.Panel.Controls.Remove(this.Panel);
                this.SetItemsLocation(nI);
            }
        }
        private void AddItemIntoListView()
        {
            int nI = 0;
            if (this.Panel.Parent == null && listView != null)
            {
                // The panel is given the same child position as the item holds in Items, so the
                // control order follows the row order.
                nI = Index;
                listView.AddControl(listView.Panel, this.Panel);
                this.listView.Panel.Controls.SetChildIndex(this.Panel, nI);
                // Restacking starts at this row, so the new row and every row after it are placed
                // below the nearest earlier visible attached row.
                this.SetItemsLocation(nI);
            }
        }
        // assumes he was just added
        private void SetItemsLocation(int nIndex)
        {
            // Each row from nIndex on gets the Bottom of the nearest earlier row that is visible
            // and has a parent, or 0 if there is none; for example, row 0 ending at 14 and a
            // hidden row 1 puts row 2 at Top 14.
            int nTop = 0;
            if (this.listView == null)
                return;
            for (int nI = nIndex; nI < this.listView.Items.Count; nI++)
            {
                for (int nA = nI - 1; nA >= 0; nA--)
                    if (this.listView.Items[nA].Visible
                            && this.listView.Items[nA].Panel.Parent != null)
                    {
                        nTop = this.listView.Items[nA].Panel.Bottom;
                        break;
                    }
                // Rows are placed in order, so each row's new Top is already set when the next row
                // looks back at it; hidden rows are positioned too.
                this.listView.Items[nI].Panel.Top = nTop;
            }
        }
        public void Hide()
        {
            this.Visible = false;
        }
        public void Show()
        {
            this.Visible = true;
        }
        public void EnsureVisible()
        {
            bool bTest = false;
            // Needs an attached item, since ViewablePoint and ViewableSize are read from listView
            // with no null check.
            int nYPos = listView.ViewablePoint.Y;
            int nXPos = listView.ViewablePoint.X;
            System.Drawing.Size sizeViewable = listView.ViewableSize;
            System.Drawing.Rectangle rectBounds = this.Bounds;
            // Scrolls only when the row lies outside the visible area, lining up its top or bottom
            // edge with the view.
            if (rectBounds.Bottom > sizeViewable.Height
                    || rectBounds.Y < 0)
            {
                bTest = true;
                // For example, a row whose panel spans 300 to 314 in a 100-high view scrolls to Y
                // 300 when above the view and to 214 when below it.
                if (rectBounds.Y < 0)
                    nYPos = this.Panel.Bounds.Top;
                else
                    nYPos = this.Panel.Bounds.Bottom - sizeViewable.Height;
            }
            // The horizontal test uses the row's left edge on both sides.
            if (rectBounds.X > sizeViewable.Width
                    || rectBounds.X < 0)
            {
                bTest = true;
                if (rectBounds.Left < 0)
                    nXPos = this.Panel.Bounds.Left;
                else
                    nXPos = this.Panel.Left - sizeViewable.Width;
            }

            // ViewablePoint is assigned only when one of the checks moved it, so a row already in
            // view causes no scroll.
            if (bTest)
                listView.ViewablePoint = new Point(nXPos, nYPos);
        }

        /// <summary>
        /// Reapplies selection to the sub-items and the panel colour like the Selected setter, but
        /// without changing the list view's SelectedItem.
        /// </summary>
        public void Refresh()
        {
            for (int nI = 0; nI < this.SubItems.Count; nI++)
                this.SubItems[nI].SetAsSelected(this.Selected);
            if (Panel != null && listView != null && this.SubItems.Count > 0 && this.listView.FullRowSelect)
                this.Panel.BackColor = SubItems[0].BackColor;
            this.AfterRefresh();
        }
        private void AfterRefresh()
        {
            if (this.AfterItemRefresh_Event != null)
            {
                try
                {
                    // Exceptions from listeners are ignored, so a failing handler cannot break
                    // selection or refresh.
                    this.AfterItemRefresh_Event(this);
                } catch { }
            } // if something listening,send the message
        }

        /// <summary>
        /// A detached item is left alone; otherwise removal goes through the list view's Items
        /// collection.
        /// </summary>
        public void Remove()
        {
            if (this.listView == null)
                return;
            listView.Items.Remove(this);
        }
        /// <summary>
        /// The copy has no list view: colours and the background image fall back to sub-item values
        /// only, and the list-view getters used here need this item to be attached.
        /// </summary>
        public ListViewItem Clone()
        {
            ListViewItem Obj = new ListViewItem();
            Obj.BackColor = this.BackColor;
            Obj.ForeColor = this.ForeColor;
            Obj.Height = this.Height;
            Obj.Selected = this.Selected;
            // The Tag reference is shared, so both items point at the same object.
            Obj.Tag = this.Tag;
            Obj.TextAlign = this.TextAlign;
            Obj.Visible = this.Visible;
            Obj.Width = this.Width;
            Obj.BackgroundImage = this.BackgroundImage;
            ListViewSubItem subitem;
            for (int nI = 0; nI < this.SubItems.Count; nI++)
            {
                // Sub-items are cloned and added one by one after the other settings, so row
                // height and selection set earlier apply only to sub-items present then.
                subitem = this.SubItems[nI].Clone();
                Obj.SubItems.Add(subitem);
            }

            return Obj;

        }

        #region ====================== Events Triggers
        private void AfterSubItemAdded(int nIndex)
        {
            if (this.AfterSubItemAdd_Event != null)
                this.AfterSubItemAdd_Event(this, nIndex);
        }
        private void AfterSubItemInserted(int nIndex)
        {
            if (this.AfterSubItemInsert_Event != null)
                this.AfterSubItemInsert_Event(this, nIndex);
        }
        /// <summary>
        /// The removed sub-item's index is not passed on to listeners.
        /// </summary>
        private void AfterSubItemRemoved(int nSubItemIndex)
        {
            if (this.AfterSubItemRemove_Event != null)
                this.AfterSubItemRemove_Event(this);
        }
        private void SubItemUpdatedValue(int nIndex)
        {
            if (this.AfterSubItemUpdatedValue_Event != null)
                this.AfterSubItemUpdatedValue_Event(this, nIndex);
        }
        /// <summary>
        /// Listeners receive the added control itself, not this item.
        /// </summary>
        private void SubItemControlAdd(ListViewSubItemControl listViewSubItemControl)
        {
            if (this.AfterSubItemControlAdded_Event != null)
                this.AfterSubItemControlAdded_Event(listViewSubItemControl);
        }
        #endregion ====================== Events Triggers
    }
}
