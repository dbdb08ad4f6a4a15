/*
 * Creates a COM Internet Explorer instance, subscribes this manager's handlers to its navigation,
 * download, new-window and quit events, then shows the window and records its handle and a loaded
 * flag. The document-complete event goes through a small adapter that drops its arguments.
 */
using System;
using SHDocVw;

namespace WebAutomationReferences
{
	public partial class BrowserMgr
	{
		/// <summary>
		/// Starts a new browser window, hooks its events to this manager's handlers and shows it.
		/// </summary>
		public void LaunchABrowser()
		{
			m_IExplorer = new SHDocVw.InternetExplorer();

			m_IExplorer.BeforeNavigate2 += new DWebBrowserEvents2_BeforeNavigate2EventHandler(BeforeNavigate);
			m_IExplorer.NavigateComplete2 += new DWebBrowserEvents2_NavigateComplete2EventHandler(NavigateComplete);
			m_IExplorer.DocumentComplete += new DWebBrowserEvents2_DocumentCompleteEventHandler(m_IExplorer_DocumentComplete);
			m_IExplorer.DownloadBegin += new DWebBrowserEvents2_DownloadBeginEventHandler(m_IExplorer_DownloadBegin);
			m_IExplorer.DownloadComplete += new DWebBrowserEvents2_DownloadCompleteEventHandler(m_IExplorer_DownloadComplete);
			m_IExplorer.NewWindow2 += new DWebBrowserEvents2_NewWindow2EventHandler(m_IExplorer_NewWindow2);
			m_IExplorer.NewWindow3 += new DWebBrowserEvents2_NewWindow3EventHandler(m_IExplorer_NewWindow3);
			m_IExplorer.OnQuit += new DWebBrowserEvents2_OnQuitEventHandler(CloseBrowser);

			m_IExplorer.Visible = true;
			// HWND comes back as an integer, so it is wrapped in an IntPtr.
			m_Hwnd = new IntPtr(m_IExplorer.HWND);
			m_bBrowserLoaded = true;
		}

		/// <summary>
		/// IE raises this for each frame as well as for the top page; since pDisp is ignored,
		/// DocumentComplete runs every time.
		/// </summary>
		private void m_IExplorer_DocumentComplete(object pDisp, ref object URL)
		{
			DocumentComplete();
		}
	}
}
