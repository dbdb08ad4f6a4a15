/*
 * Tests the main program in two ways. Licence and command-line rules are called directly. The
 * other jobs run inside the live program, driven as a user drives it. RunningTester has two sides:
 * the fixture created in the test domain starts a second application domain and builds its own
 * private counterpart there, and the public members forward to that counterpart. The counterpart
 * runs the program on an STA thread and closes modal dialogs from a background thread. Job tests
 * send lambdas through Run to the window's thread, reach handlers by reflection with Call and
 * Menu, and queue answers for modal editors and save dialogs before the handler that opens them.
 * One program serves the whole job class, so tests begin with NewScript.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using TesterGlobals = FunctionalTester.Globals;
using WAGlobals = WebAutomationReferences.Globals;

namespace FunctionalTester.Tests
{
    /// <summary>The main program's own rules: the licence check and the command line.</summary>
    public class FunctionalTesterTests
    {
        [Fact]
        public void LicenceCheckExpiresTheProgramCountsStartsAndKeepsTheRegistration()
        {
            // The first call gives the usage count the later checks compare against.
            TesterGlobals.RegisterValues.bSentRegistryData = false;
            TesterGlobals.CheckRegAndExpTime();
            int nUsage = TesterGlobals.RegisterValues.nTotalUsage;

            // expired: today is past ProductInformation.myExpireDate (2014-02-10)
            Assert.True(TesterGlobals.RegisterValues.bExpired);

            // the flag read from the settings file survives the deletion of its node
            TesterGlobals.RegisterValues.bSentRegistryData = true;
            // The first call sees the flag set. The second starts with the flag false, yet leaves
            // it true, because it reads the value back from the stored settings. The two calls add
            // 2 to the usage count.
            TesterGlobals.CheckRegAndExpTime();
            TesterGlobals.RegisterValues.bSentRegistryData = false;
            TesterGlobals.CheckRegAndExpTime();

            bool bKept = TesterGlobals.RegisterValues.bSentRegistryData;
            // Deletes the stored value so the next run starts unregistered again. The flag is
            // reset before the assertions, so a failing assertion does not leave it set.
            Common.RegistryUtil.DeleteRegistryValue(TesterGlobals.RegistryKey, "SentRegistration");
            TesterGlobals.RegisterValues.bSentRegistryData = false;

            Assert.True(bKept);
            Assert.Equal(nUsage + 2, TesterGlobals.RegisterValues.nTotalUsage);
            Assert.True(TesterGlobals.RegisterValues.bExpired);
        }

        [Fact]
        public void CommandLineGivesScriptRunAndReportSwitches()
        {
            // The path after "/s" is a single argument, spaces included. "/r" is followed by
            // another switch, so it takes "true". "/l" takes the next argument. A switch not given
            // reads as null, and a bare path sets no "s".
            var args = new ParseCommandLine.Arguments(new[] { "/s", "/tmp/My Scripts/a.nscr", "/r", "/l", "C:\\Reports\\a.nrpt" });

            Assert.Equal("/tmp/My Scripts/a.nscr", args["s"]);
            Assert.Equal("true", args["r"]);
            Assert.True(Common.Parser.BooleanParser(args["r"], false));
            Assert.Equal("C:\\Reports\\a.nrpt", args["l"]);
            Assert.Null(args["x"]);
            Assert.Null(new ParseCommandLine.Arguments(new[] { "/home/me/a.nscr" })["s"]);
        }
    }

    /// <summary>
    /// The program started as a user starts it: FunctionalTester.exe's Main in its own application
    /// domain (so its folder is the program's folder), on its own thread. Message boxes and other
    /// modal dialogs it opens are closed after a moment; their captions are kept.
    /// </summary>
    public class RunningTester : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// m_Domain and m_Remote are set only on the test-domain side. m_Form and m_Dialogs are
        /// used only on the program side.
        /// </summary>
        private AppDomain m_Domain;
        private RunningTester m_Remote;
        private FunctionalTester m_Form;
        private List<string> m_Dialogs = new List<string>();

        /// <summary>
        /// xUnit creates this fixture in the test domain. ApplicationBase set to the exe's folder
        /// makes the new domain resolve files from the program's folder.
        /// </summary>
        public RunningTester()
        {
            string strExe = new Uri(typeof(FunctionalTester).Assembly.CodeBase).LocalPath;
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = Path.GetDirectoryName(strExe);
            m_Domain = AppDomain.CreateDomain("FunctionalTester", null, setup);
            // Loads the test assembly into the new domain and calls the private constructor; the
            // NonPublic flag allows that. Because the class is a MarshalByRefObject, the result is
            // a proxy whose calls run in the program's domain.
            m_Remote = (RunningTester)m_Domain.CreateInstanceFromAndUnwrap(new Uri(typeof(RunningTester).Assembly.CodeBase).LocalPath, typeof(RunningTester).FullName,
                false, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { strExe }, null, null);
        }

        private RunningTester(string strExe)
        {
            // Runs in the program's domain. error records an exception from Main so the start-up
            // failure message can show it.
            Exception error = null;
            // closes the dialogs from the start (the window's Load may already show one)
            Thread closer = new Thread(() => { while (true) { Thread.Sleep(300); CloseDialogs(); } });
            // A background thread, so it never keeps the process alive. It polls every 300 ms for
            // the whole life of the domain.
            closer.IsBackground = true;
            closer.Start();
            // ExecuteAssembly runs the program's Main with no arguments. The thread is set to STA
            // because Windows Forms and the browser's COM objects need a single-threaded
            // apartment.
            Thread thread = new Thread(() => { try { AppDomain.CurrentDomain.ExecuteAssembly(strExe, new string[0]); } catch (Exception ex) { error = ex; } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            // the window's Load starts its threads near its end
            FieldInfo userInputThread = typeof(FunctionalTester).GetField("m_CheckForUserInputThread", BindingFlags.Instance | BindingFlags.NonPublic);
            // Waits up to 1200 × 100 ms = 120 s for the main window to exist and for its input
            // thread field to be set. Only then are its threads running.
            for (int i = 0; i < 1200 && (TesterGlobals.g_WebAutomation == null || userInputThread.GetValue(TesterGlobals.g_WebAutomation) == null); i++)
                Thread.Sleep(100);
            m_Form = TesterGlobals.g_WebAutomation;
            if (m_Form == null || userInputThread.GetValue(m_Form) == null)
                throw new Exception("not started: " + error);
        }

        /// <summary>
        /// Returning null gives the proxy no lease, so it is not disconnected while the test class
        /// still uses it.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        /// <summary>Set in the program's domain: the answer given to its dialogs instead of closing them.</summary>
        public static DialogResult DialogAnswer = DialogResult.None;

        /// <summary>
        /// Copies OpenForms first, because the collection can change while it is enumerated. If the
        /// copy itself throws, this round is skipped and the next one 300 ms later tries again.
        /// </summary>
        private void CloseDialogs()
        {
            List<Form> forms = new List<Form>();
            try
            {
                foreach (Form f in Application.OpenForms)
                    forms.Add(f);
            }
            catch (InvalidOperationException)
            {
                return;
            }
            foreach (Form f in forms)
                try
                {
                    if (f.Modal && f.IsHandleCreated)
                    {
                        lock (m_Dialogs) m_Dialogs.Add(f.Text);
                        Form dialog = f;
                        // The handle is taken now so the queued check can tell this showing apart
                        // from a later one. A dialog still open at the next round has its caption
                        // recorded again. Setting DialogResult on a modal form ends its ShowDialog
                        // with that answer.
                        IntPtr handle = f.Handle;
                        // a close that comes after this showing has ended would dispose the form, or close its next showing
                        f.BeginInvoke(new MethodInvoker(() => { if (!dialog.Modal || !dialog.IsHandleCreated || dialog.Handle != handle) return; if (DialogAnswer == DialogResult.None) dialog.Close(); else dialog.DialogResult = DialogAnswer; }));
                    }
                }
                catch (InvalidOperationException)
                {
                    // the dialog closed meanwhile; an exception on this thread would end the test run
                }
        }

        /// <summary>The captions of the dialogs shown so far.</summary>
        public string[] Dialogs { get { if (m_Remote != null) return m_Remote.Dialogs; lock (m_Dialogs) return m_Dialogs.ToArray(); } }

        /// <summary>Runs code in the program's domain, on the window's thread.</summary>
        public T Run<T>(Func<FunctionalTester, T> code)
        {
            // On the test side, the call crosses to the program's domain, so its results there are
            // plain values such as strings, bools and the state enum.
            if (m_Remote != null)
                return m_Remote.Run(code);
            // BeginInvoke runs the code on the window's thread, the only thread that may touch its
            // controls. If the window does not answer within 180 s, the timeout message lists the
            // dialog captions seen so far, showing what may be blocking it.
            IAsyncResult result = m_Form.BeginInvoke(new Func<T>(() => code(m_Form)));
            if (!result.AsyncWaitHandle.WaitOne(180000))
                throw new TimeoutException("the window did not answer: " + string.Join(", ", Dialogs));
            return (T)m_Form.EndInvoke(result);
        }

        public static ElroLor.CalriRen.TreeView Tree(FunctionalTester form)
        {
            return (ElroLor.CalriRen.TreeView)typeof(FunctionalTester).GetField("RecorderTreeView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>The tree as "type:text" lines, children indented.</summary>
        public static string Outline(FunctionalTester form)
        {
            // Depth is the number of ancestors, written as one leading space per level, so a check
            // inside a section two levels down starts with two spaces. The regex removes markup
            // tags, leaving only the visible text after the node type.
            string strOutline = "";
            foreach (ElroLor.CalriRen.TreeNode node in Tree(form).AllNodes)
            {
                int nDepth = 0;
                for (ElroLor.CalriRen.TreeNode parent = node.Parent; parent != null; parent = parent.Parent)
                    nDepth++;
                strOutline += new string(' ', nDepth) + ((WebAutomationReferences.TreeViewStruct)node.Tag).nodeType + ":" + System.Text.RegularExpressions.Regex.Replace(node.Text, "<[^>]*>", "") + "\n";
            }
            return strOutline;
        }

        /// <summary>The last result of each action in the tree, in order, each followed by a space.</summary>
        public static string States(FunctionalTester form)
        {
            // Only Action nodes are counted; comments, sections and scriptlets are skipped. Five
            // played actions give five words.
            string strStates = "";
            foreach (ElroLor.CalriRen.TreeNode node in Tree(form).AllNodes)
                if (((WebAutomationReferences.TreeViewStruct)node.Tag).nodeType == WAGlobals.NodeType.Action)
                    strStates += ((WebAutomationReferences.TreeViewStruct)node.Tag).LastReturnStruct.ReturnState + " ";
            return strStates;
        }

        /// <summary>File > New, the last test's script left unchanged so that no save prompt comes.</summary>
        public static void NewScript(FunctionalTester form)
        {
            // Clearing NeedToSave first stops File > New from asking to save the previous test's
            // script.
            WAGlobals.g_GlobalRefs.g_ScriptMgr.NeedToSave = false;
            Call(form, "menuNew_Click", null, EventArgs.Empty);
        }

        /// <summary>Selects a node as a click does, then runs a menu's handler.</summary>
        public static void Menu(FunctionalTester form, ElroLor.CalriRen.TreeNode node, string strHandler)
        {
            // Clears the old selection, then sets both the tree's SelectedNode and the node's own
            // flag, as a click does. The handler then acts on that node.
            ElroLor.CalriRen.TreeView tree = Tree(form);
            tree.ClearAllSelected();
            tree.SelectedNode = node;
            node.Selected = true;
            Call(form, strHandler, null, EventArgs.Empty);
        }

        /// <summary>
        /// Once the variable editor is shown (modally, by the handler called next), edit changes it
        /// and the editor's own OK handler runs.
        /// </summary>
        public static void OnVariableEditor(FunctionalTester form, Action<VariableEditor.frmVariableEditor> edit)
        {
            // The editor instance is taken before the handler runs. The queued work runs only when
            // the handler's ShowDialog pumps messages, so this must be called before the handler.
            // The OK handler then runs while the editor is open.
            VariableEditor.frmVariableEditor editor = WAGlobals.g_myfrmVariableEditor;
            form.BeginInvoke(new MethodInvoker(() =>
            {
                edit(editor);
                typeof(VariableEditor.frmVariableEditor).GetMethod("btnOK_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { null, EventArgs.Empty });
            }));
        }

        /// <summary>Once a save dialog is shown (by the handler called next), it is given the file name and Save.</summary>
        public static void OnSaveDialog(FunctionalTester form, string strFile)
        {
            // Each time it runs, it looks for a modal form with a "Save" button and a ComboBox. It
            // takes the topmost ComboBox as the file-name box, types the name and clicks Save. If
            // no such dialog exists yet, it queues itself again, so it keeps waiting until the
            // handler shows one.
            Action answer = null;
            answer = () =>
            {
                foreach (Form dialog in Application.OpenForms)
                {
                    if (dialog.IsDisposed || !dialog.Modal)
                        continue;
                    Button save = null;
                    Control name = null;
                    foreach (Control control in dialog.Controls)
                    {
                        if (control is Button && control.Text == "Save")
                            save = (Button)control;
                        if (control.GetType() == typeof(ComboBox) && (name == null || control.Top < name.Top))
                            name = control;
                    }
                    if (save != null && name != null)
                    {
                        name.Text = strFile;
                        save.PerformClick();
                        return;
                    }
                }
                form.BeginInvoke(answer);
            };
            form.BeginInvoke(answer);
        }

        /// <summary>Plays the tree from its first action through the playback manager, node by node, on the window's thread.</summary>
        public static void PlayNodeByNode(FunctionalTester form)
        {
            // With no active node, SetActiveNode starts from the first action. Each RunCurrentNode
            // plays one node and moves on, up to 50 steps or until no node is active.
            TesterGlobals.g_TreeViewMgr.ActiveTreeNode = null;
            TesterGlobals.g_TreeViewMgr.SetActiveNode();
            for (int n = 0; n < 50 && TesterGlobals.g_TreeViewMgr.ActiveTreeNode != null; n++)
                TesterGlobals.g_ScriptPlaybackMgr.RunCurrentNode();
        }

        /// <summary>Runs xdotool on the test run's display and returns what it writes.</summary>
        public static string XDoTool(string strArguments)
        {
            // All of the output is read before waiting for the exit. That order keeps a full
            // output pipe from blocking the tool while the wait blocks the test.
            System.Diagnostics.Process process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdotool", strArguments) { UseShellExecute = false, RedirectStandardOutput = true });
            string strOutput = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return strOutput;
        }

        /// <summary>Calls one of the window's own methods.</summary>
        public static object Call(FunctionalTester form, string strMethod, params object[] args)
        {
            // Takes the first method with that name and that many arguments, public or not. The
            // arguments are not matched by type, so overloads with the same count resolve to
            // whichever comes first.
            foreach (MethodInfo method in typeof(FunctionalTester).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                if (method.Name == strMethod && method.GetParameters().Length == args.Length)
                    return method.Invoke(form, args);
            throw new MissingMethodException(strMethod);
        }

        public void Dispose()
        {
            // Forwards to the program's side, which closes the window on its own thread.
            // NeedToSave is cleared first so closing does not prompt.
            if (m_Remote != null)
            {
                m_Remote.Dispose();
                return;
            }
            Run<bool>(form => { WAGlobals.g_GlobalRefs.g_ScriptMgr.NeedToSave = false; form.Close(); return true; });
        }
    }

    /// <summary>The jobs of the running main window.</summary>
    [Collection("WinForms")]
    public class FunctionalTesterJobTests : IClassFixture<RunningTester>
    {
        /// <summary>
        /// The shared fixture: one running program for every test in the class, all in the
        /// "WinForms" collection.
        /// </summary>
        private readonly RunningTester m_Tester;

        public FunctionalTesterJobTests(RunningTester tester)
        {
            m_Tester = tester;
        }

        [Fact]
        public void StartReadsTheSettingsLoadsTheMembersAndRecordShowsTheExpiredNotice()
        {
            string strResult = m_Tester.Run(form =>
            {
                // Record shows the expiry notice, which the closer thread closes, and the state
                // stays "Nothing". The result also reports the settings file, the loaded members
                // and the browser created at start.
                RunningTester.Call(form, "btnRecord_Click", null, null);
                return File.Exists(Product.ProductInformation.PATH_BasePath + "/FunctionalTester.ini") + " "
                    + (WAGlobals.g_MemberArray.Count > 0) + " "
                    + (WAGlobals.g_GlobalRefs.g_BrowserMgr.IExplorer != null) + " "
                    + form.State;
            });
            // Gives the closer, which polls every 300 ms, time to record the notice's caption
            // before Dialogs is read.
            Thread.Sleep(1000);

            Assert.Equal("True True True Nothing", strResult);
            Assert.Contains("Ixmerio Functional Tester has expired", m_Tester.Dialogs);
        }
    
        [Fact]
        public void NewScriptIsEditedSavedAndOpenedAgain()
        {
            string strOutline = m_Tester.Run(form =>
            {
                string strFile = Path.Combine(Path.GetTempPath(), "ft-job-edit.nscr");
                RunningTester.NewScript(form);
                ElroLor.CalriRen.TreeView tree = RunningTester.Tree(form);
                ElroLor.CalriRen.TreeNode section = tree.Nodes[0].FirstNode;

                // Insert Verification > Title with nothing selected adds nothing
                tree.ClearAllSelected();
                // With no node selected, the Insert Verification > Title handler adds nothing, as
                // the first outline line shows.
                tree.SelectedNode = null;
                RunningTester.Call(form, "menuValidatedTitle_Click", null, EventArgs.Empty);

                // a title check after the section's start, a while loop around it, a comment, a second section
                RunningTester.Menu(form, section, "menuValidatedTitle_Click");
                ElroLor.CalriRen.TreeNode check = tree.SelectedNode;
                RunningTester.Menu(form, check, "menuWhile_Click");
                RunningTester.Menu(form, check, "menuSetBreakpoint_Click");
                RunningTester.Menu(form, tree.Nodes[0].FirstNode.FirstNode, "menuComment_Click");
                RunningTester.Menu(form, section, "mnuNewSection_Click");
                string strEdited = RunningTester.Outline(form) + "breakpoint " + ((WebAutomationReferences.TreeViewStruct)check.Tag).Breakpoint + "\n";

                WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strFile);
                RunningTester.Call(form, "LoadScript", strFile);
                return strEdited + "--\n" + RunningTester.Outline(form);
            });

            string strTree = "ScriptTitle:Script Title\n"
                + " Section:New Section\n"
                + "  Comment:Double click to add comment\n"
                + "  Action:WhileTrue\n"
                + "   Section:New Section\n"
                + "    Action:TitleVerification NotSetContains\n"
                + " Section:New Section\n";
            Assert.Equal(strTree + "breakpoint True\n--\n" + strTree, strOutline);
        }
    
        [Fact]
        public void RecordingOnALocalPagePlaysBackWithItsCheckPassingAndWritesTheReport()
        {
            string strResult = m_Tester.Run(form =>
            {
                // The click on "next" is recorded as Click "Next" link, and each navigation
                // records its own WaitOnBrowser.
                string strDir = Path.Combine(Path.GetTempPath(), "ft-job-record");
                Directory.CreateDirectory(strDir);
                File.WriteAllText(Path.Combine(strDir, "one.htm"), "<html><head><title>Page One</title></head><body><a id='next' href='two.htm'>Next</a></body></html>");
                File.WriteAllText(Path.Combine(strDir, "two.htm"), "<html><head><title>Page Two</title></head><body><p>Welcome</p></body></html>");
                WebAutomationReferences.BrowserMgr browser = WAGlobals.g_GlobalRefs.g_BrowserMgr;
                RunningTester.NewScript(form);

                // recording, started behind the licence check: the user opens page one and clicks its link
                TesterGlobals.g_RecordMgr.StartRecording();
                browser.Navigate(new Uri(Path.Combine(strDir, "one.htm")).AbsoluteUri);
                ((mshtml.DispHTMLDocument)browser.BaseHtmlDoc).getElementById("next").click();
                TesterGlobals.g_RecordMgr.StopRecording();

                // a title check after the click
                ElroLor.CalriRen.TreeView tree = RunningTester.Tree(form);
                RunningTester.Menu(form, tree.AllNodes[tree.AllNodes.Length - 1], "menuValidatedTitle_Click");
                WebAutomationReferences.TreeViewStruct check = (WebAutomationReferences.TreeViewStruct)tree.SelectedNode.Tag;
                check.actionC.Functions[0].Variables[0].obj = "Page Two";
                check.actionC.RefreshXmlValues();
                string strRecorded = RunningTester.Outline(form);

                // playback through the playback manager, node by node
                RunningTester.PlayNodeByNode(form);

                // The five actions all return Successful.
                string strChecks = RunningTester.States(form);

                // Tools > Generate Report
                string[] before = Directory.Exists(Product.ProductInformation.PATH_ReportPath) ? Directory.GetFiles(Product.ProductInformation.PATH_ReportPath, "*.nrpt") : new string[0];
                RunningTester.Call(form, "menuGenerateReport_Click", null, EventArgs.Empty);
                string[] after = Directory.GetFiles(Product.ProductInformation.PATH_ReportPath, "*.nrpt");
                XmlMgr.XmlMgr report = new XmlMgr.XmlMgr();
                report.OpenXmlFile(after[after.Length - 1]);
                return strRecorded + strChecks + "\nreports " + (after.Length - before.Length) + " " + report.GetValue("OverallResult", "");
            });

            // The node text shows the page's URI in quotes, with each colon written as "~colon~".
            string strPage = "\"" + new Uri(Path.Combine(Path.GetTempPath(), "ft-job-record", "one.htm")).AbsoluteUri.Replace(":", "~colon~") + "\"";
            Assert.Equal("ScriptTitle:Script Title\n"
                + " Section:New Section\n"
                + "  Action:NavigateTo" + strPage + "\n"
                + "  Action:WaitOnBrowser\n"
                + "  Action:Click\"Next\"link\n"
                + "  Action:WaitOnBrowser\n"
                + "  Action:TitleVerification NotSetContains\n"
                + "Successful Successful Successful Successful Successful \n"
                + "reports 1 Successful", strResult);
        }
    
        [Fact]
        public void CommandLineOpensTheScriptGivenAndAsksForTheRun()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strFile = Path.Combine(Path.GetTempPath(), "ft job cmd.nscr");
                File.WriteAllText(strFile, "");
                FieldInfo quickLaunch = typeof(FunctionalTester).GetField("m_strQuickLaunchFile", BindingFlags.Instance | BindingFlags.NonPublic);
                FieldInfo autoPlay = typeof(FunctionalTester).GetField("m_bAutoPlay", BindingFlags.Instance | BindingFlags.NonPublic);
                // Splitting the path on spaces passes it the way an unquoted command line would,
                // in separate pieces. The window still rebuilds the whole path as its quick-launch
                // file. Only the "/r" switch turns on autoplay.
                FunctionalTester plain = new FunctionalTester(strFile.Split(' '));
                FunctionalTester switches = new FunctionalTester(new[] { "/s", strFile, "/r", "/l", "out.nrpt" });
                return strFile.Equals(quickLaunch.GetValue(plain)) + " " + autoPlay.GetValue(plain) + " "
                    + strFile.Equals(quickLaunch.GetValue(switches)) + " " + autoPlay.GetValue(switches);
            });

            Assert.Equal("True False True True", strResult);
        }

        [Fact]
        public void ReportTakesTheWorstResultOfItsActions()
        {
            string strResult = m_Tester.Run(form =>
            {
                RunningTester.NewScript(form);
                ElroLor.CalriRen.TreeView tree = RunningTester.Tree(form);
                // Two checks in a row. Their last results are then set directly to Error and
                // Warning, with no playing.
                RunningTester.Menu(form, tree.Nodes[0].FirstNode, "menuValidatedTitle_Click");
                ElroLor.CalriRen.TreeNode first = tree.SelectedNode;
                RunningTester.Menu(form, first, "menuValidatedText_Click");
                ElroLor.CalriRen.TreeNode second = tree.SelectedNode;

                // a failed check followed by one with a warning: the report says Error
                ((WebAutomationReferences.TreeViewStruct)first.Tag).LastReturnStruct.ReturnState = WAGlobals.enState.Error;
                ((WebAutomationReferences.TreeViewStruct)second.Tag).LastReturnStruct.ReturnState = WAGlobals.enState.Warning;
                RunningTester.Call(form, "menuGenerateReport_Click", null, EventArgs.Empty);
                string[] reports = Directory.GetFiles(Product.ProductInformation.PATH_ReportPath, "Untitled*.nrpt");
                // Reports from earlier tests share the "Untitled" prefix, so they are sorted by
                // last write time and the newest is read. Error outranks Warning.
                Array.Sort(reports, (a, b) => File.GetLastWriteTimeUtc(a).CompareTo(File.GetLastWriteTimeUtc(b)));
                XmlMgr.XmlMgr report = new XmlMgr.XmlMgr();
                report.OpenXmlFile(reports[reports.Length - 1]);
                return report.GetValue("OverallResult", "");
            });

            Assert.Equal("Error", strResult);
        }
    
        [Fact]
        public void ScriptVariableDraggedToTheTopIsSavedFirst()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strFile = Path.Combine(Path.GetTempPath(), "ft-job-variables.nscr");
                RunningTester.NewScript(form);
                WebAutomationReferences.ScriptMgr scriptMgr = WAGlobals.g_GlobalRefs.g_ScriptMgr;
                foreach (string strName in new[] { "First", "Second" })
                {
                    WebAutomationReferences.ValueStruct variable = new WebAutomationReferences.ValueStruct("System.String", strName + " value");
                    variable.Name = strName;
                    scriptMgr.ScriptVarArray.Add(variable);
                }
                // Fills the variables list from the two added variables, in the order First,
                // Second.
                form.RefreshScriptVar(scriptMgr);

                // the list moves the dragged row, then tells the window
                ElroLor.TelnoTro.ListView list = (ElroLor.TelnoTro.ListView)typeof(FunctionalTester).GetField("lstvwScriptVariable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                ElroLor.TelnoTro.ListViewItem second = list.Items[1];
                // Moves the row by hand and then calls the window's AfterItemMoved handler, as the
                // list does after a drag. Saved and reopened, the order is Second, First.
                list.Items.Remove(second);
                list.Items.Insert(0, second);
                RunningTester.Call(form, "lstvwScriptVariable_AfterItemMoved", list, null, second);

                scriptMgr.SaveScriptAs(strFile);
                RunningTester.Call(form, "LoadScript", strFile);
                string strSaved = scriptMgr.ScriptVarArray.Count + " " + scriptMgr.ScriptVarArray[0].Name + " " + scriptMgr.ScriptVarArray[1].Name;

                // First dragged back to the top, then removed
                list = (ElroLor.TelnoTro.ListView)typeof(FunctionalTester).GetField("lstvwScriptVariable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                // After reopening, First is at index 1. Moved to the top and then removed, it
                // leaves only Second.
                ElroLor.TelnoTro.ListViewItem first = list.Items[1];
                list.Items.Remove(first);
                list.Items.Insert(0, first);
                RunningTester.Call(form, "lstvwScriptVariable_AfterItemMoved", list, null, first);
                first.Selected = true;
                RunningTester.Call(form, "menuRemoveGlobal_Click", null, EventArgs.Empty);
                return strSaved + ", " + scriptMgr.ScriptVarArray.Count + " " + scriptMgr.ScriptVarArray[0].Name;
            });

            Assert.Equal("2 Second First, 1 Second", strResult);
        }
    
        [Fact]
        public void ActionDraggedBelowAnotherIsSavedThere()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strFile = Path.Combine(Path.GetTempPath(), "ft-job-move.nscr");
                RunningTester.NewScript(form);
                ElroLor.CalriRen.TreeView tree = RunningTester.Tree(form);
                RunningTester.Menu(form, tree.Nodes[0].FirstNode, "menuValidatedTitle_Click");
                ElroLor.CalriRen.TreeNode title = tree.SelectedNode;
                RunningTester.Menu(form, title, "menuValidatedTotalNumofElem_Click");
                ElroLor.CalriRen.TreeNode count = tree.SelectedNode;

                // the title check dropped after the count check
                form.TreeNodeMove(title, count, true, false);
                string strMoved = RunningTester.Outline(form);
                WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strFile);
                RunningTester.Call(form, "LoadScript", strFile);
                strMoved += "--\n" + RunningTester.Outline(form);

                // a while loop holding two checks dropped after the count check: each check keeps its own XML
                title = tree.Nodes[0].FirstNode.LastNode;
                RunningTester.Menu(form, title, "menuWhile_Click");
                ElroLor.CalriRen.TreeNode loop = tree.SelectedNode;
                RunningTester.Menu(form, title, "menuValidatedText_Click");
                // The loop holds the title and text checks. After the move, each check's XML node
                // must still be inside its document, or "(gone)" is printed. The function names
                // give "Title InnerText".
                form.TreeNodeMove(loop, tree.Nodes[0].FirstNode.FirstNode, true, false);
                foreach (ElroLor.CalriRen.TreeNode check in loop.FirstNode.Nodes)
                {
                    System.Xml.XmlNode xml = ((WebAutomationReferences.TreeViewStruct)check.Tag).xmlNode;
                    strMoved += xml.SelectSingleNode("Function").Attributes["FunctionName"].Value + (xml.OwnerDocument.DocumentElement.OuterXml.Contains(xml.OuterXml) ? " " : "(gone) ");
                }

                // the while loop dropped after an IF (around the count check) that a comment follows
                RunningTester.Menu(form, tree.Nodes[0].FirstNode.FirstNode, "menuIF_Click");
                ElroLor.CalriRen.TreeNode condition = tree.SelectedNode;
                RunningTester.Menu(form, loop, "menuComment_Click");
                // IF wraps the count check and a comment follows the loop. Dropped after the IF,
                // the loop becomes its next sibling.
                form.TreeNodeMove(loop, condition, true, false);
                return strMoved + (condition.NextNode == loop);
            });

            string strTree = "ScriptTitle:Script Title\n Section:New Section\n";
            Assert.Matches("^" + strTree + "  Action:[^\\n]*Element[^\\n]*\\n  Action:TitleVerification[^\\n]*\\n--\\n" + strTree + "  Action:[^\\n]*Element[^\\n]*\\n  Action:TitleVerification[^\\n]*\\nTitle InnerText True$", strResult);
        }
    
        [Fact]
        public void RegistrationIsRefusedByTheVendorServerStandInAndNotMarkedSent()
        {
            // The server script is in the stubs folder three levels above the test binaries. With
            // port 0 the server takes a free port and prints its address on its first output line.
            string strScript = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "stubs", "UpdateServer", "update_server.py"));
            string strReleases = Path.Combine(Path.GetTempPath(), "ft-job-register");
            Directory.CreateDirectory(strReleases);
            System.Diagnostics.Process server = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("python3", "\"" + strScript + "\" --port 0 --releases \"" + strReleases + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                // the program's domain reads the server's address from the environment
                Environment.SetEnvironmentVariable("FT_TEST_VENDOR_SERVER", server.StandardOutput.ReadLine().Replace("Listening on ", ""));
                // Code run through Run executes in the program's domain and cannot capture the
                // address from this domain, so it is passed through an environment variable of the
                // process.
                string strResult = m_Tester.Run(form =>
                {
                    // The program's server domain is pointed at the local server only for this
                    // send and then put back. Refusal leaves bSentRegistryData false.
                    string strDomain = Product.ProductInformation.IxmerioDomain;
                    Product.ProductInformation.IxmerioDomain = Environment.GetEnvironmentVariable("FT_TEST_VENDOR_SERVER");
                    TesterGlobals.RegisterValues.bSentRegistryData = false;
                    SendUserInfoForm register = new SendUserInfoForm();
                    typeof(SendUserInfoForm).GetMethod("btnSend_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(register, new object[] { null, EventArgs.Empty });
                    Product.ProductInformation.IxmerioDomain = strDomain;
                    return TesterGlobals.RegisterValues.bSentRegistryData.ToString();
                });

                Assert.Equal("False", strResult);
            }
            finally
            {
                // Stops the server whether or not the test passed, and waits for it to exit.
                server.Kill();
                server.WaitForExit();
            }
        }
    
        [Fact]
        public void OptionsWriteTheSettingsTheProgramReads()
        {
            string strResult = m_Tester.Run(form =>
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                // The options form reads the window's settings file, so INIFile is set before the
                // form is constructed. Load is called by reflection, because the form is never
                // shown.
                Settings.frmSettings.INIFile = form.m_MyXmlINIFile;
                Settings.frmSettings options = new Settings.frmSettings();
                typeof(Settings.frmSettings).GetMethod("frmSettings_Load", flags).Invoke(options, new object[] { null, EventArgs.Empty });
                bool bRecordAll = FunctionalTester.INIValues.Settings.RecordAll;
                string strReport = form.m_MyXmlINIFile.GetValue("Settings/Report/GenerateReport", "");

                ((CheckBox)typeof(Settings.frmSettings).GetField("chkRecordAll", flags).GetValue(options)).Checked = !bRecordAll;
                ((ComboBox)typeof(Settings.frmSettings).GetField("cboGenerateReport", flags).GetValue(options)).SelectedItem = "Always";
                ((NumericUpDown)typeof(Settings.frmSettings).GetField("numImageBuffer", flags).GetValue(options)).Value = 40;
                // OK writes the file. Reading it back shows RecordAll flipped, GenerateReport
                // "Always" and ImageBuffer 40, and g_ImageBuffer is also 40.
                typeof(Settings.frmSettings).GetMethod("btnOK_Click", flags).Invoke(options, new object[] { null, EventArgs.Empty });

                XmlMgr.XmlMgr saved = new XmlMgr.XmlMgr();
                saved.OpenXmlFile(Product.ProductInformation.PATH_BasePath + "/FunctionalTester.ini");
                string strSaved = (saved.GetValue("Settings/Recording/RecordAll", bRecordAll) != bRecordAll) + " "
                    + saved.GetValue("Settings/Report/GenerateReport", "") + " " + saved.GetValue("Settings/Recording/ImageBuffer", 0) + " " + WAGlobals.g_ImageBuffer;

                // Puts back RecordAll and the report setting for later tests and saves the file
                // again.
                FunctionalTester.INIValues.Settings.RecordAll = bRecordAll;
                form.m_MyXmlINIFile.SetValue("Settings/Report/GenerateReport", strReport);
                form.m_MyXmlINIFile.SaveXmlFile();
                return strSaved;
            });

            Assert.Equal("True Always 40 40", strResult);
        }

        [Fact]
        public void ForeachComesInAroundTheSelectedActionAndItsFormOpens()
        {
            string strResult = m_Tester.Run(form =>
            {
                RunningTester.NewScript(form);
                ElroLor.CalriRen.TreeView tree = RunningTester.Tree(form);
                RunningTester.Menu(form, tree.Nodes[0].FirstNode, "menuValidatedTitle_Click");
                // ForEach comes in around the selected title check, which moves into its section.
                // LoadActionForm then shows the ForEach form, which is closed again.
                RunningTester.Menu(form, tree.SelectedNode, "menuForEach_Click");
                RunningTester.Call(form, "LoadActionForm", tree.Nodes[0].FirstNode.FirstNode, false);
                Form foreachForm = WAGlobals.g_MemberArray.Find(WAGlobals.BuiltInFunctions.ForEach).ActionForm;
                bool bShown = foreachForm.Visible;
                foreachForm.Close();
                return RunningTester.Outline(form) + bShown;
            });

            Assert.Equal("ScriptTitle:Script Title\n Section:New Section\n  Action:ForEachNotSet\n   Section:New Section\n    Action:TitleVerification NotSetContains\nTrue", strResult);
        }

        [Fact]
        public void CapturePageForBugLeavesTheScriptOnItsOwnFile()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strFile = Path.Combine(Path.GetTempPath(), "ft-job-bug.nscr");
                RunningTester.NewScript(form);
                WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strFile);
                // a change not yet saved
                RunningTester.Menu(form, RunningTester.Tree(form).Nodes[0].FirstNode, "menuValidatedTitle_Click");
                // GeneratePage's dialogs get OK instead of being closed. The answer is reset in
                // finally, because the closer reads it for every dialog.
                RunningTester.DialogAnswer = DialogResult.OK;
                try { RunningTester.Call(form, "GeneratePage"); }
                finally { RunningTester.DialogAnswer = DialogResult.None; }
                // The script keeps its own file and its unsaved change (NeedToSave stays True),
                // and a copy is written under the temporary folder.
                return (WAGlobals.g_GlobalRefs.g_ScriptMgr.Filename == strFile) + " " + File.Exists(Path.GetTempPath() + "MidaNiaTemp\\ft-job-bug.nscr") + " " + WAGlobals.g_GlobalRefs.g_ScriptMgr.NeedToSave;
            });

            Assert.Equal("True True True", strResult);
        }

        [Fact]
        public void ScriptFileDroppedFromAFileManagerIsOpened()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strFile = Path.Combine(Path.GetTempPath(), "ft-job-drop.nscr");
                RunningTester.NewScript(form);
                RunningTester.Menu(form, RunningTester.Tree(form).Nodes[0].FirstNode, "menuValidatedTitle_Click");
                WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strFile);
                RunningTester.NewScript(form);
                // The second NewScript leaves an empty script that needs no saving, so the drop
                // opens the file without a prompt.
                WAGlobals.g_GlobalRefs.g_ScriptMgr.NeedToSave = false;

                // a desktop file manager offers the file only as a FileDrop list
                DataObject data = new DataObject(DataFormats.FileDrop, new[] { strFile });
                // The drag data holds only a FileDrop list with the file path, the same data a
                // file manager offers.
                RunningTester.Call(form, "FunctionalTester_DragDrop", form, new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.Link));
                return (WAGlobals.g_GlobalRefs.g_ScriptMgr.Filename == strFile) + "\n" + RunningTester.Outline(form);
            });

            Assert.Equal("True\nScriptTitle:Script Title\n Section:New Section\n  Action:TitleVerification NotSetContains\n", strResult);
        }

        [Fact]
        public void VariableEditorShownModallyAndClosedLeavesTheWindowEnabled()
        {
            string strResult = m_Tester.Run(form =>
            {
                RunningTester.NewScript(form);
                // Create Variable shows the editor with ShowDialog; the dialog closer closes it
                RunningTester.Call(form, "menuCreateVariable_Click", null, EventArgs.Empty);
                VariableEditor.frmVariableEditor editor = WAGlobals.g_myfrmVariableEditor;
                // The editor is closed by the closer, not by OK. The window is enabled again, and
                // the editor is hidden but not disposed. Dialogs records its caption, " Variable
                // Editor", with the leading space.
                return form.Enabled + " " + editor.Visible + " " + editor.IsDisposed;
            });

            Assert.Equal("True False False", strResult);
            Assert.Contains(" Variable Editor", m_Tester.Dialogs);
        }

        /// <summary>A new script with script variables, each holding strValue, as Create Variable makes them.</summary>
        private static WebAutomationReferences.ScriptMgr ScriptWithVariables(FunctionalTester form, string strValue, params string[] names)
        {
            // The variables are created with Store set and the Script location, as Create Variable
            // makes them.
            RunningTester.NewScript(form);
            foreach (string strName in names)
            {
                WebAutomationReferences.ValueStruct variable = new WebAutomationReferences.ValueStruct("System.String", strValue);
                variable.Name = strName;
                variable.Store = true;
                variable.ArrayLocation = WebAutomationReferences.ValueStruct.enArrayLocation.Script;
                WAGlobals.g_GlobalRefs.g_ScriptMgr.ScriptVarArray.Add(variable);
            }
            return WAGlobals.g_GlobalRefs.g_ScriptMgr;
        }

        private static ElroLor.TelnoTro.ListView List(FunctionalTester form, string strName)
        {
            // Reads one of the window's private list fields by name.
            return (ElroLor.TelnoTro.ListView)typeof(FunctionalTester).GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>The text a list's cell shows in its labels (a label doubles an ampersand).</summary>
        private static string Shown(ElroLor.TelnoTro.ListViewSubItem cell)
        {
            // Joins the text of every control in the cell. The check then compares the text the
            // user sees with the stored value.
            string strShown = "";
            foreach (ElroLor.TelnoTro.ListViewSubItemControl control in cell.SubItemControls)
                strShown += control.Control.Text.Replace("&&", "&");
            return strShown;
        }

        [Fact]
        public void ScriptVariableRenamedIsSavedOnceUnderItsNewName()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strFile = Path.Combine(Path.GetTempPath(), "ft-job-rename.nscr");
                WebAutomationReferences.ScriptMgr scriptMgr = ScriptWithVariables(form, "http://127.0.0.1/a", "site");

                // Edit Variable: the editor takes the new name and value and its OK
                List(form, "lstvwScriptVariable").Items[0].Selected = true;
                RunningTester.OnVariableEditor(form, editor =>
                {
                    ((TextBox)typeof(VariableEditor.frmVariableEditor).GetField("txtName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor)).Text = "site2";
                    editor.Value.obj = "http://127.0.0.1/b";
                });
                RunningTester.Call(form, "menuEditVariable_Click", null, EventArgs.Empty);
                // The variable count and the row count both stay 1, and reopening gives one site2
                // with the new value.
                string strEdited = scriptMgr.ScriptVarArray.Count + " " + List(form, "lstvwScriptVariable").Items.Count;

                scriptMgr.SaveScriptAs(strFile);
                RunningTester.Call(form, "LoadScript", strFile);
                return strEdited + " " + scriptMgr.ScriptVarArray.Count + " " + scriptMgr.ScriptVarArray[0].Name + "=" + scriptMgr.ScriptVarArray[0].obj;
            });

            Assert.Equal("1 1 1 site2=http://127.0.0.1/b", strResult);
        }

        [Fact]
        public void ReturnVariableMovedToTheScriptUnderANameTakenThereLeavesTheScriptVariable()
        {
            string strResult = m_Tester.Run(form =>
            {
                WebAutomationReferences.ScriptMgr scriptMgr = ScriptWithVariables(form, "100", "Total");
                RunningTester.Menu(form, RunningTester.Tree(form).Nodes[0].FirstNode, "menuValidatedTitle_Click");
                WebAutomationReferences.FunctionC check = ((WebAutomationReferences.TreeViewStruct)RunningTester.Tree(form).SelectedNode.Tag).actionC.Functions[0];
                // The title check's return variable gets the local name Total, a name the script
                // already uses.
                check.RetStruct.Name = "Total";
                check.RetStruct.ArrayLocation = WebAutomationReferences.ValueStruct.enArrayLocation.Local;

                // the return variable's link: Script chosen in the editor, keeping the name, and OK
                RunningTester.OnVariableEditor(form, editor => ((RadioButton)typeof(VariableEditor.frmVariableEditor).GetField("rdbScript", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor)).Checked = true);
                // Moved to the script under that name, it is refused: one variable remains, still
                // holding 100. Under the new name "Found" it is added as a second variable.
                WebAutomationReferences.CommonOTTView.EditValueStruct(check, "ReturnVariable", "");
                string strRefused = scriptMgr.ScriptVarArray.Count + " " + scriptMgr.ScriptVarArray[0].obj;

                // again under a new name
                RunningTester.OnVariableEditor(form, editor =>
                {
                    ((RadioButton)typeof(VariableEditor.frmVariableEditor).GetField("rdbScript", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor)).Checked = true;
                    ((TextBox)typeof(VariableEditor.frmVariableEditor).GetField("txtName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor)).Text = "Found";
                });
                WebAutomationReferences.CommonOTTView.EditValueStruct(check, "ReturnVariable", "");
                return strRefused + " " + scriptMgr.ScriptVarArray.Count + " " + scriptMgr.ScriptVarArray[1].Name;
            });

            Assert.Equal("1 100 2 Found", strResult);
        }

        [Fact]
        public void ScriptVariableEditClosedByTheWindowAfterAnOkEditIsNotSaved()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strFile = Path.Combine(Path.GetTempPath(), "ft-job-abandon.nscr");
                WebAutomationReferences.ScriptMgr scriptMgr = ScriptWithVariables(form, "a", "site");
                List(form, "lstvwScriptVariable").Items[0].Selected = true;
                // The first edit sets b and ends with OK.
                RunningTester.OnVariableEditor(form, editor => editor.Value.obj = "b");
                RunningTester.Call(form, "menuEditVariable_Click", null, EventArgs.Empty);

                // edited again, then closed by the window (the dialog closer), not by OK
                List(form, "lstvwScriptVariable").Items[0].Selected = true;
                // The second edit sets c on the editor, but the editor is then closed by the
                // closer rather than OK. Only b is saved.
                form.BeginInvoke(new MethodInvoker(() => WAGlobals.g_myfrmVariableEditor.Value.obj = "c"));
                RunningTester.Call(form, "menuEditVariable_Click", null, EventArgs.Empty);

                scriptMgr.SaveScriptAs(strFile);
                RunningTester.Call(form, "LoadScript", strFile);
                return scriptMgr.ScriptVarArray[0].Name + "=" + scriptMgr.ScriptVarArray[0].obj;
            });

            Assert.Equal("site=b", strResult);
        }

        [Fact]
        public void ScriptVariableValueWithAmpersandShowsAndIsSaved()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strFile = Path.Combine(Path.GetTempPath(), "ft-job-ampersand.nscr");
                WebAutomationReferences.ScriptMgr scriptMgr = ScriptWithVariables(form, "http://127.0.0.1/a?x=1&y=2", "site");
                // The label shows the value in quotes with a single ampersand. It does the same
                // after reopening, and the stored value is unchanged.
                string strShown = Shown(List(form, "lstvwScriptVariable").Items[0].SubItems[1]);

                scriptMgr.SaveScriptAs(strFile);
                // opening the script fills the list again
                List(form, "lstvwScriptVariable").RemoveAll();
                // RemoveAll empties the list first, so any row seen afterwards was filled by
                // LoadScript.
                RunningTester.Call(form, "LoadScript", strFile);
                string strOpened = Shown(List(form, "lstvwScriptVariable").Items[0].SubItems[1]) + " " + scriptMgr.ScriptVarArray[0].obj;
                // File > New empties it
                RunningTester.NewScript(form);
                // File > New leaves the list with no rows.
                return strShown + " " + strOpened + " " + List(form, "lstvwScriptVariable").Items.Count;
            });

            Assert.Equal("\"http://127.0.0.1/a?x=1&y=2\" \"http://127.0.0.1/a?x=1&y=2\" http://127.0.0.1/a?x=1&y=2 0", strResult);
        }

        [Fact]
        public void ScriptVariablesDroppedOnTheParametersAreSavedAsNamedParameters()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strFile = Path.Combine(Path.GetTempPath(), "ft-job-parameters.nscr");
                WebAutomationReferences.ScriptMgr scriptMgr = ScriptWithVariables(form, "5", "site", "count");
                // Each script variable row is dropped on the parameters list, so site and count
                // become the script's two parameters. The list, one row high, has to show the
                // whole row, otherwise " hidden" is added to the result.
                ElroLor.TelnoTro.ListView parms = List(form, "lstvwParms");
                foreach (ElroLor.TelnoTro.ListViewItem item in List(form, "lstvwScriptVariable").Items)
                    RunningTester.Call(form, "lstvwParms_DragDrop", parms, null, item, default(ElroLor.TelnoTro.OTTEventArgs), false);
                // the list, one row high and without columns, shows that row
                string strShown = Shown(parms.Items[0].SubItems[0]) + Shown(parms.Items[0].SubItems[1]) + (parms.ViewableArea.Height >= parms.Items[0].Height ? "" : " hidden");

                scriptMgr.SaveScriptAs(strFile);
                RunningTester.Call(form, "LoadScript", strFile);
                return strShown + " " + scriptMgr.Parameters.Count + " " + scriptMgr.Parameters[0].VariableName + " " + scriptMgr.Parameters[1].VariableName;
            });

            Assert.Equal("site, count 2 site count", strResult);
        }

        [Fact]
        public void ScriptletWithTwoParametersIsInsertedItsParameterEditedSavedAndOpenedAgain()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strScriptlet = Path.Combine(Path.GetTempPath(), "ft-job-scriptlet.nscr");
                string strFile = Path.Combine(Path.GetTempPath(), "ft-job-scriptlet-caller.nscr");
                RunningTester.NewScript(form);
                foreach (string strName in new[] { "site", "count" })
                    WAGlobals.g_GlobalRefs.g_ScriptMgr.Parameters.Add(new WebAutomationReferences.ValueStruct("System.String", null) { VariableName = strName });
                // This script becomes the scriptlet. Its two parameters, site and count, have no
                // values yet.
                WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strScriptlet);

                // Insert Scriptlet after the section's start, then a double click on its second parameter
                RunningTester.NewScript(form);
                // After insertion, the scriptlet node's label control with id "1" stands for the
                // second parameter. The queued editor gives it a URL, then the double click opens
                // the editor.
                ElroLor.CalriRen.TreeView tree = RunningTester.Tree(form);
                RunningTester.Call(form, "InsertScriptlet", tree.Nodes[0].FirstNode, strScriptlet, true);
                Func<ElroLor.CalriRen.TreeNode> scriptlet = () => Array.Find(tree.AllNodes, node => ((WebAutomationReferences.TreeViewStruct)node.Tag).nodeType == WAGlobals.NodeType.Scriptlet);
                ElroLor.TelnoTro.OTTEventArgs args = new ElroLor.TelnoTro.OTTEventArgs();
                foreach (ElroLor.TelnoTro.ListViewSubItem cell in scriptlet().listViewItem.SubItems)
                    foreach (ElroLor.TelnoTro.ListViewSubItemControl control in cell.SubItemControls)
                        if (control.id == "1")
                            args.listViewSubItemControl = control;
                RunningTester.OnVariableEditor(form, editor => editor.Value.obj = "http://127.0.0.1/c");
                RunningTester.Call(form, "DoubleClickOnTreeNode", scriptlet(), args);

                WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strFile);
                RunningTester.Call(form, "LoadScript", strFile);
                // Reopened, the scriptlet still has two parameters: the first keeps its name, and
                // the second holds the edited value.
                WebAutomationReferences.ScriptletC opened = (WebAutomationReferences.ScriptletC)((WebAutomationReferences.TreeViewStruct)scriptlet().Tag).Tag;
                return opened.ParmCount + " " + opened.GetParameter(0).VariableName + " " + opened.GetParameter(1).obj;
            });

            Assert.Equal("2 site http://127.0.0.1/c", strResult);
        }

        [Fact]
        public void SaveAllWithAScriptletNodeSelectedWritesBothScriptsAndTheirInsertedChecksPass()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strScriptlet = Path.Combine(Path.GetTempPath(), "ft-job-saveall-scriptlet.nscr");
                string strFile = Path.Combine(Path.GetTempPath(), "ft-job-saveall.nscr");
                string strPage = Path.Combine(Path.GetTempPath(), "ft-job-saveall.htm");
                File.WriteAllText(strPage, "<html><head><title>Save All page</title></head><body>Save All</body></html>");
                RunningTester.NewScript(form);
                // Both scripts are saved first, so they have files before the scriptlet is
                // inserted and edited.
                WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strScriptlet);
                RunningTester.NewScript(form);
                WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strFile);
                ElroLor.CalriRen.TreeView tree = RunningTester.Tree(form);
                RunningTester.Call(form, "InsertScriptlet", tree.Nodes[0].FirstNode, strScriptlet, true);

                // Insert Verification > Title Contains in the caller, > Text in the scriptlet, each
                // text and conditional then set as the tree's value links set them; the scriptlet's
                // node is selected as a click does
                ElroLor.CalriRen.TreeNode scriptletSection = Array.Find(tree.AllNodes, node => node.Parent != null && ((WebAutomationReferences.TreeViewStruct)node.Parent.Tag).nodeType == WAGlobals.NodeType.Scriptlet);
                // A title check in the caller and a text check in the scriptlet's section. Each
                // gets "Save All" with Contains, both of which the page holds.
                RunningTester.Menu(form, tree.Nodes[0].FirstNode, "menuValidatedTitle_Click");
                ElroLor.CalriRen.TreeNode title = tree.SelectedNode;
                RunningTester.Menu(form, scriptletSection, "menuValidatedText_Click");
                foreach (ElroLor.CalriRen.TreeNode check in new[] { title, tree.SelectedNode })
                {
                    WebAutomationReferences.FunctionC function = ((WebAutomationReferences.TreeViewStruct)check.Tag).actionC.Functions[0];
                    function.Variables[0].obj = "Save All";
                    function.Variables[1].obj = "Contains";
                    function.Variables[0].RefreshXmlValues();
                    function.Variables[1].RefreshXmlValues();
                }
                // Raises the tree's after-select handler with the scriptlet's check selected, so
                // Save All starts from a node inside the scriptlet.
                RunningTester.Call(form, "RecorderTreeView_AfterTreeNodeSelect", null, tree.SelectedNode);
                RunningTester.Call(form, "menuSaveAll_Click", null, EventArgs.Empty);
                // Save All leaves nothing to save. Reopened and played on the page, both checks
                // return Successful.
                string strSaved = WAGlobals.g_GlobalRefs.g_ScriptMgr.NeedToSave + " ";

                // opened again and played on the page
                RunningTester.Call(form, "LoadScript", strFile);
                WAGlobals.g_GlobalRefs.g_BrowserMgr.Navigate(new Uri(strPage).AbsoluteUri);
                RunningTester.PlayNodeByNode(form);
                strSaved += RunningTester.States(form);

                // a new, untitled script with the scriptlet inserted and its node selected: Save All
                // asks for the new script's file and writes the new script there
                string strNew = Path.Combine(Path.GetTempPath(), "ft-job-saveall-new.nscr");
                // Deleted first, so the file read at the end can only come from this Save All.
                File.Delete(strNew);
                RunningTester.NewScript(form);
                RunningTester.Call(form, "InsertScriptlet", tree.Nodes[0].FirstNode, strScriptlet, true);
                // Selects the first child of the inserted scriptlet, as before.
                RunningTester.Call(form, "RecorderTreeView_AfterTreeNodeSelect", null, Array.Find(tree.AllNodes, node => ((WebAutomationReferences.TreeViewStruct)node.Tag).nodeType == WAGlobals.NodeType.Scriptlet).FirstNode);
                // The new script has no file yet, so Save All asks for one. The queued answer
                // gives it the name, and the saved file holds one Section/Scriptlet.
                RunningTester.OnSaveDialog(form, strNew);
                RunningTester.Call(form, "menuSaveAll_Click", null, EventArgs.Empty);
                XmlMgr.XmlMgr saved = new XmlMgr.XmlMgr();
                saved.OpenXmlFile(strNew);
                return strSaved + saved.TopXmlNode.SelectNodes("Section/Scriptlet").Count;
            });

            Assert.Equal("False Successful Successful 1", strResult);
        }

        [Fact]
        public void ActionsConvertedToAScriptletAreSavedInItsFileAndLeaveTheScript()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strScriptlet = Path.Combine(Path.GetTempPath(), "ft-job-convert.nscr");
                File.Delete(strScriptlet);
                RunningTester.NewScript(form);
                ElroLor.CalriRen.TreeView tree = RunningTester.Tree(form);
                RunningTester.Menu(form, tree.Nodes[0].FirstNode, "menuValidatedTitle_Click");
                ElroLor.CalriRen.TreeNode title = tree.SelectedNode;
                RunningTester.Menu(form, title, "menuValidatedText_Click");
                // the title check added to the selection, as a Ctrl click adds it
                FieldInfo addToSelection = typeof(ElroLor.TelnoTro.ListView).GetField("m_bAddToSelection", BindingFlags.Instance | BindingFlags.NonPublic);
                // The flag makes selecting the title check add it to the text check's selection
                // instead of replacing it. It is turned off again right away.
                addToSelection.SetValue(tree.Tree, true);
                title.Selected = true;
                addToSelection.SetValue(tree.Tree, false);

                // Convert to Scriptlet, the save dialog given the file name
                RunningTester.OnSaveDialog(form, strScriptlet);
                // The queued answer names the scriptlet file. Both actions move into the new
                // scriptlet, which holds two Actions, and no Action remains anywhere in the
                // caller's XML.
                RunningTester.Call(form, "menuConvertToScriptLet_Click", null, EventArgs.Empty);

                XmlMgr.XmlMgr saved = new XmlMgr.XmlMgr();
                saved.OpenXmlFile(strScriptlet);
                return RunningTester.Outline(form) + saved.TopXmlNode.SelectNodes("Section/Action").Count + " " + WAGlobals.g_GlobalRefs.g_ScriptMgr.xmlMgr.TopXmlNode.SelectNodes("//Action").Count;
            });

            Assert.Equal("ScriptTitle:Script Title\n Section:New Section\n  Scriptlet:Script Title\n   Section:New Section\n"
                + "    Action:TitleVerification NotSetContains\n    Action:InnerText NotSet\n2 0", strResult);
        }

        [Fact]
        public void DropDownOptionTypedAndOkIsSavedAndPlayed()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strPage = Path.Combine(Path.GetTempPath(), "ft-job-dropdown.htm");
                string strFile = Path.Combine(Path.GetTempPath(), "ft-job-dropdown.nscr");
                File.WriteAllText(strPage, "<html><head><title>Drop</title></head><body><select id=s name=s><option>One</option><option>Two</option><option>Three</option></select></body></html>");
                WebAutomationReferences.BrowserMgr browser = WAGlobals.g_GlobalRefs.g_BrowserMgr;
                RunningTester.NewScript(form);
                TesterGlobals.g_RecordMgr.StartRecording();
                browser.Navigate(new Uri(strPage).AbsoluteUri);
                // The browser's own events are relied on here: changing selectedIndex and then
                // firing onchange makes the recorder add a select action.
                object o = null;
                ((mshtml.IHTMLSelectElement)((mshtml.DispHTMLDocument)browser.BaseHtmlDoc).getElementById("s")).selectedIndex = 1;
                ((mshtml.IHTMLElement3)((mshtml.DispHTMLDocument)browser.BaseHtmlDoc).getElementById("s")).FireEvent("onchange", ref o);
                TesterGlobals.g_RecordMgr.StopRecording();

                // in its form: select by text, the option's text typed, then OK with the focus still in the box
                RunningTester.Call(form, "LoadActionForm", RunningTester.Tree(form).Nodes[0].LastNode.LastNode, false);
                Form dropDown = WAGlobals.g_MemberArray.Find(WAGlobals.BuiltInFunctions.SelectDropDown).ActionForm;
                ((RadioButton)dropDown.GetType().GetField("rdbText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dropDown)).Checked = true;
                ((TextBox)dropDown.GetType().GetField("txtOption", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dropDown)).Text = "Three";
                // OK runs while the text box still has the focus. The saved and played script then
                // selects index 2, and all three actions are Successful.
                dropDown.GetType().GetMethod("btnOK_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dropDown, new object[] { null, EventArgs.Empty });
                WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strFile);

                RunningTester.Call(form, "LoadScript", strFile);
                RunningTester.PlayNodeByNode(form);
                return RunningTester.States(form) + ((mshtml.IHTMLSelectElement)((mshtml.DispHTMLDocument)browser.BaseHtmlDoc).getElementById("s")).selectedIndex;
            });

            Assert.Equal("Successful Successful Successful 2", strResult);
        }

        [Fact]
        public void ConditionAddedToAnIfFromTheActionPickerIsSavedAndPlayed()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strPage = Path.Combine(Path.GetTempPath(), "ft-job-if.htm");
                string strFile = Path.Combine(Path.GetTempPath(), "ft-job-if.nscr");
                File.WriteAllText(strPage, "<html><head><title>If page</title></head><body></body></html>");
                RunningTester.NewScript(form);
                ElroLor.CalriRen.TreeView tree = RunningTester.Tree(form);
                RunningTester.Menu(form, tree.Nodes[0].FirstNode, "menuValidatedTitle_Click");
                RunningTester.Menu(form, tree.SelectedNode, "menuIF_Click");

                // Add Action in the If's form: the picker lists the conditions, the title check is chosen
                Form ifForm = WAGlobals.g_MemberArray.Find(WAGlobals.BuiltInFunctions.IF).ActionForm;
                // The form is opened first, so the picker field read below belongs to this
                // opening.
                RunningTester.Call(form, "LoadActionForm", tree.SelectedNode, false);
                int nListed = 0;
                // Queued before Add Criteria, whose picker is modal. It runs once the picker is
                // showing: it counts the listed conditions, selects the title check and presses
                // OK.
                form.BeginInvoke(new MethodInvoker(() =>
                {
                    Form picker = (Form)ifForm.GetType().GetField("m_frmAction", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ifForm);
                    ElroLor.TelnoTro.ListView list = (ElroLor.TelnoTro.ListView)picker.GetType().GetField("lstvActions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(picker);
                    nListed = list.Items.Count;
                    for (int n = 0; n < list.Items.Count; n++)
                        if (((WebAutomationReferences.MemberStruct)list.Items[n].Tag).Function.FunctionName == WAGlobals.BuiltInFunctions.TitleContains.FunctionName)
                            list.Items[n].Selected = true;
                    picker.GetType().GetMethod("btnOK_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(picker, new object[] { null, EventArgs.Empty });
                }));
                ifForm.GetType().GetMethod("btnAddCriteria_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ifForm, new object[] { null, EventArgs.Empty });
                WebAutomationReferences.TreeViewStruct ifNode = (WebAutomationReferences.TreeViewStruct)tree.SelectedNode.Tag;
                // The IF's own condition and the check inside it both read "If page", the title of
                // the page that is played.
                foreach (WebAutomationReferences.ValueStruct text in new[] { ifNode.actionC.Functions[0].Variables[0], ((WebAutomationReferences.TreeViewStruct)tree.SelectedNode.FirstNode.FirstNode.Tag).actionC.Functions[0].Variables[0] })
                    text.obj = "If page";
                ifForm.GetType().GetMethod("btnOk_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ifForm, new object[] { null, EventArgs.Empty });
                ((WebAutomationReferences.TreeViewStruct)tree.SelectedNode.FirstNode.FirstNode.Tag).actionC.RefreshXmlValues();
                WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strFile);

                RunningTester.Call(form, "LoadScript", strFile);
                WAGlobals.g_GlobalRefs.g_BrowserMgr.Navigate(new Uri(strPage).AbsoluteUri);
                RunningTester.PlayNodeByNode(form);
                // Reopened, the IF's condition is a Title function. The two actions, the IF and
                // its inner check, both pass.
                WebAutomationReferences.TreeViewStruct opened = (WebAutomationReferences.TreeViewStruct)tree.Nodes[0].FirstNode.FirstNode.Tag;
                return (nListed > 0) + " " + opened.actionC.Functions[0].FunctionName + " " + RunningTester.States(form);
            });

            Assert.Equal("True Title Successful Successful ", strResult);
        }

        [Fact]
        public void ScriptletPlayedFromItsCallerGetsALiteralAndAVariableOfAnotherName()
        {
            string strTitle = m_Tester.Run(form =>
            {
                string strPage = Path.Combine(Path.GetTempPath(), "ft-job-scriptlet-play.htm");
                string strScriptlet = Path.Combine(Path.GetTempPath(), "ft-job-scriptlet-play.nscr");
                File.WriteAllText(strPage, "<html><head><title>Played page</title></head><body></body></html>");
                // the scriptlet opens its site and checks its title holds its word, both its parameters
                WebAutomationReferences.ScriptMgr scriptlet = ScriptWithVariables(form, "about:blank", "site", "word");
                // The scriptlet's two parameters are named after its two variables, site and word.
                foreach (string strName in new[] { "site", "word" })
                    scriptlet.Parameters.Add(new WebAutomationReferences.ValueStruct("System.String", null) { VariableName = strName });
                TesterGlobals.g_RecordMgr.StartRecording();
                WAGlobals.g_GlobalRefs.g_BrowserMgr.Navigate(new Uri(strPage).AbsoluteUri);
                TesterGlobals.g_RecordMgr.StopRecording();
                ElroLor.CalriRen.TreeView tree = RunningTester.Tree(form);
                RunningTester.Menu(form, tree.Nodes[0].LastNode.LastNode, "menuValidatedTitle_Click");
                // The navigation (first node) reads its address from site, and the title check
                // (last node) reads its text from word, with Contains. Extract set to true makes
                // each read the named script variable instead of a literal.
                ElroLor.CalriRen.TreeNode section = tree.Nodes[0].LastNode;
                foreach (ElroLor.CalriRen.TreeNode node in new[] { section.FirstNode, section.LastNode })
                {
                    WebAutomationReferences.TreeViewStruct action = (WebAutomationReferences.TreeViewStruct)node.Tag;
                    WebAutomationReferences.ActionC actionC = new WebAutomationReferences.ActionC(action.scriptMgr, action.xmlNode);
                    actionC.BaseFunction.Variables[0].ArrayLocation = WebAutomationReferences.ValueStruct.enArrayLocation.Script;
                    actionC.BaseFunction.Variables[0].VariableName = node == section.FirstNode ? "site" : "word";
                    actionC.BaseFunction.Variables[0].Extract = true;
                    if (node == section.LastNode)
                        actionC.BaseFunction.Variables[1].obj = "Contains";
                    actionC.RefreshXmlValues();
                }
                scriptlet.SaveScriptAs(strScriptlet);

                // the caller: Edit Parameter gives site the page, word is bound to the caller's w
                ScriptWithVariables(form, "Played", "w");
                // Into a new caller that has the variable w = "Played".
                RunningTester.Call(form, "InsertScriptlet", tree.Nodes[0].FirstNode, strScriptlet, true);
                ElroLor.CalriRen.TreeNode inserted = Array.Find(tree.AllNodes, n => ((WebAutomationReferences.TreeViewStruct)n.Tag).nodeType == WAGlobals.NodeType.Scriptlet);
                ElroLor.TelnoTro.OTTEventArgs args = new ElroLor.TelnoTro.OTTEventArgs();
                foreach (ElroLor.TelnoTro.ListViewSubItem cell in inserted.listViewItem.SubItems)
                    foreach (ElroLor.TelnoTro.ListViewSubItemControl control in cell.SubItemControls)
                        if (control.id == "0")
                            args.listViewSubItemControl = control;
                // Parameter 0 gets the page's URI from the editor, and parameter 1 is bound to the
                // caller's w. The outline then shows site="file…" and word=w.
                RunningTester.OnVariableEditor(form, editor => editor.Value.obj = new Uri(Path.Combine(Path.GetTempPath(), "ft-job-scriptlet-play.htm")).AbsoluteUri);
                RunningTester.Call(form, "DoubleClickOnTreeNode", inserted, args);
                ((WebAutomationReferences.ScriptletC)((WebAutomationReferences.TreeViewStruct)inserted.Tag).Tag).SetParameter(1, new WebAutomationReferences.ValueStruct("System.String", null)
                    { VariableName = "w", Extract = true, ArrayLocation = WebAutomationReferences.ValueStruct.enArrayLocation.Script });

                string strFile = Path.Combine(Path.GetTempPath(), "ft-job-scriptlet-play-caller.nscr");
                WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strFile);
                RunningTester.Call(form, "LoadScript", strFile);
                TesterGlobals.g_TreeViewMgr.ActiveTreeNode = null;
                // Run returns right after the state change. The program's playback thread plays,
                // and WaitWhilePlaying waits for it outside Run.
                form.SetState(WAGlobals.enCurrentState.Playing);
                return RunningTester.Outline(form);
            });
            // Four Successful results: the navigation, its wait, the title check and the
            // scriptlet.
            WaitWhilePlaying(1);

            string strResult = m_Tester.Run(form => form.State + " " + RunningTester.States(form));

            Assert.Matches("Scriptlet:.*\\(site=\"file.*\", word=w\\)", strTitle);
            Assert.Equal("Successful Successful Successful Successful ", strResult);
        }

        /// <summary>Waits, for nMinutes at most, while the program's playback thread plays.</summary>
        private void WaitWhilePlaying(int nMinutes)
        {
            // Each check goes through Run on the window's thread, every 500 ms, until the state
            // leaves Playing or the time runs out.
            DateTime end = DateTime.Now.AddMinutes(nMinutes);
            while (m_Tester.Run(form => form.State) == WAGlobals.enCurrentState.Playing && DateTime.Now < end)
                Thread.Sleep(500);
        }

        [Fact]
        public void ScriptMadeWithTheVariableEditorPlaysInTheSameSession()
        {
            m_Tester.Run(form =>
            {
                string strPage = Path.Combine(Path.GetTempPath(), "ft-job-editor.htm");
                File.WriteAllText(strPage, "<html><head><title>Editor page</title></head><body></body></html>");
                RunningTester.NewScript(form);

                // Create Variable: the editor names the variable and gives its value
                RunningTester.OnVariableEditor(form, editor =>
                {
                    // Selects the String type in the editor's type list, then the name and value,
                    // before its OK.
                    ElroLor.TelnoTro.ListView types = (ElroLor.TelnoTro.ListView)typeof(VariableEditor.frmVariableEditor).GetField("lstbTypes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
                    for (int n = 0; n < types.Items.Count; n++)
                        if (types.Items[n].Tag is nsTypesCollection.TypeStruct && ((nsTypesCollection.TypeStruct)types.Items[n].Tag).type == "System.String")
                            types.Items[n].Selected = true;
                    ((TextBox)typeof(VariableEditor.frmVariableEditor).GetField("txtName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor)).Text = "title";
                    editor.Value.obj = "Editor";
                });
                RunningTester.Call(form, "menuCreateVariable_Click", null, EventArgs.Empty);

                // the page opened, then a title check reading the variable, with a literal conditional
                TesterGlobals.g_RecordMgr.StartRecording();
                // Navigating while recording adds the navigation and its wait. The title check
                // added after them reads the variable title, whose value "Editor" the page title
                // contains.
                WAGlobals.g_GlobalRefs.g_BrowserMgr.Navigate(new Uri(strPage).AbsoluteUri);
                TesterGlobals.g_RecordMgr.StopRecording();
                ElroLor.CalriRen.TreeView tree = RunningTester.Tree(form);
                RunningTester.Menu(form, tree.Nodes[0].LastNode.LastNode, "menuValidatedTitle_Click");
                WebAutomationReferences.TreeViewStruct check = (WebAutomationReferences.TreeViewStruct)tree.Nodes[0].LastNode.LastNode.Tag;
                WebAutomationReferences.ActionC action = new WebAutomationReferences.ActionC(check.scriptMgr, check.xmlNode);
                action.BaseFunction.Variables[0].ArrayLocation = WebAutomationReferences.ValueStruct.enArrayLocation.Script;
                action.BaseFunction.Variables[0].VariableName = "title";
                action.BaseFunction.Variables[0].Extract = true;
                action.BaseFunction.Variables[1].obj = "Contains";
                action.RefreshXmlValues();

                TesterGlobals.g_TreeViewMgr.ActiveTreeNode = null;
                form.SetState(WAGlobals.enCurrentState.Playing);
                return true;
            });
            WaitWhilePlaying(1);

            string strResult = m_Tester.Run(form => form.State + " " + RunningTester.States(form));

            Assert.Equal("Successful Successful Successful Successful ", strResult);
        }

        [Fact]
        public void LongRecordingPlaysToItsEndOnThePlaybackThreadScrollingTheTree()
        {
            m_Tester.Run(form =>
            {
                string strDir = Path.Combine(Path.GetTempPath(), "ft-job-long");
                Directory.CreateDirectory(strDir);
                File.WriteAllText(Path.Combine(strDir, "a.htm"), "<html><head><title>A</title></head><body><a id='next' href='b.htm'>Next</a></body></html>");
                File.WriteAllText(Path.Combine(strDir, "b.htm"), "<html><head><title>B</title></head><body><a id='next' href='a.htm'>Next</a></body></html>");
                WebAutomationReferences.BrowserMgr browser = WAGlobals.g_GlobalRefs.g_BrowserMgr;
                RunningTester.NewScript(form);

                // 40 actions: the page opened, then its link clicked 19 times, each with its wait
                TesterGlobals.g_RecordMgr.StartRecording();
                // The two pages link to each other, so each click loads the other page. The
                // navigation plus 19 clicks, each with its wait, give 2 × 20 = 40 actions.
                browser.Navigate(new Uri(Path.Combine(strDir, "a.htm")).AbsoluteUri);
                for (int n = 0; n < 19; n++)
                    ((mshtml.DispHTMLDocument)browser.BaseHtmlDoc).getElementById("next").click();
                TesterGlobals.g_RecordMgr.StopRecording();

                // closed with the recording unsaved, the save prompt cancelled (by the dialog closer)
                form.Close();

                // opened again from its file, its actions are built anew as they play
                string strFile = Path.Combine(strDir, "long.nscr");
                // Saved and reopened, so the actions play from the file.
                WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(strFile);
                RunningTester.Call(form, "LoadScript", strFile);

                // what Play does behind the licence check; the program's playback thread runs it
                TesterGlobals.g_TreeViewMgr.ActiveTreeNode = null;
                // Once Playing is set, the program's playback thread plays all 40 actions.
                form.SetState(WAGlobals.enCurrentState.Playing);
                return true;
            });
            WaitWhilePlaying(2);

            string strResult = m_Tester.Run(form =>
            {
                ElroLor.CalriRen.TreeView tree = RunningTester.Tree(form);
                // The state is Successful after the last action, and a Y above 0 shows that the
                // tree scrolled to follow playback.
                return form.State + " " + (tree.Tree.ViewablePoint.Y > 0) + " " + RunningTester.States(form);
            });

            Assert.Equal("Successful True" + string.Concat(System.Linq.Enumerable.Repeat(" Successful", 40)) + " ", strResult);
        }

        [Fact]
        public void WaitGivenAMaximumTimeIsPlayedAndItsFormOpensAgain()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strPage = Path.Combine(Path.GetTempPath(), "ft-job-maxwait.htm");
                File.WriteAllText(strPage, "<html><head><title>Max wait</title></head><body></body></html>");
                RunningTester.NewScript(form);
                ElroLor.CalriRen.TreeView tree = RunningTester.Tree(form);
                TesterGlobals.g_RecordMgr.StartRecording();
                WAGlobals.g_GlobalRefs.g_BrowserMgr.Navigate(new Uri(strPage).AbsoluteUri);
                TesterGlobals.g_RecordMgr.StopRecording();
                // The wait is the last node of the first section: the navigation comes first, then
                // its wait.
                ElroLor.CalriRen.TreeNode wait = tree.Nodes[0].FirstNode.LastNode;
                RunningTester.Menu(form, wait, "menuValidatedTitle_Click");
                WebAutomationReferences.ValueStruct title = ((WebAutomationReferences.TreeViewStruct)tree.SelectedNode.Tag).actionC.Functions[0].Variables[0];
                title.obj = "Max wait";
                title.RefreshXmlValues();

                // a double click on the wait: Max Wait of 5000 and OK; played; a double click again
                Func<Form> open = () =>
                {
                    // Selects the wait and double-clicks it. The form for that node's function is
                    // returned so it can be opened again after playing.
                    tree.SelectedNode = wait;
                    RunningTester.Call(form, "RecorderTreeView_DoubleClick", null, EventArgs.Empty, new ElroLor.TelnoTro.OTTEventArgs(), false);
                    return WAGlobals.g_MemberArray.Find(((WebAutomationReferences.TreeViewStruct)wait.Tag).actionC.BaseFunction).ActionForm;
                };
                Form waitForm = open();
                ((RadioButton)waitForm.GetType().GetField("rdbShortWaitUntil", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(waitForm)).Checked = true;
                ((TextBox)waitForm.GetType().GetField("txtMaxWaitTime", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(waitForm)).Text = "5000";
                // Max Wait of 5000 ms is chosen and confirmed. Playing then passes all three
                // actions, and the form still opens afterwards.
                waitForm.GetType().GetMethod("btnOK_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(waitForm, new object[] { null, EventArgs.Empty });
                RunningTester.PlayNodeByNode(form);
                waitForm = open();
                string strShown = RunningTester.States(form) + waitForm.Visible;
                waitForm.GetType().GetMethod("btnCancel_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(waitForm, new object[] { null, EventArgs.Empty });
                return strShown;
            });

            Assert.Equal("Successful Successful Successful True", strResult);
        }

        [Fact]
        public void ActionFormOpenedCancelledAndOpenedAgainIsOnTheScreen()
        {
            // a double click on the action: its form visible, and viewable on the display
            Func<string> open = () =>
            {
                // The form gets a unique caption, so that xdotool can find it.
                bool bVisible = m_Tester.Run(form =>
                {
                    ElroLor.CalriRen.TreeNode node = RunningTester.Tree(form).Nodes[0].FirstNode.FirstNode;
                    RunningTester.Tree(form).SelectedNode = node;
                    RunningTester.Call(form, "RecorderTreeView_DoubleClick", null, EventArgs.Empty, new ElroLor.TelnoTro.OTTEventArgs(), false);
                    Form actionForm = WAGlobals.g_MemberArray.Find(((WebAutomationReferences.TreeViewStruct)node.Tag).actionC.BaseFunction).ActionForm;
                    actionForm.Text = "ft-job-action-form";
                    return actionForm.Visible;
                });
                // Gives the window time to be mapped before xdotool searches for visible windows
                // whose name matches exactly.
                Thread.Sleep(1000);
                return bVisible + " " + (RunningTester.XDoTool("search --onlyvisible --name ^ft-job-action-form$").Trim().Length > 0);
            };
            m_Tester.Run(form =>
            {
                RunningTester.NewScript(form);
                RunningTester.Menu(form, RunningTester.Tree(form).Nodes[0].FirstNode, "menuValidatedTitle_Click");
                return true;
            });

            string strResult = open();
            // Cancel, then a double click on the same action again
            m_Tester.Run(form => { WAGlobals.g_MemberArray.Find(((WebAutomationReferences.TreeViewStruct)RunningTester.Tree(form).SelectedNode.Tag).actionC.BaseFunction).ActionForm.Close(); return true; });
            // Closing the form and opening it again must show it on screen a second time.
            strResult += " " + open();

            Assert.Equal("True True True True", strResult);
        }

        [Fact]
        public void VariablesDialogOfAnActionFormIsReleasedOnceClosedAndACollectionLeavesTheProgramRunning()
        {
            string strResult = m_Tester.Run(form =>
            {
                string strPage = Path.Combine(Path.GetTempPath(), "ft-job-dialog.htm");
                File.WriteAllText(strPage, "<html><head><title>Dialog</title></head><body><input id=t name=t value=''></body></html>");
                RunningTester.NewScript(form);
                // a text change recorded, then its form opened
                TesterGlobals.g_RecordMgr.StartRecording();
                WAGlobals.g_GlobalRefs.g_BrowserMgr.Navigate(new Uri(strPage).AbsoluteUri);
                mshtml.DispHTMLDocument doc = (mshtml.DispHTMLDocument)WAGlobals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc;
                object o = null;
                ((mshtml.IHTMLInputElement)doc.getElementById("t")).value = "me";
                ((mshtml.IHTMLElement3)doc.getElementById("t")).FireEvent("onchange", ref o);
                // The recorded text change gives a SetText action. Its form is opened from the
                // last node.
                TesterGlobals.g_RecordMgr.StopRecording();
                RunningTester.Call(form, "LoadActionForm", RunningTester.Tree(form).Nodes[0].LastNode.LastNode, false);

                // the value's variable link: the Variables dialog, closed after a moment
                Form actionForm = WAGlobals.g_MemberArray.Find(WAGlobals.BuiltInFunctions.SetText).ActionForm;
                // The variable link opens the Variables dialog, which the closer closes. After the
                // action form closes, it owns no forms.
                actionForm.GetType().GetMethod("lnkVariable_LinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(actionForm, new object[] { null, null });
                actionForm.Close();
                return actionForm.OwnedForms.Length.ToString();
            });
            // Forces a collection and runs pending finalizers, then checks the window is still
            // shown.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            strResult += " " + m_Tester.Run(form => form.Visible);

            Assert.Equal("0 True", strResult);
        }

        [Fact]
        public void CtrlSOnTheWindowSavesTheChangedScript()
        {
            string strHandle = m_Tester.Run(form =>
            {
                RunningTester.NewScript(form);
                // Saved first, so the file exists. Adding the title check then leaves a change to
                // save.
                WAGlobals.g_GlobalRefs.g_ScriptMgr.SaveScriptAs(Path.Combine(Path.GetTempPath(), "ft-job-ctrl-s.nscr"));
                RunningTester.Menu(form, RunningTester.Tree(form).Nodes[0].FirstNode, "menuValidatedTitle_Click");
                return form.Handle.ToString();
            });

            // S pressed on the main window with Ctrl held
            RunningTester.XDoTool("windowfocus --sync " + strHandle);
            // Ctrl is held across the key press and released after 1.5 s. The script is then
            // saved: NeedToSave is False and the file holds the TitleVerification check.
            RunningTester.XDoTool("keydown ctrl");
            RunningTester.XDoTool("key s");
            Thread.Sleep(1500);
            RunningTester.XDoTool("keyup ctrl");
            string strResult = m_Tester.Run(form => WAGlobals.g_GlobalRefs.g_ScriptMgr.NeedToSave + " "
                + File.ReadAllText(Path.Combine(Path.GetTempPath(), "ft-job-ctrl-s.nscr")).Contains("TitleVerification"));

            Assert.Equal("False True", strResult);
        }
    }
}
