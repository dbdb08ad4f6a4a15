using System;
using System.Xml;

namespace XmlMgr
{
	/// <summary>
	/// Summary description for XmlMgr.
	/// </summary>
	public class XmlMgr
	{
		/// <summary>
		/// Raised only when NeedToSave actually flips, never on a repeated assignment of the same
		/// value.
		/// </summary>
		public event NeedToSaveChanged_EventHandler NeedToSaveChanged_Event;

		#region member data

		private string				m_Filename			= "";
		private bool				m_bFileLoaded		= false;
		private bool				m_bNeedToSave		= false;
		private XmlDocument			m_xmlDocFile		= null;
		private XmlNode				m_TopXmlNode		= null;

		#endregion member data

		#region Constructors
		/// <summary>
		/// Defualt Constructor - but chances are, you will only be using LoadFile
		/// </summary>
		public XmlMgr()
		{
			m_xmlDocFile = new XmlDocument();
		}
		#endregion constructors
		#region properties

		/// <summary>
		/// Value provides an instance of the Xml Document object
		/// </summary>
		public XmlDocument xmlDocFile {
			get { return m_xmlDocFile; }
		}

		/// <summary>
		/// this has to be get without parameters because 
		/// we need to access it from a sub namespace
		/// </summary>
		public XmlNode TopXmlNode {
			get {
				// The cached top node is re-read when it was never set or has been detached from
				// the document, such as after RemoveAll or a reload.
				if(m_TopXmlNode==null || m_TopXmlNode.ParentNode == null) {
					m_TopXmlNode = m_xmlDocFile.FirstChild;
					// Skips leading nodes that are not elements, such as the XML declaration, so the
					// root element is returned; null when the document has none.
					while(m_TopXmlNode != null)  {
						if(m_TopXmlNode.NodeType != XmlNodeType.Element)
							m_TopXmlNode = m_TopXmlNode.NextSibling;
						else
							break;
					}
				}
				return m_TopXmlNode;
			}
			set {
				m_TopXmlNode = value;
			}
		}

		/// <summary>
		/// Returns the filename of the Xml document being edited
		/// </summary>
		public string Filename {
			// Returns an empty string until a document is loaded, even if the setter already
			// stored a name.
			get { return m_bFileLoaded ? m_Filename : ""; }
			set { m_Filename = Common.Parser.GoodString(value); }
		}

		/// <summary>
		/// IsLoaded will return a boolean to let the caller know
		/// if there was a problem loading the document
		/// </summary>
		public bool IsLoaded {
			get { return m_bFileLoaded; }
		}

		/// <summary>
		/// NeedToSave lets the user know that there is a change in the document
		/// that can be saved.
		/// This is overritten whenever the contents of the file are reloaded.
		/// </summary>
		public bool NeedToSave {
			get { return m_bNeedToSave; }
			set {
				// Only a real change of state raises NeedToSaveChanged_Event.
				if(m_bNeedToSave != value) {
					m_bNeedToSave = value;
					if(NeedToSaveChanged_Event!=null)
						NeedToSaveChanged_Event();
				}
			}
		}

		/// <summary>
		/// Value bill return the contents of the xml document.  This property will always
		/// return a valid value as long as a document is loaded.
		/// </summary>
		public string strContents {
			get { return m_xmlDocFile.InnerXml; }
		}


		/// <summary>
		/// BaseName returns the base element of the document currently
		/// being edited.
		/// If not other element editing whichever script is loaded
		/// then BasceName will return TopXmlElementName
		/// </summary>
		public string BaseName {
			get {
				if (TopXmlNode != null) 
					return TopXmlNode.Name;
				else 
					return "";
			}
		}
		#endregion properties

		#region File Open/Create/Save/Close

		/// <summary>
		/// this allows the person working with the file to know when it needs updated
		/// This will return true if successful otherwise it will return false
		/// </summary>
		public bool SaveXmlFile()
		{
			return SaveXmlAsFile(m_Filename);
		}

		/// <summary>
		/// Overloaded function that allows the caller to specify a new file to
		/// save as.  This would normally never need to be called.  If the saving
		/// of the file is successful, NeedToSave will be set to false
		/// This will return true if successful otherwise it will return false
		/// </summary>
		/// <param name="strFilename"></param>
		public bool SaveXmlAsFile(string strFilename)
		{
			if(!m_bFileLoaded || strFilename==null || strFilename.Length == 0)
				return false;

			// Clears read-only and similar attributes on an existing file so Save can overwrite
			// it; for a new file its directory is made first.
			if (System.IO.File.Exists(strFilename)) 
				System.IO.File.SetAttributes(strFilename, System.IO.FileAttributes.Normal);
			else
				Common.Common.CreateDirectory(strFilename);

			m_xmlDocFile.Save(strFilename);

			m_Filename  = strFilename;
			// The stored filename and NeedToSave change only after Save returns, so a throwing
			// save leaves both as they were.
			NeedToSave = false;
			return true;
		}


		/// <summary>
		/// Load an xml string into the XmlMgr class
		/// </summary>
		/// <param name="strXmlString">string containing valid xml document</param>
		/// <returns>true if successful, false otherwise</returns>
		public bool LoadXmlStr(string strXmlString)
		{
			// The old content is cleared before the check, so a null or empty string leaves an
			// empty document.
			m_xmlDocFile.RemoveAll();

			if (strXmlString==null || strXmlString.Length==0)
				return false;

			m_xmlDocFile.LoadXml(strXmlString);
			// A string has no file behind it, so the content counts as unsaved.
			m_bFileLoaded = true;
			NeedToSave    = true;
			return true;
		}


		/// <summary>
		/// If you are wanting to 'reload' docment to its original state, you may use this 
		/// function, but you must use the function Filename to retrieve the last value 
		/// use to open a document
		/// Openfile will return true if successful, otherwise it will return false
		/// </summary>
		/// <param name="strFilename"></param>
		public bool OpenXmlFile(string strFilename)
		{
			// Marked unloaded up front so every early return and failed load reports IsLoaded as
			// false.
			m_bFileLoaded = false;
			if(strFilename==null || strFilename=="")
				return false;
			System.IO.FileInfo file = new System.IO.FileInfo(strFilename);
			if(!file.Exists)
				return false;
			try {
				// Filename is set before Load, so a failed load still keeps the new name in
				// m_Filename.
				Filename					= file.FullName;				
				m_xmlDocFile.Load(file.FullName);
				NeedToSave				= false;
			}
			catch(Exception) {
				return false;
			}
			m_bFileLoaded = true;
			return true;
		}

    
		/// <summary>
		/// This function should only be used if you plan on creating a new script from scratch
		/// </summary>
		/// <param name="XmlBaseNode"></param>
		public void CreateEmptyScript(string XmlBaseNode)
		{
			// Cleared while the tree is rebuilt and set back only once the root element is in
			// place.
			m_bFileLoaded = false;
			m_xmlDocFile.RemoveAll();

			XmlNode baseNode   = m_xmlDocFile.CreateElement(XmlBaseNode);
			m_xmlDocFile.AppendChild(baseNode);
			m_Filename		   = "";
			NeedToSave		   = false;
			m_bFileLoaded      = true;
		}

		/// <summary>
		/// Create a new xml file
		/// </summary>
		/// <param name="strFilename"></param>
		/// <param name="XmlBaseNode"></param>
		/// <returns></returns>
		public bool CreateXmlFile(string strFilename, string XmlBaseNode)
		{
			try {
				m_bFileLoaded	= false;
				CreateEmptyScript(XmlBaseNode);
				Common.Common.CreateDirectory(strFilename);
				// The save result is not checked; CreateXmlFile returns true unless something
				// throws.
				SaveXmlAsFile(strFilename);
				NeedToSave		= false;
				m_bFileLoaded	= true;
			}
			catch(Exception) {
				m_bFileLoaded	= false;
				return false;
			}
			return true;
		}

		#endregion File Open/Create/Save/Close

		#region Form Specific APC Values


		/// <summary>
		/// This is a common occurrence we have seen.  We have decided to create 
		/// a function that saves and retrieves X Y X and Y values from a form
		/// </summary>
		/// <param name="strFormName"></param>
		/// <param name="Bounds"></param>
		/// <returns></returns>
		public bool GetFormValue(string strFormName, ref System.Drawing.Rectangle Bounds)
		{

			// The Rectangle fields keep their incoming values for any entry that is missing or
			// unreadable.
			if(!m_bFileLoaded || strFormName.Length <= 0)
				return false;
			// Reads a child element per field under strFormName, for example MainForm/Height and
			// MainForm/X.
			Bounds.Height  = GetValue(strFormName + @"/Height", Bounds.Height);
			Bounds.Width   = GetValue(strFormName + @"/Width" , Bounds.Width);
			Bounds.X       = GetValue(strFormName + @"/X"     , Bounds.X);
			Bounds.Y       = GetValue(strFormName + @"/Y"     , Bounds.Y);
			return true;
		}

		/// <summary>
		/// to complete the GetFormValue function we have decided to supply the 
		/// equivalent SetFormValue function
		/// </summary>
		/// <param name="strFormName"></param>
		/// <param name="Bounds"></param>
		/// <returns></returns>
		public bool SetFormValue(string strFormName, System.Drawing.Rectangle Bounds)
		{
			if(!m_bFileLoaded || strFormName.Length <= 0)
				return false;
			SetValue(strFormName + @"/Height", Bounds.Height.ToString());
			SetValue(strFormName + @"/Width" , Bounds.Width.ToString());
			SetValue(strFormName + @"/X"     , Bounds.X.ToString());
			SetValue(strFormName + @"/Y"     , Bounds.Y.ToString());
			NeedToSave		= true;
			return true;
		}

		#endregion Form Specific APC values

		#region SetValue

		#region Over-Ridden SetValue Functions
		public bool SetValue(string strXPath, long lValue)
		{
			return SetValue(strXPath,lValue.ToString());
		}
		public bool SetValue(XmlNode xmlNode, string strXPath, long lValue)
		{
			return SetValue(xmlNode, strXPath,lValue.ToString());
		}
		public bool SetValue(string strXPath, double dbValue)
		{
			return SetValue(strXPath,dbValue.ToString());
		}
		public bool SetValue(string strXPath, int nValue)
		{
			return SetValue(strXPath,nValue.ToString());
		}
		public bool SetValue(string strXPath, DateTime dtValue)
		{
			// A DateTime is kept as its tick count, so it round-trips exactly through the matching
			// GetValue overload.
			return SetValue(strXPath,dtValue.Ticks.ToString());
		}
		public bool SetValue(XmlNode xmlNode, DateTime dtValue)
		{
			return SetValue(xmlNode,dtValue.Ticks.ToString());
		}
		public bool SetValue(string strXPath, bool strValue)
		{
			return SetValue(strXPath, strValue.ToString());
		}
		#endregion Over-Ridden SetValue Functions

		/// <summary>
		/// You may use this for setting any XmlNode using a strXPath
		/// The reason this returns a bool is so that we determine whether we
		/// need to save the xml document.
		/// </summary>
		/// <param name="strXPath">The xpath will be created if it doesn't already exist</param>
		/// <param name="strValue">Value can be null, meaning the value will be removed</param>
		/// <returns></returns>
		public bool SetValue(string strXPath, string strValue)
		{
			return SetValue(TopXmlNode,strXPath,strValue);
		}
		public bool SetValue(XmlNode xmlNode, string strXPath, bool strValue)
		{
			return SetValue(xmlNode, strXPath, strValue.ToString());
		}
		public bool SetValue(XmlNode xmlNode, string strXPath, string strValue)
		{
			if(!m_bFileLoaded)
				return false;

			XmlNode myXmlNode = null;
			if(xmlNode==null)
				xmlNode = TopXmlNode;

			// A missing path is created element by element; with no path the value goes on xmlNode
			// itself.
			if(strXPath != null && strXPath.Length>0) {
				// Attempt to create the node if it does not already exist
				myXmlNode = CreateXmlNode(xmlNode, strXPath);
				if(myXmlNode==null) 
					return false;
			} else
				myXmlNode = xmlNode;


			return SetValue(myXmlNode, strValue);
		}


		/// <summary>
		/// You may use this for setting any XmlNode where you have the XmlNode
		/// Prior to calling this method
		/// The reason this returns a bool is so that we determine whether we
		/// need to save the xml document.
		/// </summary>
		/// <param name="strValue">Value can be null, meaning the value will be removed</param>
		///	<param name="myXmlNode">xml node you want to set the value</param>
		/// <returns></returns>
		public bool SetValue(XmlNode myXmlNode, string Value)
		{ 
			if(!m_bFileLoaded || myXmlNode==null)
				return false;

			if(Value != null) {
				// The value is written into a CDATA child, so markup characters in it need no
				// escaping; an existing first CDATA or text child is reused.
				if(!myXmlNode.HasChildNodes || !(myXmlNode.FirstChild is XmlCDataSection || myXmlNode.FirstChild is XmlText))
					myXmlNode = AppendCData(myXmlNode);
				else
					myXmlNode = myXmlNode.FirstChild;
				myXmlNode.Value = Value;
			} else
				while(myXmlNode.HasChildNodes) 
					myXmlNode.RemoveChild(myXmlNode.FirstChild);

			NeedToSave = true;
			return true;
		}

		#endregion SetValue

		#region Attributes

		#region Value

		#endregion Value
		#region Attribute

		#region Remove Attribute

		public void RemoveAttributeValue(string strXPath, string AttrName)
		{
			if(!m_bFileLoaded)
				return;
			// CreateXmlNode makes the path if absent, so removing an attribute may add empty
			// elements.
			XmlNode myXmlNode = CreateXmlNode(strXPath);
			if(myXmlNode==null)
				return;
			RemoveAttributeValue(myXmlNode, AttrName);
		}
		public void RemoveAttributeValue(XmlNode myXmlNode, string AttrName)
		{
			if(myXmlNode != null && myXmlNode.Attributes != null)
				myXmlNode.Attributes.RemoveNamedItem(AttrName);
		}
		#endregion remove attribute


		#region Set Attribute
		public bool SetAttributeValue(XmlNode myXmlNode, string AttrName, bool Value)
		{
			return SetAttributeValue(myXmlNode, AttrName, Value.ToString());
		}
		public bool SetAttributeValue(string strXPath, string AttrName, bool Value)
		{
			return SetAttributeValue(strXPath, AttrName, Value.ToString());
		}
		public bool SetAttributeValue(string strXPath, string AttrName, string Value)
		{
			if(!m_bFileLoaded)
				return false;
			
			XmlNode myXmlNode = CreateXmlNode(strXPath);
			if(myXmlNode==null)
				return false;

			return SetAttributeValue(myXmlNode, AttrName, Value);
		}
		public bool SetAttributeValue(XmlNode myXmlNode, string AttrName, string Value)
		{
			XmlAttribute myXmlAttribute = null;
			if(!m_bFileLoaded)				
				return false;
			if(myXmlNode==null)
				return false;

			AttrName   = Common.Parser.GoodString(AttrName);
			Value	   = Common.Parser.GoodString(Value);

			// Appending a same-named attribute replaces the existing one, so the element never
			// holds two.
			myXmlAttribute       = CreateAttributeNode(AttrName);
			myXmlAttribute.Value = Value;
			if(myXmlNode.Attributes == null)
				throw new Exception("This is happening becuase you are most likely pointing to the document node instead of a child node.");
			myXmlNode.Attributes.Append(myXmlAttribute);
			NeedToSave			 = true;
			return true;
		}
		#endregion Set Attribute


		#region Get Attribute
		public bool GetAttributeValue(XmlNode xmlNode, string AttrName, bool DefaultValue)
		{
			return Common.Parser.BooleanParser(GetAttributeValue(xmlNode,AttrName,DefaultValue.ToString()));
		}

		public int GetAttributeValue(XmlNode xmlNode, string AttrName, int DefaultValue)
		{
			return Common.Parser.Int32Parser(GetAttributeValue(xmlNode,AttrName,DefaultValue.ToString()));
		}
		public string GetAttributeValue(XmlNode xmlNode, string AttrName, string DefaultValue)
		{
			XmlNode myXmlNode = null;
			if(!m_bFileLoaded)
				return DefaultValue;
			if(xmlNode == null || AttrName == null || AttrName.Length == 0)
				return DefaultValue;
			// Attributes is null for nodes other than elements, for example the document node.
			myXmlNode = xmlNode.Attributes.GetNamedItem(AttrName);
			if(myXmlNode == null)
				return DefaultValue;
			return myXmlNode.Value;
		}
		#endregion Get Attribute
		#endregion Attribute
		#endregion Attributes

		#region GetValue
		public void ClearXmlChildren(string strXPath)
		{
			ClearXmlChildren(ExtractXmlNode(strXPath));
		}
		public void ClearXmlChildren(XmlNode xmlNode, string strXPath)
		{
			ClearXmlChildren(CreateXmlNode(xmlNode,strXPath));
		}
		public void ClearXmlChildren(XmlNode xmlNode)
		{
			if(xmlNode == null)
				return;
			// RemoveAll clears attributes as well as child nodes.
			xmlNode.RemoveAll();
			NeedToSave = true;
		}

		#region Over-Ridden GetValue Functions

		public DateTime GetValue(XmlNode xmlNode, string strXPath, DateTime DefaultValue)
		{
			string tmp = GetValue(xmlNode, strXPath, DefaultValue.Ticks.ToString());
			return new DateTime(Common.Parser.LongParser(tmp, DefaultValue.Ticks));
		}
		public DateTime GetValue(string strXPath, DateTime DefaultValue)
		{
			return new DateTime(Common.Parser.LongParser(GetValue(strXPath,DefaultValue.Ticks.ToString()),DefaultValue.Ticks));
		}

		public DateTime GetValue(XmlNode xmlNode, DateTime DefaultValue)
		{
			return new DateTime(Common.Parser.LongParser(GetValue(xmlNode, DefaultValue.Ticks.ToString()),DefaultValue.Ticks));
		}
		public string GetValue(XmlNode xmlNode, string DefaultValue)
		{
			return GetValue(xmlNode,"", DefaultValue);
		}

		public double GetValue(string strXPath, double DefaultValue)
		{
			return Common.Parser.DoubleParser(GetValue(strXPath, DefaultValue.ToString()));
		}

		public long GetValue(XmlNode xmlNode, string strXPath, long DefaultValue)
		{
			return Common.Parser.LongParser(GetValue(xmlNode, strXPath, DefaultValue.ToString()),DefaultValue);
		}
		public long GetValue(string strXPath, long DefaultValue)
		{
			return Common.Parser.LongParser(GetValue(strXPath,DefaultValue.ToString()),DefaultValue);
		}
		
		public int GetValue(XmlNode xmlNode, string strXPath, int DefaultValue)
		{
			return Common.Parser.Int32Parser(GetValue(xmlNode, strXPath, DefaultValue.ToString()),DefaultValue);
		}
		public int GetValue(string strXPath, int DefaultValue)
		{
			return Common.Parser.Int32Parser(GetValue(strXPath,DefaultValue.ToString()),DefaultValue);
		}
		public bool GetValue(XmlNode xmlNode, string strXPath, bool DefaultValue)
		{
			return Common.Parser.BooleanParser(GetValue(xmlNode, strXPath, DefaultValue.ToString()),DefaultValue);
		}
		public bool GetValue(string strXPath, bool DefaultValue)
		{
			return Common.Parser.BooleanParser(GetValue(strXPath,DefaultValue.ToString()),DefaultValue);
		}
		#endregion Over-Ridden GetValue Functions

		public string GetValue(string strXPath, string DefaultValue)
		{
			return GetValue(TopXmlNode,strXPath,DefaultValue);
		}
		public string GetValue(XmlNode xmlNode, string strXPath, string DefaultValue)
		{
			XmlNode myXmlNode;
			string strValue="";
			if(!m_bFileLoaded)
				return DefaultValue;

			if(strXPath != null && strXPath.Length>0) {
				myXmlNode = GetXmlNode(xmlNode,strXPath);
				if(myXmlNode==null) 
					return DefaultValue;
			} else
				myXmlNode = xmlNode;

			if(!GetValueVerify(myXmlNode, ref strValue))
				return DefaultValue;

			return strValue;

		}
		public bool GetValueVerify(XmlNode myXmlNode, ref string strValue)
		{
			if(!m_bFileLoaded || myXmlNode == null || myXmlNode.FirstChild==null)
				return false;
			// Only a first child that is text or CDATA counts as a value; an element with child
			// elements gives the default.
			if(myXmlNode.FirstChild.NodeType==XmlNodeType.CDATA || myXmlNode.FirstChild.NodeType==XmlNodeType.Text) {
				myXmlNode = myXmlNode.FirstChild;
				strValue = myXmlNode.Value;
			} else
				return false;

			return true;
		}
		#endregion GetValue
		#region Html Tag Deleting
		public bool DeleteXmlNode(string strXPath)
		{
			XmlNode xmlNode;
			if(!m_bFileLoaded)
				return false;
			xmlNode  = GetXmlNode(strXPath);
			return DeleteXmlNode(xmlNode);
		}
		public bool DeleteXmlNode(XmlNode xmlNode, string strXPath)
		{
			XmlNode myXmlNode;
			if(!m_bFileLoaded)
				return false;
			
			myXmlNode = GetXmlNode(xmlNode,strXPath);
			return DeleteXmlNode(myXmlNode);
		}
		public bool DeleteXmlNode(XmlNode xmlNode)
		{
			// Nothing to delete counts as success, so deleting a missing path returns true.
			if(xmlNode==null) 
				return true;

			if(xmlNode.ParentNode == null)
				return false;

			xmlNode.ParentNode.RemoveChild(xmlNode);
			NeedToSave  = true;
			return true;
		}
		#endregion Html Tag Deleting

		#region Misc / Unused / Untested
		/// <summary>
		/// takes an xpath to the node you want to update
		/// strXML is the replacement xml for that node
		/// Returns ture if successful or false
		/// xpath must be a node with a parent, you may not attempt to update the root node
		/// you may not attempt to update a node that doesn't exist
		/// for inserting new nodes, please refer to method InsertXml
		/// </summary>
		/// <param name="xPath"></param>
		/// <param name="strXML"></param>
		/// <returns></returns>
		public bool UpdateXml(string strXPath, string strXML)
		{
			return UpdateXml(TopXmlNode, strXPath, strXML);
		}
		public bool UpdateXml(XmlNode xmlNode, string strXPath, string strXML)
		{
			XmlNode currentXmlNode;
			XmlNode newXmlNode;
			XmlDocument dom = null;


			if(!m_bFileLoaded)
				return false;

			currentXmlNode  = GetXmlNode(xmlNode,strXPath);
			if(currentXmlNode == null)
				return false;
			try {
				dom              = new XmlDocument();
				dom.LoadXml(strXML);

				newXmlNode       = m_xmlDocFile.ImportNode(dom.FirstChild, true);
				// Only the first node of the parsed fragment is used; the target must have a
				// parent or the catch returns false.
				currentXmlNode.ParentNode.ReplaceChild(newXmlNode, currentXmlNode);
			}
			catch {
				return false;
			}
			NeedToSave  = true;
			return true;
		}
		public string InsertXml(string strXPath, string strXML, bool bAfter)
		{
			return InsertXml(TopXmlNode, strXPath, strXML, bAfter);
		}
		public string InsertXml(XmlNode xmlNode, string strXPath, string strXML, bool bAfter)
		{
			XmlNode currentXmlNode;
			XmlNode newXmlNode;
			bool bDeleteCurrentXmlNode=false;
			XmlDocument dom = null;

			if(!m_bFileLoaded)
				return null;
			if(strXPath != null && strXPath.Length>0) {
				currentXmlNode  = GetXmlNode(xmlNode,strXPath);
				if(currentXmlNode == null) {
					// A missing target is made as a temporary anchor so the new XML has a place to
					// go, then removed.
					bDeleteCurrentXmlNode = true;
					currentXmlNode = CreateXmlNode(xmlNode, strXPath);
				}
			} else
				currentXmlNode = xmlNode;


			try {
				dom             = new XmlDocument();
				dom.LoadXml(strXML);

				newXmlNode      = m_xmlDocFile.ImportNode(dom.FirstChild, true);
				if(bAfter) 
					currentXmlNode.ParentNode.InsertAfter(newXmlNode, currentXmlNode);
				else
					currentXmlNode.ParentNode.InsertBefore(newXmlNode, currentXmlNode);

				if(bDeleteCurrentXmlNode)
					DeleteXmlNode(currentXmlNode);
				NeedToSave  = true;
			}
			catch {
				return null;
			}
			return Common.XmlHelper.CreateXPath(newXmlNode);
		}
		public string PrependXml(string strXPath, string strXML)
		{
			return PrependXml(TopXmlNode, strXPath, strXML);
		}
		public string PrependXml(XmlNode xmlNode, string strXPath, string strXML)
		{
			XmlNode currentXmlNode;
			XmlNode firstXmlNode = null;
			XmlNode newXmlNode;
			XmlDocument dom = null;

			if(!m_bFileLoaded)
				return null;
			if(strXPath != null && strXPath.Length>0) {
				currentXmlNode  = GetXmlNode(xmlNode,strXPath);
				if(currentXmlNode == null) {
					return null;
				}
			} else
				currentXmlNode = xmlNode;


			try {
				dom             = new XmlDocument();
				// Wrapped in one root so a fragment with several top-level nodes still parses.
				dom.LoadXml("<TOP>"+strXML+"</TOP>");

				newXmlNode      = m_xmlDocFile.ImportNode(dom.FirstChild, true);
				// Walked backwards so each PrependChild keeps the fragment order. For a, b, c the
				// order is c, then b, then a, ending as a, b, c.
				for(int i=newXmlNode.ChildNodes.Count-1;i>=0;i--) {
					XmlNode tmpXmlNode = newXmlNode.ChildNodes[i];
					currentXmlNode.PrependChild(tmpXmlNode);
					firstXmlNode = tmpXmlNode;
				}
			}
			catch {
				return null;
			}
			NeedToSave  = true;
			// The last node moved by the backward walk is the first node of the fragment.
			return Common.XmlHelper.CreateXPath(firstXmlNode, BaseName);
		}
		public string AppendXml(string strXPath, string strXML)
		{
			return AppendXml(TopXmlNode, strXPath, strXML);
		}
		public string AppendXml(XmlNode xmlNode, string strXPath, string strXML)
		{
			XmlNode currentXmlNode;
			XmlNode newXmlNode;
			XmlDocument dom = null;
			if(!m_bFileLoaded)
				return null;
			if(strXPath != null && strXPath.Length>0) {
				currentXmlNode  = GetXmlNode(xmlNode,strXPath);
				if(currentXmlNode == null) {
					return null;
				}
			} else
				currentXmlNode = xmlNode;

			try {
				dom              = new XmlDocument();
				dom.LoadXml(strXML);

				newXmlNode       = m_xmlDocFile.ImportNode(dom.FirstChild, true);;
				currentXmlNode.AppendChild(newXmlNode);
				NeedToSave  = true;

			}
			catch {
				return null;
			}
			return Common.XmlHelper.CreateXPath(newXmlNode, BaseName);
		}

	
		/// <summary>
		/// this allows us to create a sibling xml node inserted before or after the
		/// xml node referenced by the strXPath
		/// </summary>
		/// <param name="xPath"></param>
		/// <returns></returns>
		public XmlNode InsertXmlNode(string strXPath, string strNodeName, bool bAfter)
		{
			XmlNode xmlNode = GetXmlNode(strXPath);
			if(xmlNode == null)
				throw new Exception("Could not find an XmlNode associated with xpath '" + strXPath + "'");
			return InsertXmlNode(xmlNode, strNodeName, bAfter);
		}
		public XmlNode InsertXmlNode(XmlNode xmlNode, string strNodeName, bool bAfter)
		{
			XmlNode myXmlNode;
			XmlNode parentXmlNode;
			if(!m_bFileLoaded || xmlNode==null)
				return null;
			parentXmlNode = xmlNode.ParentNode;
			if(parentXmlNode == null)
				return null;
			myXmlNode      = m_xmlDocFile.CreateElement(strNodeName);
			if(bAfter)
				parentXmlNode.InsertAfter(myXmlNode,xmlNode);
			else
				parentXmlNode.InsertBefore(myXmlNode,xmlNode);
			return myXmlNode;
		}
		/// <summary>
		/// this inserts a child node above any child nodes that may already exist
		/// </summary>
		/// <param name="xPath"></param>
		/// <returns></returns>
		public XmlNode InsertXmlNodeAsChild(XmlNode xmlNode, string strNodeName)
		{
			if(!m_bFileLoaded || xmlNode == null)
				return null;
			XmlNode myXmlNode    = m_xmlDocFile.CreateElement(strNodeName);
			if(!xmlNode.HasChildNodes)
				xmlNode.AppendChild(myXmlNode);
			else
				xmlNode.InsertBefore(myXmlNode,xmlNode.FirstChild);
			return myXmlNode;
		}
		public bool MoveXmlNode(XmlNode FromXmlNode, XmlNode ToXmlNode, bool bAfter)
		{
			if(FromXmlNode==null || ToXmlNode==null || ToXmlNode.ParentNode  == null)
				return false;
			// The node is detached first so it can be re-inserted next to ToXmlNode.
			DeleteXmlNode(FromXmlNode);
			if(bAfter)
				ToXmlNode.ParentNode.InsertAfter(FromXmlNode,ToXmlNode);
			else
				ToXmlNode.ParentNode.InsertBefore(FromXmlNode,ToXmlNode);
			return true;
		}

		#endregion Misc / Unused / Untested

		#region Find Nodes

		public XmlNode GetXmlNode(string strXPath)
		{
			XmlNode myXmlNode=null;
			myXmlNode = TopXmlNode;
			return GetXmlNode(myXmlNode, strXPath);
		}
		public XmlNode GetXmlNode(XmlNode xmlNode, string strXPath)
		{
			string[]	xmlNodeNames;
			XmlNode		theRequestedNode=null;
			XmlNode		myXmlNode=null;
			myXmlNode = xmlNode;
			if(myXmlNode==null)
				myXmlNode = TopXmlNode;
			if(strXPath==null) 
				return myXmlNode;

			// One leading and one trailing slash are dropped, so "/a/b/" and "a/b" find the same
			// node.
			if(strXPath.EndsWith(@"/"))
				strXPath = strXPath.Substring(0,strXPath.Length-1);
			if(strXPath.StartsWith(@"/"))
				strXPath = strXPath.Substring(1,strXPath.Length-1);
			if(strXPath.Length==0)
				return myXmlNode;
		
			// Each part is looked up as a direct child, with an optional [n] index counted from
			// zero.
			xmlNodeNames = strXPath.Split(new char[]{'/'});
			for(int NodeLevel = 0; NodeLevel < xmlNodeNames.Length; NodeLevel++) {
				try {
					theRequestedNode = GetSiblingNode(myXmlNode, xmlNodeNames[NodeLevel]);
				}
				catch {
					return null;
				}
				if(theRequestedNode!=null)
					myXmlNode = theRequestedNode;
				else
					return null;
			}
			return myXmlNode;
		}

		#endregion Find Nodes

		#region Get Node
		public XmlNode CreateNewXmlNode(string strXPath, string strNodeName)
		{
			return CreateNewXmlNode(TopXmlNode, strXPath, strNodeName);
		}
		public XmlNode CreateNewXmlNode(XmlNode xmlNode, string strXPath, string strNodeName)
		{
			XmlNode myXmlNode = null;
			myXmlNode = CreateXmlNode(xmlNode, strXPath);
			myXmlNode = myXmlNode.AppendChild(m_xmlDocFile.CreateElement(strNodeName));
			return myXmlNode;
		}
		public string CreateNewXmlNode_XPath(string strXPath, string strNodeName)
		{
			return CreateNewXmlNode_XPath(TopXmlNode,strXPath, strNodeName);
		}
		public string CreateNewXmlNode_XPath(XmlNode xmlNode, string strXPath, string strNodeName)
		{
			XmlNode myXmlNode = null;

			myXmlNode = CreateNewXmlNode(xmlNode, strXPath, strNodeName);
			return Common.XmlHelper.CreateXPath(myXmlNode);
		}
		public XmlNode CreateXmlNode(string strXPath)
		{
			return CreateXmlNode(TopXmlNode, strXPath);
		}
		public XmlNode CreateXmlNode(XmlNode xmlNode, string strXPath)
		{
			string[]	xmlNodeNames;
			XmlNode		theRequestedNode=null;
			int Index=0;

			// validate parameters
			if(xmlNode==null)
				throw new ArgumentNullException("xmlNode");

			// A null path becomes empty and yields xmlNode itself.
			strXPath    = Common.Parser.GoodString(strXPath);
			
			xmlNodeNames = strXPath.Split(new char[]{'/'});
			for(int NodeLevel = 0; NodeLevel < xmlNodeNames.Length; NodeLevel++) {
				// Empty parts from double or edge slashes keep the current node.
				if(xmlNodeNames[NodeLevel].Length>0)
					theRequestedNode = GetSiblingNode(xmlNode, xmlNodeNames[NodeLevel]);
				else 
					theRequestedNode = xmlNode;

				if(theRequestedNode==null) {
					Index=0;
					theRequestedNode = xmlNode;
					// "item[2]" gives Index 2 and the bare name "item".
					if(xmlNodeNames[NodeLevel].EndsWith("]")) {
						Index = Common.Parser.Int32Parser(Common.Parser.GetBetween(0, xmlNodeNames[NodeLevel], "[", "]"),0);
						xmlNodeNames[NodeLevel] = Common.Parser.GetBetween(0, xmlNodeNames[NodeLevel],null, "[");
					}

					// Counts 0 through Index and appends an element for each index that does not
					// resolve, so enough same-named siblings exist to reach it.
					for(int counter=0;counter<=Index;counter++) {
						theRequestedNode = GetSiblingNode(xmlNode, xmlNodeNames[NodeLevel] + "[" + counter + "]");
						if(theRequestedNode == null) 
							theRequestedNode = xmlNode.AppendChild(m_xmlDocFile.CreateElement(xmlNodeNames[NodeLevel]));
					}
					xmlNode = theRequestedNode;
					NeedToSave     = true;
				} else 
					xmlNode = theRequestedNode;
			}
			return xmlNode;
		}
		public string CreateXmlXPath(string strXPath)
		{
			return CreateXmlXPath(TopXmlNode, strXPath);
		}

		public string CreateXmlXPath(string strStartXPath, string strXPath)
		{
			XmlNode xmlNode  = CreateXmlNode(strStartXPath);
			return CreateXmlXPath(xmlNode, strXPath);
		}
		public string CreateXmlXPath(XmlNode xmlNode, string strXPath)
		{
			XmlNode myXmlNode=null;

			myXmlNode = CreateXmlNode(xmlNode,strXPath);
			// A second CreateXmlNode call with the same arguments gives the same result.
			if(myXmlNode == null)
				myXmlNode = CreateXmlNode(xmlNode, strXPath);
			return Common.XmlHelper.CreateXPath(myXmlNode);
		}
		#endregion Get Node

		#region Sibling Functions

		private XmlNode GetSiblingNode(XmlNode xmlNode, string SiblingName)
		{
			int				ElementIndex;
			string			siblingName;
			XmlNodeList		xmlNodeList;
			XmlNode myXmlNode=null;

			System.Diagnostics.Debug.Assert(SiblingName.IndexOf("/")<0, "You are passing in an xpath and that is not valid since you can only get to a sibling");

			// A plain name goes through SelectSingleNode, so it may also hold XPath syntax such as
			// a predicate.
			if(!SiblingName.EndsWith("]")) 
				myXmlNode = xmlNode.SelectSingleNode(SiblingName);
			else {
				ElementIndex  = Common.Parser.Int32Parser(Common.Parser.GetBetween(0, SiblingName, "[", "]"),0);
				siblingName   = Common.Parser.GetBetween(0, SiblingName, null, "[");
				xmlNodeList   = xmlNode.SelectNodes(siblingName);
				// Zero-based index into the matching children; an index out of range gives null.
				myXmlNode     = xmlNodeList[ElementIndex];
			}
			return myXmlNode;
		}
		#endregion Sibling Functions



		#region XmlDocument Node/Tag Functions
		public string ExtractOuterXml(string strXPath)
		{ 
			XmlNode myXmlNode      = GetXmlNode(strXPath);
			if(myXmlNode == null) 
				return null;
			try {
				return myXmlNode.OuterXml;
			}
			catch {
				return "";      
			}
		}

		/// <summary>
		/// This is a commont task we perform
		/// To create a tag similar to this:
		/// <script file="XmlFiles/fl_ObjLib.xml">
        ///     <var job="${JOB_ID}"/>
        ///     <var processDate="${svr.Replace(${DATEL},'/','')}"/>
        /// </script>
		/// Using this function, it makes the task much easier
		/// 
		/// '<script file="XmlFiles/fl_ObjLib.xml">
		/// 
		/// is value of strXPath
		/// 'var' is the strNodeName that will be counted against
		/// </summary>
		/// <param name="strXPath"></param>
		/// <param name="strNodeName"></param>
		/// <returns></returns>
		public XmlNode GetNthNode_XmlNode(string strXPath, string strNodeName, int N)
		{
			return GetNthNode_XmlNode(TopXmlNode, strXPath, strNodeName, N);
		}
		public XmlNode GetNthNode_XmlNode(XmlNode xmlNode, string strXPath, string strNodeName, int N)
		{
			XmlNodeList xmlNodeList;
			XmlNode		myXmlNode = null;

			if(xmlNode==null) 
				return null;
			
			strXPath    = Common.Parser.GoodString(strXPath);
			if(strXPath.EndsWith("/"))
				strXPath = strXPath.Substring(0,strXPath.Length-1);
			try {
				myXmlNode = GetXmlNode(xmlNode, strXPath);
				xmlNodeList = myXmlNode.SelectNodes(strNodeName);
			}
			catch {
				return null;
			}


			// N is zero-based: N equal to the match count or more gives null.
			if(xmlNodeList.Count <= N) 
				return null;
			myXmlNode     = xmlNodeList[N];
			return myXmlNode;
		}
		public string GetNthNode_XPath(string strXPath, string strNodeName, int N)
		{
			return GetNthNode_XPath(strXPath, strNodeName, N,BaseName);
		}
		public string GetNthNode_XPath(string strXPath, string strNodeName, int N, string strStopper)
		{
			XmlNode myXmlNode      = GetNthNode_XmlNode(strXPath, strNodeName, N);
			if(myXmlNode == null) 
				return null;
			string strReturnXPath = Common.XmlHelper.CreateXPath(myXmlNode, strStopper);
			return strReturnXPath;
		}


		/// <summary>
		/// Returns the last node below the top node that matches strXPath,
		/// or null if there is none
		/// </summary>
		/// <param name="strXPath"></param>
		/// <returns></returns>
		public XmlNode GetLastNode_XmlNode(string strXPath)
		{
			XmlNodeList xmlNodeList;
			XmlNode		myXmlNode = null;

			try {
				xmlNodeList = TopXmlNode.SelectNodes(strXPath);
				// With no match the index is -1, which gives null.
				myXmlNode = xmlNodeList[xmlNodeList.Count-1];
			}
			catch {
				return null;
			}
			return myXmlNode;
		}
		public string GetLastNode_XPath(string strXPath, string strStopper)
		{
			XmlNode myXmlNode      = GetLastNode_XmlNode(strXPath);
			string strReturnXPath = Common.XmlHelper.CreateXPath(myXmlNode, strStopper);
			return strReturnXPath;
		}

		public int GetTotalNode_XPath(string strXPath)
		{
			return GetTotalNode_XPath(TopXmlNode, strXPath);
		}
		public int GetTotalNode_XPath(XmlNode xmlNode, string strXPath)
		{
			strXPath = Common.Parser.GoodString(strXPath);
			if(strXPath.EndsWith("/"))
				strXPath = strXPath.Substring(0,strXPath.Length-1);
			try {
				XmlNodeList NodeList = xmlNode.SelectNodes(strXPath);
				return NodeList.Count;
			}
			catch {
				return 0;
			}
		}
		public XmlNode ExtractXmlNode(string strXPath)
		{
			XmlNode myXmlNode = null;
			if(!m_bFileLoaded || strXPath == null || strXPath.Length == 0)
				return null;
			strXPath      = Common.Parser.GoodString(strXPath);
			// A lone "/" is kept, and GetXmlNode then resolves it to the top node.
			if(strXPath.Length>1 && strXPath.EndsWith("/"))
				strXPath   = strXPath.Substring(0,strXPath.Length-1);
			try {
				myXmlNode = GetXmlNode(strXPath);
			}
			catch {
				return null;
			}
			if(myXmlNode!=null) 
				return myXmlNode;
			return null;
		}
		#endregion XmlDocument Node/Tag Functions

		#region XmlElement Functions
		//create an XmlElement within the specified Document object
		private XmlNode CreateCDataNode(string NodeName)
		{
			XmlNode tmpXmlNode = m_xmlDocFile.CreateElement(NodeName);
			AppendCData(tmpXmlNode);
			return tmpXmlNode;
		}
		#endregion XmlElement Functions

		#region XmlAttribute Functions
		private XmlAttribute CreateAttributeNode(string AttributeName)
		{
			// The attribute is made without a namespace.
			return (XmlAttribute) m_xmlDocFile.CreateNode(XmlNodeType.Attribute, AttributeName, null);
		}
		#endregion XmlAttribute Functions

		private XmlNode AppendCData(XmlNode xmlNode)
        {                                                               
            // The CDATA section starts empty and is filled by the caller.
            return xmlNode.AppendChild(m_xmlDocFile.CreateCDataSection(""));
        }
	}
}
