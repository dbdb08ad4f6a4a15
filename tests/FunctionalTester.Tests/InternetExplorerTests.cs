/*
 * Drives BrowserMgr and the program's built-in Click against pages written to a fresh temporary
 * folder. It checks navigation events, cancellation, frames, document click handlers and a form
 * post. xUnit builds a new instance for each test. The constructor makes the folder, and Dispose
 * deletes it and puts back the two global references that LaunchBrowser overwrites. Each test
 * writes its pages with Page, then launches the browser, then navigates. The form test instead
 * serves its pages from an HttpListener on a loopback port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using mshtml;
using WebAutomationReferences;
using Xunit;

namespace FunctionalTester.Tests
{
	// The browser stand-in, through the browser manager where the program has one, else through
	// the calls the program's code makes on it.
	[Collection("WinForms")]
	public class InternetExplorerTests : IDisposable
	{
		/// <summary>
		/// A Guid in "N" format (32 hex digits, no dashes) keeps each test's folder apart from
		/// every other test's.
		/// </summary>
		private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "ietest" + Guid.NewGuid().ToString("N"));

		// The program's globals as other tests left them; put back after each test.
		private readonly GlobalRefs m_OldRefs = Globals.g_GlobalRefs;
		/// <summary>
		/// Both references are captured before any test runs, because LaunchBrowser replaces both
		/// of them.
		/// </summary>
		private readonly GlobalRefs m_OldExposedRefs = BuiltInFunctions.Exposed.myGlobals;

		public InternetExplorerTests()
		{
			Directory.CreateDirectory(m_Dir);
		}

		public void Dispose()
		{
			Globals.g_GlobalRefs = m_OldRefs;
			BuiltInFunctions.Exposed.myGlobals = m_OldExposedRefs;
			// Recursive, so the pages written into the folder go with it.
			Directory.Delete(m_Dir, true);
		}

		private string Page(string strName, string strHtml)
		{
			string strPath = Path.Combine(m_Dir, strName);
			File.WriteAllText(strPath, strHtml);
			// Returns the file URI of the page. The tests compare mgr.URL with exactly this
			// string, so the manager must report the URL in the same form.
			return new Uri(strPath).AbsoluteUri;
		}

		/// <summary>
		/// After loading the browser, installs the manager in Globals.g_GlobalRefs and in
		/// BuiltInFunctions.Exposed.myGlobals. That is how Exposed.Click reaches this browser.
		/// </summary>
		private BrowserMgr LaunchBrowser()
		{
			BrowserMgr mgr = new BrowserMgr();
			mgr.EnsureBrowserIsLoaded(null);
			Globals.g_GlobalRefs = new GlobalRefs();
			Globals.g_GlobalRefs.g_BrowserMgr = mgr;
			BuiltInFunctions.Exposed.myGlobals = Globals.g_GlobalRefs;
			return mgr;
		}

		[Fact]
		public void NavigateReadsTitleTextAndAnElement()
		{
			string url = Page("a.htm", "<html><head><title>First &amp; Page</title></head><body><p>Hello <b>world</b></p><input name=q value=x><input name=q value=y></body></html>");
			BrowserMgr mgr = LaunchBrowser();
			List<string> events = new List<string>();
			mgr.NavigateCompleteEvent += u => events.Add("navigated " + u);
			mgr.DocumentCompleteEvent += () => events.Add("complete");

			mgr.Navigate(url);

			// NavigateComplete must fire once, carrying the URL, and before DocumentComplete,
			// which also fires once.
			Assert.Equal(new[] { "navigated " + url, "complete" }, events);
			Assert.Equal(url, mgr.URL);
			Assert.Equal("First & Page", mgr.Title);
			// Inline text inside <b> joins its paragraph's text, so "Hello " plus "world" reads as
			// "Hello world".
			Assert.Contains("Hello world", mgr.innerText);
			// A number passed as the name argument picks by zero-based position, so 1 is the
			// second INPUT, the one with value y.
			IHTMLElement second = (IHTMLElement)mgr.BaseHtmlDoc.getElementsByTagName("INPUT").item(1, null);
			HtmlElementStruct.INPUT input = (HtmlElementStruct.INPUT)HtmlElementStruct.CreateStruct(second, 0);
			Assert.Equal("INPUT", input.TagName);
			Assert.Equal("q", input.Name);
			Assert.Equal("y", input.Value);
			// Both inputs are named q, and the struct's Quantity reports 2.
			Assert.Equal(2, input.Quantity);
			Assert.False(input.LOCATION.WithinAFrame);
		}

		[Fact]
		public void BeforeNavigateCancelKeepsThePage()
		{
			string first = Page("a.htm", "<title>First</title>");
			string second = Page("b.htm", "<title>Second</title>");
			BrowserMgr mgr = LaunchBrowser();
			mgr.Navigate(first);
			// Registered after the first navigation, so only the second is cancelled, by setting
			// the final ref bool. URL and title must stay those of the first page.
			mgr.BeforeNavigateCompleteEvent += delegate (object p, ref object u, ref object f, ref object t, ref object d, ref object h, ref bool c) { c = true; };
			mgr.Navigate(second);
			Assert.Equal(first, mgr.URL);
			Assert.Equal("First", mgr.Title);
		}

		[Fact]
		public void FramesAreTheirOwnDocuments()
		{
			Page("inner.htm", "<title>Inner</title><body><span id=s>in frame</span></body>");
			string url = Page("top.htm", "<title>Top</title><frameset><frame name=main src='inner.htm'></frameset>");
			BrowserMgr mgr = LaunchBrowser();
			mgr.Navigate(url);
			// ExtractDoc with index 0 yields the document of the first frame. Its window takes the
			// name from the frame's name attribute.
			HTMLDocument frameDoc = BrowserUtils.BrowserUtil.ExtractDoc(mgr.BaseHtmlDoc, 0);
			Assert.Equal("main", frameDoc.parentWindow.name);
			// The top document's innerText must include text from inside the frame.
			Assert.Contains("in frame", mgr.innerText);
			HtmlElementStruct.BASE span = HtmlElementStruct.CreateStruct(frameDoc.getElementById("s"), 0);
			Assert.True(span.LOCATION.WithinAFrame);
			Assert.Equal(1, span.LOCATION.TotalFrames);
		}

		[Fact]
		public void ClickNavigatesUnlessADocumentHandlerCancels()
		{
			string first = Page("a.htm", "<title>First</title><body><a id=go href='b.htm'>next</a></body>");
			Page("b.htm", "<title>Second</title><body>two</body>");
			BrowserMgr mgr = LaunchBrowser();
			mgr.Navigate(first);
			bool bAllow = false;
			IHTMLElement clicked = null;
			((HTMLDocumentEvents2_Event)mgr.BaseHtmlDoc).onclick += delegate (IHTMLEventObj e) { clicked = e.srcElement; return bAllow; };
			IHTMLElement anchor = mgr.BaseHtmlDoc.getElementById("go");

			// Click reports true even when a handler cancels the navigation.
			Assert.True(BuiltInFunctions.Exposed.Click(anchor));
			Assert.Same(anchor, clicked);
			Assert.Equal(first, mgr.URL);

			bAllow = true;
			// With the handler allowing it, the relative href b.htm resolves against a.htm's
			// folder.
			BuiltInFunctions.Exposed.Click(anchor);
			Assert.Equal("Second", mgr.Title);
		}

		[Fact]
		public void PostFormSendsItsFieldsToTheLocalServer()
		{
			HttpListener listener = new HttpListener();
			// Random.Next(20000) gives 0 to 19999, so the port lies between 20000 and 39999, which
			// makes a clash with another listener less likely.
			int port = 20000 + new Random().Next(20000);
			string prefix = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(prefix);
			listener.Start();
			string body = null;
			Thread server = new Thread(() =>
			{
				// Serves exactly two requests: the GET for the form page and the POST it sends. A
				// third request would get no answer.
				for (int i = 0; i < 2; i++)
				{
					HttpListenerContext ctx = listener.GetContext();
					// Every request gets the form page unless it is the POST, whose body is kept
					// for the assertion.
					string answer = "<title>Form</title><form method=post action='/post'><input name=a value='1 2'><input type=submit name=go value=Send></form>";
					if (ctx.Request.HttpMethod == "POST")
					{
						body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
						answer = "<title>Thanks</title>";
					}
					byte[] data = Encoding.UTF8.GetBytes(answer);
					ctx.Response.OutputStream.Write(data, 0, data.Length);
					ctx.Response.Close();
				}
			});
			server.Start();
			try
			{
				BrowserMgr mgr = LaunchBrowser();
				mgr.Navigate(prefix + "form");
				// The second INPUT is the submit button. Clicking it submits the form, with the
				// button's own name and value included.
				BuiltInFunctions.Exposed.Click((IHTMLElement)mgr.BaseHtmlDoc.getElementsByTagName("INPUT").item(1, null));
				// The body is URL-encoded in document order: "1 2" becomes "1+2", and go=Send
				// comes from the clicked button.
				Assert.Equal("a=1+2&go=Send", body);
				// The form's action "/post" resolves against the listener prefix.
				Assert.Equal(prefix + "post", mgr.URL);
				Assert.Equal("Thanks", mgr.Title);
			}
			finally
			{
				// Waits at most five seconds for the server thread before stopping the listener,
				// so a test that sends fewer requests still ends.
				server.Join(5000);
				listener.Stop();
			}
		}
	}
}
