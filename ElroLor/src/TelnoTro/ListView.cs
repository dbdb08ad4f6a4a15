/*
 * Hosts scrollable rows under optional column headers. The item and column collections report each
 * add, insert and remove to handlers here; these hook the new controls, restack the rows,
 * recompute the content size and call LayoutParts, which places the parts, sizes the scrollbars
 * and re-clamps the scroll offset. Every hooked row, cell and element control sends its mouse and
 * drag events to one set of handlers, which find the sender's row, cell and element by walking up
 * its parents. A left press records the row; moving past the system drag size starts a drag whose
 * data is the row itself, and a drop on the same list removes and reinserts the row. Selection
 * state is SelectedItem, the Shift-click anchor and the mouse-over row, and the remove handler
 * clears each of them for a removed row.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace ElroLor.TelnoTro
{
	/// <summary>
	/// The values the designer code gives the drop marker properties ('0', 48, -886, ...). They
	/// are kept as given.
	/// </summary>
	public struct SystemCursors
	{
		/// <summary>
		/// The struct's only state; it converts implicitly to and from int, so integers assign
		/// straight to the drop marker properties and come back unchanged.
		/// </summary>
		int m_nValue;
		public static implicit operator SystemCursors(int nValue)
		{
			// The local is usable without a constructor call because its only field is assigned
			// before it is returned.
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
	/// The list view: a column header panel with one button per column, a viewport holding one
	/// panel per ListViewItem stacked from the top, the markers column on the left and the
	/// scrollbars. The rows and cells place themselves (ListViewItem, ListViewSubItem,
	/// ListViewSubItemControl); the list sizes the rows, scrolls, selects and raises the events
	/// with the clicked row, cell and element.
	/// </summary>
	public class ListView : System.Windows.Forms.UserControl
	{
		#region Events
		/// <summary>
		/// Raised by the SelectedItem setter, by a Ctrl-click that unselects a row, and when the
		/// selected row is about to be removed.
		/// </summary>
		public event EventHandler SelectedIndexChanged;
		public event AfterItemAdd_EventHandler AfterItemAdd;
		public event AfterItemRemove_EventHandler AfterItemRemove;
		public event AfterItemMove_EventHandler AfterItemMoved;
		public event AfterItemRefresh_EventHandler AfterItemRefresh_Event;
		public event BeforeItemMove_EventHandler BeforeItemMove;
		public event BeforeItemPreSelect_EventHandler BeforeItemPreSelect;
		public event ComboBoxValueChanged_EventHandler ComboBoxValueChanged_Event;
		public event RowDragDrop_EventHandler RowDragDrop_Event;
		/// <summary>
		/// Hides Control.Click; it is raised from any hooked part with the row, cell and element
		/// under the click and a cancel flag passed by reference.
		/// </summary>
		public new event Click_EventHandler Click;
		public new event DoubleClick_EventHandler DoubleClick;
		/// <summary>
		/// Raised after the press has already changed the selection, with the coordinates converted
		/// to this control's client area.
		/// </summary>
		public new event MouseDown_EventHandler MouseDown;
		public new event MouseUp_EventHandler MouseUp;
		public new event MouseHover_EventHandler MouseHover;
		/// <summary>
		/// Raised before any row is moved; a handler can set the cancel flag to stop the move, and
		/// it receives the DragEventArgs by reference.
		/// </summary>
		public new event DragDrop_EventHandler DragDrop;
		/// <summary>
		/// For the tree view that wraps this list: the drag-enter and drop-marker steps.
		/// </summary>
		internal event DragEnter_EventHandler DragEnter_Internal;
		/// <summary>
		/// Lets the owner shift the marker line, move its two ends and mark the drop invalid before
		/// the marker is drawn; all four values are passed by reference.
		/// </summary>
		internal event BeforeDropMarkMove_EventHandler BeforeDropMarkMove_Internal;
		#endregion

		#region Constants
		/// <summary>
		/// Read only through MarkersWidth, which is 0 while the markers column is hidden, so the
		/// layout offsets use that property.
		/// </summary>
		const int MARKERS_WIDTH = 16;
		/// <summary>
		/// Read through ColumnsHeaderHeight, which gives 0 while the header is hidden;
		/// InitializeComponent also uses it as the header panel's starting height.
		/// </summary>
		const int COLUMNS_HEADER_HEIGHT = 22;
		#endregion

		#region Members
		private ItemCollection m_Items;
		private ColumnHeaderCollection m_Columns;
		/// <summary>
		/// Holds one panel per column plus the filler button and can be wider than its holder; the
		/// ViewablePoint setter slides it left so it scrolls with the rows.
		/// </summary>
		protected internal System.Windows.Forms.Panel pnlColumnHeader;
		/// <summary>
		/// Clips pnlColumnHeader to the viewport's width above the rows.
		/// </summary>
		private System.Windows.Forms.Panel pnlHeaderHolder;
		private System.Windows.Forms.Button btnColumnsFiller;
		/// <summary>
		/// A fixed window onto pnlItems; scrolling moves pnlItems inside it to negative coordinates
		/// and leaves this panel in place.
		/// </summary>
		private System.Windows.Forms.Panel pnlViewPort;
		/// <summary>
		/// Sized to at least the content, so row Tops stay in its own coordinates and only its
		/// Location changes when scrolling.
		/// </summary>
		private System.Windows.Forms.Panel pnlItems;
		private System.Windows.Forms.Panel pnlMarkers;
		/// <summary>
		/// The three drop marker panels are children of the list itself, not of the viewport, so
		/// they lie over the rows and are placed in this control's coordinates.
		/// </summary>
		private System.Windows.Forms.Panel pnlDropMarker;
		private System.Windows.Forms.Panel pnlDropLeftArrow;
		private System.Windows.Forms.Panel pnlDropRightArrow;
		private System.Windows.Forms.VScrollBar vScrollBar;
		public System.Windows.Forms.HScrollBar hScrollBar;
		private System.Windows.Forms.ToolTip m_ToolTip;

		/// <summary>
		/// Stops Part_MouseMove from starting a drag out of the DragBar's own one-row list.
		/// </summary>
		private bool m_bIsDragBarList = false;
		/// <summary>
		/// Made on the first drag that shows a DragBar and reused for later drags; after each drag
		/// it is hidden, and it is disposed only with the list.
		/// </summary>
		private DragBar m_DragBar = null;
		/// <summary>
		/// Keyed by the lower-cased name, so lookups ignore case, and a later AddStyle with the
		/// same name replaces the earlier style.
		/// </summary>
		private Hashtable m_Styles = new Hashtable();
		private Hashtable m_IMGs = new Hashtable();

		/// <summary>
		/// The primary selected row; with MultiSelect other rows can be selected too. If this row
		/// is unselected through its own Selected, the SelectedItem getter replaces it.
		/// </summary>
		private ListViewItem m_SelectedItem = null;
		/// <summary>
		/// The row coloured for mouse-over; m_PreSelectedOldColor holds the colour PreSelect gives
		/// back to it.
		/// </summary>
		private ListViewItem m_PreSelectedItem = null;
		private Color m_PreSelectedOldColor = Color.White;
		/// <summary>
		/// The start of a Shift-click range: the last row clicked without Shift held. It is cleared
		/// when that row is removed.
		/// </summary>
		private ListViewItem m_AnchorItem = null;
		private Point m_ViewablePoint = new Point(0, 0);
		/// <summary>
		/// The extent of the rows in pnlItems coordinates. RefreshHeightCalc sets it, a wide new
		/// cell control can widen it, and LayoutParts reads it for the scrollbars.
		/// </summary>
		private int m_nContentWidth = 0;
		private int m_nContentHeight = 0;

		private bool m_bFullRowSelect = false;
		private Color m_DefaultSelectedColor = Color.FromArgb(49, 106, 197);
		private Color m_DefaultBackColor = Color.White;
		private Font m_DefaultFont = new Font("Verdana", 8.25F);
		private Color m_PreSelectColor = Color.FromArgb(255, 228, 181);
		private bool m_bAltVisable = true;
		private bool m_bMouseOverPreSelect = false;
		private bool m_bMultiSelect = false;
		private bool m_bSelectable = true;
		private bool m_bShowAsInvalidDropZone = false;
		private bool m_bShowColumnHeader = false;
		private bool m_bShowMarkersColumn = false;
		private bool m_bShowDragBar = true;
		private bool m_bShowDropMarker = true;
		private bool m_bScrollBars = true;
		private ImageList m_SmallImageList = null;
		private SystemCursors m_DropMarker = 0;
		private SystemCursors m_DropMarkerLeftArrow = 0;
		private SystemCursors m_DropMarkerRightArrow = 0;
		private Color m_DropMarkerColor = Color.Gray;
		private Color m_DropMarkerInvalidColor = Color.Red;
		private Color m_DropMarkerArrowsColor = Color.Black;
		private Color m_DropMarkerArrowsInvalidColor = Color.LightGray;

		// mouse and drag state
		private Point m_MouseDownPoint = Point.Empty;
		/// <summary>
		/// The row under the last mouse press; Part_MouseMove drags this row, not the row under the
		/// cursor when the drag threshold is crossed.
		/// </summary>
		private ListViewItem m_MouseDownItem = null;
		/// <summary>
		/// True only from a left press until its release or the start of a drag, so one press
		/// starts at most one drag.
		/// </summary>
		private bool m_bMouseIsDown = false;
		/// <summary>
		/// Non-null only while StartDrag is inside DoDragDrop.
		/// </summary>
		private ListViewItem m_DraggingItem = null;
		#endregion

		#region Construction
		public ListView() : this(false)
		{
		}

		/// <summary>
		/// bIsDragBarList is true for the one-row list the DragBar shows while a row is dragged:
		/// it does not make a DragBar of its own.
		/// </summary>
		public ListView(bool bIsDragBarList)
		{
			m_bIsDragBarList = bIsDragBarList;
			InitializeComponent();

			// The collections are hooked straight after they are made, so every later add, insert
			// or remove passes through the handlers below, which hook the row's controls and
			// restack the rows.
			m_Items = new ItemCollection(this);
			m_Items.AfterItemAdd_Event += new AfterItemAdd_EventHandler(Items_AfterItemAdd);
			m_Items.AfterItemInsert_Event += new AfterItemInsert_EventHandler(Items_AfterItemInsert);
			m_Items.BeforeItemRemove_Event += new BeforeItemRemove_EventHandler(Items_BeforeItemRemove);
			m_Items.AfterItemRemove_Event += new AfterItemRemove_EventHandler(Items_AfterItemRemove);
			m_Items.AfterSubItemControlAdded_Event += new AfterSubItemControlAdded_EventHandler(Items_AfterSubItemControlAdded);

			// Column changes re-place the header buttons and give each row's cells the column
			// widths.
			m_Columns = new ColumnHeaderCollection(this);
			m_Columns.AfterColumnAdd_Event += new AfterColumnAdd_EventHandler(Columns_AfterColumnAdd);
			m_Columns.AfterColumnInsert_Event += new AfterColumnInsert_EventHandler(Columns_AfterColumnInsert);
			m_Columns.AfterColumnRemove_Event += new AfterColumnRemove_EventHandler(Columns_AfterColumnRemove);

			// The list and its two row containers are hooked too, so presses and drops on empty
			// space reach the same handlers; GetOTTEventArgs returns empty args for all three.
			HookControl(this);
			HookControl(pnlViewPort);
			HookControl(pnlItems);
			// Runs after the collections exist because LayoutParts walks m_Items; it gives every
			// part its first bounds.
			LayoutParts();
		}

		/// <summary>
		/// Gives the parts only a name, the header height and the arrow sizes; LayoutParts sets all
		/// other bounds. The drop marker panels are added first, so they start in front of the
		/// other parts in the z-order.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlColumnHeader = new System.Windows.Forms.Panel();
			this.pnlHeaderHolder = new System.Windows.Forms.Panel();
			this.btnColumnsFiller = new System.Windows.Forms.Button();
			this.pnlViewPort = new System.Windows.Forms.Panel();
			this.pnlItems = new System.Windows.Forms.Panel();
			this.pnlMarkers = new System.Windows.Forms.Panel();
			this.pnlDropMarker = new System.Windows.Forms.Panel();
			this.pnlDropLeftArrow = new System.Windows.Forms.Panel();
			this.pnlDropRightArrow = new System.Windows.Forms.Panel();
			this.vScrollBar = new System.Windows.Forms.VScrollBar();
			this.hScrollBar = new System.Windows.Forms.HScrollBar();
			this.m_ToolTip = new System.Windows.Forms.ToolTip();
			this.SuspendLayout();
			// 
			// btnColumnsFiller
			// 
			this.btnColumnsFiller.Name = "btnColumnsFiller";
			this.btnColumnsFiller.Text = "";
			this.btnColumnsFiller.TabStop = false;
			// 
			// pnlColumnHeader
			// 
			this.pnlColumnHeader.Name = "pnlColumnHeader";
			this.pnlColumnHeader.Location = new System.Drawing.Point(0, 0);
			this.pnlColumnHeader.Height = COLUMNS_HEADER_HEIGHT;
			this.pnlColumnHeader.Controls.Add(this.btnColumnsFiller);
			// 
			// pnlHeaderHolder
			// 
			this.pnlHeaderHolder.Name = "pnlHeaderHolder";
			this.pnlHeaderHolder.Controls.Add(this.pnlColumnHeader);
			// 
			// pnlItems
			// 
			this.pnlItems.Name = "pnlItems";
			this.pnlItems.Location = new System.Drawing.Point(0, 0);
			// 
			// pnlViewPort
			// 
			this.pnlViewPort.Name = "pnlViewPort";
			this.pnlViewPort.Controls.Add(this.pnlItems);
			// 
			// pnlMarkers
			// 
			this.pnlMarkers.Name = "pnlMarkers";
			this.pnlMarkers.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlMarkers_Paint);
			// 
			// drop marker
			// 
			this.pnlDropMarker.Name = "pnlDropMarker";
			this.pnlDropMarker.Visible = false;
			this.pnlDropLeftArrow.Name = "pnlDropLeftArrow";
			this.pnlDropLeftArrow.Size = new System.Drawing.Size(4, 8);
			this.pnlDropLeftArrow.Visible = false;
			this.pnlDropRightArrow.Name = "pnlDropRightArrow";
			this.pnlDropRightArrow.Size = new System.Drawing.Size(4, 8);
			this.pnlDropRightArrow.Visible = false;
			// 
			// scrollbars
			// 
			this.vScrollBar.Name = "vScrollBar";
			this.vScrollBar.Visible = false;
			this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ScrollBar_Scroll);
			this.hScrollBar.Name = "hScrollBar";
			this.hScrollBar.Visible = false;
			this.hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ScrollBar_Scroll);
			// 
			// ListView
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.pnlDropLeftArrow);
			this.Controls.Add(this.pnlDropRightArrow);
			this.Controls.Add(this.pnlDropMarker);
			this.Controls.Add(this.pnlViewPort);
			this.Controls.Add(this.pnlHeaderHolder);
			this.Controls.Add(this.pnlMarkers);
			this.Controls.Add(this.vScrollBar);
			this.Controls.Add(this.hScrollBar);
			this.Name = "ListView";
			this.Size = new System.Drawing.Size(150, 150);
			this.ResumeLayout(false);
		}
		#endregion

		#region Collections and parts
		public ItemCollection Items
		{
			get { return m_Items; }
		}
		public ColumnHeaderCollection Columns
		{
			get { return m_Columns; }
		}
		/// <summary>
		/// The panel the rows are stacked in.
		/// </summary>
		public System.Windows.Forms.Panel Panel
		{
			get { return pnlItems; }
		}
		#endregion

		#region Geometry
		public int ColumnsHeaderHeight
		{
			get { return m_bShowColumnHeader ? COLUMNS_HEADER_HEIGHT : 0; }
		}
		public int MarkersWidth
		{
			get { return m_bShowMarkersColumn ? MARKERS_WIDTH : 0; }
		}
		/// <summary>
		/// The scroll offset: the point of the rows shown at the top left of the viewport.
		/// </summary>
		public Point ViewablePoint
		{
			get { return m_ViewablePoint; }
			set
			{
				// Clamps to the scrollable range, applying Max last so content smaller than the
				// viewport gives 0; for example, content 300 high in a 400 high viewport gives
				// Min(y, -100) and then 0.
				int nX = Math.Max(0, Math.Min(value.X, m_nContentWidth - pnlViewPort.Width));
				int nY = Math.Max(0, Math.Min(value.Y, m_nContentHeight - pnlViewPort.Height));
				m_ViewablePoint = new Point(nX, nY);
				// The rows panel moves against the offset, so the row at y = nY shows at the
				// viewport's top; the header panel follows only horizontally.
				pnlItems.Location = new Point(-nX, -nY);
				pnlColumnHeader.Left = -nX;
				// A scrollbar Value must not exceed Maximum, which LayoutParts sets to the content
				// extent minus 1.
				if (vScrollBar.Visible)
					vScrollBar.Value = Math.Min(nY, vScrollBar.Maximum);
				if (hScrollBar.Visible)
					hScrollBar.Value = Math.Min(nX, hScrollBar.Maximum);
				// pnlMarkers_Paint draws from m_ViewablePoint itself, so the markers column must
				// repaint on every scroll.
				pnlMarkers.Invalidate();
			}
		}
		public Size ViewableSize
		{
			get { return pnlViewPort.Size; }
		}
		/// <summary>
		/// The viewport in this control's coordinates, the same ones ListViewItem.Bounds uses.
		/// </summary>
		public Rectangle ViewableArea
		{
			get { return new Rectangle(MarkersWidth, ColumnsHeaderHeight, pnlViewPort.Width, pnlViewPort.Height); }
		}
		public bool ScrollBars
		{
			get { return m_bScrollBars; }
			set
			{
				m_bScrollBars = value;
				LayoutParts();
			}
		}

		/// <summary>
		/// Recomputes the size of the rows after a row height changed: the row panel, every row's
		/// width, the scrollbars.
		/// </summary>
		public void RefreshHeightCalc()
		{
			int nHeight = 0;
			// The width starts at the columns' right edge, so a header wider than every row can
			// still be scrolled fully into view.
			int nWidth = ColumnsRight();
			for (int nI = 0; nI < m_Items.Count; nI++)
			{
				ListViewItem item = m_Items[nI];
				// The height is the greatest Bottom among visible rows that are still inside
				// pnlItems.
				if (item.Visible && item.Panel.Parent == pnlItems)
					nHeight = Math.Max(nHeight, item.Panel.Bottom);
				// The width counts hidden rows too, so the horizontal range does not shrink when
				// rows are hidden.
				nWidth = Math.Max(nWidth, RowContentWidth(item));
			}
			m_nContentHeight = nHeight;
			m_nContentWidth = nWidth;
			// LayoutParts then resizes the rows panel and the scrollbars and re-clamps the offset
			// to the new extent.
			LayoutParts();
		}

		/// <summary>
		/// Stacks the rows from nIndex on, each under the last visible row before it, after a row
		/// was hidden or shown.
		/// </summary>
		public void RefreshRowLocation(int nIndex)
		{
			int nTop = 0;
			if (nIndex < 0)
				nIndex = 0;
			// While the owner defers restacking, only the lowest index asked for is kept, so one
			// later restack covers every call; for example, calls with 7, then 3, then 5 keep 3.
			if (m_bDeferRowLocation)
			{
				m_nRowLocationFrom = Math.Min(m_nRowLocationFrom, nIndex);
				return;
			}
			// Starts under the nearest visible row above nIndex, or at 0 if there is none, because
			// hidden rows take no height.
			for (int nA = nIndex - 1; nA >= 0; nA--)
				if (m_Items[nA].Visible)
				{
					nTop = m_Items[nA].Panel.Bottom;
					break;
				}
			// Layout is suspended while the Tops change, so the panel lays out once instead of
			// once per row.
			pnlItems.SuspendLayout();
			// Hidden rows still get the running Top but do not advance it; for example, heights
			// 20, hidden, 20 give Tops 0, 20 and 20.
			for (int nI = nIndex; nI < m_Items.Count; nI++)
			{
				m_Items[nI].Panel.Top = nTop;
				if (m_Items[nI].Visible)
					nTop += m_Items[nI].Panel.Height;
			}
			pnlItems.ResumeLayout();
			RefreshHeightCalc();
		}

		/// <summary>
		/// Set by the tree view that owns this list: rows are restacked once, when the tree has
		/// finished adding, removing, expanding or collapsing (FlushRowLocation), not once per
		/// row.
		/// </summary>
		internal bool m_bDeferRowLocation = false;
		private int m_nRowLocationFrom = int.MaxValue;
		internal void FlushRowLocation()
		{
			// The flag is cleared while flushing so RefreshRowLocation does the work instead of
			// recording it again. The finally block turns deferring back on even if the restack
			// throws, whatever the flag was before the call.
			int nIndex = m_nRowLocationFrom;
			m_nRowLocationFrom = int.MaxValue;
			m_bDeferRowLocation = false;
			try
			{
				// With no recorded index, only the sizes are recomputed.
				if (nIndex != int.MaxValue)
					RefreshRowLocation(nIndex);
				else
					RefreshHeightCalc();
			}
			finally
			{
				m_bDeferRowLocation = true;
			}
		}

		/// <summary>
		/// The filler button stands right of the last column up to the end of the header.
		/// </summary>
		public void ResetColmnsFillerButton()
		{
			int nLeft = ColumnsRight();
			// The header is as wide as the columns, or as the visible strip plus the scroll offset
			// if that is wider, so the filler reaches the right edge when scrolled. For example,
			// columns ending at 200, a holder 300 wide and an offset of 50 give a width of 350 and
			// a filler 150 wide starting at 200.
			pnlColumnHeader.Width = Math.Max(nLeft, pnlHeaderHolder.Width + m_ViewablePoint.X);
			btnColumnsFiller.Bounds = new Rectangle(nLeft, 0, Math.Max(0, pnlColumnHeader.Width - nLeft), ColumnsHeaderHeight);
		}

		/// <summary>
		/// Adds a row, cell or element control to its panel; from another thread through Invoke.
		/// Every control added here is hooked for the mouse and drag events of the list.
		/// </summary>
		public void AddControl(System.Windows.Forms.Panel MyPanel, object NewControl)
		{
			// Controls must be added on the thread that owns the window, so a call from another
			// thread is re-sent through Invoke with the same two arguments.
			if (InvokeRequired)
			{
				Invoke(new AddControlDelegate(AddControl), new object[] { MyPanel, NewControl });
				return;
			}
			Control control = (Control)NewControl;
			// The control is hooked before it is added; HookControl also copies AllowDrop, so the
			// new control follows the list's drop setting.
			HookControl(control);
			MyPanel.Controls.Add(control);
		}

		/// <summary>
		/// LayoutColumns places the columns edge to edge from 0, so the last column's right edge is
		/// their total width.
		/// </summary>
		private int ColumnsRight()
		{
			if (m_Columns == null || m_Columns.Count == 0)
				return 0;
			return m_Columns[m_Columns.Count - 1].Panel.Right;
		}

		/// <summary>
		/// Each cell counts the larger of its Width and TrueWidth, so content wider than its column
		/// still widens the row; cells whose panel is not in the row are skipped.
		/// </summary>
		private int RowContentWidth(ListViewItem item)
		{
			int nWidth = 0;
			for (int nI = 0; nI < item.SubItems.Count; nI++)
				if (item.SubItems[nI].Panel.Parent == item.Panel)
					nWidth = Math.Max(nWidth, item.SubItems[nI].Panel.Left + Math.Max(item.SubItems[nI].Width, item.SubItems[nI].TrueWidth));
			return nWidth;
		}

		/// <summary>
		/// Places the header, markers column, viewport and scrollbars in the client area, and
		/// sizes the row panel and the rows to the content.
		/// </summary>
		private void LayoutParts()
		{
			// Guards against calls made before InitializeComponent has created the parts.
			if (pnlViewPort == null)
				return;
			int nClientWidth = this.ClientSize.Width;
			int nClientHeight = this.ClientSize.Height;
			int nAreaWidth = Math.Max(0, nClientWidth - MarkersWidth);
			int nAreaHeight = Math.Max(0, nClientHeight - ColumnsHeaderHeight);
			// The scrollbars depend on each other: a vertical bar narrows the area for the width
			// test, and a horizontal bar found afterwards shortens the height, so the vertical
			// test runs again. For example, with a 200 by 200 area and content 190 high and 250
			// wide, no vertical bar is needed at first. The horizontal bar then is needed, and 190
			// is tested against 200 minus the horizontal bar's height.
			bool bVScroll = m_bScrollBars && m_nContentHeight > nAreaHeight;
			bool bHScroll = m_bScrollBars && m_nContentWidth > nAreaWidth - (bVScroll ? vScrollBar.Width : 0);
			if (!bVScroll && bHScroll)
				bVScroll = m_bScrollBars && m_nContentHeight > nAreaHeight - hScrollBar.Height;
			int nViewWidth = Math.Max(0, nAreaWidth - (bVScroll ? vScrollBar.Width : 0));
			int nViewHeight = Math.Max(0, nAreaHeight - (bHScroll ? hScrollBar.Height : 0));

			pnlHeaderHolder.Visible = m_bShowColumnHeader;
			// The header strip starts right of the markers column and is as wide as the viewport,
			// so it stops at the vertical scrollbar.
			pnlHeaderHolder.Bounds = new Rectangle(MarkersWidth, 0, nViewWidth, ColumnsHeaderHeight);
			pnlColumnHeader.Height = ColumnsHeaderHeight;
			ResetColmnsFillerButton();

			pnlMarkers.Visible = m_bShowMarkersColumn;
			pnlMarkers.Bounds = new Rectangle(0, ColumnsHeaderHeight, MarkersWidth, nViewHeight);
			pnlViewPort.Bounds = new Rectangle(MarkersWidth, ColumnsHeaderHeight, nViewWidth, nViewHeight);

			// Rows are stretched to the wider of the content and the viewport, so they fill the
			// visible width; only rows whose width differs are set.
			int nRowWidth = Math.Max(m_nContentWidth, nViewWidth);
			pnlItems.Size = new Size(nRowWidth, Math.Max(m_nContentHeight, nViewHeight));
			for (int nI = 0; nI < m_Items.Count; nI++)
				if (m_Items[nI].Panel.Width != nRowWidth)
					m_Items[nI].Panel.Width = nRowWidth;

			vScrollBar.Visible = bVScroll;
			// The vertical bar runs from the top of the control, beside the header, and stops
			// above the horizontal bar.
			vScrollBar.Bounds = new Rectangle(nClientWidth - vScrollBar.Width, 0, vScrollBar.Width, Math.Max(0, nClientHeight - (bHScroll ? hScrollBar.Height : 0)));
			// With Maximum at the extent minus 1 and LargeChange at the view size, WinForms lets
			// the thumb reach Maximum - LargeChange + 1, which is content minus viewport, the same
			// limit the ViewablePoint setter clamps to.
			vScrollBar.Maximum = Math.Max(0, m_nContentHeight - 1);
			vScrollBar.LargeChange = Math.Max(1, nViewHeight);
			vScrollBar.SmallChange = RenteDor.PANEL_HEIGHT;
			hScrollBar.Visible = bHScroll;
			hScrollBar.Bounds = new Rectangle(0, nClientHeight - hScrollBar.Height, Math.Max(0, nClientWidth - (bVScroll ? vScrollBar.Width : 0)), hScrollBar.Height);
			hScrollBar.Maximum = Math.Max(0, m_nContentWidth - 1);
			hScrollBar.LargeChange = Math.Max(1, nViewWidth);
			hScrollBar.SmallChange = RenteDor.PANEL_HEIGHT;

			// re-clamps the scroll offset to the new sizes
			ViewablePoint = m_ViewablePoint;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Every resize reruns the whole layout, including the scrollbar decision.
			LayoutParts();
		}

		private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			if (sender == vScrollBar)
				ViewablePoint = new Point(m_ViewablePoint.X, e.NewValue);
			else
				ViewablePoint = new Point(e.NewValue, m_ViewablePoint.Y);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			// Integer division makes each 120-unit wheel notch scroll by three times
			// RenteDor.PANEL_HEIGHT, upward for a positive Delta; a Delta below 120 scrolls
			// nothing.
			ViewablePoint = new Point(m_ViewablePoint.X, m_ViewablePoint.Y - e.Delta / 120 * 3 * RenteDor.PANEL_HEIGHT);
		}

		private void pnlMarkers_Paint(object sender, PaintEventArgs e)
		{
			for (int nI = 0; nI < m_Items.Count; nI++)
			{
				ListViewItem item = m_Items[nI];
				if (!item.Visible || item.MarkerImage == null)
					continue;
				// Row Tops are in pnlItems coordinates, and the markers column shares the
				// viewport's top, so subtracting the scroll offset places the marker beside its
				// row.
				int nY = item.Panel.Top - m_ViewablePoint.Y;
				// Rows wholly above or below the column are skipped.
				if (nY + item.Height < 0 || nY > pnlMarkers.Height)
					continue;
				// The image keeps its own size and is centred in the column width and the row
				// height; for example, a 12 pixel wide image in a 16 wide column starts at x 2.
				e.Graphics.DrawImage(item.MarkerImage, (MarkersWidth - item.MarkerImage.Width) / 2, nY + (item.Height - item.MarkerImage.Height) / 2, item.MarkerImage.Width, item.MarkerImage.Height);
			}
		}
		#endregion

		#region Item and column collection events
		private void Items_AfterItemAdd(int nIndex)
		{
			ItemAdded(nIndex);
		}
		private void Items_AfterItemInsert(int nIndex)
		{
			ItemAdded(nIndex);
		}
		private void ItemAdded(int nIndex)
		{
			ListViewItem item = m_Items[nIndex];
			// The row panel and its cell panels are hooked here; controls added later through
			// AddControl are hooked there.
			HookControl(item.Panel);
			for (int nI = 0; nI < item.SubItems.Count; nI++)
				HookControl(item.SubItems[nI].Panel);
			// Both subscriptions are removed in Items_BeforeItemRemove, so a removed row no longer
			// reaches this list.
			item.AfterItemRefresh_Event += new AfterItemRefresh_EventHandler(Item_AfterItemRefresh);
			item.OnValueChanged_Event += new OnValueChanged_EventHandler(Item_OnValueChanged);
			// A row that arrives already selected becomes the primary row only if none is
			// recorded; no SelectedIndexChanged is raised for it.
			if (item.Selected && m_SelectedItem == null)
				m_SelectedItem = item;
			// a row added below a hidden one, or inserted, is restacked with the rest
			RefreshRowLocation(nIndex);
			// Raised after the restack, or after the restack was recorded when deferred.
			if (AfterItemAdd != null)
				AfterItemAdd(nIndex);
		}
		private void Items_BeforeItemRemove(ListViewItem listViewItem)
		{
			// Removing with a new delegate works because delegates to the same method on the same
			// object compare equal.
			listViewItem.AfterItemRefresh_Event -= new AfterItemRefresh_EventHandler(Item_AfterItemRefresh);
			listViewItem.OnValueChanged_Event -= new OnValueChanged_EventHandler(Item_OnValueChanged);
			if (m_PreSelectedItem == listViewItem)
				m_PreSelectedItem = null;
			if (m_AnchorItem == listViewItem)
				m_AnchorItem = null;
			// When the primary row goes, the first other selected row takes over, or null.
			// SelectedIndexChanged is raised while the removed row is still in the collection.
			if (m_SelectedItem == listViewItem)
			{
				m_SelectedItem = null;
				for (int nI = 0; nI < m_Items.Count; nI++)
					if (m_Items[nI] != listViewItem && m_Items[nI].Selected)
					{
						m_SelectedItem = m_Items[nI];
						break;
					}
				if (SelectedIndexChanged != null)
					SelectedIndexChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Every row is restacked, because only the removed row, not its old index, is passed in.
		/// </summary>
		private void Items_AfterItemRemove(ListViewItem listViewItem)
		{
			RefreshRowLocation(0);
			pnlMarkers.Invalidate();
			if (AfterItemRemove != null)
				AfterItemRemove(listViewItem);
		}
		private void Items_AfterSubItemControlAdded(ListViewSubItemControl listViewSubItemControl)
		{
			ListViewItem item = listViewSubItemControl.listViewItem;
			if (item != null)
			{
				int nWidth = RowContentWidth(item);
				// A row wider than the content widens the whole content and reruns the layout,
				// which resizes every row; otherwise only this row is stretched to the rows
				// panel's width.
				if (nWidth > m_nContentWidth)
				{
					m_nContentWidth = nWidth;
					LayoutParts();
				}
				else if (item.Panel.Width < pnlItems.Width)
					item.Panel.Width = pnlItems.Width;
			}
		}
		private void Item_AfterItemRefresh(ListViewItem listViewItem)
		{
			if (AfterItemRefresh_Event != null)
				AfterItemRefresh_Event(listViewItem);
		}
		private void Item_OnValueChanged(ListViewItem listViewItem)
		{
			pnlMarkers.Invalidate();
		}

		private void Columns_AfterColumnAdd(int nIndex)
		{
			LayoutColumns();
		}
		private void Columns_AfterColumnInsert(int nIndex)
		{
			LayoutColumns();
		}
		private void Columns_AfterColumnRemove()
		{
			// ColumnHeader takes a removed column's panel out of the header; any panel still left goes here
			for (int nI = pnlColumnHeader.Controls.Count - 1; nI >= 0; nI--)
			{
				// The loop runs backwards, so removing a control does not shift the indexes still
				// to be visited.
				Control control = pnlColumnHeader.Controls[nI];
				if (control == btnColumnsFiller)
					continue;
				// A panel stays only if some remaining column owns it.
				bool bFound = false;
				for (int nA = 0; nA < m_Columns.Count; nA++)
					if (m_Columns[nA].Panel == control)
						bFound = true;
				if (!bFound)
					pnlColumnHeader.Controls.Remove(control);
			}
			LayoutColumns();
		}
		/// <summary>
		/// Places the columns side by side and gives each row's cells their column's width.
		/// </summary>
		private void LayoutColumns()
		{
			int nLeft = 0;
			for (int nA = 0; nA < m_Columns.Count; nA++)
			{
				// Columns are laid edge to edge from 0 in collection order; for example, panels 80
				// and 120 wide get Lefts 0 and 80, and ColumnsRight gives 200.
				m_Columns[nA].Panel.Left = nLeft;
				nLeft = m_Columns[nA].Panel.Right;
			}
			// Rows with fewer cells than columns leave the extra columns empty; only cells whose
			// width differs are set.
			for (int nI = 0; nI < m_Items.Count; nI++)
				for (int nA = 0; nA < m_Columns.Count && nA < m_Items[nI].SubItems.Count; nA++)
					if (m_Items[nI].SubItems[nA].Width != m_Columns[nA].Width)
						m_Items[nI].SubItems[nA].Width = m_Columns[nA].Width;
			ResetColmnsFillerButton();
			RefreshHeightCalc();
		}
		#endregion

		#region Styles and images
		/// <summary>
		/// Adds or replaces the style that cell markup names in its style attribute.
		/// </summary>
		public void AddStyle(string name, Color fore, Color back, Font font, Cursor cursor)
		{
			// A style named "Default", in any case, becomes the fallback FindStyle returns for
			// markup that names no known style.
			StyleStruct style = new StyleStruct(name, font);
			style.ForeColor = fore;
			style.BackColor = back;
			style.Cursor = cursor;
			m_Styles[name.ToLower()] = style;
		}

		/// <summary>
		/// The style named by the node's style attribute, else "Default", else one made from
		/// DefaultFont.
		/// </summary>
		public StyleStruct FindStyle(XmlNode node)
		{
			string strName = null;
			if (node != null && node.Attributes != null)
				for (int nI = 0; nI < node.Attributes.Count; nI++)
					if (node.Attributes[nI].Name.ToLower() == XmlValues.Style)
						strName = node.Attributes[nI].Value;
			if (strName != null && m_Styles.ContainsKey(strName.ToLower()))
				return (StyleStruct)m_Styles[strName.ToLower()];
			if (m_Styles.ContainsKey("default"))
				return (StyleStruct)m_Styles["default"];
			// Built on each call from the current DefaultFont, DefaultBackColor and
			// DefaultSelectedColor.
			StyleStruct style = new StyleStruct("Default", m_DefaultFont);
			style.BackColor = m_DefaultBackColor;
			style.SelectedBackColor = m_DefaultSelectedColor;
			return style;
		}

		public void AddIMG(string name, Image img)
		{
			IMGStruct imgStruct = new IMGStruct();
			imgStruct.Name = name;
			imgStruct.IMG = img;
			m_IMGs[name.ToLower()] = imgStruct;
		}

		/// <summary>
		/// For a null or unknown name, img is left untouched and false is returned; names match
		/// regardless of case.
		/// </summary>
		public bool LookupIMG(string name, ref IMGStruct img)
		{
			if (name == null || !m_IMGs.ContainsKey(name.ToLower()))
				return false;
			img = (IMGStruct)m_IMGs[name.ToLower()];
			return true;
		}
		#endregion

		#region Selection
		public ListViewItem SelectedItem
		{
			get
			{
				// a row unselected through its own Selected is no longer the selected one
				if (m_SelectedItem != null && !m_SelectedItem.Selected)
					m_SelectedItem = FirstSelected();
				return m_SelectedItem;
			}
			set
			{
				// A row of another list is ignored, and nothing is raised.
				if (value != null && value.listView != this)
					return;
				// Setting the same row again does nothing only while it is still selected; setting
				// null twice always does nothing.
				if (m_SelectedItem == value && (value == null || value.Selected))
					return;
				// Unless rows are being added to the selection, every other row is unselected
				// first; the new row is excluded so it is not switched off and on again.
				if (!m_bAddToSelection)
					ClearAllSelected(value);
				m_SelectedItem = value;
				// Selected is set only when it is not set already, for example for a row a
				// Shift-click range has marked.
				if (value != null && !value.Selected)
					value.Selected = true;
				if (SelectedIndexChanged != null)
					SelectedIndexChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// While set, selecting a row keeps the other selected rows (Ctrl-click, the tree view's
		/// node selection).
		/// </summary>
		internal bool m_bAddToSelection = false;

		public int SelectedIndex
		{
			get
			{
				// Goes through the SelectedItem getter so a row that was unselected directly is
				// replaced before its Index is read.
				if (SelectedItem == null)
					return -1;
				return m_SelectedItem.Index;
			}
			set
			{
				// Any index outside the rows, such as -1, clears the selection through the setter.
				if (value < 0 || value >= m_Items.Count)
					SelectedItem = null;
				else
					SelectedItem = m_Items[value];
			}
		}

		/// <summary>
		/// Unlike setting SelectedItem to null, this raises no SelectedIndexChanged.
		/// </summary>
		public void ClearAllSelected()
		{
			ClearAllSelected(null);
			m_SelectedItem = null;
		}
		private void ClearAllSelected(ListViewItem except)
		{
			for (int nI = 0; nI < m_Items.Count; nI++)
				if (m_Items[nI] != except && m_Items[nI].Selected)
					m_Items[nI].Selected = false;
		}

		/// <summary>
		/// A click on a row: with MultiSelect, Ctrl adds or removes the row and Shift selects the
		/// rows from the last clicked one; otherwise the row alone is selected.
		/// </summary>
		private void SelectFromClick(ListViewItem item)
		{
			// A press on the list's background passes a null row and changes nothing.
			if (item == null || !m_bSelectable || !item.Enabled)
				return;
			// The modifier state at the time of the press decides the mode.
			Keys modifiers = Control.ModifierKeys;
			if (m_bMultiSelect && (modifiers & Keys.Control) == Keys.Control)
			{
				// The flag makes the setter keep the other rows; the finally block clears it even
				// if a handler throws.
				m_bAddToSelection = true;
				try
				{
					// Ctrl on a selected row unselects it; if it was the primary row, the first
					// remaining selected row takes over.
					if (item.Selected)
					{
						item.Selected = false;
						if (m_SelectedItem == item)
							m_SelectedItem = FirstSelected();
						if (SelectedIndexChanged != null)
							SelectedIndexChanged(this, EventArgs.Empty);
					}
					else
						SelectedItem = item;
				}
				finally
				{
					m_bAddToSelection = false;
				}
			}
			else if (m_bMultiSelect && (modifiers & Keys.Shift) == Keys.Shift && m_AnchorItem != null)
			{
				// The range runs between the anchor and the clicked row in either direction; for
				// example, an anchor at 7 and a click at 3 select the visible rows 3 to 7.
				int nFrom = Math.Min(m_AnchorItem.Index, item.Index);
				int nTo = Math.Max(m_AnchorItem.Index, item.Index);
				ClearAllSelected(null);
				m_bAddToSelection = true;
				try
				{
					for (int nI = nFrom; nI <= nTo; nI++)
						if (m_Items[nI].Visible)
							m_Items[nI].Selected = true;
					// Clearing the primary row first stops the setter's same-row check from
					// skipping the event when the clicked row was already primary.
					m_SelectedItem = null;
					SelectedItem = item;
				}
				finally
				{
					m_bAddToSelection = false;
				}
			}
			else
				SelectedItem = item;
			// Only a click without Shift moves the anchor, so successive Shift-clicks all extend
			// from the same row.
			if ((modifiers & Keys.Shift) != Keys.Shift)
				m_AnchorItem = item;
			// Forgetting the pre-selection means the saved mouse-over colour is not put back on
			// the clicked row later.
			if (m_PreSelectedItem == item)
				m_PreSelectedItem = null;
		}
		private ListViewItem FirstSelected()
		{
			for (int nI = 0; nI < m_Items.Count; nI++)
				if (m_Items[nI].Selected)
					return m_Items[nI];
			return null;
		}

		/// <summary>
		/// Colours the row under the mouse with PreSelectColor and gives the previous one its
		/// colour back.
		/// </summary>
		private void PreSelect(ListViewItem item)
		{
			bool bCancel = false;
			if (item == m_PreSelectedItem)
				return;
			if (m_PreSelectedItem != null)
			{
				// The saved colour goes back only to a row that is still unselected and still in
				// this list; a selected row is left as it is.
				if (!m_PreSelectedItem.Selected && m_PreSelectedItem.listView == this)
					m_PreSelectedItem.BackColor = m_PreSelectedOldColor;
				m_PreSelectedItem = null;
			}
			// Nothing is highlighted for a selected row, or while MouseOverPreSelect is off; the
			// previous row has been restored above either way.
			if (item == null || item.Selected || !m_bMouseOverPreSelect)
				return;
			// A handler can cancel the highlight for this row.
			if (BeforeItemPreSelect != null)
				BeforeItemPreSelect(item, ref bCancel);
			if (bCancel)
				return;
			// The colour is saved before the change so the next PreSelect call can put it back.
			m_PreSelectedOldColor = item.BackColor;
			m_PreSelectedItem = item;
			item.BackColor = m_PreSelectColor;
		}
		#endregion

		#region Editing
		public void RemoveItem(int nIndex)
		{
			m_Items.RemoveAt(nIndex);
		}
		/// <summary>
		/// The offset is reset directly, and RefreshHeightCalc then relayouts and re-clamps it.
		/// </summary>
		public void RemoveAll()
		{
			m_Items.Clear();
			m_SelectedItem = null;
			m_ViewablePoint = new Point(0, 0);
			RefreshHeightCalc();
		}
		#endregion

		#region Properties
		public bool FullRowSelect
		{
			get { return m_bFullRowSelect; }
			set { m_bFullRowSelect = value; }
		}
		public Color DefaultSelectedColor
		{
			get { return m_DefaultSelectedColor; }
			set { m_DefaultSelectedColor = value; }
		}
		/// <summary>
		/// The background of unselected rows (hides the static Control.DefaultBackColor).
		/// </summary>
		public new Color DefaultBackColor
		{
			get { return m_DefaultBackColor; }
			set { m_DefaultBackColor = value; }
		}
		/// <summary>
		/// The font of cells whose markup names no style (hides the static Control.DefaultFont).
		/// </summary>
		public new Font DefaultFont
		{
			get { return m_DefaultFont; }
			set
			{
				m_DefaultFont = value;
				// cells whose markup names no style take the list's font
				this.Font = value;
			}
		}
		public Color PreSelectColor
		{
			get { return m_PreSelectColor; }
			set { m_PreSelectColor = value; }
		}
		/// <summary>
		/// Shows a cell's Alt text as a tooltip.
		/// </summary>
		public bool AltVisable
		{
			get { return m_bAltVisable; }
			set { m_bAltVisable = value; }
		}
		public bool MouseOverPreSelect
		{
			get { return m_bMouseOverPreSelect; }
			set { m_bMouseOverPreSelect = value; }
		}
		public bool MultiSelect
		{
			get { return m_bMultiSelect; }
			set { m_bMultiSelect = value; }
		}
		/// <summary>
		/// Whether a click selects the row.
		/// </summary>
		public bool Selectable
		{
			get { return m_bSelectable; }
			set { m_bSelectable = value; }
		}
		/// <summary>
		/// Shows every drop on this list as invalid.
		/// </summary>
		public bool ShowAsInvalidDropZone
		{
			get { return m_bShowAsInvalidDropZone; }
			set { m_bShowAsInvalidDropZone = value; }
		}
		public bool ShowColumnHeader
		{
			get { return m_bShowColumnHeader; }
			set
			{
				m_bShowColumnHeader = value;
				// Column panels and buttons take ColumnsHeaderHeight, so they shrink to 0 while
				// the header is hidden.
				for (int nA = 0; nA < m_Columns.Count; nA++)
					m_Columns[nA].Panel.Height = m_Columns[nA].Button.Height = ColumnsHeaderHeight;
				LayoutParts();
			}
		}
		public bool ShowMarkersColumn
		{
			get { return m_bShowMarkersColumn; }
			set
			{
				m_bShowMarkersColumn = value;
				LayoutParts();
			}
		}
		/// <summary>
		/// Shows the dragged row in a DragBar beside the mouse.
		/// </summary>
		public bool ShowDragBar
		{
			get { return m_bShowDragBar; }
			set { m_bShowDragBar = value; }
		}
		public bool ShowDropMarker
		{
			get { return m_bShowDropMarker; }
			set { m_bShowDropMarker = value; }
		}
		public ImageList SmallImageList
		{
			get { return m_SmallImageList; }
			set { m_SmallImageList = value; }
		}
		public SystemCursors DropMarker
		{
			get { return m_DropMarker; }
			set { m_DropMarker = value; }
		}
		public SystemCursors DropMarkerLeftArrow
		{
			get { return m_DropMarkerLeftArrow; }
			set { m_DropMarkerLeftArrow = value; }
		}
		public SystemCursors DropMarkerRightArrow
		{
			get { return m_DropMarkerRightArrow; }
			set { m_DropMarkerRightArrow = value; }
		}
		public Color DropMarkerColor
		{
			get { return m_DropMarkerColor; }
			set { m_DropMarkerColor = value; }
		}
		public Color DropMarkerInvalidColor
		{
			get { return m_DropMarkerInvalidColor; }
			set { m_DropMarkerInvalidColor = value; }
		}
		public Color DropMarkerArrowsColor
		{
			get { return m_DropMarkerArrowsColor; }
			set { m_DropMarkerArrowsColor = value; }
		}
		public Color DropMarkerArrowsInvalidColor
		{
			get { return m_DropMarkerArrowsInvalidColor; }
			set { m_DropMarkerArrowsInvalidColor = value; }
		}

		/// <summary>
		/// Passed on to every row, cell and element, where the drops land.
		/// </summary>
		public override bool AllowDrop
		{
			get { return base.AllowDrop; }
			set
			{
				// Only the viewport's tree is walked, so the header and markers column keep their
				// own setting; controls added later get the value in HookControl.
				base.AllowDrop = value;
				if (pnlViewPort != null)
					SetAllowDrop(pnlViewPort, value);
			}
		}
		private void SetAllowDrop(Control control, bool bAllowDrop)
		{
			// A control that throws on the set is skipped, but its children are still visited.
			try
			{
				control.AllowDrop = bAllowDrop;
			}
			catch (Exception)
			{
				// some controls cannot do this
			}
			for (int nI = 0; nI < control.Controls.Count; nI++)
				SetAllowDrop(control.Controls[nI], bAllowDrop);
		}
		#endregion

		#region Mouse events of the rows and cells
		/// <summary>
		/// Hooks the mouse and drag events of a row, cell or element control (once).
		/// </summary>
		private void HookControl(Control control)
		{
			// Unhooking first makes repeated calls harmless, since each handler stays attached
			// once.
			UnhookControl(control);
			try
			{
				// The list itself is skipped because its AllowDrop is the value being copied.
				if (control != this)
					control.AllowDrop = this.AllowDrop;
			}
			catch (Exception)
			{
				// some controls cannot do this
			}
			control.MouseDown += new MouseEventHandler(Part_MouseDown);
			control.MouseUp += new MouseEventHandler(Part_MouseUp);
			control.MouseMove += new MouseEventHandler(Part_MouseMove);
			control.MouseEnter += new EventHandler(Part_MouseEnter);
			control.MouseLeave += new EventHandler(Part_MouseLeave);
			control.MouseHover += new EventHandler(Part_MouseHover);
			control.DragEnter += new DragEventHandler(Part_DragEnter);
			control.DragOver += new DragEventHandler(Part_DragOver);
			control.DragLeave += new EventHandler(Part_DragLeave);
			control.Click += new EventHandler(Part_Click);
			control.DoubleClick += new EventHandler(Part_DoubleClick);
			control.DragDrop += new DragEventHandler(Part_DragDrop);
			// A combo box also reports value changes, raised as ComboBoxValueChanged_Event with
			// the row and cell it sits in.
			if (control is ComboBox)
				((ComboBox)control).SelectedIndexChanged += new EventHandler(ComboBox_SelectedIndexChanged);
		}
		private void UnhookControl(Control control)
		{
			control.MouseDown -= new MouseEventHandler(Part_MouseDown);
			control.MouseUp -= new MouseEventHandler(Part_MouseUp);
			control.MouseMove -= new MouseEventHandler(Part_MouseMove);
			control.MouseEnter -= new EventHandler(Part_MouseEnter);
			control.MouseLeave -= new EventHandler(Part_MouseLeave);
			control.MouseHover -= new EventHandler(Part_MouseHover);
			control.DragEnter -= new DragEventHandler(Part_DragEnter);
			control.DragOver -= new DragEventHandler(Part_DragOver);
			control.DragLeave -= new EventHandler(Part_DragLeave);
			control.Click -= new EventHandler(Part_Click);
			control.DoubleClick -= new EventHandler(Part_DoubleClick);
			control.DragDrop -= new DragEventHandler(Part_DragDrop);
			if (control is ComboBox)
				((ComboBox)control).SelectedIndexChanged -= new EventHandler(ComboBox_SelectedIndexChanged);
		}

		/// <summary>
		/// The row, cell and element the control belongs to. Empty for the list's own background.
		/// </summary>
		internal OTTEventArgs GetOTTEventArgs(Control control)
		{
			OTTEventArgs ottEventArgs = new OTTEventArgs();
			Control rowPanel = null, subItemPanel = null, element = null;
			// Walks up to pnlItems while keeping the last three controls passed. The child of
			// pnlItems ends as rowPanel, the next one down as subItemPanel and the next as
			// element. A control nested deeper than an element resolves to the element that holds
			// it.
			while (control != null && control != pnlItems && control != this)
			{
				element = subItemPanel;
				subItemPanel = rowPanel;
				rowPanel = control;
				control = control.Parent;
			}
			// Anything outside pnlItems, and pnlItems itself, gives empty args.
			if (control != pnlItems || rowPanel == null)
				return ottEventArgs;
			for (int nI = 0; nI < m_Items.Count; nI++)
				if (m_Items[nI].Panel == rowPanel)
				{
					ottEventArgs.listViewItem = m_Items[nI];
					break;
				}
			// Each level is matched by reference in its collection; the first miss stops the
			// search and leaves the lower fields null.
			if (ottEventArgs.listViewItem == null || subItemPanel == null)
				return ottEventArgs;
			for (int nI = 0; nI < ottEventArgs.listViewItem.SubItems.Count; nI++)
				if (ottEventArgs.listViewItem.SubItems[nI].Panel == subItemPanel)
				{
					ottEventArgs.listViewSubItem = ottEventArgs.listViewItem.SubItems[nI];
					break;
				}
			if (ottEventArgs.listViewSubItem == null || element == null)
				return ottEventArgs;
			for (int nI = 0; nI < ottEventArgs.listViewSubItem.SubItemControls.Count; nI++)
				if (ottEventArgs.listViewSubItem.SubItemControls[nI].Control == element)
				{
					ottEventArgs.listViewSubItemControl = ottEventArgs.listViewSubItem.SubItemControls[nI];
					break;
				}
			return ottEventArgs;
		}

		/// <summary>
		/// The row under a point of this control's client area, and whether the point is in its
		/// lower half.
		/// </summary>
		internal ListViewItem ItemAt(Point pntClient, ref bool bDropAfter)
		{
			// The point moves into pnlItems coordinates by removing the header height and adding
			// the scroll offset; for example, y 50 with a 22 high header and an offset of 100
			// gives 128.
			int nY = pntClient.Y - ColumnsHeaderHeight + m_ViewablePoint.Y;
			ListViewItem lastVisible = null;
			for (int nI = 0; nI < m_Items.Count; nI++)
			{
				ListViewItem item = m_Items[nI];
				if (!item.Visible)
					continue;
				lastVisible = item;
				if (nY >= item.Panel.Top && nY < item.Panel.Bottom)
				{
					// The lower half means drop after; for a row from 120 to 140, y 130 and above
					// gives after.
					bDropAfter = nY >= item.Panel.Top + item.Panel.Height / 2;
					return item;
				}
			}
			// below the last row means after it
			bDropAfter = true;
			// A point above every visible row, or a list with no visible row, gives null with
			// bDropAfter already true.
			if (lastVisible != null && nY >= lastVisible.Panel.Bottom)
				return lastVisible;
			return null;
		}

		/// <summary>
		/// Converts the sender's mouse position to this control's coordinates through screen
		/// coordinates, so handlers get one coordinate space whatever part raised the event.
		/// </summary>
		private MouseEventArgs ToClient(object sender, MouseEventArgs e)
		{
			Point pnt = this.PointToClient(((Control)sender).PointToScreen(new Point(e.X, e.Y)));
			return new MouseEventArgs(e.Button, e.Clicks, pnt.X, pnt.Y, e.Delta);
		}

		private void Part_MouseDown(object sender, MouseEventArgs e)
		{
			OTTEventArgs ottEventArgs = GetOTTEventArgs((Control)sender);
			// Only a left press arms a drag; any press records the row and the point.
			m_bMouseIsDown = e.Button == MouseButtons.Left;
			// Screen coordinates are stored because Part_MouseMove compares screen positions,
			// which do not depend on which part reports the move.
			m_MouseDownPoint = Control.MousePosition;
			m_MouseDownItem = ottEventArgs.listViewItem;
			if (!(sender is ComboBox))
				this.Focus();
			// The selection changes before MouseDown is raised, so handlers already see the new
			// SelectedItem.
			SelectFromClick(ottEventArgs.listViewItem);
			if (MouseDown != null)
				MouseDown(sender, ToClient(sender, e), ottEventArgs);
		}
		private void Part_MouseUp(object sender, MouseEventArgs e)
		{
			m_bMouseIsDown = false;
			if (MouseUp != null)
				MouseUp(sender, ToClient(sender, e), GetOTTEventArgs((Control)sender));
		}
		private void Part_Click(object sender, EventArgs e)
		{
			bool bCancel = false;
			if (Click != null)
				Click(sender, e, GetOTTEventArgs((Control)sender), ref bCancel);
		}
		private void Part_DoubleClick(object sender, EventArgs e)
		{
			bool bCancel = false;
			if (DoubleClick != null)
				DoubleClick(sender, e, GetOTTEventArgs((Control)sender), ref bCancel);
		}
		private void Part_MouseEnter(object sender, EventArgs e)
		{
			// Entering any part of a row highlights that row; background parts pass null, which
			// only restores the previous row.
			PreSelect(GetOTTEventArgs((Control)sender).listViewItem);
		}
		/// <summary>
		/// The pre-selected row gets its colour back once the mouse is off the list.
		/// </summary>
		private void Part_MouseLeave(object sender, EventArgs e)
		{
			// Moving from a row into its own cell also raises MouseLeave, so the colour is
			// restored only when the cursor is outside the whole list.
			if (!this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition)))
				PreSelect(null);
		}
		private void Part_MouseHover(object sender, EventArgs e)
		{
			bool bCancel = false;
			OTTEventArgs ottEventArgs = GetOTTEventArgs((Control)sender);
			if (MouseHover != null)
				MouseHover(sender, e, ottEventArgs, ref bCancel);
			// A handler's cancel, or AltVisable being off, skips the tooltip.
			if (bCancel || !m_bAltVisable)
				return;
			string strAlt = "";
			// The element's Alt is preferred and an empty one falls back to the cell's; with
			// neither, the tooltip is left as it was.
			if (ottEventArgs.listViewSubItemControl != null && ottEventArgs.listViewSubItemControl.Alt != null)
				strAlt = ottEventArgs.listViewSubItemControl.Alt;
			if (strAlt.Length == 0 && ottEventArgs.listViewSubItem != null && ottEventArgs.listViewSubItem.Alt != null)
				strAlt = ottEventArgs.listViewSubItem.Alt;
			if (strAlt.Length > 0)
				m_ToolTip.SetToolTip((Control)sender, strAlt);
		}
		private void Part_MouseMove(object sender, MouseEventArgs e)
		{
			// A drag starts only from a left press on a row that allows dragging, and never inside
			// a DragBar's list.
			if (!m_bMouseIsDown || e.Button != MouseButtons.Left || m_MouseDownItem == null || !m_MouseDownItem.AllowDrag || m_bIsDragBarList)
				return;
			Size dragSize = SystemInformation.DragSize;
			Point pnt = Control.MousePosition;
			// The drag waits until the cursor has moved at least SystemInformation.DragSize on one
			// axis; for example, with a size of 4 by 4, a move of 3 right and 3 down does nothing.
			if (Math.Abs(pnt.X - m_MouseDownPoint.X) < dragSize.Width && Math.Abs(pnt.Y - m_MouseDownPoint.Y) < dragSize.Height)
				return;
			// Cleared before StartDrag, which blocks inside DoDragDrop, so moves reported during
			// or after the drag do not start another.
			m_bMouseIsDown = false;
			StartDrag(m_MouseDownItem);
		}
		private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (ComboBoxValueChanged_Event != null)
				ComboBoxValueChanged_Event((ComboBox)sender, GetOTTEventArgs((Control)sender));
		}
		#endregion

		#region Drag and drop
		/// <summary>
		/// Drags the row, showing it in the DragBar beside the mouse.
		/// </summary>
		private void StartDrag(ListViewItem item)
		{
			m_DraggingItem = item;
			try
			{
				if (m_bShowDragBar)
				{
					if (m_DragBar == null)
						m_DragBar = new DragBar();
					m_DragBar.LoadRow(item);
					// The bar sits 12 pixels right of and 4 below the cursor, the same offset
					// ListView_GiveFeedback keeps.
					m_DragBar.Location = new Point(Control.MousePosition.X + 12, Control.MousePosition.Y + 4);
				}
				// GiveFeedback fires repeatedly while dragging and moves the DragBar with the
				// cursor; it is attached for this drag only.
				this.GiveFeedback += new GiveFeedbackEventHandler(ListView_GiveFeedback);
				// The row itself is the drag data, which DragItemOf reads back by type. DoDragDrop
				// returns only when the drop ends or is cancelled, so the finally block runs after
				// the whole drag.
				DoDragDrop(item, DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Link);
			}
			finally
			{
				this.GiveFeedback -= new GiveFeedbackEventHandler(ListView_GiveFeedback);
				if (m_DragBar != null)
				{
					m_DragBar.LoadRow(null);
					m_DragBar.Hide();
				}
				m_DraggingItem = null;
				HideDropMarker();
			}
		}
		private void ListView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			if (m_DragBar != null && m_DragBar.Visible)
				m_DragBar.Location = new Point(Control.MousePosition.X + 12, Control.MousePosition.Y + 4);
		}

		/// <summary>
		/// Data that is not a row, such as files, gives null.
		/// </summary>
		private static ListViewItem DragItemOf(DragEventArgs e)
		{
			if (e.Data != null && e.Data.GetDataPresent(typeof(ListViewItem)))
				return (ListViewItem)e.Data.GetData(typeof(ListViewItem));
			return null;
		}

		private void Part_DragEnter(object sender, DragEventArgs e)
		{
			DragOverPart(sender, e);
		}
		private void Part_DragOver(object sender, DragEventArgs e)
		{
			DragOverPart(sender, e);
		}
		/// <summary>
		/// A row takes Move on its own list and Copy on another, anything else None; the
		/// DragEnter handlers (the tree view's) may then set another effect (a file), or cancel,
		/// which refuses the drop.
		/// </summary>
		private void DragOverPart(object sender, DragEventArgs e)
		{
			bool bCancel = false;
			ListViewItem dragItem = DragItemOf(e);
			OTTEventArgs ottEventArgs = GetOTTEventArgs((Control)sender);
			if (dragItem == null)
				e.Effect = DragDropEffects.None;
			else if (dragItem.listView == this)
				e.Effect = DragDropEffects.Move;
			else
				e.Effect = DragDropEffects.Copy;
			// e is passed by reference, so the handler can replace the event args as well as set
			// Effect.
			if (DragEnter_Internal != null)
				DragEnter_Internal(sender, ref e, dragItem, ottEventArgs, ref bCancel);
			if (bCancel)
				e.Effect = DragDropEffects.None;
			// The marker follows the cursor only while a row is dragged and the drop is accepted;
			// files and refused drops hide it.
			if (dragItem != null && e.Effect != DragDropEffects.None)
				ShowDropMarkerAt(dragItem, this.PointToClient(new Point(e.X, e.Y)));
			else
				HideDropMarker();
		}
		private void Part_DragLeave(object sender, EventArgs e)
		{
			// As with MouseLeave, moving from one part to another inside the list keeps the
			// marker.
			if (!this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition)))
				HideDropMarker();
		}
		/// <summary>
		/// Raises DragDrop; unless a handler cancels, a row of this list dropped on it is moved
		/// before or after the row under the mouse (BeforeItemMove may cancel), then
		/// AfterItemMoved and RowDragDrop_Event.
		/// </summary>
		private void Part_DragDrop(object sender, DragEventArgs e)
		{
			bool bCancel = false;
			bool bDropAfter = false;
			ListViewItem dragItem = DragItemOf(e);
			// The marker is hidden first, so it is gone even when a handler cancels.
			HideDropMarker();
			OTTEventArgs ottEventArgs = GetOTTEventArgs((Control)sender);
			Point pntClient = this.PointToClient(new Point(e.X, e.Y));
			// The target row and side come from the drop point, not from the control that raised
			// the event.
			ListViewItem toItem = ItemAt(pntClient, ref bDropAfter);
			if (DragDrop != null)
				DragDrop(sender, ref e, dragItem, ottEventArgs, ref bCancel);
			// Only rows of this list are moved here; a row from another list is left to the
			// DragDrop handlers.
			if (bCancel || dragItem == null || dragItem.listView != this)
				return;
			// Dropping a row on itself, where there is no row, or on a list shown as invalid stops
			// here, and AfterItemMoved and RowDragDrop_Event are not raised.
			if (toItem == null || toItem == dragItem || m_bShowAsInvalidDropZone)
				return;
			if (BeforeItemMove != null)
				BeforeItemMove(this, e, dragItem, toItem, bDropAfter, ref bCancel);
			if (bCancel)
				return;
			MoveItem(dragItem, toItem, bDropAfter);
			if (AfterItemMoved != null)
				AfterItemMoved(this, e, dragItem);
			if (RowDragDrop_Event != null)
				RowDragDrop_Event();
		}

		/// <summary>
		/// Puts the row before or after another row of this list, keeping its selection.
		/// </summary>
		internal void MoveItem(ListViewItem item, ListViewItem toItem, bool bDropAfter)
		{
			bool bSelected = item.Selected;
			m_Items.Remove(item);
			// The target index is read after the row is removed, so it is right whether the row
			// came from above or below. For example, moving row 1 after row 4 removes it, row 4
			// becomes index 3, and the row is inserted at 4.
			int nIndex = toItem.Index + (bDropAfter ? 1 : 0);
			m_Items.Insert(nIndex, item);
			// A row that was selected goes back through the setter. Unless it is still the primary
			// selected row, this unselects the others when rows are not being added to the
			// selection.
			if (bSelected)
				SelectedItem = item;
		}

		/// <summary>
		/// The drop marker: a line at the top or bottom edge of the row under the mouse with an
		/// arrow at each end, in the invalid colours when the drop is refused.
		/// </summary>
		private void ShowDropMarkerAt(ListViewItem dragItem, Point pntClient)
		{
			bool bDropAfter = false;
			bool bValidDrop = !m_bShowAsInvalidDropZone;
			ListViewItem toItem = ItemAt(pntClient, ref bDropAfter);
			if (!m_bShowDropMarker || toItem == null)
			{
				HideDropMarker();
				return;
			}
			Rectangle bounds = toItem.Panel.Bounds;
			// Moves the line from pnlItems coordinates to this control's, the reverse of ItemAt;
			// for example, a row ending at 140 with a 22 high header and an offset of 100 puts the
			// line at 62.
			int nY = (bDropAfter ? bounds.Bottom : bounds.Top) + ColumnsHeaderHeight - m_ViewablePoint.Y;
			int nLeftArrowX = MarkersWidth;
			// The right end is the row content's right edge, at least 8, less the horizontal
			// scroll.
			int nRightArrowX = MarkersWidth + Math.Max(RowContentWidth(toItem), 8) - m_ViewablePoint.X;
			if (BeforeDropMarkMove_Internal != null)
				BeforeDropMarkMove_Internal(toItem, dragItem, bDropAfter, pntClient, ref nY, ref nLeftArrowX, ref nRightArrowX, ref bValidDrop);
			pnlDropMarker.BackColor = bValidDrop ? m_DropMarkerColor : m_DropMarkerInvalidColor;
			pnlDropLeftArrow.BackColor = pnlDropRightArrow.BackColor = bValidDrop ? m_DropMarkerArrowsColor : m_DropMarkerArrowsInvalidColor;
			// The line is 2 pixels high, centred on nY, and at least 1 wide even if a handler puts
			// the right end left of the left one.
			pnlDropMarker.Bounds = new Rectangle(nLeftArrowX, nY - 1, Math.Max(1, nRightArrowX - nLeftArrowX), 2);
			// The left arrow sits just before the line's start and the right arrow just after its
			// end, each centred vertically on nY.
			pnlDropLeftArrow.Location = new Point(nLeftArrowX - pnlDropLeftArrow.Width, nY - pnlDropLeftArrow.Height / 2);
			pnlDropRightArrow.Location = new Point(nRightArrowX, nY - pnlDropRightArrow.Height / 2);
			pnlDropMarker.Visible = pnlDropLeftArrow.Visible = pnlDropRightArrow.Visible = true;
			// Brought to the front on every show, so the marker is drawn over the viewport and the
			// other parts.
			pnlDropMarker.BringToFront();
			pnlDropLeftArrow.BringToFront();
			pnlDropRightArrow.BringToFront();
		}
		private void HideDropMarker()
		{
			pnlDropMarker.Visible = pnlDropLeftArrow.Visible = pnlDropRightArrow.Visible = false;
		}
		#endregion

		/// <summary>
		/// The DragBar is never added to this control's Controls, so it is disposed here
		/// explicitly, together with the tooltip.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_DragBar != null)
					m_DragBar.Dispose();
				m_ToolTip.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
