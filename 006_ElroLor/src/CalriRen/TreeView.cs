using System; using System.Drawing; using System.Windows.Forms; using System.Xml;
using ElroLor.TelnoTro;
namespace ElroLor.CalriRen {
public struct SystemCursors { int v; public static implicit operator SystemCursors(int i){SystemCursors s; s.v=i; return s;} public static implicit operator int(SystemCursors s){return s.v;} }
public class TreeView : System.Windows.Forms.UserControl {
  public ElroLor.TelnoTro.ListView Tree { get; } = new ElroLor.TelnoTro.ListView();
  public NodesCollection Nodes { get; } = new NodesCollection();
  public TreeNode SelectedNode { get; set; }
  public TreeNode[] SelectedNodes {get{return null;}}
  public TreeNode[] AllNodes {get{return null;}}
  protected internal bool m_bNodeIsMoving;
  public string PathSeperator { get; set; }
  public int ColumnsHeaderHeight { get{return 0;} }
  public int MarkersWidth { get{return 0;} }
  public bool FullRowSelect { get; set; }
  public Color DefaultSelectedColor { get; set; }
  public new Color DefaultBackColor { get; set; }
  public new Font DefaultFont { get; set; }
  public Color PreSelectColor { get; set; }
  public bool AltVisable { get; set; }
  public bool Selectable { get; set; }
  public bool ShowAsInvalidDropZone { get; set; }
  public bool ShowMarkersColumn { get; set; }
  public bool ShowDropMarker { get; set; }
  public SystemCursors DropMarker { get; set; }
  public SystemCursors DropMarkerLeftArrow { get; set; }
  public SystemCursors DropMarkerRightArrow { get; set; }
  public Color DropMarkerColor { get; set; }
  public Color DropMarkerInvalidColor { get; set; }
  public Color DropMarkerArrowsColor { get; set; }
  public Color DropMarkerArrowsInvalidColor { get; set; }
  public void AddStyle(string name, Color fore, Color back, Font font, Cursor cursor) {}
  public void ExpandAll() {}
  public void ClearAllSelected() {}
  public void RefreshTreeNode(ElroLor.TelnoTro.ListView lv, TreeNode n) {}
  public void NodeRemoved(TreeNode n) {}
  public bool MoveTreeNode(TreeNode from, TreeNode to, bool after, bool asChild) { return false; }
  public static bool DropAfter(Point p, TreeNode n) { return false; }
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
}}
