using System;
using System.IO;
using Xunit;
using TesterGlobals = FunctionalTester.Globals;
using WAGlobals = WebAutomationReferences.Globals;

namespace FunctionalTester.Tests
{
	/// <summary>The record manager on the running main window, started behind the licence check.</summary>
	[Collection("WinForms")]
	public class RecordMgrTests : IClassFixture<RunningTester>
	{
		/// <summary>
		/// One RunningTester instance, given by xUnit's class fixture, is shared by every test in
		/// this class.
		/// </summary>
		private readonly RunningTester m_Tester;

		public RecordMgrTests(RunningTester tester)
		{
			m_Tester = tester;
		}

		[Fact]
		public void RecordedTextCheckSelectionAndSubmitPlayBackOnTheirPage()
		{
			string strResult = m_Tester.Run(form =>
			{
				string strDir = Path.Combine(Path.GetTempPath(), "ft-record-form");
				Directory.CreateDirectory(strDir);
				// A GET form posting to done.htm, with a text box, a checkbox with no value
				// attribute, a two-option select and a named submit button.
				File.WriteAllText(Path.Combine(strDir, "form.htm"), "<html><head><title>Form</title></head><body><form id=f action=done.htm method=get>" +
					"<input id=t name=t value=''><input id=c type=checkbox name=c><select id=s name=s><option value=1>One</option><option value=2>Two</option></select>" +
					"<input id=go type=submit name=go value=Send></form></body></html>");
				File.WriteAllText(Path.Combine(strDir, "done.htm"), "<html><head><title>Done</title></head><body>thanks</body></html>");
				WebAutomationReferences.BrowserMgr browser = WAGlobals.g_GlobalRefs.g_BrowserMgr;
				// Marks the current script as saved, so the new-script command meets no unsaved
				// script.
				WAGlobals.g_GlobalRefs.g_ScriptMgr.NeedToSave = false;
				RunningTester.Call(form, "menuNew_Click", null, EventArgs.Empty);

				// Recording starts before the navigation, so the NavigateTo and its WaitOnBrowser
				// are the first two recorded actions.
				TesterGlobals.g_RecordMgr.StartRecording();
				browser.Navigate(new Uri(Path.Combine(strDir, "form.htm")).AbsoluteUri);
				mshtml.DispHTMLDocument doc = (mshtml.DispHTMLDocument)browser.BaseHtmlDoc;
				object o = null;
				((mshtml.IHTMLInputElement)doc.getElementById("t")).value = "me";
				((mshtml.IHTMLElement3)doc.getElementById("t")).FireEvent("onchange", ref o);
				doc.getElementById("c").click();
				((mshtml.IHTMLSelectElement)doc.getElementById("s")).selectedIndex = 1;
				((mshtml.IHTMLElement3)doc.getElementById("s")).FireEvent("onchange", ref o);
				doc.getElementById("go").click();
				TesterGlobals.g_RecordMgr.StopRecording();
				// The outline is taken before playback, so it shows what was recorded and nothing
				// added later.
				string strRecorded = RunningTester.Outline(form);

				// played back from a fresh page: the fields are filled again and the form is sent
				browser.Navigate("about:blank");
				RunningTester.PlayNodeByNode(form);

				// Appends the states, the final title and the query string from '?' onward, which
				// shows what the replayed submit sent.
				return strRecorded + RunningTester.States(form) + browser.Title + " " + browser.URL.Substring(browser.URL.IndexOf('?'));
			});

			string[] lines = strResult.Split('\n');
			Assert.StartsWith("  Action:NavigateTo", lines[2]);
			Assert.StartsWith("  Action:WaitOnBrowser", lines[3]);
			Assert.StartsWith("  Action:SetText", lines[4]);
			Assert.StartsWith("  Action:Checkable", lines[5]);
			// the option chosen, not "NotSet"
			Assert.Equal("  Action:SelectDropDownsSELECTTwo", lines[6]);
			Assert.StartsWith("  Action:SubmitForm", lines[7]);
			Assert.StartsWith("  Action:WaitOnBrowser", lines[8]);
			Assert.Equal("Successful Successful Successful Successful Successful Successful Successful Done ?t=me&c=on&s=2", lines[9]);
		}

		[Fact]
		public void SecondOfTwoSameNamedSelectsIsChangedAgainOnPlayback()
		{
			string strResult = m_Tester.Run(form =>
			{
				string strDir = Path.Combine(Path.GetTempPath(), "ft-record-selects");
				Directory.CreateDirectory(strDir);
				File.WriteAllText(Path.Combine(strDir, "form.htm"), "<html><head><title>Form</title></head><body><form>" +
					"<select name=s><option>One</option><option>Two</option></select>" +
					"<select name=s><option>One</option><option>Two</option></select></form></body></html>");
				WebAutomationReferences.BrowserMgr browser = WAGlobals.g_GlobalRefs.g_BrowserMgr;
				RunningTester.NewScript(form);

				TesterGlobals.g_RecordMgr.StartRecording();
				browser.Navigate(new Uri(Path.Combine(strDir, "form.htm")).AbsoluteUri);
				mshtml.DispHTMLDocument doc = (mshtml.DispHTMLDocument)browser.BaseHtmlDoc;
				// The null name with index 1 picks the second SELECT by position. Both selects
				// share the name s, so recording must tell them apart by more than the name.
				mshtml.IHTMLElement second = (mshtml.IHTMLElement)doc.getElementsByTagName("SELECT").item(null, 1);
				object o = null;
				((mshtml.IHTMLSelectElement)second).selectedIndex = 1;
				((mshtml.IHTMLElement3)second).FireEvent("onchange", ref o);
				TesterGlobals.g_RecordMgr.StopRecording();

				// A fresh load leaves both selects at index 0. After playback the first must still
				// be 0 and the second 1.
				browser.Navigate(new Uri(Path.Combine(strDir, "form.htm")).AbsoluteUri);
				RunningTester.PlayNodeByNode(form);
				mshtml.IHTMLElementCollection selects = ((mshtml.DispHTMLDocument)browser.BaseHtmlDoc).getElementsByTagName("SELECT");
				return RunningTester.States(form) + ((mshtml.IHTMLSelectElement)selects.item(null, 0)).selectedIndex + " " + ((mshtml.IHTMLSelectElement)selects.item(null, 1)).selectedIndex;
			});

			// the second select is chosen again, not the first
			Assert.EndsWith("0 1", strResult);
		}

		[Fact]
		public void InsertedScriptletAndActionCollectionAreSavedAndLoadedAgain()
		{
			string strOutline = m_Tester.Run(form =>
			{
				string strDir = Path.Combine(Path.GetTempPath(), "ft-record-insert");
				Directory.CreateDirectory(strDir);
				string strScriptlet = Path.Combine(strDir, "part.nscr");
				string strScript = Path.Combine(strDir, "whole.nscr");
				// Builds and saves a separate script, titled Part, with one section Inside, to be
				// inserted as a scriptlet.
				WebAutomationReferences.ScriptMgr part = new WebAutomationReferences.ScriptMgr();
				part.SetScriptToDefault();
				part.SetTitle("", "Part");
				part.SetSectionTitle(part.CreateNewSection(), "Inside");
				part.SaveScriptAs(strScriptlet);

				WAGlobals.g_GlobalRefs.g_ScriptMgr.NeedToSave = false;
				RunningTester.Call(form, "menuNew_Click", null, EventArgs.Empty);
				ElroLor.CalriRen.TreeView tree = RunningTester.Tree(form);
				ElroLor.CalriRen.TreeNode section = tree.Nodes[0].FirstNode;
				// Inserts the scriptlet file into the new script's first section.
				RunningTester.Call(form, "InsertScriptlet", section, strScriptlet, true);
				// Runs the insert-collection menu on the section's first child, the scriptlet just
				// inserted. The expected outline shows the new collection placed ahead of it, with
				// its own section.
				RunningTester.Menu(form, section.FirstNode, "menuInsertActionCollection_Click");
				string strInserted = RunningTester.Outline(form);

				WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strScript);
				RunningTester.Call(form, "LoadScript", strScript);
				// The outline before saving and the outline after loading are joined with "--".
				// The assertion needs both halves to match, so the scriptlet, its section and the
				// collection all survive a save and load.
				return strInserted + "--\n" + RunningTester.Outline(form);
			});

			string strTree = "ScriptTitle:Script Title\n"
				+ " Section:New Section\n"
				+ "  Action:ActionCollectionTrue\n"
				+ "   Section:New Section\n"
				+ "  Scriptlet:Part\n"
				+ "   Section:Inside\n";
			Assert.Equal(strTree + "--\n" + strTree, strOutline);
		}

		[Fact]
		public void ToolbarNavigationPlainClicksWithoutRecordAllAndLinkNavigationsAreNotRecorded()
		{
			string strResult = m_Tester.Run(form =>
			{
				string strDir = Path.Combine(Path.GetTempPath(), "ft-record-rules");
				Directory.CreateDirectory(strDir);
				File.WriteAllText(Path.Combine(strDir, "a.htm"), "<html><head><title>A</title></head><body><p id=p>text</p><a href=b.htm><b id=b>go</b></a></body></html>");
				File.WriteAllText(Path.Combine(strDir, "b.htm"), "<html><head><title>B</title></head><body>b</body></html>");
				WebAutomationReferences.BrowserMgr browser = WAGlobals.g_GlobalRefs.g_BrowserMgr;
				WAGlobals.g_GlobalRefs.g_ScriptMgr.NeedToSave = false;
				RunningTester.Call(form, "menuNew_Click", null, EventArgs.Empty);
				bool bRecordAll = FunctionalTester.INIValues.Settings.RecordAll;
				bool bSmart = FunctionalTester.INIValues.Settings.SmartRecording;
				// Both settings are shared and changed for the test, and the finally block
				// restores them even when recording throws.
				FunctionalTester.INIValues.Settings.RecordAll = false;
				FunctionalTester.INIValues.Settings.SmartRecording = false;
				try
				{
					TesterGlobals.g_RecordMgr.StartRecording();
					// Marks the next navigation as coming from the toolbar. The first output line,
					// False, shows the flag has been cleared by the time recording stops.
					TesterGlobals.g_RecordMgr.m_bToolbarActive = true;
					browser.Navigate(new Uri(Path.Combine(strDir, "a.htm")).AbsoluteUri);
					mshtml.DispHTMLDocument doc = (mshtml.DispHTMLDocument)browser.BaseHtmlDoc;
					// A plain click on paragraph text is not recorded while RecordAll is off.
					doc.getElementById("p").click();
					// Clicking the bold text inside the link is recorded as a Click on the link.
					// The navigation that follows is not recorded again.
					doc.getElementById("b").click();
					TesterGlobals.g_RecordMgr.StopRecording();
				}
				finally
				{
					FunctionalTester.INIValues.Settings.RecordAll = bRecordAll;
					FunctionalTester.INIValues.Settings.SmartRecording = bSmart;
				}
				return TesterGlobals.g_RecordMgr.m_bToolbarActive + "\n" + RunningTester.Outline(form);
			});

			string[] lines = strResult.Split('\n');
			Assert.Equal("False", lines[0]);
			// the bold text clicks its link, whose navigation is not recorded again
			Assert.StartsWith("  Action:Click", lines[3]);
			Assert.Contains("link", lines[3]);
			Assert.Equal("", lines[4]);
		}

		[Fact]
		public void ChangeAndClickInAFrameAndTheAddressTypedAfterANewWindowLinkAreRecordedAndPlayBack()
		{
			string strResult = m_Tester.Run(form =>
			{
				string strDir = Path.Combine(Path.GetTempPath(), "ft-record-frame");
				Directory.CreateDirectory(strDir);
				File.WriteAllText(Path.Combine(strDir, "a.htm"), "<html><head><title>A</title></head><body><a id=pop href=a.htm target=_blank>pop</a></body></html>");
				File.WriteAllText(Path.Combine(strDir, "top.htm"), "<html><head><title>Top</title></head><body><iframe name=f src=in.htm></iframe></body></html>");
				File.WriteAllText(Path.Combine(strDir, "in.htm"), "<html><head><title>In</title></head><body><input id=t value=''><a id=go href=next.htm>go</a></body></html>");
				File.WriteAllText(Path.Combine(strDir, "next.htm"), "<html><head><title>Next</title></head><body>next</body></html>");
				WebAutomationReferences.BrowserMgr browser = WAGlobals.g_GlobalRefs.g_BrowserMgr;
				RunningTester.NewScript(form);

				TesterGlobals.g_RecordMgr.StartRecording();
				browser.Navigate(new Uri(Path.Combine(strDir, "a.htm")).AbsoluteUri);
				((mshtml.DispHTMLDocument)browser.BaseHtmlDoc).getElementById("pop").click();
				browser.Navigate(new Uri(Path.Combine(strDir, "top.htm")).AbsoluteUri);
				// the frame loading its page, as a frameset loads its frames, is not the user's navigation
				object o = null, oFrame = "f";
				// Calls the browser's Navigate with the URL, flags, target frame name, post data
				// and headers. Only the frame name "f" is set, so in.htm loads into the iframe.
				browser.IExplorer.Navigate(new Uri(Path.Combine(strDir, "in.htm")).AbsoluteUri, ref o, ref oFrame, ref o, ref o);
				mshtml.DispHTMLDocument frame = (mshtml.DispHTMLDocument)BrowserUtils.BrowserUtil.ExtractDoc(browser.BaseHtmlDoc, 0);
				((mshtml.IHTMLInputElement)frame.getElementById("t")).value = "me";
				((mshtml.IHTMLElement3)frame.getElementById("t")).FireEvent("onchange", ref o);
				frame.getElementById("go").click();
				TesterGlobals.g_RecordMgr.StopRecording();
				string strScript = Path.Combine(strDir, "frame.nscr");
				// The script is saved and loaded again before playback, so the frame location must
				// survive the file.
				WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strScript);

				// played back after loading: inside the frame, the top page staying
				RunningTester.Call(form, "LoadScript", strScript);
				browser.Navigate("about:blank");
				RunningTester.PlayNodeByNode(form);

				return RunningTester.Outline(form) + RunningTester.States(form) + browser.Title + " "
					+ (BrowserUtils.BrowserUtil.ExtractDoc(browser.BaseHtmlDoc, 0) as mshtml.DispHTMLDocument)?.title;
			});

			string[] lines = strResult.Split('\n');
			Assert.StartsWith("  Action:NavigateTo", lines[2]);
			Assert.StartsWith("  Action:WaitOnBrowser", lines[3]);
			Assert.StartsWith("  Action:Click", lines[4]);
			// the address typed after the new window's link
			Assert.StartsWith("  Action:NavigateTo", lines[5]);
			Assert.StartsWith("  Action:WaitOnBrowser", lines[6]);
			Assert.StartsWith("  Action:WaitOnBrowser", lines[7]);
			Assert.StartsWith("  Action:SetText", lines[8]);
			Assert.StartsWith("  Action:Click", lines[9]);
			Assert.StartsWith("  Action:WaitOnBrowser", lines[10]);
			Assert.Equal("Successful Successful Successful Successful Successful Successful Successful Successful Successful Top Next", lines[11]);
		}

		[Fact]
		public void InsertedWaitsOpenTheirFormAndSaveTheValueSet()
		{
			string strOutline = m_Tester.Run(form =>
			{
				RunningTester.NewScript(form);
				ElroLor.CalriRen.TreeNode section = RunningTester.Tree(form).Nodes[0].FirstNode;
				// Both wait kinds are inserted into the first section, and each call adds "True "
				// when its form opened.
				string strResult = SetInsertedWait(form, section, WAGlobals.BuiltInFunctions.WaitOnBrowserMinTime, "txtMinWaitTime")
					+ SetInsertedWait(form, section, WAGlobals.BuiltInFunctions.WaitOnBrowserUntil, "txtMaxWaitTime");
				string strScript = Path.Combine(Path.GetTempPath(), "ft-record-waits.nscr");
				WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strScript);
				RunningTester.Call(form, "LoadScript", strScript);
				return strResult + RunningTester.Outline(form);
			});

			// After save and load, the min-time wait reads 500ms from txtMinWaitTime and the until
			// wait reads 500ms from txtMaxWaitTime.
			Assert.Equal("True True ScriptTitle:Script Title\n Section:New Section\n  Action:WaitOnBrowserWait min time 500ms\n  Action:WaitOnBrowserWait time 500ms\n", strOutline);
		}

		/// <summary>Inserts the wait, opens its form by a double click, enters 500 and presses OK.</summary>
		private static string SetInsertedWait(FunctionalTester form, ElroLor.CalriRen.TreeNode section, WAGlobals.FunctionStruct Function, string strField)
		{
			// The blank action is placed in the section and selected, so the tree's double-click
			// handler opens the form of the selected node.
			ElroLor.CalriRen.TreeNode node = TesterGlobals.g_RecordMgr.InsertBlankBaseAction(section, true, Function);
			RunningTester.Tree(form).SelectedNode = node;
			RunningTester.Call(form, "RecorderTreeView_DoubleClick", null, EventArgs.Empty, new ElroLor.TelnoTro.OTTEventArgs(), false);
			System.Windows.Forms.Form actionForm = WAGlobals.g_MemberArray.Find(Function).ActionForm;
			// A form that did not open yields "False ", which the caller's expected string
			// rejects.
			if (!actionForm.Visible)
				return "False ";
			System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			((System.Windows.Forms.TextBox)actionForm.GetType().GetField(strField, flags).GetValue(actionForm)).Text = "500";
			actionForm.GetType().GetMethod("btnOK_Click", flags).Invoke(actionForm, new object[] { null, EventArgs.Empty });
			return "True ";
		}
	}
}
