/*
 * Builds a relative XPath for an XML node and escapes text for XML. CreateXPath walks from the
 * node up through its parents, giving each step a 1-based position among same-named earlier
 * siblings, and stops before the document element or at a node named like the stopper. XmlSafeStr
 * and RevertXmlSafeStr undo each other, also hiding colons and CRLF pairs behind tokens.
 */
using System;
using System.Xml;

namespace ElroLor
{
	public class XmlHelper
	{
		public static string CreateXPath(XmlNode xmlNode)
		{
			return CreateXPath(xmlNode,null);
		}

		public static string CreateXPath(XmlNode xmlNode,string strStopperXPath)
		{
			string sReturn = "";
			int nIndex = 0;

			strStopperXPath = Parser.GoodString(strStopperXPath);
			if(strStopperXPath.IndexOf("/") > 0)
			{
				string strStopper;
				int nLastSplash = strStopperXPath.LastIndexOf("/");
				// Reduces the stopper XPath to its second-to-last step without a predicate:
				// "a/b[2]/c" gives "b", "a/b" gives "a".
				int nSecondToLastSplash = strStopperXPath.Substring(0,strStopperXPath.Length - (strStopperXPath.Length-nLastSplash) ).LastIndexOf("/");
				if(nSecondToLastSplash < 0)
					strStopper = Parser.GetBetween(0,strStopperXPath,"","/");
				else
					strStopper = Parser.GetBetween(nSecondToLastSplash,strStopperXPath,"/","/");
				if(strStopper.IndexOf("[") > 0)
				{
					strStopper = strStopper.Substring(0,strStopper.IndexOf("["));
				}
				strStopperXPath = strStopper;
			}

			// The grandparent test stops below the document, so the root element never appears;
			// names compare case-insensitively.
			for (;xmlNode != null && xmlNode.ParentNode != null && xmlNode.ParentNode.ParentNode != null  && xmlNode.Name.ToLower() != strStopperXPath.ToLower(); xmlNode = xmlNode.ParentNode)
			{
				string name = xmlNode.Name;
				XmlNode xmlNode2 = xmlNode;
				nIndex = 1;
				// nIndex starts at 1, so every step gets a predicate: the second <b> child among
				// its siblings becomes "b[2]".
				while ((xmlNode2 = xmlNode2.PreviousSibling) != null)
					if (xmlNode.Name.ToLower() == xmlNode2.Name.ToLower())
						nIndex++;

				if (nIndex > 0)
					name = name + "[" + nIndex + "]";
				if (sReturn != "")
					sReturn = name + "/" + sReturn;
				else
					sReturn = name;
			}
			return sReturn;		
		}

		public static string XmlSafeStr(string str)
		{
			if(str == null || str.Length == 0)
				return str;

			// "&" is escaped first so the ampersands of the entities added next are not escaped
			// again.
			str = str.Replace("&","&amp;");
			str = str.Replace("<","&lt;");
			str = str.Replace(">","&gt;");
			str = str.Replace("'","&apos;");
			str = str.Replace("\"","&quot;");

			// Colons and CRLF pairs become tokens; a lone "\n" is left as is.
			str = str.Replace(":","~colon~");
			str = str.Replace("\r\n","~newline~");

			return str;
		}

		public static string RevertXmlSafeStr(string str)
		{
			if(str == null || str.Length == 0)
				return str;

			str = str.Replace("&lt;","<");
			str = str.Replace("&gt;",">");
			str = str.Replace("&apos;","'");
			str = str.Replace("&quot;","\"");
			// "&amp;" is reverted last so text such as "&amp;lt;" becomes "&lt;" rather than "<".
			str = str.Replace("&amp;","&");

			// Tokens are restored after the entities; any "~colon~" or "~newline~" already in the
			// text also turns into ":" or CRLF.
			str = str.Replace("~colon~",":");
			str = str.Replace("~newline~","\r\n");
			return str;
		}
	}
}
