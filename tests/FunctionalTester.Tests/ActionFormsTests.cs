/*
 * Tests the program's action-editing UI against the global member list: the action picker's
 * filtering, the variable list's binding of a typed name to a return value or an argument, saving
 * and reloading an element variable, and two action forms editing a tree node's action. Several
 * tests replace or fill process-wide globals (Globals.g_MemberArray, g_GlobalRefs,
 * g_myDetailedView). The first test restores what it replaced. ElementActionNode fills the globals
 * only when they are missing or lack the wanted member, so later tests reuse members that are
 * already loaded. Private button handlers are reached by reflection, so renaming btnOK_Click
 * breaks these tests at run time, not at compile time. The WinForms collection stops xUnit from
 * running these tests in parallel with other classes in the same collection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WebAutomationReferences;
using Xunit;

namespace FunctionalTester.Tests
{
    /// <summary>The rules the action picker and the variable list carry for inserting and binding actions.</summary>
    [Collection("WinForms")]
    public class ActionFormsTests
    {
        /// <summary>
        /// Builds a member whose XML description text is the title and whose filter list is the
        /// given strings. The title is placed into the XML string as written, so it must contain no
        /// markup characters.
        /// </summary>
        static MemberStruct Member(string title, params string[] filters)
        {
            var member = new MemberStruct();
            member.xmlMgr.LoadXmlStr("<member><expose><description><text>" + title + "</text></description></expose></member>");
            member.FilterArray = filters;
            return member;
        }

        [Fact]
        public void ActionPickerListsOnlyTheMembersOfTheAskedFilter()
        {
            // The picker is expected to list from Globals.g_MemberArray. The test puts in a
            // two-member list and restores the saved one in finally, so other tests still see the
            // full member set even if an assertion fails.
            var saved = Globals.g_MemberArray;
            var members = new MemberCollectionClass.MemberCollection();
            // The TitleContains filter is written " Verify " with spaces and a capital, yet the
            // "verify" request below must find it. That pins down matching that ignores
            // surrounding spaces and case. Both members also carry "all".
            MemberStruct click = Member("Click", "base", "all"), title = Member("TitleContains", " Verify ", "all");
            members.Add(click);
            members.Add(title);
            Globals.g_MemberArray = members;
            try
            {
                var picker = new frmActions();
                // Single throws unless the picker holds exactly one such ListView, so the lookup
                // also checks the form's layout.
                var list = picker.Controls.OfType<ElroLor.TelnoTro.ListView>().Single();

                // Insert action asks for "base", insert verification for "verify" (FunctionalTester.TreeEditing.cs, FunctionalTester.SettingsAndMenus.cs).
                picker.LoadBasedOffFilter("verify");
                // Each item's Tag must be the very MemberStruct from the collection (reference
                // equality), not a copy.
                Assert.Same(title, list.Items.Cast<ElroLor.TelnoTro.ListViewItem>().Single().Tag);
                picker.LoadBasedOffFilter("base");
                Assert.Same(click, list.Items.Cast<ElroLor.TelnoTro.ListViewItem>().Single().Tag);
                picker.LoadBasedOffFilter("all");
                Assert.Equal(2, list.Items.Count);
                // Only loading filters, with no pick made, must leave Updated false.
                Assert.False(picker.Updated);
            }
            finally
            {
                Globals.g_MemberArray = saved;
            }
        }

        /// <summary>
        /// Loads the value into a fresh VariableList, types the name into its only ComboBox and
        /// invokes the private OK handler with null sender and arguments. It returns the dialog
        /// result the list reports. If the handler is renamed, GetMethod gives null and Invoke
        /// throws.
        /// </summary>
        static DialogResult Pick(ValueStruct value, string name, bool bForceExtraction)
        {
            var list = new VariableList();
            list.LoadLastValue(null, value, bForceExtraction);
            list.Controls.OfType<ComboBox>().Single().Text = name;
            typeof(VariableList).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { null, null });
            return list.Return;
        }

        [Fact]
        public void VariableListBindsAReturnByNameAndAnArgumentByVariableName()
        {
            // A return is stored under its Name (ScriptPlaybackMgr), an argument extracts VariableName.
            var ret = new ValueStruct("System.Boolean", null) { Store = true };
            // A return value (Store already true) takes the typed name as its Name, keeps Store
            // and is placed in the Script array location.
            Assert.Equal(DialogResult.OK, Pick(ret, "bFound", false));
            Assert.Equal("bFound", ret.Name);
            Assert.True(ret.Store);
            Assert.Equal(ValueStruct.enArrayLocation.Script, ret.ArrayLocation);

            // An argument without Store is bound the other way: Extract is set and the name goes
            // to VariableName, while Name stays empty.
            var arg = new ValueStruct("System.String", null);
            Assert.Equal(DialogResult.OK, Pick(arg, "strUser", false));
            Assert.True(arg.Extract);
            Assert.Equal("strUser", arg.VariableName);
            Assert.Equal("", arg.Name);

            // A ForEach loop variable of type ValueStruct is handed over by reference.
            var loopVar = new ValueStruct("WebAutomationReferences.ValueStruct", null) { Store = true };
            Pick(loopVar, "item", true);
            Assert.True(loopVar.Extract);
            Assert.False(loopVar.Store);
            Assert.Equal("item", loopVar.VariableName);

            // Without a name nothing is bound.
            Assert.Equal(DialogResult.Cancel, Pick(new ValueStruct("System.String", null), " ", false));
        }

        [Fact]
        public void RecordedElementVariableIsSavedAndReloadedAsItsTag()
        {
            // Loads the program's types before a ValueStruct is built from a type name string.
            Globals.LoadAllTypes();
            string file = System.IO.Path.GetTempFileName();
            var script = new ScriptMgr();
            script.SetScriptToDefault();
            var element = new HtmlElementStruct.BASE();
            element.TagName = "SELECT";
            element.ID = "country";
            // The type is given in the nested-type form "Outer+Inner" that reflection uses for
            // HtmlElementStruct.BASE.
            var value = new ValueStruct("WebAutomationReferences.HtmlElementStruct+BASE", element);
            value.scriptMgr = script;
            // The value is written into a new "Parm" node under the script's top node, so the
            // saved file holds it and reloaded.xmlMgr can find it again by that name.
            value.xmlNode = script.xmlMgr.CreateXmlNode(script.xmlMgr.TopXmlNode, "Parm");
            value.RefreshXmlValues();
            Assert.True(script.SaveScriptAs(file));

            var reloaded = new ScriptMgr();
            Assert.True(reloaded.LoadScript(file));
            // Rebuilds the value from the reloaded XML node alone, with no object handed in.
            var back = new ValueStruct(reloaded, reloaded.xmlMgr.GetXmlNode("Parm"));

            // ctrlHtmlStruct rebuilds the subclass of the stored tag, which SelectDropDown(elm, BASE) requires.
            Assert.IsType<HtmlElementStruct.SELECT>(back.obj);
            Assert.Equal("country", ((HtmlElementStruct.BASE)back.obj).ID);
            System.IO.File.Delete(file);
        }

        static T Control<T>(Form form, string name) where T : Control
        {
            // Searches only the form's direct children (searchAllChildren false). It throws if
            // nothing has that name, or if the first match is of another control type.
            return (T)form.Controls.Find(name, false)[0];
        }

        // A tree node of a new script whose action finds an element of the tag given, with the
        // members loaded so that the member's action form can edit it.
        static ElroLor.CalriRen.TreeNode ElementActionNode(Globals.FunctionStruct member, string tagName)
        {
            // Trailing forward slashes are trimmed and exactly one is added, so "/app/bin/" and
            // "/app/bin" both give "/app/bin/".
            Product.ProductInformation.PATH_ExposedDLLPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            // Existing global references from earlier tests are kept; one is created only when
            // none exists.
            if (Globals.g_GlobalRefs == null)
                Globals.g_GlobalRefs = new GlobalRefs();
            Globals.LoadAllTypes();
            // The full member list is loaded only when the wanted member is missing. This replaces
            // the whole global array, and loading must report success.
            if (Globals.g_MemberArray.Find(member) == null)
            {
                Globals.g_MemberArray = new MemberCollectionClass.MemberCollection();
                Assert.True(Globals.LoadAllMembers());
            }
            if (Globals.g_myDetailedView == null)
                Globals.g_myDetailedView = new DetailedView();

            var script = new ScriptMgr();
            script.SetScriptToDefault();
            // The new Action node hangs under the script's top node with empty text.
            var node = script.xmlMgr.CreateNewXmlNode(script.xmlMgr.TopXmlNode, "", "Action");
            var action = new ActionC(script, node);
            var element = new HtmlElementStruct.BASE();
            element.TagName = tagName;
            // The first function finds an element of the given tag. Its return struct, built from
            // the element's XML, is what the tests pass as the element for a second function.
            action.Functions.Add(Globals.BuiltInFunctions.FindHtmlElm, HtmlElementStruct.CreateStruct(element.Xml));
            var treeViewStruct = new TreeViewStruct();
            treeViewStruct.scriptMgr = script;
            treeViewStruct.xmlNode = node;
            treeViewStruct.actionC = action;
            // The node comes from a throwaway TreeView. Its Tag carries the TreeViewStruct,
            // through which LoadAction reaches the script, the XML node and the action.
            var treeNode = new ElroLor.CalriRen.TreeView().Nodes.Add("");
            treeNode.Tag = treeViewStruct;
            return treeNode;
        }

        [Fact]
        public void ReusedActionFormClosedByTheCloseBoxAfterAnOKReportsCancel()
        {
            var treeNode = ElementActionNode(Globals.BuiltInFunctions.SubmitForm, "FORM");
            var action = ((TreeViewStruct)treeNode.Tag).actionC;
            // Adds a SubmitForm call that takes the element found by the first function as its
            // argument.
            action.Functions.Add(Globals.BuiltInFunctions.SubmitForm, action.Functions[0].RetStruct);

            // The action form belongs to the member in the global list, so the same form instance
            // serves every edit of that member. The handler is therefore removed in finally; a
            // leftover one would keep writing into this test's closure.
            var form = (WebAutomationReferences.ActionForms.frmSubmitForm)Globals.g_MemberArray.Find(Globals.BuiltInFunctions.SubmitForm).ActionForm;
            var reported = DialogResult.None;
            // Keeps only the most recent result the form reports.
            CustomFormClosed_EventHandler closed = (result, closedNode) => reported = result;
            form.CustomFormClosed_Event += closed;
            try
            {
                // OK on one edit, then the next edit of the reused form closed by its close box
                Assert.True(form.LoadAction(treeNode));
                form.Show();
                // Presses OK through the private handler, which must report OK for the first edit.
                typeof(WebAutomationReferences.ActionForms.frmSubmitForm).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.Equal(DialogResult.OK, reported);
                // The same form is loaded again and closed with Close, as the close box does. The
                // result it reports must be Cancel, not the OK left from the first edit.
                Assert.True(form.LoadAction(treeNode));
                form.Show();
                form.Close();
                Assert.Equal(DialogResult.Cancel, reported);
            }
            finally
            {
                form.CustomFormClosed_Event -= closed;
            }
        }

        [Fact]
        public void DropDownEditorTurnsTheChosenWayIntoItsSelectDropDownCall()
        {
            var treeNode = ElementActionNode(Globals.BuiltInFunctions.SelectDropDown, "SELECT");
            var treeViewStruct = (TreeViewStruct)treeNode.Tag;
            var action = treeViewStruct.actionC;
            // index 2 counted from the bottom: the 3rd option from the bottom
            action.Functions.Add(Globals.BuiltInFunctions.SelectDropDownIndexed, null, action.Functions[0].RetStruct, 2, false);

            var form = (WebAutomationReferences.ActionForms.frmDropDown)Globals.g_MemberArray.Find(Globals.BuiltInFunctions.SelectDropDownIndexed).ActionForm;
            Assert.True(form.LoadAction(treeNode));
            Assert.Equal(3, Control<NumericUpDown>(form, "nudIndex").Value);
            Assert.True(Control<CheckBox>(form, "chkFromBottom").Checked);

            // Checking the Random button rewrites the action at once, with no OK. The base
            // function becomes SelectDropDownRandom, and its first variable is bound to the found
            // element by the element return's name.
            Control<RadioButton>(form, "rdbRandom").Checked = true;
            Assert.True(action.BaseFunction.EqualsFunctionStruct(Globals.BuiltInFunctions.SelectDropDownRandom));
            Assert.Equal(action.Functions[0].RetStruct.Name, action.BaseFunction.Variables[0].VariableName);

            // The text is entered before rdbText is checked, so the switch to SelectDropDown picks
            // up "Canada" as its second variable.
            Control<TextBox>(form, "txtOption").Text = "Canada";
            Control<RadioButton>(form, "rdbText").Checked = true;
            // Rebuilding the action from the same XML node shows that the change was written into
            // the script's XML, not only into the ActionC held in memory.
            FunctionC saved = new ActionC(treeViewStruct.scriptMgr, treeViewStruct.xmlNode).BaseFunction;
            Assert.True(saved.EqualsFunctionStruct(Globals.BuiltInFunctions.SelectDropDown));
            Assert.Equal("Canada", saved.Variables[1].obj);
        }
    }
}
