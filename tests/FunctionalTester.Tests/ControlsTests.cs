/*
 * Tests the list view and tree view controls by putting each one on a real form and driving it
 * through its cell controls. Host docks the control in a 400×300 form and shows it, so handles and
 * layout exist and row positions can be checked. Raise calls Control's protected On… handlers by
 * reflection, so the control reacts as it does to real mouse and drag input. TextCell gets a row
 * cell's first inner control, and Rows reads the tree's node order back from the inner list's
 * rows. Each test closes its form in a finally block.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElroLor.CalriRen;
using Xunit;
using ListView = ElroLor.TelnoTro.ListView;
using ListViewItem = ElroLor.TelnoTro.ListViewItem;
using TreeNode = ElroLor.CalriRen.TreeNode;
using TreeView = ElroLor.CalriRen.TreeView;

namespace FunctionalTester.Tests
{
    // The list view and tree view controls (ElroLor) on a shown form, as the program's windows
    // hold them. Clicks and drops are raised on the cell controls the way Windows Forms raises them.
    public class ControlsTests
    {
        /// <summary>
        /// Docking Fill makes the control take the form's client area. Show creates the handles and
        /// runs layout, which the checks on Panel.Top and Width need.
        /// </summary>
        static Form Host(Control control)
        {
            var form = new Form { Size = new Size(400, 300) };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            return form;
        }

        static void Raise(Control control, string method, EventArgs e)
        {
            // Finds a non-public instance method of Control by name, such as "OnMouseDown", and
            // calls it with the single event argument. Any handlers the control attached run the
            // same way as for real input.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        static Control TextCell(ListViewItem item, int subItem)
        {
            // Returns the first control in the sub-item's control list, the one that receives the
            // mouse and drag events.
            return item.SubItems[subItem].SubItemControls[0].Control;
        }

        // Rows as the tree shows them, each row's node text
        static string Rows(TreeView tree)
        {
            // tree.Tree is the list underneath the tree, and each row's Tag holds its TreeNode.
            // The string lists the node texts in row order, for example "Root,A,A1,B,B1,C".
            return string.Join(",", Enumerable.Range(0, tree.Tree.Items.Count).Select(i => ((TreeNode)tree.Tree.Items[i].Tag).Text));
        }

        [Fact]
        public void TreeRowsFollowAddInsertRemoveAndMoveInPreOrder()
        {
            var tree = new TreeView();
            var form = Host(tree);
            try
            {
                // Counts the row additions and removals the inner list reports. Each node has one
                // row, so the counts follow the nodes.
                int added = 0, removed = 0;
                tree.Tree.AfterItemAdd += i => added++;
                tree.Tree.AfterItemRemove += item => removed++;

                TreeNode root = tree.Nodes.Add("Root");
                TreeNode a = root.Nodes.Add("A");
                TreeNode c = root.Nodes.Add("C");
                a.Nodes.Add("A1");
                // B is built with its child B1 before it joins the tree. Inserting it at position
                // 1 adds both rows after A's subtree. Adds: Root, A, C, A1, B, B1 = 6, and B's row
                // index is 3 (Root 0, A 1, A1 2).
                var b = new TreeNode();
                b.Text = "B";
                b.Nodes.Add("B1");
                root.Nodes.Insert(1, b);
                Assert.Equal("Root,A,A1,B,B1,C", Rows(tree));
                Assert.Equal(6, added);
                Assert.Equal(3, b.TreeIndex);
                Assert.Same(root, b.Parent);

                // into A as its first child (dropped after A), then C before Root's first child
                Assert.True(tree.MoveTreeNode(b, a, true, true));
                Assert.Equal("Root,A,B,B1,A1,C", Rows(tree));
                Assert.True(tree.MoveTreeNode(c, a, false, false));
                Assert.Equal("Root,C,A,B,B1,A1", Rows(tree));
                // never into its own subtree
                Assert.False(tree.MoveTreeNode(a, b, true, true));

                // Removing A also removes B, B1 and A1, so four rows go, A loses its TreeView, and
                // AllNodes lists only Root and C.
                int removedBefore = removed;
                a.Remove();
                Assert.Equal("Root,C", Rows(tree));
                Assert.Equal(4, removed - removedBefore);
                Assert.Null(a.TreeView);
                Assert.Equal(new[] { "Root", "C" }, tree.AllNodes.Select(n => n.Text).ToArray());
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void CollapseHidesTheSubtreeAndTheRowsBelowMoveUp()
        {
            var tree = new TreeView();
            var form = Host(tree);
            try
            {
                TreeNode root = tree.Nodes.Add("Root");
                TreeNode a = root.Nodes.Add("A");
                a.Nodes.Add("A1");
                TreeNode c = root.Nodes.Add("C");
                // Each row is c.Height tall, so after ExpandAll C's row sits below Root, A and A1
                // at 3 × Height. After A collapses, A1 is hidden and C moves up to 2 × Height. The
                // expander image named in cell 0 changes from Minus… to Plus….
                tree.ExpandAll();
                Assert.Equal(3 * c.Height, c.listViewItem.Panel.Top);
                Assert.Contains("MinusWithTopBottom", a.listViewItem.SubItems[0].Text);

                a.Collapse();
                Assert.False(a.Nodes[0].listViewItem.Visible);
                Assert.Equal(2 * c.Height, c.listViewItem.Panel.Top);
                Assert.Contains("PlusWithTopBottom", a.listViewItem.SubItems[0].Text);

                // a child added under a collapsed node stays hidden
                TreeNode a2 = a.Nodes.Add("A2");
                // The new child A2 stays hidden and does not push C down.
                Assert.False(a2.listViewItem.Visible);
                Assert.Equal(2 * c.Height, c.listViewItem.Panel.Top);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void ClickingANodeSelectsItUnlessBeforeSelectCancels()
        {
            var tree = new TreeView();
            var form = Host(tree);
            try
            {
                TreeNode first = tree.Nodes.Add("First");
                TreeNode second = tree.Nodes.Add("Second");
                TreeNode selected = null;
                bool cancel = false;
                // The handler copies the test's cancel flag into the ref argument, so the same
                // handler allows the first click and refuses the second.
                tree.BeforeTreeNodeSelect += (object s, TreeNode n, ElroLor.TelnoTro.ListViewSubItem si, ElroLor.TelnoTro.ListViewSubItemControl sc, ref bool c) => c = cancel;
                tree.AfterTreeNodeSelect += (s, n) => selected = n;

                // A left mouse-down on the second cell selects the node: SelectedNode changes,
                // AfterTreeNodeSelect reports it and its row is marked selected. When cancelled,
                // nothing changes.
                Raise(TextCell(second.listViewItem, 1), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                Assert.Same(second, tree.SelectedNode);
                Assert.Same(second, selected);
                Assert.True(second.listViewItem.Selected);

                cancel = true;
                Raise(TextCell(first.listViewItem, 1), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                Assert.Same(second, tree.SelectedNode);
                Assert.False(first.Selected);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void RemovingTheSelectedNodeSelectsItsNextSibling()
        {
            var tree = new TreeView();
            var form = Host(tree);
            try
            {
                TreeNode first = tree.Nodes.Add("First");
                TreeNode second = tree.Nodes.Add("Second");
                // Removing the selected node moves the selection to the next sibling, and
                // SelectedNodes then holds only that sibling.
                first.Selected = true;
                first.Remove();
                Assert.Same(second, tree.SelectedNode);
                Assert.Equal(new[] { second }, tree.SelectedNodes);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void ClickingARowSelectsItAndTellsWhichCellWasClicked()
        {
            var list = new ListView();
            var form = Host(list);
            try
            {
                // Two 100-pixel columns, so a row's panel is at least 200 pixels wide. The value
                // cell's markup gives its label an id from "v0" to "v2".
                list.Columns.Add("Name", 100);
                list.Columns.Add("Value", 100);
                // Each row has a name cell and a value cell.
                for (int i = 0; i < 3; i++)
                    list.Items.Add("Row" + i).SubItems.Add("<Font id=\"v" + i + "\">Value " + i + "</Font>");
                int changed = 0;
                ElroLor.TelnoTro.OTTEventArgs clicked = new ElroLor.TelnoTro.OTTEventArgs();
                list.SelectedIndexChanged += (s, e) => changed++;
                list.Click += (object s, EventArgs e, ElroLor.TelnoTro.OTTEventArgs ott, ref bool c) => clicked = ott;

                Control cell = TextCell(list.Items[2], 1);
                // Mouse-down and then click, in the order Windows Forms raises them. Only the
                // mouse-down changes the selection (changed becomes 1). The click reports the row,
                // the cell and the labelled control, whose id is "v2".
                Raise(cell, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                Raise(cell, "OnClick", EventArgs.Empty);
                Assert.Equal(2, list.SelectedIndex);
                Assert.Equal(1, changed);
                Assert.Same(list.Items[2], clicked.listViewItem);
                Assert.Same(list.Items[2].SubItems[1], clicked.listViewSubItem);
                Assert.Equal("v2", clicked.listViewSubItemControl.id);
                Assert.True(list.Items[2].Panel.Width >= 200);

                // With Selectable off, a mouse-down on row 0 leaves row 2 selected.
                // ClearAllSelected then leaves no selection, −1.
                list.Selectable = false;
                Raise(TextCell(list.Items[0], 0), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                Assert.Equal(2, list.SelectedIndex);
                list.ClearAllSelected();
                Assert.Equal(-1, list.SelectedIndex);
                Assert.False(list.Items[2].Selected);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void TheRowUnderTheMouseIsPreSelectedUnlessBeforeItemPreSelectCancels()
        {
            var list = new ListView();
            var form = Host(list);
            try
            {
                list.MouseOverPreSelect = true;
                list.FullRowSelect = true;
                ListViewItem first = list.Items.Add("First"), second = list.Items.Add("Second");
                second.BackColor = Color.Yellow;
                // The handler cancels preselection for rows painted yellow. Entering the first row
                // paints it PreSelectColor. Entering the second row restores the first to White
                // and leaves the yellow row as it was.
                list.BeforeItemPreSelect += (ListViewItem item, ref bool c) => c = item.BackColor == Color.Yellow;

                Raise(TextCell(first, 0), "OnMouseEnter", EventArgs.Empty);
                Assert.Equal(list.PreSelectColor, first.BackColor);
                Raise(TextCell(second, 0), "OnMouseEnter", EventArgs.Empty);
                Assert.Equal(Color.White, first.BackColor);
                Assert.Equal(Color.Yellow, second.BackColor);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void ARowInNoListIsClonedWithItsColourAndCells()
        {
            // A row that belongs to no list can be cloned, and the copy keeps its back colour and
            // both sub-items.
            var item = new ListViewItem();
            item.SubItems.Add("First");
            item.SubItems.Add("Second");
            item.BackColor = Color.Yellow;

            ListViewItem copy = item.Clone();

            Assert.Equal(Color.Yellow, copy.BackColor);
            Assert.Equal(2, copy.SubItems.Count);
        }

        [Fact]
        public void DroppingARowOnTheLowerHalfOfAnotherMovesItAfterIt()
        {
            var list = new ListView();
            var form = Host(list);
            try
            {
                // Dropping needs AllowDrop. BeforeItemMove copies the cancel flag, and
                // AfterItemMoved records the row that moved.
                list.AllowDrop = true;
                foreach (string text in new[] { "A", "B", "C" })
                    list.Items.Add(text);
                ListViewItem moved = null;
                bool cancel = false;
                list.BeforeItemMove += (object s, DragEventArgs e, ListViewItem from, ListViewItem to, bool after, ref bool c) => c = cancel;
                list.AfterItemMoved += (s, e, item) => moved = item;

                ListViewItem a = list.Items[0], c = list.Items[2];
                Action dropAOnC = () =>
                {
                    // A point 2 pixels above the bottom of C's panel, converted to screen
                    // coordinates because DragEventArgs carries screen coordinates. The data
                    // object carries row A itself.
                    Point lowerHalf = c.Panel.PointToScreen(new Point(2, c.Height - 2));
                    var drop = new DragEventArgs(new DataObject(a), 0, lowerHalf.X, lowerHalf.Y, DragDropEffects.All, DragDropEffects.Move);
                    Raise(TextCell(c, 0), "OnDragDrop", drop);
                };

                // When cancelled, the order stays ABC and AfterItemMoved is not raised. When
                // allowed, A goes after C, giving BCA, and its panel moves to the third slot, 2 ×
                // Height.
                cancel = true;
                dropAOnC();
                Assert.Equal("ABC", string.Concat(Enumerable.Range(0, 3).Select(i => list.Items[i].Text)));
                Assert.Null(moved);

                cancel = false;
                dropAOnC();
                Assert.Equal("BCA", string.Concat(Enumerable.Range(0, 3).Select(i => list.Items[i].Text)));
                Assert.Same(a, moved);
                Assert.Equal(2 * a.Height, a.Panel.Top);
            }
            finally
            {
                form.Close();
            }
        }
    }
}
