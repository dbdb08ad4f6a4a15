// Stand-in for the Microsoft HTML Object Library (mshtml interop), the DOM of Internet Explorer.
// Only the interfaces, members, events and delegates the program calls are declared here; the
// classes in Document.cs and Elements.cs answer them from a page parsed with HtmlAgilityPack.
using System.Collections;

namespace mshtml
{
	public interface IHTMLDOMNode
	{
		int nodeType { get; }
		string nodeName { get; }
		object nodeValue { get; set; }
		IHTMLDOMNode parentNode { get; }
		IHTMLDOMNode firstChild { get; }
		IHTMLDOMNode lastChild { get; }
		IHTMLDOMNode previousSibling { get; }
		IHTMLDOMNode nextSibling { get; }
		object childNodes { get; }
		bool hasChildNodes();
	}

	public interface IHTMLStyle
	{
		string backgroundColor { get; set; }
		string borderStyle { get; set; }
		string borderColor { get; set; }
		string borderWidth { get; set; }
		string color { get; set; }
		string cssText { get; set; }
	}

	public interface IHTMLElement
	{
		string tagName { get; }
		string id { get; set; }
		string className { get; set; }
		string title { get; set; }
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
		object all { get; }
		object children { get; }
		void click();
		void scrollIntoView(object varargStart);
		void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1);
		object getAttribute(string strAttributeName, int lFlags = 0);
		bool removeAttribute(string strAttributeName, int lFlags = 1);
		bool contains(IHTMLElement pChild);
	}

	public interface IHTMLElement2
	{
		int scrollLeft { get; set; }
		int scrollTop { get; set; }
		int scrollWidth { get; }
		int scrollHeight { get; }
		int clientWidth { get; }
		int clientHeight { get; }
		IHTMLElementCollection getElementsByTagName(string v);
		void focus();
		void blur();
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
		bool defaultChecked { get; set; }
		string defaultValue { get; set; }
		string alt { get; set; }
		string src { get; set; }
		bool disabled { get; set; }
		bool readOnly { get; set; }
		int maxLength { get; set; }
		IHTMLFormElement form { get; }
		void select();
	}

	public interface IHTMLTextAreaElement
	{
		string type { get; }
		string value { get; set; }
		string name { get; set; }
		bool disabled { get; set; }
		bool readOnly { get; set; }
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
		bool disabled { get; set; }
		IHTMLFormElement form { get; }
		object item(object name, object index);
	}

	public interface IHTMLOptionElement
	{
		bool selected { get; set; }
		bool defaultSelected { get; set; }
		string value { get; set; }
		string text { get; set; }
		int index { get; }
		IHTMLFormElement form { get; }
	}

	public interface IHTMLButtonElement
	{
		string type { get; }
		string value { get; set; }
		string name { get; set; }
		bool disabled { get; set; }
		IHTMLFormElement form { get; }
	}

	public interface IHTMLAnchorElement
	{
		string href { get; set; }
		string name { get; set; }
		string target { get; set; }
		string hash { get; set; }
		string host { get; set; }
		string pathname { get; set; }
		string protocol { get; set; }
		string search { get; set; }
	}

	public interface IHTMLImgElement
	{
		string alt { get; set; }
		string src { get; set; }
		string href { get; }
		string name { get; set; }
		string fileSize { get; }
		int width { get; set; }
		int height { get; set; }
		string useMap { get; set; }
		bool isMap { get; set; }
	}

	public interface IHTMLAreaElement
	{
		string alt { get; set; }
		string coords { get; set; }
		string hash { get; set; }
		string href { get; set; }
		string shape { get; set; }
		string target { get; set; }
	}

	public interface IHTMLFormElement
	{
		string name { get; set; }
		string action { get; set; }
		string method { get; set; }
		string target { get; set; }
		string encoding { get; set; }
		int length { get; set; }
		object elements { get; }
		void submit();
		void reset();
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
		object tags(object tagName);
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
		IHTMLWindow2 parent { get; }
		IHTMLWindow2 top { get; }
	}

	public interface DispHTMLWindow2 : IHTMLWindow2
	{
	}

	public interface IHTMLEventObj
	{
		string type { get; }
		IHTMLElement srcElement { get; }
		IHTMLElement fromElement { get; }
		IHTMLElement toElement { get; }
		object returnValue { get; set; }
		bool cancelBubble { get; set; }
		int keyCode { get; set; }
		int button { get; }
		bool altKey { get; }
		bool ctrlKey { get; }
		bool shiftKey { get; }
		int clientX { get; }
		int clientY { get; }
		int x { get; }
		int y { get; }
	}

	public interface IHTMLDocument2
	{
		string title { get; set; }
		string url { get; set; }
		string readyState { get; }
		IHTMLElement body { get; }
		IHTMLElement activeElement { get; }
		IHTMLElementCollection all { get; }
		IHTMLElementCollection forms { get; }
		IHTMLElementCollection images { get; }
		IHTMLElementCollection links { get; }
		FramesCollection frames { get; }
		IHTMLWindow2 parentWindow { get; }
	}

	public interface IHTMLDocument3
	{
		IHTMLElement documentElement { get; }
		IHTMLElementCollection getElementsByTagName(string v);
		IHTMLElement getElementById(string v);
	}

	public interface IHTMLDocument4
	{
		IHTMLEventObj CreateEventObject(ref object pvarEventObject);
	}

	public interface DispHTMLDocument : IHTMLDocument2, IHTMLDocument3, IHTMLDocument4
	{
	}

	public interface HTMLDocument : DispHTMLDocument, HTMLDocumentEvents_Event
	{
	}

	// Document events as the interop declares them: the HTMLDocumentEvents2 handlers receive the
	// event object, the older HTMLDocumentEvents handlers receive nothing. A handler that answers
	// false cancels the element's default action (an anchor's navigation, a form's submit).
	public delegate bool HTMLDocumentEvents2_onclickEventHandler(IHTMLEventObj pEvtObj);
	public delegate bool HTMLDocumentEvents2_ondblclickEventHandler(IHTMLEventObj pEvtObj);
	public delegate bool HTMLDocumentEvents2_onkeypressEventHandler(IHTMLEventObj pEvtObj);
	public delegate void HTMLDocumentEvents2_onkeydownEventHandler(IHTMLEventObj pEvtObj);
	public delegate void HTMLDocumentEvents2_onkeyupEventHandler(IHTMLEventObj pEvtObj);
	public delegate void HTMLDocumentEvents2_onmousedownEventHandler(IHTMLEventObj pEvtObj);
	public delegate void HTMLDocumentEvents2_onmouseupEventHandler(IHTMLEventObj pEvtObj);
	public delegate void HTMLDocumentEvents2_onmouseoverEventHandler(IHTMLEventObj pEvtObj);
	public delegate void HTMLDocumentEvents2_onmouseoutEventHandler(IHTMLEventObj pEvtObj);
	public delegate void HTMLDocumentEvents2_onfocusinEventHandler(IHTMLEventObj pEvtObj);
	public delegate void HTMLDocumentEvents2_onfocusoutEventHandler(IHTMLEventObj pEvtObj);
	public delegate void HTMLDocumentEvents2_onchangeEventHandler(IHTMLEventObj pEvtObj);

	public delegate bool HTMLDocumentEvents_onclickEventHandler();
	public delegate bool HTMLDocumentEvents_ondblclickEventHandler();
	public delegate bool HTMLDocumentEvents_onkeypressEventHandler();
	public delegate void HTMLDocumentEvents_onkeydownEventHandler();
	public delegate void HTMLDocumentEvents_onkeyupEventHandler();
	public delegate void HTMLDocumentEvents_onmousedownEventHandler();
	public delegate void HTMLDocumentEvents_onmouseupEventHandler();
	public delegate void HTMLDocumentEvents_onmouseoverEventHandler();
	public delegate void HTMLDocumentEvents_onmouseoutEventHandler();

	public interface HTMLDocumentEvents2_Event
	{
		event HTMLDocumentEvents2_onclickEventHandler onclick;
		event HTMLDocumentEvents2_ondblclickEventHandler ondblclick;
		event HTMLDocumentEvents2_onkeypressEventHandler onkeypress;
		event HTMLDocumentEvents2_onkeydownEventHandler onkeydown;
		event HTMLDocumentEvents2_onkeyupEventHandler onkeyup;
		event HTMLDocumentEvents2_onmousedownEventHandler onmousedown;
		event HTMLDocumentEvents2_onmouseupEventHandler onmouseup;
		event HTMLDocumentEvents2_onmouseoverEventHandler onmouseover;
		event HTMLDocumentEvents2_onmouseoutEventHandler onmouseout;
		event HTMLDocumentEvents2_onfocusinEventHandler onfocusin;
		event HTMLDocumentEvents2_onfocusoutEventHandler onfocusout;
		event HTMLDocumentEvents2_onchangeEventHandler onchange;
	}

	public interface HTMLDocumentEvents_Event
	{
		event HTMLDocumentEvents_onclickEventHandler onclick;
		event HTMLDocumentEvents_ondblclickEventHandler ondblclick;
		event HTMLDocumentEvents_onkeypressEventHandler onkeypress;
		event HTMLDocumentEvents_onkeydownEventHandler onkeydown;
		event HTMLDocumentEvents_onkeyupEventHandler onkeyup;
		event HTMLDocumentEvents_onmousedownEventHandler onmousedown;
		event HTMLDocumentEvents_onmouseupEventHandler onmouseup;
		event HTMLDocumentEvents_onmouseoverEventHandler onmouseover;
		event HTMLDocumentEvents_onmouseoutEventHandler onmouseout;
	}
}
