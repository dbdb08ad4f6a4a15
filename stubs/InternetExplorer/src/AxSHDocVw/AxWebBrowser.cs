// Stand-in for the Internet Explorer web browser ActiveX control (AxSHDocVw interop: AxWebBrowser
// and its DWebBrowserEvents2 event types). It is a plain Control, not a renderer: it navigates
// through the SHDocVw stand-in (file:// and http://127.0.0.1 pages, parsed by HtmlAgilityPack),
// raises the control's events (BeforeNavigate2 honouring cancel, DownloadBegin, TitleChange)
// and shows the text of the page it has loaded.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class DWebBrowserEvents2_BeforeNavigate2Event
	{
		public object pDisp;
		public object uRL;
		public object flags;
		public object targetFrameName;
		public object postData;
		public object headers;
		public bool cancel;

		public DWebBrowserEvents2_BeforeNavigate2Event(object pDisp, object uRL, object flags, object targetFrameName, object postData, object headers, bool cancel)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
			this.flags = flags;
			this.targetFrameName = targetFrameName;
			this.postData = postData;
			this.headers = headers;
			this.cancel = cancel;
		}
	}

	public class DWebBrowserEvents2_TitleChangeEvent
	{
		public string text;

		public DWebBrowserEvents2_TitleChangeEvent(string text)
		{
			this.text = text;
		}
	}

	public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object sender, DWebBrowserEvents2_BeforeNavigate2Event e);
	public delegate void DWebBrowserEvents2_TitleChangeEventHandler(object sender, DWebBrowserEvents2_TitleChangeEvent e);

	/// <summary>
	/// Derives from Control rather than from AxHost as the real AxWebBrowser does, so no ActiveX
	/// control is hosted.
	/// </summary>
	public class AxWebBrowser : Control, ISupportInitialize
	{
		public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;
		public event DWebBrowserEvents2_TitleChangeEventHandler TitleChange;
		public event EventHandler DownloadBegin;

		private SHDocVw.InternetExplorer m_Browser = new SHDocVw.InternetExplorer();
		private TextBox m_txtPage = new TextBox();

		public AxWebBrowser()
		{
			m_txtPage.Multiline = true;
			m_txtPage.ReadOnly = true;
			m_txtPage.ScrollBars = ScrollBars.Both;
			m_txtPage.Dock = DockStyle.Fill;
			Controls.Add(m_txtPage);

			m_Browser.BeforeNavigate2 += Browser_BeforeNavigate2;
			m_Browser.DocumentComplete += Browser_DocumentComplete;
			m_Browser.TitleChange += Browser_TitleChange;
			m_Browser.DownloadBegin += Browser_DownloadBegin;
		}

		public ContainerControl ContainingControl { get; set; }

		public AxHost.State OcxState { get; set; }

		/// <summary>
		/// Does nothing here, whereas on AxHost EndInit completes initialisation and can create the
		/// ActiveX control.
		/// </summary>
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>
		/// The whole navigation, up to DocumentComplete, runs before this returns, while the real
		/// control navigates asynchronously and raises its events later.
		/// </summary>
		public void Navigate(string URL)
		{
			m_Browser.Navigate(URL);
		}

		private void Browser_BeforeNavigate2(object pDisp, ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers, ref bool Cancel)
		{
			DWebBrowserEvents2_BeforeNavigate2Event e = new DWebBrowserEvents2_BeforeNavigate2Event(pDisp, URL, Flags, TargetFrameName, PostData, Headers, Cancel);
			if (BeforeNavigate2 != null)
				BeforeNavigate2(this, e);
			URL = e.uRL;
			Cancel = e.cancel;
		}

		private void Browser_DocumentComplete(object pDisp, ref object URL)
		{
			m_txtPage.Text = TextOf(m_Browser.Document as mshtml.IHTMLDocument2).Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
		}

		/// <summary>The text of a page and of the pages in its frames.</summary>
		private static string TextOf(mshtml.IHTMLDocument2 doc)
		{
			if (doc == null || doc.body == null)
				return "";
			string strText = doc.body.innerText;
			for (int i = 0; i < doc.frames.length; i++)
			{
				object index = i;
				strText += TextOf(((mshtml.IHTMLWindow2)doc.frames.item(ref index)).document);
			}
			return strText;
		}

		private void Browser_TitleChange(string Text)
		{
			if (TitleChange != null)
				TitleChange(this, new DWebBrowserEvents2_TitleChangeEvent(Text));
		}

		private void Browser_DownloadBegin()
		{
			if (DownloadBegin != null)
				DownloadBegin(this, EventArgs.Empty);
		}
	}
}
