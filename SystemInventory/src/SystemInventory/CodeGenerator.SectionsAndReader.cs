using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SystemInventory
{
    internal sealed partial class CodeGenerator
    {
        internal enum WriterState
        {
            Start,
            BeforeFirstSection,
            Section,
            Closed
        }

        /// <summary>
        /// Records keyed by name; copying and enumerating give the records themselves.
        /// </summary>
        internal class SectionTable : Hashtable
        {
            public override void CopyTo(Array array, int arrayIndex)
            {
                Values.CopyTo(array, arrayIndex);
            }

            internal IEnumerator GetRecordEnumerator()
            {
                return Values.GetEnumerator();
            }
        }

        /// <summary>
        /// One section of a settings file: its name and its key/value lines.
        /// </summary>
        internal class LicenseRecord
        {
            public LicenseRecord(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();

            /// <summary>
            /// A missing key gives null.
            /// </summary>
            public string GetValue(string key)
            {
                Values.TryGetValue(key, out string value);
                return value;
            }
        }

        internal partial class SectionCollection
        {
            private readonly CodeGenerator.SectionTable table;

            public int Count => GetCount(this.table);

            public object SyncRoot => GetSyncRoot(this.table);

            public CodeGenerator.LicenseRecord this[string name] => (CodeGenerator.LicenseRecord)GetSection(this.table, name);
        }

        /// <summary>
        /// Reads, in its constructor, what IniWriter writes: lines end with the writer's line
        /// terminator, sections stand between its two header strings, and a key line holds the key,
        /// the separator and the value, with the writer's spacing and an optional trailing comment.
        /// Comment lines, blank lines and keys before the first section are skipped.
        /// </summary>
        internal class ConfigReader
        {
            private readonly SectionCollection records = new SectionCollection();

            public ConfigReader(Stream stream)
            {
                string space = Resources2.ResourceLookup.pAH02liPS(320);
                string open = Resources2.ResourceLookup.pAH02liPS(3292);
                string close = Resources2.ResourceLookup.pAH02liPS(3298);
                string comment = space + ';';
                LicenseRecord record = null;
                string text = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                foreach (string raw in text.Split(new[] { Resources2.ResourceLookup.pAH02liPS(3284) }, StringSplitOptions.None))
                {
                    string line = raw.TrimStart(' ');
                    int end = line.StartsWith(open) ? line.IndexOf(close, open.Length) : -1;
                    if (end >= 0)
                    {
                        record = new LicenseRecord(line.Substring(open.Length, end - open.Length));
                        records.AddSection(record);
                        continue;
                    }
                    int separator = line.IndexOf('=');
                    if (record == null || line.Length == 0 || line[0] == ';' || separator < 0)
                        continue;
                    string key = line.Substring(0, separator);
                    string value = line.Substring(separator + 1);
                    if (key.EndsWith(space))
                        key = key.Substring(0, key.Length - space.Length);
                    if (value.StartsWith(space))
                        value = value.Substring(space.Length);
                    int commentStart = value.IndexOf(comment);
                    if (commentStart >= 0)
                        value = value.Substring(0, commentStart);
                    if (value.Length > 1 && value[0] == '"' && value[value.Length - 1] == '"')
                        value = value.Substring(1, value.Length - 2);
                    record.Values[key] = value;
                }
            }

            public SectionCollection GetRecords()
            {
                return records;
            }
        }

        internal partial class IniWriter
        {
            internal static void CloseWriter(object writer)
            {
                ((TextWriter)writer).Close();
            }

            internal static void FlushWriter(object writer)
            {
                ((TextWriter)writer).Flush();
            }

            internal static object ConcatStrings(params object[] values)
            {
                return string.Concat(values);
            }

            internal static void DisposeWriter(object writer, bool disposing)
            {
                ((IniWriter)writer).Dispose(disposing);
            }

            /// <summary>
            /// The base stream is null when the writer was not a StreamWriter.
            /// </summary>
            internal static void CloseStream(object stream)
            {
                ((Stream)stream)?.Close();
            }

            internal static void SuppressFinalize(object writer)
            {
                GC.SuppressFinalize(writer);
            }

            internal static void WriteText(object writer, string text)
            {
                ((TextWriter)writer).Write(text);
            }
        }
    }
}
