using System; using System.Drawing; using System.Windows.Forms; using System.Xml;
namespace ElroLor.TelnoTro {
public struct SystemCursors { int v; public static implicit operator SystemCursors(int i){SystemCursors s; s.v=i; return s;} public static implicit operator int(SystemCursors s){return s.v;} }
public class ListView : System.Windows.Forms.UserControl {
  public ListView() : this(false) {} public ListView(bool b) { Items = new ItemCollection(this); Columns = new ColumnHeaderCollection(this); }
  public ItemCollection Items { get; } public ColumnHeaderCollection Columns { get; }
  public ListViewItem SelectedItem { get; set; }
  public int SelectedIndex { get; set; }
  public event EventHandler SelectedIndexChanged;
  public System.Windows.Forms.Panel Panel { get{return null;} }
  public System.Windows.Forms.Panel pnlColumnHeader;
  public int ColumnsHeaderHeight { get{return 0;} }
  public int MarkersWidth { get{return 0;} }
  public Point ViewablePoint { get; set; }
  public Size ViewableSize { get{return Size.Empty;} }
  public Rectangle ViewableArea { get{return Rectangle.Empty;} }
  public HScrollBar hScrollBar;
  public bool FullRowSelect { get; set; }
  public Color DefaultSelectedColor { get; set; }
  public new Color DefaultBackColor { get; set; }
  public new Font DefaultFont { get; set; }
  public Color PreSelectColor { get; set; }
  public bool AltVisable { get; set; }
  public bool MouseOverPreSelect { get; set; }
  public bool MultiSelect { get; set; }
  public bool Selectable { get; set; }
  public bool ShowAsInvalidDropZone { get; set; }
  public bool ShowColumnHeader { get; set; }
  public bool ShowMarkersColumn { get; set; }
  public bool ShowDragBar { get; set; }
  public bool ShowDropMarker { get; set; }
  public bool ScrollBars { get; set; }
  public ImageList SmallImageList { get; set; }
  public SystemCursors DropMarker { get; set; }
  public SystemCursors DropMarkerLeftArrow { get; set; }
  public SystemCursors DropMarkerRightArrow { get; set; }
  public Color DropMarkerColor { get; set; }
  public Color DropMarkerInvalidColor { get; set; }
  public Color DropMarkerArrowsColor { get; set; }
  public Color DropMarkerArrowsInvalidColor { get; set; }
  public void AddStyle(string name, Color fore, Color back, Font font, Cursor cursor) {}
  public StyleStruct FindStyle(XmlNode node) { return new StyleStruct(); }
  public void AddIMG(string name, Image img) {}
  public bool LookupIMG(string name, ref IMGStruct img) { return false; }
  public void AddControl(System.Windows.Forms.Panel p, object c) {}
  public void RefreshHeightCalc() {}
  public void RefreshRowLocation(int i) {}
  public void ResetColmnsFillerButton() {}
  public void RemoveItem(int i) {}
  public void RemoveAll() {}
  public void ClearAllSelected() {}
  public event AfterItemAdd_EventHandler AfterItemAdd;
  public event AfterItemRemove_EventHandler AfterItemRemove;
  public event AfterItemMove_EventHandler AfterItemMoved;
  public event AfterItemRefresh_EventHandler AfterItemRefresh_Event;
  public event BeforeItemMove_EventHandler BeforeItemMove;
  public event BeforeItemPreSelect_EventHandler BeforeItemPreSelect;
  public event ComboBoxValueChanged_EventHandler ComboBoxValueChanged_Event;
  public event RowDragDrop_EventHandler RowDragDrop_Event;
  public new event Click_EventHandler Click;
  public new event DoubleClick_EventHandler DoubleClick;
  public new event MouseDown_EventHandler MouseDown;
  public new event MouseUp_EventHandler MouseUp;
  public new event MouseHover_EventHandler MouseHover;
  public new event DragDrop_EventHandler DragDrop;
}}