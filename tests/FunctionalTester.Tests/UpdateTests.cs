/*
 * Starts a Python HTTP server script as a child process on a free loopback port, serving a
 * temporary releases folder, then drives the version check, the page reader and the update manager
 * against it. The constructor writes release 2.28 of two files, launches the script and reads its
 * first output line to learn the base address; Dispose kills the process and deletes the folder,
 * so each test gets its own server and tree. Tests that change global settings put them back in
 * finally blocks. One test runs its own raw TcpListener to send a reply that breaks off
 * mid-transfer, and a WinForms timer answers the dialog this raises.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using DownloadForm = FunctionalTester.DownloadForm;
using Tester = FunctionalTester.FunctionalTester;
using TesterGlobals = FunctionalTester.Globals;

namespace FunctionalTester.Tests
{
    // The update check and the update manager against the vendor's server stand-in
    // (stubs/UpdateServer) on 127.0.0.1, serving a release 2.28 of two files.
    [Collection("WinForms")]
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// Unique per instance so repeated runs never share a release tree; it is the server's
        /// releases root and is deleted whole in Dispose.
        /// </summary>
        readonly string m_strReleases = Path.Combine(Path.GetTempPath(), "UpdateTests_" + Guid.NewGuid().ToString("N"));
        readonly Process m_Server;
        /// <summary>
        /// The tests append relative paths such as "Updates/Pages/1.0/Start.htm" straight onto it,
        /// so it is used as a base that already ends with a separator.
        /// </summary>
        readonly string m_strServer;

        public UpdateTests()
        {
            // Layout is root, product folder, version folder; over HTTP the same files are reached
            // under "Updates/FunctionalTester/2.28/".
            string strRelease = Path.Combine(m_strReleases, "FunctionalTester", "2.28");
            Directory.CreateDirectory(Path.Combine(strRelease, "sub"));
            File.WriteAllText(Path.Combine(strRelease, "a.txt"), "first file");
            File.WriteAllText(Path.Combine(strRelease, "sub", "b.txt"), "second file");

            // Climbs three levels from the test output folder to reach the script; both paths are
            // quoted below because the temp folder may contain spaces.
            string strScript = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "stubs", "UpdateServer", "update_server.py"));
            // Port 0 lets the script pick any free port, which is why the address is read back
            // from its output rather than fixed here.
            m_Server = Process.Start(new ProcessStartInfo("python3", "\"" + strScript + "\" --port 0 --releases \"" + m_strReleases + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            // ReadLine blocks until the server prints its first line; if the script does not
            // start, it returns null and Replace throws, failing the constructor.
            m_strServer = m_Server.StandardOutput.ReadLine().Replace("Listening on ", "");
        }

        public void Dispose()
        {
            // Waiting for exit after Kill means the process has ended before its releases folder
            // is deleted.
            m_Server.Kill();
            m_Server.WaitForExit();
            Directory.Delete(m_strReleases, true);
        }

        [Fact]
        public void VersionCheckReportsANewerVersionAndNotAnEqualOne()
        {
            // Saved with the global tester so the finally block restores both; other tests in the
            // same collection run with these globals.
            string strDomain = Product.ProductInformation.IxmerioDomain;
            var previous = TesterGlobals.g_WebAutomation;
            // The check asks the domain setting, as the admin menu's Local Host choice sets it.
            Product.ProductInformation.IxmerioDomain = m_strServer;
            // A fresh tester is installed as the global one for the check, then disposed and
            // replaced in finally.
            TesterGlobals.g_WebAutomation = new Tester(new string[0]);
            try
            {
                bool bNewer = false;
                // The return value says the check completed; the ref flag says whether the
                // server's newest release is above this program's version.
                Assert.True(new DownloadForm().NewVersionAvailable(ref bNewer));
                Assert.True(bNewer);

                // The server's newest release is now this program's own version, 2.27.
                Directory.Move(Path.Combine(m_strReleases, "FunctionalTester", "2.28"), Path.Combine(m_strReleases, "FunctionalTester", "2.27"));
                Assert.True(new DownloadForm().NewVersionAvailable(ref bNewer));
                Assert.False(bNewer);
            }
            finally
            {
                TesterGlobals.g_WebAutomation.Dispose();
                TesterGlobals.g_WebAutomation = previous;
                Product.ProductInformation.IxmerioDomain = strDomain;
            }
        }

        [Fact]
        public void PageReadFollowsARefreshToAMixedCasePageAndKeepsItsText()
        {
            string strPages = Path.Combine(m_strReleases, "Pages", "1.0");
            Directory.CreateDirectory(strPages);
            // A zero-delay refresh with a relative URL; the read is expected to follow it and
            // return Next.htm's body instead of this page.
            File.WriteAllText(Path.Combine(strPages, "Start.htm"), "<html><head><meta http-equiv=\"refresh\" content=\"0;URL=Next.htm\"></head></html>");
            // Non-ASCII text checks that the returned string keeps its characters through
            // decoding.
            File.WriteAllText(Path.Combine(strPages, "Next.htm"), "<html><body>Grüße</body></html>");
            // A delayed refresh with no URL, so there is no other page to follow.
            File.WriteAllText(Path.Combine(strPages, "Self.htm"), "<html><head><meta http-equiv=\"refresh\" content=\"30\"></head><body>news</body></html>");
            File.WriteAllText(Path.Combine(strPages, "Ping.htm"), "<html><head><meta http-equiv=\"refresh\" content=\"0;URL=Pong.htm\"></head></html>");
            File.WriteAllText(Path.Combine(strPages, "Pong.htm"), "<html><head><meta http-equiv=\"refresh\" content=\"0;URL=Ping.htm\"></head></html>");

            string strPage = "";
            // strPage is passed by ref and overwritten by each read, so every assertion sees only
            // the latest page.
            Assert.Equal(Common.WebConnection.SatusReturn.Ok, Common.WebConnection.GetWebPage(m_strServer + "Updates/Pages/1.0/Start.htm", ref strPage));
            Assert.Equal("<html><body>Grüße</body></html>", strPage);

            // A page that refreshes itself is read once.
            Assert.Equal(Common.WebConnection.SatusReturn.Ok, Common.WebConnection.GetWebPage(m_strServer + "Updates/Pages/1.0/Self.htm", ref strPage));
            Assert.Contains("news", strPage);

            // Two pages that refresh to each other end the read.
            Assert.Equal(Common.WebConnection.SatusReturn.Ok, Common.WebConnection.GetWebPage(m_strServer + "Updates/Pages/1.0/Ping.htm", ref strPage));
            Assert.Equal(ElroLor.WebConnection.SatusReturn.Ok, ElroLor.WebConnection.GetWebPage(m_strServer + "Updates/Pages/1.0/Ping.htm", ref strPage));
        }

        [Fact]
        public void UpdateManagerDownloadsTheReleaseAndCopiesItToTheDestination()
        {
            string strProduct = "UpdateTest" + Guid.NewGuid().ToString("N");
            string strDestination = Path.Combine(m_strReleases, "installed");
            Directory.CreateDirectory(strDestination);

            // As the tester's Update Now starts it, without a program to start again.
            var updater = new DownloadUpdates.DownloadUpdate(new[] { "ProductNameDesc=" + strProduct,
                "DestinationFolder=" + strDestination, "WWWBase=" + m_strServer + "Updates/FunctionalTester/2.28/" });
            // Downloads are staged in a folder named after the product beside the running
            // executable; the unique name keeps runs apart and finally deletes it.
            string strStaging = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), strProduct);
            try
            {
                // The assertions read the copied files straight after Show, so downloading and
                // copying must be done before Show returns.
                updater.Show();
                Assert.Equal("first file", File.ReadAllText(Path.Combine(strDestination, "a.txt")));
                Assert.Equal("second file", File.ReadAllText(Path.Combine(strDestination, "sub", "b.txt")));
                updater.Close();

                // The list kept in the staging folder for resuming marks both files done.
                var list = new XmlDocument();
                list.Load(Path.Combine(strStaging, "WebList.xml"));
                XmlNodeList files = list.SelectNodes("//file");
                // One entry per file of the release: a.txt and sub/b.txt.
                Assert.Equal(2, files.Count);
                foreach (XmlNode file in files)
                {
                    // Flags are compared as the text written in the XML, "False".
                    Assert.Equal("False", file["NeedToDownload"].InnerText);
                    Assert.Equal("False", file["NeedToCopyToDestination"].InnerText);
                }
            }
            finally
            {
                updater.Dispose();
                if (Directory.Exists(strStaging))
                    Directory.Delete(strStaging, true);
            }
        }

        [Fact]
        public void FileWhoseDownloadBreaksOffIsNotCopiedOverTheInstalledOne()
        {
            string strProduct = "UpdateTest" + Guid.NewGuid().ToString("N");
            string strDestination = Path.Combine(m_strReleases, "installed");
            Directory.CreateDirectory(strDestination);
            File.WriteAllText(Path.Combine(strDestination, "a.txt"), "installed file");

            // a server whose reply for a.txt breaks off after its first bytes (a bad chunk)
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            // A background thread does not keep the test host alive; server.Stop in finally makes
            // AcceptTcpClient throw, the empty catch swallows it and the loop ends.
            new Thread(() =>
            {
                try
                {
                    while (true)
                        using (TcpClient client = server.AcceptTcpClient())
                        {
                            var reader = new StreamReader(client.GetStream());
                            // The request line picks the reply: a path containing a.txt gets the
                            // broken file, anything else gets the file list.
                            bool bFile = reader.ReadLine().Contains("a.txt");
                            // Reads header lines up to the blank one so the whole request is
                            // consumed before replying.
                            while (reader.ReadLine().Length > 0) { }
                            string strBody = "<list><base>2.28</base><files><file><date>2014-01-01T00:00:00</date><filename>2.28/a.txt</filename></file></files></list>";
                            // The chunked reply declares 5 bytes, sends "new f", then a size line
                            // "zz" that is not hex and no final zero-size chunk, so the body never
                            // completes. Content-Length uses strBody.Length, which equals its byte
                            // count because the body is ASCII.
                            byte[] reply = Encoding.ASCII.GetBytes(bFile
                                ? "HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\nConnection: close\r\n\r\n5\r\nnew f\r\nzz\r\n"
                                : "HTTP/1.1 200 OK\r\nContent-Length: " + strBody.Length + "\r\nConnection: close\r\n\r\n" + strBody);
                            client.GetStream().Write(reply, 0, reply.Length);
                        }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();

            var updater = new DownloadUpdates.DownloadUpdate(new[] { "ProductNameDesc=" + strProduct,
                "DestinationFolder=" + strDestination, "WWWBase=http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/" });
            string strStaging = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), strProduct);
            // the user goes on after the download problem
            int nAsked = 0;
            // A WinForms timer ticks on the UI thread even while a modal dialog runs its own loop;
            // each 200 ms tick sets Yes on every open modal form, which closes it and lets the
            // update go on.
            var answer = new System.Windows.Forms.Timer { Interval = 200 };
            answer.Tick += (s, e) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                {
                    nAsked++;
                    dialog.DialogResult = DialogResult.Yes;
                }
            };
            answer.Start();
            try
            {
                updater.Show();
                // At least one dialog must have appeared, so the broken download was reported to
                // the user.
                Assert.NotEqual(0, nAsked);
                // The installed file still holds its old text, so the partial "new f" download was
                // not copied over it.
                Assert.Equal("installed file", File.ReadAllText(Path.Combine(strDestination, "a.txt")));
            }
            finally
            {
                // The timer is disposed first so no tick runs against forms being closed below.
                answer.Dispose();
                server.Stop();
                updater.Close();
                updater.Dispose();
                if (Directory.Exists(strStaging))
                    Directory.Delete(strStaging, true);
            }
        }
    }
}
