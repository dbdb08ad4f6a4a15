using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ElroLor.TelnoTro;
using ListViewItem = ElroLor.TelnoTro.ListViewItem;

namespace ElroLor.CalriRen
{
	/// <summary>
	/// The values the designer code gives the drop marker properties. They are kept as given.
	/// </summary>
	public struct SystemCursors
	{
		int m_nValue;
		public static implicit operator SystemCursors(int nValue)
		{
			SystemCursors cursors;
			cursors.m_nValue = nValue;
			return cursors;
		}
		public static implicit operator int(SystemCursors cursors)
		{
			return cursors.m_nValue;
		}
	}

	/// <summary>
	/// The tree view: a ListView (Tree) with one row per TreeNode in pre-order. Sub-item 0 of a
	/// row holds the tree lines and the plus/minus (TreeImageNames), sub-item 1 the node's text.
	/// Every Nodes collection in the tree is hooked, so added, inserted and removed nodes take
	/// and leave their rows at once.
	/// </summary>
	public class TreeView : System.Windows.Forms.UserControl
	{
		#region Events
		public event AfterTreeNodeSelect_EventHandler AfterTreeNodeSelect;
		public event AfterTreeNodeRefresh_EventHandler AfterTreeNodeRefresh;
		public event BeforeTreeNodeMove_EventHandler BeforeTreeNodeMove;
		public event BeforeTreeNodePreSelect_EventHandler BeforeTreeNodePreSelect;
		public event BeforeTreeNodeSelect_EventHandler BeforeTreeNodeSelect;
		public event BeforeDropMarkMove_EventHandler BeforeDropMarkMove;
		public new event DoubleClick_EventHandler DoubleClick;
		public new event MouseUp_EventHandler MouseUp;
		public new event DragDrop_EventHandler DragDrop;
		public new event DragEnter_EventHandler DragEnter;
		#endregion

		#region Members
		const int TREE_IMAGE_SIZE = 16;
		/// <summary>
		/// How far right of a node's text the mouse must be for a drop after it to make the node
		/// its child.
		/// </summary>
		const int CHILD_INDENT = 13;
		private ElroLor.TelnoTro.ListView m_Tree;
		private NodesCollection m_Nodes = new NodesCollection();
		private TreeNode m_SelectedNode = null;
		private string m_strPathSeperator = "\\";
		private bool m_bSelectable = true;
		protected internal bool m_bNodeIsMoving = false;
		#endregion

		#region Construction
		public TreeView()
		{
			m_Tree = new ElroLor.TelnoTro.ListView();
			m_Tree.Name = "Tree";
			m_Tree.Dock = DockStyle.Fill;
			m_Tree.BorderStyle = BorderStyle.None;
			m_Tree.ShowColumnHeader = false;
			m_Tree.ShowMarkersColumn = false;
			m_Tree.MouseOverPreSelect = true;
			// nodes are selected here, as TreeNodes
			m_Tree.Selectable = false;
			m_Tree.m_bDeferRowLocation = true;
			m_Tree.MouseDown += new ElroLor.TelnoTro.MouseDown_EventHandler(Tree_MouseDown);
			m_Tree.MouseUp += new ElroLor.TelnoTro.MouseUp_EventHandler(Tree_MouseUp);
			m_Tree.DoubleClick += new ElroLor.TelnoTro.DoubleClick_EventHandler(Tree_DoubleClick);
			m_Tree.BeforeItemPreSelect += new BeforeItemPreSelect_EventHandler(Tree_BeforeItemPreSelect);
			m_Tree.DragEnter_Internal += new ElroLor.TelnoTro.DragEnter_EventHandler(Tree_DragEnter);
			m_Tree.DragDrop += new ElroLor.TelnoTro.DragDrop_EventHandler(Tree_DragDrop);
			m_Tree.BeforeDropMarkMove_Internal += new ElroLor.TelnoTro.BeforeDropMarkMove_EventHandler(Tree_BeforeDropMarkMove);
			AddTreeImages();

			m_Nodes.AfterTreeNodeAdd_Event += new AfterTreeNodeAdd_EventHandler(RootNodeAdded);
			m_Nodes.AfterTreeNodeInsert_Event += new AfterTreeNodeInsert_EventHandler(RootNodeAdded);

			this.BackColor = Color.White;
			this.Controls.Add(m_Tree);
			this.Name = "TreeView";
			this.Size = new Size(150, 150);
		}

		/// <summary>
		/// The tree lines and plus/minus boxes the rows' first cell shows.
		/// </summary>
		private void AddTreeImages()
		{
			string[] strNames = new string[] { TreeImageNames.Ell, TreeImageNames.Eye, TreeImageNames.Line,
				TreeImageNames.Minus, TreeImageNames.MinusWithBottom, TreeImageNames.MinusWithTop, TreeImageNames.MinusWithTopBottom,
				TreeImageNames.Plus, TreeImageNames.PlusWithBottom, TreeImageNames.PlusWithTop, TreeImageNames.PlusWithTopBottom,
				TreeImageNames.REll, TreeImageNames.Tee };
			for (int nI = 0; nI < strNames.Length; nI++)
				m_Tree.AddIMG(strNames[nI], DrawTreeImage(strNames[nI]));
		}
		private static Image DrawTreeImage(string strName)
		{
			int nMid = TREE_IMAGE_SIZE / 2;
			Bitmap bmp = new Bitmap(TREE_IMAGE_SIZE, TREE_IMAGE_SIZE);
			using (Graphics g = Graphics.FromImage(bmp))
			using (Pen pen = new Pen(Color.Gray))
			{
				g.Clear(Color.Transparent);
				pen.DashStyle = DashStyle.Dot;
				bool bPlus = strName.StartsWith(TreeImageNames.Plus);
				bool bMinus = strName.StartsWith(TreeImageNames.Minus);
				bool bTop = strName == TreeImageNames.Line || strName == TreeImageNames.Tee || strName == TreeImageNames.Ell || strName.EndsWith("WithTop") || strName.EndsWith("WithTopBottom");
				bool bBottom = strName == TreeImageNames.Line || strName == TreeImageNames.Tee || strName == TreeImageNames.REll || strName.EndsWith("Bottom");
				bool bRight = strName != TreeImageNames.Line && strName != TreeImageNames.Eye;
				if (bTop)
					g.DrawLine(pen, nMid, 0, nMid, nMid);
				if (bBottom)
					g.DrawLine(pen, nMid, nMid, nMid, TREE_IMAGE_SIZE);
				if (bRight)
					g.DrawLine(pen, nMid, nMid, TREE_IMAGE_SIZE, nMid);
				if (bPlus || bMinus)
				{
					Rectangle box = new Rectangle(nMid - 4, nMid - 4, 8, 8);
					g.FillRectangle(Brushes.White, box);
					g.DrawRectangle(Pens.Gray, box);
					g.DrawLine(Pens.Black, nMid - 2, nMid, nMid + 2, nMid);
					if (bPlus)
						g.DrawLine(Pens.Black, nMid, nMid - 2, nMid, nMid + 2);
				}
			}
			return bmp;
		}
		#endregion

		#region Structure
		public ElroLor.TelnoTro.ListView Tree
		{
			get { return m_Tree; }
		}
		public NodesCollection Nodes
		{
			get { return m_Nodes; }
		}
		public string PathSeperator
		{
			get { return m_strPathSeperator; }
			set { m_strPathSeperator = value; }
		}
		/// <summary>
		/// Every node of the tree in row (pre-)order.
		/// </summary>
		public TreeNode[] AllNodes
		{
			get
			{
				ArrayList nodes = new ArrayList();
				for (int nI = 0; nI < m_Tree.Items.Count; nI++)
					if (m_Tree.Items[nI].Tag is TreeNode)
						nodes.Add(m_Tree.Items[nI].Tag);
				return (TreeNode[])nodes.ToArray(typeof(TreeNode));
			}
		}
		#endregion

		#region Adding and removing nodes
		private void RootNodeAdded(TreeNode value)
		{
			value.m_Parent = null;
			AttachNode(value, true);
		}
		private void ChildNodeAdded(TreeNode value)
		{
			// the child collections of nodes that have left the tree stay hooked
			if (value.Parent != null && value.Parent.m_TreeView == this)
				AttachNode(value, true);
		}

		/// <summary>
		/// Gives the node and its subtree their rows at their pre-order positions: after the
		/// last row of the previous sibling's subtree, or right after the parent's row.
		/// </summary>
		private void AttachNode(TreeNode node, bool bRefresh)
		{
			int nIndex = 0;
			node.m_TreeView = this;
			node.telnoTroItem.Tag = node;
			node.AfterRefresh -= new AfterTreeNodeRefresh_EventHandler(Node_AfterRefresh);
			node.AfterRefresh += new AfterTreeNodeRefresh_EventHandler(Node_AfterRefresh);
			node.Nodes.AfterTreeNodeAdd_Event -= new AfterTreeNodeAdd_EventHandler(ChildNodeAdded);
			node.Nodes.AfterTreeNodeAdd_Event += new AfterTreeNodeAdd_EventHandler(ChildNodeAdded);
			node.Nodes.AfterTreeNodeInsert_Event -= new AfterTreeNodeInsert_EventHandler(ChildNodeAdded);
			node.Nodes.AfterTreeNodeInsert_Event += new AfterTreeNodeInsert_EventHandler(ChildNodeAdded);

			if (node.PrevNode != null && node.PrevNode.m_TreeView == this)
				nIndex = LastRowOf(node.PrevNode).TreeIndex + 1;
			else if (node.Parent != null)
				nIndex = node.Parent.TreeIndex + 1;
			node.telnoTroItem.Visible = AncestorsExpanded(node);
			if (m_Tree.Items.Contains(node.telnoTroItem))
				m_Tree.Items.Remove(node.telnoTroItem);
			m_Tree.Items.Insert(nIndex, node.telnoTroItem);
			if (node.Selected)
				SelectedNode = node;

			for (int nI = 0; nI < node.Nodes.Count; nI++)
				AttachNode(node.Nodes[nI], false);
			if (bRefresh)
				RefreshTreeNode(m_Tree, node);
		}
		private static TreeNode LastRowOf(TreeNode node)
		{
			while (node.HasChildren)
				node = node.LastNode;
			return node;
		}
		private static bool AncestorsExpanded(TreeNode node)
		{
			for (TreeNode parent = node.Parent; parent != null; parent = parent.Parent)
				if (!parent.IsExpanded)
					return false;
			return true;
		}

		/// <summary>
		/// Called by NodesCollection.Remove once the node (whose descendants' rows are gone
		/// already) has left its collection: its row goes, and its neighbours' lines are redone.
		/// </summary>
		public void NodeRemoved(TreeNode node)
		{
			if (m_Tree.Items.Contains(node.telnoTroItem))
				m_Tree.Items.Remove(node.telnoTroItem);
			node.m_TreeView = null;
			if (m_SelectedNode != null && m_SelectedNode.m_TreeView != this)
				m_SelectedNode = null;
			if (node.PrevNode != null && node.PrevNode.m_TreeView == this)
				RefreshTreeNode(m_Tree, node.PrevNode);
			else if (node.Parent != null && node.Parent.m_TreeView == this)
				RefreshTreeNode(m_Tree, node.Parent);
			else
				m_Tree.FlushRowLocation();
		}

		/// <summary>
		/// Moves a node before or after another, or into it as its first child (dropped after
		/// it) or last child (before it). A node cannot go into its own subtree.
		/// </summary>
		public bool MoveTreeNode(TreeNode FromTreeNode, TreeNode ToTreeNode, bool bDropAfter, bool bAsChild)
		{
			NodesCollection target;
			int nIndex;
			if (FromTreeNode == null || ToTreeNode == null || FromTreeNode == ToTreeNode || ToTreeNode.m_TreeView != this)
				return false;
			for (TreeNode parent = ToTreeNode; parent != null; parent = parent.Parent)
				if (parent == FromTreeNode)
					return false;
			m_bNodeIsMoving = true;
			try
			{
				FromTreeNode.Remove();
				if (bAsChild)
				{
					target = ToTreeNode.Nodes;
					nIndex = bDropAfter ? 0 : target.Count;
				}
				else
				{
					target = ToTreeNode.Parent != null ? ToTreeNode.Parent.Nodes : m_Nodes;
					nIndex = target.IndexOf(ToTreeNode) + (bDropAfter ? 1 : 0);
				}
				target.Insert(nIndex, FromTreeNode);
			}
			finally
			{
				m_bNodeIsMoving = false;
			}
			return true;
		}

		/// <summary>
		/// Whether the mouse (in this control's coordinates) is in the lower half of the node's
		/// row.
		/// </summary>
		public static bool DropAfter(Point MouseLocation, TreeNode treeNode)
		{
			if (treeNode == null)
				return true;
			Rectangle bounds = treeNode.Bounds;
			return MouseLocation.Y >= bounds.Top + treeNode.Height / 2;
		}
		#endregion

		#region Tree lines, expand and collapse
		/// <summary>
		/// Redoes the lines and plus/minus of the node's row and subtree, of the previous
		/// sibling's subtree (it may have become the last) and of the parent's row.
		/// </summary>
		public void RefreshTreeNode(ElroLor.TelnoTro.ListView tree, TreeNode node)
		{
			if (node == null || node.m_TreeView != this)
				return;
			if (node.Parent != null)
				SetTreeImages(node.Parent);
			if (node.PrevNode != null && node.PrevNode.m_TreeView == this)
				SetTreeImagesOfSubtree(node.PrevNode);
			SetTreeImagesOfSubtree(node);
			if (tree == m_Tree)
				m_Tree.FlushRowLocation();
			else
				tree.RefreshHeightCalc();
		}
		private void SetTreeImagesOfSubtree(TreeNode node)
		{
			SetTreeImages(node);
			for (int nI = 0; nI < node.Nodes.Count; nI++)
				SetTreeImagesOfSubtree(node.Nodes[nI]);
		}
		/// <summary>
		/// Sub-item 0 of the row: a line or a blank for each ancestor (a line while the ancestor
		/// has a next sibling), then the node's own tee, ell or plus/minus.
		/// </summary>
		private void SetTreeImages(TreeNode node)
		{
			string strImages = "";
			bool bTop = node.PrevNode != null || node.Parent != null;
			bool bBottom = node.NextNode != null;
			for (TreeNode parent = node.Parent; parent != null; parent = parent.Parent)
				strImages = TreeImageNames.CreateTreeImage(parent.NextNode != null ? TreeImageNames.Line : TreeImageNames.Eye) + strImages;
			string strName;
			if (node.HasChildren)
			{
				strName = node.IsExpanded ? TreeImageNames.Minus : TreeImageNames.Plus;
				if (bTop && bBottom)
					strName += "WithTopBottom";
				else if (bTop)
					strName += "WithTop";
				else if (bBottom)
					strName += "WithBottom";
			}
			else if (bTop && bBottom)
				strName = TreeImageNames.Tee;
			else if (bBottom)
				strName = TreeImageNames.REll;
			else
				strName = TreeImageNames.Ell;
			strImages += TreeImageNames.CreateTreeImage(strName);
			ListViewSubItem subItem = node.telnoTroItem.SubItems[0];
			if (strImages.Equals(subItem.Tag))
				return;
			subItem.Tag = strImages;
			subItem.Text = strImages;
			subItem.BackColor = this.BackColor;
		}

		public void ExpandAll()
		{
			for (int nI = 0; nI < m_Nodes.Count; nI++)
				m_Nodes[nI].ExpandAll();
		}

		/// <summary>
		/// Called from another thread (playback), the tree is redrawn on its own thread without
		/// waiting for it.
		/// </summary>
		public override void Refresh()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(Refresh));
				return;
			}
			base.Refresh();
		}
		#endregion

		#region Selection
		public TreeNode SelectedNode
		{
			get { return m_SelectedNode; }
			set
			{
				// a copy (TreeNode.Copy) knows the tree before it has a row in it
				if (value != null && (value.m_TreeView != this || value.telnoTroItem.listView != m_Tree))
					return;
				if (!m_Tree.m_bAddToSelection)
				{
					TreeNode[] selected = SelectedNodes;
					for (int nI = 0; nI < selected.Length; nI++)
						if (selected[nI] != value)
							selected[nI].Selected = false;
				}
				m_SelectedNode = value;
				if (value != null && !value.Selected)
					value.Selected = true;
			}
		}
		/// <summary>
		/// The selected nodes in row order.
		/// </summary>
		public TreeNode[] SelectedNodes
		{
			get
			{
				ArrayList nodes = new ArrayList();
				TreeNode[] all = AllNodes;
				for (int nI = 0; nI < all.Length; nI++)
					if (all[nI].Selected)
						nodes.Add(all[nI]);
				return (TreeNode[])nodes.ToArray(typeof(TreeNode));
			}
		}
		public void ClearAllSelected()
		{
			TreeNode[] selected = SelectedNodes;
			for (int nI = 0; nI < selected.Length; nI++)
				selected[nI].Selected = false;
			m_Tree.ClearAllSelected();
		}

		/// <summary>
		/// Selects the clicked node (BeforeTreeNodeSelect may cancel); Ctrl adds it to the
		/// selected nodes or takes it out.
		/// </summary>
		private void SelectFromClick(object sender, MouseEventArgs e, TreeNode node, OTTEventArgs ottEventArgs)
		{
			bool bCancel = false;
			if (e.Button != MouseButtons.Left && node.Selected)
				return;
			if (BeforeTreeNodeSelect != null)
				BeforeTreeNodeSelect(this, node, ottEventArgs.listViewSubItem, ottEventArgs.listViewSubItemControl, ref bCancel);
			if (bCancel)
				return;
			if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
			{
				m_Tree.m_bAddToSelection = true;
				try
				{
					if (node.Selected)
					{
						node.Selected = false;
						if (m_SelectedNode == node)
						{
							TreeNode[] selected = SelectedNodes;
							m_SelectedNode = selected.Length > 0 ? selected[0] : null;
						}
					}
					else
						node.Selected = true;
				}
				finally
				{
					m_Tree.m_bAddToSelection = false;
				}
			}
			else
				SelectedNode = node;
			if (AfterTreeNodeSelect != null)
				AfterTreeNodeSelect(this, node);
		}
		#endregion

		#region Events of the tree's list
		private static TreeNode NodeOf(ListViewItem listViewItem)
		{
			if (listViewItem == null)
				return null;
			return listViewItem.Tag as TreeNode;
		}
		private static bool IsPlusMinus(OTTEventArgs ottEventArgs)
		{
			return ottEventArgs.listViewSubItem != null && ottEventArgs.listViewSubItem.Index == 0
				&& ottEventArgs.listViewSubItemControl != null && ottEventArgs.listViewSubItemControl.id != null
				&& (ottEventArgs.listViewSubItemControl.id.StartsWith(TreeImageNames.Plus) || ottEventArgs.listViewSubItemControl.id.StartsWith(TreeImageNames.Minus));
		}

		private void Tree_MouseDown(object sender, MouseEventArgs e, OTTEventArgs ottEventArgs)
		{
			TreeNode node = NodeOf(ottEventArgs.listViewItem);
			if (node == null)
				return;
			if (IsPlusMinus(ottEventArgs) && e.Button == MouseButtons.Left)
				node.Toggle();
			else
				SelectFromClick(sender, e, node, ottEventArgs);
		}
		private void Tree_MouseUp(object sender, MouseEventArgs e, OTTEventArgs ottEventArgs)
		{
			if (MouseUp != null)
				MouseUp(sender, e, ottEventArgs);
		}
		private void Tree_DoubleClick(object sender, EventArgs e, OTTEventArgs ottEventArgs, ref bool Cancel)
		{
			if (IsPlusMinus(ottEventArgs))
				return;
			if (DoubleClick != null)
				DoubleClick(sender, e, ottEventArgs, ref Cancel);
		}
		private void Tree_BeforeItemPreSelect(ListViewItem listViewItem, ref bool Cancel)
		{
			TreeNode node = NodeOf(listViewItem);
			if (node != null && BeforeTreeNodePreSelect != null)
				BeforeTreeNodePreSelect(node, ref Cancel);
		}
		private void Node_AfterRefresh(TreeNode treeNode)
		{
			if (AfterTreeNodeRefresh != null)
				AfterTreeNodeRefresh(treeNode);
		}
		private void Tree_DragEnter(object sender, ref DragEventArgs e, ListViewItem DragItem, OTTEventArgs ottEventArgs, ref bool Cancel)
		{
			if (DragEnter != null)
				DragEnter(sender, e, DragItem, ottEventArgs, ref Cancel);
		}

		/// <summary>
		/// Whether a drop after the node makes the dragged node its child: the node is expanded
		/// with children, or the mouse is right of its text's start.
		/// </summary>
		private bool DropAsChild(Point pntClient, TreeNode ToTreeNode, bool bDropAfter)
		{
			if (!bDropAfter)
				return false;
			return (ToTreeNode.HasChildren && ToTreeNode.IsExpanded) || pntClient.X >= ToTreeNode.Bounds.X + CHILD_INDENT;
		}

		/// <summary>
		/// Raises DragDrop; unless cancelled, a node of this tree dropped on another raises
		/// BeforeTreeNodeMove, whose handler moves it (MoveTreeNode). The rows of a tree are never
		/// moved as plain list rows.
		/// </summary>
		private void Tree_DragDrop(object sender, ref DragEventArgs e, ListViewItem DragItem, OTTEventArgs ottEventArgs, ref bool Cancel)
		{
			if (DragDrop != null)
				DragDrop(sender, e, DragItem, ottEventArgs, ref Cancel);
			if (!Cancel)
			{
				TreeNode FromTreeNode = NodeOf(DragItem);
				bool bDropAfter = false;
				Point pntClient = m_Tree.PointToClient(new Point(e.X, e.Y));
				TreeNode ToTreeNode = NodeOf(m_Tree.ItemAt(pntClient, ref bDropAfter));
				if (FromTreeNode != null && FromTreeNode.m_TreeView == this && ToTreeNode != null && ToTreeNode != FromTreeNode)
				{
					bool bMoveCancel = false;
					if (BeforeTreeNodeMove != null)
						BeforeTreeNodeMove(this, e, FromTreeNode, ToTreeNode, bDropAfter, DropAsChild(pntClient, ToTreeNode, bDropAfter), ref bMoveCancel);
				}
			}
			Cancel = true;
		}
		private void Tree_BeforeDropMarkMove(ListViewItem ToListViewItem, ListViewItem FromListViewItem, bool bDropAfter, Point MouseLocation, ref int Y, ref int LeftArrowX, ref int RightArrowX, ref bool ValidDrop)
		{
			TreeNode ToTreeNode = NodeOf(ToListViewItem);
			TreeNode FromTreeNode = NodeOf(FromListViewItem);
			if (ToTreeNode == null || FromTreeNode == null)
			{
				ValidDrop = false;
				return;
			}
			LeftArrowX = ToTreeNode.Bounds.X;
			if (BeforeDropMarkMove != null)
				BeforeDropMarkMove(FromTreeNode, ToTreeNode, bDropAfter, DropAsChild(MouseLocation, ToTreeNode, bDropAfter), MouseLocation, ref Y, ref LeftArrowX, ref RightArrowX, ref ValidDrop);
		}
		#endregion

		#region Forwarded to the tree's list
		public void AddStyle(string name, Color fore, Color back, Font font, Cursor cursor)
		{
			m_Tree.AddStyle(name, fore, back, font, cursor);
		}
		public int ColumnsHeaderHeight
		{
			get { return m_Tree.ColumnsHeaderHeight; }
		}
		public int MarkersWidth
		{
			get { return m_Tree.MarkersWidth; }
		}
		public override bool AllowDrop
		{
			get { return base.AllowDrop; }
			set
			{
				base.AllowDrop = value;
				m_Tree.AllowDrop = value;
			}
		}
		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			m_Tree.BackColor = this.BackColor;
		}
		public bool FullRowSelect
		{
			get { return m_Tree.FullRowSelect; }
			set { m_Tree.FullRowSelect = value; }
		}
		public Color DefaultSelectedColor
		{
			get { return m_Tree.DefaultSelectedColor; }
			set { m_Tree.DefaultSelectedColor = value; }
		}
		public new Color DefaultBackColor
		{
			get { return m_Tree.DefaultBackColor; }
			set { m_Tree.DefaultBackColor = value; }
		}
		public new Font DefaultFont
		{
			get { return m_Tree.DefaultFont; }
			set { m_Tree.DefaultFont = value; }
		}
		public Color PreSelectColor
		{
			get { return m_Tree.PreSelectColor; }
			set { m_Tree.PreSelectColor = value; }
		}
		public bool AltVisable
		{
			get { return m_Tree.AltVisable; }
			set { m_Tree.AltVisable = value; }
		}
		/// <summary>
		/// Kept for the designer; nodes are selected by the tree itself.
		/// </summary>
		public bool Selectable
		{
			get { return m_bSelectable; }
			set { m_bSelectable = value; }
		}
		public bool ShowAsInvalidDropZone
		{
			get { return m_Tree.ShowAsInvalidDropZone; }
			set { m_Tree.ShowAsInvalidDropZone = value; }
		}
		public bool ShowMarkersColumn
		{
			get { return m_Tree.ShowMarkersColumn; }
			set { m_Tree.ShowMarkersColumn = value; }
		}
		public bool ShowDropMarker
		{
			get { return m_Tree.ShowDropMarker; }
			set { m_Tree.ShowDropMarker = value; }
		}
		public SystemCursors DropMarker
		{
			get { return (int)m_Tree.DropMarker; }
			set { m_Tree.DropMarker = (int)value; }
		}
		public SystemCursors DropMarkerLeftArrow
		{
			get { return (int)m_Tree.DropMarkerLeftArrow; }
			set { m_Tree.DropMarkerLeftArrow = (int)value; }
		}
		public SystemCursors DropMarkerRightArrow
		{
			get { return (int)m_Tree.DropMarkerRightArrow; }
			set { m_Tree.DropMarkerRightArrow = (int)value; }
		}
		public Color DropMarkerColor
		{
			get { return m_Tree.DropMarkerColor; }
			set { m_Tree.DropMarkerColor = value; }
		}
		public Color DropMarkerInvalidColor
		{
			get { return m_Tree.DropMarkerInvalidColor; }
			set { m_Tree.DropMarkerInvalidColor = value; }
		}
		public Color DropMarkerArrowsColor
		{
			get { return m_Tree.DropMarkerArrowsColor; }
			set { m_Tree.DropMarkerArrowsColor = value; }
		}
		public Color DropMarkerArrowsInvalidColor
		{
			get { return m_Tree.DropMarkerArrowsInvalidColor; }
			set { m_Tree.DropMarkerArrowsInvalidColor = value; }
		}
		#endregion
	}
}
