/*
 * Tests of two helpers: Sanitize.cleaning, which strips characters that XML does not allow, and
 * ClassProperty, which lists a type's properties as rows of name and value. Each row is an
 * ArrayList holding the name first and the value second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using MyClassLibrary.TOOL;
using MyClassLibraly.TOOL;

namespace Tests
{
    public class ToolTests
    {
        [Fact]
        public void SanitizeKeepsOnlyCharactersLegalInXml()
        {
            // U+0001, U+001F and U+FFFE are outside the XML 1.0 character range and are removed.
            // Tab, line feed and carriage return are allowed and are kept.
            Assert.Equal("a\tb\nc\rd", Sanitize.cleaning("a\u0001\tb\n\u001Fc\rd\uFFFE"));
            // Surrogate pairs that form valid characters outside the BMP pass through unchanged.
            Assert.Equal("𠮷 😀", Sanitize.cleaning("𠮷 😀"));
            // Here the two surrogate halves are separated by "b", so each one stands alone and
            // both are dropped.
            Assert.Equal("ab", Sanitize.cleaning("a\uD842b\uDFB7"));
            Assert.Null(Sanitize.cleaning(string.Empty));
        }

        private class Sample
        {
            public static string Name { get; set; } = "static";
            public static int Count { get; set; } = 3;
            public string Text { get; set; } = "text";
            public int Number { get; set; } = 7;
        }

        [Fact]
        public void ClassPropertyListsPropertiesAndValues()
        {
            // Only static properties of type string are listed, so Count (an int) is left out and
            // only Name appears.
            var statics = ClassProperty.GetAllStaticProperty(typeof(Sample), typeof(string));
            Assert.Equal(new object[] { "Name", "static" }, ((ArrayList)Assert.Single(statics)).ToArray());

            var all = ClassProperty.GetAllProperty(new Sample()).Cast<ArrayList>().Select(r => r.ToArray()).ToList();
            Assert.Contains(new object[] { "Text", "text" }, all);
            Assert.Contains(new object[] { "Number", 7 }, all);

            // An indexer has no single value, so none is read for it, even from an empty list.
            var list = ClassProperty.GetAllProperty(new List<int>()).Cast<ArrayList>().Select(r => r.ToArray()).ToList();
            Assert.Contains(new object[] { "Item", null }, list);
            Assert.Contains(new object[] { "Count", 0 }, list);
            // A null object throws exactly System.Exception.
            Assert.Throws<Exception>(() => ClassProperty.GetAllProperty(null));
        }
    }
}
