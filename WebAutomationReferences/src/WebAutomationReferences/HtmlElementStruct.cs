/*
 * Captures a live mshtml element as a tree of objects that copy each value into an XmlMgr
 * document, and rebuilds such objects from that XML. CreateStruct picks a subclass from the tag
 * name. The subclass constructor calls BASE.Load, which records the common values, calls
 * SetElementSpecificValues, ranks the element among same-tag elements that QuickCompare finds
 * alike, and walks the frame tree through SetElementsLocation. Each property setter writes its
 * value straight into the shared XmlMgr under a path prefix fixed per class, so the Xml property
 * reflects whatever was last assigned. GenericAlt and GenericDesc turn a captured element into a
 * short readable label.
 */
using System;
using System.Xml;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

using Common;
using XmlMgr;
using BrowserUtils;


#region HtmlElementStruct class

namespace WebAutomationReferences
{
	/// <summary>
	/// Describes an html element and keeps its description as xml.
	/// </summary>
	public class HtmlElementStruct
	{
		#region Base Struct

		/// <summary>
		/// Holds the data common to any element and is the base of the tag-specific classes. Each
		/// instance owns its own XmlMgr, created in QuickSet, and every setter writes through to
		/// it. Values must therefore be assigned through the properties, not the fields, for the
		/// XML to stay in step.
		/// </summary>
		public class BASE
		{
			/// <summary>
			/// Protected so that subclasses can write their values under their own prefix and read
			/// them back in their XML constructors.
			/// </summary>
			protected XmlMgr.XmlMgr m_XmlMgr;

			private string m_strTagName = "";
			private string m_strID = "";
			private string m_InnerText = "";
			private string m_ImageString = "";
			private int m_nImageBuffer = 0;
			private int m_nBrowserID = 0;
			/// <summary>
			/// Load fills these from a live element. Quantity is the number of elements on the page
			/// with the same tag. IdenticalIndex is the 1-based rank of this element among the ones
			/// QuickCompare finds alike, and TotalIdenticalIndex is how many alike ones there are
			/// in all.
			/// </summary>
			private int m_nQuantity = 0;
			private int m_nIdenticalIndex = 0;
			private int m_nTotalIdenticalIndex = 0;

			# region Properties
			
			/// <summary>
			/// Returns the XmlMgr's contents, which the setters have already kept current; nothing
			/// is built on read.
			/// </summary>
			public string Xml{ get{ return m_XmlMgr.strContents;} }
			public string TagName{	get{ return m_strTagName; } set{ m_strTagName = Parser.GoodString(value); m_XmlMgr.SetValue("TagName", m_strTagName );	} }
			public string ID{ get{	return m_strID;	} set{ m_strID = Parser.GoodString(value); m_XmlMgr.SetValue("ID", m_strID );	} }
			/// <summary>
			/// The field keeps the text as given, but the XML receives the XmlSafeStr form;
			/// Load(string) turns it back with RevertXmlSafeStr.
			/// </summary>
			public string InnerText{ get{	return m_InnerText;	} set{ m_InnerText = Parser.GoodString(value); m_XmlMgr.SetValue("InnerText", XmlHelper.XmlSafeStr(m_InnerText) );	} }
			/// <summary>
			/// Unlike the other string setters, this one stores the value as given, without
			/// Parser.GoodString.
			/// </summary>
			public string ImageString{ get{ return m_ImageString; } set{ m_ImageString = value; m_XmlMgr.SetValue("ImageString", m_ImageString );	}}
			/// <summary>
			/// Negative counts are clamped to 0 before they are stored; for example, setting -5
			/// stores 0.
			/// </summary>
			public int ImageBuffer{ get { return m_nImageBuffer; } set{ if( value < 0 ) value = 0; m_nImageBuffer = value; m_XmlMgr.SetValue("ImageBuffer", m_nImageBuffer );	} }
			public int BrowserID{ get { return m_nBrowserID; } set{ if( value < 0 ) value = 0; m_nBrowserID = value; m_XmlMgr.SetValue("BrowserID", m_nBrowserID );	} }
			public int Quantity{ get { return m_nQuantity; } set{ if( value < 0 ) value = 0; m_nQuantity = value; m_XmlMgr.SetValue("Quantity", m_nQuantity );	} }
			/// <summary>
			/// Here a negative value becomes -1 rather than 0, so these two indices can hold -1
			/// while the counts above never go below 0.
			/// </summary>
			public int IdenticalIndex{ get { return m_nIdenticalIndex; } set{ if( value < 0 ) value = -1; m_nIdenticalIndex = value; m_XmlMgr.SetValue("IdenticalIndex", m_nIdenticalIndex );	} }
			public int TotalIdenticalIndex{ get { return m_nTotalIdenticalIndex; } set{ if( value < 0 ) value = -1; m_nTotalIdenticalIndex = value; m_XmlMgr.SetValue("TotalIdenticalIndex", m_nTotalIdenticalIndex );	} }

			/// <summary>
			/// Maps the tag to a word for display. For example, an INPUT of type "password" gives
			/// "password textbox", an INPUT of type "checkbox" gives "checkbox" through the default
			/// case, and a DIV gives "DIV".
			/// </summary>
			public string TypeDescription
			{
				get
				{
					string strType = "Unknown";

					try
					{
						switch( TagName )
						{
							case "INPUT":
								// The cast expects an INPUT tag to come with an INPUT instance. On
								// a plain BASE with that tag, the cast throws, the empty catch
								// absorbs it, and "Unknown" is returned.
								switch( ((INPUT)this).Type )
								{
									case "text":
										strType = "textbox";
										break;
									case "img":
										strType = "image";
										break;
									case "password":
										strType = "password textbox";
										break;
									default:
										strType = ((INPUT)this).Type;
										break;
								}
								break;
							case "TEXTAREA":
								strType = "textarea";
								break;
							case "A":
								strType = "link";
								break;
							case "IMG":
								strType = "image";
								break;
							default:
								strType = this.TagName;
								break;
						}
					} catch {}

					return strType;
				}
			}

			# endregion


			# region Location Class

			/// <summary>
			/// Created in QuickSet with the same XmlMgr as the element, so its values land under
			/// Location/ in this element's document.
			/// </summary>
			public Location LOCATION;
			/// <summary>
			/// Records where the element sits: its position in the page, the page URL and the chain
			/// of frames leading to its document. Frames are kept in m_FramesArray in the order
			/// AddAFrame is called. TotalFrames is a separate count that callers maintain
			/// themselves.
			/// </summary>
			public class Location
			{
				private XmlMgr.XmlMgr m_XmlMgr;
				private string strXPath = "";
				private string m_strURL = "";
				private int m_nSourceIndex = 0;
				private int m_nTagNameSourceIndex = 0;
				private int m_nTotalFrames = 0;
				private bool m_bWithinAFrame = false;

				/// <summary>
				/// Holds Frames objects. GetFrame indexes into it directly, so an index at or past
				/// the count throws from ArrayList.
				/// </summary>
				private ArrayList m_FramesArray = new ArrayList();

				#region Location Class Functions

				public Location( XmlMgr.XmlMgr xmlMgr )
				{
					this.m_XmlMgr = xmlMgr;
					this.strXPath = "Location/";
				}

				#endregion

				#region Location Properties

				/// <summary>
				/// SourceIndex is the element's position among all elements of its document.
				/// TagNameSourceIndex, set in BASE.Load, is its position among the elements that
				/// share its tag.
				/// </summary>
				public int SourceIndex{ get { return m_nSourceIndex; } set{ if( value < 0 ) value = 0; m_nSourceIndex = value; m_XmlMgr.SetValue(strXPath + "SourceIndex", m_nSourceIndex );	} }
				public int TagNameSourceIndex{ get { return m_nTagNameSourceIndex; } set{ if( value < 0 ) value = 0; m_nTagNameSourceIndex = value; m_XmlMgr.SetValue(strXPath + "TagNameSourceIndex", m_nTagNameSourceIndex );	} }
				public int TotalFrames{ get { return m_nTotalFrames; } set{ if( value < 0 ) value = 0; m_nTotalFrames = value; m_XmlMgr.SetValue(strXPath + "TotalFrames", m_nTotalFrames );	} }
				public bool WithinAFrame{ get{ return m_bWithinAFrame; } set{ m_bWithinAFrame = value; m_XmlMgr.SetValue(strXPath + "WithinAFrame", m_bWithinAFrame); } }
				public string URL{ get{ return m_strURL; } set{ m_strURL = value; m_XmlMgr.SetValue(strXPath + "URL", m_strURL); } }

				#endregion


				# region Frames Class

				/// <summary>
				/// Represents one frame on the path to the element. The constructor asks
				/// CreateNewXmlNode_XPath for a new Frame node under Location/Frames/ and keeps the
				/// path it returns, so each Frames object writes its name and index into its own
				/// node.
				/// </summary>
				public class Frames
				{
					private XmlMgr.XmlMgr m_XmlMgr;
					private string strXPath = "";
					private string strCurFrameXPath = "";

					private int m_nFrameIndex = 0;
					private string m_strFrameName = "";


					#region Frames Class Functions

					public Frames( XmlMgr.XmlMgr xmlMgr, string XPath )
					{
						this.m_XmlMgr = xmlMgr;
						this.strXPath = XPath + "Frames/";

						this.strCurFrameXPath = m_XmlMgr.CreateNewXmlNode_XPath( this.strXPath, "Frame" );
					}

					#endregion

					#region Frames Properties
				
					/// <summary>
					/// Both setters write under strCurFrameXPath, which is the node created for
					/// this frame alone.
					/// </summary>
					public string FrameName{ get{ return m_strFrameName; } set{ m_strFrameName = Parser.GoodString(value); m_XmlMgr.SetValue(strCurFrameXPath + "/FrameName", m_strFrameName ); } }
					public int FrameIndex{ get { return m_nFrameIndex; } set{ if( value < 0 ) value = 0; m_nFrameIndex = value; m_XmlMgr.SetValue(strCurFrameXPath + "/FrameIndex", m_nFrameIndex ); } }

					#endregion
				}
				# endregion Frames Class
			
				/// <summary>
				/// Each call creates a Frames object, and with it a Frame node in the XML, and
				/// appends it to the list. It does not change TotalFrames; SetElementsFrameLocation
				/// raises that count itself after each call.
				/// </summary>
				public void AddAFrame( string strFrameName, int nFrameIndex )
				{
					Frames newFrame = new Frames( this.m_XmlMgr, this.strXPath );
					newFrame.FrameName = strFrameName;
					newFrame.FrameIndex = nFrameIndex;
					
					m_FramesArray.Add( newFrame );
				}

				/// <summary>
				/// Empties only the in-memory list; it makes no call on the XmlMgr.
				/// </summary>
				public void ClearFrames(){ m_FramesArray.Clear(); }
				public Frames GetFrame( int nFrameIndex ){ return (Frames)m_FramesArray[ nFrameIndex ]; }
			}
			# endregion Location Class


			#region BASE Class Functions

			/// <summary>
			/// Builds an empty element backed by a fresh XML document; the properties keep their
			/// defaults until they are assigned.
			/// </summary>
			public BASE()
			{
				QuickSet();
			}

			public BASE( mshtml.IHTMLElement IHtmlElem, int nBrowserGuid )
			{
				QuickSet();
				Load( IHtmlElem, nBrowserGuid );
			}

			/// <summary>
			/// A null string leaves the object empty rather than being passed to Load.
			/// </summary>
			public BASE( string strXml )
			{
				QuickSet();
				if( strXml != null )
					Load( strXml );
			}

			/// <summary>
			/// Must run before any property is set, because every setter writes into m_XmlMgr and
			/// the Location setters go through LOCATION. Every constructor calls it first for that
			/// reason.
			/// </summary>
			private void QuickSet()
			{
				m_XmlMgr = new XmlMgr.XmlMgr();
				m_XmlMgr.CreateEmptyScript("HtmlElementStruct");

				LOCATION = new Location( m_XmlMgr );
			}

			/// <summary>
			/// Fills the common values from a live element. Returns false if the element is null or
			/// if its document, URL, type-specific values or same-tag collection cannot be read. A
			/// failure after the document has been read leaves the values already assigned in place
			/// and skips the frame search.
			/// </summary>
			public bool Load( mshtml.IHTMLElement IHtmlElem, int nBrowserGuid )
			{
				if( IHtmlElem == null )
					return false;

				object currElm;
				mshtml.HTMLDocument ElmDoc;
				try 
				{
					// Read first so that an element whose document cannot be reached fails before
					// any property is written.
					ElmDoc = (mshtml.HTMLDocument)IHtmlElem.document;
				}
				catch( Exception ){ return false; }


				TagName = IHtmlElem.tagName;
				ID = IHtmlElem.id;
				BrowserID = nBrowserGuid;

				// For a FORM, this path leaves InnerText empty.
				if( TagName != "FORM" )
					InnerText = IHtmlElem.innerText;

				// Both indices start at 0, and the loop below counts them up.
				TotalIdenticalIndex = IdenticalIndex = 0 ;
				LOCATION.SourceIndex = IHtmlElem.sourceIndex;

				try 
				{
					LOCATION.URL = ((mshtml.HTMLDocumentClass)IHtmlElem.document).IHTMLDocument2_get_url();
					// This must run before the loop below. QuickCompare reads subclass fields such
					// as Name and Type, and those stay empty until this call fills them.
					HtmlElementStruct.SetElementSpecificValues( IHtmlElem, this );

					currElm = ElmDoc.getElementsByTagName( IHtmlElem.tagName );
				}
				catch( Exception ){ 
					currElm = null; 
					return false; 
				}
				
				// If no collection came back, the counts stay 0 and only a debug message is
				// raised; the frame search still runs.
				if( currElm == null )
				{
					// I scan through the entire page because in the end, it seems
					// like a more secure way to make sure I'm not getting something 
					// by using a different browser just to specify this tagname.
					Debugging.DebugMessage("Could not find the element that you already have.  There must be an error", new Exception());
				}
				else if( currElm.GetType().ToString() == "System.__ComObject" )
				{
					// Walks the COM collection in document order. Example: four INPUTs, the
					// element at position 2, and QuickCompare true for positions 0 and 3. Position
					// 0 makes TotalIdenticalIndex 1. Position 2 is the exact match, so
					// TotalIdenticalIndex becomes 2, and TagNameSourceIndex and IdenticalIndex
					// become 2. Position 3 makes TotalIdenticalIndex 3. The element is thus the
					// 2nd of 3 alike ones, and Quantity is 4.
					int nElm = 0;
					mshtml.IHTMLElementCollection ElmCollection = (mshtml.IHTMLElementCollection)currElm;

					this.Quantity = ElmCollection.length;

					foreach( mshtml.IHTMLElement ieElem in ElmCollection )
					{
						// first see if it matches
						if( ieElem.sourceIndex == IHtmlElem.sourceIndex ) // exact match
						{
							// The element itself is found by sourceIndex, not by QuickCompare, so
							// it is counted once whether or not QuickCompare would accept it.
							this.TotalIdenticalIndex++;
							LOCATION.TagNameSourceIndex = nElm;
							this.IdenticalIndex = this.TotalIdenticalIndex;
						}
						else if( QuickCompare( ieElem, this ) ) // found another element that is similar to the original
							this.TotalIdenticalIndex++;

						nElm++;
					}
				}
				else
				{
					// Any other result type is treated as a single element at position 0.
					LOCATION.TagNameSourceIndex = 0;
					Quantity = 1;
				}

				// Find out if this element is within a frame, and if it is, extract the parent frame element.
				SetElementsLocation( this, ElmDoc );

				// Returns true even when the frame search found no path; in that case WithinAFrame
				// reads false.
				return true;
			}

			/// <summary>
			/// Parses the XML into this object's XmlMgr and reassigns every value through its
			/// setter, so the setters' clamping and conversions apply to loaded values too. Returns
			/// false for null or unparsable XML, leaving the previous values. Only the common and
			/// Location values are read here; each subclass constructor reads its own prefix
			/// afterwards.
			/// </summary>
			public bool Load( string strXml )
			{
				string strPath = "";
				string strName = "";
				int nIndex = 0;

				if( strXml == null )
					return false;

				if( m_XmlMgr.LoadXmlStr( strXml ) == false )
					return false;

				TagName = m_XmlMgr.GetValue("TagName", "" );
				ID = m_XmlMgr.GetValue("ID", "" );
				// InnerText is stored in its XmlSafeStr form, so it is reverted here; the setter
				// then converts it again for the XML.
				InnerText = XmlHelper.RevertXmlSafeStr(m_XmlMgr.GetValue("InnerText", "" ));
				ImageString = m_XmlMgr.GetValue("ImageString", "" );
				ImageBuffer = m_XmlMgr.GetValue("ImageBuffer", 0 );
				BrowserID = m_XmlMgr.GetValue("BrowserID", 0 );
				Quantity = m_XmlMgr.GetValue("Quantity", 0 );
				// An absent IdenticalIndex reads as 0, not -1.
				IdenticalIndex = m_XmlMgr.GetValue("IdenticalIndex", 0 );
				TotalIdenticalIndex = m_XmlMgr.GetValue("TotalIdenticalIndex", 0 );

				strPath = "Location/";
				LOCATION.SourceIndex = m_XmlMgr.GetValue( (strPath + "SourceIndex" ), 0 );
				LOCATION.TagNameSourceIndex = m_XmlMgr.GetValue( (strPath + "TagNameSourceIndex" ), 0 );
				LOCATION.TotalFrames = m_XmlMgr.GetValue( (strPath + "TotalFrames" ), 0 );
				LOCATION.WithinAFrame = m_XmlMgr.GetValue( (strPath + "WithinAFrame" ), false );
				// The cast selects the string overload of GetValue, with null as the default.
				LOCATION.URL = m_XmlMgr.GetValue( (strPath + "URL" ), (string)null );

				// Frames are rebuilt from the Frame[i] entries for i from 0 up to TotalFrames - 1,
				// so the stored count decides how many are read. AddAFrame leaves TotalFrames as
				// it was loaded.
				LOCATION.ClearFrames();
				for( int i=0; i < LOCATION.TotalFrames; i++ )
				{
					strPath = "Location/" + "Frames/Frame[" + i + "]/";
					strName = m_XmlMgr.GetValue( (strPath + "FrameName" ), "" );
					nIndex = m_XmlMgr.GetValue( (strPath + "FrameIndex" ), 0 );
					LOCATION.AddAFrame( strName, nIndex );
				}


				return true;
			}

			#endregion
		}
		#endregion Base

		#region INPUT
		/// <summary>
		/// Describes an INPUT element with its name, type, value, alt and src, stored under INPUT/.
		/// Like the other subclasses, its element constructor runs BASE.Load first and then reads
		/// the type-specific values again from the same element.
		/// </summary>
		public class INPUT : BASE
		{
			/// <summary>
			/// Prefix for this class's values in the XML. The prefix is fixed per class rather than
			/// taken from the tag, for example ANCHOR/ for tag A and IMAGE/ for tag IMG.
			/// </summary>
			private string strXPath = "INPUT/";

			#region Member Variables

			private string m_strName = "";
			private string m_strInputType = "";
			private string m_strValue = "";
			private string m_strAlt = "";
			private string m_strSrc = "";

			#endregion

			#region Properties

			public string Name{ get{ return m_strName; } set{ m_strName = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Name", m_strName ); } }
			public string Type{	get{ return m_strInputType; } set{ m_strInputType = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Type", m_strInputType ); }	}
			public string Value{ get{ return m_strValue; } set{ m_strValue = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Value", m_strValue );	}	} 
			public string Alt{ get{ return m_strAlt; } set{ m_strAlt = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Alt", m_strAlt );	}	} 
			public string Src{ get{ return m_strSrc; } set{ m_strSrc = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Src", m_strSrc );	}	} 

			#endregion

			#region NORMAL Constructor
			/// <summary>
			/// The casts to IHTMLInputElement expect a real INPUT; CreateStruct builds this class
			/// only for that tag.
			/// </summary>
			public INPUT( mshtml.IHTMLElement IHtmlElem, int nBrowserGuid ) : base()
			{
				Load( IHtmlElem, nBrowserGuid );
				Name = ((mshtml.IHTMLInputElement)IHtmlElem).name;
				Type = ((mshtml.IHTMLInputElement)IHtmlElem).type;
				Value = ((mshtml.IHTMLInputElement)IHtmlElem).value;
				Alt = ((mshtml.IHTMLInputElement)IHtmlElem).alt;
				Src = ((mshtml.IHTMLInputElement)IHtmlElem).src;
			}
			#endregion

			#region XML Constructor
			/// <summary>
			/// Load runs first so that the XML and the common values are in place before the INPUT/
			/// values are read from it.
			/// </summary>
			public INPUT( string strXml ) : base() 
			{
				Load( strXml );

				Name = m_XmlMgr.GetValue(strXPath + "Name", "" );
				Type = m_XmlMgr.GetValue(strXPath + "Type", "" );
				Value = m_XmlMgr.GetValue(strXPath + "Value", "" );
				Alt = m_XmlMgr.GetValue(strXPath + "Alt", "" );
				Src = m_XmlMgr.GetValue(strXPath + "Src", "" );
			}
			#endregion
		}
		#endregion

		#region BUTTON
		/// <summary>
		/// Describes a BUTTON element, stored under BUTTON/. Its constructors follow the same order
		/// as INPUT: Load first, then the button's own values.
		/// </summary>
		public class BUTTON : BASE
		{
			private string strXPath = "BUTTON/";

			#region Member Variables

			private string m_strName = "";
			private string m_strType = "";
			private string m_strValue = "";

			#endregion

			#region Properties

			public string Name{ get{ return m_strName; } set{ m_strName = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Name", m_strName ); } }
			public string Type{	get{ return m_strType; } set{ m_strType = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Type", m_strType ); }	}
			public string Value{ get{ return m_strValue; } set{ m_strValue = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Value", m_strValue );	}	} 

			#endregion

			#region NORMAL Constructor
			public BUTTON( mshtml.IHTMLElement IHtmlElem, int nBrowserGuid )  : base()
			{
				Load( IHtmlElem, nBrowserGuid );
				Name = ((mshtml.IHTMLButtonElement)IHtmlElem).name;
				Type = ((mshtml.IHTMLButtonElement)IHtmlElem).type;
				Value = ((mshtml.IHTMLButtonElement)IHtmlElem).value;
			}
			#endregion

			#region XML Constructor
			public BUTTON( string strXml ) : base() 
			{
				Load( strXml );

				Name = m_XmlMgr.GetValue(strXPath + "Name", "" );
				Type = m_XmlMgr.GetValue(strXPath + "Type", "" );
				Value = m_XmlMgr.GetValue(strXPath + "Value", "" );
			}
			#endregion
		}
		#endregion

		#region FORM
		/// <summary>
		/// Describes a FORM with its name and action, stored under FORM/. Load leaves InnerText
		/// empty for this tag, and SetElementSpecificValues has no FORM branch, so the name and
		/// action come only from this constructor.
		/// </summary>
		public class FORM : BASE
		{
			private string strXPath = "FORM/";

			#region Member Variables

			private string m_strName = "";
			private string m_strAction = "";

			#endregion

			#region Properties

			public string Name{ get{ return m_strName; } set{ m_strName = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Name", m_strName ); } }
			public string Action{ get{ return m_strAction; } set{ m_strAction = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Action", m_strAction ); } }

			#endregion

			#region NORMAL Constructor
			public FORM( mshtml.IHTMLElement IHtmlElem, int nBrowserGuid ) : base()
			{
				Load( IHtmlElem, nBrowserGuid );
				Name = ((mshtml.IHTMLFormElement)IHtmlElem).name;
				Action = ((mshtml.IHTMLFormElement)IHtmlElem).action;
			}
			#endregion

			#region XML Constructor
			public FORM( string strXml ) : base() 
			{
				Load( strXml );

				Name = m_XmlMgr.GetValue(strXPath + "Name", "" );
				Action = m_XmlMgr.GetValue(strXPath + "Action", "" );
			}
			#endregion
		}
		#endregion

		#region TEXTAREA
		/// <summary>
		/// Describes a TEXTAREA. Its Value is passed through XmlSafeStr before it is stored and is
		/// reverted in the XML constructor, the same pairing BASE uses for InnerText.
		/// </summary>
		public class TEXTAREA : BASE
		{
			private string strXPath = "TEXTAREA/";

			#region Member Variables

			private string m_strName = "";
			private string m_strInputType = "";
			private string m_strValue = "";

			#endregion

			#region Properties

			public string Name{ get{ return m_strName; } set{ m_strName = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Name", m_strName ); } }
			public string Type{	get{ return m_strInputType; } set{ m_strInputType = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Type", m_strInputType ); }	}
			public string Value{ get{ return m_strValue; } set{ m_strValue = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Value", m_strValue );	}	} 

			#endregion

			#region NORMAL Constructor
			public TEXTAREA( mshtml.IHTMLElement IHtmlElem, int nBrowserGuid ) : base()
			{
				Load( IHtmlElem, nBrowserGuid );
				Name = ((mshtml.IHTMLTextAreaElement)IHtmlElem).name;
				Type = ((mshtml.IHTMLTextAreaElement)IHtmlElem).type;
				Value = XmlHelper.XmlSafeStr(((mshtml.IHTMLTextAreaElement)IHtmlElem).value);
			}
			#endregion

			#region XML Constructor
			public TEXTAREA( string strXml ) : base() 
			{
				Load( strXml );

				Name = m_XmlMgr.GetValue(strXPath + "Name", "" );
				Type = m_XmlMgr.GetValue(strXPath + "Type", "" );
				Value = XmlHelper.RevertXmlSafeStr(m_XmlMgr.GetValue(strXPath + "Value", "" ));
			}
			#endregion
		}
		#endregion

		#region ANCHOR
		/// <summary>
		/// Describes a link, stored under ANCHOR/ although its TagName is A. Unlike the other
		/// element constructors, this one skips reading Href when Load returns false.
		/// </summary>
		public class ANCHOR : BASE
		{
			private string strXPath = "ANCHOR/";

			#region Member Variables

			private string m_strHref = "";

			#endregion

			#region Properties

			public string Href{ get{ return m_strHref; } set{ m_strHref = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Href", m_strHref ); } }

			#endregion

			#region NORMAL Constructor
			public ANCHOR( mshtml.IHTMLElement IHtmlElem, int nBrowserGuid ) : base()
			{
				if( !Load( IHtmlElem, nBrowserGuid ) )
					return;

				Href = ((mshtml.IHTMLAnchorElement)IHtmlElem).href;
			}
			#endregion

			#region XML Constructor
			public ANCHOR( string strXml ) : base() 
			{
				Load( strXml );

				Href = m_XmlMgr.GetValue(strXPath + "Href", "" );
			}
			#endregion
		}
		#endregion

		#region IMAGE
		/// <summary>
		/// Describes an IMG element with alt and src, stored under IMAGE/.
		/// </summary>
		public class IMAGE : BASE
		{
			private string strXPath = "IMAGE/";

			#region Member Variables

			private string m_strSrc = "";
			private string m_strAlt = "";

			#endregion

			#region Properties

			public string Alt{ get{ return m_strAlt; } set{ m_strAlt = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Alt", m_strAlt ); } }
			public string Src{ get{ return m_strSrc; } set{ m_strSrc = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Src", m_strSrc ); } }

			#endregion

			#region NORMAL Constructor
			public IMAGE( mshtml.IHTMLElement IHtmlElem, int nBrowserGuid ) : base()
			{
				Load( IHtmlElem, nBrowserGuid );
				Src = ((mshtml.IHTMLImgElement)IHtmlElem).href;
				Alt = ((mshtml.IHTMLImgElement)IHtmlElem).alt;
			}
			#endregion

			#region XML Constructor
			public IMAGE( string strXml ) : base() 
			{
				Load( strXml );

				Alt = m_XmlMgr.GetValue(strXPath + "Alt", "" );
				Src = m_XmlMgr.GetValue(strXPath + "Src", "" );
			}
			#endregion
		}
		#endregion

		#region AREA
		/// <summary>
		/// Describes an image-map AREA, stored under AREA/. SetAreaValues does not set Href, so
		/// Href is still empty during Load's comparison loop; the constructor sets it afterwards.
		/// CompareWithCurrentArea does not read Href.
		/// </summary>
		public class AREA : BASE
		{
			private string strXPath = "AREA/";

			#region Member Variables

			private string m_strHash = "";
			private string m_strAlt = "";
			private string m_strCoords = "";
			private string m_strHref = "";

			#endregion

			#region Properties

			public string Alt{ get{ return m_strAlt; } set{ m_strAlt = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Alt", m_strAlt ); } }
			public string Hash{ get{ return m_strHash; }set{ m_strHash = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Hash", m_strHash ); } }
			public string Coords{ get{ return m_strCoords; } set{ m_strCoords = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Coords", m_strCoords ); } }
			public string Href{ get{ return m_strHref; } set{ m_strHref = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Href", m_strHref ); } }

			#endregion

			#region NORMAL Constructor
			public AREA( mshtml.IHTMLElement IHtmlElem, int nBrowserGuid ) : base()
			{
				Load( IHtmlElem, nBrowserGuid );
				Hash = ((mshtml.IHTMLAreaElement)IHtmlElem).hash;
				Alt = ((mshtml.IHTMLAreaElement)IHtmlElem).alt;
				Coords = ((mshtml.IHTMLAreaElement)IHtmlElem).coords;
				Href = ((mshtml.IHTMLAreaElement)IHtmlElem).href;
			}
			#endregion

			#region XML Constructor
			public AREA( string strXml ) : base() 
			{
				Load( strXml );

				Hash = m_XmlMgr.GetValue(strXPath + "Hash", "" );
				Alt = m_XmlMgr.GetValue(strXPath + "Alt", "" );
				Coords = m_XmlMgr.GetValue(strXPath + "Coords", "" );
				Href = m_XmlMgr.GetValue(strXPath + "Href", "" );
			}
			#endregion
		}
		#endregion

		#region SELECT
		/// <summary>
		/// Describes a SELECT with its name, selected option text, selected value, selected index
		/// and option count, stored under SELECT/. SelectedIndex and TotalOptions start at -1, and
		/// the XML constructor falls back to -1 when they are absent.
		/// </summary>
		public class SELECT : BASE
		{
			private string strXPath = "SELECT/";

			#region Member Variables

			private string m_strName = "";
			private string m_strSelectedOption = "";
			private string m_strSelectedValue = "";
			private int m_nSelectedIndex = -1;
			private int m_nTotalOptions = -1;

			#endregion

			#region Properties

			public string Name{ get{ return m_strName; }
				set{ m_strName = Parser.GoodString(value); m_XmlMgr.SetValue(strXPath + "Name", m_strName ); }
			}

			/// <summary>
			/// The field holds the XmlSafeStr form and the getter reverts it, so callers see the
			/// text as given while the XML holds the converted form.
			/// </summary>
			public string SelectedOption{ get{ return XmlHelper.RevertXmlSafeStr( m_strSelectedOption ); }
				set{ m_strSelectedOption = XmlHelper.XmlSafeStr(Parser.GoodString(value)); m_XmlMgr.SetValue(strXPath + "Option", m_strSelectedOption ); }
			}

			public string SelectedValue{ get{ return XmlHelper.RevertXmlSafeStr( m_strSelectedValue ); }
				set{ m_strSelectedValue = XmlHelper.XmlSafeStr(Parser.GoodString(value)); m_XmlMgr.SetValue(strXPath + "Value", m_strSelectedValue ); }
			}

			public int SelectedIndex{ get{ return m_nSelectedIndex; }
				set{ m_nSelectedIndex = value; m_XmlMgr.SetValue(strXPath + "Index", m_nSelectedIndex ); }
			}

			public int TotalOptions{ get{ return m_nTotalOptions; }
				// Stored under the key TotalSelectable rather than TotalOptions; the XML
				// constructor reads the same key.
				set{ m_nTotalOptions = value; m_XmlMgr.SetValue(strXPath + "TotalSelectable", m_nTotalOptions ); }
			}

			#endregion

			#region NORMAL Constructor
			public SELECT( mshtml.IHTMLElement IHtmlElem, int nBrowserGuid ) : base()
			{
				mshtml.IHTMLSelectElement IHtmlSelect;

				Load( IHtmlElem, nBrowserGuid );

				// Clears the InnerText that Load read from the select, so that text is not kept in
				// the XML.
				InnerText = "";
				IHtmlSelect = ((mshtml.IHTMLSelectElement)IHtmlElem);

				Name = ((mshtml.IHTMLSelectElement)IHtmlElem).name;
				SelectedIndex = IHtmlSelect.selectedIndex;
				SelectedValue = IHtmlSelect.value;
				// The text of the selected option comes from a built-in function run through
				// Globals.ExecuteFunction, whose result is cast to string.
				SelectedOption = (string)Globals.ExecuteFunction(Globals.BuiltInFunctions.FindSelectedOption, new object[] { IHtmlElem });
				TotalOptions = IHtmlSelect.length;
			}
			#endregion

			#region XML Constructor
			public SELECT( string strXml ) : base() 
			{
				Load( strXml );

				Name = m_XmlMgr.GetValue(strXPath + "Name", "" );
				SelectedOption = m_XmlMgr.GetValue(strXPath + "Option", "" );
				SelectedValue = m_XmlMgr.GetValue(strXPath + "Value", "" );
				SelectedIndex = m_XmlMgr.GetValue(strXPath + "Index", -1 );
				TotalOptions = m_XmlMgr.GetValue(strXPath + "TotalSelectable", -1 );
			}
			#endregion
		}
		#endregion

		#region Creation Methods

		/// <summary>
		/// Picks the subclass from the exact tag string: for example, "INPUT" gives INPUT and "DIV"
		/// falls through to BASE. Returns null for a null element or for one whose tagName cannot
		/// be read. Most subclass constructors ignore a false result from Load, so an object is
		/// returned even when loading stopped early.
		/// </summary>
		public static BASE CreateStruct( mshtml.IHTMLElement htmlElm, int nBrowserGuid )
		{
			string strType = "";

			if( htmlElm == null )
				return null;

			try
			{
				strType = htmlElm.tagName;
			} 
			catch 
			{
				// If there is any problem getting the tag of the current element,
				// then that means that this the element that user has entered is
				// gone and we should notify user about this condition
				return null;
			}

			BASE newHtmlStruct;
			if( strType == "INPUT" )
				newHtmlStruct = new INPUT( htmlElm, nBrowserGuid );
			else if( strType == "BUTTON" )
				newHtmlStruct = new BUTTON( htmlElm, nBrowserGuid );
			else if( strType == "A" )
				newHtmlStruct = new ANCHOR( htmlElm, nBrowserGuid );
			else if( strType == "SELECT" )
				newHtmlStruct = new SELECT( htmlElm, nBrowserGuid );
			else if( strType == "TEXTAREA" )
				newHtmlStruct = new TEXTAREA( htmlElm, nBrowserGuid);
			else if( strType == "IMG" )
				newHtmlStruct = new IMAGE( htmlElm, nBrowserGuid );
			else if( strType == "AREA" )
				newHtmlStruct = new AREA( htmlElm, nBrowserGuid );
			else if( strType == "FORM" )
				newHtmlStruct = new FORM( htmlElm, nBrowserGuid );
			else   // BASE CLASS
				newHtmlStruct = new BASE( htmlElm, nBrowserGuid );

			return newHtmlStruct;
		}

		/// <summary>
		/// Parses the XML once as a BASE only to read TagName, then builds the matching subclass,
		/// which parses the same XML again. An unknown tag returns that first BASE, and so does XML
		/// that fails to load, since its TagName stays empty.
		/// </summary>
		public static BASE CreateStruct( string strXmlElm )
		{
			if( strXmlElm == null )
				return null;

			BASE newHtmlStruct = new BASE( strXmlElm );

			switch( newHtmlStruct.TagName )
			{
				case "INPUT":
					newHtmlStruct = new INPUT( strXmlElm );
					break;
				case "BUTTON":
					newHtmlStruct = new BUTTON( strXmlElm );
					break;
				case "A":
					newHtmlStruct = new ANCHOR( strXmlElm );
					break;
				case "SELECT":
					newHtmlStruct = new SELECT( strXmlElm );
					break;
				case "TEXTAREA":
					newHtmlStruct = new TEXTAREA( strXmlElm );
					break;
				case "IMG":
					newHtmlStruct = new IMAGE( strXmlElm );
					break;
				case "AREA":
					newHtmlStruct = new AREA( strXmlElm );
					break;
				case "FORM":
					newHtmlStruct = new FORM( strXmlElm );
					break;
				default: // returns a base class
					break;
			}

			return newHtmlStruct;
		}

		#endregion
		
		#region Generic Description
		/// <summary>
		/// Builds a short label by trying the type's fields in order and taking the first non-empty
		/// one, then falling back to ID and InnerText; each result goes through XmlSafeStr.
		/// Example: a submit INPUT with Value "" and Alt "Go" returns "Go", and a BUTTON with empty
		/// InnerText and Name "save" returns "save". Types are tested with is, so a plain BASE goes
		/// straight to ID and InnerText.
		/// </summary>
		public static string GenericAlt( BASE HtmlBaseStruct )
		{
			string strAlt = "";

			if( HtmlBaseStruct == null )
				return "unknown html element.";
		
			if( HtmlBaseStruct is INPUT )
			{
				// Only button and submit inputs use Value; for a text box, Value is the typed
				// text, so it is skipped.
				if( ((INPUT)HtmlBaseStruct).Type == "button" || ((INPUT)HtmlBaseStruct).Type == "submit" )
					strAlt = XmlHelper.XmlSafeStr(((INPUT)HtmlBaseStruct).Value);
				if( strAlt.Length == 0 )
					strAlt = XmlHelper.XmlSafeStr(((INPUT)HtmlBaseStruct).Alt);
				if( strAlt.Length == 0 )
					strAlt = XmlHelper.XmlSafeStr(((INPUT)HtmlBaseStruct).Name);
				if( strAlt.Length == 0 )
					strAlt = XmlHelper.XmlSafeStr(((INPUT)HtmlBaseStruct).ID);
				if( strAlt.Length == 0 )
					strAlt = XmlHelper.XmlSafeStr(((INPUT)HtmlBaseStruct).Src);
			}
			else if( HtmlBaseStruct is BUTTON )
			{
				strAlt = XmlHelper.XmlSafeStr(((BUTTON)HtmlBaseStruct).InnerText);
				if( strAlt.Length == 0 )
					strAlt = XmlHelper.XmlSafeStr(((BUTTON)HtmlBaseStruct).Name);
				if( strAlt.Length == 0 )
					strAlt = XmlHelper.XmlSafeStr(((BUTTON)HtmlBaseStruct).ID);
			}
			else if( HtmlBaseStruct is ANCHOR )
				strAlt = XmlHelper.XmlSafeStr(((ANCHOR)HtmlBaseStruct).InnerText);
			else if( HtmlBaseStruct is SELECT )
				strAlt = XmlHelper.XmlSafeStr(((SELECT)HtmlBaseStruct).Name);
			else if( HtmlBaseStruct is TEXTAREA )
				strAlt = XmlHelper.XmlSafeStr(((TEXTAREA)HtmlBaseStruct).Name);
			else if( HtmlBaseStruct is IMAGE )
			{
				strAlt = XmlHelper.XmlSafeStr(((IMAGE)HtmlBaseStruct).Alt);
				if( strAlt.Length == 0 )
					strAlt = XmlHelper.XmlSafeStr(((IMAGE)HtmlBaseStruct).Src);
			}
			else if( HtmlBaseStruct is AREA )
			{
				strAlt = XmlHelper.XmlSafeStr(((AREA)HtmlBaseStruct).Hash);
				if( strAlt.Length == 0 )
					strAlt = XmlHelper.XmlSafeStr(((AREA)HtmlBaseStruct).Alt);
				if( strAlt.Length == 0 )
					strAlt = XmlHelper.XmlSafeStr(((AREA)HtmlBaseStruct).Href);
			}
			else if( HtmlBaseStruct is FORM )
				strAlt = XmlHelper.XmlSafeStr(((FORM)HtmlBaseStruct).Name);


			// This fallback applies to every type. If every field tried is empty, the result is
			// "".
			if( strAlt.Length == 0 )
				strAlt = XmlHelper.XmlSafeStr(HtmlBaseStruct.ID);
			if( strAlt.Length == 0 )
				strAlt = XmlHelper.XmlSafeStr(HtmlBaseStruct.InnerText);
			if( strAlt.Length == 0 )
				strAlt = "";

			return strAlt;
		}
		#endregion

		#region Description
		/*
		 * GenericDesc returns the text of GenericAlt, with anchors
		 * wrapped in quotes as in "\"Some link\"".*/
		public static string GenericDesc( BASE HtmlBaseStruct )
		{
			string strDesc="";

			if( HtmlBaseStruct == null )
				return "unknown html element.";

			strDesc=GenericAlt( HtmlBaseStruct );
			// The test uses TagName rather than the type, so a BASE with tag A is quoted too; for
			// example, "Home" becomes "\"Home\"".
			if( HtmlBaseStruct.TagName=="A" )
				strDesc="\""+strDesc+"\"";

			return strDesc;
		}

		#endregion
				
		#region AddPopUp
		/*
		 * strXPath can be the strXPath to a set of nodes BELRONORInfo/HtmlElementTable/HtmlElementStruct[" + i + "]/ElementHelpMessages
		 * nBrowserGuid Browser unsigned identifier
		 * strPopUpTitle Title to be appended to [Auto] directory
		 */
		public static void AddPopUp( string strXPath, int nBrowserGuid, string strPopUpTitle )
		{
			
		}
		#endregion

		#region .ctor
		public HtmlElementStruct()
		{
		}
		#endregion

		#region SetElementsLocation
		/*
		Fills in the Location of myBaseStruct for an element whose document is ElmDoc.
		If the document lies within a frame of the base document, the frames leading to it
		are added by the recursive calls to SetElementsFrameLocation.
		 */
		private static void SetElementsLocation( BASE myBaseStruct, mshtml.HTMLDocument ElmDoc )
		{
			// Stays -1 if the base document or its frames cannot be read, and that skips the frame
			// search below.
			int nTotFrms = -1;
			
			myBaseStruct.LOCATION.WithinAFrame = false;	// default is that we don’t have to worry about being in a frame
			try
			{
				nTotFrms = Globals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc.frames.length; 
			}
			catch{ }

			// Here we figure out if the element is in a frame and does not belong to the base doc itself		
			if( (Globals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc != null) && (nTotFrms > 0) && (!Globals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc.documentElement.Equals(ElmDoc.documentElement)) )
			{
				// default to this but I don't know what to do otherwise
				myBaseStruct.LOCATION.WithinAFrame = true;
				
				// if this returns null, just that means we did not find the frame
				mshtml.HTMLDocument ParentDocOfElm = SetElementsFrameLocation( myBaseStruct, Globals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc, ElmDoc);
				// A null result means no path through the frame tree reached ElmDoc.
				// SetElementsFrameLocation adds frames only on the way back from a match, so none
				// were added in that case and only the flag is reset.
				if( ParentDocOfElm == null )
				{
					// This will occur with StarOffice frames, and all other frames that aren't regular
					myBaseStruct.LOCATION.WithinAFrame = false;
					return; // we couldn't find the proper traversal to get there
				}
			}
			// else, we're already set to default of not within a frame

		}

		/* Inputs:
		* myBaseStruct The structure whose Location receives the frames found
		* doc The ’root’ document to be examined for the element
		* ElmDoc The Element’s Document. This is looked for in the root’s children.
		Returns: This is called recursively. If it finds nothing, it will return null, otherwise it will return a parent doc
		*/
		private static mshtml.HTMLDocument SetElementsFrameLocation( BASE myBaseStruct, mshtml.HTMLDocument doc, mshtml.HTMLDocument ElmDoc)
		{		
			// Searches doc's frames depth first. The frame holding ElmDoc is added first, then
			// each enclosing frame is added as the recursion unwinds, so the frame list runs from
			// innermost to outermost. Example: the base has frames 0 and 1, frame 1 holds frames 0
			// and 1, and the element is in the inner frame 1. The inner call adds index 1 and
			// returns, then the outer call adds index 1, and TotalFrames ends at 2.
			int i;
			int currDocFrameIndex = 0; // index of the frame within the frames array of doc
			string sTemp = "";

			currDocFrameIndex = 0;
			for( i=0; i < doc.frames.length; i++ )
			{
				// ExtractDoc may yield null, which the else-if below checks before it reads the
				// frames.
				mshtml.HTMLDocument currDoc = BrowserUtil.ExtractDoc(doc, i );

				// Base Case
				// If we find the document within the root's frames array, set the frame number to 
				// that index within the array and take the name of its window
				// Save your results and exit normally back up the recursion 
				if( (ElmDoc != null) && (ElmDoc == currDoc) )
				{
					//This is the 'recursive call base case', i.e. the home 'doc' is a parent of the element doc
					if ( currDoc.parentWindow != null ) sTemp = currDoc.parentWindow.name; 

					// these are the DOM values of doc's frames array
					currDocFrameIndex = i;

					// sTemp stays "" when parentWindow is null. TotalFrames is raised right after
					// the add so that the count and the list grow together.
					myBaseStruct.LOCATION.AddAFrame( sTemp, currDocFrameIndex );
					// add to total frames whenever you detect in somehow
					myBaseStruct.LOCATION.TotalFrames++;

					return ElmDoc; // we are found base case return 
				
				}
				// Pass on a sub-doc where currDoc has its own frame array
				// Looking for the original frame that I need to work off of
				else if( (currDoc != null) && (currDoc.frames.length > 0) )
				{
					// currDoc is replaced by what the inner call returns, which is ElmDoc on
					// success. The name read below therefore comes from that returned document,
					// while the index is this level's i.
					currDoc = SetElementsFrameLocation( myBaseStruct, currDoc, ElmDoc ) ;
					if(currDoc != null)
					{ 
						if ( currDoc.parentWindow != null ) sTemp = currDoc.parentWindow.name; 
						
						// these are the DOM values of doc's frames array
						currDocFrameIndex = i;

						myBaseStruct.LOCATION.AddAFrame( sTemp, currDocFrameIndex );
						// add to total frames whenever you detect in somehow
						myBaseStruct.LOCATION.TotalFrames++;
						
						return currDoc;
					}
				} //endif not in here but deeper in the recursive call
			} // for all docs in the frame
			// we haven't found the doc yet
			return null;
		}

		#endregion

		#region SetElementSpecificValues
		/// <summary>
		/// Dispatches on the runtime type and ignores the helpers' results; FORM and plain BASE
		/// have no branch and get nothing here. Each helper also checks that both the live tag and
		/// the stored TagName match. Load sets TagName from the same element before calling this,
		/// so they do.
		/// </summary>
		private static void SetElementSpecificValues( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			// Debug.Assert checks only in debug builds. In release, a null struct fails every is
			// test, and a null element makes the helper return false, so nothing is written.
			Debug.Assert( htmlElm != null, "HtmlElem has to be set" );
			Debug.Assert( myBaseStruct != null, "myBaseStruct has to be set" );
			
			if( myBaseStruct is INPUT )
			{
				if( SetInputValues( htmlElm, myBaseStruct ) ) {}
			}
			else if( myBaseStruct is BUTTON )
			{
				if( SetButtonValues( htmlElm, myBaseStruct ) ) {}
			}
			else if( myBaseStruct is ANCHOR )
			{
				if( SetAnchorValues( htmlElm, myBaseStruct ) ) {}
			}
			else if( myBaseStruct is SELECT )
			{
				if( SetSelectValues( htmlElm, myBaseStruct ) ) {}
			}
			else if( myBaseStruct is TEXTAREA )
			{
				if( SetTextAreaValues( htmlElm, myBaseStruct ) ) {}
			}
			else if( myBaseStruct is IMAGE )
			{
				if( SetImageValues( htmlElm, myBaseStruct ) ) {}
			}
			else if( myBaseStruct is AREA )
				if( SetAreaValues( htmlElm, myBaseStruct ) ) {}
		}


		/// <summary>
		/// Returns false without changes if either side is null or is not an INPUT; otherwise it
		/// copies the five values and returns true.
		/// </summary>
		private static bool SetInputValues( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			mshtml.IHTMLInputElement IHtmlInput;
			INPUT myInputStruct;

			if( htmlElm == null || htmlElm.tagName != "INPUT" || myBaseStruct == null || myBaseStruct.TagName != "INPUT" )
				return false;
			
			IHtmlInput = (mshtml.IHTMLInputElement)htmlElm;
			myInputStruct = (INPUT)myBaseStruct;


			myInputStruct.Name = Parser.GoodString( IHtmlInput.name );
			myInputStruct.Type = Parser.GoodString( IHtmlInput.type );
			myInputStruct.Value = Parser.GoodString( IHtmlInput.value );
			myInputStruct.Alt = Parser.GoodString( IHtmlInput.alt );
			myInputStruct.Src = Parser.GoodString( IHtmlInput.src );

			return true;
		}

		/// <summary>
		/// Same pattern as SetInputValues for BUTTON: name, type and value.
		/// </summary>
		private static bool SetButtonValues( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			mshtml.IHTMLButtonElement IHtmlButton;
			BUTTON myButtonStruct;

			if( htmlElm == null || htmlElm.tagName != "BUTTON" || myBaseStruct == null || myBaseStruct.TagName != "BUTTON" )
				return false;

			IHtmlButton = (mshtml.IHTMLButtonElement)htmlElm;
			myButtonStruct = (BUTTON)myBaseStruct;

			myButtonStruct.Name = Parser.GoodString( IHtmlButton.name );
			myButtonStruct.Type = Parser.GoodString( IHtmlButton.type );
			myButtonStruct.Value = Parser.GoodString( IHtmlButton.value );

			return true;
		}

		private static bool SetAnchorValues( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			mshtml.IHTMLAnchorElement IHtmlAnchor;
			ANCHOR myAnchorStruct;

			if( htmlElm == null || htmlElm.tagName != "A" || myBaseStruct == null || myBaseStruct.TagName != "A" )
				return false;

			IHtmlAnchor = (mshtml.IHTMLAnchorElement)htmlElm;
			myAnchorStruct = (ANCHOR)myBaseStruct;

			myAnchorStruct.Href = Parser.GoodString( IHtmlAnchor.href );

			return true;
		}

		/// <summary>
		/// Only Name and SelectedIndex are set here; the SELECT constructor fills the value, the
		/// option text and the count after Load returns.
		/// </summary>
		private static bool SetSelectValues( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			mshtml.IHTMLSelectElement IHtmlSelect;
			SELECT mySelectStruct;

			if( htmlElm == null || htmlElm.tagName != "SELECT" || myBaseStruct == null || myBaseStruct.TagName != "SELECT" )
				return false;

			IHtmlSelect = (mshtml.IHTMLSelectElement)htmlElm;
			mySelectStruct = (SELECT)myBaseStruct;

			// works with SELECT
			mySelectStruct.Name = Parser.GoodString( IHtmlSelect.name );
			mySelectStruct.SelectedIndex = IHtmlSelect.selectedIndex;

			return true;
		}

		/// <summary>
		/// Same pattern for TEXTAREA. Value is stored without XmlSafeStr here; the TEXTAREA
		/// constructor then reassigns it in the converted form.
		/// </summary>
		private static bool SetTextAreaValues( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			mshtml.IHTMLTextAreaElement IHtmlTextArea;
			TEXTAREA myTextStruct;

			if( htmlElm == null || htmlElm.tagName != "TEXTAREA" || myBaseStruct == null || myBaseStruct.TagName != "TEXTAREA" )
				return false;

			IHtmlTextArea = (mshtml.IHTMLTextAreaElement)htmlElm;
			myTextStruct = (TEXTAREA)myBaseStruct;

			myTextStruct.Name = Parser.GoodString( IHtmlTextArea.name );
			myTextStruct.Type = Parser.GoodString( IHtmlTextArea.type );
			myTextStruct.Value = Parser.GoodString( IHtmlTextArea.value );

			return true;
		}

		/// <summary>
		/// Copies src and alt when both sides are IMG.
		/// </summary>
		private static bool SetImageValues( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			mshtml.IHTMLImgElement IHtmlImage;
			IMAGE myImageStruct;

			if( htmlElm == null || htmlElm.tagName != "IMG" || myBaseStruct == null || myBaseStruct.TagName != "IMG" )
				return false;

			IHtmlImage = (mshtml.IHTMLImgElement)htmlElm;
			myImageStruct = (IMAGE)myBaseStruct;

			myImageStruct.Src = Parser.GoodString( IHtmlImage.src );
			myImageStruct.Alt = Parser.GoodString( IHtmlImage.alt );

			return true;
		}

		/// <summary>
		/// Href is not set here; the AREA constructor sets it after Load.
		/// </summary>
		private static bool SetAreaValues( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			mshtml.IHTMLAreaElement IHtmlArea;
			AREA myAreaStruct;

			if( htmlElm == null || htmlElm.tagName != "AREA" || myBaseStruct == null || myBaseStruct.TagName != "AREA" )
				return false;

			IHtmlArea = (mshtml.IHTMLAreaElement)htmlElm;
			myAreaStruct = (AREA)myBaseStruct;

			myAreaStruct.Hash = Parser.GoodString( IHtmlArea.hash );
			myAreaStruct.Alt = Parser.GoodString( IHtmlArea.alt );
			myAreaStruct.Coords = Parser.GoodString( IHtmlArea.coords );

			return true;
		}
		#endregion


		#region QuickCompare
		/// <summary>
		/// Decides whether a live element counts as alike the stored one, dispatching on the stored
		/// TagName string. The comparators cast myBaseStruct to the subclass for that tag, so its
		/// runtime type has to match its TagName, as CreateStruct ensures. Tags without their own
		/// branch use CompareWithCurrentGeneric.
		/// </summary>
		public static bool QuickCompare( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			if( htmlElm == null || myBaseStruct == null )
				return false;

			if( myBaseStruct.TagName == "INPUT" )
			{
				if( CompareWithCurrentInput( htmlElm, myBaseStruct ) ) {return true;}
			}
			else if( myBaseStruct.TagName == "BUTTON" )
			{
				if( CompareWithCurrentButton( htmlElm, myBaseStruct ) ) {return true;}
			}
			else if( myBaseStruct.TagName == "A" )
			{
				if( CompareWithCurrentAnchor( htmlElm, myBaseStruct ) ) {return true;}
			}
			else if( myBaseStruct.TagName == "SELECT" )
			{
				if( CompareWithCurrentSelect( htmlElm, myBaseStruct ) ) {return true;}
			}
			else if( myBaseStruct.TagName == "TEXTAREA" )
			{
				if( CompareWithCurrentTextArea( htmlElm, myBaseStruct ) ) {return true;}
			}
			else if( myBaseStruct.TagName == "IMG" )
			{
				if( CompareWithCurrentImage( htmlElm, myBaseStruct ) ) {return true;}
			}
			else if( myBaseStruct.TagName == "AREA" )
			{
				if( CompareWithCurrentArea( htmlElm, myBaseStruct ) ) {return true;}
			}
			else if( myBaseStruct.TagName == "FORM" )
			{
				if( CompareWithCurrentForm( htmlElm, myBaseStruct ) ) {return true;}
			}
			else
				if( CompareWithCurrentGeneric( htmlElm, myBaseStruct ) ) {return true;}

			return false;
		}

				
		/// <summary>
		/// Alike only when name, type and ID are all equal; for example, two text inputs with no
		/// name and no ID compare as alike.
		/// </summary>
		private static bool CompareWithCurrentInput( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			string strID = "";
			string strName = "";
			string strType = "";
			mshtml.IHTMLInputElement IHtmlInput;
			INPUT myInputStruct;
			
			if( htmlElm == null || myBaseStruct == null )
				return false;

			if( htmlElm.tagName != "INPUT" || myBaseStruct.TagName != "INPUT"  )
				return false;

			IHtmlInput = (mshtml.IHTMLInputElement)htmlElm;
			myInputStruct = (INPUT)myBaseStruct;

			// Values from the live element go through Parser.GoodString, the same call the setters
			// apply, so both sides of the comparison are in the same form.
			strID = Parser.GoodString( htmlElm.id );
			strName = Parser.GoodString( IHtmlInput.name );
			strType = Parser.GoodString( IHtmlInput.type );

			if( myInputStruct.Name == strName && myInputStruct.Type == strType && myInputStruct.ID == strID )
				return true;

			return false;
		}

		/// <summary>
		/// Same rule as for INPUT: name, type and ID must all be equal.
		/// </summary>
		private static bool CompareWithCurrentButton( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			string strID = "";
			string strName = "";
			string strType = "";
			mshtml.IHTMLButtonElement IHtmlButton;
			BUTTON myButtonStruct;
			
			if( htmlElm == null || myBaseStruct == null )
				return false;

			if( htmlElm.tagName != "BUTTON" || myBaseStruct.TagName != "BUTTON"  )
				return false;

			IHtmlButton = (mshtml.IHTMLButtonElement)htmlElm;
			myButtonStruct = (BUTTON)myBaseStruct;

			strID = Parser.GoodString( htmlElm.id );
			strName = Parser.GoodString( IHtmlButton.name );
			strType = Parser.GoodString( IHtmlButton.type );

			if( myButtonStruct.Name == strName && myButtonStruct.Type == strType && myButtonStruct.ID == strID )
				return true;

			return false;
		}

		/// <summary>
		/// Alike when any one of these holds: a non-empty stored ID equals the element's id, the
		/// hrefs are equal, or a non-empty stored InnerText equals the element's text. Example:
		/// stored ID "", Href "a.htm", InnerText "Home"; a link to b.htm that reads "Home" is alike
		/// through its text. An empty stored ID or text never matches, but two empty hrefs do.
		/// </summary>
		private static bool CompareWithCurrentAnchor( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			string strID = "";
			string strHref = "";
			string strText = "";
			mshtml.IHTMLAnchorElement IHtmlAnchor;
			ANCHOR myAnchorStruct;
			
			if( htmlElm.tagName != "A" || myBaseStruct.TagName != "A"  )
				return false;

			IHtmlAnchor = (mshtml.IHTMLAnchorElement)htmlElm;
			myAnchorStruct = (ANCHOR)myBaseStruct;

			strID = Parser.GoodString( htmlElm.id );
			strHref = Parser.GoodString( IHtmlAnchor.href );
			strText = Parser.GoodString( htmlElm.innerText );

			if( (myAnchorStruct.ID.Length > 0 && myAnchorStruct.ID == strID) ||
				myAnchorStruct.Href == strHref ||
				(myAnchorStruct.InnerText.Length > 0 && myAnchorStruct.InnerText == strText) )
				return true;

			return false;
		}

		/// <summary>
		/// Alike when a non-empty stored ID matches, when the stored Src equals the element's href,
		/// or when the alts are equal. The alt test has no empty check, so two images without alt
		/// text match.
		/// </summary>
		private static bool CompareWithCurrentImage( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			string strID = "";
			string strHref = "";
			string strAlt = "";
			mshtml.IHTMLImgElement IHtmlImg;
			IMAGE myImgStruct;
			
			if( htmlElm.tagName != "IMG" || myBaseStruct.TagName != "IMG"  )
				return false;


			IHtmlImg = (mshtml.IHTMLImgElement)htmlElm;
			myImgStruct = (IMAGE)myBaseStruct;

			strID = Parser.GoodString( htmlElm.id );
			strHref = Parser.GoodString( IHtmlImg.href );
			strAlt = Parser.GoodString( IHtmlImg.alt );

			if( (myImgStruct.ID.Length > 0 && myImgStruct.ID == strID) ||
				myImgStruct.Src == strHref ||
				myImgStruct.Alt == strAlt )
				return true;

			return false;
		}

		/// <summary>
		/// Alike on a non-empty matching ID, on equal hash values, or on equal coords.
		/// </summary>
		private static bool CompareWithCurrentArea( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			string strID = "";
			string strHash = "";
			string strCoords = "";
			mshtml.IHTMLAreaElement IHtmlArea;
			AREA myAreaStruct;
			
			if( htmlElm.tagName != "AREA" || myBaseStruct.TagName != "AREA"  )
				return false;

			IHtmlArea = (mshtml.IHTMLAreaElement)htmlElm;
			myAreaStruct = (AREA)myBaseStruct;

			strID = Parser.GoodString( htmlElm.id );
			strHash = Parser.GoodString( IHtmlArea.hash );
			strCoords = Parser.GoodString( IHtmlArea.coords );

			if( (myAreaStruct.ID.Length > 0 && myAreaStruct.ID == strID) ||
				myAreaStruct.Hash == strHash ||
				myAreaStruct.Coords == strCoords )
				return true;

			return false;
		}

		/// <summary>
		/// Requires both the ID and the name to be equal.
		/// </summary>
		private static bool CompareWithCurrentSelect( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			string strID = "";
			string strName = "";
			mshtml.IHTMLSelectElement IHtmlSelect;
			SELECT mySelectStruct;

			if( htmlElm.tagName != "SELECT" || myBaseStruct.TagName != "SELECT"  )
				return false;

			IHtmlSelect = (mshtml.IHTMLSelectElement)htmlElm;
			mySelectStruct = (SELECT)myBaseStruct;

			strID = Parser.GoodString( htmlElm.id );
			strName = Parser.GoodString( IHtmlSelect.name );
			if( mySelectStruct.ID == strID && mySelectStruct.Name == strName )
				return true;

			return false;
		}

		/// <summary>
		/// Same rule as for INPUT: name, type and ID must all be equal.
		/// </summary>
		private static bool CompareWithCurrentTextArea( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			string strID = "";
			string strName = "";
			string strType = "";
			mshtml.IHTMLTextAreaElement IHtmlTextArea;
			TEXTAREA myTextAreaStruct;

			if( htmlElm == null || myBaseStruct == null )
				return false;

			if( htmlElm.tagName != "TEXTAREA" || myBaseStruct.TagName != "TEXTAREA"  )
				return false;

			IHtmlTextArea = (mshtml.IHTMLTextAreaElement)htmlElm;
			myTextAreaStruct = (TEXTAREA)myBaseStruct;

			strID = Parser.GoodString( htmlElm.id );
			strName = Parser.GoodString( IHtmlTextArea.name );
			strType = Parser.GoodString( IHtmlTextArea.type );

			if( myTextAreaStruct.Name == strName && myTextAreaStruct.Type == strType && myTextAreaStruct.ID == strID )
				return true;

			return false;
		}
		
		/// <summary>
		/// Matches on ID and tag only. Name and action are not compared, so two forms without an ID
		/// are alike.
		/// </summary>
		private static bool CompareWithCurrentForm( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			string strID = Parser.GoodString( htmlElm.id );
			string strTag = Parser.GoodString( htmlElm.tagName );

			if( myBaseStruct.ID == strID && myBaseStruct.TagName == strTag )
				return true;

			return false;
		}

		/// <summary>
		/// Used for tags without their own class. ID, tag and inner text must all be equal, so two
		/// DIVs without an ID and with the same text are alike.
		/// </summary>
		private static bool CompareWithCurrentGeneric( mshtml.IHTMLElement htmlElm, BASE myBaseStruct )
		{
			string strID = Parser.GoodString( htmlElm.id );
			string strTag = Parser.GoodString( htmlElm.tagName );
			string strInner = Parser.GoodString( htmlElm.innerText );

			if( myBaseStruct.ID == strID && myBaseStruct.TagName == strTag && myBaseStruct.InnerText == strInner )
				return true;

			return false;
		}
		#endregion
	}
}

#endregion
