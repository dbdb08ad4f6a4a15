/*
 * Drives one Internet Explorer instance over COM. It exposes the current page's title, URL, folder
 * part, and the text or HTML of the page plus every readable frame. It also opens or closes the
 * browser window and forwards browser events to its own public events. Navigate resets the
 * download counters that the event handlers advance, and WaitOnBrowser then polls Busy, ReadyState
 * and those counters until the page has stayed quiet long enough. Every wait loop returns success
 * early once Globals.g_State leaves Playing and PlayOne, so stopping playback does not block on a
 * slow page.
 */
using System;
using System.Windows.Forms;
using SHDocVw;
using mshtml;
using BrowserUtils;
using System.Drawing;
using Win32Api;
using ElroLor;
using ErrorReporting;
using System.Runtime.CompilerServices;
using System.Threading;
using Common;
using ActiveWindow;

namespace WebAutomationReferences
{
	/// <summary>
	/// Summary description for BrowserMgr.
	/// </summary>
	public partial class BrowserMgr
	{
        public event DocumentCompleteEventHandler DocumentCompleteEvent;
        public event NavigateCompleteEventHandler NavigateCompleteEvent;
        public event BeforeNavigateCompleteEventHandler BeforeNavigateCompleteEvent;
        public event DownloadBeginEventHandler DownloadBeginEvent;
        public event DownloadEndEventHandler DownloadEndEvent;
        public event NewWindow2_EventHandler NewWindow2;
        public event NewWindow3_EventHandler NewWindow3;
        public event BrowserClosed_EventHandler BrowserClosed_Event;
        private SHDocVw.InternetExplorer m_IExplorer = null;
        private IntPtr m_BrowserDocHwnd = IntPtr.Zero;
        private IntPtr m_Hwnd = IntPtr.Zero;
        private bool m_bBrowserLoaded = false;
        private bool m_bDisallowNavigate = false;
        /// <summary>
        /// These count DownloadBegin and DownloadComplete events since the last Navigate or
        /// finished wait. WaitOnBrowser treats a rise in the completed count as new activity.
        /// </summary>
        public int m_nDownLoadsBegin = 0;
        public int m_nDownLoadsComplete = 0;

        /// <summary>
        /// All times are in milliseconds and SLEEP_TIME is the polling step. MIN_WAIT of 600
        /// therefore means six quiet polls and MIN_PUSH_PAGE_CHECK_WAIT of 5000 means fifty, while
        /// MAX_WAIT of 180000 caps one busy stretch at three minutes.
        /// </summary>
        public const int SLEEP_TIME = 100;
        public const int MIN_PUSH_PAGE_CHECK_WAIT = 5000;
        public const int MIN_WAIT = 600;
        public const int MAX_WAIT = 180000;

        public IntPtr HWND
        {
            get
            {
                if (m_IExplorer != null)
                {
                    try
                    {
                        // The handle is read live from the browser; if that COM call fails, the
                        // stored m_Hwnd is returned instead.
                        return new IntPtr(IExplorer.HWND);
                    }
                    catch
                    {
                        return m_Hwnd;
                    }
                }
                return m_Hwnd;
            }
        }

        public IntPtr BrowserDocHwnd
        {
            get
            {
                // A found handle is cached, but a zero result is not, so the search repeats on the
                // next read until the window exists. CloseBrowser clears the cache.
                if (m_BrowserDocHwnd != IntPtr.Zero)
                    return m_BrowserDocHwnd;
                m_BrowserDocHwnd = Win32Api.Win32Api.FindWindowEx(this.HWND, IntPtr.Zero, "Shell DocObject View", null);
                if (m_BrowserDocHwnd == IntPtr.Zero)
                {
                    // This is the fallback search: TabWindowClass, then Shell DocObject View
                    // inside it, then Internet Explorer_Server inside that. Each step searches
                    // under the previous result, so a miss at any level leaves zero.
                    m_BrowserDocHwnd = Win32Api.Win32Api.FindWindowEx(this.HWND, IntPtr.Zero, "TabWindowClass", null);
                    m_BrowserDocHwnd = Win32Api.Win32Api.FindWindowEx(m_BrowserDocHwnd, IntPtr.Zero, "Shell DocObject View", null);
                    m_BrowserDocHwnd = Win32Api.Win32Api.FindWindowEx(m_BrowserDocHwnd, IntPtr.Zero, "Internet Explorer_Server", null);
                }
                return m_BrowserDocHwnd;
            }
        }

		public SHDocVw.InternetExplorer IExplorer
		{
			get
			{
				return m_IExplorer;
			}
		}

		public bool BrowserLoaded
		{
			get
			{
				return m_bBrowserLoaded;
			}
		}

		public string Title
		{
			get
			{
				try 
				{
					if (BaseHtmlDoc == null)
						return "";
					return (BaseHtmlDoc as mshtml.DispHTMLDocument).title;
				}
				catch
				{
				}			
				return "";
			}
		}
				 
		public string URL
		{
			get
			{
                try
                {
                    return IExplorer.LocationURL;
				}
				catch 
				{
                    // Any failure reading the location, including having no browser, yields this
                    // fixed text rather than an empty string.
                    return "Had a problem";
				}
			}
		}
	
		public HTMLDocument BaseHtmlDoc
		{
			get
			{
				try 
				{
					return IExplorer.Document as HTMLDocument;
				}
				catch
				{
				}			
				
				return null;
			}
		}

        public string Domain
        {
            get
            {
                try
                {
                    // The result is the document URL up to and including its last slash; for
                    // example a/b/page.htm gives a/b/. A URL with no slash gives an empty string,
                    // and so does any failure such as a missing document.
                    string strDomain = ((mshtml.DispHTMLDocument)BaseHtmlDoc).url;  

                    int nLastIndexOf = strDomain.LastIndexOf("/");

                    if (nLastIndexOf < 0)
                        return "";  // no domain exists, url is just page name

                    strDomain = strDomain.Substring(0, nLastIndexOf + 1);

                    return strDomain;
                }
                catch
                {
                }

                return "";
            }
        }

        public string innerHTML
		{
			get
			{
			    return GetInnnerHTML(BaseHtmlDoc);
			}
		}
		
		public string innerText
		{
			get
			{
				return GetInnnerText(BaseHtmlDoc);
			}
		}

		public bool DisallowNavigate
		{
			get
			{
				return m_bDisallowNavigate;
			}
			set
			{
				m_bDisallowNavigate = value;
			}
		}


		/// <summary>
		/// Concatenates the outer text of the document element with that of every frame's document,
		/// recursing into nested frames. Unreadable frames add nothing because ExtractDoc returns
		/// null for them. An exception part-way returns whatever was collected up to that point.
		/// </summary>
		private string GetInnnerText(mshtml.HTMLDocument doc)
		{
			string strReturn = "";

			try 
			{
				if (doc == null || ((mshtml.DispHTMLDocument)doc).documentElement == null)
					return "";
				strReturn = Common.Parser.GoodString(((mshtml.DispHTMLDocument)doc).documentElement.outerText);

				for (int nFrameIndex = 0; nFrameIndex < ((mshtml.IHTMLFramesCollection2)((mshtml.DispHTMLDocument)doc).frames).length; nFrameIndex++)
				{
					mshtml.HTMLDocument tmpDoc=  BrowserUtil.ExtractDoc(doc, nFrameIndex);
					strReturn += GetInnnerText(tmpDoc);
				}

			}
			catch
			{
			}

			return strReturn;

		}
		
		/// <summary>
		/// Performs the same frame walk as GetInnnerText, but collects outerHTML.
		/// </summary>
		private string GetInnnerHTML(mshtml.HTMLDocument doc)
		{
			string strReturn = "";

			try 
			{
				if (doc == null || ((mshtml.DispHTMLDocument)doc).documentElement == null)
					return "";
				strReturn = Common.Parser.GoodString(((mshtml.DispHTMLDocument)doc).documentElement.outerHTML);

				for (int nFrameIndex = 0; nFrameIndex < ((mshtml.IHTMLFramesCollection2)((mshtml.DispHTMLDocument)doc).frames).length; nFrameIndex++)
				{
					mshtml.HTMLDocument tmpDoc = BrowserUtil.ExtractDoc(doc, nFrameIndex);
					strReturn += GetInnnerHTML(tmpDoc);
				}
			}
			catch
			{
			}

			return strReturn;
		}

		/// <summary>
		/// Returns true only when a browser already exists and its window could be checked; in that
		/// case the window is brought to the foreground if it is not visible. Otherwise
		/// LaunchABrowser is called and false is returned. If a form is given, the new window is
		/// placed at the form's right edge: a 400-wide form at (100, 50) puts it at (500, 50).
		/// </summary>
		public bool EnsureBrowserIsLoaded(System.Windows.Forms.Form form)
		{
			if (m_IExplorer != null)
			{
				try
				{
					if (m_IExplorer != null
						&& ! (Win32Api.Win32Api.IsWindowVisible(new IntPtr(m_IExplorer.HWND))))
						ActiveWindow.SetFormUtil.SetForegroundWindow(new IntPtr(m_IExplorer.HWND));
				}
				catch
				{
					return false;
				}
				return true;
			}
			LaunchABrowser();
			if (form != null && m_IExplorer != null) SetFormUtil.MoveFormTo(new IntPtr(m_IExplorer.HWND), new Point(form.Location.X + form.Width, form.Location.Y));

			return false;
		}

		/// <summary>
		/// Does nothing unless m_bBrowserLoaded is set. The window is closed through HWND before
		/// m_IExplorer is cleared, because HWND reads the handle from the live browser.
		/// BrowserClosed_Event subscribers run afterwards, and any exception is swallowed.
		/// </summary>
		public void CloseBrowser()
		{ 
			try
			{
				if (! m_bBrowserLoaded)
					return;

				m_bBrowserLoaded = false;

				m_BrowserDocHwnd = IntPtr.Zero;

				if (m_IExplorer != null)
				{
					SetFormUtil.CloseWindow(this.HWND);
					m_IExplorer = null;
					m_Hwnd = IntPtr.Zero;
				}

                if (BrowserClosed_Event != null)
                    BrowserClosed_Event();
			}
			catch
			{
			}
		}		

		private void DocumentComplete()
		{
			// DynamicInvoke with null calls every subscriber late-bound with no arguments.
			if (DocumentCompleteEvent != null)
				DocumentCompleteEvent.DynamicInvoke(null);
		}
		
		private void NavigateComplete( object obj1, ref object obj)
		{
			// The URL arrives as an object, so a null value here throws on ToString.
			string strURL = obj.ToString();

			if (NavigateCompleteEvent != null)
				NavigateCompleteEvent(strURL);
		}
		
		/// <summary>
		/// Every argument is passed by reference, so a subscriber can change the URL or set Cancel
		/// to stop the navigation.
		/// </summary>
		private void BeforeNavigate(object pDisp, ref object URL, ref object objMissing, ref object objMissing2, ref object objMissing3, ref object objMissing4, ref bool Cancel)
		{	
			if (BeforeNavigateCompleteEvent != null)
				BeforeNavigateCompleteEvent(pDisp, ref URL,ref objMissing, ref objMissing2, ref objMissing3, ref objMissing4, ref Cancel);
		}
			
		private void m_IExplorer_DownloadBegin()
		{
			m_nDownLoadsBegin++;
			
			if (DownloadBeginEvent != null)
				DownloadBeginEvent();;
		}

		private void m_IExplorer_DownloadComplete()
		{
			m_nDownLoadsComplete++;
			
			if (DownloadEndEvent != null)
				DownloadEndEvent();;
		}

		private bool blah()
		{
			return true;
		}

		private void m_IExplorer_NewWindow2(ref object ppDisp, ref bool Cancel)
		{
			if (NewWindow2 != null)
				NewWindow2(ref ppDisp, ref Cancel);
		}

		private void m_IExplorer_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
		{
			if (NewWindow3 != null)
				NewWindow3(ref ppDisp, ref Cancel, dwFlags, bstrUrlContext, bstrUrl);
		}
		
		/// <summary>
		/// Does nothing without a browser, and a null or empty URL loads about:blank. The download
		/// counters are zeroed first so that WaitOnBrowser sees only this navigation's activity.
		/// Missing.Value fills the optional flags, target frame, post data and headers arguments.
		/// </summary>
		public void Navigate(string URL)
		{
			object objNull = System.Reflection.Missing.Value;

			if (m_IExplorer == null)
				return;

			if (URL == null || URL.Length == 0)
				URL = "about:blank";

			m_nDownLoadsBegin = 0;
			m_nDownLoadsComplete = 0;
			m_IExplorer.Navigate(URL, ref objNull, ref objNull, ref objNull, ref objNull);
		}

		public bool WaitOnBrowser()
		{
			return WaitOnBrowser( false );
		}

		/// <summary>
		/// Returns false only when the browser stays busy for MAX_WAIT in one stretch. Otherwise it
		/// returns true once the page has settled or playback has stopped. bLookForPushPage raises
		/// the required quiet period from 600 to 5000 ms.
		/// </summary>
		public bool WaitOnBrowser(bool bLookForPushPage)
		{
            int nDelay = 0;
            bool bLoophole = true;
            int nMaxWait = MAX_WAIT;
            int nOldComplete = 0;
            int nMinWait = MIN_WAIT;

            if (bLookForPushPage)
                nMinWait = MIN_PUSH_PAGE_CHECK_WAIT;

                while (bLoophole) //conditionally wait for busy
                {
                    if (Globals.g_State != Globals.enCurrentState.Playing && Globals.g_State != Globals.enCurrentState.PlayOne)
                        return true;

                    Thread.Sleep(SLEEP_TIME);
                    // The busy timeout restarts on every outer pass, so it limits one continuous
                    // busy stretch rather than the whole wait.
                    nMaxWait = MAX_WAIT;
                    
                    while (BrowserBusyCheck())
                    {
                        if (Globals.g_State != Globals.enCurrentState.Playing && Globals.g_State != Globals.enCurrentState.PlayOne)
                            return true;

                        Thread.Sleep(SLEEP_TIME);
                        nMaxWait -= SLEEP_TIME;
                        if (nMaxWait <= 0)
                            return false;
                        Thread.Sleep(0);
                    }

                    // In the quiet phase the page must stay idle and finish no new download for
                    // nMinWait. With 600 ms, six polls must pass; if the browser turns busy on the
                    // third poll, the period becomes 5000 ms and the outer loop starts over.
                    nOldComplete = m_nDownLoadsComplete;
                    for (nDelay = nMinWait; nDelay > 0; nDelay -= SLEEP_TIME)             //then for a non busy wait
                    {
                        if (Globals.g_State != Globals.enCurrentState.Playing && Globals.g_State != Globals.enCurrentState.PlayOne)
                            return true;
                        Thread.Sleep(SLEEP_TIME);
					
                        if (BrowserBusyCheck() || m_nDownLoadsComplete > nOldComplete)
                        {
                            nMinWait = MIN_PUSH_PAGE_CHECK_WAIT; //keep waiting after every busy.
                            break;
                        }
                    }
                    // nDelay reaches zero only when the quiet phase ran to the end. A break always
                    // leaves it positive, because the check comes before the decrement.
                    if (nDelay <= 0)
                        bLoophole = false;
                }

                // The counters are cleared so the next wait compares against fresh values.
                m_nDownLoadsBegin = 0;
                m_nDownLoadsComplete = 0;
            return true;
		}

        /// <summary>
        /// The browser counts as busy when the Busy flag is set or ReadyState is neither COMPLETE
        /// nor INTERACTIVE, so an interactive page already counts as idle. With no browser this
        /// reports idle, which lets WaitOnBrowser finish after its quiet period.
        /// </summary>
        private bool BrowserBusyCheck()
        {
            bool bBusy = false;
            bool bState = false;

            if (IExplorer == null)
                return false;

            bBusy = IExplorer.Busy;
            bState = IExplorer.ReadyState != tagREADYSTATE.READYSTATE_COMPLETE && IExplorer.ReadyState != tagREADYSTATE.READYSTATE_INTERACTIVE;

            return bBusy ? true : bState;

        }

        private bool formEvent_onclick()
        {
            return false;
        }
	}
}
