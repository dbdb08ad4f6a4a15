// Stand-in for Internet Explorer's HTML elements and DOM nodes (mshtml interop). Each element is a
// view of one node of the page parsed by HtmlAgilityPack: reading answers from the node, writing
// (value, checked, selectedIndex, innerText, style, ...) changes the node. click() raises the
// document's onclick handlers and then does what the browser does for that element (follow a
// link, submit a form, tick a box); a form's submit() navigates to its action with its fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace mshtml
{
	/// <summary>A text or comment node.</summary>
	public class HTMLDOMTextNodeClass : IHTMLDOMNode
	{
		protected HTMLDocumentClass Doc;
		protected HtmlNode Node;

		public HTMLDOMTextNodeClass(HTMLDocumentClass doc, HtmlNode node)
		{
			Doc = doc;
			Node = node;
		}


		public virtual string nodeName { get { return Node.NodeType == HtmlNodeType.Comment ? "#comment" : "#text"; } }

		public virtual object nodeValue
		{
			get { return Node.NodeType == HtmlNodeType.Text ? HtmlEntity.DeEntitize(((HtmlTextNode)Node).Text) : Node.InnerHtml; }
			set
			{
				// Setting the value of a comment node changes nothing in this stub, unlike the DOM
				// in Internet Explorer, where it replaces the comment's text.
				if (Node.NodeType == HtmlNodeType.Text)
					((HtmlTextNode)Node).Text = HTMLGenericElementClass.Encode(Convert.ToString(value));
			}
		}

		public IHTMLDOMNode firstChild { get { return Doc.Wrap(Node.FirstChild); } }
		public IHTMLDOMNode nextSibling { get { return Doc.Wrap(Node.NextSibling); } }
	}

	/// <summary>The style of an element, kept in its style attribute.</summary>
	public class HTMLStyleClass : IHTMLStyle
	{
		private HtmlNode m_Node;

		public HTMLStyleClass(HtmlNode node)
		{
			m_Node = node;
		}

		private List<KeyValuePair<string, string>> Read()
		{
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			foreach (string part in HtmlEntity.DeEntitize(m_Node.GetAttributeValue("style", "")).Split(';'))
			{
				int n = part.IndexOf(':');
				if (n > 0)
					list.Add(new KeyValuePair<string, string>(part.Substring(0, n).Trim().ToLowerInvariant(), part.Substring(n + 1).Trim()));
			}
			return list;
		}

		private string Get(string strName)
		{
			return Read().Where(p => p.Key == strName).Select(p => p.Value).LastOrDefault() ?? "";
		}

		private void Set(string strName, string strValue)
		{
			List<KeyValuePair<string, string>> list = Read().Where(p => p.Key != strName).ToList();
			if (!string.IsNullOrEmpty(strValue))
				list.Add(new KeyValuePair<string, string>(strName, strValue));
			cssText = string.Join("; ", list.Select(p => p.Key + ": " + p.Value));
		}

		public string backgroundColor { get { return Get("background-color"); } set { Set("background-color", value); } }
		public string borderStyle { get { return Get("border-style"); } set { Set("border-style", value); } }
		public string borderColor { get { return Get("border-color"); } set { Set("border-color", value); } }
		public string borderWidth { get { return Get("border-width"); } set { Set("border-width", value); } }

		public string cssText
		{
			get { return HtmlEntity.DeEntitize(m_Node.GetAttributeValue("style", "")); }
			set
			{
				if (string.IsNullOrEmpty(value))
					m_Node.Attributes.Remove("style");
				else
					m_Node.SetAttributeValue("style", HTMLGenericElementClass.Encode(value));
			}
		}
	}

	/// <summary>Any element; the kinds the program casts to derive from it.</summary>
	public class HTMLGenericElementClass : HTMLDOMTextNodeClass, IHTMLElement, IHTMLElement2, IHTMLElement3
	{
		private static readonly string[] BlockTags = { "p", "div", "tr", "li", "h1", "h2", "h3", "h4", "h5", "h6", "table", "form", "ul", "ol", "dl", "dt", "dd", "pre", "blockquote", "address", "hr", "title", "option", "fieldset", "center" };

		public HTMLGenericElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node)
		{
		}

		internal static HTMLGenericElementClass Create(HTMLDocumentClass doc, HtmlNode node)
		{
			switch (node.Name)
			{
				case "input": return new HTMLInputElementClass(doc, node);
				case "textarea": return new HTMLTextAreaElementClass(doc, node);
				case "select": return new HTMLSelectElementClass(doc, node);
				case "option": return new HTMLOptionElementClass(doc, node);
				case "button": return new HTMLButtonElementClass(doc, node);
				case "a": return new HTMLAnchorElementClass(doc, node);
				case "img": return new HTMLImgClass(doc, node);
				case "area": return new HTMLAreaElementClass(doc, node);
				case "form": return new HTMLFormElementClass(doc, node);
				case "frame":
				case "iframe": return new HTMLFrameElementClass(doc, node);
				case "body": return new HTMLBodyClass(doc, node);
				default: return new HTMLGenericElementClass(doc, node);
			}
		}

		internal HtmlNode HtmlNode { get { return Node; } }

		/// <summary>Writes a value as it is kept in the parsed page (attribute values and text).</summary>
		internal static string Encode(string strValue)
		{
			return (strValue ?? "").Replace("&", "&amp;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;");
		}

		protected string Attr(string strName)
		{
			string strValue = Node.GetAttributeValue(strName, null);
			return strValue == null ? "" : HtmlEntity.DeEntitize(strValue);
		}

		protected bool HasAttr(string strName)
		{
			return Node.Attributes[strName] != null;
		}

		protected void SetAttr(string strName, string strValue)
		{
			Node.SetAttributeValue(strName, Encode(strValue));
		}

		protected void SetFlag(string strName, bool bOn)
		{
			if (bOn)
				Node.SetAttributeValue(strName, strName);
			else
				Node.Attributes.Remove(strName);
		}

		protected int IntAttr(string strName)
		{
			int n;
			return int.TryParse(Attr(strName).Replace("px", ""), out n) ? n : 0;
		}

		/// <summary>The text of a node as the browser shows it: no script or style, a line break after blocks.</summary>
		internal static string TextOf(HtmlNode node)
		{
			StringBuilder sb = new StringBuilder();
			AppendText(node, sb, false);
			return sb.ToString().TrimEnd(' ');
		}

		/// <summary>Runs of white space in the page's text show as one space, except in PRE and TEXTAREA.</summary>
		private static void AppendText(HtmlNode node, StringBuilder sb, bool bKeepSpace)
		{
			if (node.NodeType == HtmlNodeType.Text)
			{
				string strText = HtmlEntity.DeEntitize(((HtmlTextNode)node).Text);
				if (!bKeepSpace)
				{
					strText = Regex.Replace(strText, "[ \t\r\n\f]+", " ");
					if (strText.StartsWith(" ") && (sb.Length == 0 || sb[sb.Length - 1] == ' ' || sb[sb.Length - 1] == '\n'))
						strText = strText.Substring(1);
				}
				sb.Append(strText);
				return;
			}
			if (node.NodeType == HtmlNodeType.Comment || node.Name == "script" || node.Name == "style" || node.Name == "head")
				return;
			if (node.Name == "br")
			{
				EndLine(sb);
				sb.Append("\r\n");
				return;
			}
			foreach (HtmlNode child in node.ChildNodes)
				AppendText(child, sb, bKeepSpace || node.Name == "pre" || node.Name == "textarea");
			if (BlockTags.Contains(node.Name) && sb.Length > 0 && sb[sb.Length - 1] != '\n')
			{
				EndLine(sb);
				sb.Append("\r\n");
			}
		}

		private static void EndLine(StringBuilder sb)
		{
			while (sb.Length > 0 && sb[sb.Length - 1] == ' ')
				sb.Length--;
		}

		/// <summary>The nearest FORM around the element, or null.</summary>
		protected HTMLFormElementClass FindForm()
		{
			HtmlNode n = Node.ParentNode;
			while (n != null && n.Name != "form")
				n = n.ParentNode;
			return n == null ? null : (HTMLFormElementClass)Doc.WrapElement(n);
		}

		#region IHTMLDOMNode
		public override string nodeName { get { return tagName; } }

		public override object nodeValue
		{
			get { return null; }
			set { }
		}
		#endregion

		#region IHTMLElement
		public string tagName { get { return Node.Name.ToUpperInvariant(); } }
		public string id { get { return Attr("id"); } set { SetAttr("id", value); } }
		public IHTMLStyle style { get { return new HTMLStyleClass(Node); } }
		public int sourceIndex { get { return Doc.AllNodes().IndexOf(Node); } }
		public object document { get { return Doc; } }

		public IHTMLElement parentElement
		{
			get { return Node.ParentNode == null ? null : Doc.WrapElement(Node.ParentNode); }
		}

		public virtual string innerText
		{
			get { return TextOf(Node); }
			set
			{
				Node.RemoveAllChildren();
				// The new text goes in as a single text node with its line breaks kept as text,
				// unlike Internet Explorer, which turns each line break of the new text into a BR
				// element.
				Node.AppendChild(Doc.Html.CreateTextNode(Encode(value)));
			}
		}

		public string innerHTML
		{
			get { return Node.InnerHtml; }
			set { Node.InnerHtml = value ?? ""; }
		}

		public string outerText
		{
			get { return TextOf(Node); }
			set
			{
				if (Node.ParentNode != null)
					Node.ParentNode.ReplaceChild(Doc.Html.CreateTextNode(Encode(value)), Node);
			}
		}

		public string outerHTML
		{
			get { return Node.OuterHtml; }
			set
			{
				if (Node.ParentNode == null)
					return;
				HtmlDocument parsed = new HtmlDocument();
				parsed.LoadHtml(value ?? "");
				foreach (HtmlNode n in parsed.DocumentNode.ChildNodes.ToList())
					Node.ParentNode.InsertBefore(n, Node);
				Node.Remove();
			}
		}

		// Nothing is laid out: offsets answer the sizes the page states, positions are 0.
		public int offsetLeft { get { return 0; } }
		public int offsetTop { get { return 0; } }
		public int offsetWidth { get { return IntAttr("width"); } }
		public int offsetHeight { get { return IntAttr("height"); } }
		public IHTMLElement offsetParent { get { return parentElement; } }

		/// <summary>Raises the document's onclick handlers; unless one cancels, does the element's default action.</summary>
		public void click()
		{
			object state = BeforeClick();
			// Only handlers attached to the document run in this stub: an onclick attribute or
			// script on the element itself is not run. In Internet Explorer, the element's own
			// handlers run first and the event then bubbles up to the document.
			if (Doc.FireDocumentEvent("onclick", this))
				DefaultAction();
			else
				CancelClick(state);
		}

		/// <summary>What changes before the handlers see the click (a check box is already ticked then).</summary>
		protected virtual object BeforeClick()
		{
			return null;
		}

		protected virtual void CancelClick(object state)
		{
		}

		protected virtual void DefaultAction()
		{
		}

		/// <summary>
		/// Does nothing in this stub, unlike Internet Explorer, which scrolls the page or its
		/// containers so that the element can be seen.
		/// </summary>
		public void scrollIntoView(object varargStart)
		{
		}

		public object getAttribute(string strAttributeName, int lFlags = 0)
		{
			// lFlags is ignored in this stub, and the name is always matched without regard to
			// case, unlike Internet Explorer, which matches case when lFlags is 1.
			string strName = strAttributeName.ToLowerInvariant();
			return HasAttr(strName) ? Attr(strName) : null;
		}
		#endregion

		#region IHTMLElement2
		/// <summary>
		/// These only keep whatever number is set, with no check against the element's content,
		/// unlike Internet Explorer, where the scroll position stays within what the element can
		/// scroll (0 for an element that does not scroll).
		/// </summary>
		public int scrollLeft { get; set; }
		public int scrollTop { get; set; }
		#endregion

		#region IHTMLElement3
		/// <summary>Raises the document's handlers for the event; no default action follows.</summary>
		public bool FireEvent(string bstrEventName, ref object pvarEventObject)
		{
			// pvarEventObject is ignored in this stub, so handlers get a fresh event object,
			// unlike Internet Explorer, which takes the new event's properties from the object
			// passed.
			return Doc.FireDocumentEvent(bstrEventName, this);
		}
		#endregion
	}

	public class HTMLInputElementClass : HTMLGenericElementClass, IHTMLInputElement
	{
		public HTMLInputElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

		public string type
		{
			get { string t = Attr("type").ToLowerInvariant(); return t == "" ? "text" : t; }
			set { SetAttr("type", value); }
		}

		public string value
		{
			get { return HasAttr("value") || (type != "checkbox" && type != "radio") ? Attr("value") : "on"; }
			set { SetAttr("value", value); }
		}

		public string name { get { return Attr("name"); } set { SetAttr("name", value); } }
		public string alt { get { return Attr("alt"); } set { SetAttr("alt", value); } }
		public string src { get { return HasAttr("src") ? Doc.Resolve(Attr("src")) : ""; } set { SetAttr("src", value); } }
		public IHTMLFormElement form { get { return FindForm(); } }

		/// <summary>Checking a radio button unchecks the others of its group.</summary>
		public bool @checked
		{
			get { return HasAttr("checked"); }
			set
			{
				if (value && type == "radio" && name != "")
				{
					foreach (HtmlNode n in RadioGroup())
						n.Attributes.Remove("checked");
				}
				SetFlag("checked", value);
			}
		}

		private List<HtmlNode> RadioGroup()
		{
			HtmlNode scope = FindForm() != null ? FindForm().HtmlNode : Doc.Html.DocumentNode;
			return scope.Descendants("input").Where(n => n.GetAttributeValue("type", "").ToLowerInvariant() == "radio"
				&& HtmlEntity.DeEntitize(n.GetAttributeValue("name", "")) == name).ToList();
		}

		protected override object BeforeClick()
		{
			if (type == "checkbox")
			{
				bool bOld = @checked;
				@checked = !bOld;
				return bOld;
			}
			if (type == "radio")
			{
				List<HtmlNode> old = RadioGroup().Where(n => n.Attributes["checked"] != null).ToList();
				@checked = true;
				return old;
			}
			return null;
		}

		protected override void CancelClick(object state)
		{
			if (type == "checkbox")
				@checked = (bool)state;
			else if (type == "radio")
			{
				SetFlag("checked", false);
				foreach (HtmlNode n in (List<HtmlNode>)state)
					n.SetAttributeValue("checked", "checked");
			}
		}

		protected override void DefaultAction()
		{
			switch (type)
			{
				case "submit":
				case "image":
					if (FindForm() != null)
						FindForm().Submit(this);
					break;
				case "reset":
					if (FindForm() != null)
						FindForm().reset();
					break;
			}
		}
	}

	public class HTMLTextAreaElementClass : HTMLGenericElementClass, IHTMLTextAreaElement
	{
		public HTMLTextAreaElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

		public string type { get { return "textarea"; } }

		public string value
		{
			get { return HtmlEntity.DeEntitize(Node.InnerHtml); }
			set { innerText = value; }
		}

		public string name { get { return Attr("name"); } set { SetAttr("name", value); } }
		public IHTMLFormElement form { get { return FindForm(); } }
	}

	/// <summary>A drop-down. Its options collection is the element itself, as in the browser.</summary>
	public class HTMLSelectElementClass : HTMLGenericElementClass, IHTMLSelectElement
	{
		public HTMLSelectElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

		internal List<HtmlNode> Options()
		{
			return Node.Descendants("option").ToList();
		}

		public string type { get { return multiple ? "select-multiple" : "select-one"; } }
		public string name { get { return Attr("name"); } set { SetAttr("name", value); } }
		public bool multiple { get { return HasAttr("multiple"); } set { SetFlag("multiple", value); } }
		public IHTMLFormElement form { get { return FindForm(); } }
		public object options { get { return this; } }

		/// <summary>The first selected option; a single drop-down with none marked shows its first.</summary>
		// Set by selectedIndex = -1 (or an index past the options): nothing is selected until an
		// option is chosen again, where a page as loaded shows its first option.
		private bool m_bNoneSelected;

		public int selectedIndex
		{
			get
			{
				List<HtmlNode> opts = Options();
				int n = opts.FindIndex(o => o.Attributes["selected"] != null);
				if (n < 0 && !multiple && opts.Count > 0 && !m_bNoneSelected)
					n = 0;
				return n;
			}
			set
			{
				List<HtmlNode> opts = Options();
				m_bNoneSelected = value < 0 || value >= opts.Count;
				for (int i = 0; i < opts.Count; i++)
				{
					if (i == value)
						opts[i].SetAttributeValue("selected", "selected");
					else
						opts[i].Attributes.Remove("selected");
				}
			}
		}

		/// <summary>Setting the value selects the option that has it, or none.</summary>
		public string value
		{
			get
			{
				int n = selectedIndex;
				return n < 0 ? "" : ((HTMLOptionElementClass)Doc.WrapElement(Options()[n])).value;
			}
			set
			{
				selectedIndex = Options().FindIndex(o => ((HTMLOptionElementClass)Doc.WrapElement(o)).value == value);
			}
		}

		public int length
		{
			get { return Options().Count; }
			set
			{
				List<HtmlNode> opts = Options();
				for (int i = Math.Max(value, 0); i < opts.Count; i++)
					opts[i].Remove();
			}
		}

		public object item(object name, object index)
		{
			List<HtmlNode> opts = Options();
			object pick = name is int ? name : index;
			if (pick is int)
				return (int)pick >= 0 && (int)pick < opts.Count ? Doc.WrapElement(opts[(int)pick]) : null;
			return Doc.WrapElement(opts.FirstOrDefault(o => HtmlEntity.DeEntitize(o.GetAttributeValue("name", o.GetAttributeValue("id", ""))) == Convert.ToString(name)));
		}

		internal IEnumerable<string> SelectedValues()
		{
			List<HtmlNode> opts = Options();
			if (!multiple)
			{
				int n = selectedIndex;
				return n < 0 ? new string[0] : new[] { value };
			}
			return opts.Where(o => o.Attributes["selected"] != null).Select(o => ((HTMLOptionElementClass)Doc.WrapElement(o)).value);
		}
	}

	public class HTMLOptionElementClass : HTMLGenericElementClass
	{
		public HTMLOptionElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

		public string text
		{
			get { return string.Join(" ", TextOf(Node).Split(new[] { ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries)); }
			set { innerText = value; }
		}

		public string value { get { return HasAttr("value") ? Attr("value") : text; } set { SetAttr("value", value); } }
	}

	public class HTMLButtonElementClass : HTMLGenericElementClass, IHTMLButtonElement
	{
		public HTMLButtonElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

		public string type { get { string t = Attr("type").ToLowerInvariant(); return t == "" ? "submit" : t; } }
		public string value { get { return Attr("value"); } set { SetAttr("value", value); } }
		public string name { get { return Attr("name"); } set { SetAttr("name", value); } }
		public IHTMLFormElement form { get { return FindForm(); } }

		protected override void DefaultAction()
		{
			if (FindForm() == null)
				return;
			if (type == "submit")
				FindForm().Submit(this);
			else if (type == "reset")
				FindForm().reset();
		}
	}

	/// <summary>What links (A and AREA) share: the address parts and following the link on click.</summary>
	public abstract class HTMLLinkBase : HTMLGenericElementClass
	{
		protected HTMLLinkBase(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

		public string href { get { return HasAttr("href") ? Doc.Resolve(Attr("href")) : ""; } set { SetAttr("href", value); } }
		public string target { get { return Attr("target"); } set { SetAttr("target", value); } }

		private Uri Parsed()
		{
			Uri u;
			return Uri.TryCreate(href, UriKind.Absolute, out u) ? u : null;
		}

		/// <summary>
		/// Setting hash does nothing in this stub, unlike Internet Explorer, where it replaces the
		/// fragment of the link's href.
		/// </summary>
		public string hash { get { return Parsed() == null ? "" : Parsed().Fragment; } set { } }

		protected override void DefaultAction()
		{
			string strHref = Attr("href").Trim();
			if (strHref == "" || strHref.StartsWith("#") || strHref.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
				return;
			if (Doc.Browser != null)
				Doc.Browser.NavigateFrom(Doc, href, null, target);
		}
	}

	public class HTMLAnchorElementClass : HTMLLinkBase, IHTMLAnchorElement
	{
		public HTMLAnchorElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

		public string name { get { return Attr("name"); } set { SetAttr("name", value); } }
	}

	public class HTMLAreaElementClass : HTMLLinkBase, IHTMLAreaElement
	{
		public HTMLAreaElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

		public string alt { get { return Attr("alt"); } set { SetAttr("alt", value); } }
		public string coords { get { return Attr("coords"); } set { SetAttr("coords", value); } }
	}

	public class HTMLImgClass : HTMLGenericElementClass, IHTMLImgElement
	{
		public HTMLImgClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

		public string alt { get { return Attr("alt"); } set { SetAttr("alt", value); } }
		public string src { get { return HasAttr("src") ? Doc.Resolve(Attr("src")) : ""; } set { SetAttr("src", value); } }
		public string href { get { return src; } }
		public string name { get { return Attr("name"); } set { SetAttr("name", value); } }

		/// <summary>The size in bytes of the picture at src, or -1 when it cannot be had.</summary>
		public string fileSize
		{
			get
			{
				byte[] data = SHDocVw.InternetExplorer.Fetch(src, null);
				return data == null ? "-1" : data.Length.ToString();
			}
		}
	}

	public class HTMLFormElementClass : HTMLGenericElementClass, IHTMLFormElement
	{
		public HTMLFormElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

		private List<HtmlNode> Fields()
		{
			string[] tags = { "input", "select", "textarea", "button" };
			return Node.Descendants().Where(n => tags.Contains(n.Name)).ToList();
		}

		public string name { get { return Attr("name"); } set { SetAttr("name", value); } }
		public string action { get { return Attr("action"); } set { SetAttr("action", value); } }
		public string method { get { string m = Attr("method").ToLowerInvariant(); return m == "" ? "get" : m; } set { SetAttr("method", value); } }
		public string target { get { return Attr("target"); } set { SetAttr("target", value); } }
		public int length { get { return Fields().Count; } set { } }
		public object elements { get { return Doc.Collect(Fields()); } }

		public object item(object name, object index)
		{
			return ((IHTMLElementCollection)elements).item(name, index);
		}

		public void submit()
		{
			Submit(null);
		}

		/// <summary>Puts every field back to the value the page gave it.</summary>
		public void reset()
		{
			// The form's inner HTML is replaced with that of the form at the same position in the
			// page as it was first loaded. Its fields therefore become new nodes, and objects
			// already handed out for them no longer belong to the page. Internet Explorer keeps
			// the same field elements and only restores their default values.
			int n = Doc.AllNodes().Where(x => x.Name == "form").ToList().IndexOf(Node);
			HtmlDocument first = new HtmlDocument();
			first.LoadHtml(Doc.FirstHtml);
			HtmlNode original = first.DocumentNode.Descendants("form").ElementAtOrDefault(n);
			if (original != null)
				Node.InnerHtml = original.InnerHtml;
		}

		/// <summary>The fields that go with the form, as name=value pairs, as a browser sends them.</summary>
		internal string EncodeFields(IHTMLElement submitter)
		{
			List<string> pairs = new List<string>();
			foreach (HtmlNode n in Fields())
			{
				IHTMLElement elm = Doc.WrapElement(n);
				string strName = HtmlEntity.DeEntitize(n.GetAttributeValue("name", ""));
				if (strName == "" || n.Attributes["disabled"] != null)
					continue;
				if (elm is HTMLInputElementClass)
				{
					HTMLInputElementClass input = (HTMLInputElementClass)elm;
					string t = input.type;
					if ((t == "checkbox" || t == "radio") && !input.@checked)
						continue;
					if ((t == "submit" || t == "image" || t == "button" || t == "reset" || t == "file") && elm != submitter)
						continue;
					if (t == "image")
					{
						// A picture button sends the point clicked; nothing is laid out, so 0,0.
						pairs.Add(Pair(strName + ".x", "0"));
						pairs.Add(Pair(strName + ".y", "0"));
					}
					else
						pairs.Add(Pair(strName, input.value));
				}
				else if (elm is HTMLTextAreaElementClass)
					pairs.Add(Pair(strName, ((HTMLTextAreaElementClass)elm).value));
				else if (elm is HTMLSelectElementClass)
				{
					foreach (string v in ((HTMLSelectElementClass)elm).SelectedValues())
						pairs.Add(Pair(strName, v));
				}
				else if (elm is HTMLButtonElementClass && elm == submitter)
					pairs.Add(Pair(strName, ((HTMLButtonElementClass)elm).value));
			}
			return string.Join("&", pairs);
		}

		private static string Pair(string strName, string strValue)
		{
			return Uri.EscapeDataString(strName).Replace("%20", "+") + "=" + Uri.EscapeDataString(strValue ?? "").Replace("%20", "+");
		}

		/// <summary>Navigates to the action with the fields: in the address for GET, as the body for POST.</summary>
		internal void Submit(IHTMLElement submitter)
		{
			string strData = EncodeFields(submitter);
			string strUrl = Doc.Resolve(action == "" ? Doc.BaseUrl : action);
			if (method == "post")
			{
				Doc.Browser.NavigateFrom(Doc, strUrl, Encoding.UTF8.GetBytes(strData), target);
			}
			else
			{
				int n = strUrl.IndexOfAny(new[] { '?', '#' });
				if (n >= 0)
					strUrl = strUrl.Substring(0, n);
				Doc.Browser.NavigateFrom(Doc, strUrl + "?" + strData, null, target);
			}
		}
	}

	/// <summary>A FRAME or IFRAME. Its content is its own document, loaded from src when first asked for.</summary>
	public class HTMLFrameElementClass : HTMLGenericElementClass, HTMLFrameElement
	{
		private HTMLDocumentClass m_Content;

		public HTMLFrameElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

		public string src { get { return Attr("src"); } set { SetAttr("src", value); m_Content = null; } }
		public string name { get { return Attr("name"); } set { SetAttr("name", value); } }

		internal HTMLDocumentClass Content
		{
			get
			{
				if (m_Content == null)
					m_Content = SHDocVw.InternetExplorer.LoadDocument(Doc.Resolve(src == "" ? "about:blank" : src), null, Doc.Browser, this);
				return m_Content;
			}
			set { m_Content = value; }
		}

		internal HTMLWindow2Class ContentWindow { get { return Content.Window; } }
	}

	public class HTMLBodyClass : HTMLGenericElementClass, HTMLBody
	{
		public HTMLBodyClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }
	}
}
