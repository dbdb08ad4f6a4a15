/*
 * Ties one tree-view node to its XML node, action, script manager and description. It keeps a
 * private list of ReturnStruct results and exposes only the last one. Setting Breakpoint or
 * Optional pushes the change to the attached tree node's marker image or text. SetDefaults, run by
 * the constructor, clears the list and seeds it with one fresh ReturnStruct.
 */
using System;

namespace WebAutomationReferences
{
    /// <summary>
    /// Summary description for TreeViewStruct.
    /// </summary>
    public class TreeViewStruct
    {
        #region MemberVariables
        private object m_ObjTag = null;
        private System.Xml.XmlNode m_XmlNode = null;
        private ActionC m_ActionC = null;
        private bool m_bBreakPoint = false;
        private ElroLor.CalriRen.TreeNode m_treeNode = null;
        private string m_strDescription = null;
        private ScriptMgr m_MyScriptMgr = null;
        private System.Collections.ArrayList m_ReturnStructArray = new System.Collections.ArrayList();
        public Globals.NodeType nodeType = Globals.NodeType.Nothing;

        #endregion //MemberVariables
        public TreeViewStruct()
        {
            SetDefaults();
        }

        #region Properties

        public string XPath
        {
            get { return Common.XmlHelper.CreateXPath(this.xmlNode) + "/"; }
        }
        public ElroLor.CalriRen.TreeNode treeNode
        {
            get { return m_treeNode; }
            set { m_treeNode = value; }
        }
        public ActionC actionC
        {
            get { return m_ActionC; }
            set { m_ActionC = value; }
        }
        public ScriptMgr scriptMgr
        {
            get { return m_MyScriptMgr; }
            set { m_MyScriptMgr = value; }
        }
        public System.Xml.XmlNode xmlNode
        {
            get { return m_XmlNode; }
            set { m_XmlNode = value; }
        }
        public object Tag
        {
            get { return m_ObjTag; }
            set { m_ObjTag = value; }
        }
        public string Description
        {
            get { return m_strDescription; }
            // The value passes through Common.Parser.GoodString before it is stored, so the getter
            // may not return exactly what was assigned.
            set { m_strDescription = Common.Parser.GoodString(value); }
        }

        public bool Breakpoint
        {
            get { return m_bBreakPoint; }
            set
            {
                // Assigning the current value again does nothing, so the marker image is touched
                // only on a real change.
                if (m_bBreakPoint != value)
                {
                    m_bBreakPoint = value;
                    if (treeNode != null)
                    {
                        if (m_bBreakPoint)
                            treeNode.MarkerImage = ElroLor.TelnoTro.MarkerImages.RedPoint;
                        else
                            treeNode.MarkerImage = ElroLor.TelnoTro.MarkerImages.None;
                    }
                }
            }
        }
        public bool Optional
        {
            get { if (actionC == null) return false; else return actionC.Optional; }
            set
            {
                // Without an action there is nowhere to store the flag, so it is dropped and the
                // getter keeps returning false.
                if (actionC == null) return;
                actionC.Optional = value;//Setting Optional information to Action
                // The title is rebuilt after the flag changes, and the tree node text is then
                // copied from it.
                actionC.UpdateGenericTitle();
                if (treeNode != null)
                    treeNode.Text = actionC.Title;
            }
        }
        #endregion
        #region Functions
        public void SetDefaults()
        {
            xmlNode = null;
            Description = "";
            // Because the Breakpoint setter ignores unchanged values, this clears the marker only
            // when a breakpoint was set. treeNode, actionC and Tag are not reset here.
            Breakpoint = false;
            m_MyScriptMgr = null;
            nodeType = Globals.NodeType.Nothing;
            if (m_ReturnStructArray.Count > 0)
                m_ReturnStructArray.Clear();
            m_ReturnStructArray.Add(new ReturnStruct());
        }
        public ReturnStruct LastReturnStruct
        {
            // Only SetDefaults changes the list, and it always leaves one entry, so the index is
            // at least zero.
            get { return (ReturnStruct)m_ReturnStructArray[m_ReturnStructArray.Count - 1]; }

        }
        #endregion //Functions
    }
}
