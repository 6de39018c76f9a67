/*
 * Tests of three XML stores, each writing into its own temporary folder. XmlMultiAccess files
 * name/value leaves under a path of element names. XmlMasterAccess files one DataContainer record
 * under a key path. XmlAccess keeps groups of pairs under a key and writes them out on Finish.
 * Each test writes through one instance, then reopens the file or reads it with XElement to see
 * what was really saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using MyClassLibrary.OBJECTMODEL;
using MyClassLibrary.XML;

namespace Tests
{
    public class XmlMultiAccessTests : IDisposable
    {
        private readonly TempFolder mFolder = new TempFolder();

        public void Dispose() => mFolder.Dispose();

        /// <summary>
        /// The key path names elements from the top level down; for example A, B, C means A/B/C.
        /// </summary>
        private static ArrayList Key(params string[] names) => new ArrayList(names);

        /// <summary>
        /// "x=1" becomes the pair {"x", "1"}, the name/value form the store takes as data.
        /// </summary>
        private static ArrayList Data(params string[] pairs) =>
            new ArrayList(pairs.Select(p => p.Split('=')).ToArray());

        /// <summary>
        /// Joins each row's items with commas and the rows with semicolons, so a leaf x=1 under
        /// A/B/C reads "A,B,C,x,1".
        /// </summary>
        private static string Text(ArrayList rows) =>
            string.Join(";", rows.Cast<ArrayList>().Select(r => string.Join(",", r.Cast<object>())));

        private static string Pairs(ArrayList data) =>
            string.Join(";", data.Cast<string[]>().Select(a => a[0] + "," + a[1]));

        private XmlMultiAccess Open()
        {
            var xml = new XmlMultiAccess(mFolder.Path);
            // The file name is appended to the folder path with its leading backslash, the same
            // way OpenFile builds the path.
            Assert.True(xml.Create("\\conf.xml", true));
            return xml;
        }

        private XmlMultiAccess OpenWithSampleData()
        {
            var xml = Open();
            Assert.True(xml.Add(Key("A", "B", "C"), Data("x=1", "y=2")));
            Assert.True(xml.Add(Key("A", "B", "D"), Data("z=3")));
            Assert.True(xml.Add(Key("A", "E"), Data("w=4")));
            Assert.True(xml.Add(Key("F"), Data("f=6")));
            return xml;
        }

        private XmlMultiAccess OpenFile(string content)
        {
            // The file is written before Open, so the store loads this content instead of starting
            // empty.
            File.WriteAllText(mFolder.Path + "\\conf.xml", "<ROOT>" + content + "</ROOT>");
            return Open();
        }

        [Fact]
        public void KeyPathsAreStoredReadChangedAndSaved()
        {
            var xml = OpenWithSampleData();
            Assert.Equal("x,1;y,2", Pairs(xml.Get(Key("A", "B", "C"))));
            // Adding under a key path that already exists is refused.
            Assert.False(xml.Add(Key("F"), Data("g=7")));

            // Update changes x, but y is kept, as GetAll shows below.
            Assert.True(xml.Update(Key("A", "B", "C"), Data("x=10")));
            Assert.True(xml.Delete(Key("F")));
            Assert.Null(xml.Get(Key("F")));
            // GetAll follows document order, and the deleted F no longer appears.
            Assert.Equal("A,B,C,x,10;A,B,C,y,2;A,B,D,z,3;A,E,w,4", Text(xml.GetAll()));
            Assert.True(xml.Save());
            xml.Finish();

            // A fresh instance opened on the saved file reads the same leaves, which shows that
            // Save wrote them.
            var again = Open();
            Assert.Equal("A,B,C,x,10;A,B,C,y,2;A,B,D,z,3;A,E,w,4", Text(again.GetAll()));
            Assert.Equal("w,4", Pairs(again.Get(Key("A", "E"))));
        }

        [Fact]
        public void AddUnderAnExistingFirstKeyKeepsOneFirstElement()
        {
            var xml = OpenWithSampleData();
            Assert.Equal("z,3", Pairs(xml.Get(Key("A", "B", "D"))));
            Assert.Equal("w,4", Pairs(xml.Get(Key("A", "E"))));
            Assert.True(xml.Save());
            // A/B/C, A/B/D and A/E all share one A element in the saved file, instead of each Add
            // creating a new A.
            Assert.Single(XElement.Load(mFolder.Path + "\\conf.xml").Elements("A"));
        }

        [Fact]
        public void AddGoesDownExistingLevelsAndLeavesNoStrayPath()
        {
            var xml = Open();
            Assert.True(xml.Add(Key("P", "Q", "R", "S"), Data("k=1")));
            Assert.Equal("P,Q,R,S,k,1", Text(xml.GetAll()));

            // The second Add reuses P/Q and adds only T, so GetAll shows just the two leaves and
            // no extra, empty path.
            Assert.True(xml.Add(Key("P", "Q", "T"), Data("m=2")));
            Assert.Equal("P,Q,R,S,k,1;P,Q,T,m,2", Text(xml.GetAll()));
        }

        [Fact]
        public void GetAllGivesEachLeafItsOwnPath()
        {
            var xml = OpenFile("<A><B><C><x>1</x><y>2</y></C><D><z>3</z></D></B><E><w>4</w></E></A><F><f>6</f></F>");
            Assert.Equal("A,B,C,x,1;A,B,C,y,2;A,B,D,z,3;A,E,w,4;F,f,6", Text(xml.GetAll()));

            // Leaves and nested elements under A come out in document order: v, then B/x, then u.
            xml = OpenFile("<A><v>1</v><B><x>2</x></B><u>3</u></A>");
            Assert.Equal("A,v,1;A,B,x,2;A,u,3", Text(xml.GetAll()));
        }

        [Fact]
        public void GetFindsThePathUnderEitherSiblingOfOneName()
        {
            // A holds two sibling B elements, and Get finds C under the first and D under the
            // second.
            var xml = OpenFile("<A><B><C><x>1</x></C></B><B><D><z>3</z></D></B></A>");
            Assert.Equal("x,1", Pairs(xml.Get(Key("A", "B", "C"))));
            Assert.Equal("z,3", Pairs(xml.Get(Key("A", "B", "D"))));
        }
    }

    public class XmlMasterAccessTests : IDisposable
    {
        private readonly TempFolder mFolder = new TempFolder();

        public void Dispose() => mFolder.Dispose();

        private static List<string> Key(params string[] names) => names.ToList();

        /// <summary>
        /// A record holds one price pair under the caption name, and OwnKey identifies it.
        /// </summary>
        private static DataContainer Record(string ownKey, string value) =>
            new DataContainer { OwnKey = ownKey, DataName = "caption", DataValue = new List<string[]> { new[] { "price", value } } };

        /// <summary>
        /// Each call makes a new instance on the same store.xml, so a second Open reads what the
        /// first one left in the file.
        /// </summary>
        private XmlMasterAccess Open() => new XmlMasterAccess(mFolder.Path, "\\store.xml");

        [Fact]
        public void KeyOnlyLastChildMakesNoRecordOfItsParent()
        {
            var xml = Open();
            Assert.True(xml.Add(Key("A", "B", "C"), Record("ID1", "1")));
            Assert.True(xml.Add(Key("A", "D1", "X"), Record("ID2", "2")));
            Assert.True(xml.Delete(Key("A", "D1", "X")));

            // After X is deleted, A holds only parent elements, so Get returns a container with an
            // empty OwnKey and Delete of A is refused. GetAll lists only the record at A/B/C.
            Assert.Equal(string.Empty, xml.Get(Key("A")).OwnKey);
            Assert.False(xml.Delete(Key("A")));
            var keys = new List<List<string>>();
            var data = new List<DataContainer>();
            Assert.True(xml.GetAll(ref keys, ref data));
            Assert.Equal("A/B/C", string.Join(";", keys.Select(k => string.Join("/", k))));
            Assert.Equal("ID1", Assert.Single(data).OwnKey);
        }

        [Fact]
        public void FailedUpdateKeepsTheOldRecord()
        {
            var xml = Open();
            Assert.True(xml.Add(Key("P", "D"), Record("ID1", "1")));
            // The test needs only that Update throws for this OwnKey. The old record must survive
            // that failure both in memory and in the file a new instance reads.
            Assert.ThrowsAny<Exception>(() => xml.Update(Key("P", "D"), Record("1 bad", "2")));
            Assert.Equal("ID1", xml.Get(Key("P", "D")).OwnKey);
            Assert.Equal("ID1", Open().Get(Key("P", "D")).OwnKey);
        }
    }

    public class XmlAccessTests : IDisposable
    {
        private readonly TempFolder mFolder = new TempFolder();

        public void Dispose() => mFolder.Dispose();

        private string FilePath => System.IO.Path.Combine(mFolder.Path, "groups.xml");

        private static ArrayList Pairs(params string[] pairs) =>
            new ArrayList(pairs.Select(p => p.Split('=')).ToArray());

        private static string Text(ArrayList rows) =>
            rows == null ? null : string.Join(";", rows.Cast<ArrayList>().Select(r => string.Join(",", r.Cast<object>())));

        [Fact]
        public void GroupsAreStoredSearchedDeletedAndReopened()
        {
            var xml = new XmlAccess();
            Assert.True(xml.Create(FilePath));
            Assert.True(xml.Add("K1", Pairs("a=1", "b=2")));
            Assert.True(xml.Add("K2", Pairs("c=3")));
            // Adding K1 a second time replaces its pairs, so Search returns only d=4, and K1 now
            // comes after K2 in SelectAll.
            Assert.True(xml.Add("K1", Pairs("d=4")));
            Assert.Equal("d,4", Text(xml.Search("K1")));
            // Each group appears as a KEY row holding its key, followed by one row for each pair.
            Assert.Equal("KEY,K2;c,3;KEY,K1;d,4", Text(xml.SelectAll()));
            Assert.True(xml.Delete("K2"));
            Assert.Null(xml.Search("K2"));
            // Finish writes the groups out; a new instance opened on the file sees K1 alone.
            Assert.True(xml.Finish());

            var again = new XmlAccess();
            Assert.True(again.Create(FilePath));
            Assert.Equal("KEY,K1;d,4", Text(again.SelectAll()));
        }

        [Fact]
        public void DeletingEveryGroupEmptiesTheFile()
        {
            var xml = new XmlAccess();
            Assert.True(xml.Create(FilePath));
            Assert.True(xml.Add("K1", Pairs("a=1")));
            Assert.True(xml.Add("K2", Pairs("b=2")));
            Assert.True(xml.Finish());

            // The same instance can be created again after Finish and picks up the groups that
            // were just written.
            Assert.True(xml.Create(FilePath));
            Assert.True(xml.Delete("K1"));
            Assert.True(xml.Delete("K2"));
            Assert.True(xml.Finish());

            var again = new XmlAccess();
            Assert.True(again.Create(FilePath));
            // With every group deleted, the file still opens, and a search for either key returns
            // null.
            Assert.Null(again.Search("K1"));
            Assert.Null(again.Search("K2"));
        }
    }
}
