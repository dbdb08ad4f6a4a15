/*
 * Mirrors script documents held by ScriptMgr instances into a tree control. The tree holds a title
 * node at the root, then section nodes, action and comment nodes, and scriptlet nodes whose own
 * script managers load their sections beneath them. Each node's Tag holds a TreeViewStruct that
 * links the node to its script manager, its XML node and its node type; the Create/Load helpers
 * build that struct before AddTreeNode or InsertTreeNode attach the node on the control's thread.
 * RefreshTreeView rebuilds everything by clearing the tree, adding the title node and then
 * recursing through LoadSection. The active node and the active section are kept in fields, and
 * MoveToNextNode steps the active node through the tree, returning to a ForEach or WHILE ancestor
 * when a loop body ends.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

using ElroLor.CalriRen;
using ElroLor.TelnoTro;
using WebAutomationReferences;
using Common;

// các lệnh TreeView
namespace TreeViewMgr
{
	/// <summary>
	/// Summary description for TreeViewMgr.
	/// </summary>
	public class TreeViewMgr
	{
		/// <summary>
		/// Tree control this manager fills; the navigation and insert code casts every node's Tag
		/// to TreeViewStruct, so nodes added here carry one.
		/// </summary>
		ElroLor.CalriRen.TreeView m_myTreeView;
		/// <summary>
		/// Filled by ParametersChanged as a single item whose subitems are the script's parameters.
		/// </summary>
		ElroLor.TelnoTro.ListView m_ParametersListView;
		public ElroLor.CalriRen.TreeView ManagedTreeView { get {return m_myTreeView;} }
		/// <summary>
		/// After RefreshTreeView this is the script title node created by UpdateScriptTitle; it is
		/// null on an empty tree.
		/// </summary>
		public ElroLor.CalriRen.TreeNode TopTreeNode { get { if (m_myTreeView.Nodes.Count == 0) return null; else return m_myTreeView.Nodes[0] ; } }
		/// <summary>
		/// Looks only one level deep: the last child of the first root node, the root itself when
		/// it has no children, or null on an empty tree. AddAction(scriptMgr, xpath) falls back to
		/// it as the parent section.
		/// </summary>
		public ElroLor.CalriRen.TreeNode LastTreeNode { 
			get {
				if (m_myTreeView.Nodes.Count == 0) return null; 
				else if (!m_myTreeView.Nodes[0].HasChildren) return m_myTreeView.Nodes[0];
				else return m_myTreeView.Nodes[0].LastNode;
			}
		}

		/// <summary>
		/// Default parent used by AddSection(scriptMgr, title) and AddAction(scriptMgr, xpath);
		/// AddSection and InsertSection set it to the section they create.
		/// </summary>
		ElroLor.CalriRen.TreeNode m_myActiveSectionTreeNode = null;
		public ElroLor.CalriRen.TreeNode ActiveSectionTreeNode { 
			get {
				// if activetreenode.index = -1 then
				// return a nothing
				if (m_myActiveSectionTreeNode != null && m_myActiveSectionTreeNode.Index == -1) m_myActiveSectionTreeNode = null;
				return m_myActiveSectionTreeNode;
			} 
			// Stores any node without checks; the getter is what drops a node that has since left
			// the tree.
			set {m_myActiveSectionTreeNode = value;}
		}

		/// <summary>
		/// Current position for MoveToNextNode, read and written only through the property so that
		/// detached nodes read as null.
		/// </summary>
		ElroLor.CalriRen.TreeNode m_ActiveTreeNode = null;
		public ElroLor.CalriRen.TreeNode ActiveTreeNode { 
			get { 
				// if activetreenode.index = -1 then
				// return a nothing
				if (m_ActiveTreeNode != null && m_ActiveTreeNode.Index == -1) m_ActiveTreeNode = null;

				return m_ActiveTreeNode; 
			} 
			// The field is replaced before the old node is refreshed, so the old node redraws
			// after it has stopped being the active node; the new node is then redrawn and
			// scrolled into view.
			set { 
				// e is the old active treenode.  m_ActiveTreeNode is the current (new) active one
				ElroLor.CalriRen.TreeNode e = m_ActiveTreeNode;
                
                // Set new active node...
                m_ActiveTreeNode = value;

                if (e!= null) 
					e.Refresh();

				if (m_ActiveTreeNode != null) 
				{
					try 
					{
						// avoid an unhandled exception under some circumstances (timing issue)
						m_ActiveTreeNode.Refresh();	
						m_ActiveTreeNode.EnsureVisible();	
					}
					catch ( Exception ) { }
				}

				// The whole control is repainted last, after both nodes have been refreshed.
				if (m_myTreeView!= null) 
					m_myTreeView.Refresh();
			} 
		}

		/// <summary>
		/// Root index of the title node, or -1 when there is none yet; UpdateScriptTitle creates
		/// the node only while this is -1, and ClearTreeView resets it because clearing removes
		/// that node.
		/// </summary>
		int m_nScriptTitleNode = -1;

		#region Constructor
		/// <summary>
		/// Subscribes to the global script manager's change events, so
		/// Globals.g_GlobalRefs.g_ScriptMgr must exist before this runs; the handlers stay attached
		/// to that manager instance.
		/// </summary>
		public TreeViewMgr(ElroLor.CalriRen.TreeView CalriRen, ElroLor.TelnoTro.ListView ParameterListView, ElroLor.TelnoTro.ListView GlobalListView)
		{
			m_myTreeView = CalriRen;
			m_ParametersListView = ParameterListView;
			WebAutomationReferences.Globals.g_GlobalRefs.g_ScriptMgr.ParametersChanged_Event += new ParametersChanged_EventHandler(this.RefreshParameters);
			WebAutomationReferences.Globals.g_GlobalRefs.g_ScriptMgr.ScriptLevelVarHasChanged_Event += new ScriptLevelVarHasChanged_EventHandler(RefreshScriptVar);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Puts the active node on the title node, or on null when the tree is empty.
		/// </summary>
		public void SetActiveNode()
		{
			this.ActiveTreeNode = this.TopTreeNode;
		}

		/// <summary>
		/// Skips the active node's children and moves to its next sibling or to an ancestor's.
		/// </summary>
		public void MoveToNextSiblingNode()
		{
			MoveToNextNode(true);
		}
		/// <summary>
		/// Moves into the active node's first child when it has one.
		/// </summary>
		public void MoveToNextNode()
		{
			MoveToNextNode(false);
		}
		/// <summary>
		/// Depth-first step. It goes to the first child unless bNextSibling is set, otherwise to
		/// the next sibling, otherwise it climbs. For example, after the last action inside a
		/// ForEach action, the climb reaches the ForEach node and makes it active again; under a
		/// plain section, the climb instead moves to the section's next sibling.
		/// </summary>
		public void MoveToNextNode(bool bNextSibling)
		{
			ElroLor.CalriRen.TreeNode temp = null;
			TreeViewStruct tvStruct;

			// The getter returns null for a node removed from the tree, so a stale position ends
			// the walk here.
			if (this.ActiveTreeNode == null) return;

			if (!bNextSibling && this.ActiveTreeNode.FirstNode != null)
				this.ActiveTreeNode = this.ActiveTreeNode.FirstNode;
			else if (this.ActiveTreeNode.NextNode != null)
				this.ActiveTreeNode = this.ActiveTreeNode.NextNode;
			else 
			{
				// Climbs one ancestor at a time; each ancestor is either the loop to return to or
				// the source of the next sibling.
				temp = this.ActiveTreeNode.Parent;
				while (temp != null)
				{
					FunctionC funcNonFlowControl = null;

					// Every ancestor, the title node included, must carry a TreeViewStruct for
					// this cast and the lookups below.
					tvStruct = (TreeViewStruct) temp.Tag;
					Debug.Assert(tvStruct != null, "You should not be here");
					
					// The ActionC is built on first need and cached in the struct, so later climbs
					// through the same node reuse it.
					if (tvStruct.actionC == null)
						tvStruct.actionC = new ActionC(tvStruct.scriptMgr, tvStruct.xmlNode);

					// Only the first function whose FunctionType is "None" decides whether this
					// ancestor is a loop.
					for (int ii = 0; ii < tvStruct.actionC.Functions.Count; ii++)
						if (tvStruct.actionC.Functions[ii].FunctionType == "None")
						{
							funcNonFlowControl = tvStruct.actionC.Functions[ii];
							break;
						}

					// A loop ancestor becomes active itself rather than its sibling, so the loop
					// header is reached again after its body.
					if (funcNonFlowControl != null)
						if (funcNonFlowControl.FunctionName == WebAutomationReferences.Globals.BuiltInFunctions.ForEach.FunctionName || funcNonFlowControl.FunctionName == WebAutomationReferences.Globals.BuiltInFunctions.WHILE.FunctionName)
						{
							this.ActiveTreeNode = temp;
							return;
						}

					// Neither a loop nor the last child: continue at the ancestor's next sibling.
					if (temp.NextNode != null)
					{
						this.ActiveTreeNode = temp.NextNode;
						return;
					}
					temp = temp.Parent;
				}
				// No ancestor had a next sibling or a loop, so the walk has reached its end.
				this.ActiveTreeNode = null;
			}
		}


		/// <summary>
		/// The active node is cleared before the nodes are removed; the title index is reset so
		/// that the next UpdateScriptTitle adds a fresh node.
		/// </summary>
		public void ClearTreeView()
		{
			this.ActiveTreeNode = null;
			m_nScriptTitleNode = -1;
			m_myTreeView.Nodes.Clear();
		}

		/// <summary>
		/// The title node must exist before LoadSection so that TopTreeNode gives it a parent. The
		/// empty XPath asks for the global script's top-level sections, and the result is whatever
		/// LoadSection returns.
		/// </summary>
		public bool RefreshTreeView()
		{
			this.ClearTreeView();
			this.UpdateScriptTitle();
			return LoadSection(WebAutomationReferences.Globals.g_GlobalRefs.g_ScriptMgr, this.TopTreeNode, "");
		}
		/// <summary>
		/// For each section found under strSectionXPath, this adds a section node under treeNode
		/// and then walks that section's child XML nodes. An Action recurses with its own XPath, so
		/// sections nested in actions load beneath it. A Comment becomes a Comment-typed action
		/// node. A Scriptlet loads its own file and recurses with the scriptlet's manager. Every
		/// path shown returns true.
		/// </summary>
		public bool LoadSection(WebAutomationReferences.ScriptMgr myScriptMgr, ElroLor.CalriRen.TreeNode treeNode, string strSectionXPath)
		{
			string strScriptXPath = "", strSectionTitle;
			ElroLor.CalriRen.TreeNode tnSection, tnAction, tnScriptlet;
			int nIndex = 0;

			// FindSection sets CurSectionXPath for the match at position nIndex; the loop ends at
			// the first index with no match.
			while (myScriptMgr.FindSection(strSectionXPath, nIndex))
			{
				// Attempt to load the Section with the current XPath
				tnSection = this.LoadTreeNodeSection(myScriptMgr, treeNode, myScriptMgr.CurSectionXPath);
					
				// A section without a title gives null; its children are skipped, but the loop
				// still moves on to the next section.
				if (tnSection != null)
				{
					// FindNextNode takes nNodeIndex by ref and may move it forward, and the for
					// statement then adds one more, so the scan resumes after the node just
					// returned.
					for (int nNodeIndex = 0; ; nNodeIndex++)
					{
						System.Xml.XmlNode xmlActionOrScriptletNode = myScriptMgr.FindNextNode(myScriptMgr.CurSectionXPath, ref nNodeIndex);
						if (xmlActionOrScriptletNode == null) break;

						string strName = xmlActionOrScriptletNode.Name;
						switch (String.Intern(strName))
						{
							case "Action":	
								// Attempt to load the Action with the current XPath
								myScriptMgr.CurActionXPath = XmlHelper.CreateXPath(xmlActionOrScriptletNode, "Script");
								tnAction = AddAction(myScriptMgr, tnSection, myScriptMgr.CurActionXPath);
								// A missing AllowDrag attribute lets the node be dragged.
								tnAction.AllowDrag = myScriptMgr.xmlMgr.GetAttributeValue(xmlActionOrScriptletNode, "AllowDrag", true);
								// Lets store a true copy of the current section so that we can properly navigate the 
								//  data once we recurse back out of loadsection.  (we change this value while processing each action in 
								//  a Section.
								// store the recursive section xpath value
								strScriptXPath = myScriptMgr.CurSectionXPath;
								// Recurse into LoadTreeSection for the Action 
								LoadSection(myScriptMgr, tnAction, myScriptMgr.CurActionXPath);
								// reset the section for the next processed Action
								myScriptMgr.CurSectionXPath = strScriptXPath;
								break;

							// Comments are added like actions but are retyped and not recursed
							// into, so nothing loads beneath them.
							case "Comment" :	
								// Attempt to load the Action with a Comment with the current XPath
								myScriptMgr.CurActionXPath = XmlHelper.CreateXPath(xmlActionOrScriptletNode, "Script");
								tnAction = AddAction(myScriptMgr, tnSection, myScriptMgr.CurActionXPath);
								((TreeViewStruct) tnAction.Tag).nodeType = Globals.NodeType.Comment;
								break;

							case "Scriptlet":	
								strSectionTitle = "";

								ScriptletC scriptletC = new ScriptletC();
								// On failure, a comment-typed placeholder showing the file name
								// takes the scriptlet's place, and the break leaves its contents
								// unloaded.
								if (!scriptletC.LoadScriptlet(myScriptMgr, xmlActionOrScriptletNode))
								{
									MessageBox.Show("Had a problem loading scriptlet '" + scriptletC.scriptMgr.Filename + "'", "Ixmerio Functional Tester", MessageBoxButtons.OK, MessageBoxIcon.Hand);
									
									myScriptMgr.CurActionXPath = XmlHelper.CreateXPath(xmlActionOrScriptletNode, "Script");
									tnAction = AddAction(myScriptMgr, tnSection, myScriptMgr.CurActionXPath);
									tnAction.Text = "<Font Style=\"ErrorComment\">Could not load scriptlet:</Font> '" + scriptletC.scriptMgr.Filename + "'"; 
									((TreeViewStruct) tnAction.Tag).nodeType = Globals.NodeType.Comment;
									break;
								}

								// Edits made inside the scriptlet's own document are reported to
								// the main window's need-to-save handler.
								scriptletC.scriptMgr.xmlMgr.NeedToSaveChanged_Event += new XmlMgr.NeedToSaveChanged_EventHandler(FunctionalTester.Globals.g_WebAutomation.NeedToSaveChanged);
								// add the scriptlet node to the tree as a visual element
								tnScriptlet = AddScriptlet(scriptletC, myScriptMgr, tnSection, XmlHelper.CreateXPath(xmlActionOrScriptletNode, "Script") + "/");

								// get the scripte title
								strSectionTitle = scriptletC.Title ;

								// if there is a difference between the text of the treenode and the title in the doc... then
								if (strSectionTitle != tnScriptlet.Text)
								{
									myScriptMgr.SetTitle(xmlActionOrScriptletNode, "", strSectionTitle);
									tnScriptlet.Text = strSectionTitle;
								}

								// load the tree structure of the scriptlet
								this.LoadSection(scriptletC.scriptMgr, tnScriptlet, "");
								break;
							default	: break;
						}
					}
				}
				// Moves on to the next section under the same XPath.
				++nIndex;
			}
			return true;
		}
		
		/// <summary>
		/// Creates the title node on the first call after a clear, and afterwards only renames it.
		/// On creation an empty title is displayed as "Title not found", while Description keeps
		/// the empty string because it was set before that fallback. The rename path applies no
		/// such fallback.
		/// </summary>
		public void UpdateScriptTitle()
		{
			string strScriptTitle = "";
			Globals.g_GlobalRefs.g_ScriptMgr.GetScriptTitle(ref strScriptTitle);

			if (m_nScriptTitleNode == -1) 
			{
				TreeViewStruct tvStruct = new TreeViewStruct();
					
				tvStruct.nodeType = Globals.NodeType.ScriptTitle;
				tvStruct.Description = strScriptTitle;
				tvStruct.scriptMgr = Globals.g_GlobalRefs.g_ScriptMgr;
				tvStruct.xmlNode = tvStruct.scriptMgr.xmlMgr.TopXmlNode;
				Globals.g_GlobalRefs.g_ScriptMgr.GetScriptTitle(ref strScriptTitle);

				if (strScriptTitle.Length == 0) strScriptTitle = "Title not found";
				tvStruct.treeNode = m_myTreeView.Nodes.Add(strScriptTitle);
				tvStruct.treeNode.Tag = tvStruct;

				// When the node is added to a freshly cleared tree this is 0, which keeps
				// TopTreeNode and this index on the same node.
				m_nScriptTitleNode = tvStruct.treeNode.Index;
			}
			else 
			{
				m_myTreeView.Nodes[m_nScriptTitleNode].Text = strScriptTitle;
				((TreeViewStruct) m_myTreeView.Nodes[m_nScriptTitleNode].Tag).Description = strScriptTitle;
			}
		}

		/// <summary>
		/// A section or title node receives the new section through the script manager and
		/// InsertSection. For any other node, the section is created next to the node's parent
		/// section, and the children from the end back to treeNode are moved into it. For example,
		/// with children A, B, C, D and treeNode B, the loop moves D, C and then B, three moves in
		/// all.
		/// </summary>
		public ElroLor.CalriRen.TreeNode InsertNewSection(ElroLor.CalriRen.TreeNode treeNode)
		{
			string strXPath;
			bool bMore = false;
			ElroLor.CalriRen.TreeNode tnSection = null;
			TreeViewStruct tvStruct = (TreeViewStruct) treeNode.Tag;
			TreeViewStruct tvStructUsed;

			// The node whose struct decides where the XML section is created: the node itself for
			// a section or the title, its parent section otherwise.
			if (tvStruct.nodeType == Globals.NodeType.Section || tvStruct.nodeType == Globals.NodeType.ScriptTitle) 
				tvStructUsed = tvStruct;
			else 
				tvStructUsed = (TreeViewStruct) treeNode.Parent.Tag;

			strXPath = tvStructUsed.scriptMgr.InsertNewSection(tvStructUsed, WebAutomationReferences.Globals.DefaultStrings.Section, true);
			// Goes through the global TreeViewMgr instance; InsertSection adds the section as a
			// child of a title or scriptlet node, and after the given section otherwise.
			tnSection = FunctionalTester.Globals.g_TreeViewMgr.InsertSection(tvStructUsed.scriptMgr, tvStructUsed.treeNode, strXPath, true);

			// if (node is not a section) then move the rest of the rest to the new section
			if (tvStruct.nodeType != Globals.NodeType.Section && tvStruct.nodeType != Globals.NodeType.ScriptTitle) 
			do 
			{
				// Read before the move: the loop ends once treeNode itself has been moved, which
				// relies on the struct's treeNode pointing back at treeNode.
				bMore = (treeNode != tvStruct.treeNode.Parent.LastNode);
				if (!m_myTreeView.MoveTreeNode(tvStruct.treeNode.Parent.LastNode, tnSection, true, true)) 
				{
					// A failed move stops the loop, leaving the remaining children where they
					// were.
					Debug.Assert(false, "Had a problem moving tree node");
					break;
				}
			} while (bMore);

			return tnSection;
		}
		/// <summary>
		/// With no active section, the new section goes under the first root node; otherwise it
		/// becomes a sibling of the active section by using that section's parent.
		/// </summary>
		public ElroLor.CalriRen.TreeNode AddSection(WebAutomationReferences.ScriptMgr myScriptMgr, string strTitle)
		{
			if (this.ActiveSectionTreeNode == null)
				return this.AddSection(myScriptMgr, m_myTreeView.Nodes[0], strTitle);
			else
				return this.AddSection(myScriptMgr, this.ActiveSectionTreeNode.Parent, strTitle);
		}
		public ElroLor.CalriRen.TreeNode AddSection(WebAutomationReferences.ScriptMgr myScriptMgr, ElroLor.CalriRen.TreeNode ParentTreeNode)
		{
			return this.AddSection(myScriptMgr, ParentTreeNode, WebAutomationReferences.Globals.DefaultStrings.Section);
		}
		/// <summary>
		/// The XML section is created and titled before the tree node is built from it. The method
		/// returns null for a missing parent or Tag, or when the new section yields no title.
		/// Exceptions are shown, and whatever node was built so far is returned. The new node
		/// becomes the active section.
		/// </summary>
		public ElroLor.CalriRen.TreeNode AddSection(WebAutomationReferences.ScriptMgr myScriptMgr, ElroLor.CalriRen.TreeNode ParentTreeNode, string strTitle)
		{
			string strXPath = "";
			ElroLor.CalriRen.TreeNode NewTreeNode = null;

			try
			{
				if (ParentTreeNode == null || ParentTreeNode.Tag == null) return null;
				strXPath = myScriptMgr.CreateNewSection(((TreeViewStruct) ParentTreeNode.Tag).XPath);
				myScriptMgr.SetSectionTitle(strXPath, strTitle);

				NewTreeNode = this.LoadSectionTreeNode(myScriptMgr, strXPath);
				if (NewTreeNode == null) return null;
				this.AddTreeNode(ParentTreeNode, NewTreeNode);

				this.ActiveSectionTreeNode = NewTreeNode;
				NewTreeNode.EnsureVisible();

			}
			catch(Exception ex)
			{
				Globals.ShowError(ex, "AddSection");
			}
			return NewTreeNode;
		}

		/// <summary>
		/// Used while loading; unlike AddSection, it neither changes the XML nor moves the active
		/// section.
		/// </summary>
		public ElroLor.CalriRen.TreeNode LoadTreeNodeSection(WebAutomationReferences.ScriptMgr myScriptMgr, ElroLor.CalriRen.TreeNode treeNode, string strXPath)
		{
			ElroLor.CalriRen.TreeNode NewTreeNode = null;

			try
			{
				NewTreeNode = this.LoadSectionTreeNode(myScriptMgr, strXPath);
				if (NewTreeNode == null) return null;
				this.AddTreeNode(treeNode, NewTreeNode);
			}
			catch(Exception ex)
			{
				Globals.ShowError(ex, "LoadTreeNodeSection");
			}
			return NewTreeNode;

		}		
		/// <summary>
		/// The section node is built from existing XML before the try, so exceptions raised while
		/// building it reach the caller.
		/// </summary>
		public ElroLor.CalriRen.TreeNode InsertSection(WebAutomationReferences.ScriptMgr myScriptMgr, ElroLor.CalriRen.TreeNode treeNode, string strXPath, bool bAfter)
		{
			TreeViewStruct tvStruct;
			ElroLor.CalriRen.TreeNode NewTreeNode = this.LoadSectionTreeNode(myScriptMgr, strXPath);

			try
			{
                if (NewTreeNode == null || treeNode == null)
                    return null;

				tvStruct = (TreeViewStruct) treeNode.Tag;
				// Title and scriptlet nodes receive the section as their last child; any other
				// node gets it as a sibling before or after itself.
				if (tvStruct.nodeType == Globals.NodeType.ScriptTitle || tvStruct.nodeType == Globals.NodeType.Scriptlet) 
					this.AddTreeNode(treeNode, NewTreeNode);
				else 
					this.InsertTreeNode(treeNode, NewTreeNode, bAfter);
				
				this.ActiveSectionTreeNode = NewTreeNode;
				NewTreeNode.EnsureVisible();
			}
			catch(Exception ex)
			{
				Globals.ShowError(ex, "InsertSection");
			}
			return NewTreeNode;
		}
		/// <summary>
		/// A node with no parent, such as the title, receives the action as its last child; any
		/// other node gets it as a sibling before or after itself.
		/// </summary>
		public ElroLor.CalriRen.TreeNode InsertAction(WebAutomationReferences.ScriptMgr myScriptMgr, ElroLor.CalriRen.TreeNode treeNode, string strXPath, bool bAfter)
		{
			ElroLor.CalriRen.TreeNode NewTreeNode = null;
			ElroLor.CalriRen.TreeNode ParentTreeNode = null;

			try
			{
				if (treeNode == null) 
                    return null;

				if (treeNode.Parent == null) 
				{
					ParentTreeNode = treeNode;
					treeNode = null;
				} 
				else
					ParentTreeNode = treeNode.Parent;

				NewTreeNode = this.CreateActionTreeNode(myScriptMgr, strXPath);
				if (treeNode == null)
					this.AddTreeNode(ParentTreeNode, NewTreeNode);
				else
					this.InsertTreeNode(treeNode, NewTreeNode, bAfter);			
			}
			catch(Exception ex)
			{
				Globals.ShowError(ex, "InsertAction");
			}
			return NewTreeNode;
		}
		
		/// <summary>
		/// Uses the script manager's current action XPath as the action to show.
		/// </summary>
		public ElroLor.CalriRen.TreeNode AddAction(WebAutomationReferences.ScriptMgr myScriptMgr)
		{
			return this.AddAction(myScriptMgr, myScriptMgr.CurActionXPath);
		}
		public ElroLor.CalriRen.TreeNode AddAction(WebAutomationReferences.ScriptMgr myScriptMgr, string strXPath)
		{
			// With no active section, the last node found by LastTreeNode is stored as the active
			// section. For example, with sections S1 and S2 under the title, S2 becomes active.
			if (ActiveSectionTreeNode == null) ActiveSectionTreeNode = this.LastTreeNode;
			return AddAction(myScriptMgr, this.ActiveSectionTreeNode, strXPath);
		}
		public ElroLor.CalriRen.TreeNode AddAction(WebAutomationReferences.ScriptMgr myScriptMgr, ElroLor.CalriRen.TreeNode ParentTreeNode, string strXPath)
		{
			ElroLor.CalriRen.TreeNode NewTreeNode = this.CreateActionTreeNode(myScriptMgr, strXPath);

			this.AddTreeNode(ParentTreeNode, NewTreeNode);

			return NewTreeNode;
		}

		/// <summary>
		/// Lets AddTreeNode call itself back on the control's thread through Invoke.
		/// </summary>
		private delegate void AddTreeNodeDelegate(ElroLor.CalriRen.TreeNode ParentTreeNode, ElroLor.CalriRen.TreeNode NewTreeNode);
		private void AddTreeNode(ElroLor.CalriRen.TreeNode ParentTreeNode, ElroLor.CalriRen.TreeNode NewTreeNode)
		{
			try
			{
				// The synchronous Invoke runs this same method on the control's thread, where
				// InvokeRequired is false, and the calling thread waits for it.
				if (m_myTreeView.InvokeRequired)
				{
					m_myTreeView.Invoke(new AddTreeNodeDelegate(this.AddTreeNode), new Object[] {ParentTreeNode, NewTreeNode});
					return;
				}
			
				ParentTreeNode.Nodes.Add(NewTreeNode);
				NewTreeNode.EnsureVisible();
			}
			catch(Exception ex)
			{
				Globals.ShowError(ex, "AddTreeNode");
			}
		}

		/// <summary>
		/// The node is inserted before RefreshXmlValues runs; CreateScriptletTreeNode also
		/// subscribes this manager to the scriptlet's change events.
		/// </summary>
		public ElroLor.CalriRen.TreeNode InsertScriptlet(ScriptletC scriptLetC, WebAutomationReferences.ScriptMgr RefScriptMgr, ElroLor.CalriRen.TreeNode treeNode, string strXPath, bool bAfter)
		{
			ElroLor.CalriRen.TreeNode NewTreeNode = null;
			NewTreeNode = this.CreateScriptletTreeNode(scriptLetC, RefScriptMgr, strXPath);
			this.InsertTreeNode(treeNode, NewTreeNode, bAfter);			

			// Refresh the xmlvalues of the Scriptlet's parameter defaults and local variable defaults
			scriptLetC.RefreshXmlValues();
			
			return NewTreeNode;
		}
		private delegate void InsertTreeNodeDelegate(ElroLor.CalriRen.TreeNode treeNode, ElroLor.CalriRen.TreeNode NewTreeNode, bool bAfter);
		/// <summary>
		/// treeNode must have a parent. bAfter places the new node at index + 1, for example at
		/// index 3 next to a node at index 2, and otherwise places it at the node's own index,
		/// pushing that node down.
		/// </summary>
		private void InsertTreeNode(ElroLor.CalriRen.TreeNode treeNode, ElroLor.CalriRen.TreeNode NewTreeNode, bool bAfter)
		{

			try
			{
				// make everything thread safe
				if (m_myTreeView.InvokeRequired)
				{
					m_myTreeView.Invoke(new InsertTreeNodeDelegate(this.InsertTreeNode), new Object[] {treeNode, NewTreeNode, bAfter});
					return;
				}

				if (bAfter) 
					treeNode.Parent.Nodes.Insert(treeNode.Index + 1, NewTreeNode);
				else 
					treeNode.Parent.Nodes.Insert(treeNode.Index, NewTreeNode);
				
				NewTreeNode.EnsureVisible();
			}
			catch(Exception ex)
			{
				Globals.ShowError(ex, "InsertTreeNode");
			}
		}

		/// <summary>
		/// Built through AddAction under the active section, so the text comes from the action
		/// title, and the node is then retyped as a Scriptlet with the ScriptletC in its Tag. This
		/// overload does not subscribe to the scriptlet's events.
		/// </summary>
		public ElroLor.CalriRen.TreeNode AddScriptlet(ScriptletC scriptLetC, WebAutomationReferences.ScriptMgr RefScriptMgr, string strXPath)
		{
			Debug.Assert(RefScriptMgr != null, "WebAutomationReferences.ScriptMgr has to be set");
			ElroLor.CalriRen.TreeNode NewTreeNode = AddAction(RefScriptMgr, this.ActiveSectionTreeNode, strXPath);
			((TreeViewStruct) NewTreeNode.Tag).nodeType = Globals.NodeType.Scriptlet;
			((TreeViewStruct) NewTreeNode.Tag).Tag = scriptLetC;

			return NewTreeNode;
		}
		
		/// <summary>
		/// The overload LoadSection uses; any exception from attaching the node is shown, and the
		/// node is still returned.
		/// </summary>
		public ElroLor.CalriRen.TreeNode AddScriptlet(ScriptletC scriptletC, WebAutomationReferences.ScriptMgr RefScriptMgr, ElroLor.CalriRen.TreeNode ParentTreeNode, string strXPath)
		{
			ElroLor.CalriRen.TreeNode NewTreeNode;
			NewTreeNode = CreateScriptletTreeNode(scriptletC, RefScriptMgr, strXPath);
			try
			{
				this.AddTreeNode(ParentTreeNode, NewTreeNode);
			}
			catch(Exception ex)
			{
				Globals.ShowError(ex, "AddScriptlet");
			}
			return NewTreeNode;
		}

		/// <summary>
		/// The node's text is the action title looked up through the struct's XPath; if anything
		/// throws, the error is shown and null is returned.
		/// </summary>
		private ElroLor.CalriRen.TreeNode CreateActionTreeNode(WebAutomationReferences.ScriptMgr myScriptMgr, string strXPath)
		{
			ElroLor.CalriRen.TreeNode NewTreeNode = null;

			try
			{
				TreeViewStruct tvStruct = new TreeViewStruct();
			
				tvStruct.xmlNode = myScriptMgr.xmlMgr.GetXmlNode(strXPath);
				tvStruct.nodeType = Globals.NodeType.Action;
				tvStruct.scriptMgr = myScriptMgr;
				tvStruct.Description = myScriptMgr.GetActionTitle(tvStruct.XPath);

				NewTreeNode = new ElroLor.CalriRen.TreeNode();
				tvStruct.treeNode = NewTreeNode;
				NewTreeNode.Tag = tvStruct;
				NewTreeNode.Text = tvStruct.Description;
			}
			catch(Exception ex)
			{
				Globals.ShowError(ex, "CreateActionTreeNode");
			}
			return NewTreeNode;			
		}

		/// <summary>
		/// Returns null when GetTitle fails or gives no title, which callers take as "no section
		/// here".
		/// </summary>
		private ElroLor.CalriRen.TreeNode LoadSectionTreeNode(WebAutomationReferences.ScriptMgr myScriptMgr, string strXPath)
		{
			string strTitle = null;
			ElroLor.CalriRen.TreeNode NewTreeNode = null;
			if (!myScriptMgr.GetTitle(strXPath, ref strTitle)) 
                return null;

			if (strTitle == null) 
                return null;

			NewTreeNode = new ElroLor.CalriRen.TreeNode();

			TreeViewStruct tvStruct = new TreeViewStruct();
			
			tvStruct.xmlNode = myScriptMgr.xmlMgr.GetXmlNode(strXPath);
			tvStruct.nodeType = Globals.NodeType.Section;
			tvStruct.scriptMgr = myScriptMgr;
			tvStruct.Description = strTitle;
			tvStruct.treeNode = NewTreeNode;
			NewTreeNode.Tag= tvStruct;
			NewTreeNode.Text = tvStruct.Description;

			return NewTreeNode;
		}

		/// <summary>
		/// The struct points at the referencing document's XML node and script manager, while the
		/// Tag and the text come from the scriptlet itself.
		/// </summary>
		private ElroLor.CalriRen.TreeNode CreateScriptletTreeNode(ScriptletC scriptLetC, WebAutomationReferences.ScriptMgr RefScriptMgr, string strXPath)
		{
			ElroLor.CalriRen.TreeNode NewTreeNode = null;
			scriptLetC.scriptMgr.ParametersChanged_Event += new ParametersChanged_EventHandler(this.RefreshParameters);
			scriptLetC.scriptMgr.ScriptLevelVarHasChanged_Event += new ScriptLevelVarHasChanged_EventHandler(RefreshScriptVar);
				
			TreeViewStruct tvStruct = new TreeViewStruct();

			tvStruct.xmlNode = RefScriptMgr.xmlMgr.GetXmlNode(strXPath);
			tvStruct.nodeType = Globals.NodeType.Scriptlet;
			tvStruct.scriptMgr = RefScriptMgr;
			tvStruct.Tag = scriptLetC;
			tvStruct.Description = scriptLetC.Title;

			// Fills the scriptlet's XML node from the reference only when it has none yet.
			if (scriptLetC.xmlNode == null) scriptLetC.xmlNode = tvStruct.xmlNode;

			NewTreeNode = new ElroLor.CalriRen.TreeNode();
			tvStruct.treeNode = NewTreeNode;
			NewTreeNode.Tag = tvStruct;
			NewTreeNode.Text = tvStruct.Description;

			return NewTreeNode;			
		}

		//the refresh functions update the treenodes with a new description from the variables.
		public void RefreshAction(ElroLor.CalriRen.TreeNode myTreeNode)
		{
			// Needs the node's ActionC to exist already, for example one created by
			// MoveToNextNode.
			Debug.Assert(myTreeNode != null, "Can not be null");
			Debug.Assert(myTreeNode.Tag != null, "Can not be null");
			Debug.Assert(((TreeViewStruct) myTreeNode.Tag).actionC != null, "Can not be null");
			ActionC actionC = ((TreeViewStruct) myTreeNode.Tag).actionC;
			actionC.UpdateGenericTitle();
			myTreeNode.Text = actionC.Title;
			myTreeNode.Selected = myTreeNode.Selected;
		}

		/// <summary>
		/// Re-displays the stored Description without reading the XML again.
		/// </summary>
		public void RefreshTreeNode(ElroLor.CalriRen.TreeNode myTreeNode)
		{
			Debug.Assert(myTreeNode != null, "Can not be null");
			Debug.Assert(myTreeNode.Tag != null, "Can not be null");

			TreeViewStruct tvStruct = (TreeViewStruct) myTreeNode.Tag;
			myTreeNode.Text = tvStruct.Description;
		}

		/// <summary>
		/// Passes straight to the tree control's own method.
		/// </summary>
		public void ClearAllSelected()
		{
			m_myTreeView.ClearAllSelected();
		}

		// gets called as an Event from WebAutomationReferences
		private void RefreshParameters()
		{
			// Forwarded as is, with no thread check, unlike RefreshScriptVar.
			FunctionalTester.Globals.g_WebAutomation.RefreshParameters();
		}	

		public void RefreshScriptVar()
		{
			// A function's return can add a global on the playback thread. The variable list is
			// then rebuilt on the window's thread, without waiting for it.
			if (m_myTreeView.InvokeRequired)
			{
				// BeginInvoke queues this method on the control's thread and returns at once; when
				// it runs there, InvokeRequired is false and the main window refresh proceeds.
				m_myTreeView.BeginInvoke(new MethodInvoker(this.RefreshScriptVar));
				return;
			}
			FunctionalTester.Globals.g_WebAutomation.RefreshScriptVar();
		}	
		/// <summary>
		/// All parameters go into one list item. The first parameter creates the item, and each
		/// later one appends ", " to the previous subitem's text and adds its own subitem. For
		/// example, with two parameters a and b, the item reads "a, " followed by a subitem "b".
		/// With zero parameters the list is left empty.
		/// </summary>
		public void ParametersChanged(WebAutomationReferences.ScriptMgr scriptMgr)
		{
			// remove everything in the listview then add the data in the scripts parameter array
			m_ParametersListView.RemoveAll();
			
			{
				ValueStruct tempValue;
				TreeViewStruct tvStruct;
				for (int ii = 0; ii < scriptMgr.Parameters.Count; ii++)
				{
					tempValue = scriptMgr.Parameters[ii];
					tvStruct = new TreeViewStruct();

					// The struct points at the Nth "Parm" element under the parameter section,
					// matched by position to Parameters[ii].
					tvStruct.xmlNode = scriptMgr.xmlMgr.GetNthNode_XmlNode(Globals.g_ParameterSectionXPath, "Parm", ii);
					tvStruct.scriptMgr = scriptMgr;

					if (m_ParametersListView.Items.Count == 0) 
					{
						m_ParametersListView.Items.Add("<Font Style=\"VariableType\">" + XmlHelper.XmlSafeStr(tempValue.objTypeStruct.TypeDescription) + "</Font>" + "<Font Style=\"Variable\">" + tempValue.VariableName + "</Font>" );
					}
					else 
					{

						// The separator is appended to the earlier entry, so the last entry never
						// ends with one.
						m_ParametersListView.Items[0].SubItems[m_ParametersListView.Items[0].SubItems.Count-1].Text += ", ";
						m_ParametersListView.Items[0].SubItems.Add("<Font Style=\"VariableType\">" + XmlHelper.XmlSafeStr(tempValue.objTypeStruct.TypeDescription) + "</Font>" + "<Font Style=\"Variable\">" + tempValue.VariableName + "</Font>");
					}
					//attach the xmlnode of the paramater to that of the subitem.
					m_ParametersListView.Items[0].SubItems[m_ParametersListView.Items[0].SubItems.Count-1].Tag = tvStruct;
				}
			}
		}
		#endregion		
	}
}
