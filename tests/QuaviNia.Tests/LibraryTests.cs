/*
 * Tests the BraveRix helper classes against real files: a SQLite tag store, an Excel importer, XML
 * language packs and XML config items. Each test instance creates its own temporary folder in the
 * constructor, and Dispose deletes it with everything inside, so files written by one test never
 * meet another. WritePack writes a one-item language pack file that the two LangString tests load
 * or scan.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BraveRix;
using BraveRix.Utils;
using OfficeOpenXml;
using Xunit;

namespace QuaviNia.Tests
{
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so the folder name is unique for
        /// each test instance.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "quavinia-" + Guid.NewGuid().ToString("N"));

        public LibraryTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The recursive delete removes the databases, workbooks and packs that the test left
            // behind.
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void SQLiteHelperKeepsTagIdsUntilCleared()
        {
            string path = Path.Combine(_dir, "tags.db");
            var sqlite = new SQLiteHelper(path);
            Assert.False(sqlite.DoesTagIdExist("900123456789"));

            sqlite.InsertRecord("900123456789");
            Assert.True(sqlite.DoesTagIdExist("900123456789"));

            // An existing file is opened as it is, with its rows.
            var reopened = new SQLiteHelper(path);
            Assert.True(reopened.DoesTagIdExist("900123456789"));

            reopened.ClearRecord();
            // The rows are cleared through the second instance but checked through the first, so
            // the two instances share the rows stored in the file.
            Assert.False(sqlite.DoesTagIdExist("900123456789"));
        }

        [Fact]
        public void ImportExcelReadsTheRowsBelowTheHeaderOfTheFirstSheet()
        {
            string path = Path.Combine(_dir, "tags.xlsx");
            using (var package = new ExcelPackage())
            {
                var tags = package.Workbook.Worksheets.Add("Tags");
                // Row 1 is the header, and the test expects it to be skipped.
                tags.Cells["A1:C1"].LoadFromArrays(new[] { new object[] { "TagId", "Text1", "Text2" } });
                tags.Cells["A2:C3"].LoadFromArrays(new[]
                {
                    new object[] { "900123456789", "Cow 12", "A1" },
                    new object[] { "900000000002", "Calf", null }
                });
                package.Workbook.Worksheets.Add("Other").Cells["A1:A4"].LoadFromArrays(
                    Enumerable.Range(0, 4).Select(i => new object[] { "other" }));
                package.SaveAs(new FileInfo(path));
            }

            // The second sheet holds four rows, yet only two rows are expected, so only the first
            // sheet is read. The null in C3 must come back as a null TagText2.
            var rows = ExcelImporter.ImportExcel(path);

            Assert.Equal(2, rows.Count);
            Assert.Equal(new[] { "900123456789", "Cow 12", "A1" }, new[] { rows[0].TagId, rows[0].TagText1, rows[0].TagText2 });
            Assert.Equal(new[] { "900000000002", "Calf", null }, new[] { rows[1].TagId, rows[1].TagText1, rows[1].TagText2 });
        }

        private string WritePack(string name, string type)
        {
            string path = Path.Combine(_dir, name);
            // LangString reads this layout: a Root element, then a LanguagePack element with a
            // Type attribute, then Item elements that carry Name and Text.
            new XDocument(new XElement("Root", new XElement("LanguagePack", new XAttribute("Type", type),
                new XElement("Item", new XAttribute("Name", "Title"), new XAttribute("Text", "Reader"))))).Save(path);
            return path;
        }

        [Fact]
        public void LangStringListsThePacksOfAFolderByType()
        {
            var lang = new LangString();
            lang.Init(_dir);
            // An empty folder yields null, not an empty list.
            Assert.Null(lang.GetLangTypes());

            string english = WritePack("english.xml", "English");
            WritePack("german.XML", "German");
            new XDocument(new XElement("Root", new XElement("Other"))).Save(Path.Combine(_dir, "other.xml"));
            // Init is called again so that it rescans the folder after the files are written. Of
            // the three files, only english.xml is expected. The list leaves out german.XML, whose
            // extension is upper case, and other.xml, which has no LanguagePack element.
            lang.Init(_dir);

            Assert.Equal(new[] { "English" }, lang.GetLangTypes());
            Assert.Equal(english, lang.GetLangTypeFilePath("English"));
        }

        [Fact]
        public void LangStringLoadsAndStoresAPack()
        {
            var lang = new LangString();
            Assert.True(lang.LoadLanguage(WritePack("english.xml", "English")));
            Assert.Equal("English", lang.LangType);
            // Lookup ignores case, and a missing key returns the key itself.
            Assert.Equal("Reader", lang["TITLE"]);
            Assert.Equal("Unknown", lang["Unknown"]);

            // Setting a new key adds it. StoreLanguage then writes that key together with the
            // loaded Title item and the pack type, and the round trip below checks all three.
            lang["Save"] = "Store";
            string stored = Path.Combine(_dir, "stored.xml");
            Assert.True(lang.StoreLanguage(stored));

            var loaded = new LangString();
            Assert.True(loaded.LoadLanguage(stored));
            Assert.Equal("English", loaded.LangType);
            Assert.Equal(new[] { "Reader", "Store" }, new[] { loaded["title"], loaded["save"] });
        }

        [Fact]
        public void ConfigStringStoresAndLoadsItsItems()
        {
            var config = new ConfigString();
            config["Port"] = "COM3";
            config["Baudrate"] = "115200";
            var parent = new XElement("Settings");
            config.Store(parent);

            var loaded = new ConfigString();
            Assert.True(loaded.Load(parent));
            // The keys must come back in the same order in which they were set.
            Assert.Equal(config.Keys, loaded.Keys);
            Assert.Equal(new[] { "COM3", "115200" }, new[] { loaded["Port"], loaded["Baudrate"] });

            // A parent element with no stored items makes Load return false.
            Assert.False(new ConfigString().Load(new XElement("Settings")));
        }
    }
}
