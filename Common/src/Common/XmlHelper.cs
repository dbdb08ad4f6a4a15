/*
 * CreateXPath builds a slash-separated chain of element names from a node up toward the document.
 * Same-named siblings get an index, and the walk can stop at an ancestor named after a stopper
 * path. XmlSafeStr and RevertXmlSafeStr are inverse substitutions. They escape XML markup
 * characters as entities and replace colons and CRLF with tilde markers.
 */
using System;
using System.Xml;

namespace Common
{
	public class XmlHelper
	{
		public static string CreateXPath(XmlNode xmlNode)
		{
            return CreateXPath(xmlNode, null);
		}

		public static string CreateXPath(XmlNode xmlNode, string strStopperXPath)
		{
			int nCount = 0;
			string strXPath;
			XmlNode xLeftNode;
			string strReturnXPath = "";

			strStopperXPath = Parser.GoodString(strStopperXPath);
			// A stopper containing '/' is reduced to its second-to-last segment, with any [n]
			// removed. For "x/item[2]/y", the last '/' is at 9, the one before it at 1, GetBetween
			// gives "item[2]", and the stopper becomes "item". For "a/b", no earlier '/' exists,
			// so GetBetween with "" as the first marker gives "a".
			if (strStopperXPath.IndexOf("/") > 0)
			{
				string strNewStopper;
				int nSuperLastIndexOfDot = strStopperXPath.LastIndexOf("/");
				int nLastIndexOfDot = ( strStopperXPath.Substring(0, strStopperXPath.Length-(strStopperXPath.Length-nSuperLastIndexOfDot)) ).LastIndexOf("/");

				if (nLastIndexOfDot < 0)
                    strNewStopper = Parser.GetBetween(0, strStopperXPath, "", "/");
				else
					strNewStopper = Parser.GetBetween(nLastIndexOfDot, strStopperXPath, "/", "/");

				if (strNewStopper.IndexOf("[") > 0)
					strNewStopper = strNewStopper.Substring(0, strNewStopper.IndexOf("["));

				strStopperXPath = strNewStopper;
			}

			// The walk stops below the root element, because the root's parent is the document,
			// which has no parent. It also stops at a node named like the stopper, ignoring case.
			// Neither of those nodes is included.
			while (xmlNode != null && xmlNode.ParentNode!=null && xmlNode.ParentNode.ParentNode!=null && xmlNode.Name.ToLower() != strStopperXPath.ToLower())
			{
				strXPath = xmlNode.Name;
				xLeftNode = xmlNode;
				nCount = 0;
				// Earlier siblings with the same name are counted, so the first has no index and
				// the second gets [1]. For <r><a/><a><b/></a></r>, starting at b gives "a[1]/b".
				while ((xLeftNode = xLeftNode.PreviousSibling) != null)
				{
					if (xmlNode.Name.ToLower() == xLeftNode.Name.ToLower())
						nCount++;
				}
				
				if (nCount > 0) 
					strXPath += "[" + nCount + "]";

				if (strReturnXPath != "") 
					strReturnXPath =  strXPath + "/" + strReturnXPath;
				else
					strReturnXPath = strXPath;

				xmlNode = xmlNode.ParentNode;
			}

			return strReturnXPath;
		}

		/// <summary>
		/// this will allow us to do some encoding into driver file
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string XmlSafeStr(String str)
		{
			if (str == null || str.Length == 0) return str;

			// & is escaped first so that the & of the later entities is not escaped again.
			str = str.Replace("&", "&amp;");
			str = str.Replace("<", "&lt;");
			str = str.Replace(">", "&gt;");
			str = str.Replace("'", "&apos;");
			str = str.Replace("\"", "&quot;");
			// Colons and CRLF pairs become tilde markers. A lone \r or \n is left unchanged.
			str = str.Replace(":", "~colon~");
			str = str.Replace("\r\n", "~newline~");
			

			return str;
		}

		public static string RevertXmlSafeStr(String str)
		{
			if (str == null || str.Length == 0) return str;

			str = str.Replace("&lt;", "<");
			str = str.Replace("&gt;", ">");
			str = str.Replace("&apos;", "'");
			str = str.Replace("&quot;", "\"");
			// &amp; is decoded last, so text encoded as "&amp;lt;" comes back as "&lt;" and not as
			// "<".
			str = str.Replace("&amp;", "&");
			str = str.Replace("~colon~", ":");
			str = str.Replace("~newline~", "\r\n");
			

			return str;
		}
	}
}
