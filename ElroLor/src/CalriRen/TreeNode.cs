/*
 * Represents one tree node as a row of a TelnoTro list view. The node owns a ListViewItem whose
 * sub-item 1 holds the text and whose sub-item 0 is a marker cell; the tree structure lives in
 * parent and sibling links and in a child NodesCollection. The constructor subscribes to its own
 * child collection, so children added or inserted there get their parent set. Expanding and
 * collapsing show or hide the rows of descendants by walking sibling links, then ask the tree to
 * refresh the node. Selected, Refresh and EnsureVisible move to the tree's thread when called from
 * another one.
 */
using System;
using System.Drawing;
using ElroLor.TelnoTro;

namespace ElroLor.CalriRen
{
    public delegate void AfterTreeNodeRefresh_EventHandler(TreeNode treeNode);

    public class TreeNode
    {
        private AfterTreeNodeRefresh_EventHandler bs;
        // internal delegate

        protected internal event AfterTreeNodeRefresh_EventHandler AfterRefresh
        {
            add
            {
                bs += value;
            }
            remove
            {
                bs -= value;
            }
        }

        // public properities
        public string Text
        {
            get { return telnoTroItem.SubItems[1].Text; }
            set
            {
                telnoTroItem.SubItems[1].Text = value;
                // Turning selection off and on again re-runs the Selected setter in full, so the
                // tree's SelectedNode assignment and the row refresh happen again with the new
                // text.
                if (Selected)
                {
                    Selected = false;
                    Selected = true;
                }
            }
        }
        public Color ForeColor
        {
            get
            {
                // Until sub-item 1 has a panel, this getter reports black; BackColor and
                // BackgroundImage fall back to white and null the same way.
                if (telnoTroItem.SubItems[1].Panel != null)
                    return telnoTroItem.SubItems[1].ForeColor;
                else
                    return System.Drawing.Color.Black;
            }
            set
            {
                // Colours start at sub-item 1, which leaves the marker cell alone.
                for (int i = 1; i < telnoTroItem.SubItems.Count; i++)
                    telnoTroItem.SubItems[i].ForeColor = value;
            }
        }
        public Color BackColor
        {
            get
            {
                if (telnoTroItem.SubItems[1].Panel != null)
                    return telnoTroItem.SubItems[1].BackColor;
                else
                    return System.Drawing.Color.White;
            }
            set
            {
                for (int i = 1; i < telnoTroItem.SubItems.Count; i++)
                    telnoTroItem.SubItems[i].BackColor = value;
                // The whole row panel takes the colour only with full-row selection.
                if (telnoTroItem.Panel != null && TreeView != null && TreeView.FullRowSelect)
                    telnoTroItem.Panel.BackColor = value;
                // The marker cell follows the tree's background once the node is in a tree.
                if (TreeView != null) telnoTroItem.SubItems[0].BackColor = TreeView.BackColor;
            }
        }
        public Image BackgroundImage
        {
            get
            {
                if (telnoTroItem.SubItems[1].Panel != null)
                    return telnoTroItem.SubItems[1].BackgroundImage;
                else
                    return null;
            }
            set
            {
                for (int i = 1; i < telnoTroItem.SubItems.Count; i++)
                    telnoTroItem.SubItems[i].BackgroundImage = value;
                if (telnoTroItem.Panel != null && TreeView != null && TreeView.FullRowSelect)
                    telnoTroItem.Panel.BackgroundImage = value;
            }
        }
        public int Width
        {
            get
            {
                // Reports the width of the second control on the row panel, or -1 when the panel
                // or that control is missing.
                if (telnoTroItem.Panel == null || telnoTroItem.Panel.Controls.Count < 2 || telnoTroItem.Panel.Controls[1] == null)
                    return -1;
                else
                    return telnoTroItem.Panel.Controls[1].Width;
            }
            // Sets the row to that control's width plus value: with the control 80 wide, Width =
            // 20 makes the row 100 wide. Unlike the getter, this needs the panel and its second
            // control to exist.
            set { telnoTroItem.Width = telnoTroItem.Panel.Controls[1].Width + value; }
        }
        public Rectangle Bounds
        {
            get
            {
                // Gives an empty rectangle until the row has its panel and the node is in a tree.
                if (telnoTroItem.Panel == null || telnoTroItem.Panel.Controls.Count < 2 || telnoTroItem.Panel.Controls[1] == null || m_TreeView == null)
                {
                    return new Rectangle(0, 0, 0, 0);
                }
                else
                {
                    // Turns content positions into view positions. X is the control's X minus the
                    // horizontal scroll plus the marker column width, and Y is the panel's Y minus
                    // the vertical scroll plus the header height. With control X 40, scroll X 10
                    // and markers 16, X is 46; with panel Y 200, scroll Y 150 and header 20, Y is
                    // 70.
                    return new Rectangle(telnoTroItem.Panel.Controls[1].Bounds.X - m_TreeView.Tree.ViewablePoint.X + m_TreeView.Tree.MarkersWidth, telnoTroItem.Panel.Bounds.Y - m_TreeView.Tree.ViewablePoint.Y + m_TreeView.Tree.ColumnsHeaderHeight, Width, Height);
                }
            }
        }
        public int Height
        {
            get { return telnoTroItem.Height; }
            set { telnoTroItem.Height = value; }
        }
        public ContentAlignment TextAlign
        {
            get { return telnoTroItem.TextAlign; }
            set { telnoTroItem.TextAlign = value; }
        }

        public int Index
        {
            get
            {
                // Gives the position among siblings, found by a linear search of the tree's
                // top-level nodes or of the parent's children; returns -1 when the node is not in
                // a tree or is not found.
                if (m_TreeView == null)
                    return -1;
                else
                {
                    if (Parent == null)
                    {
                        for (int i = 0; i < m_TreeView.Nodes.Count; i++)
                            if (m_TreeView.Nodes[i].Equals(this))
                                return i;
                    }
                    else
                    {
                        for (int i = 0; i < Parent.Nodes.Count; i++)
                            if (Parent.Nodes[i].Equals(this))
                                return i;
                    }
                    return -1;
                }
            }
        }
        public int TreeIndex
        {
            get
            {
                // Unlike Index, this is the row's position in the tree's flat item list, which
                // counts rows at every level.
                if (telnoTroItem == null)
                    return -1;
                else
                    return telnoTroItem.Index;
            }
        }
        public TreeNode PrevNode => m_PrevNode;
        public TreeNode PrevVisibleNode
        {
            get
            {
                TreeNode Temp = m_PrevNode;
                // Walks up the rows above this one in the tree's item list and returns the first
                // whose node is visible. Each of those rows' Tag must hold a TreeNode, and the
                // first row gets null.
                for (int Index = TreeIndex - 1; Index >= 0; Index--)
                {
                    Temp = (TreeNode)m_TreeView.Tree.Items[Index].Tag;
                    if (Temp.IsVisable) return Temp;
                }
                return null;
            }
        }
        public TreeNode NextNode => m_NextNode;
        public TreeNode NextVisibleNode
        {
            get
            {
                // Tries the later siblings first, then each ancestor's later siblings, nearest
                // ancestor first; children are never visited.
                TreeNode Temp = m_NextNode;
                TreeNode Test = this.Parent;
                do
                {
                    while (Temp != null)
                    {
                        if (Temp.IsVisable) return Temp;
                        Temp = Temp.NextNode;
                    }
                    // The climb continues up to the top level, so top-level siblings of the
                    // parent are visited too.
                    if (Test != null)
                    {
                        Temp = Test.NextNode;
                        Test = Test.Parent;
                    }
                    else
                        Test = null;
                } while (Temp != null || Test != null);
                return null;
            }
        }
        public TreeNode Parent => m_Parent;
        public TreeNode FirstNode
        {
            get
            {
                if (!HasChildren)
                    return null;
                else
                    return Nodes[0];
            }
        }
        public TreeNode LastNode
        {
            get
            {
                if (!HasChildren)
                    return null;
                else
                    return Nodes[Nodes.Count - 1];
            }
        }
        public bool HasChildren => Nodes.Count > 0;
        public bool AllowDrag
        {
            get { return listViewItem.AllowDrag; }
            set { listViewItem.AllowDrag = value; }
        }
        public TreeView TreeView => m_TreeView;
        public object Tag
        {
            get { return m_TagObj; }
            set { m_TagObj = value; }
        }
        public bool Selected
        {
            get { return m_bSelected; }
            set
            {
                // Set from another thread (playback), the selection is made on the tree's thread,
                // which the caller waits for.
                if (m_TreeView != null && m_TreeView.InvokeRequired)
                {
                    m_TreeView.Invoke(new System.Windows.Forms.MethodInvoker(() => Selected = value));
                    return;
                }
                // Nothing happens when the value is unchanged. Selecting needs the node to be in a
                // tree, because it sets the tree's SelectedNode; deselecting does not touch
                // SelectedNode here.
                if (m_bSelected != value)
                {
                    m_bSelected = value;
                    if (value == true) m_TreeView.SelectedNode = this;
                    listViewItem.Selected = value;
                    Refresh();
                }
            }
        }
        public string FullPath
        {
            get
            {
                TreeNode Test = this;
                string Path = "";
                while (Test != null)
                {
                    // Each step adds the separator in front, so the path starts with it: with
                    // PathSeperator "/", child B of top-level A gives "/A/B". The node must be in
                    // a tree.
                    Path = m_TreeView.PathSeperator + Test.Text + Path;
                    Test = Test.Parent;
                }
                return Path;
            }
        }
        public string FullIndexPath
        {
            get
            {
                TreeNode Test = this;
                string Path = "";
                while (Test != null)
                {
                    // The separator goes only between indices: with PathSeperator "/", the third
                    // child of the first top-level node gives "0/2".
                    if (Path.Length > 0) Path = m_TreeView.PathSeperator + Path;
                    Path = Test.Index.ToString() + Path;
                    Test = Test.Parent;
                }
                return Path;
            }
        }
        public bool IsExpanded => m_bExpanded;
        public bool IsVisable
        {
            get
            {
                // Rejects a row that Bounds places outside the viewable area, then any node with a
                // collapsed ancestor, even when its row lies in view.
                if ((this.Bounds.Top + this.Height) <= 0)
                {
                    return false;
                }
                else if (this.Bounds.Top > m_TreeView.Tree.ViewableArea.Bottom)
                {
                    return false;
                }
                else if ((this.Bounds.Width + this.Bounds.Right) <= 0)
                {
                    return false;
                }
                else if (this.Bounds.Left > m_TreeView.Tree.ViewableArea.Right)
                {
                    return false;
                }
                else
                {
                    TreeNode Test = this.Parent;
                    while (Test != null)
                    {
                        if (!Test.IsExpanded)
                            return false;
                        Test = Test.Parent;
                    }
                    return true;
                }
            }
        }
        public Image MarkerImage
        {
            get { return telnoTroItem.MarkerImage; }
            set
            {
                // Errors from the row are reported through Globals.ShowError and are not passed to
                // the caller.
                try
                {
                    telnoTroItem.MarkerImage = value;
                }
                catch (Exception Error)
                {
                    Globals.ShowError(Error, "MarkerImage");
                }
            }
        }
        public ListViewItem listViewItem => telnoTroItem;
        // private vars
        private bool m_bExpanded = false;
        private bool m_bSelected = false;
        private object m_TagObj;
        // protected vars
        protected internal TreeNode m_Parent = null;
        protected internal TreeNode m_PrevNode = null;
        protected internal TreeNode m_NextNode = null;
        protected internal TreeView m_TreeView;
        protected internal ListViewItem telnoTroItem;
        // public vars
        public NodesCollection Nodes = new NodesCollection();
        // public methods
        public void Collapse()
        {
            // Unlike Expand, this runs even when the node is already collapsed, and it hides the
            // child rows again.
            m_bExpanded = false;
            if (HasChildren) HideAllChildNodes(Nodes[0]);
            if (m_TreeView != null) m_TreeView.RefreshTreeNode(m_TreeView.Tree, this);
        }
        public void Expand()
        {
            try
            {
                // An already expanded node returns at once. The flag is set even for a node
                // without children.
                if (m_bExpanded) return;
                m_bExpanded = true;
                // Showing starts at the first child and follows the sibling links; children of
                // collapsed children stay hidden because ShowAllChildNodes descends only into
                // expanded nodes.
                if (HasChildren) ShowAllChildNodes(Nodes[0]);
                if (m_TreeView != null) m_TreeView.RefreshTreeNode(m_TreeView.Tree, this);
            }
            catch (Exception Error)
            {
                Globals.ShowError(Error, "Expand");
            }
        }
        public void ExpandAll()
        {
            // A node without children is left unexpanded; otherwise every descendant is expanded,
            // leaves included, because Expand sets the flag whether or not a node has children.
            if (Nodes.Count == 0) return;
            Expand();
            ExpandAllChildNodes(Nodes[0]);
            if (m_TreeView != null) m_TreeView.RefreshTreeNode(m_TreeView.Tree, this);
        }
        public void Toggle()
        {
            if (this.IsExpanded)
                Collapse();
            else
                Expand();
        }
        public void Remove()
        {
            // Removes the node through its parent's collection or, for a top-level node, through
            // the tree's; a node in neither stays where it is.
            if (Parent != null)
                Parent.Nodes.Remove(this);
            else if (TreeView != null)
                TreeView.Nodes.Remove(this);
        }
        public TreeNode Clone()
        {
            TreeNode NewTreeNode = Copy();
            CopyChildren(NewTreeNode, this);
            return NewTreeNode;
        }
        public TreeNode Copy()
        {
            TreeNode NewTreeNode = new TreeNode();
            // The tree is set before Selected, because selecting the copy assigns the tree's
            // SelectedNode. Children, colours, parent and sibling links are not copied, and the
            // copy's row Tag refers to the source node.
            NewTreeNode.m_TreeView = this.TreeView;
            NewTreeNode.Height = this.Height;
            NewTreeNode.Selected = this.Selected;
            NewTreeNode.Tag = this.Tag;
            NewTreeNode.Text = this.Text;
            NewTreeNode.TextAlign = this.TextAlign;
            NewTreeNode.telnoTroItem.Tag = this;
            NewTreeNode.m_bExpanded = this.m_bExpanded;
            return NewTreeNode;
        }
        private void CopyChildren(TreeNode NewTreeNode, TreeNode treeNode)
        {
            TreeNode TempNode;
            int newIndex = 0;
            if (treeNode == null)
                return;
            for (int i = 0; i < treeNode.Nodes.Count; i++)
            {
                // Each child copy is added through Nodes.Add, which links it to its new siblings;
                // the recursion then fills in its own children.
                TempNode = treeNode.Nodes[i].Copy();
                newIndex = NewTreeNode.Nodes.Add(TempNode);
                NewTreeNode.Nodes[newIndex].m_Parent = NewTreeNode;
                if (treeNode.Nodes[i].Nodes.Count > 0)
                    CopyChildren(NewTreeNode.Nodes[newIndex], treeNode.Nodes[i]);
            }
        }
        public void Refresh()
        {
            // White is the marker cell's colour when the node is not in a tree.
            Color TempColor = System.Drawing.Color.White;
            // Called from another thread (playback), the row is redrawn on the tree's thread,
            // which the caller waits for.
            if (m_TreeView != null && m_TreeView.InvokeRequired)
            {
                m_TreeView.Invoke(new System.Windows.Forms.MethodInvoker(Refresh));
                return;
            }
            // After the row redraws, the marker cell is set back to the tree's background, and
            // then the AfterRefresh handlers run.
            telnoTroItem.Refresh();
            if (m_TreeView != null) TempColor = m_TreeView.BackColor;
            telnoTroItem.SubItems[0].BackColor = TempColor;
            if (bs != null)
            {
                bs(this);
            }
        }
        public void EnsureVisible()
        {
            int OldY;
            int OldX;
            TreeNode Parent;
            Size ViewSize;
            Rectangle ItemBounds;
            bool MustScroll = false;

            // Called from another thread (playback), the tree scrolls on its own thread; the
            // caller goes on without waiting for it.
            if (m_TreeView != null && m_TreeView.InvokeRequired)
            {
                m_TreeView.BeginInvoke(new System.Windows.Forms.MethodInvoker(EnsureVisible));
                return;
            }
            // Collapsed ancestors are expanded even when the node has no tree, because this runs
            // before the check below.
            for (Parent = this.Parent; Parent != null; Parent = Parent.Parent)
                if (!Parent.IsExpanded)
                    Parent.Expand();
            if (m_TreeView == null)
                return;
            MustScroll = false;
            OldY = m_TreeView.Tree.ViewablePoint.Y;
            OldX = m_TreeView.Tree.ViewablePoint.X;
            ViewSize = m_TreeView.Tree.ViewableSize;
            ItemBounds = this.Bounds;
            // Vertical targets come straight from the row panel's bounds. A row above the view
            // puts its top at the top, and one below puts its bottom at the bottom. With view
            // height 300, header 20, scroll 100 and a 20-high panel from 500 to 520, Bounds.Y is
            // 420 and its bottom, 440, exceeds 300, so the new Y is 520 - 300 = 220.
            if (ItemBounds.Bottom > ViewSize.Height || ItemBounds.Y < 0)
            {
                MustScroll = true;
                if (ItemBounds.Y < 0)
                {
                    OldY = telnoTroItem.Panel.Bounds.Top;
                }
                else
                {
                    OldY = telnoTroItem.Panel.Bounds.Bottom - ViewSize.Height;
                }
            }
            // Horizontal targets are worked out relative to the view and then offset by the
            // current scroll. With view width 200, Left 250, width 60 and scroll 30, OldX is 250 +
            // 60 - 200 = 110, then 140. A node 400 wide gives 450, which exceeds Left, so Left -
            // 13 = 237 is used instead, and then 267.
            if (ItemBounds.X > ViewSize.Width || ItemBounds.X < 0)
            {
                MustScroll = true;
                if (ItemBounds.Left < 0)
                {
                    OldX = ItemBounds.Left - 13;
                }
                else
                {
                    OldX = ItemBounds.Left + ItemBounds.Width - ViewSize.Width;
                    if (ItemBounds.Left < OldX)
                        OldX = ItemBounds.Left - 13;
                }
                OldX += m_TreeView.Tree.ViewablePoint.X;
            }
            if (MustScroll)
                m_TreeView.Tree.ViewablePoint = new Point(OldX, OldY);
        }
        private void HideAllChildNodes(TreeNode treeNode)
        {
            // Walks the sibling chain from the given node through NextNode, descending first into
            // expanded nodes.
            while (treeNode != null)
            {
                if (treeNode.HasChildren && treeNode.IsExpanded)
                    HideAllChildNodes(treeNode.Nodes[0]);
                treeNode.telnoTroItem.Hide();
                treeNode = treeNode.NextNode;
            }
        }
        private void ShowAllChildNodes(TreeNode treeNode)
        {
            while (treeNode != null)
            {
                if (treeNode.HasChildren && treeNode.IsExpanded)
                    ShowAllChildNodes(treeNode.Nodes[0]);
                treeNode.telnoTroItem.Show();
                treeNode = treeNode.NextNode;
            }
        }
        private void ExpandAllChildNodes(TreeNode treeNode)
        {
            while (treeNode != null)
            {
                treeNode.Expand();
                if (treeNode.HasChildren)
                    ExpandAllChildNodes(treeNode.Nodes[0]);
                treeNode = treeNode.NextNode;
            }
        }
        // private methods
        private void ChildNodeAdded(TreeNode value)
        {
            // Handles the child collection's add event (and, below, its insert event) by making
            // this node the new child's parent.
            value.m_Parent = this;
        }
        private void ChildNodeInserted(TreeNode value)
        {
            value.m_Parent = this;
        }
        private void ChildNodeRemoved(TreeNode value)
        {
        }
        // construction
        public TreeNode()
        {
            // The row gets two blank sub-items, and the marker cell at index 0 does not show
            // selection. Nodes is initialized before this body runs, so its defaults, 16 and
            // MiddleLeft, size the row.
            telnoTroItem = new ListViewItem();
            telnoTroItem.SubItems.Add("");
            telnoTroItem.SubItems.Add("");
            telnoTroItem.SubItems[0].ShowSelect = false;
            telnoTroItem.Height = Nodes.DefaultHeight;
            telnoTroItem.TextAlign = Nodes.DefaultTextAlign;
            Nodes.AfterTreeNodeAdd_Event += new AfterTreeNodeAdd_EventHandler(ChildNodeAdded);
            Nodes.AfterTreeNodeInsert_Event += new AfterTreeNodeInsert_EventHandler(ChildNodeInserted);
            Nodes.AfterTreeNodeRemove_Event += new AfterTreeNodeRemove_EventHandler(ChildNodeRemoved);
        }
    }
}
