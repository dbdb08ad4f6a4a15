/*
 * Keeps one XmlDocument in memory and lets callers open, parse, create and save it, then read and
 * write values by slash-separated paths that start at the root element or at a given node. Reads
 * go through GetXmlNode, which resolves each path segment with GetSiblingNode and never creates
 * nodes. Writes go through CreateXmlNode, which builds any missing elements, and a value lives in
 * the first text or CDATA child of its node. Almost every operation first checks the loaded flag,
 * which only OpenXmlFile, LoadXmlStr, CreateEmptyScript and CreateXmlFile set to true. Edits mark
 * the document dirty through the NeedToSave setter, which raises NeedToSaveChanged_Event only when
 * the flag actually flips.
 */
using System;
using System.IO;
using System.Xml;
using Common;
using System.Drawing;

namespace XmlMgr
{
	public class XmlMgr
	{
        /// <summary>
        /// Path used by SaveXmlFile; it is set by the Filename setter and SaveXmlAsFile and cleared
        /// by CreateEmptyScript, while the getter hides it until a document is loaded.
        /// </summary>
        private string m_Filename="";
        public event NeedToSaveChanged_EventHandler NeedToSaveChanged_Event;
        /// <summary>
        /// Guard flag checked by nearly every public member; while it is false, reads return their
        /// defaults and writes return false or null.
        /// </summary>
        private bool m_bFileLoaded = false;
        /// <summary>
        /// Dirty flag; write it through NeedToSave rather than directly so that subscribers are
        /// told about the change.
        /// </summary>
        private bool m_bNeedToSave = false;

        private XmlDocument m_xmlDocFile = null;
        /// <summary>
        /// Cached root element, or whatever node a caller assigned through the setter; it is the
        /// starting point for every path-only overload.
        /// </summary>
        private XmlNode m_TopXmlNode = null;

        public XmlDocument xmlDocFile
        {
            get
            {
                return m_xmlDocFile;
            }
        }
        public XmlNode TopXmlNode
        {
            get
            {
                // The cache is reused only while the node is still attached. RemoveAll, Load and
                // LoadXml detach the old root, so its ParentNode becomes null and the scan below
                // runs again on the next access.
                if (m_TopXmlNode == null || m_TopXmlNode.ParentNode == null)
                {
                    m_TopXmlNode = m_xmlDocFile.FirstChild;
                    // Leading non-element nodes (declaration, comments and so on) are skipped so
                    // that the first element child is treated as the root element. A document
                    // holding only comments yields null.
                    while (m_TopXmlNode != null && m_TopXmlNode.NodeType != XmlNodeType.Element)
                    {
                        m_TopXmlNode = m_TopXmlNode.NextSibling;
                    }
                }
                return m_TopXmlNode;
            }
            // Assigning a node here makes every overload without an explicit node start from it; a
            // detached node is replaced by the real root on the next get.
            set
            {
                m_TopXmlNode = value;
            }
        }

        public string Filename
        {
            get
            {
                if (m_bFileLoaded)
                    return m_Filename;
                return "";
            }
            set
            {
                // The value is stored even when nothing is loaded, but the getter still returns ""
                // until the loaded flag is set.
                m_Filename = Common.Parser.GoodString(value);
            }

        }
        public bool IsLoaded
        {
            get
            {
                return m_bFileLoaded;
            }
        }
        public bool NeedToSave
        {
            get
            {
                return m_bNeedToSave;
            }
            set
            {
                // The event fires only on a real transition, so setting true twice in a row
                // notifies subscribers once.
                if(m_bNeedToSave != value)
                {
                    m_bNeedToSave = value;
                    if (NeedToSaveChanged_Event != null)
                        NeedToSaveChanged_Event();  //call the function
                }
            }
        }


        public string strContents
        {
            get
            {
                // Serializes the whole document, including any declaration, not just the root
                // element.
                return m_xmlDocFile.InnerXml;
            }
        }

        public string BaseName
        {
            get
            {
                if (TopXmlNode != null)
                    return TopXmlNode.Name;
                return "";
            }
        }

        public XmlMgr()
		{
            m_xmlDocFile = new XmlDocument();
            // With no resolver, DTDs and external entities named in loaded text are not fetched.
            m_xmlDocFile.XmlResolver = null;
        }

		public bool SaveXmlFile()
		{
            // Uses the stored path even when the Filename getter would return "", so after
            // CreateEmptyScript this returns false until SaveXmlAsFile is given a name.
            return SaveXmlAsFile(m_Filename);
		}
		public bool SaveXmlAsFile(string strFilename)
        {
            // Nothing is written when there is no document or no name; errors from Save itself are
            // not caught and reach the caller.
            if (!m_bFileLoaded || strFilename==null || strFilename.Length==0)
                return false;

            //if the file already exists, remove the readonly attribute before trying to overwrite.
            if (File.Exists(strFilename))
                File.SetAttributes(strFilename, FileAttributes.Normal);
            else //create the directory
                Common.Common.CreateDirectory(strFilename);

            m_xmlDocFile.Save(strFilename);
            // The new name is remembered only after Save succeeds, so a failing save leaves
            // m_Filename and the dirty flag unchanged.
            m_Filename = strFilename;
            NeedToSave = false;
            return true;
		}

        /// <summary>
        /// Parses an XML string into the document; null or empty input leaves an empty document and
        /// returns false without touching the loaded flag, and malformed input throws from LoadXml.
        /// </summary>
        public bool LoadXmlStr(string strXmlString)
        {
            m_xmlDocFile.RemoveAll();

            if (strXmlString == null || strXmlString.Length == 0)
                return false;

            m_xmlDocFile.LoadXml(strXmlString);
            m_bFileLoaded = true;
            // The content came from memory rather than from a file, so it is marked as needing a
            // save.
            NeedToSave = true;
            return true;
        }
        /// <summary>
        /// Loads a file from disk; any failure leaves the manager unloaded and returns false
        /// instead of throwing.
        /// </summary>
        public bool OpenXmlFile(string strFilename)
        {
            // Cleared first so that every early return below leaves the manager unloaded.
            m_bFileLoaded = false;

            if (strFilename == null || strFilename == "")
                return false;

            FileInfo oFile = new FileInfo(strFilename);
            if (!oFile.Exists)
                return false;
            try
            {
                // The name is recorded before Load, so after a failed load m_Filename holds the
                // new path while the Filename getter still returns "".
                this.Filename = oFile.FullName;
                m_xmlDocFile.Load(oFile.FullName);
                // Content now matches the file on disk, so the document starts clean.
                NeedToSave = false;
            }
            catch (System.Exception)
            {
                return false;
            }
            m_bFileLoaded = true;
            return true;

        }

        /// <summary>
        /// Replaces the document with one empty root element named XmlBaseNode; an invalid element
        /// name throws from CreateElement after the document has already been cleared and marked
        /// unloaded.
        /// </summary>
        public void CreateEmptyScript(string XmlBaseNode)
        {
            m_bFileLoaded = false;
            m_xmlDocFile.RemoveAll();

            XmlNode node = this.m_xmlDocFile.CreateElement(XmlBaseNode);
            this.m_xmlDocFile.AppendChild(node);

            // The new document has no file yet; SaveXmlAsFile must be used to give it one.
            m_Filename = "";
            NeedToSave = false;
            m_bFileLoaded = true;
        }

		/// <summary>
		/// Builds an empty document with the given root and writes it to strFilename; any exception
		/// along the way marks the manager unloaded and returns false.
		/// </summary>
		public bool CreateXmlFile(string strFilename, string XmlBaseNode) 
		{
            try
            {
                m_bFileLoaded = false;
                CreateEmptyScript(XmlBaseNode);
                Common.Common.CreateDirectory(strFilename);
                // The bool result is not checked; only exceptions from this call reach the catch
                // below.
                this.SaveXmlAsFile(strFilename);

                NeedToSave = false;
                m_bFileLoaded = true;
            }
            catch (Exception)
            {
                m_bFileLoaded = false;
                return false;
            }
			return true;

        }

        #region Form Values

        /// <summary>
        /// Reads Height, Width, X and Y from child elements of strFormName under the root, for
        /// example "Main/Height". Each field's current value is passed as the default, and
        /// strFormName must not be null because its Length is read first.
        /// </summary>
        public bool GetFormValue(string strFormName, ref Rectangle Bounds)
        {
            if (!m_bFileLoaded || strFormName.Length <= 0)
                return false;

            Bounds.Height = this.GetValue(strFormName + "/Height", Bounds.Height);
            Bounds.Width = this.GetValue(strFormName + "/Width", Bounds.Width);
            Bounds.X = this.GetValue(strFormName + "/X", Bounds.X);
            Bounds.Y = this.GetValue(strFormName + "/Y", Bounds.Y);

            return true;
        }

        /// <summary>
        /// Writes the four bounds as child elements of strFormName, creating the form element and
        /// its children when they are missing.
        /// </summary>
        public bool SetFormValue(string strFormName, Rectangle Bounds)
        {
            if (!m_bFileLoaded || strFormName.Length <= 0)
                return false;

            this.SetValue(strFormName + "/Height", Bounds.Height.ToString());
            this.SetValue(strFormName + "/Width", Bounds.Width.ToString());
            this.SetValue(strFormName + "/X", Bounds.X.ToString());
            this.SetValue(strFormName + "/Y", Bounds.Y.ToString());

            NeedToSave = true;
            return true;
        }
        #endregion

        #region Set Value

        #region GENERAL CASTERS
        /// <summary>
        /// The typed overloads below convert with ToString(), which formats with the current
        /// culture, and then store the text through the string overload.
        /// </summary>
        public bool SetValue(System.String strXPath, long lValue)
        {
            return SetValue(strXPath, lValue.ToString());
        }
        public bool SetValue(System.Xml.XmlNode xmlNode, System.String strXPath, long lValue)
        {
            return SetValue(xmlNode, strXPath, lValue.ToString());
        }

        public bool SetValue(System.String strXPath, double dbValue)
        {
            return SetValue(strXPath, dbValue.ToString());
        }

        public bool SetValue(System.String strXPath, int nValue)
        {
            return SetValue(strXPath, nValue.ToString());
        }

        /// <summary>
        /// Dates are stored as their Ticks count, which is what the DateTime GetValue overloads
        /// parse back.
        /// </summary>
        public bool SetValue(System.String strXPath, DateTime dtValue)
        {
            return SetValue(strXPath, dtValue.Ticks.ToString());
        }

        /// <summary>
        /// Writes straight into xmlNode with no path, through the two-argument string overload.
        /// </summary>
        public bool SetValue(System.Xml.XmlNode xmlNode, DateTime dtValue)
        {
            return SetValue(xmlNode, dtValue.Ticks.ToString());
        }

        /// <summary>
        /// Stored as "True" or "False".
        /// </summary>
        public bool SetValue(System.String strXPath, bool strValue)
        {
            return SetValue(strXPath, strValue.ToString());
        }

        #endregion
        /// <summary>
        /// The path is resolved from TopXmlNode, and any missing elements along it are created.
        /// </summary>
        public bool SetValue(System.String strXPath, System.String strValue)
        {
            return SetValue(TopXmlNode, strXPath, strValue);
        }
        public bool SetValue(System.Xml.XmlNode xmlNode, System.String strXPath, bool strValue)
        {
            return SetValue(xmlNode, strXPath, strValue.ToString());
        }
        /// <summary>
        /// A null xmlNode falls back to TopXmlNode; a non-empty path is resolved with
        /// CreateXmlNode, so it is built when missing, and an empty path writes into xmlNode
        /// itself.
        /// </summary>
        public bool SetValue(System.Xml.XmlNode xmlNode, System.String strXPath, string strValue)
        {
            XmlNode myXmlNode = null;
            if (!m_bFileLoaded)
                return false;
            if(xmlNode==null)
                xmlNode=TopXmlNode;
            if(strXPath!=null && strXPath.Length>0) 
            {
                myXmlNode = CreateXmlNode(xmlNode,strXPath);
                if(myXmlNode==null)
                    return false;
            }
            else
                myXmlNode=xmlNode;
            return SetValue(myXmlNode,strValue);
        }
        /// <summary>
        /// Stores Value as the text of myXmlNode without any path lookup.
        /// </summary>
        public bool SetValue(System.Xml.XmlNode myXmlNode, System.String Value)
        {
            if (!m_bFileLoaded || myXmlNode == null)
                return false;

            // A null value empties the node entirely, removing child elements as well as text, so
            // a later GetValue returns its default.
            if (Value == null)
            {
                while (myXmlNode.HasChildNodes)
                    myXmlNode.RemoveChild(myXmlNode.FirstChild);
            }
            else
            {
                // The value goes into a leading CDATA section or plain text node. If the first
                // child is an element, a new CDATA section is appended after the existing children
                // rather than replacing them.
                if (!myXmlNode.HasChildNodes || !(myXmlNode.FirstChild is XmlCDataSection || myXmlNode.FirstChild is XmlText))
                    myXmlNode = AppendCData(myXmlNode);
                else
                    myXmlNode = myXmlNode.FirstChild;

                // For example an empty <Name/> gets a CDATA child and becomes
                // <Name><![CDATA[x]]></Name>, while <Name>abc</Name> keeps its text node, whose
                // text changes from abc to x. An empty string is stored too, and GetValue then
                // returns "" rather than its default.
                myXmlNode.Value = Value;
            }

            NeedToSave = true;
            return true;
        }
        #endregion

        #region Attributes
        /// <summary>
        /// The path is resolved with CreateXmlNode, so removing an attribute at a path that does
        /// not exist yet creates the path's elements.
        /// </summary>
        public void RemoveAttributeValue(System.String strXPath, string AttrName)
        {
            if (!m_bFileLoaded)
                return;

            XmlNode xmlNode = CreateXmlNode(strXPath);
            if (xmlNode == null)
                return;

            RemoveAttributeValue(xmlNode, AttrName);
        }
        public void RemoveAttributeValue(XmlNode myXmlNode, string AttrName)
        {
            // Removing a name that is not present is a no-op; nodes without an attribute
            // collection are skipped.
            if(myXmlNode!=null && myXmlNode.Attributes!=null)
                myXmlNode.Attributes.RemoveNamedItem(AttrName);
        }

        /// <summary>
        /// Stored as "True" or "False".
        /// </summary>
        public bool SetAttributeValue(XmlNode myXmlNode, System.String AttrName, bool Value)
        {
            return SetAttributeValue(myXmlNode, AttrName, Value.ToString());
        }
        public bool SetAttributeValue(System.String strXPath, System.String AttrName, bool Value)
        {
            return SetAttributeValue(strXPath, AttrName, Value.ToString());
        }

        /// <summary>
        /// The target element is created when the path is missing, then the attribute is written on
        /// it.
        /// </summary>
        public bool SetAttributeValue(System.String strXPath, System.String AttrName, string Value)
        {
            if (!m_bFileLoaded)
                return false;

            XmlNode xmlNode = CreateXmlNode(strXPath);
            if (xmlNode == null)
                return false;


            return SetAttributeValue(xmlNode, AttrName, Value);
        }

        /// <summary>
        /// Sets an attribute on the given node; Attributes.Append replaces an existing attribute
        /// with the same name, so repeated calls overwrite rather than duplicate.
        /// </summary>
        public bool SetAttributeValue(XmlNode myXmlNode, System.String AttrName, System.String Value)
        {
            XmlAttribute myXmlAttribute=null;

            if (!m_bFileLoaded)
                return false;

            if (myXmlNode == null)
                return false;


            // Name and value are first passed through Common.Parser.GoodString.
            AttrName = Common.Parser.GoodString(AttrName);
            Value = Common.Parser.GoodString(Value);

            myXmlAttribute = CreateAttributeNode(AttrName);
            myXmlAttribute.Value = Value;
            // The document node and other non-element nodes have no attribute collection, so this
            // is reported as an exception rather than as false.
            if (myXmlNode.Attributes == null)
            {
                throw new Exception("This is happening becuase you are most likely pointing to the document node instead of a child node.");
            }
            myXmlNode.Attributes.Append(myXmlAttribute);
            NeedToSave = true;
            return true;
        }
        public bool GetAttributeValue(XmlNode xmlNode, System.String AttrName, bool DefaultValue)
        {
            return Common.Parser.BooleanParser(GetAttributeValue(xmlNode, AttrName, DefaultValue.ToString()));
        }
        public int GetAttributeValue(XmlNode xmlNode, System.String AttrName, int DefaultValue)
        {
            return Common.Parser.Int32Parser(GetAttributeValue(xmlNode, AttrName, DefaultValue.ToString()));
        }
        /// <summary>
        /// Returns DefaultValue when nothing is loaded, the node is null, the name is null or
        /// empty, or the attribute is missing.
        /// </summary>
        public string GetAttributeValue(XmlNode xmlNode, System.String AttrName, string DefaultValue)
        {
            XmlNode myXmlNode=null;
            if (!m_bFileLoaded)
                return DefaultValue;

            if(xmlNode==null || AttrName==null || AttrName.Length==0)
                return DefaultValue;

            myXmlNode = xmlNode.Attributes.GetNamedItem(AttrName);
            if(myXmlNode==null)
                return DefaultValue;
            return myXmlNode.Value;

        }
        #endregion


        #region Get Value
        /// <summary>
        /// Looks the path up with ExtractXmlNode, which creates nothing, so a missing path does
        /// nothing.
        /// </summary>
        public void ClearXmlChildren(System.String strXPath)
        {
            ClearXmlChildren(ExtractXmlNode(strXPath));
        }
        /// <summary>
        /// Unlike the string overload, this builds the path with CreateXmlNode before clearing it.
        /// </summary>
        public void ClearXmlChildren(System.Xml.XmlNode xmlNode, System.String strXPath)
        {
            ClearXmlChildren(CreateXmlNode(xmlNode, strXPath));
        }
        public void ClearXmlChildren(System.Xml.XmlNode xmlNode)
        {
            if (xmlNode == null)
                return;
            // For an element, RemoveAll drops its attributes as well as its children.
            xmlNode.RemoveAll();
            NeedToSave = true;
        }
        #region Date Times
        /// <summary>
        /// The default is passed down as its Ticks string and again as the LongParser fallback; a
        /// missing node yields the default's tick count and so the same DateTime.
        /// </summary>
        public DateTime GetValue(System.Xml.XmlNode xmlNode, System.String strXPath, DateTime DefaultValue)
        {
            string strValue = GetValue(xmlNode, strXPath, DefaultValue.Ticks.ToString());
            return new DateTime(Common.Parser.LongParser(strValue, DefaultValue.Ticks));
        }
        public DateTime GetValue(System.String strXPath, DateTime DefaultValue)
        {
            return new DateTime(Common.Parser.LongParser(GetValue(strXPath, DefaultValue.Ticks.ToString()), DefaultValue.Ticks));
        }
        public DateTime GetValue(System.Xml.XmlNode xmlNode, DateTime DefaultValue)
        {
            return new DateTime(Common.Parser.LongParser(GetValue(xmlNode, DefaultValue.Ticks.ToString()), DefaultValue.Ticks));
        }
        #endregion
        /// <summary>
        /// Reads the text of xmlNode itself through an empty path.
        /// </summary>
        public string GetValue(System.Xml.XmlNode xmlNode, System.String DefaultValue)
        {
            return GetValue(xmlNode,"", DefaultValue);
        }
        public double GetValue(System.String strXPath, double DefaultValue)
        {
            return Common.Parser.DoubleParser(GetValue(strXPath, DefaultValue.ToString()));
        }
        public long GetValue(System.Xml.XmlNode xmlNode, System.String strXPath, long DefaultValue)
        {
            return Common.Parser.LongParser(GetValue(xmlNode, strXPath, DefaultValue.ToString()), DefaultValue);
        }
        public long GetValue(System.String strXPath, long DefaultValue)
        {
            return Common.Parser.LongParser(GetValue(strXPath, DefaultValue.ToString()), DefaultValue);
        }
        public int GetValue(System.Xml.XmlNode xmlNode, System.String strXPath, int DefaultValue)
        {
            return Common.Parser.Int32Parser(GetValue(xmlNode, strXPath, DefaultValue.ToString()), DefaultValue);
        }
        public int GetValue(System.String strXPath, int DefaultValue)
        {
            return Common.Parser.Int32Parser(GetValue(strXPath, DefaultValue.ToString()), DefaultValue);
        }
        public bool GetValue(System.Xml.XmlNode xmlNode, System.String strXPath, bool DefaultValue)
        {
            return Common.Parser.BooleanParser(GetValue(xmlNode, strXPath, DefaultValue.ToString()), DefaultValue);
        }
        public bool GetValue(System.String strXPath, bool DefaultValue)
        {
            return Common.Parser.BooleanParser(GetValue(strXPath, DefaultValue.ToString()), DefaultValue);
        }
        public string GetValue(System.String strXPath, System.String DefaultValue)
        {
            return GetValue(TopXmlNode, strXPath, DefaultValue);
        }

        /// <summary>
        /// A non-empty path is resolved read-only from xmlNode, or from TopXmlNode when xmlNode is
        /// null, and a missing node returns DefaultValue; an empty path reads xmlNode itself.
        /// </summary>
        public string GetValue(System.Xml.XmlNode xmlNode, System.String strXPath, System.String DefaultValue)
        {
            XmlNode myXmlNode = null;
            String strValue = "";
            if (!m_bFileLoaded)
                return DefaultValue;

            if (strXPath != null && strXPath.Length > 0)
            {
                myXmlNode = GetXmlNode(xmlNode, strXPath);
                if (myXmlNode == null)
                    return DefaultValue;
            }
            else
                myXmlNode = xmlNode;

            if (!GetValueVerify(myXmlNode, ref strValue))
                return DefaultValue;
            return strValue;
        }
        /// <summary>
        /// Succeeds only when the node's first child is CDATA or text, and returns just that one
        /// child, so &lt;a&gt;x&lt;b/&gt;y&lt;/a&gt; gives "x" and an element or whitespace node in
        /// first place gives false.
        /// </summary>
        public bool GetValueVerify(XmlNode myXmlNode, ref String strValue)
        {
            if (!m_bFileLoaded || myXmlNode == null || myXmlNode.FirstChild == null)
            {
                return false;
            }

            if (myXmlNode.FirstChild.NodeType == XmlNodeType.CDATA)
            {
                myXmlNode = myXmlNode.FirstChild;
                strValue = myXmlNode.Value;
            }
            else if(myXmlNode.FirstChild.NodeType == XmlNodeType.Text)
            {
                myXmlNode = myXmlNode.FirstChild;
                strValue = myXmlNode.Value;
            }

            else
            {
                return false;
            }



            return true;
        }
        #endregion

        #region XmlNodes
        /// <summary>
        /// Deleting a path that resolves to nothing returns true, because the single-node overload
        /// treats null as already gone.
        /// </summary>
        public bool DeleteXmlNode(System.String strXPath)
        {
            if (!m_bFileLoaded)
                return false;
            XmlNode children = GetXmlNode(strXPath);
            return DeleteXmlNode(children);
        }
        public bool DeleteXmlNode(System.Xml.XmlNode xmlNode, System.String strXPath)
        {
            if (!m_bFileLoaded)
                return false;
            XmlNode children = GetXmlNode(xmlNode, strXPath);
            return DeleteXmlNode(children);
        }
        /// <summary>
        /// Does not check the loaded flag. A null node counts as already deleted; a node without a
        /// parent, such as the document itself, cannot be removed and returns false.
        /// </summary>
        public bool DeleteXmlNode(System.Xml.XmlNode xmlNode)
        {
            if (xmlNode == null)
                return true;

            if (xmlNode.ParentNode == null)
                return false;

            xmlNode.ParentNode.RemoveChild(xmlNode);
            NeedToSave = true;
            return true;
        }
        public bool UpdateXml(System.String strXPath, string strXML)
        {
            return UpdateXml(TopXmlNode, strXPath, strXML);
        }
        /// <summary>
        /// Replaces the node at strXPath (or the start node itself when the path is empty) with an
        /// element parsed from strXML; the path must already exist, and parse or replace errors
        /// return false.
        /// </summary>
        public bool UpdateXml(System.Xml.XmlNode xmlNode, System.String strXPath, string strXML)
        {
            XmlNode node1, xNode;
            XmlDocument xTempDoc=null;

            if (!m_bFileLoaded)
                return false;

            xNode = GetXmlNode(xmlNode, strXPath);
            if (xNode == null)
                return false;

            //add xml
            try
            {
                xTempDoc = new XmlDocument();
                xTempDoc.XmlResolver = null;
                xTempDoc.LoadXml(strXML);
                // Only the temporary document's first child is imported, so strXML should begin
                // directly with the element; with a leading declaration or comment, that node is
                // the one used instead.
                node1 = m_xmlDocFile.ImportNode(xTempDoc.FirstChild, true);
                xNode.ParentNode.ReplaceChild(node1, xNode);
            }
            catch
            {
                return false;
            }

            NeedToSave = true;
            return true;
        }
        public String InsertXml(System.String strXPath, string strXML, bool bAfter)
        {
            return InsertXml(TopXmlNode, strXPath, strXML, bAfter);
        }
        /// <summary>
        /// Parses strXML and places its first node before or after the node at strXPath, returning
        /// the XPath of the inserted node from XmlHelper.CreateXPath, or null on any failure.
        /// </summary>
        public String InsertXml(System.Xml.XmlNode xmlNode, System.String strXPath, string strXML, bool bAfter)
        {
            XmlNode node1, xNode;
            bool bDelete = false;
            XmlDocument xTempDoc = null;

            if (!m_bFileLoaded)
                return null;

            if (strXPath != null && strXPath.Length > 0)
            {
                xNode = GetXmlNode(xmlNode, strXPath);
                if (xNode == null)
                {
                    // When the path is missing, it is created to serve as a temporary anchor and
                    // the anchor is removed after the insert. For "A/B" with neither present, A
                    // and B are both created and only B is deleted, so A remains.
                    bDelete = true;
                    xNode = CreateXmlNode(xmlNode, strXPath);
                }
            }
            else
                xNode = xmlNode;

            //add xml
            try
            {
                xTempDoc = new XmlDocument();
                xTempDoc.XmlResolver = null;
                xTempDoc.LoadXml(strXML);
                node1 = m_xmlDocFile.ImportNode(xTempDoc.FirstChild, true);
                if (bAfter)
                    xNode.ParentNode.InsertAfter(node1, xNode);
                else
                    xNode.ParentNode.InsertBefore(node1, xNode);

                if (bDelete)
                    this.DeleteXmlNode(xNode);

                NeedToSave = true;
            }
            catch
            {
                return null;
            }


            return XmlHelper.CreateXPath(node1);
        }
        public String PrependXml(System.String strXPath, string strXML)
        {
            return PrependXml(TopXmlNode, strXPath, strXML);
        }

        /// <summary>
        /// Parses strXML as a fragment that may hold several sibling nodes and places them, in
        /// their original order, ahead of the target's existing children; a missing path returns
        /// null instead of being created.
        /// </summary>
        public String PrependXml(System.Xml.XmlNode xmlNode, System.String strXPath, string strXML)
        {
            XmlNode node1, xNode, xFirst = null;
            XmlDocument xTempDoc = null;

            if (!m_bFileLoaded)
                return null;

            if (strXPath != null && strXPath.Length > 0)
            {
                xNode = GetXmlNode(xmlNode, strXPath);
                if (xNode == null)
                {
                    return null;
                }
            }
            else
                xNode = xmlNode;


            //add xml
            try
            {
                xTempDoc = new XmlDocument();
                xTempDoc.XmlResolver = null;
                // Wrapping in a TOP element lets a fragment with several top-level nodes parse as
                // one document.
                xTempDoc.LoadXml("<TOP>" + strXML + "</TOP>");
                node1 = m_xmlDocFile.ImportNode(xTempDoc.FirstChild, true);
                xFirst = node1.FirstChild;
                // Walks backwards because PrependChild moves each node out of node1, shrinking the
                // live ChildNodes list; for "<a/><b/>", b is prepended first and then a, giving a,
                // b, followed by the old children.
                for (int j = node1.ChildNodes.Count - 1; j >= 0; j--)
                {
                    XmlNode xNodeChild = (XmlNode)node1.ChildNodes[j];
                    xNode.PrependChild(xNodeChild);
                }



            }
            catch
            {
                return null;
            }

            NeedToSave = true;
            // After the loop node1 is emptied, so the first inserted node was kept beforehand.
            return XmlHelper.CreateXPath(xFirst, this.BaseName);
        }
        public String AppendXml(System.String strXPath, string strXML)
        {
            return AppendXml(TopXmlNode, strXPath, strXML);
        }
        /// <summary>
        /// Appends the first node parsed from strXML as the last child of the node at strXPath; a
        /// missing path returns null instead of being created.
        /// </summary>
        public String AppendXml(System.Xml.XmlNode xmlNode, System.String strXPath, string strXML)
        {
            XmlNode node1, xNode;
            XmlDocument xTempDoc = null;

            if (!m_bFileLoaded)
                return null;

            if (strXPath != null && strXPath.Length > 0)
            {
                xNode = GetXmlNode(xmlNode, strXPath);
                if (xNode == null)
                {
                    return null;
                }
            }
            else
                xNode = xmlNode;


            //add xml
            try
            {
                xTempDoc = new XmlDocument();
                xTempDoc.XmlResolver = null;
                xTempDoc.LoadXml(strXML);
                node1 = m_xmlDocFile.ImportNode(xTempDoc.FirstChild, true);
                xNode.AppendChild(node1);

                NeedToSave = true;
            }
            catch
            {
                return null;
            }


            return XmlHelper.CreateXPath(node1, this.BaseName);
        }
        /// <summary>
        /// Unlike most lookups here, a missing path raises an exception instead of returning null.
        /// </summary>
        public XmlNode InsertXmlNode(System.String strXPath, System.String strNodeName, bool bAfter)
        {
            XmlNode xmlNode = GetXmlNode(strXPath);
            if (xmlNode == null)
                throw new Exception("Could not find an XmlNode associated with xpath '" + strXPath + "'");
            return InsertXmlNode(xmlNode, strNodeName, bAfter);
        }
        /// <summary>
        /// Creates an empty element named strNodeName as a sibling of xmlNode. When xmlNode is the
        /// root element its parent is the document, which accepts only one element, so the insert
        /// throws.
        /// </summary>
        public XmlNode InsertXmlNode(System.Xml.XmlNode xmlNode, System.String strNodeName, bool bAfter)
        {
            if (!m_bFileLoaded)
                return null;

            if (xmlNode == null)
                return null;

            XmlNode xmlNewNode = null;
            XmlNode xmlParentNode = xmlNode.ParentNode;

            if (xmlParentNode == null)
                return null;

            xmlNewNode = this.m_xmlDocFile.CreateElement(strNodeName);
            if (bAfter)
            {
                xmlParentNode.InsertAfter(xmlNewNode, xmlNode);
            }
            else
            {
                xmlParentNode.InsertBefore(xmlNewNode, xmlNode);
            }

            return xmlNewNode;
        }
        /// <summary>
        /// The new element always becomes the first child: it is appended when there are no
        /// children and inserted before the first one otherwise.
        /// </summary>
        public XmlNode InsertXmlNodeAsChild(System.Xml.XmlNode xmlNode, System.String strNodeName)
        {
            if (!m_bFileLoaded)
                return null;

            if (xmlNode == null)
                return null;

            XmlNode xmlNewNode = null;

            xmlNewNode = this.m_xmlDocFile.CreateElement(strNodeName);
            if (!xmlNode.HasChildNodes)
            {
                xmlNode.AppendChild(xmlNewNode);
            }
            else
            {
                xmlNode.InsertBefore(xmlNewNode, xmlNode.FirstChild);
            }

            return xmlNewNode;
        }
        /// <summary>
        /// Detaches FromXmlNode through DeleteXmlNode, which also marks the document dirty, then
        /// re-inserts it before or after ToXmlNode under that node's parent.
        /// </summary>
        public bool MoveXmlNode(System.Xml.XmlNode FromXmlNode, System.Xml.XmlNode ToXmlNode, bool bAfter)
        {
            if (FromXmlNode == null || ToXmlNode == null || ToXmlNode.ParentNode==null)
                return false;

            this.DeleteXmlNode(FromXmlNode);
            if (bAfter)
            {
                ToXmlNode.ParentNode.InsertAfter(FromXmlNode, ToXmlNode);
            }
            else
            {
                ToXmlNode.ParentNode.InsertBefore(FromXmlNode, ToXmlNode);
            }
            return true;
        }

        public XmlNode GetXmlNode(System.String strXPath)
        {
            XmlNode elem = null;
            elem = TopXmlNode;
            return GetXmlNode(elem, strXPath);
        }

        /// <summary>
        /// Resolves a slash-separated path from xmlNode, or TopXmlNode when null, without creating
        /// anything. One leading and one trailing slash are trimmed, and each segment is matched
        /// against the current node's children; a missing segment or an XPath error returns null.
        /// </summary>
        public XmlNode GetXmlNode(System.Xml.XmlNode xmlNode, System.String strXPath)
        {
            XmlNode temp=null;
            XmlNode elem = null;
            elem = xmlNode;
            if (elem == null)
                elem = TopXmlNode;

            if (strXPath == null)
                return elem;

            if (strXPath.EndsWith("/"))
                strXPath = strXPath.Substring(0, strXPath.Length - 1);

            if (strXPath.StartsWith("/"))
                strXPath = strXPath.Substring(1, strXPath.Length - 1);

            // A path of just "/" or "" resolves to the start node.
            if (strXPath.Length == 0)
                return elem;


            String[] s = strXPath.Split('/');
            for (int j = 0; j < s.Length; j++)
            {
                try
                {
                    temp = GetSiblingNode(elem, s[j]);
                }
                catch
                {
                    return null;
                }
                if (temp != null)
                {
                    elem = temp;
                }
                else
                    return null;
            }

            return elem;
        }


        public XmlNode CreateNewXmlNode(System.String strXPath, System.String strNodeName)
        {
            return CreateNewXmlNode(TopXmlNode, strXPath, strNodeName);
        }
        /// <summary>
        /// Always appends a new element, even when one with the same name already exists under the
        /// path, so repeated calls produce siblings.
        /// </summary>
        public XmlNode CreateNewXmlNode(System.Xml.XmlNode xmlNode, System.String strXPath, System.String strNodeName)
        {
            XmlNode CurrNode = null;


            CurrNode = CreateXmlNode(xmlNode, strXPath);
            CurrNode = CurrNode.AppendChild(m_xmlDocFile.CreateElement(strNodeName));

            return CurrNode;
        }
        public String CreateNewXmlNode_XPath(System.String strXPath, System.String strNodeName)
        {
            return CreateNewXmlNode_XPath(TopXmlNode, strXPath, strNodeName);
        }
        /// <summary>
        /// Creates the node as CreateNewXmlNode does and returns its XPath from
        /// XmlHelper.CreateXPath.
        /// </summary>
        public String CreateNewXmlNode_XPath(System.Xml.XmlNode xmlNode, System.String strXPath, System.String strNodeName)
        {
            XmlNode node = null;

            node = CreateNewXmlNode(xmlNode, strXPath, strNodeName);
            return XmlHelper.CreateXPath(node);
        }


        public XmlNode CreateXmlNode(System.String strXPath)
        {
            return CreateXmlNode(TopXmlNode, strXPath);
        }
        /// <summary>
        /// Walks the path like GetXmlNode, but creates every missing element and returns the last
        /// one. Bracket indexes are zero-based: "Item[2]" under a node holding one Item finds
        /// Item[0], appends Item[1] and Item[2], and returns the third Item. Empty segments keep
        /// the current node, and a null path becomes whatever GoodString returns.
        /// </summary>
        public XmlNode CreateXmlNode(System.Xml.XmlNode xmlNode, System.String strXPath)
        {
            XmlNode CurrNode = null;
            if (xmlNode == null)
                throw new System.ArgumentNullException("xmlNode");

            strXPath = Common.Parser.GoodString(strXPath);

            String[] s = strXPath.Split('/');
            for (int j = 0; j < s.Length; j++)
            {
                if (s[j].Length > 0)    //eat a non-root redundant '/'
                    CurrNode = GetSiblingNode(xmlNode, s[j]);
                else
                    CurrNode = xmlNode;

                // Segment not found: CurrNode now holds the parent, and xmlNode is reused below as
                // the cursor over the name[k] siblings.
                if (CurrNode == null)
                {
                    CurrNode = xmlNode;

                    int nFind = 0;
                    if (s[j].EndsWith("]"))
                    {
                        // A trailing index is split off, so s[j] keeps only the element name for
                        // CreateElement; without an index nFind stays 0 and only name[0] is
                        // ensured.
                        nFind = Common.Parser.Int32Parser(Common.Parser.GetBetween(0, s[j], "[", "]"), 0);
                        s[j] = Common.Parser.GetBetween(0, s[j], null, "[");
                    }

                    for (int k = 0; k <= nFind; k++)
                    {
                        xmlNode = GetSiblingNode(CurrNode, s[j] + "[" + k + "]");
                        if (xmlNode == null)
                        {
                            // Each missing element is appended under the same parent, so repeated
                            // names become siblings.
                            xmlNode = CurrNode.AppendChild(m_xmlDocFile.CreateElement(s[j]));
                        }
                    }
                    NeedToSave = true;
                }
                else
                    xmlNode = CurrNode;

            }

            return xmlNode;
        }





        public String CreateXmlXPath(System.String strXPath)
        {
            return CreateXmlXPath(TopXmlNode, strXPath);
        }
        /// <summary>
        /// The start path is also built when missing, and then strXPath is created beneath it.
        /// </summary>
        public String CreateXmlXPath(System.String strStartXPath, System.String strXPath)
        {
            XmlNode xmlNode = this.CreateXmlNode(strStartXPath);
            return CreateXmlXPath(xmlNode, strXPath);
        }
        public String CreateXmlXPath(System.Xml.XmlNode xmlNode, System.String strXPath)
        {
            XmlNode node = null;

            node = CreateXmlNode(xmlNode, strXPath);
            if (node == null)
                node = CreateXmlNode(xmlNode, strXPath);
            return XmlHelper.CreateXPath(node);
        }


        /// <summary>
        /// Returns a child of xmlNode matching one path segment. Without a trailing "]" the segment
        /// is run as an XPath via SelectSingleNode, giving the first match. With one, the name and
        /// a zero-based index are split apart and the index selects from SelectNodes(name), giving
        /// null when it is past the end. Invalid XPath throws to the caller.
        /// </summary>
        private XmlNode GetSiblingNode(XmlNode xmlNode, String SiblingName)
        {
            int childIdx;
            string childName;
            XmlNodeList childList;
            XmlNode ChildNode = null;

            if (!SiblingName.EndsWith("]"))
            {
                ChildNode = xmlNode.SelectSingleNode(SiblingName);
            }
            else
            {
                childIdx = Common.Parser.Int32Parser(Common.Parser.GetBetween(0, SiblingName, "[", "]"), 0);
                childName = Common.Parser.GetBetween(0, SiblingName, null, "[");

                childList = xmlNode.SelectNodes(childName);

                ChildNode = childList[childIdx];
            }
            return ChildNode;
        }

        /// <summary>
        /// Returns null when the path is missing and "" when reading OuterXml throws.
        /// </summary>
        public String ExtractOuterXml(String strXPath)
        {
            XmlNode pNode = this.GetXmlNode(strXPath);
            if (pNode == null)
                return null;
            try
            {
                return pNode.OuterXml;
            }
            catch
            {
                return "";
            }
        }

        public XmlNode GetNthNode_XmlNode(System.String strXPath, System.String strNodeName, int N)
        {
            return GetNthNode_XmlNode(TopXmlNode, strXPath, strNodeName, N);
        }
        /// <summary>
        /// Resolves strXPath with GetXmlNode and returns the zero-based Nth child matching
        /// strNodeName, or null when there are N or fewer matches, the path is missing or the name
        /// is not valid XPath.
        /// </summary>
        public XmlNode GetNthNode_XmlNode(System.Xml.XmlNode xmlNode, System.String strXPath, System.String strNodeName, int N)
        {
            XmlNodeList children;
            XmlNode element = null;

            if (xmlNode == null)
                return null;

            strXPath = Common.Parser.GoodString(strXPath);

            if (strXPath.EndsWith("/"))
                strXPath = strXPath.Substring(0, strXPath.Length - 1);

            try
            {
                element = this.GetXmlNode(xmlNode, strXPath);

                children = element.SelectNodes(strNodeName);
            }
            catch
            {
                return null;
            }
            if (children.Count <= N)
            {
                return null;
            }

            element = children[N];

            return element;

        }
        public String GetNthNode_XPath(System.String strXPath, System.String strNodeName, int N)
        {
            return GetNthNode_XPath(strXPath, strNodeName, N, this.BaseName);
        }
        /// <summary>
        /// strStopper is passed through to XmlHelper.CreateXPath.
        /// </summary>
        public String GetNthNode_XPath(System.String strXPath, System.String strNodeName, int N, System.String strStopper)
        {
            XmlNode elem = GetNthNode_XmlNode(strXPath, strNodeName, N);
            if (elem == null)
                return null;

            String xpath = XmlHelper.CreateXPath(elem, strStopper);
            return xpath;
        }

        /// <summary>
        /// This finds the last node in the selection specified by the xpath
        /// </summary>
        /// <param name="strXPath">The xpath to select.</param>
        /// <returns></returns>
        public XmlNode GetLastNode_XmlNode(System.String strXPath)
        {
            XmlNodeList children;
            XmlNode element = null;
            try
            {
                // The expression is evaluated as plain XPath from TopXmlNode, not through the
                // segment walker, so brackets here are standard one-based XPath positions; no
                // match or an invalid expression returns null.
                children= this.TopXmlNode.SelectNodes(strXPath);
                element = children[children.Count-1];
            }
            catch
            {
                return null;
            }
            return element;

        }

        /// <summary>
        /// This finds the last node in the selection specified by the xpath, 
        /// and find the shortest xpath up to the strStopper tag name.  i.e.
        /// GetLastNode_XPath("./EOF/Signals/Signal/Method/PostState", "./Common/Signals/Signal/"); 
        ///     might return, "./Common/Signals/Signal[5]/Method[0]/PostState[2]"
        ///     
        /// </summary>
        /// <param name="strXPath">Xpath that selects the nodes</param>
        /// <param name="strStopper">Stops when elements are the same STARTING at this exact TAG NAME</param>
        /// <returns></returns>
        public String GetLastNode_XPath(System.String strXPath,  System.String strStopper)
        {
            XmlNode elem = GetLastNode_XmlNode(strXPath);
            String xpath = XmlHelper.CreateXPath(elem, strStopper);
            return xpath;
        }

        public int GetTotalNode_XPath(System.String strXPath)
        {
            return GetTotalNode_XPath(TopXmlNode, strXPath);
        }

        /// <summary>
        /// Counts matches of a plain XPath expression from xmlNode; an invalid expression or a null
        /// node gives 0.
        /// </summary>
        public int GetTotalNode_XPath(System.Xml.XmlNode xmlNode, System.String strXPath)
        {
            strXPath = Common.Parser.GoodString(strXPath);

            if (strXPath.EndsWith("/"))
                strXPath = strXPath.Substring(0, strXPath.Length - 1);

            try
            {
                XmlNodeList children = xmlNode.SelectNodes(strXPath);

                return children.Count;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Read-only lookup from TopXmlNode; a trailing slash is trimmed only when the path is
        /// longer than one character, so "/" still reaches GetXmlNode, which treats it as the root.
        /// </summary>
        public XmlNode ExtractXmlNode(System.String strXPath)
        {
            XmlNode CurrNode = null;
            if (!m_bFileLoaded || strXPath == null || strXPath.Length == 0)
                return null;

            strXPath = Common.Parser.GoodString(strXPath);

            if (strXPath.Length > 1 && strXPath.EndsWith("/"))
                strXPath = strXPath.Substring(0, strXPath.Length - 1);
            try
            {
                CurrNode = GetXmlNode(strXPath);
            }
            catch
            {
                return null;
            }

            if (CurrNode != null)
                return CurrNode;

            return null;
        }
        #endregion

        #region CreateXmlNode Helpers
        /// <summary>
        /// Builds a detached element that already holds an empty CDATA child, ready for SetValue to
        /// fill.
        /// </summary>
        private XmlNode CreateCDataNode(System.String NodeName)
        {
            XmlNode myXmlNode = m_xmlDocFile.CreateElement(NodeName);
            this.AppendCData(myXmlNode);
            return myXmlNode;
        }
        private XmlAttribute CreateAttributeNode(System.String AttributeName)
        {
            // The attribute is created with no namespace.
            return (XmlAttribute)m_xmlDocFile.CreateNode(XmlNodeType.Attribute, AttributeName, null);
        }
        /// <summary>
        /// Returns the new CDATA section rather than the parent, so SetValue can assign the text to
        /// it directly.
        /// </summary>
        private XmlNode AppendCData(XmlNode xmlNode)
        {
            return xmlNode.AppendChild(m_xmlDocFile.CreateCDataSection(""));
        }

        #endregion
    }
}
