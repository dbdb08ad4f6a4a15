/*
 * Tests open, create, write, save and reopen settings and script files through XmlMgr. Every test
 * path sits under a new temp folder with a "sub" subfolder that TempFile does not create. Reads
 * fall back to the caller's default when the document is unloaded, the path is missing or the text
 * does not parse. The typed GetValue overload is chosen by the default's type. ParserTests checks
 * Common.Parser's number, boolean and date parsers and its marker-based text helpers.
 */
using System;
using System.IO;
using Xunit;

namespace FunctionalTester.Tests
{
    /// <summary>The XmlMgr calls the program makes on its settings file and on scripts.</summary>
    public class XmlMgrTests
    {
        static string TempFile(string name)
        {
            // Only a path is built. The tests that write a file themselves create its folder
            // first, while CreateXmlFile is expected to create missing folders itself.
            return Path.Combine(Path.GetTempPath(), "ft-xml-" + Guid.NewGuid().ToString("N"), "sub", name);
        }

        [Fact]
        public void SettingsFileIsCreatedWrittenSavedAndReadBack()
        {
            string file = TempFile("FunctionalTester.ini");
            var xml = new XmlMgr.XmlMgr();
            Assert.True(xml.CreateXmlFile(file, "Settings"));
            Assert.True(File.Exists(file));

            xml.SetValue("ProductInfo/ProductVersion", "2.27");
            xml.SetValue("Playback/Delay", 250);
            xml.SetValue("Recording/SmartRecording", true);
            // The value holds "<" and ">", so it must be escaped on save and unescaped on read to
            // match.
            xml.SetAttributeValue("RecentFiles/File", "Path", "a<b>.nscr");
            Assert.True(xml.NeedToSave);
            Assert.True(xml.SaveXmlFile());
            // Saving clears the changed flag.
            Assert.False(xml.NeedToSave);

            var reopened = new XmlMgr.XmlMgr();
            Assert.True(reopened.OpenXmlFile(file));
            Assert.Equal("Settings", reopened.BaseName);
            Assert.Equal("2.27", reopened.GetValue("ProductInfo/ProductVersion", ""));
            // The same text "2.27" reads as a string or a double, depending on the default's type.
            Assert.Equal(2.27, reopened.GetValue("ProductInfo/ProductVersion", -1.0));
            Assert.Equal(250, reopened.GetValue("Playback/Delay", 0));
            Assert.True(reopened.GetValue("Recording/SmartRecording", false));
            Assert.Equal("a<b>.nscr", reopened.GetAttributeValue(reopened.GetXmlNode("RecentFiles/File"), "Path", ""));
        }

        [Fact]
        public void MissingOrMalformedValuesGiveTheDefaults()
        {
            var xml = new XmlMgr.XmlMgr();
            Assert.Equal("none", xml.GetValue("A/B", "none"));   // nothing loaded yet
            xml.LoadXmlStr("<Settings><Count>abc</Count><Flag>yes</Flag><Parent><Child/></Parent></Settings>");
            // "abc" does not parse as an int, so the default 7 comes back.
            Assert.Equal(7, xml.GetValue("Count", 7));
            Assert.True(xml.GetValue("Flag", true));
            Assert.Equal("dflt", xml.GetValue("Parent", "dflt"));   // element content is no value
            Assert.Equal("dflt", xml.GetValue("Missing/Path", "dflt"));
            // A missing attribute gives the default, typed the same way as GetValue.
            Assert.Equal(3, xml.GetAttributeValue(xml.GetXmlNode("Count"), "Nope", 3));
        }

        [Fact]
        public void DeleteNodeAndNeedToSaveEventFireOnlyOnChange()
        {
            var xml = new XmlMgr.XmlMgr();
            int raised = 0;
            xml.NeedToSaveChanged_Event += () => raised++;
            xml.CreateEmptyScript("Script");
            xml.SetValue("Section/Title", "one");
            xml.SetValue("Section/Title", "two");
            // Only one event is raised across the three changing calls, so the event follows
            // changes of the flag rather than each write.
            Assert.Equal(1, raised);
            Assert.Equal("two", xml.GetValue("Section/Title", ""));

            Assert.True(xml.DeleteXmlNode("Section"));
            Assert.Null(xml.GetXmlNode("Section"));
            // DeleteXmlNode returns true even when the node is already gone.
            Assert.True(xml.DeleteXmlNode("Section"));   // deleting what is gone is no failure
        }

        [Fact]
        public void ValueWrittenOverPlainTextOfAHandEditedFileIsSaved()
        {
            string file = TempFile("FunctionalTester.ini");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The file is written by hand with CRLF line breaks and the old value as plain element
            // text.
            File.WriteAllText(file, "<?xml version=\"1.0\"?>\r\n<Settings><Playback><Delay>100</Delay></Playback></Settings>");
            var xml = new XmlMgr.XmlMgr();
            Assert.True(xml.OpenXmlFile(file));
            xml.SetValue("Playback/Delay", 250);
            Assert.True(xml.SaveXmlFile());

            var reopened = new XmlMgr.XmlMgr();
            Assert.True(reopened.OpenXmlFile(file));
            Assert.Equal(250, reopened.GetValue("Playback/Delay", 0));
        }

        [Fact]
        public void IndexedNodeBeyondTheLastIsCreatedWithItsMissingSiblings()
        {
            var xml = new XmlMgr.XmlMgr();
            Assert.True(xml.CreateXmlFile(TempFile("a.nscr"), "Script"));
            // a function's third parameter written before the first two
            System.Xml.XmlNode parm = xml.CreateXmlNode(xml.TopXmlNode, "Function/Parm[2]");
            Assert.Equal("Function", parm.ParentNode.Name);
            Assert.Equal(3, parm.ParentNode.ChildNodes.Count);
            // Asking for the same indexed path returns the node that was just created.
            Assert.Same(parm, xml.GetXmlNode("Function/Parm[2]"));
        }

        [Fact]
        public void OpenFailsOnMissingOrBrokenFile()
        {
            var xml = new XmlMgr.XmlMgr();
            Assert.False(xml.OpenXmlFile(TempFile("missing.nscr")));
            string broken = TempFile("broken.nscr");
            Directory.CreateDirectory(Path.GetDirectoryName(broken));
            File.WriteAllText(broken, "<Script><unclosed></Script>");
            Assert.False(xml.OpenXmlFile(broken));
            // A failed parse leaves nothing loaded, and SaveXmlFile then returns false.
            Assert.False(xml.IsLoaded);
            Assert.False(xml.SaveXmlFile());
        }
    }

    public class ParserTests
    {
        [Fact]
        public void NumberParsersTakeGoodInputAndDefaultOnBad()
        {
            // "-42" parses, but a leading "+" or trailing text gives the default 9. The
            // one-argument call on null gives 0.
            Assert.Equal(-42L, Common.Parser.LongParser("-42", 9));
            Assert.Equal(9L, Common.Parser.LongParser("+42", 9));
            Assert.Equal(9L, Common.Parser.LongParser("4x", 9));
            Assert.Equal(0L, Common.Parser.LongParser(null));
            Assert.Equal(12, Common.Parser.Int32Parser("12", 1));
            // 99999999999 exceeds Int32.MaxValue (2147483647), so the default 1 comes back instead
            // of an overflow.
            Assert.Equal(1, Common.Parser.Int32Parser("99999999999", 1));
            Assert.Equal(0.5, Common.Parser.DoubleParser(".5", 1));
            Assert.Equal(1.0, Common.Parser.DoubleParser("abc", 1));
        }

        [Fact]
        public void BooleanAndDateParsers()
        {
            // Matching is case-insensitive. "tru" is not accepted and falls back to the default
            // false.
            Assert.True(Common.Parser.BooleanParser("TRUE", false));
            Assert.False(Common.Parser.BooleanParser("false", true));
            Assert.True(Common.Parser.BooleanParser("yes", true));
            Assert.False(Common.Parser.BooleanParser("tru", false));
            Assert.Equal(new DateTime(2014, 2, 10), Common.Parser.DateTimeParser("2014-02-10"));
            // An empty string gives DateTime.MinValue.
            Assert.Equal(new DateTime(1, 1, 1), Common.Parser.DateTimeParser(""));
        }

        [Fact]
        public void GetBetweenFindsTheTextBetweenMarkers()
        {
            // GetBetween searches from position 0 and returns the text between the two markers.
            Assert.Equal("Title", Common.Parser.GetBetween(0, "<title>Title</title>", "<title>", "</title>"));
            // When the markers are absent, the input comes back whole.
            Assert.Equal("no markers", Common.Parser.GetBetween(0, "no markers", "<a>", "</a>"));
            // RemoveBetween drops both markers and the text between them: "a[bc]d" becomes "ad".
            Assert.Equal("ad", Common.Parser.RemoveBetween(0, "a[bc]d", "[", "]"));
        }
    }
}
