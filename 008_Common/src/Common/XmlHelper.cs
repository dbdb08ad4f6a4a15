/*
 * Builds a position-based path string for an XML node and escapes or restores text for XML
 * storage. CreateXPath walks up from a node through its parents, putting each element name in
 * front of the path and adding a sibling index when earlier siblings share that name. It can stop
 * at an ancestor named in a stopper path. RevertXmlSafeStr undoes the replacements made by
 * XmlSafeStr.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Common;

namespace Common
{
	public class XmlHelper
	{
        public static string CreateXPath(XmlNode xmlNode) {
            return CreateXPath(xmlNode, null);
        }

        public static string CreateXPath (XmlNode xmlNode, string strStopperXPath) 
        {
            int i=0;

            string strXPath = "";

            strStopperXPath = Parser.GoodString(strStopperXPath);

            // A stopper containing a slash after its first character is cut down to one name.
            // Parser.GetBetween takes that name from around the second-to-last slash, and any
            // "[..]" predicate is dropped. The walk then stops at an ancestor with that name.
            if (strStopperXPath.IndexOf ("/") > 0) {
                int g = strStopperXPath.LastIndexOf ("/");
                // The length arithmetic reduces to g, so this searches only the text before the
                // last slash.
                int x = strStopperXPath.Substring(0, strStopperXPath.Length - (strStopperXPath.Length - g)).LastIndexOf ("/");
                string z;

                if (x<0) {
                    z = Parser.GetBetween(0, strStopperXPath, "", "/");
                } else {
                    z = Parser.GetBetween(x, strStopperXPath, "/", "/");
                }
                if (z.IndexOf ("[")>0)
                    z = z.Substring(0, z.IndexOf ("["));
                strStopperXPath = z;
            }

            // A node whose grandparent is null is the document element, so the root element never
            // appears in the path. The stopper name is compared case-insensitively.
            while (xmlNode != null
                && xmlNode.ParentNode != null
                && xmlNode.ParentNode.ParentNode != null
                && xmlNode.Name.ToLower() != strStopperXPath.ToLower()) 
            {
                string strSelf = xmlNode.Name;
                XmlNode z = xmlNode;

                i = 0;
                // Earlier siblings with the same name are counted case-insensitively. The index is
                // zero-based: the first "item" gets no suffix and the second becomes "item[1]".
                while ((z = z.PreviousSibling) != null) 
                {
                    if (xmlNode.Name.ToLower() == z.Name.ToLower()) {
                        i++;
                    }
                }

                if (i>0) {
                    strSelf = strSelf + "[" + i + "]";
                }

                if (strXPath!="") {
                    strXPath = strSelf + "/" + strXPath;
                } else {
                    strXPath = strSelf;
                }

                xmlNode = xmlNode.ParentNode;
            }

            return strXPath;
        }

		public static string XmlSafeStr (string str) {
			if(str == null || str.Length == 0) return str;

			// Intercambia los caracteres <, >, etc... por &lt;, &gt;, etc..
			str = str.Replace("&", "&amp;");
			str = str.Replace("<", "&lt;");
			str = str.Replace(">", "&gt;");
			str = str.Replace("'", "&apos;");
			str = str.Replace("\"", "&quot;");
			// Colons and CRLF pairs become tilde markers rather than entities.
			str = str.Replace(":", "~colon~");
            str = str.Replace("\r\n", "~newline~");

			return str;
		}

		public static string RevertXmlSafeStr (string str) {
			if(str == null || str.Length == 0) return str;

			// Intercambia los caracteres &lt;, &gt;, etc... por <, >, etc..
			str = str.Replace("&lt;", "<");
			str = str.Replace("&gt;", ">");
			str = str.Replace("&apos;", "'");
			str = str.Replace("&quot;", "\"");
			
			// Se ha de poner al final para que no genere problemas al
			// tratar los &amp;
			str = str.Replace("&amp;", "&");
			str = str.Replace ("~colon~", ":");
            str = str.Replace ("~newline~", "\r\n");
			return str;
		}
	}
}
