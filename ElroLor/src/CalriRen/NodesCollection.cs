/*
 * Keeps a node's ordered child list and, beside it, a doubly linked chain through each node's
 * m_PrevNode and m_NextNode that must follow list order. Add and Insert put a node into the list
 * and then splice it between its list neighbours. Remove unlinks the node, hands selection on,
 * takes its descendants' rows out of the tree's item list and detaches them. Each of the three
 * then raises its event; a TreeNode subscribes to its own child collection, which is how an added
 * child gets its parent set. The CollectionBase hooks at the end reject anything that is not a
 * TreeNode.
 */
using System;
using System.Collections;
using System.Drawing;
using ElroLor.TelnoTro;

namespace ElroLor.CalriRen
{
    public delegate void AfterTreeNodeAdd_EventHandler(TreeNode value);
    public delegate void AfterTreeNodeInsert_EventHandler(TreeNode value);
    public delegate void AfterTreeNodeRemove_EventHandler(TreeNode value);

    public class NodesCollection : CollectionBase
    {
        private AfterTreeNodeAdd_EventHandler bt;
        // internal delegate

        protected internal event AfterTreeNodeAdd_EventHandler AfterTreeNodeAdd_Event
        {
            add
            {
                bt += value;
            }
            remove
            {
                bt -= value;
            }
        }

        private AfterTreeNodeInsert_EventHandler bu;
        // internal delegate

        protected internal event AfterTreeNodeInsert_EventHandler AfterTreeNodeInsert_Event
        {
            add
            {
                bu += value;
            }
            remove
            {
                bu -= value;
            }
        }

        private AfterTreeNodeRemove_EventHandler bv;
        // internal delegate

        protected internal event AfterTreeNodeRemove_EventHandler AfterTreeNodeRemove_Event
        {
            add
            {
                bv += value;
            }
            remove
            {
                bv -= value;
            }
        }

        // private
        private int m_nDefaultHeight = 16;
        private ContentAlignment m_DefaultTextAlign = ContentAlignment.MiddleLeft;
        // public
        public ContentAlignment DefaultTextAlign
        {
            get { return m_DefaultTextAlign; }
            set { m_DefaultTextAlign = value; }
        }
        public int DefaultHeight
        {
            get { return m_nDefaultHeight; }
            set
            {
                // Negative heights are clamped, so -5 is stored as 0.
                if (value < 0) value = 0;
                m_nDefaultHeight = value;
            }
        }
        public TreeNode this[int index]
        {
            get
            {
                // An empty collection yields null for any index; a non-empty one throws for an
                // index out of range.
                if (List.Count > 0)
                    return (TreeNode)List[index];
                else
                    return null;
            }
            set
            {
                List[index] = value;
            }
        }
        public int Add(TreeNode value)
        {
            int Index = 0;
            // Links are cleared first so that a node that was removed elsewhere drops its old
            // neighbours. A null value fails here, before it reaches the list.
            value.m_PrevNode = null;
            value.m_NextNode = null;
            Index = List.Add(value);
            TreeNode TempNode;
            if (Index > 0)
            {
                // List.Add appends, so the new node follows the former last node: with [A, B],
                // adding C gives C.prev = B, C.next = B.next (null) and B.next = C.
                TempNode = (TreeNode)List[Index - 1];
                value.m_PrevNode = TempNode;
                value.m_NextNode = TempNode.m_NextNode;
                TempNode.m_NextNode = value;
            }
            if (Index < List.Count - 1)
            {
                TempNode = (TreeNode)List[Index + 1];
                value.m_NextNode = TempNode;
                value.m_PrevNode = TempNode.m_PrevNode;
                TempNode.m_PrevNode = value;
            }
            if (bt != null)
            {
                bt(value);
            }
            return Index;
        }
        public TreeNode Add(string str)
        {
            return Add(str, m_nDefaultHeight, m_DefaultTextAlign, null);
        }
        public TreeNode Add(string str, object obj)
        {
            return Add(str, m_nDefaultHeight, m_DefaultTextAlign, obj);
        }
        public TreeNode Add(string str, int height)
        {
            return Add(str, height, m_DefaultTextAlign, null);
        }
        public TreeNode Add(string str, int height, ContentAlignment textAlign)
        {
            return Add(str, height, textAlign, null);
        }
        /// <summary>
        /// Returns the new node, not its index; the row height and alignment come from the
        /// arguments and replace the defaults the node's constructor took from its own child
        /// collection.
        /// </summary>
        public TreeNode Add(string str, int height, ContentAlignment textAlign, Object obj)
        {
            TreeNode newNode = new TreeNode();
            newNode.Text = str;
            newNode.Height = height;
            newNode.TextAlign = textAlign;
            newNode.Tag = obj;
            Add(newNode);
            return newNode;
        }
        public int IndexOf(TreeNode node)
        {
            return List.IndexOf(node);
        }
        public int Insert(int Index, TreeNode value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value", "Can not insert a null value.");
            }
            value.m_NextNode = null;
            value.m_PrevNode = null;
            // An index at or past Count appends, and Index becomes the real position, so
            // Insert(10, X) on three nodes returns 3. A negative index reaches List.Insert, which
            // throws ArgumentOutOfRangeException.
            if (Index < List.Count)
            {
                List.Insert(Index, value);
            }
            else
            {
                Index = List.Add(value);
            }
            TreeNode TempNode;
            // Splices with the nodes before and after: inserting X at 1 into [A, B] gives X.prev =
            // A, X.next = A.next = B and A.next = X; then X.prev = B.prev = A and B.prev = X,
            // leaving A-X-B.
            if (Index > 0)
            {
                TempNode = (TreeNode)List[Index - 1];
                value.m_PrevNode = TempNode;
                value.m_NextNode = TempNode.m_NextNode;
                TempNode.m_NextNode = value;
            }
            if (Index < List.Count - 1)
            {
                TempNode = (TreeNode)List[Index + 1];
                value.m_NextNode = TempNode;
                value.m_PrevNode = TempNode.m_PrevNode;
                TempNode.m_PrevNode = value;
            }
            if (bu != null)
            {
                bu(value);
            }
            return Index;
        }
        public void Remove(TreeNode treeNode)
        {
            // Nodes not in this collection are ignored. The removed node keeps its own links; Add
            // and Insert reset them when it is reused.
            if (List.IndexOf(treeNode) < 0) return;
            if (treeNode.PrevNode != null)
                treeNode.PrevNode.m_NextNode = treeNode.NextNode;
            if (treeNode.NextNode != null)
                treeNode.NextNode.m_PrevNode = treeNode.PrevNode;
            // The node must belong to a tree, since TreeView is dereferenced here and below.
            // Unless the tree's m_bNodeIsMoving flag is set, a selected node passes selection to
            // its next sibling, else its previous sibling, else its parent.
            if (treeNode.TreeView.m_bNodeIsMoving == false && treeNode.Selected)
            {
                if (treeNode.NextNode != null)
                {
                    treeNode.NextNode.Selected = true;
                }
                else if (treeNode.PrevNode != null)
                {
                    treeNode.PrevNode.Selected = true;
                }
                else if (treeNode.Parent != null)
                {
                    treeNode.Parent.Selected = true;
                }
            }
            // Descendant rows leave the tree's item list before the node leaves this list, and
            // only then is NodeRemoved called on the tree.
            RemoveAllChildNodesFromList(treeNode);
            List.Remove(treeNode);
            treeNode.TreeView.NodeRemoved(treeNode);
            if (bv != null)
            {
                bv(treeNode);
            }
        }
        public void RemoveAt(int Index)
        {
            // Goes through Remove, so unlinking, selection hand-over and the event all apply; an
            // out-of-range index throws from the list indexer.
            Remove((TreeNode)List[Index]);
        }
        /// <summary>
        /// Declared with new, not override, so only calls made through a NodesCollection reference
        /// reach it. Counting down keeps the lower indices valid while items are removed, and each
        /// node's subtree is emptied before the node goes.
        /// </summary>
        public new void Clear()
        {
            for (int i = List.Count - 1; i >= 0; i--)
            {
                DeleteAllChildNodes((TreeNode)List[i]);
                RemoveAt(i);
            }
        }
        public bool Contains(TreeNode treeNode)
        {
            return List.Contains(treeNode);
        }
        /// <summary>
        /// Works deepest first, taking each descendant's row out of the tree's item list if present
        /// and clearing its tree link. The recursion must run before the child's m_TreeView is
        /// cleared, because it reads that TreeView. The nodes stay in their Nodes collections.
        /// </summary>
        private void RemoveAllChildNodesFromList(TreeNode treeNode)
        {
            if (treeNode == null || !treeNode.HasChildren) return;
            for (int i = treeNode.Nodes.Count - 1; i >= 0; i--)
            {
                if (treeNode.Nodes[i].HasChildren)
                    RemoveAllChildNodesFromList(treeNode.Nodes[i]);
                if (treeNode.TreeView.Tree.Items.IndexOf(treeNode.Nodes[i].telnoTroItem) >= 0)
                    treeNode.TreeView.Tree.Items.Remove(treeNode.Nodes[i].telnoTroItem);
                treeNode.Nodes[i].m_TreeView = null;
            }
        }
        private void DeleteAllChildNodes(TreeNode treeNode)
        {
            // Empties the subtree bottom-up through Nodes.RemoveAt, so each removal runs the full
            // Remove path.
            if (treeNode == null) return;
            for (int i = treeNode.Nodes.Count - 1; i >= 0; i--)
            {
                if (treeNode.Nodes[i].Nodes.Count > 0)
                    DeleteAllChildNodes(treeNode.Nodes[i]);
                treeNode.Nodes.RemoveAt(i);
            }
        }
        // do on insert, remove of treenode to validate
        protected override void OnInsert(int index, Object value)
        {
            // CollectionBase calls these hooks on insert, remove, set and validation; null is not
            // a TreeNode, so null values are rejected too.
            if (!(value is TreeNode))
                throw new ArgumentException("value must be of type TreeNode.", "value");
        }
        protected override void OnRemove(int index, Object value)
        {
            if (!(value is TreeNode))
                throw new ArgumentException("value must be of type TreeNode.", "value");
        }
        protected override void OnSet(int index, Object oldValue, Object value)
        {
            if (!(value is TreeNode))
                throw new ArgumentException("value must be of type TreeNode.", "value");
        }
        protected override void OnValidate(Object value)
        {
            if (!(value is TreeNode))
                throw new ArgumentException("value must be of type TreeNode.");
        }
    }
}
