/*
 * Tests the built-in action functions through the Exposed class, in the same order of steps the
 * program uses: the constructor loads the types, and Open loads the members the first time, starts
 * a BrowserMgr, connects it to the shared global references and navigates to a page written in a
 * temporary folder. Globals is static and stays for the whole process, so every test sees what
 * earlier tests left there. The "WinForms" collection keeps these tests from running alongside the
 * other classes in that collection. Elm finds an element again the way an action finds it, and
 * Logged reads the error log that Open clears. Dispose closes the browser and deletes the folder.
 */
using System;
using System.IO;
using System.Xml;
using BuiltInFunctions;
using mshtml;
using WebAutomationReferences;
using Xunit;

namespace FunctionalTester.Tests
{
	/// <summary>The built-in action functions: loaded as the program loads them, then run on local pages in the browser stand-in.</summary>
	[Collection("WinForms")]
	public class BuiltInFunctionsTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so each test gets its own folder. The "N"
		/// format writes the Guid as 32 hex digits with no dashes, which gives names such as
		/// ft-builtin-3f2a… and keeps them from colliding.
		/// </summary>
		private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "ft-builtin-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Only Open sets this. It stays null in tests that never open a page, such as the shell
		/// command and ForEach tests, and Dispose checks for that before closing.
		/// </summary>
		private BrowserMgr m_BrowserMgr;

		/// <summary>
		/// Runs again before every test. Each step is safe to repeat: the references are created
		/// only once, and loading the types a second time is what the program does at each start.
		/// </summary>
		public BuiltInFunctionsTests()
		{
			Directory.CreateDirectory(m_Dir);
			// As the program starts: the types, then the members from the folder holding
			// BuiltInFunctions.dll (the program's own folder; here the one the runner copied it to).
			// Errors are logged instead of shown, so a failure cannot wait on a dialog.
			Globals.g_nShowLimit = 0;
			// The folder name with a trailing separator, so a build folder such as …/bin/Debug
			// becomes …/bin/Debug/.
			Product.ProductInformation.PATH_ExposedDLLPath = Path.GetDirectoryName(typeof(Exposed).Assembly.Location) + Path.DirectorySeparatorChar;
			// The first test creates the references and later tests reuse them. Open replaces only
			// the browser manager they hold.
			if (Globals.g_GlobalRefs == null)
				Globals.g_GlobalRefs = new GlobalRefs();
			Globals.LoadAllTypes();
		}

		/// <summary>
		/// The browser is closed before the folder is deleted because it may still have a page from
		/// that folder open. The recursive delete also removes the pages that were reached only
		/// through links.
		/// </summary>
		public void Dispose()
		{
			if (m_BrowserMgr != null)
				m_BrowserMgr.CloseBrowser();
			Directory.Delete(m_Dir, true);
		}

		private string Page(string strName, string strHtml)
		{
			string strPath = Path.Combine(m_Dir, strName);
			File.WriteAllText(strPath, strHtml);
			return new Uri(strPath).AbsoluteUri;
		}

		/// <summary>A browser launched by the browser manager the functions reach through myGlobals, on the page given.</summary>
		private BrowserMgr Open(string strHtml)
		{
			// The member list is empty only before anything has loaded it.
			// LoadAllMembersLoadsEveryDescribedFunctionWithItsForms replaces it and loads it on
			// its own.
			if (Globals.g_MemberArray.Count == 0)
				Globals.LoadAllMembers();
			m_BrowserMgr = new BrowserMgr();
			m_BrowserMgr.EnsureBrowserIsLoaded(null);
			// The manager must be on the references before they are handed to Exposed.myGlobals,
			// because that is the only way the functions reach a browser.
			Globals.g_GlobalRefs.g_BrowserMgr = m_BrowserMgr;
			Exposed.myGlobals = Globals.g_GlobalRefs;
			m_BrowserMgr.Navigate(Page("page.htm", strHtml));
			// Clears the log after navigation, so Logged only sees messages from the test's own
			// calls.
			Exposed.ClearErrorMessage();
			return m_BrowserMgr;
		}

		/// <summary>
		/// Two steps: the id finds the live element, and CreateStruct followed by FindHtmlElm finds
		/// it again from the recorded struct. Each test therefore also checks that matching leads
		/// back to the same element.
		/// </summary>
		private IHTMLElement Elm(string strId)
		{
			IHTMLElement htmlElm = ((DispHTMLDocument)m_BrowserMgr.BaseHtmlDoc).getElementById(strId);
			// Found again the way an action finds it: by the struct recorded from the element.
			return Exposed.FindHtmlElm(HtmlElementStruct.CreateStruct(htmlElm, 0));
		}

		/// <summary>
		/// Scans the whole log. Messages stay in it until the next ClearErrorMessage, so a state
		/// logged earlier in the same test still counts.
		/// </summary>
		private static bool Logged(Globals.enState state)
		{
			for (int i = 0; i < Exposed.ErrorMessage.Count; i++)
				if (Exposed.ErrorMessage[i].State == state)
					return true;
			return false;
		}

		[Fact]
		public void LoadAllMembersLoadsEveryDescribedFunctionWithItsForms()
		{
			// An empty collection makes the count checked below equal to exactly what
			// LoadAllMembers adds.
			Globals.g_MemberArray = new MemberCollectionClass.MemberCollection();

			Assert.True(Globals.LoadAllMembers());

			XmlDocument doc = new XmlDocument();
			// Exposed.Expose is an XML description with one doc/members/member node per function.
			// The equal counts show that each described function became exactly one member.
			doc.LoadXml(Exposed.Expose);
			Assert.Equal(doc.SelectNodes("doc/members/member").Count, Globals.g_MemberArray.Count);
			Assert.Same(Globals.g_GlobalRefs, Exposed.myGlobals);
			Assert.NotNull(Globals.g_MemberArray.Find(Globals.BuiltInFunctions.ELSE));
			Assert.Equal("verify", Globals.g_MemberArray.Find(Globals.BuiltInFunctions.TitleContains).FilterArray[0]);
			// The description the editor shows: text, the parameters as links, a choice list for a declared one.
			MemberStruct count = Globals.g_MemberArray.Find(Globals.BuiltInFunctions.TotalNumberOfElements);
			// The editor text shows the name as function text and the first parameter as a link
			// with id "0". For TotalNumberOfElements the parameter with id "2" becomes a drop-down
			// whose options start with LessThen.
			Assert.StartsWith("<Font Type=\"Function\">Number of </Font><Font Type=\"Variable\" Style=\"BlueUnderline_Hand\" id=\"0\"", count.BaseDescription);
			Assert.Contains("<Select Type=\"Variable\" id=\"2\"><Option value=\"LessThen\" >LessThen</Option>", count.ComplexDescription);
			foreach (Globals.FunctionStruct f in new Globals.FunctionStruct[] {
				Globals.BuiltInFunctions.Click, Globals.BuiltInFunctions.ForEach, Globals.BuiltInFunctions.SetText,
				Globals.BuiltInFunctions.Checkable, Globals.BuiltInFunctions.NavigateTo, Globals.BuiltInFunctions.SubmitForm,
				Globals.BuiltInFunctions.WaitOnBrowser, Globals.BuiltInFunctions.WaitOnBrowserUntil,
				Globals.BuiltInFunctions.WaitOnBrowserWithPushPageOption, Globals.BuiltInFunctions.WaitOnBrowserWithTitleCheck,
				Globals.BuiltInFunctions.WaitOnBrowserMinTime, Globals.BuiltInFunctions.SelectDropDown,
				Globals.BuiltInFunctions.SelectDropDownRandom, Globals.BuiltInFunctions.SelectDropDownIndexed,
				Globals.BuiltInFunctions.SelectDropDownVariable, Globals.BuiltInFunctions.ActionCollection,
				Globals.BuiltInFunctions.IF, Globals.BuiltInFunctions.ELSEIF, Globals.BuiltInFunctions.WHILE })
				Assert.NotNull(Globals.g_MemberArray.Find(f).ActionForm);
			foreach (Globals.FunctionStruct f in new Globals.FunctionStruct[] {
				Globals.BuiltInFunctions.TitleContains, Globals.BuiltInFunctions.InnerText, Globals.BuiltInFunctions.InnerHtml })
				Assert.NotNull(Globals.g_MemberArray.Find(f).FunctionForm);
		}

		[Fact]
		public void ClickNavigatesBackGoesBackAndSubmitFormSendsTheFields()
		{
			// The link and form targets are written before Open, so they exist when Click and
			// SubmitForm navigate to them.
			Page("next.htm", "<html><head><title>Next</title></head><body>next</body></html>");
			Page("found.htm", "<html><head><title>Found</title></head><body>found</body></html>");
			BrowserMgr browser = Open("<html><head><title>Start</title></head><body><a id=go href=next.htm>go</a>" +
				"<form id=f action=found.htm method=get><input id=q name=q value=abc></form></body></html>");

			// Click follows the link and GoBack returns to the start page. Each step is checked by
			// the page title.
			Assert.True(Exposed.Click(Elm("go")));
			Assert.Equal("Next", browser.Title);
			Assert.True(Exposed.GoBack());
			Assert.Equal("Start", browser.Title);

			// Called on the input rather than its form, SubmitForm returns false and logs an
			// Error. Called on the form, it sends a GET request, and a GET puts the fields in the
			// query string, which is why the URL holds q=abc.
			Assert.False(Exposed.SubmitForm(Elm("q")));
			Assert.True(Logged(Globals.enState.Error));
			Assert.True(Exposed.SubmitForm(Elm("f")));
			Assert.Equal("Found", browser.Title);
			Assert.Contains("q=abc", browser.URL);
		}

		[Fact]
		public void SetTextAndCheckableChangeTheElement()
		{
			// One input, one textarea and one checkbox. SetText and SetTextArea handle the first
			// two, and Checkable handles the checkbox.
			Open("<html><body><input id=t name=t value=old><textarea id=a name=a>x</textarea><input id=c type=checkbox name=c></body></html>");

			Assert.True(Exposed.SetText(Elm("t"), "new text"));
			Assert.Equal("new text", ((IHTMLInputElement)Elm("t")).value);
			Assert.True(Exposed.SetTextArea(Elm("a"), "area"));
			Assert.Equal("area", ((IHTMLTextAreaElement)Elm("a")).value);

			// "Checked" sets the box and "toggle" flips it back. "sideways" matches neither, so
			// the call returns false and logs an Error.
			Assert.True(Exposed.Checkable(Elm("c"), "Checked"));
			Assert.True(((IHTMLInputElement)Elm("c")).@checked);
			Assert.True(Exposed.Checkable(Elm("c"), "toggle"));
			Assert.False(((IHTMLInputElement)Elm("c")).@checked);
			Assert.False(Exposed.Checkable(Elm("c"), "sideways"));
			Assert.True(Logged(Globals.enState.Error));
		}

		[Fact]
		public void DropDownSelectsByTextValueAndPosition()
		{
			// "~NotSet~" marks the side of the choice that is not used. The text "two" still
			// selects "Two" (index 1), and the value "3" selects index 2. The integer overload
			// with 2 and false leaves index 0 selected, which FindSelectedOption reads back as
			// "One".
			Open("<html><body><select id=s name=s><option value=1>One</option><option value=2>Two</option><option value=3>Three</option></select>"
				+ "<select id=p name=p><option value=''>Choose</option><option value=1>One</option></select></body></html>");
			IHTMLSelectElement select = (IHTMLSelectElement)Elm("s");

			Assert.True(Exposed.SelectDropDown(Elm("s"), "two", "~NotSet~", false));
			Assert.Equal(1, select.selectedIndex);
			Assert.True(Exposed.SelectDropDown(Elm("s"), "~NotSet~", "3", true));
			Assert.Equal(2, select.selectedIndex);
			Assert.True(Exposed.SelectDropDown(Elm("s"), 2, false));
			Assert.Equal(0, select.selectedIndex);
			Assert.Equal("One", Exposed.FindSelectedOption(Elm("s")));

			// Failing cases: both sides unset (this one logs an Error), a text that no option has,
			// the same with an empty value on the second select, and the integer overload with 3
			// and true.
			Assert.False(Exposed.SelectDropDown(Elm("s"), "~NotSet~", "~NotSet~", true));
			Assert.True(Logged(Globals.enState.Error));
			Assert.False(Exposed.SelectDropDown(Elm("s"), "Four", "~NotSet~", false));
			// a text the page lacks, the value box left empty
			Assert.False(Exposed.SelectDropDown(Elm("p"), "Four", "", true));
			// a position past the last option
			Assert.False(Exposed.SelectDropDown(Elm("s"), 3, true));
		}

		[Fact]
		public void TitleAndInnerTextChecksPassAndFail()
		{
			// The third argument decides case: with "True", "order" does not match "Order Page",
			// and with "False", "order page" equals it. "not contained" passes when the text is
			// absent. An unknown operator such as "begins" returns false.
			Open("<html><head><title>Order Page</title></head><body><p>Hello there</p><p>Goodbye now</p></body></html>");

			Assert.True(Exposed.Title("Order", "Contains", "True"));
			Assert.False(Exposed.Title("order", "contains", "True"));
			Assert.True(Logged(Globals.enState.Error));
			Assert.True(Exposed.Title("order page", "equals", "False"));
			Assert.True(Exposed.Title("Invoice", "not contained", "True"));
			Assert.False(Exposed.Title("Order", "begins", "True"));

			// The two paragraphs' inner text is joined by \r\n, so "Hello\r\nGoodbye" is found but
			// the reverse order is not. InnerHtml compares against the markup, tags included.
			Assert.True(Exposed.InnerText("Hello\r\nGoodbye", "contains", "True"));
			Assert.False(Exposed.InnerText("Goodbye\r\nHello", "contains", "True"));
			Assert.True(Exposed.InnerText("hello", "contains", "False"));
			Assert.True(Exposed.InnerText("Farewell", "not contained", "True"));
			Assert.True(Exposed.InnerHtml("<p>Hello there</p>", "contains", "True"));
			Assert.False(Exposed.InnerText("Hello", "begins", "True"));
		}

		[Fact]
		public void WaitOnBrowserReturnsOnceThePageIsCompleteAndCountsItsRetries()
		{
			Open("<html><head><title>Loaded</title></head><body>done</body></html>");
			// g_State is shared with every other test, so the Playing state set here is put back
			// in the finally block.
			Globals.enCurrentState oldState = Globals.g_State;
			Globals.g_State = Globals.enCurrentState.Playing;
			try
			{
				// Without a retry count, the call simply waits until the page reaches
				// READYSTATE_COMPLETE, and the title check then finds "load" in "Loaded".
				Assert.True(Exposed.WaitOnBrowser(null));
				Assert.Equal(SHDocVw.tagREADYSTATE.READYSTATE_COMPLETE, m_BrowserMgr.IExplorer.ReadyState);
				Assert.True(Exposed.WaitOnBrowserTitleCheck("load"));

				// A retry count of 0 allows one more wait, then the count is spent.
				ValueStruct retries = new ValueStruct("System.Int32", 0);
				// The same ValueStruct is passed twice because the call changes the count stored
				// in it. The second call finds the count spent, returns false and logs an
				// Informational message.
				Assert.True(Exposed.WaitOnBrowser(retries));
				Assert.False(Exposed.WaitOnBrowser(retries));
				Assert.True(Logged(Globals.enState.Informational));

				// A budget of 100 ms is spent by one wait (at least its 600 ms quiet spell).
				ValueStruct budget = new ValueStruct("System.Int32", 100);
				// The call subtracts the time it waited from budget.obj. The result is therefore
				// at most 100 − MIN_WAIT, and the next call returns false.
				Assert.True(Exposed.WaitOnBrowserUntil(budget));
				Assert.True((int)budget.obj <= 100 - BrowserMgr.MIN_WAIT);
				Assert.False(Exposed.WaitOnBrowserUntil(budget));
			}
			finally
			{
				Globals.g_State = oldState;
			}
		}

		[Fact]
		public void FireEventReachesThePageFromTheEventThread()
		{
			Open("<html><body><input id=t name=t value=x></body></html>");
			// The handler is attached to the document, so it also receives the change event that
			// bubbles up from the input. It records "change:t".
			string strFired = null;
			((HTMLDocumentEvents2_Event)m_BrowserMgr.BaseHtmlDoc).onchange += delegate (IHTMLEventObj e) { strFired = e.type + ":" + e.srcElement.id; };
			IHTMLElement input = ((DispHTMLDocument)m_BrowserMgr.BaseHtmlDoc).getElementById("t");

			// Setup starts the event thread and CleanUp stops it. FireEvent returns before the
			// handler has run, so the loop polls for up to 200 × 10 ms, about 2 s. After CleanUp,
			// an empty event name makes FireEvent return false.
			Exposed.Setup();
			try
			{
				Assert.True(Exposed.FireEvent(HtmlElementStruct.CreateStruct(input, 0), "OnChange"));
				for (int i = 0; i < 200 && strFired == null; i++)
					System.Threading.Thread.Sleep(10);
			}
			finally
			{
				Exposed.CleanUp();
			}
			Assert.Equal("change:t", strFired);
			Assert.False(Exposed.FireEvent(HtmlElementStruct.CreateStruct(input, 0), ""));
		}

		[Fact]
		public void ShellCommandPassesOnlyWhenItsOutputHoldsTheText()
		{
			// This test never calls Open, so it clears the log itself. A match logs an
			// Informational message and a miss logs an Error.
			Exposed.ClearErrorMessage();
			Assert.True(Exposed.ExecuteShellCommand("echo hello world", "hello"));
			Assert.True(Logged(Globals.enState.Informational));
			Assert.False(Exposed.ExecuteShellCommand("echo hello", "goodbye"));
			Assert.True(Logged(Globals.enState.Error));

			// a command that fills its error pipe before it writes its output
			System.Threading.Tasks.Task<bool> flood = System.Threading.Tasks.Task.Run(() => Exposed.ExecuteShellCommand("sh -c \"head -c 200000 /dev/zero >&2; echo done\"", "done"));
			Assert.True(flood.Wait(60000) && flood.Result);
		}

		[Fact]
		public void ForEachStepsThroughTheListOnceAndConditionsPassThrough()
		{
			// ForEach writes the next element into item and advances index on each call, and
			// returns false after the last one. Two elements produce "ab".
			System.Collections.ArrayList list = new System.Collections.ArrayList(new string[] { "a", "b" });
			ValueStruct item = new ValueStruct("System.String", null);
			ValueStruct index = new ValueStruct("System.Int32", 0);
			string strSeen = "";
			while (Exposed.ForEach(list, item, index))
				strSeen += (string)item.obj;

			Assert.Equal("ab", strSeen);
			// The condition functions return what they are given: IF(true), ELSE() and Not(false)
			// are true, and While(false) is false.
			Assert.True(Exposed.IF(true) && Exposed.ELSE() && !Exposed.While(false) && Exposed.Not(false));
		}

		[Fact]
		public void ElementCountsCompareTheMatchingElements()
		{
			// Three identical buttons, so the struct built from the first one matches all three.
			// Equal 3 and GreaterThen 2 pass, LessThen 3 and −1 fail, and the unknown "Same" logs
			// an Error.
			Open("<html><body><input type=button name=b value=Go><input type=button name=b value=Go><input type=button name=b value=Go></body></html>");
			IHTMLElement first = (IHTMLElement)((DispHTMLDocument)m_BrowserMgr.BaseHtmlDoc).getElementsByTagName("INPUT").item(null, 0);
			HtmlElementStruct.BASE button = HtmlElementStruct.CreateStruct(first, 0);

			Assert.Equal(3, Exposed.GetMatchingElements(button).Count);
			Assert.True(Exposed.TotalNumberOfElements(button, 3, "Equal"));
			Assert.True(Exposed.TotalNumberOfElements(button, 2, "GreaterThen"));
			Assert.False(Exposed.TotalNumberOfElements(button, 3, "LessThen"));
			Assert.False(Exposed.TotalNumberOfElements(button, -1, "Equal"));
			Assert.False(Exposed.TotalNumberOfElements(button, 3, "Same"));
			Assert.True(Logged(Globals.enState.Error));
			// no element, so no document to count in
			Assert.False(Exposed.TotalNumberOfElements(null, 3, "Equal"));

			// text near an element close to both ends of the page
			Open("<html><body>Name <input name=n></body></html>");
			// The second page holds "Name" only before the input. The 100-character search finds
			// one match Before and none After.
			HtmlElementStruct.BASE input = HtmlElementStruct.CreateStruct((IHTMLElement)((DispHTMLDocument)m_BrowserMgr.BaseHtmlDoc).getElementsByTagName("INPUT").item(null, 0), 0);
			Assert.Single(Exposed.HtmlCanBeFoundWithinXChar(Exposed.GetMatchingElements(input), "Name", 100, "Before"));
			Assert.Empty(Exposed.HtmlCanBeFoundWithinXChar(Exposed.GetMatchingElements(input), "Name", 100, "After"));
		}
	}
}
