/*
 * Checks the language dictionaries under Lang in the output folder against the sources. The first
 * test scans every .cs, .xaml and .addin file under the folder that holds Client.sln and collects
 * each text key the program reads. It then requires every one of those keys to have real text in
 * both zh-cn and en-us. The second test loads the same dictionaries through Dictionary and checks
 * that each format text has exactly its expected placeholders. A key is turned into a pair only by
 * Dictionary, so both tests depend on each entry carrying an x:Key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Client.Tests.Shared
{
    /// <summary>
    /// 008's language dictionaries (zh-cn, en-us): the texts that every screen, message and menu reads
    /// by key, through IsFitLanguageService, TryFindResource and the shell's "${res:Key}".
    /// </summary>
    public class LanguageTests
    {
        private static readonly string[] Languages = { "zh-cn", "en-us" };

        /// <summary>
        /// Maps each top-level element's x:Key to its text. ToDictionary throws if two entries
        /// share a key or if an entry has no key, so either case fails the test that loads it.
        /// </summary>
        private static Dictionary<string, string> Dictionary(string language)
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            XDocument dictionary = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang", language + ".xaml"));
            return dictionary.Root.Elements().ToDictionary(e => (string)e.Attribute(x + "Key"), e => e.Value);
        }

        [Fact]
        public void EveryKeyTheProgramReadsHasTextInBothLanguages()
        {
            DirectoryInfo root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test output folder to the folder holding Client.sln and takes that
            // as the source root.
            while (!File.Exists(Path.Combine(root.FullName, "Client.sln")))
            {
                root = root.Parent;
            }
            // The first branch takes LNG_ names that follow a quote or an opening bracket, so
            // "LNG_Save" gives LNG_Save. The second branch takes the key inside "${res:...}", dots
            // included, so "${res:Global.OK}" gives Global.OK.
            Regex key = new Regex(@"(?<=[""\[])LNG_\w+|(?<=\$\{res:)[\w.]+(?=\})");
            // Names passed as the first argument of PropertyService.Get are setting names, not
            // text keys, so they are collected here and removed from the set later.
            Regex setting = new Regex(@"(?<=PropertyService\.Get\("")LNG_\w+");
            HashSet<string> read = new HashSet<string>(), settings = new HashSet<string>();
            foreach (string file in Directory.EnumerateFiles(root.FullName, "*.*", SearchOption.AllDirectories))
            {
                string relative = file.Substring(root.FullName.Length);
                // The relative path begins with a separator, so top-level bin, obj, tests and Lang
                // folders are excluded as well as nested ones.
                if (Regex.IsMatch(relative, @"[\\/](bin|obj|tests|Lang)[\\/]") || !Regex.IsMatch(file, @"\.(cs|xaml|addin)$"))
                {
                    continue;
                }
                string text = File.ReadAllText(file);
                read.UnionWith(key.Matches(text).Cast<Match>().Select(m => m.Value));
                settings.UnionWith(setting.Matches(text).Cast<Match>().Select(m => m.Value));
            }
            // "Key" and LNG_Key are the examples of two comments; the settings are read from Properties.xml.
            read.ExceptWith(settings);
            read.Remove("Key");
            read.Remove("LNG_Key");

            // Guards the scan itself: if the walk found almost no sources, the empty check below
            // would pass with nothing tested.
            Assert.True(read.Count > 600);
            foreach (string language in Languages)
            {
                Dictionary<string, string> texts = Dictionary(language);
                // A key fails if it is missing, if its text is just the key itself, or if its text
                // is blank.
                Assert.Empty(read.Where(k => !texts.ContainsKey(k) || texts[k] == k || texts[k].Trim().Length == 0));
            }
        }

        [Theory]
        [InlineData("LNG_LoginSerInfo", 3)]
        public void FormatTextsHoldTheirPlaceholders(string key, int arguments)
        {
            foreach (string language in Languages)
            {
                string text = Dictionary(language)[key];
                // Counts distinct single-digit placeholders, so a repeated {0} counts once.
                Assert.Equal(arguments, Regex.Matches(text, @"\{\d\}").Cast<Match>().Select(m => m.Value).Distinct().Count());
                // Formatting with the arguments "{0}", "{1}", "{2}" gives the text back unchanged
                // only if every index is below the count and the braces are well formed; an index
                // out of range makes string.Format throw.
                Assert.Equal(text, string.Format(text, Enumerable.Range(0, arguments).Select(i => "{" + i + "}").ToArray()));
            }
        }
    }
}
