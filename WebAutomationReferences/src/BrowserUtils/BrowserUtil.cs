/*
 * Locates documents inside an HTML page's frame tree and marks single elements visually.
 * ExtractActiveDoc walks the frames depth-first, using ExtractDoc to open each frame's document,
 * and returns the first document whose focused element is an ordinary element rather than a body
 * or frame container. The border and background helpers write inline style on one element, and
 * RemoveBorder undoes what AddBorder sets. COM and access failures are absorbed, so callers get
 * null or no change instead of an exception.
 */
using System;
using SHDocVw;
using mshtml;
using System.Windows.Forms;
using Microsoft.Win32;		// Registry
using ErrorReporting;
using System.Diagnostics;
using Win32Api;
using System.Runtime.InteropServices;
using WebAutomationReferences;

namespace BrowserUtils
{
	/// <summary>
	/// Summary description for BrowserUtil.
	/// </summary>
	public class BrowserUtil
	{
		/// <summary>
		/// Returns the document of the frame at nFrameIndex, or null when doc is null, the frame
		/// has no window object, or the frame cannot be read. Cast, access-denied and COM failures
		/// return null silently; any other exception is reported through Globals.ShowError and null
		/// is still returned.
		/// </summary>
		public static HTMLDocument ExtractDoc(HTMLDocument doc, int nFrameIndex)
		{
			object index , doco;
			HTMLDocument HTMLdoc = null;
			if (doc == null)
				return null;

			try 
			{
				if (nFrameIndex > ((IHTMLFramesCollection2)((DispHTMLDocument)doc).frames).length)
					return null;
			
				// The index is boxed into an object because the frames collection's item method
				// takes it by reference.
				index = nFrameIndex;
				doco = ((IHTMLFramesCollection2)((DispHTMLDocument)doc).frames).item(ref index);
				if (doco == null)
					return null;
				HTMLdoc = (HTMLDocument) ((DispHTMLWindow2) doco).document;
			}
			catch (System.InvalidCastException) {}
			catch (System.UnauthorizedAccessException) {}
			catch (System.Runtime.InteropServices.COMException) {}
            catch (Exception ex)
			{
                Globals.ShowError(ex, "ExtractDoc");
			}

			return HTMLdoc;
		}

		public static HTMLDocument ExtractActiveDoc(SHDocVw.WebBrowserClass Browser)
		{
			Debug.Assert(Browser != null, "Browser must be set");
			return ExtractActiveDoc((mshtml.HTMLDocument)Browser.Document);
		}

		/// <summary>
		/// Finds the document that currently owns focus. If doc's own active element is a real
		/// element, doc is returned; otherwise each frame is opened in order and checked the same
		/// way, and frames that hold frames of their own are searched recursively. Null means no
		/// focused document was found, which includes a page with no body and an about:blank page.
		/// </summary>
		public static HTMLDocument ExtractActiveDoc(HTMLDocument doc)
		{
			
			int i = 0;
			HTMLDocument HTMLdoc = null;

			IHTMLElement el = null;
			FramesCollection frames = null;

			try
			{
				if (doc == null || ((DispHTMLDocument)doc).body == null)
					return null;
			}
			catch  
			{
				return null;
			}

			try
			{
				el = ((DispHTMLDocument)doc).activeElement;
			}
			catch(Exception e)
			{
				Globals.ShowError(e, "ExtractActiveDoc");
				return null;
			}

			try
			{
				// BODY, FRAME, IFRAME and FRAMESET as the active element mean focus sits on a
				// container, so the real focus lies further down in a frame.
				if (el != null && el.tagName != "BODY" && el.tagName != "FRAME" && el.tagName != "IFRAME" && el.tagName != "FRAMESET")
					return doc;

				if (((DispHTMLDocument)doc).url.ToLower() == "about:blank")
					return null;
			}
			catch  
			{
				return null;	
			}

			try
			{
				frames = ((DispHTMLDocument)doc).frames;
			}
			catch 
			{
				return null;
			}

			for (i = 0; i < ((IHTMLFramesCollection2)frames).length ; i++)
			{
				HTMLdoc = ExtractDoc(doc, i);
				if (HTMLdoc != null)
				{
					try
					{
						el = ((DispHTMLDocument)HTMLdoc).activeElement;
					}
					catch(Exception)
					{
						el = null;
					}
						
					if (el != null
						&& el.tagName != "BODY" 
						&& el.tagName != "FRAME" 
						&& el.tagName != "IFRAME"
						&& el.tagName != "FRAMESET")
						return HTMLdoc;
					// A frame with no focused element of its own may still contain nested frames,
					// so its subtree is searched before moving on to the next sibling.
					if (((IHTMLFramesCollection2)((DispHTMLDocument)HTMLdoc).frames).length > 0)
					{
						HTMLdoc = ExtractActiveDoc(HTMLdoc);
						if (HTMLdoc != null)
							return HTMLdoc;
					}
				}
			}
			return null;
		}

		public static void AddBorder(IHTMLElement elm)
		{
			AddBorder(elm, "#446699");
		}

		/// <summary>
		/// A drop-down is marked by its background colour and any other element by a 5px solid
		/// border in strColor; the one-argument overload uses #446699.
		/// </summary>
		public static void AddBorder(IHTMLElement elm, string strColor)
		{
            if (elm == null)
                return;

			try 
			{
                if (elm.tagName == "SELECT")
                    elm.style.backgroundColor = strColor; // Setting background color for a drop down
                else
                {
				    elm.style.borderStyle = "Solid";
				    elm.style.borderColor = strColor;
                    elm.style.borderWidth = "5px";
                }
            }
			catch(Exception ex)
			{ 
                Globals.ShowError(ex, "AddBorder");
			}
		}

		/// <summary>
		/// Reverts AddBorder: SELECT elements get a white background, and other elements lose their
		/// border style, colour and width. Elements with no parent are left alone, and all errors
		/// are ignored.
		/// </summary>
		public static void RemoveBorder(IHTMLElement elm)
		{
			try 
			{
				if (elm == null || elm.parentElement == null)
					return;

                if (elm.tagName == "SELECT")
                    elm.style.backgroundColor = "White"; // Setting background color for a drop down
                else
                {
				    elm.style.borderStyle = "None";
                    elm.style.borderColor = "";
                    elm.style.borderWidth = "";
				}
			}
			catch
			{
            }
		}

		public static void AddBackground(IHTMLElement elm)
		{
			try 
			{
				// Skips elements with no parent, as RemoveBorder does.
				if(elm == null || elm.parentElement == null)
					return;
				elm.style.backgroundColor = "#FFFF00";
			}
			catch {}
		}
	}
}
