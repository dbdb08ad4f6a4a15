// Stand-in for the Microsoft HTML Object Library (mshtml interop), the DOM of Internet Explorer.
// Only the interfaces, members, events and delegates the program calls are declared here; the
// classes in Document.cs and Elements.cs answer them from a page parsed with HtmlAgilityPack.
using System.Collections;

namespace mshtml
{
	public interface IHTMLDOMNode
	{
		string nodeName { get; }
		object nodeValue { get; set; }
		IHTMLDOMNode firstChild { get; }
		IHTMLDOMNode nextSibling { get; }
	}

	public interface IHTMLStyle
	{
		string backgroundColor { get; set; }
		string borderStyle { get; set; }
		string borderColor { get; set; }
		string borderWidth { get; set; }
	}

	public interface IHTMLElement
	{
		string tagName { get; }
		string id { get; set; }
		IHTMLStyle style { get; }
		int sourceIndex { get; }
		object document { get; }
		IHTMLElement parentElement { get; }
		string innerText { get; set; }
		string innerHTML { get; set; }
		string outerText { get; set; }
		string outerHTML { get; set; }
		int offsetLeft { get; }
		int offsetTop { get; }
		int offsetWidth { get; }
		int offsetHeight { get; }
		IHTMLElement offsetParent { get; }
		void click();
		void scrollIntoView(object varargStart);
		object getAttribute(string strAttributeName, int lFlags = 0);
	}

	public interface IHTMLElement2
	{
		int scrollLeft { get; set; }
		int scrollTop { get; set; }
	}

	public interface IHTMLElement3
	{
		bool FireEvent(string bstrEventName, ref object pvarEventObject);
	}

	public interface IHTMLInputElement
	{
		string type { get; set; }
		string value { get; set; }
		string name { get; set; }
		bool @checked { get; set; }
		string alt { get; set; }
		string src { get; set; }
		IHTMLFormElement form { get; }
	}

	public interface IHTMLTextAreaElement
	{
		string type { get; }
		string value { get; set; }
		string name { get; set; }
		IHTMLFormElement form { get; }
	}

	public interface IHTMLSelectElement
	{
		string type { get; }
		string name { get; set; }
		string value { get; set; }
		int selectedIndex { get; set; }
		int length { get; set; }
		object options { get; }
		bool multiple { get; set; }
		IHTMLFormElement form { get; }
		object item(object name, object index);
	}

	public interface IHTMLButtonElement
	{
		string type { get; }
		string value { get; set; }
		string name { get; set; }
		IHTMLFormElement form { get; }
	}

	public interface IHTMLAnchorElement
	{
		string href { get; set; }
		string name { get; set; }
		string hash { get; set; }
	}

	public interface IHTMLImgElement
	{
		string alt { get; set; }
		string src { get; set; }
		string href { get; }
		string name { get; set; }
		string fileSize { get; }
	}

	public interface IHTMLAreaElement
	{
		string alt { get; set; }
		string coords { get; set; }
		string hash { get; set; }
		string href { get; set; }
	}

	public interface IHTMLFormElement
	{
		string name { get; set; }
		string action { get; set; }
		int length { get; set; }
		void submit();
		object item(object name, object index);
	}

	public interface IHTMLFrameBase
	{
		string src { get; set; }
		string name { get; set; }
	}

	public interface HTMLFrameElement : IHTMLElement, IHTMLFrameBase
	{
	}

	public interface HTMLBody : IHTMLElement, IHTMLElement2
	{
	}

	public interface IHTMLElementCollection : IEnumerable
	{
		int length { get; set; }
		object item(object name, object index);
	}

	public interface IHTMLFramesCollection2
	{
		int length { get; }
		object item(ref object pvarIndex);
	}

	public interface FramesCollection : IHTMLFramesCollection2
	{
	}

	public interface IHTMLWindow2 : IHTMLFramesCollection2
	{
		string name { get; set; }
		IHTMLDocument2 document { get; }
		FramesCollection frames { get; }
	}

	public interface DispHTMLWindow2 : IHTMLWindow2
	{
	}

	public interface IHTMLEventObj
	{
		string type { get; }
		IHTMLElement srcElement { get; }
		IHTMLElement toElement { get; }
		object returnValue { get; set; }
	}

	public interface IHTMLDocument2
	{
		string title { get; set; }
		string url { get; set; }
		IHTMLElement body { get; }
		IHTMLElement activeElement { get; }
		IHTMLElementCollection all { get; }
		FramesCollection frames { get; }
		IHTMLWindow2 parentWindow { get; }
	}

	public interface IHTMLDocument3
	{
		IHTMLElement documentElement { get; }
		IHTMLElementCollection getElementsByTagName(string v);
		IHTMLElement getElementById(string v);
	}

	public interface DispHTMLDocument : IHTMLDocument2, IHTMLDocument3
	{
	}

	public interface HTMLDocument : DispHTMLDocument
	{
	}

	// Document events as the interop declares them: the handlers receive the event object. A
	// handler that answers false cancels the element's default action (an anchor's navigation, a
	// form's submit).
	public delegate bool HTMLDocumentEvents2_onclickEventHandler(IHTMLEventObj pEvtObj);
	public delegate void HTMLDocumentEvents2_onmouseoverEventHandler(IHTMLEventObj pEvtObj);
	public delegate void HTMLDocumentEvents2_onchangeEventHandler(IHTMLEventObj pEvtObj);

	public interface HTMLDocumentEvents2_Event
	{
		event HTMLDocumentEvents2_onclickEventHandler onclick;
		event HTMLDocumentEvents2_onmouseoverEventHandler onmouseover;
		event HTMLDocumentEvents2_onchangeEventHandler onchange;
	}
}
