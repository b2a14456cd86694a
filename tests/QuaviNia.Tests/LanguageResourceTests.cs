/*
 * Checks that every language dictionary defines every resource key the sources use: it reads all
 * .cs and .xaml text under src, collects keys from FindResource("…") calls and StaticResource or
 * DynamicResource references plus dictionary names from "Resources/Name.xaml" strings, then loads
 * each dictionary and compares its x:Key values.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace QuaviNia.Tests
{
    public class LanguageResourceTests
    {
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        [Fact]
        public void EveryDictionaryTheLanguageSwitchLoadsDefinesEveryKeyTheCodeLooksUp()
        {
            // Walks up from the test output folder until a directory holding src/QuaviNia is
            // found.
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "src", "QuaviNia"))) dir = Path.GetDirectoryName(dir);
            string src = Path.Combine(dir, "src");
            string code = string.Concat(Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
                .Concat(Directory.GetFiles(src, "*.xaml", SearchOption.AllDirectories))
                .Select(File.ReadAllText));

            var keys = Regex.Matches(code, @"FindResource\(""(\w+)""\)|(?:Static|Dynamic)Resource (\w+)")
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value)
                .Distinct().ToList();
            var dictionaries = Regex.Matches(code, @"""Resources/(\w+)\.xaml""")
                .Select(m => m.Groups[1].Value).Distinct().ToList();

            // Exactly ten distinct dictionary names must be referenced.
            Assert.Equal(10, dictionaries.Count);
            // A known key must be found, so a regex that matches nothing cannot pass the loop
            // below with no keys to check.
            Assert.Contains("chooseFileType", keys);
            foreach (string language in dictionaries)
            {
                // Only direct children of the dictionary root are read for x:Key.
                var defined = XDocument.Load(Path.Combine(src, "QuaviNia", "Resources", language + ".xaml"))
                    .Root.Elements().Select(e => (string)e.Attribute(Xaml + "Key")).ToList();
                Assert.All(keys, key => Assert.True(defined.Contains(key), language + " lacks " + key));
            }
        }
    }
}
