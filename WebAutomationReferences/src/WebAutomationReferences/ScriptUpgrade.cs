using System;
using System.Windows.Forms;
using Product;
using Common;

namespace WebAutomationReferences
{
    
    /// <summary>
    /// This class is responsible for keeping scripts compatible when a new version is released with script changes.
    /// <para></para>
    /// ScriptUpgrade will automatically save a backup, read the Script Xml document, analyse the version of the script and attemp to upgrade it if it's
    /// of a previous version that has script changes in it. 
    /// </summary>
    public class ScriptUpgrade
    {
        private bool m_AutoUpdateScriptlets = false;
        private ScriptMgr m_FromScriptMgr = new ScriptMgr();
        private ScriptMgr m_ToScriptMgr = new ScriptMgr();
        private String m_ToFile = "";
        
        /// <summary>
        /// Constructor
        /// </summary>
        public ScriptUpgrade()
        {
            Clear();
        }
        
        /// <summary>
        /// Clears the script upgrade to run another upgrade
        /// </summary>
        public void Clear()
        {
            m_AutoUpdateScriptlets = false;
        }
        
        /// <summary>
        /// Checks to see if script will need to be upgraded
        /// </summary>
        /// <param name="scriptMgr"></param>
        /// <returns></returns>
        public bool DoesScriptNeedUpgrading(ScriptMgr scriptMgr)
        {
            bool bResult = false;

            // Need to check for version of script running and determine if it
            // needs to be upgraded
            if (scriptMgr.AppVersion < 2.0)
                bResult = true;

            return bResult;
        }
        
        /// <summary>
        /// Performs a backup of the script and all of its scriptlets and upgrades the script to the current format.
        /// </summary>
        /// <param name="scriptMgr">contains the script to update</param>
        /// <returns></returns>
        public bool UpdateScript(ScriptMgr scriptMgr)
        {

            // Ask if script should be upgraded.
#if (!DEBUG)
            if (!m_AutoUpdateScriptlets &&
                DialogResult.No == MessageBox.Show("Script '" + scriptMgr.Filename + "' must be converted to the format used by this version of Ixmerio Functional Tester.\r\n\r\nIf you choose to convert this script, all of its scriptlets will be converted as well. Once a script or any of its scriptlets has been converted, it can no longer be edited or ran in previous versions of Functional Tester. If you choose to convert the script, a backup will be created in the backup directory. If you choose not to convert this script, it will be closed.\r\n\r\nWARNING: Script conversion is not guaranteed to be 100% perfect due to an infinite amount of user’s cases.\r\n\r\n Convert the script and all of its scriptlets?", "Ixmerio Functional Tester", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                return false;
            else if (System.IO.Path.GetDirectoryName(scriptMgr.Filename) + "\\" == Product.ProductInformation.PATH_BackupPath)
            {
                MessageBox.Show("Script '" + scriptMgr.Filename + "' is within the backup directory and can not be upgraded from this location. Copy or move the file to another directory and try opening it again.", "Ixmerio Functional Tester", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
#endif

            m_AutoUpdateScriptlets = true;

            // First backup the script
            
            Common.Common.CreateDirectory(Product.ProductInformation.PATH_BackupPath);
            try
            {
                System.IO.File.Copy(scriptMgr.Filename, Product.ProductInformation.PATH_BackupPath + Common.Common.JustFilename(scriptMgr.Filename, true), true);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Had a problem creating the backup script '" + Product.ProductInformation.PATH_BackupPath + Common.Common.JustFilename(scriptMgr.Filename, true) + "'.\r\n\r\nERROR: " + ex.ToString() + "\r\n\r\nCanceling conversion and closing script.", "Ixmerio Functional Tester", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Now upgrade to the new version.
            if (false == ConvertScriptFile(scriptMgr.Filename, scriptMgr.Filename))
            {
                MessageBox.Show("Had a problem converting the script.\r\n\r\nTo fix this you can recreate the script from scratch using the new version. Or if you have purchased the product already or are planning to, you can send the script '"
                    + Product.ProductInformation.PATH_BackupPath + Common.Common.JustFilename(scriptMgr.Filename, true)
                    + "' to support@vendor.example and we will try our best to convert it for you.\r\n\r\nClosing script due to error.", "Ixmerio Functional Tester", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts a Script file from a previous version to a new format required by the new cersion
        /// </summary>
        /// <param name="FromFilename"></param>
        /// <param name="ToFilename"></param>
        /// <returns></returns>
        private bool ConvertScriptFile(String FromFilename, String ToFilename)
        {
            bool bSuccess = true;

            try
            {
                //
                // Load up source file. If not there then return false
                //
                if (false == System.IO.File.Exists(FromFilename))
                    return false;
                System.IO.StreamReader objStreamReader = System.IO.File.OpenText(FromFilename);
                m_ToFile = objStreamReader.ReadToEnd();
                objStreamReader.Close();

                // Upgrade to Version 200
                if (m_FromScriptMgr.AppVersion < 2.0)
                    bSuccess = UpgradeToVersion200();

                // Check for success, then write to destination file.
                if (bSuccess)
                {
                    System.IO.StreamWriter objStreamWriter = System.IO.File.CreateText(ToFilename);
                    objStreamWriter.Write(m_ToFile);
                    objStreamWriter.Close();

                    // NOW load script, so we can save it, to clean it up.
                    if (false == m_ToScriptMgr.LoadScript(ToFilename))
                        bSuccess = false;
                    else
                    {
                        // Convert all script variable to new type
                        for (int i = 0; i < m_ToScriptMgr.ScriptVarArray.Count; i++)
                        {
                            m_ToScriptMgr.ScriptVarArray[i].Name = m_ToScriptMgr.ScriptVarArray[i].VariableName;
                            m_ToScriptMgr.ScriptVarArray[i].VariableName = "";
                            m_ToScriptMgr.ScriptVarArray[i].RefreshXmlValues();
                        }
                        m_ToScriptMgr.SaveScriptAs(ToFilename);
                    }
                }
            }
            catch (Exception)
            {
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// Upgrades lines when the script is a version of 200
        /// </summary>
        /// <returns></returns>
        private bool UpgradeToVersion200()
        {
            String buffer;
            String strValue;
            String strResult = "";
            String strTestFile = m_ToFile;
            String[] nextLine = strTestFile.Split('\n');
            for (int i = 0; i < nextLine.Length; i++)
            {
                buffer = nextLine[i].Replace("\r", "");

                // if Functions WaitOnBrowser and WaitOnBrowserUntil where missing the RetryCount parameter.
                if (buffer.IndexOf("<Function FunctionName=\"WaitOnBrowser\"") >= 0
                    || buffer.IndexOf("<Function FunctionName=\"WaitOnBrowserUntil\"") >= 0)
                {
                    // need remove 1 line after this and add it before the Action line
                    if (nextLine[i + 1].IndexOf("<Parm Type=\"WebAutomationReferences.ValueStruct\" ObjectType=\"System.String\"><![CDATA[") > 0)
                    {
                        // get value of String
                        strValue = Parser.GetBetween(0, nextLine[i + 1], "<![CDATA[", "]]>");

                        // convert the string to a number
                        if (Parser.Int32Parser(strValue, -1) >= 0)
                        {
                            // add in new property to this line
                            buffer += "\r\n" + "<Parm Type=\"WebAutomationReferences.ValueStruct\" objType=\"WebAutomationReferences.ValueStruct\" FormatType=\"WebAutomationReferences.ValueStruct\" Name=\"nRetryCount\">\r\n  <ValueStruct Type=\"System.Int32\" objType=\"System.Int32\" FormatType=\"System.Int32\"><![CDATA[" + strValue + "]]></ValueStruct>\r\n</Parm>\r\n";

                            // skip the old line
                            i++;
                        }
                    }
                }
                else
                {
                    if (buffer.IndexOf("ObjectType") >= 0)
                        buffer = buffer.Replace("ObjectType", "objType");
                    if (buffer.IndexOf("Special=\"Store\"") >= 0)
                        buffer = buffer.Replace("VariableName", "Name");
                }

                strResult += buffer + "\r\n";
            }

            m_ToFile = strResult;
            return true;
        }
    }
}
