/*
 * Builds list-view column headers out of WinForms controls: each ColumnHeader owns a Panel that
 * holds a Button, plus a "..." label shown on the button when its text is too wide.
 * ColumnHeaderCollection keeps the headers in a CollectionBase list and attaches each one to the
 * owning ListView through the header's listView setter. That setter moves the header's panel into
 * the list view's header panel and places it after the previous column. The Width setter then
 * shifts every later panel and resizes the sub-items in that column. The file also holds a style
 * struct with default selection colours and a named-image struct.
 */
namespace ElroLor.TelnoTro
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;

    public class RenteDor
    {
        public const int PANEL_HEIGHT = 14;
        /// <summary>
        /// Same RGB as the SelectedBackColor default that the StyleStruct constructor assigns.
        /// </summary>
        public static Color SelectedBGColor = Color.FromArgb(49, 106, 197);
        public RenteDor()
        {            
        }
    }

    public struct StyleStruct
    {
        public Color ForeColor;
        public Color BackColor;
        public Color SelectedForeColor;
        public Color SelectedBackColor;
        public Font Font;
        public Font SelectedFont;
        public string Name;
        public Cursor Cursor;

        /// <summary>
        /// Starts every style as black on white, with white on the same blue when selected, and
        /// uses the given font for both states.
        /// </summary>
        public StyleStruct(string name, Font font)
        {
            this.Name = name;
            this.Font = font;
            this.ForeColor = Color.Black;
            this.BackColor = Color.White;
            this.SelectedForeColor = Color.White;
            this.SelectedBackColor = Color.FromArgb(49, 106, 197);
            this.SelectedFont = font;
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
    }

    public struct IMGStruct
    {
        public Image IMG;
        public string Name;
        /// <summary>
        /// Resets to an empty name and no image.
        /// </summary>
        public void Clear()
        {
            this.Name = "";
            this.IMG = null;
        }
    }

    public class ColumnHeader
    {
        /// <summary>
        /// The panel starts at 0x0 and only gets a size once Text or Width is set; the ellipsis
        /// label is built here but is only added to the button by CheckForDotDotDot.
        /// </summary>
        public ColumnHeader()
        {
            m_btn.Name = "ColumnHeaderButton";
            this.Panel.Name = "ColumnHeaderPanel";
            this.Panel.Width = 0;
            this.Panel.Height = 0;
            this.Panel.Controls.Add(m_btn);
            m_DotDotDotLabel.Width = 14;
            m_DotDotDotLabel.Text = "...";
            m_DotDotDotLabel.Font = new Font("Verdana", (float)6.25, FontStyle.Regular);
            m_DotDotDotLabel.TextAlign = ContentAlignment.BottomLeft;

            // Anchoring right, top and bottom keeps the label pinned to the button's right edge
            // when the button is resized.
            m_DotDotDotLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        }

        internal System.Windows.Forms.Button Button
        {
            get
            {
                return m_btn;
            }
        }

        public Rectangle Bounds
        {
            get
            {
                // The button's parent is the holder panel, so these are the panel's bounds; an
                // empty rectangle is returned while the button is detached.
                if (m_btn.Parent != null)
                    return m_btn.Parent.Bounds;
                else
                    return new Rectangle(0,0,0,0);
            }
        }

        string m_strText = "";
        System.Drawing.ContentAlignment m_TextAlign = ContentAlignment.MiddleLeft;
        object m_TagObj = null;
        public string Text
        {
            get
            {
                return m_strText;
            }
            set
            {
                // Setting Text re-measures the button and so replaces any width set earlier.
                m_strText = Parser.GoodString(value);
                this.Button.Text = m_strText;
                ResetSize();
            }
        }
        public int Width
        {
            get
            {
                return this.Panel.Width;
            }
            set
            {
                // First check to see if we have lines wider then this width
                int nDiff = 0;
                int nI = this.Index;                
                int nTempRight = 0;
                // Any value below -2 is treated as -1; -1 and -2 are the only special widths, and
                // every other value is used as given.
                if (value < -2)
                    value = -1;
                if (value == -1) // column fit to text
                {
                    // Fit-to-text takes the widest TrueWidth among this column's sub-items, with 5
                    // as the floor; rows with too few sub-items are skipped.
                    value = 5;
                    if (listView != null)
                    {
                        for (int nA = 0; nA < listView.Items.Count; nA++)
                        {
                            if (listView.Items[nA].SubItems.Count > nI)
                                if (listView.Items[nA].SubItems[nI].TrueWidth > value)
                                    value = listView.Items[nA].SubItems[nI].TrueWidth;
                        } // for all the items (rows)
                    } // if we have this column added on a listview
                } // if fit to text
                else
                    if (value == -2) // fit to column header
                {
                    // ResetSize sets Width itself through this setter with a measured width, e.g.
                    // text 42.3 px wide gives 52, and that panel width is then reused here.
                    ResetSize();
                    value = this.Width;
                }
                else value = value;
                nDiff = this.Panel.Width - value;

                this.Panel.Width = value;
                m_btn.Width = value;

                if (listView != null)
                {
                    nI = this.Index;
                    // Each later panel's Left is set to the Right of the one before it, so if
                    // column 1 shrinks from 100 to 60, column 2 moves 40 px left and every column
                    // after it follows.
                    for (int nA = nI; nA < this.listView.Columns.Count - 1; nA++)
                    {
                        nTempRight = listView.Columns[nA].Panel.Right;
                        this.listView.Columns[nA + 1].Panel.Left = nTempRight;
                    }
                    this.listView.ResetColmnsFillerButton();
                    // now change all sub items width
                    for (int nA = 0; nA < this.listView.Items.Count; nA++)
                    {
                        // Rows with fewer sub-items than this column's index are left alone.
                        if (nI < this.listView.Items[nA].SubItems.Count)
                            this.listView.Items[nA].SubItems[nI].Width = this.Width;
                    } // for all items set their sub items to the width of this column
                }
                CheckForDotDotDot();
            }
        }
        public System.Drawing.ContentAlignment TextAlign
        {
            get
            {
                // The getter reads the alignment back from the button, so a change made directly
                // on the button is reported here.
                if (this.Button != null)
                    m_TextAlign = this.Button.TextAlign;
                return m_TextAlign;
            }
            set
            {
                m_TextAlign = value;
                if (this.Button != null)
                    this.Button.TextAlign = m_TextAlign;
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
        public int Index
        {
            get
            {
                // While attached, the position in the list view's Columns is used; otherwise the
                // panel's position among its parent's controls is used; -1 means neither applies.
                if (this.listView != null)
                    return this.listView.Columns.IndexOf(this);
                else if (this.Panel.Parent != null)
                    return this.Panel.Parent.Controls.IndexOf(this.Panel);
                else return -1;
            }
        }
        internal ListView m_listView = null;
        public ListView listView
        {
            get
            {
                return m_listView;
            }
            set
            {
                // This removes the panel from its old header panel before it is attached
                // anywhere else.
                if (this.Panel != null)
                    if (this.Panel.Parent != null)
                        this.Panel.Parent.Controls.Remove(this.Panel);

                this.m_listView = value;
                if (this.m_listView != null)
                {
                    this.m_listView.pnlColumnHeader.Controls.Add(this.Panel);
                    // Matching the child index to the column index keeps the panels' z-order in
                    // step with column order.
                    this.m_listView.pnlColumnHeader.Controls.SetChildIndex(this.Panel, this.Index);
                    if (this.Index > 0)
                        this.Panel.Left = m_listView.Columns[this.Index - 1].Bounds.Right; else
                        this.Panel.Left = 0;

                    // Assigning Width to itself reruns the Width setter, which lines up the later
                    // columns and sizes this column's sub-items for the new list view.
                    this.Width = this.Width;
                    this.Height = this.m_listView.pnlColumnHeader.Height;
                }
            }
        }
        System.Windows.Forms.Button m_btn = new System.Windows.Forms.Button();
        System.Windows.Forms.Label m_DotDotDotLabel = new System.Windows.Forms.Label();
        int Height
        {
            get
            {
                return this.Panel.Height;
            }
            set
            {
                this.Panel.Height = value;
                m_btn.Height = value;
            }
        }
        System.Windows.Forms.Panel m_pnlColumnHeaderHolder = new System.Windows.Forms.Panel();
        internal System.Windows.Forms.Panel Panel
        {
            get
            {
                return m_pnlColumnHeaderHolder;
            }
        }
        void ResetSize()
        {
            int height;
            System.Drawing.Graphics gra = this.Button.CreateGraphics();
            // Adds 10 px padding to the measured text; CheckForDotDotDot uses the same padding, so
            // a header sized here never shows the ellipsis.
            this.Width = (int)(gra.MeasureString(m_strText, this.Button.Font).Width + 10);
            if (listView != null)
                height = listView.ColumnsHeaderHeight;
            else
                height = (int)gra.MeasureString(m_strText, this.Button.Font).Height;
            this.Height = height;
            gra.Dispose();
        }
        internal void CheckForDotDotDot()
        {
            int nTextWidth = 0;
            System.Drawing.Graphics gr = null;
            // Nothing is measured while the button is detached.
            if (this.Button == null || this.Button.Parent == null || this.Button.Parent.Controls.Count == 0)
                return;
            gr = this.Button.CreateGraphics();
            // Measured width plus 10 px is compared with the button width; anything wider gets the
            // ellipsis.
            nTextWidth = (int)(gr.MeasureString(this.Button.Text, this.Button.Font).Width + 10);
            gr.Dispose();
            if (nTextWidth > this.Button.Width)
            {
                // The label is added only once; later calls just reposition it.
                if (m_DotDotDotLabel.Parent == null)
                {
                    // The height is taken only when the label is first added, so with a 20 px
                    // button the label is 16 px high.
                    m_DotDotDotLabel.Height = this.Button.Height - 4;
                    m_DotDotDotLabel.BackColor = this.Button.BackColor;
                    this.Button.Controls.Add(m_DotDotDotLabel);
                }
                // Places the label 2 px in from the right and 3 px up from the bottom: a 60x20
                // button puts the 14x16 label at (44, 1).
                m_DotDotDotLabel.Location = new Point(this.Button.Width - m_DotDotDotLabel.Width - 2, this.Button.Height - m_DotDotDotLabel.Height - 3);
                m_DotDotDotLabel.BringToFront();
            }
            else if (m_DotDotDotLabel.Parent != null)
                this.Button.Controls.Remove(m_DotDotDotLabel);
        }
    }

    public class ColumnHeaderCollection : System.Collections.CollectionBase
    {
        public ColumnHeaderCollection(ListView listView)
        {
            // Debug.Assert only fires in debug builds, so a null list view passes silently in
            // release builds.
            Debug.Assert(listView != null, "You have to provide a listview that contains this column header.");
            this.m_listView = listView;
        }
        protected internal event BeforeColumnAdd_EventHandler BeforeOnColumnAdd_Event;
        protected internal event AfterColumnInsert_EventHandler AfterColumnInsert_Event;
        protected internal event AfterColumnAdd_EventHandler AfterColumnAdd_Event;
        protected internal event AfterColumnRemove_EventHandler AfterColumnRemove_Event;
        int m_nDefaultWidth = 100;
        System.Drawing.ContentAlignment m_DefaultTextAlign = ContentAlignment.MiddleLeft;
        ListView m_listView = null;
        public ListView listView
        {
            get
            {
                return m_listView;
            }
        }
        public System.Drawing.ContentAlignment DefaultTextAlign
        {
            get
            {
                return m_DefaultTextAlign;
            }
            set
            {
                m_DefaultTextAlign = value;
            }
        }
        public int DefaultWidth
        {
            get
            {
                return m_nDefaultWidth;
            }
            set
            {
                // Negative defaults are clamped to 0, so the -1 and -2 auto-size widths cannot be
                // used as the default.
                if (value < 0)
                    value = 0;
                m_nDefaultWidth = value;
            }
        }
        public ColumnHeader this[int index]
        {
            get
            {
                return (ColumnHeader)this.List[index];
            }
            set
            {
                // The old header is detached only after the slot is replaced, so its Index no
                // longer finds it in Columns; the new header is attached afterwards so its Index
                // is already correct.
                ColumnHeader old = (ColumnHeader)this.List[index];
                this.List[index] = value;
                old.listView = null;
                value.listView = this.m_listView;
            }
        }
        public int Add(ColumnHeader value)
        {
            int nRetValue = 0;
            // BeforeOnColumnAdd fires before the list changes; AfterColumnAdd then receives the
            // new index.
            if (this.BeforeOnColumnAdd_Event != null)
                this.BeforeOnColumnAdd_Event();
            nRetValue = this.List.Add(value);
            // Attaching after List.Add matters: the listView setter uses Index to position the
            // panel, and Index must find the header in Columns.
            value.listView = this.m_listView;
            if (this.AfterColumnAdd_Event != null)
                this.AfterColumnAdd_Event(nRetValue);
            return nRetValue;
        }
        public int Add(string str) { return Add(str, this.DefaultWidth, m_DefaultTextAlign, null); }
        public int Add(string str, int width) { return Add(str, width, m_DefaultTextAlign, null); }
        public int Add(string str, int width, System.Drawing.ContentAlignment textAlign) { return Add(str, width, textAlign, null); }
        public int Add(string str, int width, System.Drawing.ContentAlignment textAlign, object obj)
        {
            ColumnHeader ch = new ColumnHeader();
            // Text is set before Width because setting Text re-measures the header; the explicit
            // width then wins. The header is not attached yet, so only the panel and button are
            // sized here.
            ch.Text = str;
            ch.Width = width;
            ch.TextAlign = textAlign;
            ch.Tag = obj;
            return Add(ch);
        }
        public int IndexOf(ColumnHeader value)
        {
            return this.List.IndexOf(value);
        }
        public void Insert(int index, ColumnHeader value)
        {
            // Insert raises only an after-event, with the insertion index; there is no
            // before-event for Insert.
            this.List.Insert(index, value);
            value.listView = this.m_listView;
            if (this.AfterColumnInsert_Event != null)
                this.AfterColumnInsert_Event(index);
        }
        public void Remove(ColumnHeader value)
        {
            // Removing from the list first means the null listView assignment only detaches the
            // panel from the header panel.
            this.List.Remove(value);
            value.listView = null;
            if (AfterColumnRemove_Event != null)
                AfterColumnRemove_Event();
        }
        public void RemoveAt(int Index) { Remove((ColumnHeader)List[Index]); }
        public void Clear()
        {
            // Clear goes through RemoveAt one header at a time, so each header is detached and
            // each raises AfterColumnRemove.
            while (this.List.Count > 0)
                this.RemoveAt(0);
        }
        public bool Contains(ColumnHeader value)
        {
            return (this.List.Contains(value));
        }
        /// <summary>
        /// CollectionBase calls these hooks around inserts, removes and sets on its untyped List,
        /// so anything that is not a ColumnHeader is rejected with an ArgumentException.
        /// </summary>
        protected override void OnInsert(int index, Object value)
        {
            if (!(value is ColumnHeader))
                throw new ArgumentException("value must be of type ColumnHeader.", "value");
        }
        protected override void OnRemove(int index, Object value)
        {
            if (!(value is ColumnHeader))
                throw new ArgumentException("value must be of type ColumnHeader.", "value");
        }
        protected override void OnSet(int index, Object oldValue, Object newValue)
        {
            if (!(newValue is ColumnHeader))
                throw new ArgumentException("newValue must be of type ColumnHeader.", "newValue");
        }
        protected override void OnValidate(Object value)
        {
            if (!(value is ColumnHeader))
                throw new ArgumentException("value must be of type ColumnHeader.");
        }
    }
}
