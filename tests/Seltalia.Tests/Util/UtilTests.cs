/*
 * Exercises the utility layer: layered configuration files, CSV tables, localization lookups, log
 * writers, the XML editor's gzip files and location parsing, and the timer. The field initializer
 * and the constructor give each test instance a fresh temp directory, and Dispose deletes it
 * recursively, so files made with Write do not outlive the test. UnderDecimalComma swaps the
 * thread culture for a body and restores it in finally. The configuration and location tests use
 * it to check that floats are read and written the same under any culture. The localization
 * threading test releases eight threads per round through a barrier so they call GetRandom with a
 * new pattern at the same moment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Seltalia.Util;
using Seltalia.Util.Configuration;
using Seltalia.Util.IO;
using Seltalia.Util.LogSystem;
using Seltalia.Util.Text;
using Seltalia.Util.Xml;
using Xunit;

namespace Seltalia.Tests.Util
{
    public class UtilTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix keeps directories apart, since xUnit builds a new class instance for
        /// each test.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "seltalia-util-" + Guid.NewGuid().ToString("N"));

        public UtilTests() { Directory.CreateDirectory(dir); }

        /// <summary>
        /// The recursive delete also removes subdirectories, such as the user folder one test
        /// creates.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        private string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ConfigurationReadsUserOverMainCallsHandlerAndSavesOverridesOnly()
        {
            // The main file carries a comment line and two keys, and the user file overrides only
            // Name.
            string main = Write("main.cfg", "# volume\nAudio.volume = 5\nName = main\n");
            string user = Path.Combine(dir, "user", "user.cfg");
            Directory.CreateDirectory(Path.GetDirectoryName(user));
            File.WriteAllText(user, "Name = user\n");
            var config = new Configuration(main, user);
            // The user file's value wins over the main file's value for the same key.
            Assert.Equal("user", config["Name"]);
            Assert.Equal(5, config.Int["Audio.volume"]);

            string changed = null;
            // The handler gets the old and new values as strings and records them, so the
            // assertion expects "5->7".
            config.AddDataChangedEventHandler("Audio.volume", (key, oldValue, newValue) => changed = oldValue + "->" + newValue);
            config["Audio.volume"] = "7";
            Assert.Equal("5->7", changed);
            Assert.Equal(7, config.Int["Audio.volume"]);

            // Save writes to the user file, and rereading both files shows that the change
            // persisted. After Save the user file is also expected to contain the main file's
            // comment line.
            config.Save();
            var reread = new Configuration(main, user);
            Assert.Equal(7, reread.Int["Audio.volume"]);
            Assert.Contains("# volume", File.ReadAllText(user));
        }

        [Fact]
        public void ConfigurationFloatsReadAndRoundTripTheSameUnderADecimalCommaCulture()
        {
            string main = Write("main.cfg", "Audio.Volume.master = 0.5\n");
            string user = Path.Combine(dir, "user.cfg");
            // The read of 0.5 and the write and reread of 0.25 all happen under the comma culture,
            // so parsing or formatting that depended on the culture would fail here.
            UnderDecimalComma(() =>
            {
                var config = new Configuration(main, user);
                Assert.Equal(0.5f, config.Float["Audio.Volume.master"]);
                config.Float["Audio.Volume.master"] = 0.25f;
                config.Save();
                Assert.Equal(0.25f, new Configuration(main, user).Float["Audio.Volume.master"]);
            });
        }

        // Runs the body under a culture whose decimal separator is a comma and group separator a dot.
        private static void UnderDecimalComma(Action body)
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Under de-DE, 0.5 is formatted as "0,5", which is the case the float tests guard
            // against.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                body();
            }
            finally
            {
                // Restored in finally, so a failing assertion does not leave the thread under the
                // swapped culture for later tests.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TableLoadsTypedCellsByNameAndRefusesAMalformedLine()
        {
            // A header row, then rows keyed by id. The quoted cell holds a comma, and a blank line
            // sits between the two data rows.
            string csv = Write("rooms.csv", "id,cost,factor,enabled,label\nstudio,100,1.5,true,\"a, b\"\n\noffice,20,2,false,\n");
            Table table = Table.LoadTable(csv);
            Assert.Equal(3, table.Rows);
            Assert.Equal(100, table.GetInt("cost", "studio"));
            Assert.Equal(1.5f, table.GetFloat("factor", "studio"));
            Assert.Equal(2f, table.GetFloat("factor", "office"));
            Assert.False(table.GetBool("enabled", "office"));
            Assert.Equal("a, b", table.GetString("label", "studio"));
            // An empty trailing cell reads as an empty string, not as null.
            Assert.Equal("", table.GetString("label", "office"));
            // 1.5 is not an int, and GetInt reports that with a TypeLoadException.
            Assert.Throws<TypeLoadException>(() => table.GetInt("factor", "studio"));

            string saved = Path.Combine(dir, "saved.csv");
            table.Save(saved);
            // Saving must quote the cell that holds a comma again, so it loads back as one cell.
            Assert.Equal("a, b", Table.LoadTable(saved).GetString("label", "studio"));

            // Three cells under a two-column header.
            string bad = Write("bad.csv", "id,cost\nstudio,1,2\n");
            Assert.Throws<FormatException>(() => Table.LoadTable(bad));
            // A quote is opened but never closed before the end of the file.
            string open = Write("open.csv", "id,cost\nstudio,\"1\n");
            Assert.Throws<FormatException>(() => Table.LoadTable(open));
        }

        [Fact]
        public void LocalizationLooksUpTextsAndDrawsRandomOnesByPattern()
        {
            // The columns are ID, de and en, and this instance reads the en column. The name_ rows
            // have only an English text, and "empty" has none.
            string csv = Write("texts-en.csv", "ID,de,en\nhello,Hallo,Hello\nname_1,,Anna\nname_2,,Bob\nempty,x,\n");
            var loc = new Localization("en");
            loc.Load(csv);
            Assert.Equal("Hello", loc["hello"]);
            // An unknown key yields the key in brackets. TryGet returns the fallback both for an
            // unknown key and for an empty text.
            Assert.Equal("[missing]", loc["missing"]);
            Assert.Equal("fallback", loc.TryGet("missing", "fallback"));
            Assert.Equal("fallback", loc.TryGet("empty", "fallback"));
            for (int i = 0; i < 10; i++)
                Assert.Contains(loc.GetRandom("name_\\d+"), new[] { "Anna", "Bob" });
            // When no key matches the pattern, the pattern itself comes back in brackets.
            Assert.Equal("[nothing_\\d+]", loc.GetRandom("nothing_\\d+"));
        }

        [Fact]
        public void LocalizationDrawsTheSameNewPatternFromManyThreadsAtOnce()
        {
            var loc = new Localization("en");
            loc.Load(Write("texts-en.csv", "ID,en\nname_1,Anna\nname_2,Bob\n"));
            var failures = new System.Collections.Concurrent.ConcurrentBag<Exception>();
            for (int round = 0; round < 20; round++)
            {
                // The round number makes each pattern new, so all eight threads of a round meet a
                // pattern that has not been seen before.
                string pattern = "^name_\\d+$|^round" + round;
                // The barrier releases all eight threads together so that their GetRandom calls
                // overlap.
                var start = new System.Threading.Barrier(8);
                var threads = new List<System.Threading.Thread>();
                for (int t = 0; t < 8; t++)
                {
                    var thread = new System.Threading.Thread(() =>
                    {
                        start.SignalAndWait();
                        // Exceptions are collected instead of thrown, because an exception on a
                        // worker thread would not reach the test's assertions.
                        try { loc.GetRandom(pattern); }
                        catch (Exception e) { failures.Add(e); }
                    });
                    threads.Add(thread);
                    thread.Start();
                }
                threads.ForEach(thread => thread.Join());
            }
            Assert.Empty(failures);
        }

        [Fact]
        public void LogLinesReachAWriterUpToItsLevel()
        {
            var writer = new StringWriter();
            // The writer is registered at Warn, so warnings and errors reach it and Info does not.
            Logging.AddOutWriter("test-writer", writer, LogLevel.Warn);
            try
            {
                Logging.Warn("warned {0}", 42);
                Logging.Error("failed");
                Logging.Info("informed");
                // Flush comes before the StringWriter is read, so the logged lines have reached
                // it.
                Logging.Flush();
                string text = writer.ToString();
                Assert.Contains("WARNING > warned 42", text);
                Assert.Contains("*ERROR* > failed", text);
                Assert.DoesNotContain("informed", text);
            }
            finally
            {
                // Removing the writer by name keeps it out of the logging of later tests.
                Logging.RemoveOutWriter("test-writer");
            }
        }

        [Fact]
        public void XmlEditorDocumentSurvivesAGzippedFile()
        {
            var editor = new XmlEditor();
            XmlEditorNode root = editor.AppendChildNode(new XmlEditorNode("save"));
            root.AppendChildNode(new XmlEditorNode("money", "1500"));
            string file = Path.Combine(dir, "game.gzip");
            editor.SaveToFile(file, true);
            // 0x1f is the first byte of a gzip header, which shows the file was written
            // compressed.
            Assert.Equal(0x1f, File.ReadAllBytes(file)[0]);

            var loaded = new XmlEditor();
            Assert.True(loaded.LoadFromFile(file));
            Assert.Equal("1500", loaded.RootNode.GetFirstChildNamed("money").InnerText);
        }

        [Fact]
        public void StoredLocationReadsTheSameUnderADecimalCommaCulture()
        {
            var editor = new XmlEditor();
            // The position is three comma-separated components, and the orientation is a value in
            // radians.
            editor.LoadXml("<Location><Position>1.5,0,-2.25</Position><Orientation>3.1416</Orientation></Location>");
            UnderDecimalComma(() =>
            {
                Mogre.Vector3 position = Mogre.Vector3.ZERO;
                Mogre.Radian orientation = new Mogre.Radian(0);
                // Parsed under the comma culture, where "1.5" and "-2.25" read differently unless
                // the parse ignores the culture.
                editor.RootNode.GetContainedPositionAndOrientation(ref position, ref orientation);
                Assert.Equal(new Mogre.Vector3(1.5f, 0, -2.25f), position);
                Assert.Equal(3.1416f, orientation.ValueRadians);
            });
        }

        [Fact]
        public void TimerMeasuresElapsedTime()
        {
            var timer = new Timer();
            System.Threading.Thread.Sleep(50);
            long elapsed = timer.GetElapsed();
            // The lower bound leaves room for timer resolution below the 50 ms sleep, and the wide
            // upper bound allows for slow machines.
            Assert.InRange(elapsed, 40, 2000);
        }
    }
}
