/*
 * Tests small helpers: the OS version string, string shortening, indented XML output and the sort
 * order of file and shape index entries.
 */
using System.Collections.Generic;
using System.Xml;
using Common.Gallery;
using Xunit;

namespace Common.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void OsVersionOnMonoUnderLinuxIsNone()
        {
            // The expected value ties this test to the platform it runs on.
            Assert.Equal("NONE", Consts.GetOSVersion());
        }

        [Fact]
        public void SimplifiedStringCutsLongStringsOnly()
        {
            // A string longer than 10 characters keeps 7 of them plus three dots, 10 in all. A
            // string of exactly 10 comes back unchanged.
            Assert.Equal("0123456...", Utilities.Utilities.GetSimplifiedString("0123456789abc", 10));
            Assert.Equal("0123456789", Utilities.Utilities.GetSimplifiedString("0123456789", 10));
        }

        [Fact]
        public void XmlToStringIsIndentedAndLoadsBack()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<Gallery><Shapes><Shape Left=\"1\" /></Shapes></Gallery>");

            var text = Utilities.Utilities.XmlToString(doc);
            // Child elements are indented by two spaces. Carriage returns are removed so either
            // line ending passes, and the text must load back to the same XML.
            Assert.Contains("\n  <Shapes>", text.Replace("\r", ""));
            var back = new XmlDocument();
            back.LoadXml(text);
            Assert.Equal(doc.DocumentElement.OuterXml, back.DocumentElement.OuterXml);
        }

        [Fact]
        public void IndexEntriesSortByIndex()
        {
            // Entries are created out of order and must sort by their first, index argument: 3, 1,
            // 2 gives a, b, c, and 2, 1 gives a, b.
            var files = new List<FileIndexInfo> { new FileIndexInfo(3, "c"), new FileIndexInfo(1, "a"), new FileIndexInfo(2, "b") };
            files.Sort();
            Assert.Equal(new[] { "a", "b", "c" }, files.ConvertAll(f => f.Filename));

            var shapes = new List<ShapeIndexInfo> { new ShapeIndexInfo(2, "乙", "b", ""), new ShapeIndexInfo(1, "甲", "a", "") };
            shapes.Sort();
            Assert.Equal(new[] { "a", "b" }, shapes.ConvertAll(s => s.NameEn));
        }
    }
}
