/*
 * Groups a BrowserMgr and a ScriptMgr reference in public fields that callers assign.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Xml.XPath;

namespace WebAutomationReferences
{
    public class GlobalRefs
    {
        public BrowserMgr g_BrowserMgr = null;
        public ScriptMgr g_ScriptMgr = null;

        /// <summary>
        /// Sets nothing, so both fields stay null until a caller assigns them.
        /// </summary>
        public GlobalRefs()
        {

        }
    }
}
