/*
 * Tests load scripts written as XML into fresh temp folders, navigate and edit them through
 * ScriptMgr, save them, and reload them to check what reached the file. Other tests cover the
 * variable lists and their events, the upgrade of old scripts with a backup, scriptlet parameters
 * stored in the calling script, BrowserMgr events and the types collection. The static constructor
 * fills Globals' type list once, before any test in the class runs.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;
using WebAutomationReferences;

namespace FunctionalTester.Tests
{
    /// <summary>The script model: ScriptMgr, its variable lists, ScriptUpgrade and the types collection.</summary>
    [Collection("WinForms")]
    public class ScriptMgrTests
    {
        static ScriptMgrTests()
        {
            Globals.LoadAllTypes();
        }

        static string TempDir()
        {
            // The "N" format gives 32 hex digits without hyphens, so every call returns a new,
            // empty folder. The folders are not deleted.
            string dir = Path.Combine(Path.GetTempPath(), "ft-script-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        static string WriteScript(string dir, string name, string xml)
        {
            string file = Path.Combine(dir, name);
            File.WriteAllText(file, xml);
            return file;
        }

        /// <summary>
        /// A script with a CDATA title holding markup, version 2.27, one String parameter, one
        /// Int32 global set to 5, and one section holding one action.
        /// </summary>
        const string Script =
            "<Script>" +
            "<Title><![CDATA[<Font Style=\"Title\">Login script</Font>]]></Title>" +
            "<ApplicationVersion>2.27</ApplicationVersion>" +
            "<Parameters><Parm Type=\"System.String\" VariableName=\"user\"></Parm></Parameters>" +
            "<Globals><Variable Type=\"System.Int32\" Name=\"count\"><![CDATA[5]]></Variable></Globals>" +
            "<Section><Title>First section</Title>" +
            "<Action><Title>Click login</Title></Action>" +
            "</Section>" +
            "</Script>";

        [Fact]
        public void LoadsReadsEditsSavesAndReloadsAScript()
        {
            string dir = TempDir();
            var mgr = new ScriptMgr();
            Assert.True(mgr.LoadScript(WriteScript(dir, "login.nscr", Script)));
            // ScriptName is the file name without its extension: "login.nscr" gives "login".
            Assert.Equal("login", mgr.ScriptName);
            Assert.Equal(2.27, mgr.AppVersion);
            // A freshly loaded script is not marked as changed.
            Assert.False(mgr.NeedToSave);

            string title = null;
            Assert.True(mgr.GetScriptTitle(ref title));
            // The CDATA title text comes back unchanged, markup included.
            Assert.Equal("<Font Style=\"Title\">Login script</Font>", title);
            Assert.Equal("user", mgr.Parameters[0].VariableName);
            // The value comes back as a boxed Int32 5 read from the "5" CDATA text. A string "5"
            // would not equal the int.
            Assert.Equal(5, mgr.ScriptVarArray.FindByVarName("count").obj);

            // FindSection selects the section by zero-based position and sets CurSectionXPath.
            // Position 1 fails further down because there is only one section.
            Assert.True(mgr.FindSection("", 0));
            Assert.True(mgr.GetTitle(mgr.CurSectionXPath, ref title));
            Assert.Equal("First section", title);
            int index = 0;
            // FindNextNode skips the section's Title and sets index to the child position of the
            // node it returns. Here index starts at 0 and becomes 1, because the Title is child 0
            // and the Action is child 1.
            XmlNode action = mgr.FindNextNode(mgr.CurSectionXPath, ref index);
            Assert.Equal("Action", action.Name);
            Assert.Equal(1, index);
            Assert.Equal("Click login", mgr.GetActionTitle(Common.XmlHelper.CreateXPath(action)));
            Assert.False(mgr.FindSection("", 1));

            // The new comment goes in before the given action: after reloading, the Comment sits
            // ahead of the Action.
            string comment = mgr.CreateNewComment(action);
            mgr.SetTitle(comment, "<Font Style=\"Comment\">note</Font>");
            // The new section is added after the existing one, which is why FindSection("", 1)
            // succeeds after reloading.
            string section = mgr.CreateNewSection();
            mgr.SetSectionTitle(section, "Second");
            Assert.True(mgr.NeedToSave);
            string saved = Path.Combine(dir, "saved.nscr");
            // SaveScriptAs also switches Filename to the new path.
            Assert.True(mgr.SaveScriptAs(saved));
            Assert.Equal(saved, mgr.Filename);

            var reloaded = new ScriptMgr();
            Assert.True(reloaded.LoadScript(saved));
            Assert.True(reloaded.FindSection("", 0));
            index = 0;
            Assert.Equal("Comment", reloaded.FindNextNode(reloaded.CurSectionXPath, ref index).Name);
            Assert.Equal("<Font Style=\"Comment\">note</Font>", reloaded.GetActionTitle(reloaded.CurSectionXPath + "/Comment"));
            // index was left on the Comment at child 1, so it must be stepped past it. The Action
            // is then found at child 2.
            index++;
            Assert.Equal("Action", reloaded.FindNextNode(reloaded.CurSectionXPath, ref index).Name);
            Assert.True(reloaded.FindSection("", 1));
            Assert.True(reloaded.GetTitle(reloaded.CurSectionXPath, ref title));
            // SetSectionTitle wraps the plain text in a SectionTitle font tag.
            Assert.Equal("<Font Style=\"SectionTitle\">Second</Font>", title);
            Assert.Equal(5, reloaded.ScriptVarArray.FindByVarName("count").obj);
        }

        [Fact]
        public void VariableListsKeepTheScriptXmlInStep()
        {
            var mgr = new ScriptMgr();
            // The default script gives the lists an XML document to write into.
            mgr.SetScriptToDefault();
            int varEvents = 0, parmEvents = 0;
            mgr.ScriptLevelVarHasChanged_Event += () => varEvents++;
            mgr.ParametersChanged_Event += () => parmEvents++;

            var site = new ValueStruct("System.String", "http://127.0.0.1/");
            site.Name = "site";
            mgr.ScriptVarArray.Add(site);
            var other = new ValueStruct("System.String", "x");
            other.Name = "other";
            mgr.ScriptVarArray.Add(other);
            var parm = new ValueStruct("System.String", null);
            parm.VariableName = "site";
            mgr.Parameters.Add(parm);
            // Each Add raises one event on its own list: two global adds and one parameter add.
            Assert.Equal(2, varEvents);
            Assert.Equal(1, parmEvents);
            // Each added global becomes one Globals/Variable node straight away.
            Assert.Equal(2, mgr.xmlMgr.GetTotalNode_XPath("Globals/Variable"));
            Assert.Same(parm, mgr.Parameters.FindByVarName("site"));

            var site2 = new ValueStruct("System.String", "http://127.0.0.1/new");
            site2.Name = "site";
            // UpdateValue returns true only when a variable of that name exists.
            Assert.True(mgr.ScriptVarArray.UpdateValue("site", site2));
            Assert.False(mgr.ScriptVarArray.UpdateValue("missing", site2));
            mgr.ScriptVarArray.Remove(other);
            Assert.Null(mgr.ScriptVarArray.FindByVarName("other"));

            string file = Path.Combine(TempDir(), "vars.nscr");
            Assert.True(mgr.SaveScriptAs(file));
            var reloaded = new ScriptMgr();
            Assert.True(reloaded.LoadScript(file));
            // After the removal, only the updated site variable reaches the saved file.
            Assert.Single(reloaded.ScriptVarArray);
            Assert.Equal("http://127.0.0.1/new", reloaded.ScriptVarArray.FindByVarName("site").obj);
            Assert.Equal("site", reloaded.Parameters[0].VariableName);
        }

        [Fact]
        public void ScriptOlderThanTwoIsUpgradedAndBackedUp()
        {
            string dir = TempDir();
            // The backup path is static and is concatenated with the file name below, so it is set
            // per test with a trailing separator.
            Product.ProductInformation.PATH_BackupPath = Path.Combine(dir, "Backup") + Path.DirectorySeparatorChar;
            string file = WriteScript(dir, "old.nscr",
                "<Script>\n<Title>Old</Title>\n<Globals>\n" +
                "<Variable Type=\"System.String\" ObjectType=\"System.String\" VariableName=\"site\"><![CDATA[a]]></Variable>\n" +
                "</Globals>\n</Script>\n");
            var mgr = new ScriptMgr();
            Assert.True(mgr.LoadScript(file));
            var upgrade = new ScriptUpgrade();
            // The script has no ApplicationVersion element and uses the ObjectType and
            // VariableName attributes on its global.
            Assert.True(upgrade.DoesScriptNeedUpgrading(mgr));

            // UpdateScript writes the upgraded script back to its own file and leaves a copy of
            // the old one, under the same name, in the backup folder.
            Assert.True(upgrade.UpdateScript(mgr));

            Assert.True(File.Exists(Product.ProductInformation.PATH_BackupPath + "old.nscr"));
            Assert.True(mgr.LoadScript(file));
            Assert.False(upgrade.DoesScriptNeedUpgrading(mgr));
            // After the upgrade, the old VariableName value has moved to Name, VariableName is
            // empty, and the type comes from Type alone.
            Assert.Equal("site", mgr.ScriptVarArray[0].Name);
            Assert.Equal("", mgr.ScriptVarArray[0].VariableName);
            Assert.Equal("System.String", mgr.ScriptVarArray[0].objType);
            Assert.DoesNotContain("ObjectType", File.ReadAllText(file));
        }

        [Fact]
        public void ScriptletParametersAreWrittenIntoTheCallingScriptAndReadBack()
        {
            string dir = TempDir();
            string child = WriteScript(dir, "child.nscr",
                "<Script><Title>Child</Title><ApplicationVersion>2.27</ApplicationVersion>" +
                "<Parameters><Parm Type=\"System.String\" VariableName=\"site\"></Parm></Parameters>" +
                "<Section><Title>Steps</Title></Section></Script>");
            // The caller's Scriptlet element refers to the child script by its absolute temp path
            // in Ref.
            string caller = WriteScript(dir, "caller.nscr",
                "<Script><Title>Caller</Title><ApplicationVersion>2.27</ApplicationVersion>" +
                "<Section><Title>Main</Title><Scriptlet><Title>Child</Title><Ref>" + child + "</Ref></Scriptlet></Section></Script>");
            var mgr = new ScriptMgr();
            Assert.True(mgr.LoadScript(caller));
            var scriptlet = new ScriptletC();
            Assert.True(scriptlet.LoadScriptlet(mgr, mgr.xmlMgr.GetXmlNode("Section/Scriptlet")));
            // RefreshParameterList reads the child's parameter list, here the single "site"
            // parameter, so SetParameter(0, ...) has a slot to fill.
            scriptlet.RefreshParameterList();

            var value = new ValueStruct("System.String", null);
            value.VariableName = "url";
            value.Extract = true;
            Assert.True(scriptlet.SetParameter(0, value));
            // SaveScript writes back to the caller's own file, which is reloaded below.
            Assert.True(mgr.SaveScript());

            var reloaded = new ScriptMgr();
            Assert.True(reloaded.LoadScript(caller));
            Assert.Equal(1, reloaded.xmlMgr.GetTotalNode_XPath("Section/Scriptlet/Parameters/Parm"));
            var again = new ScriptletC();
            Assert.True(again.LoadScriptlet(reloaded, reloaded.xmlMgr.GetXmlNode("Section/Scriptlet")));
            Assert.Equal(1, again.ParmCount);
            Assert.Equal("url", again.GetParameter(0).VariableName);
            // Both the variable name and the Extract flag survive the save and the reload.
            Assert.True(again.GetParameter(0).Extract);
        }

        [Fact]
        public void BrowserMgrLaunchesTheBrowserAndPassesItsEventsOn()
        {
            string page = WriteScript(TempDir(), "start.html", "<html><head><title>Start page</title></head><body>Hello</body></html>");
            var browser = new BrowserMgr();
            string navigated = null;
            int completed = 0, downloads = 0;
            browser.NavigateCompleteEvent += url => navigated = url;
            browser.DocumentCompleteEvent += () => completed++;
            browser.DownloadEndEvent += () => downloads++;

            // The call is expected to return false even though BrowserLoaded is true afterwards.
            Assert.False(browser.EnsureBrowserIsLoaded(null));
            Assert.True(browser.BrowserLoaded);
            // The assertions follow directly with no waiting, so Navigate is expected to raise its
            // events before it returns: one document-complete and one download-end.
            browser.Navigate(new Uri(page).AbsoluteUri);

            Assert.Equal(new Uri(page).AbsoluteUri, navigated);
            Assert.Equal(1, completed);
            Assert.Equal(1, downloads);
            // Title is the page's title element.
            Assert.Equal("Start page", browser.Title);
        }

        [Fact]
        public void TypesCollectionCallsTheEditorControlsMethods()
        {
            nsTypesCollection.TypeStruct int32 = Globals.g_TypesCollection.GetTypeStruct("System.Int32");
            // CurrentUserControlType is expected to hold a ctrlInt32 instance, not a Type.
            Assert.IsType<VariableEditor.ctrlInt32>(int32.CurrentUserControlType);
            Assert.True(int32.SupportedTypes("System.String"));
            object converted;
            // A null format converts Int32 42 to the string "42" through the out parameter.
            Assert.True(int32.ApplyFormat(42, "System.Int32", "System.String", null, out converted));
            Assert.Equal("42", converted);

            var mgr = new ScriptMgr();
            mgr.SetScriptToDefault();
            var count = new ValueStruct("System.Int32", 7);
            count.Name = "count";
            mgr.ScriptVarArray.Add(count);
            // Adding the variable writes its value as text into its own XML node, and GetXmlValue
            // reads it back as an int.
            Assert.Equal("7", count.xmlNode.InnerText);
            Assert.Equal(7, int32.GetXmlValue(count));
        }
    }
}
