using System;
using System.Xml;
using mshtml;
using WebAutomationReferences;
using Common;
using Globals = WebAutomationReferences.Globals;
using TesterGlobals = FunctionalTester.Globals;
using TreeNode = ElroLor.CalriRen.TreeNode;

namespace RecordMgr
{
	/// <summary>
	/// Records what the user does in the browser into the loaded script and inserts the blank
	/// actions, scriptlets and action collections the editor asks for. Every recorded action is
	/// built from the built-in functions the action forms use: the element is found again by the
	/// HtmlElementStruct made at recording time (FindHtmlElm) and the next function acts on it.
	/// </summary>
	public class RecordMgr
	{
		/// <summary>
		/// Set by the tester just before it navigates the browser itself (quick start page); that
		/// navigation is not recorded.
		/// </summary>
		public bool m_bToolbarActive = false;

		private bool m_bRecording = false;
		// A recorded click or submit is about to navigate; that navigation is not recorded again.
		private bool m_bExpectNavigation = false;
		// A navigation happened since the last wait; SmartRecording adds a wait when the page is in.
		private bool m_bWaitPending = false;
		private bool m_bSmartRecording = true;
		private bool m_bRecordAll = true;
		private System.Collections.ArrayList m_HookedDocs = new System.Collections.ArrayList();

		public RecordMgr() {}

		#region Recording
		/// <summary>
		/// Hooks the browser manager's navigation events and the current page's events. The
		/// settings are read once per recording: SmartRecording adds a wait on the browser after
		/// each navigation, RecordAll records clicks on any element (otherwise only on links,
		/// buttons and images).
		/// </summary>
		public void StartRecording()
		{
			if (m_bRecording)
				return;

			m_bSmartRecording = FunctionalTester.FunctionalTester.INIValues.Settings.SmartRecording;
			m_bRecordAll = FunctionalTester.FunctionalTester.INIValues.Settings.RecordAll;
			m_bExpectNavigation = false;
			m_bWaitPending = false;
			m_bRecording = true;

			Globals.g_GlobalRefs.g_BrowserMgr.BeforeNavigateCompleteEvent += new BeforeNavigateCompleteEventHandler(BrowserMgr_BeforeNavigate);
			Globals.g_GlobalRefs.g_BrowserMgr.DocumentCompleteEvent += new DocumentCompleteEventHandler(BrowserMgr_DocumentComplete);
			Globals.g_GlobalRefs.g_BrowserMgr.NewWindow2 += new NewWindow2_EventHandler(BrowserMgr_NewWindow2);
			HookDocument(Globals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc);
		}

		public void StopRecording()
		{
			if (!m_bRecording)
				return;

			m_bRecording = false;
			Globals.g_GlobalRefs.g_BrowserMgr.BeforeNavigateCompleteEvent -= new BeforeNavigateCompleteEventHandler(BrowserMgr_BeforeNavigate);
			Globals.g_GlobalRefs.g_BrowserMgr.DocumentCompleteEvent -= new DocumentCompleteEventHandler(BrowserMgr_DocumentComplete);
			Globals.g_GlobalRefs.g_BrowserMgr.NewWindow2 -= new NewWindow2_EventHandler(BrowserMgr_NewWindow2);
			HookDocument(null);
		}

		private void HookDocument(HTMLDocument doc)
		{
			foreach (HTMLDocumentEvents2_Event hookedDoc in m_HookedDocs)
			{
				hookedDoc.onclick -= new HTMLDocumentEvents2_onclickEventHandler(Document_onclick);
				hookedDoc.onchange -= new HTMLDocumentEvents2_onchangeEventHandler(Document_onchange);
			}
			m_HookedDocs.Clear();
			HookFrames(doc);
		}

		/// <summary>
		/// Hooks the document and, one frame at a time, the documents of its frames, so that what
		/// is done inside a frame is recorded with its frame.
		/// </summary>
		private void HookFrames(HTMLDocument doc)
		{
			if (doc == null)
				return;

			((HTMLDocumentEvents2_Event)doc).onclick += new HTMLDocumentEvents2_onclickEventHandler(Document_onclick);
			((HTMLDocumentEvents2_Event)doc).onchange += new HTMLDocumentEvents2_onchangeEventHandler(Document_onchange);
			m_HookedDocs.Add(doc);

			for (int i = 0; i < ((IHTMLFramesCollection2)((DispHTMLDocument)doc).frames).length; i++)
				HookFrames(BrowserUtils.BrowserUtil.ExtractDoc(doc, i));
		}

		/// <summary>
		/// A navigation the user started (address typed, bookmark) becomes a NavigateTo action.
		/// Navigations caused by a recorded click or submit, or by the tester's own toolbar, are
		/// not recorded, nor are those of a frame (pDisp is then the frame, not the browser).
		/// </summary>
		private void BrowserMgr_BeforeNavigate(object pDisp, ref object URL, ref object objMissing, ref object objMissing2, ref object objMissing3, ref object objMissing4, ref bool Cancel)
		{
			if (m_bToolbarActive)
				m_bToolbarActive = false;
			else if (m_bExpectNavigation)
				m_bExpectNavigation = false;
			else if (pDisp == Globals.g_GlobalRefs.g_BrowserMgr.IExplorer)
				AddRecordedAction("Navigate to " + (string)URL, Globals.BuiltInFunctions.NavigateTo, new ValueStruct("System.String", (string)URL));

			m_bWaitPending = true;
		}

		/// <summary>
		/// A click that opens a new window (target=_blank) does not navigate this browser; the
		/// next navigation here is the user's own.
		/// </summary>
		private void BrowserMgr_NewWindow2(ref object ppDisp, ref bool Cancel)
		{
			m_bExpectNavigation = false;
		}

		/// <summary>
		/// The new page's events are hooked; with SmartRecording a wait on the browser follows the
		/// navigation in the script.
		/// </summary>
		private void BrowserMgr_DocumentComplete()
		{
			HookDocument(Globals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc);

			if (m_bWaitPending && m_bSmartRecording)
				AddRecordedAction("Wait on browser", Globals.BuiltInFunctions.WaitOnBrowser,
					new ValueStruct("WebAutomationReferences.ValueStruct", new ValueStruct("System.Int32", 0)));
			m_bWaitPending = false;
		}

		/// <summary>
		/// Check boxes and radio buttons become Checkable, submit buttons SubmitForm of their form,
		/// and links, buttons and images (any element with RecordAll) become Click. Text fields
		/// and drop downs are recorded when they change. Always lets the click go on.
		/// </summary>
		private bool Document_onclick(IHTMLEventObj pEvtObj)
		{
			IHTMLElement htmlElm = pEvtObj.srcElement;
			string strType = "";

			if (htmlElm == null)
				return true;

			// Text or a picture inside a link stands for the link.
			for (IHTMLElement parent = htmlElm.parentElement; parent != null && htmlElm.tagName != "INPUT" && htmlElm.tagName != "BUTTON"; parent = parent.parentElement)
				if (parent.tagName == "A")
				{
					htmlElm = parent;
					break;
				}

			if (htmlElm is IHTMLInputElement)
				strType = Parser.GoodString(((IHTMLInputElement)htmlElm).type).ToLower();

			switch (htmlElm.tagName)
			{
				case "INPUT":
					if (strType == "checkbox" || strType == "radio")
					{
						AddElementAction("Set " + strType, htmlElm, Globals.BuiltInFunctions.Checkable,
							((IHTMLInputElement)htmlElm).@checked ? "Checked" : "Unchecked");
						return true;
					}
					if ((strType == "submit" || strType == "image") && ((IHTMLInputElement)htmlElm).form != null)
					{
						m_bExpectNavigation = true;
						AddElementAction("Submit form", (IHTMLElement)((IHTMLInputElement)htmlElm).form, Globals.BuiltInFunctions.SubmitForm);
						return true;
					}
					if (strType != "button" && strType != "reset")
						return true;
					break;

				case "BUTTON":
					if (Parser.GoodString(((IHTMLButtonElement)htmlElm).type).ToLower() != "button" && ((IHTMLButtonElement)htmlElm).form != null)
					{
						m_bExpectNavigation = true;
						AddElementAction("Submit form", (IHTMLElement)((IHTMLButtonElement)htmlElm).form, Globals.BuiltInFunctions.SubmitForm);
						return true;
					}
					break;

				case "TEXTAREA":
				case "SELECT":
				case "OPTION":
					return true;

				case "A":
				case "AREA":
					m_bExpectNavigation = true;
					break;

				case "IMG":
					break;

				default:
					if (!m_bRecordAll)
						return true;
					break;
			}

			AddElementAction("Click", htmlElm, Globals.BuiltInFunctions.Click);
			return true;
		}

		/// <summary>
		/// A changed text field becomes SetText with its new text, a changed drop down becomes
		/// SelectDropDown of the option recorded in its HtmlElementStruct.
		/// </summary>
		private void Document_onchange(IHTMLEventObj pEvtObj)
		{
			IHTMLElement htmlElm = pEvtObj.srcElement;

			if (htmlElm == null)
				return;

			if (htmlElm.tagName == "SELECT")
				AddElementAction("Select", htmlElm, Globals.BuiltInFunctions.SelectDropDownVariable, HtmlElementStruct.CreateStruct(htmlElm, 0));
			else if (htmlElm.tagName == "TEXTAREA")
				AddElementAction("Set text", htmlElm, Globals.BuiltInFunctions.SetText, ((IHTMLTextAreaElement)htmlElm).value);
			else if (htmlElm.tagName == "INPUT")
			{
				string strType = Parser.GoodString(((IHTMLInputElement)htmlElm).type).ToLower();
				if (strType != "checkbox" && strType != "radio")
					AddElementAction("Set text", htmlElm, Globals.BuiltInFunctions.SetText, ((IHTMLInputElement)htmlElm).value);
			}
		}

		/// <summary>
		/// An action of two functions: FindHtmlElm of the element's struct, then Function with the
		/// found element as its first argument followed by args.
		/// </summary>
		private TreeNode AddElementAction(string strTitle, IHTMLElement htmlElm, Globals.FunctionStruct Function, params object[] args)
		{
			HtmlElementStruct.BASE baseStruct = HtmlElementStruct.CreateStruct(htmlElm, 0);
			TreeNode treeNode = AddBlankRecordedAction(strTitle);
			if (treeNode == null)
				return null;

			ActionC actionC = ((TreeViewStruct)treeNode.Tag).actionC;
			actionC.Functions.Add(Globals.BuiltInFunctions.FindHtmlElm, new object[] {baseStruct});

			object[] allArgs = new object[args.Length + 1];
			allArgs[0] = actionC.Functions[0].RetStruct;
			args.CopyTo(allArgs, 1);
			actionC.Functions.Add(Function, allArgs);

			return FinishRecordedAction(treeNode);
		}

		private TreeNode AddRecordedAction(string strTitle, Globals.FunctionStruct Function, params object[] args)
		{
			TreeNode treeNode = AddBlankRecordedAction(strTitle);
			if (treeNode == null)
				return null;

			((TreeViewStruct)treeNode.Tag).actionC.Functions.Add(Function, args);
			return FinishRecordedAction(treeNode);
		}

		/// <summary>
		/// A new action at the end of the active section (a new section when the script has
		/// none).
		/// </summary>
		private TreeNode AddBlankRecordedAction(string strTitle)
		{
			ScriptMgr scriptMgr = Globals.g_GlobalRefs.g_ScriptMgr;
			TreeNode sectionTreeNode = TesterGlobals.g_TreeViewMgr.ActiveSectionTreeNode;

			if (sectionTreeNode == null)
				sectionTreeNode = TesterGlobals.g_TreeViewMgr.LastTreeNode;
			if (sectionTreeNode == null)
				return null;
			if (((TreeViewStruct)sectionTreeNode.Tag).nodeType != Globals.NodeType.Section)
				sectionTreeNode = TesterGlobals.g_TreeViewMgr.AddSection(scriptMgr, Globals.DefaultStrings.Section);

			TreeViewStruct sectionStruct = (TreeViewStruct)sectionTreeNode.Tag;
			XmlNode actionXmlNode = sectionStruct.scriptMgr.xmlMgr.CreateNewXmlNode(sectionStruct.xmlNode, "", ScriptXmlElms.ScriptXmlElm.Action);
			sectionStruct.scriptMgr.xmlMgr.NeedToSave = true;

			TreeNode treeNode = TesterGlobals.g_TreeViewMgr.AddAction(sectionStruct.scriptMgr, sectionTreeNode, XmlHelper.CreateXPath(actionXmlNode, "Script"));
			TreeViewStruct ts = (TreeViewStruct)treeNode.Tag;
			ts.actionC = new ActionC(ts.scriptMgr, ts.xmlNode);
			ts.actionC.Title = strTitle;
			return treeNode;
		}

		private TreeNode FinishRecordedAction(TreeNode treeNode)
		{
			TreeViewStruct ts = (TreeViewStruct)treeNode.Tag;
			ts.actionC.UpdateGenericTitle();
			treeNode.Text = ts.actionC.Title;
			TesterGlobals.g_TreeViewMgr.ActiveTreeNode = treeNode;
			TesterGlobals.g_bRefreshScriptVar = true;
			return treeNode;
		}
		#endregion

		#region Script editing
		/// <summary>
		/// A new script with one empty section, shown in the tree.
		/// </summary>
		public void LoadDefaultScript()
		{
			ScriptMgr scriptMgr = Globals.g_GlobalRefs.g_ScriptMgr;

			scriptMgr.SetScriptToDefault();
			scriptMgr.CreateNewSection();
			scriptMgr.SetSectionTitle(scriptMgr.CurSectionXPath, Globals.DefaultStrings.Section);

			TesterGlobals.g_TreeViewMgr.RefreshTreeView();
			TesterGlobals.g_TreeViewMgr.ActiveSectionTreeNode = TesterGlobals.g_TreeViewMgr.LastTreeNode;
		}

		/// <summary>
		/// An empty action beside treeNode (after it when bAfter), or as the last child when
		/// treeNode is a section or the script.
		/// </summary>
		public TreeNode InsertBlankAction(TreeNode treeNode, bool bAfter)
		{
			TreeViewStruct ts = (TreeViewStruct)treeNode.Tag;
			XmlNode actionXmlNode;
			TreeNode newTreeNode;

			if (ts.nodeType == Globals.NodeType.ScriptTitle)
			{
				ts = InsureActionLevel(ts);
				treeNode = ts.treeNode;
			}

			if (ts.nodeType == Globals.NodeType.Section)
			{
				actionXmlNode = ts.scriptMgr.xmlMgr.CreateNewXmlNode(ts.xmlNode, "", ScriptXmlElms.ScriptXmlElm.Action);
				ts.scriptMgr.xmlMgr.NeedToSave = true;
				newTreeNode = TesterGlobals.g_TreeViewMgr.AddAction(ts.scriptMgr, treeNode, XmlHelper.CreateXPath(actionXmlNode, "Script"));
			}
			else
			{
				actionXmlNode = ts.scriptMgr.xmlMgr.InsertXmlNode(ts.xmlNode, ScriptXmlElms.ScriptXmlElm.Action, bAfter);
				ts.scriptMgr.xmlMgr.NeedToSave = true;
				newTreeNode = TesterGlobals.g_TreeViewMgr.InsertAction(ts.scriptMgr, treeNode, XmlHelper.CreateXPath(actionXmlNode, "Script"), bAfter);
			}

			TreeViewStruct newStruct = (TreeViewStruct)newTreeNode.Tag;
			newStruct.actionC = new ActionC(newStruct.scriptMgr, newStruct.xmlNode);
			return newTreeNode;
		}

		/// <summary>
		/// A blank action running Function with its default arguments.
		/// </summary>
		public TreeNode InsertBlankBaseAction(TreeNode treeNode, bool bAfter, Globals.FunctionStruct Function)
		{
			TreeNode newTreeNode = InsertBlankAction(treeNode, bAfter);
			TreeViewStruct ts = (TreeViewStruct)newTreeNode.Tag;

			ts.actionC.Functions.Add(Function);
			ts.actionC.UpdateGenericTitle();
			newTreeNode.Text = ts.actionC.Title;
			return newTreeNode;
		}

		/// <summary>
		/// Puts the scriptlet's reference into the script beside treeNode and shows it in the
		/// tree.
		/// </summary>
		public TreeNode InsertScriptlet(TreeNode treeNode, ScriptletC scriptletC, bool bAfter)
		{
			TreeViewStruct ts = (TreeViewStruct)treeNode.Tag;

			if (ts.nodeType == Globals.NodeType.ScriptTitle)
			{
				ts = InsureActionLevel(ts);
				treeNode = ts.treeNode;
			}

			XmlNode scriptletXmlNode;
			if (ts.nodeType == Globals.NodeType.Section)
				scriptletXmlNode = ts.scriptMgr.xmlMgr.CreateNewXmlNode(ts.xmlNode, "", ScriptXmlElms.ScriptXmlElm.Scriptlet);
			else
				scriptletXmlNode = ts.scriptMgr.xmlMgr.InsertXmlNode(ts.xmlNode, ScriptXmlElms.ScriptXmlElm.Scriptlet, bAfter);
			ts.scriptMgr.xmlMgr.NeedToSave = true;

			scriptletC.xmlNode = scriptletXmlNode;
			string strXPath = XmlHelper.CreateXPath(scriptletXmlNode, "Script") + "/";
			TreeNode newTreeNode;

			if (ts.nodeType == Globals.NodeType.Section)
			{
				newTreeNode = TesterGlobals.g_TreeViewMgr.AddScriptlet(scriptletC, ts.scriptMgr, treeNode, strXPath);
				scriptletC.RefreshXmlValues();
			}
			else
				newTreeNode = TesterGlobals.g_TreeViewMgr.InsertScriptlet(scriptletC, ts.scriptMgr, treeNode, strXPath, bAfter);

			// As a loaded script shows its scriptlets: saves inside the scriptlet reach the window,
			// and the scriptlet's own sections and actions appear under its node.
			scriptletC.scriptMgr.xmlMgr.NeedToSaveChanged_Event += new XmlMgr.NeedToSaveChanged_EventHandler(TesterGlobals.g_WebAutomation.NeedToSaveChanged);
			TesterGlobals.g_TreeViewMgr.LoadSection(scriptletC.scriptMgr, newTreeNode, "");
			return newTreeNode;
		}

		/// <summary>
		/// An ActionCollection action (condition true) beside the node at strXPath, with the
		/// section that will hold its actions.
		/// </summary>
		public TreeNode InsertActionCollection(TreeNode treeNode, string strXPath, bool bAfter)
		{
			TreeNode newTreeNode = InsertBlankBaseAction(treeNode, bAfter, Globals.BuiltInFunctions.ActionCollection);
			TreeViewStruct ts = (TreeViewStruct)newTreeNode.Tag;

			ts.actionC.Functions[0].Variables[0].obj = true;
			ts.actionC.UpdateGenericTitle();
			ts.actionC.RefreshXmlValues();
			newTreeNode.Text = ts.actionC.Title;
			InsureActionLevel(ts);
			return newTreeNode;
		}

		/// <summary>
		/// The container that children of the node go into: a section as it is, the script's last
		/// section (a new one when it has none), or an action's or a scriptlet's own (first) section
		/// (made when an action has none).
		/// </summary>
		public TreeViewStruct InsureActionLevel(TreeViewStruct treeViewStruct)
		{
			TreeNode treeNode = treeViewStruct.treeNode;
			string strXPath;

			if (treeViewStruct.nodeType == Globals.NodeType.Section)
				return treeViewStruct;

			if (treeViewStruct.nodeType == Globals.NodeType.ScriptTitle)
			{
				if (treeNode.LastNode != null && ((TreeViewStruct)treeNode.LastNode.Tag).nodeType == Globals.NodeType.Section)
					return (TreeViewStruct)treeNode.LastNode.Tag;
				return (TreeViewStruct)TesterGlobals.g_TreeViewMgr.AddSection(treeViewStruct.scriptMgr, treeNode).Tag;
			}

			if (treeNode.FirstNode != null && ((TreeViewStruct)treeNode.FirstNode.Tag).nodeType == Globals.NodeType.Section)
				return (TreeViewStruct)treeNode.FirstNode.Tag;

			strXPath = treeViewStruct.scriptMgr.CreateNewSection(XmlHelper.CreateXPath(treeViewStruct.xmlNode, "Script"));
			treeViewStruct.scriptMgr.SetSectionTitle(strXPath, Globals.DefaultStrings.Section);
			return (TreeViewStruct)TesterGlobals.g_TreeViewMgr.LoadTreeNodeSection(treeViewStruct.scriptMgr, treeNode, strXPath).Tag;
		}
		#endregion
	}
}
