/*
 * Tests drive the report viewer form the way the tester starts it, with the sample report's path
 * as its only argument. They then read its non-public fields and call its non-public handlers
 * through reflection. Field reads a named instance field, and Node finds a tree node by the end of
 * its text. Every test closes the viewer in finally. The last test runs a WinForms timer beside
 * menuOpen_Click, because that handler waits on modal dialogs. On each tick the timer fills in and
 * confirms the file dialog and closes any other modal box.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace FunctionalTester.Tests
{
    // TestData/LoginTest.nrpt is a report as the tester writes it: the script's title action with
    // a section of three actions (the last one failed), a warning and an action that did not run.
    [Collection("WinForms")]
    public class ReportViewerTests
    {
        /// <summary>
        /// The path is resolved from the test assembly's base directory, one folder up and into
        /// TestData.
        /// </summary>
        static readonly string ReportFile = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "TestData", "LoginTest.nrpt"));

        static T Field<T>(object o, string name)
        {
            // GetValue needs a field of exactly this name, and the cast (T) unboxes value fields
            // such as the int counters, so T must match the field's declared type.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static ReportViewer.ReportViewer Open()
        {
            // As the tester starts it: ReportViewer.exe "<report.nrpt>"; Load opens the report.
            var viewer = new ReportViewer.ReportViewer(new[] { ReportFile });
            // Show raises the form's Load event, which opens the report; without it the tree stays
            // empty.
            viewer.Show();
            return viewer;
        }

        static ElroLor.CalriRen.TreeNode Node(ReportViewer.ReportViewer viewer, string title)
        {
            // EndsWith is used because node text carries markup before the title, as the
            // Name="Error" checks show. The first match wins, and null is returned when no node
            // matches.
            foreach (ElroLor.CalriRen.TreeNode node in Field<ElroLor.CalriRen.TreeView>(viewer, "ReporterTreeView").AllNodes)
                if (node.Text.EndsWith(title))
                    return node;
            return null;
        }

        [Fact]
        public void OpeningAReportShowsTheTreeTheCountsAndTheOverallResult()
        {
            var viewer = Open();
            try
            {
                var tree = Field<ElroLor.CalriRen.TreeView>(viewer, "ReporterTreeView");
                Assert.Single(tree.Nodes);
                // Seven nodes: the title action, the section, its three actions, the warning and
                // the action that did not run.
                Assert.Equal(7, tree.AllNodes.Length);
                Assert.Equal(3, Node(viewer, "Log in").Nodes.Count);
                Assert.Contains("Name=\"Error\"", Node(viewer, "Click Log In").Text);
                Assert.Contains("Name=\"Warning\"", Node(viewer, "Verify title contains Welcome").Text);
                Assert.Equal(1, Field<int>(viewer, "m_nTotalErrors"));
                Assert.Equal(1, Field<int>(viewer, "m_nTotalWarnings"));

                // Red means the overall result holds an error.
                Assert.Equal(Color.Red, Field<Panel>(viewer, "pnlDecriptiveTop").BackColor);
                // PATH_TempPath is concatenated directly with the page name, so it must end with a
                // directory separator.
                string page = File.ReadAllText(Field<string>(viewer, "PATH_TempPath") + "OverAllResults.htm");
                Assert.Contains("LoginTest", page);
                Assert.Contains("/tmp/scripts/LoginTest.nscr", page);
                Assert.Contains("Error", page);
                Assert.DoesNotContain("<!--", page);
                Assert.Contains("/tmp/scripts/LoginTest.nscr", Field<AxSHDocVw.AxWebBrowser>(viewer, "webMain").Controls[0].Text);
            }
            finally { viewer.Close(); }
        }

        [Fact]
        public void SelectingAnActionShowsItsFunctionsErrorsAndCapturedPage()
        {
            var viewer = Open();
            try
            {
                // The handler is called as if the tree raised it, with a null sender and the node
                // as the event argument.
                MethodInfo select = viewer.GetType().GetMethod("ReporterTreeView_AfterTreeNodeSelect", BindingFlags.NonPublic | BindingFlags.Instance);
                var failed = Node(viewer, "Click Log In");
                select.Invoke(viewer, new object[] { null, failed });

                Assert.Equal(Color.Red, Field<Panel>(viewer, "pnlDecriptiveTop").BackColor);
                Assert.Equal(" 04sec 00ms", Field<Label>(viewer, "lblTotalTime").Text);
                // the function's row and its error's row
                Assert.Equal(2, Field<ElroLor.TelnoTro.ListView>(viewer, "lvwFunctions").Items.Count);
                // Each action's captured page is written under its TreeIndex with an .htm
                // extension.
                string page = File.ReadAllText(Field<string>(viewer, "PATH_TempPath") + failed.TreeIndex + ".htm");
                Assert.Contains("<h1>Click Log In</h1>", page);
                Assert.Contains("The page after this action.", Field<AxSHDocVw.AxWebBrowser>(viewer, "webMain").Controls[0].Text);

                select.Invoke(viewer, new object[] { null, Node(viewer, "Verify title contains Welcome") });
                // Yellow marks an action that only gave a warning.
                Assert.Equal(Color.Yellow, Field<Panel>(viewer, "pnlDecriptiveTop").BackColor);

                select.Invoke(viewer, new object[] { null, Node(viewer, "Log out") });
                // An action that did not run shows this text where the time would be.
                Assert.Equal("Didn't run", Field<Label>(viewer, "lblTotalTime").Text);
            }
            finally { viewer.Close(); }
        }

        [Fact]
        public void OpenAfterAFileThatIsNoReportLoadsTheReport()
        {
            // The file has the report extension but content that is no report, so the first open
            // is expected to fail.
            string notReport = Path.Combine(Path.GetTempPath(), "ft-no-report.nrpt");
            File.WriteAllText(notReport, "no report");
            var viewer = Open();
            // the file dialog is given a file name and Open, outside the timer's tick, so that a
            // message box the click opens is closed by the next tick; the error box is closed
            string strFile = null;
            bool bClicking = false;
            // A Windows Forms timer ticks on the UI thread, so it keeps firing while the modal
            // dialog runs its own message loop.
            var answer = new Timer { Interval = 300 };
            answer.Tick += (s, e) =>
            {
                // ToArray takes a snapshot, because closing a dialog changes Application.OpenForms
                // while it is enumerated.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                {
                    // Only exact ComboBox instances count, and the top-most one is taken as the
                    // file name box. A modal form without one is treated as a message box and
                    // closed.
                    var name = dialog.Controls.OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).OrderBy(c => c.Top).FirstOrDefault();
                    if (name == null)
                        dialog.Close();
                    else if (!bClicking)
                    {
                        // The flag stops later ticks from queuing a second click while the first
                        // is still pending.
                        bClicking = true;
                        dialog.BeginInvoke(new MethodInvoker(() =>
                        {
                            name.Text = strFile;
                            dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                            // PerformClick returns only after any message box it opened has been
                            // closed by a later tick, and only then are further clicks allowed.
                            bClicking = false;
                        }));
                    }
                }
            };
            answer.Start();
            // the dialog opens in a folder that exists, whatever folder it was last left in
            Field<OpenFileDialog>(viewer, "OpenReportDialog").InitialDirectory = Path.GetTempPath();
            try
            {
                MethodInfo open = viewer.GetType().GetMethod("menuOpen_Click", BindingFlags.NonPublic | BindingFlags.Instance);
                // strFile must be set before the call, because the timer reads it when the dialog
                // appears.
                strFile = notReport;
                open.Invoke(viewer, new object[] { null, EventArgs.Empty });
                // A failed load leaves the tree with no nodes.
                Assert.Empty(Field<ElroLor.CalriRen.TreeView>(viewer, "ReporterTreeView").AllNodes);
                strFile = ReportFile;
                open.Invoke(viewer, new object[] { null, EventArgs.Empty });
                // The real report then loads in full, so the earlier failure left no state behind.
                Assert.Equal(7, Field<ElroLor.CalriRen.TreeView>(viewer, "ReporterTreeView").AllNodes.Length);
                Assert.True(File.Exists(Field<string>(viewer, "PATH_TempPath") + "OverAllResults.htm"));
            }
            finally { answer.Stop(); viewer.Close(); }
        }
    }
}
