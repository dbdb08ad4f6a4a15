// Stand-in for Internet Explorer's automation object (SHDocVw interop: InternetExplorer,
// IWebBrowser2, WebBrowserClass and the DWebBrowserEvents2 events). It does not render: Navigate
// loads the page from a file:// path or an http://127.0.0.1 / localhost address (no other host is
// contacted), parses it with HtmlAgilityPack into an mshtml document, keeps LocationURL, Busy,
// ReadyState and the back/forward history, and raises the browser events as it goes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using mshtml;

namespace SHDocVw
{
	public enum tagREADYSTATE
	{
		READYSTATE_UNINITIALIZED = 0,
		READYSTATE_LOADING = 1,
		READYSTATE_LOADED = 2,
		READYSTATE_INTERACTIVE = 3,
		READYSTATE_COMPLETE = 4
	}

	public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object pDisp, ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers, ref bool Cancel);
	public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object pDisp, ref object URL);
	public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object pDisp, ref object URL);
	public delegate void DWebBrowserEvents2_DownloadBeginEventHandler();
	public delegate void DWebBrowserEvents2_DownloadCompleteEventHandler();
	public delegate void DWebBrowserEvents2_TitleChangeEventHandler(string Text);
	public delegate void DWebBrowserEvents2_NewWindow2EventHandler(ref object ppDisp, ref bool Cancel);
	public delegate void DWebBrowserEvents2_NewWindow3EventHandler(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl);
	public delegate void DWebBrowserEvents2_OnQuitEventHandler();

	public interface IWebBrowser2
	{
		void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
		void GoBack();
		void GoForward();
		void Quit();
		object Document { get; }
		string LocationURL { get; }
		bool Busy { get; }
		tagREADYSTATE ReadyState { get; }
		int HWND { get; }
		bool Visible { get; set; }
		int Width { get; set; }
		int Height { get; set; }
	}

	public class InternetExplorer : IWebBrowser2
	{
		public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;
		public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
		public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
		public event DWebBrowserEvents2_DownloadBeginEventHandler DownloadBegin;
		public event DWebBrowserEvents2_DownloadCompleteEventHandler DownloadComplete;
		public event DWebBrowserEvents2_TitleChangeEventHandler TitleChange;
		public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;
		public event DWebBrowserEvents2_NewWindow3EventHandler NewWindow3;
		public event DWebBrowserEvents2_OnQuitEventHandler OnQuit;

		private HTMLDocumentClass m_Document;
		private string m_Url = "";
		private bool m_bBusy;
		private tagREADYSTATE m_State = tagREADYSTATE.READYSTATE_UNINITIALIZED;
		private List<KeyValuePair<string, byte[]>> m_History = new List<KeyValuePair<string, byte[]>>();
		private int m_nHistoryIndex = -1;

		public InternetExplorer()
		{
			Width = 800;
			Height = 600;
		}

		#region properties
		public object Document { get { return m_Document; } }
		public string LocationURL { get { return m_Url; } }
		public string LocationName { get { return m_Document == null || m_Document.title == "" ? m_Url : m_Document.title; } }
		public bool Busy { get { return m_bBusy; } }
		public tagREADYSTATE ReadyState { get { return m_State; } }

		/// <summary>There is no browser window: 0, which window queries answer as "no such window".</summary>
		public int HWND { get { return 0; } }

		public bool Visible { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		#endregion

		#region navigation
		/// <summary>
		/// Unless the navigation is cancelled or goes to another window, the page is parsed and
		/// every event has fired before this returns, so Busy is false and ReadyState complete
		/// afterwards; the real browser returns at once and raises these events later.
		/// </summary>
		public void Navigate(string URL)
		{
			NavigateFrom(null, URL, null, null);
		}

		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			// Flags and Headers are ignored here, and TargetFrameName counts only as a string,
			// whereas the real browser honours navigation flags and sends the extra headers.
			NavigateFrom(null, URL, PostData as byte[], TargetFrameName as string);
		}

		public void GoBack()
		{
			if (m_nHistoryIndex <= 0)
				throw new COMException("Unspecified error", unchecked((int)0x80004005));
			if (Go(m_History[m_nHistoryIndex - 1].Key, m_History[m_nHistoryIndex - 1].Value, null, false))
				m_nHistoryIndex--;
		}

		public void GoForward()
		{
			if (m_nHistoryIndex < 0 || m_nHistoryIndex >= m_History.Count - 1)
				throw new COMException("Unspecified error", unchecked((int)0x80004005));
			if (Go(m_History[m_nHistoryIndex + 1].Key, m_History[m_nHistoryIndex + 1].Value, null, false))
				m_nHistoryIndex++;
		}

		public void Quit()
		{
			// Only hides and raises OnQuit, while the real Quit closes the browser application.
			Visible = false;
			if (OnQuit != null)
				OnQuit();
		}

		/// <summary>
		/// Navigation started from a page (link, form) or from the caller (doc null). A target that
		/// names a frame loads into that frame, a page inside a frame loads into its own frame,
		/// "_blank" or an unknown target opens a new window (NewWindow2, NewWindow3).
		/// </summary>
		internal void NavigateFrom(HTMLDocumentClass doc, string strUrl, byte[] postData, string strTarget)
		{
			if (string.IsNullOrEmpty(strUrl))
				strUrl = "about:blank";
			HTMLFrameElementClass frame = null;
			if (!string.IsNullOrEmpty(strTarget) && strTarget != "_self" && strTarget != "_top" && strTarget != "_parent")
			{
				frame = m_Document == null ? null : FindFrame(m_Document, strTarget);
				if (frame == null)
				{
					object ppDisp = null;
					bool bCancel = false;
					if (NewWindow2 != null)
						NewWindow2(ref ppDisp, ref bCancel);
					if (!bCancel && NewWindow3 != null)
						NewWindow3(ref ppDisp, ref bCancel, 0, doc == null ? m_Url : doc.url, strUrl);
					if (bCancel)
						return;
					InternetExplorer other = ppDisp as InternetExplorer ?? new InternetExplorer();
					other.Go(strUrl, postData, null, true);
					return;
				}
			}
			else if (doc != null && doc.OwnerFrame != null && strTarget != "_top")
				frame = doc.OwnerFrame;
			Go(strUrl, postData, frame, true);
		}

		private static HTMLFrameElementClass FindFrame(HTMLDocumentClass doc, string strName)
		{
			FramesCollection frames = doc.frames;
			for (int i = 0; i < frames.length; i++)
			{
				object index = i;
				HTMLWindow2Class window = (HTMLWindow2Class)frames.item(ref index);
				HTMLDocumentClass inner = (HTMLDocumentClass)window.document;
				if (window.name == strName)
					return inner.OwnerFrame;
				HTMLFrameElementClass found = FindFrame(inner, strName);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>Loads one page into the browser or into a frame, raising the events. False when cancelled.</summary>
		private bool Go(string strUrl, byte[] postData, HTMLFrameElementClass frame, bool bRecord)
		{
			object pDisp = frame == null ? (object)this : frame.ContentWindow;
			object oUrl = strUrl;
			object oFlags = 0;
			object oTarget = frame == null ? null : frame.name;
			object oPost = postData;
			object oHeaders = "";
			bool bCancel = false;

			if (BeforeNavigate2 != null)
				BeforeNavigate2(pDisp, ref oUrl, ref oFlags, ref oTarget, ref oPost, ref oHeaders, ref bCancel);
			if (bCancel)
				return false;
			strUrl = Convert.ToString(oUrl);
			postData = oPost as byte[];

			m_bBusy = true;
			m_State = tagREADYSTATE.READYSTATE_LOADING;
			if (DownloadBegin != null)
				DownloadBegin();

			HTMLDocumentClass doc = LoadDocument(strUrl, postData, this, frame);
			if (frame == null)
			{
				m_Document = doc;
				m_Url = doc.url;
				if (bRecord)
				{
					if (m_nHistoryIndex < m_History.Count - 1)
						m_History.RemoveRange(m_nHistoryIndex + 1, m_History.Count - m_nHistoryIndex - 1);
					m_History.Add(new KeyValuePair<string, byte[]>(strUrl, postData));
					m_nHistoryIndex = m_History.Count - 1;
				}
			}
			else
			{
				frame.Content = doc;
				pDisp = frame.ContentWindow;
			}
			object oDone = doc.url;
			m_State = tagREADYSTATE.READYSTATE_LOADED;
			if (NavigateComplete2 != null)
				NavigateComplete2(pDisp, ref oDone);
			if (DownloadComplete != null)
				DownloadComplete();
			m_State = tagREADYSTATE.READYSTATE_INTERACTIVE;
			if (frame == null && TitleChange != null)
				TitleChange(LocationName);
			m_State = tagREADYSTATE.READYSTATE_COMPLETE;
			m_bBusy = false;
			if (DocumentComplete != null)
				DocumentComplete(pDisp, ref oDone);
			return true;
		}
		#endregion

		#region loading
		/// <summary>An address as the browser shows it: a plain file path becomes a file:// address.</summary>
		internal static string Normalize(string strUrl)
		{
			Uri u;
			if (Uri.TryCreate(strUrl, UriKind.Absolute, out u))
				return u.IsFile ? u.AbsoluteUri : strUrl;
			if (File.Exists(strUrl))
				return new Uri(Path.GetFullPath(strUrl)).AbsoluteUri;
			return strUrl;
		}

		/// <summary>
		/// The bytes at an address: a local file, or the answer of a web server on this machine
		/// (127.0.0.1 / localhost), posted to when postData is given. Null when it cannot be had.
		/// </summary>
		public static byte[] Fetch(string strUrl, byte[] postData)
		{
			string strFinal;
			return Fetch(strUrl, postData, out strFinal);
		}

		private static byte[] Fetch(string strUrl, byte[] postData, out string strFinal)
		{
			strFinal = Normalize(strUrl);
			Uri u;
			if (!Uri.TryCreate(strFinal, UriKind.Absolute, out u))
				return null;
			if (u.IsFile)
			{
				string strPath = Uri.UnescapeDataString(u.AbsolutePath);
				if (!File.Exists(strPath))
					strPath = u.LocalPath;
				return File.Exists(strPath) ? File.ReadAllBytes(strPath) : null;
			}
			if ((u.Scheme != Uri.UriSchemeHttp && u.Scheme != Uri.UriSchemeHttps) || !u.IsLoopback)
				return null;

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(u);
			request.Proxy = null;
			if (postData != null)
			{
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				request.ContentLength = postData.Length;
				using (Stream s = request.GetRequestStream())
					s.Write(postData, 0, postData.Length);
			}
			WebResponse response;
			try
			{
				response = request.GetResponse();
			}
			catch (WebException e)
			{
				if (e.Response == null)
					return null;
				response = e.Response;
			}
			using (response)
			using (Stream s = response.GetResponseStream())
			using (MemoryStream m = new MemoryStream())
			{
				s.CopyTo(m);
				strFinal = response.ResponseUri.AbsoluteUri;
				return m.ToArray();
			}
		}

		/// <summary>Loads and parses one page. A page that cannot be had gives an empty document at that address.</summary>
		internal static HTMLDocumentClass LoadDocument(string strUrl, byte[] postData, InternetExplorer browser, HTMLFrameElementClass frame)
		{
			string strFinal = strUrl;
			byte[] data = strUrl == "about:blank" ? null : Fetch(strUrl, postData, out strFinal);
			// Reads the bytes as UTF-8 unless a byte order mark names another encoding; unlike the
			// real browser, it does not consult a charset in the response headers or a meta tag.
			string strHtml = data == null ? "" : new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
			return new HTMLDocumentClass(strFinal, strHtml, browser, frame);
		}
		#endregion
	}

	public class WebBrowserClass : InternetExplorer
	{
	}
}
