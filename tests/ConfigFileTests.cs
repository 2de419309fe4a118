/*
 * These tests check three things: that ConfigFile settings survive a save and load, plain and
 * compressed; which fallbacks damaged values get; and that ConfigReader parses what IniWriter
 * writes. Each test instance works in its own temporary folder, created in the constructor and
 * deleted with its contents in Dispose. Id returns the same text for an id as ResourceLookup does,
 * so keys the tests write match the keys the code reads.
 */
using System;
using System.IO;
using System.Text;
using SystemInventory;
using Xunit;
using static SystemInventory.CodeGenerator;

namespace Tests
{
    public class ConfigFileTests : IDisposable
    {
        /// <summary>
        /// A new Guid per instance keeps the files of one test apart from those of another.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public ConfigFileTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static string Id(int id) => EncodingHelpers.CharacterMap.GetString(id);

        /// <summary>
        /// Writes one licence section with the given keys, as IniWriter writes it.
        /// </summary>
        private string WriteRecord(string section, params string[] keysAndValues)
        {
            // Every call writes the same file name, so a later call overwrites the earlier file.
            var path = Path.Combine(_folder, "hand.lic");
            var writer = new IniWriter(new StreamWriter(path));
            writer.WriteSection(section);
            // keysAndValues alternates key and value and must hold an even number of items.
            for (var i = 0; i < keysAndValues.Length; i += 2)
                writer.WriteKey(keysAndValues[i], keysAndValues[i + 1]);
            writer.Dispose();
            return path;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WrittenSettingsLoadBackWithPathsResolved(bool compressed)
        {
            var path = Path.Combine(_folder, "settings.lic");
            var header = Path.Combine(_folder, "art", "header.txt");
            // The blank ActivationCode is expected to load back as an empty string.
            var saved = new ConfigFile
            {
                Header = header,
                ActivationCode = "  ",
                CreatedOn = new DateTime(2024, 1, 31),
                Edition = Licensing2.LicenseEdition.Full,
                IsDemo = true,
                AllowOffline = false,
                MaxSeats = 7,
                IncludeHistory = false,
                EncodedData = new byte[] { 0, 1, 255 }
            };
            saved.Attributes.Add("owner", "team");
            saved.WriteRecord(path, compressed);

            // Saving must leave the in-memory Header in its full form.
            Assert.Equal(header, saved.Header);
            // The uncompressed file holds the header path relative to the file's folder ("art"
            // plus separator plus "header.txt"), and the next line shows the folder itself is
            // never written; loading resolves it back to the full path.
            Assert.Equal(!compressed, File.ReadAllText(path).Contains("art" + Path.DirectorySeparatorChar + "header.txt"));
            Assert.DoesNotContain(_folder, File.ReadAllText(path));

            var loaded = new ConfigFile();
            loaded.LoadFromFile(path);
            Assert.Equal(header, loaded.Header);
            Assert.Equal("", loaded.ActivationCode);
            Assert.Equal(new DateTime(2024, 1, 31), loaded.CreatedOn);
            Assert.Equal(Licensing2.LicenseEdition.Full, loaded.Edition);
            Assert.True(loaded.IsDemo);
            Assert.False(loaded.AllowOffline);
            Assert.Equal(7, loaded.MaxSeats);
            Assert.Equal(new byte[] { 0, 1, 255 }, loaded.EncodedData);
            Assert.Equal("team", loaded.Attributes["owner"]);

            // ExportCompressed output read by DecompressPayload gives the fields back without a
            // file.
            var payload = new ConfigFile();
            payload.DecompressPayload(saved.ExportCompressed());
            Assert.Equal(7, payload.MaxSeats);
        }

        [Fact]
        public void MissingSectionThrowsAndDamagedValuesFallBack()
        {
            // A file whose only section has another name is expected to make LoadFromFile throw.
            Assert.Throws<NullReferenceException>(() => new ConfigFile().LoadFromFile(WriteRecord("other", Id(11070), "True")));

            var loaded = new ConfigFile { CreatedOn = new DateTime(2020, 5, 5) };
            // Every value here is malformed; the asserts show each fallback, including that
            // CreatedOn keeps the value set before loading, and that "a|1|a|2|b" gives a single
            // attribute whose value is "1".
            loaded.LoadFromFile(WriteRecord(Id(12018), Id(10058), "2024", Id(10546), "many", Id(11174), "full",
                Id(9898), "maybe", Id(12102), "065999", Id(9056), "a|1|a|2|b"));
            Assert.Equal(new DateTime(2020, 5, 5), loaded.CreatedOn);
            Assert.Equal(1, loaded.MaxSeats);
            Assert.Equal(Licensing2.LicenseEdition.Trial_Days, loaded.Edition);
            Assert.True(loaded.AllowOffline);
            Assert.Null(loaded.NestedReader);
            Assert.Equal("1", Assert.Single(loaded.Attributes).Value);
            Assert.Empty(loaded.EncodedData);

            // Loading again into the same object with only this value changed gives a
            // NestedReader, unlike "065999" above.
            loaded.LoadFromFile(WriteRecord(Id(12018), Id(12102), "065066"));
            Assert.NotNull(loaded.NestedReader);
        }

        [Fact]
        public void ReaderTakesWhatTheWriterWrites()
        {
            var text = new StringWriter();
            // ConfigReader strips the leading spaces of the indentation and one pair of
            // surrounding quotes, so quoted values read back bare.
            var writer = new IniWriter(text) { QuoteValues = true, Indentation = 2 };
            writer.WriteComment("top");
            Assert.Throws<InvalidOperationException>(() => writer.WriteKey("early", "x"));
            writer.WriteBlankLine();
            writer.WriteSectionWithComment("first", "about first");
            writer.WriteKey("name", "a value");
            // The reader cuts the value where the writer's spacing string followed by ';' begins,
            // which drops "note".
            writer.WriteKeyValueWithComment("other", "b", "note");
            writer.WriteSection("second");
            // The reader splits at the first '=', so "c=d" stays whole.
            writer.WriteKey("name", "c=d");
            writer.Close();
            Assert.Throws<InvalidOperationException>(() => writer.WriteSection("late"));

            var records = new ConfigReader(new MemoryStream(Encoding.UTF8.GetBytes(text.ToString()))).GetRecords();
            // The top comment, the blank line and the text after a section header's closing string
            // are all ignored, leaving two sections.
            Assert.Equal(2, records.Count);
            Assert.Equal("a value", records["first"].GetValue("name"));
            Assert.Equal("b", records["first"].GetValue("other"));
            Assert.Equal("c=d", records["second"].GetValue("name"));

            // writer.ToString() is expected to give the written text again, so both section names
            // repeat and the reader throws.
            var twice = text + writer.ToString();
            Assert.Throws<ArgumentException>(() => new ConfigReader(new MemoryStream(Encoding.UTF8.GetBytes(twice))));

            // A writer that is dropped undisposed leaves, when finalized, its TextWriter to the caller.
            var kept = new StringWriter();
            // Run inside a lambda, the writer keeps no local reference, so the collection below
            // can finalize it.
            new Action(() => new IniWriter(kept).WriteBlankLine())();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Write on a closed StringWriter throws ObjectDisposedException, so getting past this
            // line shows it stayed open.
            kept.Write("still open");
        }
    }
}
