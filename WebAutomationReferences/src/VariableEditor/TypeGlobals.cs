/*
 * Stores a BASE struct's Xml text under the HtmlElementStruct path beneath a given node through
 * XmlMgr; the XPath overload looks up that node first and hands off to the node overload.
 */
using System.Windows.Forms;
using System.Xml;

using XmlMgr;

using Common;


namespace VariableEditor
{
	/// <summary>
	/// Summary description for TypeGlobals.
	/// </summary>
	public class TypeGlobals
	{
		static public void SetBaseStructXml(XmlMgr.XmlMgr xmlMgr, string strXPath, WebAutomationReferences.HtmlElementStruct.BASE myBaseStruct)
		{
			SetBaseStructXml(xmlMgr, xmlMgr.GetXmlNode(strXPath), myBaseStruct);
		}
		static public void SetBaseStructXml(XmlMgr.XmlMgr xmlMgr, XmlNode myXmlNode, WebAutomationReferences.HtmlElementStruct.BASE myBaseStruct)
		{
			string strXml = "";
			string strXPath = "";
		
			strXPath = xmlMgr.CreateXmlXPath(myXmlNode, "HtmlElementStruct");

			// A null struct passes null to UpdateXml, not text.
			strXml = null;
			if(myBaseStruct != null)
				strXml = myBaseStruct.Xml;

			xmlMgr.UpdateXml(strXPath, strXml);
		}
	}
}
