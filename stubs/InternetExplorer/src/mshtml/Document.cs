// Stand-in for Internet Explorer's HTML document, window, frames collection and element
// collection (mshtml interop). A document wraps a page parsed by HtmlAgilityPack: everything it
// answers comes from that page. Frames and iframes are loaded as their own documents from their
// src, through the browser that owns the page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;

namespace mshtml
{
	public class HTMLDocumentClass : HTMLDocument, HTMLDocumentEvents2_Event
	{
		private HtmlDocument m_Doc;
		private string m_Url;
		private Dictionary<HtmlNode, IHTMLDOMNode> m_Nodes = new Dictionary<HtmlNode, IHTMLDOMNode>();
		private Dictionary<string, Delegate> m_Handlers = new Dictionary<string, Delegate>();
		private HTMLWindow2Class m_Window;
		private IHTMLElement m_Active;

		/// <summary>The browser that loaded the page; clicks and submits navigate through it.</summary>
		public SHDocVw.InternetExplorer Browser;

		/// <summary>The page as it was loaded (a form's reset goes back to it).</summary>
		internal string FirstHtml;

		/// <summary>The FRAME or IFRAME element whose content this is, or null for the top page.</summary>
		public HTMLFrameElementClass OwnerFrame;

		public HTMLDocumentClass(string strUrl, string strHtml, SHDocVw.InternetExplorer browser, HTMLFrameElementClass ownerFrame)
		{
			m_Url = strUrl;
			Browser = browser;
			OwnerFrame = ownerFrame;
			FirstHtml = strHtml ?? "";
			m_Doc = new HtmlDocument();
			m_Doc.LoadHtml(FirstHtml);
			EnsureStructure();
			m_Window = new HTMLWindow2Class(ownerFrame == null ? "" : ownerFrame.name, this);
		}

		static HTMLDocumentClass()
		{
			// A FORM holds its fields and an OPTION its text, as in the browser.
			HtmlNode.ElementsFlags.Remove("form");
			HtmlNode.ElementsFlags.Remove("option");
		}

		/// <summary>Gives the page the HTML, HEAD and BODY elements the browser always has.</summary>
		private void EnsureStructure()
		{
			HtmlNode root = m_Doc.DocumentNode;
			HtmlNode html = root.ChildNodes.FirstOrDefault(n => n.NodeType == HtmlNodeType.Element && n.Name == "html");
			if (html == null)
			{
				html = m_Doc.CreateElement("html");
				foreach (HtmlNode n in root.ChildNodes.ToList())
				{
					if (n.NodeType == HtmlNodeType.Comment && n.OuterHtml.StartsWith("<!DOCTYPE", StringComparison.OrdinalIgnoreCase))
						continue;
					n.Remove();
					html.AppendChild(n);
				}
				root.AppendChild(html);
			}
			// A second HTML element (a page written after another) joins the first, as in the browser.
			foreach (HtmlNode extra in root.ChildNodes.Where(n => n.NodeType == HtmlNodeType.Element && n.Name == "html" && n != html).ToList())
			{
				foreach (HtmlNode n in extra.ChildNodes.ToList())
				{
					n.Remove();
					html.AppendChild(n);
				}
				extra.Remove();
			}
			if (html.Element("body") == null && html.Element("frameset") == null)
			{
				HtmlNode body = m_Doc.CreateElement("body");
				string[] headTags = { "head", "title", "meta", "link", "style", "base", "script" };
				foreach (HtmlNode n in html.ChildNodes.ToList())
				{
					if (n.NodeType == HtmlNodeType.Element && headTags.Contains(n.Name))
						continue;
					n.Remove();
					body.AppendChild(n);
				}
				html.AppendChild(body);
			}
		}

		internal HtmlDocument Html { get { return m_Doc; } }

		internal HTMLWindow2Class Window { get { return m_Window; } }

		internal string BaseUrl { get { return m_Url; } }

		/// <summary>Resolves an address written in the page against the page's own address.</summary>
		internal string Resolve(string strHref)
		{
			if (strHref == null)
				return "";
			try
			{
				return new Uri(new Uri(m_Url), strHref).AbsoluteUri;
			}
			catch
			{
				return strHref;
			}
		}

		/// <summary>The one DOM object for a parsed node, so that the same node is always the same object.</summary>
		internal IHTMLDOMNode Wrap(HtmlNode node)
		{
			if (node == null || node.NodeType == HtmlNodeType.Document)
				return null;
			IHTMLDOMNode wrapped;
			lock (m_Nodes)
			{
				if (!m_Nodes.TryGetValue(node, out wrapped))
				{
					if (node.NodeType == HtmlNodeType.Element)
						wrapped = HTMLGenericElementClass.Create(this, node);
					else
						wrapped = new HTMLDOMTextNodeClass(this, node);
					m_Nodes[node] = wrapped;
				}
			}
			return wrapped;
		}

		internal IHTMLElement WrapElement(HtmlNode node)
		{
			return Wrap(node) as IHTMLElement;
		}

		/// <summary>Every element of the page in document order (the order of sourceIndex).</summary>
		internal List<HtmlNode> AllNodes()
		{
			return m_Doc.DocumentNode.Descendants().Where(n => n.NodeType == HtmlNodeType.Element).ToList();
		}

		internal __ComObject Collect(IEnumerable<HtmlNode> nodes)
		{
			return new __ComObject(nodes.Select(n => WrapElement(n)).ToList());
		}

		#region IHTMLDocument2 / IHTMLDocument3
		public string title
		{
			get
			{
				HtmlNode t = m_Doc.DocumentNode.Descendants("title").FirstOrDefault();
				return t == null ? "" : HtmlEntity.DeEntitize(t.InnerText).Trim();
			}
			set
			{
				HtmlNode t = m_Doc.DocumentNode.Descendants("title").FirstOrDefault();
				if (t == null)
				{
					HtmlNode head = m_Doc.DocumentNode.Descendants("head").FirstOrDefault();
					if (head == null)
					{
						head = m_Doc.CreateElement("head");
						((HtmlNode)documentElementNode).PrependChild(head);
					}
					t = m_Doc.CreateElement("title");
					head.AppendChild(t);
				}
				t.RemoveAllChildren();
				t.AppendChild(m_Doc.CreateTextNode(HtmlEntity.Entitize(value ?? "")));
			}
		}

		public string url
		{
			get { return m_Url; }
			set
			{
				if (Browser != null)
					Browser.NavigateFrom(this, Resolve(value), null, null);
			}
		}

		public string IHTMLDocument2_get_url()
		{
			return m_Url;
		}

		private HtmlNode documentElementNode
		{
			get { return m_Doc.DocumentNode.ChildNodes.FirstOrDefault(n => n.NodeType == HtmlNodeType.Element); }
		}

		public IHTMLElement documentElement
		{
			get { return WrapElement(documentElementNode); }
		}

		public IHTMLElement body
		{
			get
			{
				HtmlNode b = m_Doc.DocumentNode.Descendants().FirstOrDefault(n => n.Name == "body" || n.Name == "frameset");
				return WrapElement(b);
			}
		}

		public IHTMLElement activeElement
		{
			get { return m_Active ?? body; }
		}

		public IHTMLElementCollection all
		{
			get { return Collect(AllNodes()); }
		}

		public FramesCollection frames
		{
			get { return new FramesCollectionClass(this); }
		}

		public IHTMLWindow2 parentWindow
		{
			get { return m_Window; }
		}

		public IHTMLElementCollection getElementsByTagName(string v)
		{
			string strTag = (v ?? "").ToLowerInvariant();
			return Collect(AllNodes().Where(n => strTag == "*" || n.Name == strTag));
		}

		public IHTMLElement getElementById(string v)
		{
			return WrapElement(AllNodes().FirstOrDefault(n => n.GetAttributeValue("id", null) == v || n.GetAttributeValue("name", null) == v));
		}
		#endregion

		#region events
		private void AddHandler(string strName, Delegate d)
		{
			lock (m_Handlers)
			{
				Delegate old;
				m_Handlers.TryGetValue(strName, out old);
				m_Handlers[strName] = Delegate.Combine(old, d);
			}
		}

		private void RemoveHandler(string strName, Delegate d)
		{
			lock (m_Handlers)
			{
				Delegate old;
				if (m_Handlers.TryGetValue(strName, out old))
					m_Handlers[strName] = Delegate.Remove(old, d);
			}
		}

		/// <summary>
		/// Raises the document's handlers for an event ("onclick", "onchange", ...) that happened on
		/// elm. Answers false when a handler cancelled it (answered false or set returnValue false).
		/// </summary>
		internal bool FireDocumentEvent(string strEvent, IHTMLElement elm)
		{
			string strName = strEvent.ToLowerInvariant();
			if (!strName.StartsWith("on"))
				strName = "on" + strName;
			if (strName == "onfocus")
				strName = "onfocusin";
			else if (strName == "onblur")
				strName = "onfocusout";
			if (strName == "onfocusin" || strName == "onclick")
				m_Active = elm;

			HTMLEventObjClass evt = new HTMLEventObjClass(strName.Substring(2), elm, strName == "onmouseover" ? elm : null);
			List<Delegate> calls = new List<Delegate>();
			lock (m_Handlers)
			{
				Delegate d;
				if (m_Handlers.TryGetValue(strName, out d) && d != null)
					calls.AddRange(d.GetInvocationList());
			}
			bool bGoOn = true;
			foreach (Delegate d in calls)
			{
				object result;
				try
				{
					result = d.DynamicInvoke(evt);
				}
				catch (System.Reflection.TargetInvocationException e)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					throw;
				}
				if (result is bool && (bool)result == false)
					bGoOn = false;
			}
			if (evt.returnValue is bool && (bool)evt.returnValue == false)
				bGoOn = false;
			return bGoOn;
		}

		event HTMLDocumentEvents2_onclickEventHandler HTMLDocumentEvents2_Event.onclick { add { AddHandler("onclick", value); } remove { RemoveHandler("onclick", value); } }
		event HTMLDocumentEvents2_onmouseoverEventHandler HTMLDocumentEvents2_Event.onmouseover { add { AddHandler("onmouseover", value); } remove { RemoveHandler("onmouseover", value); } }
		event HTMLDocumentEvents2_onchangeEventHandler HTMLDocumentEvents2_Event.onchange { add { AddHandler("onchange", value); } remove { RemoveHandler("onchange", value); } }
		#endregion
	}

	/// <summary>The window of a page or of a frame: its name and its document.</summary>
	public class HTMLWindow2Class : DispHTMLWindow2
	{
		private string m_Name;
		private HTMLDocumentClass m_Doc;

		public HTMLWindow2Class(string strName, HTMLDocumentClass doc)
		{
			m_Name = strName ?? "";
			m_Doc = doc;
		}

		public string name { get { return m_Name; } set { m_Name = value; } }
		public IHTMLDocument2 document { get { return m_Doc; } }
		public FramesCollection frames { get { return m_Doc.frames; } }
		public int length { get { return m_Doc.frames.length; } }
		public object item(ref object pvarIndex) { return m_Doc.frames.item(ref pvarIndex); }
	}

	/// <summary>The windows of the FRAME and IFRAME elements of a page, in page order.</summary>
	public class FramesCollectionClass : FramesCollection
	{
		private List<HTMLFrameElementClass> m_Frames;

		public FramesCollectionClass(HTMLDocumentClass doc)
		{
			m_Frames = doc.AllNodes().Where(n => n.Name == "frame" || n.Name == "iframe")
				.Select(n => (HTMLFrameElementClass)doc.WrapElement(n)).ToList();
		}

		public int length { get { return m_Frames.Count; } }

		public object item(ref object pvarIndex)
		{
			HTMLFrameElementClass frame = null;
			string strName = pvarIndex as string;
			if (strName != null)
				frame = m_Frames.FirstOrDefault(f => f.name == strName);
			else
			{
				int n = Convert.ToInt32(pvarIndex);
				if (n < 0 || n >= m_Frames.Count)
					throw new System.Runtime.InteropServices.COMException("Invalid argument.", unchecked((int)0x80070057));
				frame = m_Frames[n];
			}
			return frame == null ? null : frame.ContentWindow;
		}
	}

	/// <summary>The event object handed to the document's event handlers.</summary>
	public class HTMLEventObjClass : IHTMLEventObj
	{
		private string m_Type;
		private IHTMLElement m_Src;
		private IHTMLElement m_To;

		public HTMLEventObjClass(string strType, IHTMLElement src, IHTMLElement to)
		{
			m_Type = strType;
			m_Src = src;
			m_To = to;
		}

		public string type { get { return m_Type; } }
		public IHTMLElement srcElement { get { return m_Src; } }
		public IHTMLElement toElement { get { return m_To; } }
		public object returnValue { get; set; }
	}
}

namespace System
{
	/// <summary>
	/// The element collection (getElementsByTagName, all, ...). A browser hands these out as plain
	/// COM objects, and the program checks for that type name before it uses one, so the stand-in's
	/// collection carries the same name.
	/// </summary>
	public class __ComObject : mshtml.IHTMLElementCollection
	{
		private List<mshtml.IHTMLElement> m_Items;

		public __ComObject(List<mshtml.IHTMLElement> items)
		{
			m_Items = items;
		}

		public int length
		{
			get { return m_Items.Count; }
			set { if (value < m_Items.Count) m_Items.RemoveRange(value, m_Items.Count - value); }
		}

		/// <summary>
		/// A number picks by position; a name picks the elements whose id or name it is (the
		/// index-th of them when an index is given, the one when there is one, else all of them).
		/// </summary>
		public object item(object name, object index)
		{
			if (name == null || name is Reflection.Missing)
				name = index;
			if (name is string && !(index is int))
			{
				int n;
				if (int.TryParse((string)name, out n))
					name = n;
			}
			if (!(name is string))
			{
				int n = Convert.ToInt32(name);
				return n >= 0 && n < m_Items.Count ? m_Items[n] : null;
			}
			List<mshtml.IHTMLElement> matches = m_Items.Where(e => e.id == (string)name
				|| (e.getAttribute("name") as string) == (string)name).ToList();
			if (index is int)
				return (int)index >= 0 && (int)index < matches.Count ? matches[(int)index] : null;
			if (matches.Count == 0)
				return null;
			if (matches.Count == 1)
				return matches[0];
			return new __ComObject(matches);
		}

		public IEnumerator GetEnumerator()
		{
			return m_Items.ToList().GetEnumerator();
		}
	}
}
