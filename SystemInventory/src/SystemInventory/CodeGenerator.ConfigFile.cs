/*
 * Turns a licence settings object into INI text and back. BuildReport writes every field under one
 * section, most keys taken from GetStringById by number and the path fields under their own names.
 * ExportCompressed gzips that text, Decompress undoes the gzip, and ApplyRecord fills the fields
 * from a read record by the same keys. The one-line static helpers wrap string, stream, parse and
 * cast calls that take object arguments; an argument of the wrong runtime type throws
 * InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace SystemInventory
{
    internal sealed partial class CodeGenerator
    {
        internal sealed partial class ConfigFile
        {
            // Paths, made relative to the settings file when written and resolved again on load.
            public string Header2 = "";
            public string Header = "";
            public string Footer = "";
            public string CompanyName = "";
            public string Caption = "";
            public string ActivationCode = "";

            public bool IncludeAuthor;
            /// <summary>
            /// Written as eight digits, year then month then day, so any time part is lost.
            /// </summary>
            public DateTime CreatedOn = DateTime.Today;
            /// <summary>
            /// Written as its current text, without escaping.
            /// </summary>
            public readonly StringBuilder BlobFactory = new StringBuilder();
            public bool IsDemo;
            public bool IncludeHeader;
            public bool AllowOffline = true;
            public bool IncludeDetails = true;
            public bool AllowUpdates = true;
            public bool AutoRenew;
            public Licensing2.LicenseEdition Edition = Licensing2.LicenseEdition.Trial_Days;
            public int LicenseVersion = 1;
            public bool IncludeTotals;
            public bool IncludeHistory = true;
            /// <summary>
            /// Stored as Base64; an empty array gives an empty value.
            /// </summary>
            public byte[] EncodedData = new byte[0];
            public bool IsEnterprise;
            public int MaxSeats = 1;
            public int GracePeriodDays = 5;
            public string MinimumVersion = "";
            public ConfigReader NestedReader;
            /// <summary>
            /// Saved flattened into one value, key then value for each pair.
            /// </summary>
            public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();

            /// <summary>
            /// Writes the settings under the licence section, with the ids that LoadFromRecord
            /// reads them back by, and the path fields under their names for ApplyRecord.
            /// </summary>
            public string BuildReport(bool quoteValues, bool indented)
            {
                IniWriter writer = new IniWriter(new StringWriter());
                writer.QuoteValues = quoteValues;
                // Indentation is 4 when indented output is asked for and 0 otherwise;
                // ExportCompressed asks for neither quotes nor indentation.
                writer.Indentation = indented ? 4 : 0;
                // ApplyRecord finds the record by this same id, so the section name and that
                // lookup must stay in step.
                writer.WriteSection((string)GetStringById(12018));
                writer.WriteKey((string)GetStringById(10016), IncludeAuthor.ToString());
                writer.WriteKey((string)GetStringById(10058), CreatedOn.ToString("yyyyMMdd"));
                writer.WriteKey((string)GetStringById(8842), BlobFactory.ToString());
                writer.WriteKey((string)GetStringById(11070), IsDemo.ToString());
                writer.WriteKey((string)GetStringById(9860), IncludeHeader.ToString());
                writer.WriteKey((string)GetStringById(9898), AllowOffline.ToString());
                writer.WriteKey((string)GetStringById(9936), IncludeDetails.ToString());
                writer.WriteKey((string)GetStringById(9978), AllowUpdates.ToString());
                writer.WriteKey((string)GetStringById(11120), AutoRenew.ToString());
                writer.WriteKey((string)GetStringById(11174), Edition.ToString());
                writer.WriteKey((string)GetStringById(11224), LicenseVersion.ToString());
                writer.WriteKey((string)GetStringById(10856), IncludeTotals.ToString());
                writer.WriteKey((string)GetStringById(10918), IncludeHistory.ToString());
                writer.WriteKey((string)GetStringById(12054), Convert.ToBase64String(EncodedData));
                writer.WriteKey((string)GetStringById(10990), IsEnterprise.ToString());
                writer.WriteKey((string)GetStringById(10546), MaxSeats.ToString());
                writer.WriteKey((string)GetStringById(10594), GracePeriodDays.ToString());
                writer.WriteKey((string)GetStringById(11974), MinimumVersion);
                // Each key and value is escaped and then joined with |, e.g. pairs a=b and c=d
                // give a|b|c|d when nothing needs escaping.
                List<string> attributes = new List<string>();
                foreach (KeyValuePair<string, string> attribute in Attributes)
                {
                    attributes.Add(EscapeAttribute(attribute.Key));
                    attributes.Add(EscapeAttribute(attribute.Value));
                }
                writer.WriteKey((string)GetStringById(9056), string.Join("|", attributes));
                // The path fields are keyed by nameof, so renaming a field changes its key; a file
                // saved before the rename then keeps the field's default on ApplyRecord.
                writer.WriteKey(nameof(Header2), Header2);
                writer.WriteKey(nameof(Header), Header);
                writer.WriteKey(nameof(Footer), Footer);
                writer.WriteKey(nameof(CompanyName), CompanyName);
                writer.WriteKey(nameof(Caption), Caption);
                writer.WriteKey(nameof(ActivationCode), ActivationCode);
                return writer.ToString();
            }

            /// <summary>
            /// The reverse of the replacements that LoadFromRecord makes on each attribute part.
            /// </summary>
            private static string EscapeAttribute(string part)
            {
                // The two replacements run in a fixed order, and the second runs on the output of
                // the first, so swapping them can change the result.
                return ReplaceText(ReplaceText(part, GetStringById(2460), GetStringById(9028)), GetStringById(9006), GetStringById(9012));
            }

            public byte[] ExportCompressed()
            {
                MemoryStream output = new MemoryStream();
                // ToArray is taken after the GZipStream is disposed, because disposal writes the
                // final block and trailer; MemoryStream.ToArray still works after the stream is
                // closed.
                using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
                {
                    byte[] text = Encoding.UTF8.GetBytes(BuildReport(false, false));
                    WriteBytes(zip, text, 0, text.Length);
                }
                return output.ToArray();
            }

            /// <summary>
            /// Unpacks gzip data; data without the gzip header comes back as it is only when
            /// allowPlain is set, and throws otherwise.
            /// </summary>
            internal static object Decompress(CodeGenerator generator, MemoryStream input, bool allowPlain)
            {
                // 0x1f 0x8b is the gzip header; data shorter than two bytes counts as plain.
                byte[] data = input.ToArray();
                if (data.Length < 2 || data[0] != 0x1f || data[1] != 0x8b)
                {
                    if (allowPlain)
                        return data;
                    throw new InvalidDataException();
                }
                MemoryStream output = new MemoryStream();
                using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                    zip.CopyTo(output);
                return output.ToArray();
            }

            /// <summary>
            /// LoadFromRecord, then the path fields, which the record keeps under their own names.
            /// </summary>
            public void ApplyRecord(ConfigReader reader)
            {
                LoadFromRecord(reader);
                LicenseRecord record = (LicenseRecord)FindItem(reader.GetRecords(), GetStringById(12018));
                // A key that is absent gives null, which keeps the field's current value.
                Header2 = record.GetValue(nameof(Header2)) ?? Header2;
                Header = record.GetValue(nameof(Header)) ?? Header;
                Footer = record.GetValue(nameof(Footer)) ?? Footer;
                CompanyName = record.GetValue(nameof(CompanyName)) ?? CompanyName;
                Caption = record.GetValue(nameof(Caption)) ?? Caption;
                ActivationCode = record.GetValue(nameof(ActivationCode)) ?? ActivationCode;
            }

            public static object TrimText(string text) => text.Trim();
            public static int GetLength(string text) => text?.Length ?? 0;
            public static void WriteBytes(Stream stream, byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);
            public static void CloseStream(Stream stream) => stream.Close();
            public static void WriteAllText(string text, string path) => File.WriteAllText(path, text);
            public static object GetStringById(int id) => EncodingHelpers.CharacterMap.GetString(id);
            public static object FindItem(SectionCollection records, object name) => records[(string)name];
            public static object GetKeyValue(object record, object key) => ((LicenseRecord)record).GetValue((string)key);
            public static int ParseInt(string text) => int.Parse(text);
            /// <summary>
            /// bool.Parse accepts the True and False that ToString writes, in any letter case.
            /// </summary>
            public static bool ParseBool(object text) => bool.Parse((string)text);
            public static void AppendText(StringBuilder builder, object text) => builder.Append((string)text);
            /// <summary>
            /// Throws FormatException on text that is not Base64.
            /// </summary>
            public static object ToByteArray(object text) => Convert.FromBase64String((string)text);
            public static object SplitText(string text, char[] separators) => text.Split(separators);
            public static string ReplaceText(object text, object oldValue, object newValue) => ((string)text).Replace((string)oldValue, (string)newValue);

            /// <summary>
            /// The path of target as seen from the folder of the settings file.
            /// </summary>
            public static string MakeRelativePath(string file, string target)
            {
                // The trailing separator makes the folder URI a directory; without it
                // MakeRelativeUri would drop the last folder. E.g. file C:\a\b\s.ini and target
                // C:\a\c\h.txt give ..\c\h.txt.
                Uri folder = new Uri(Path.GetDirectoryName(Path.GetFullPath(file)) + Path.DirectorySeparatorChar);
                // UnescapeDataString turns URI escapes such as %20 back into characters.
                string relative = Uri.UnescapeDataString(folder.MakeRelativeUri(new Uri(Path.GetFullPath(target))).ToString());
                return relative.Replace('/', Path.DirectorySeparatorChar);
            }

            public static string CombinePath(string file, string target)
            {
                // The reverse of MakeRelativePath: ..\c\h.txt beside C:\a\b\s.ini gives
                // C:\a\c\h.txt. A rooted target is returned as it is, since Path.Combine keeps a
                // rooted second part.
                return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), target));
            }
        }

        /// <summary>
        /// Stored data used when the settings keep their history; none is stored by default.
        /// </summary>
        internal sealed class ByteSource
        {
            /// <summary>
            /// Returns a new empty array on each call.
            /// </summary>
            public byte[] GetBytes()
            {
                return new byte[0];
            }
        }
    }
}

namespace Licensing2
{
    /// <summary>
    /// These member names are the text that BuildReport stores for Edition, so renaming a member
    /// changes the saved value.
    /// </summary>
    internal enum LicenseEdition
    {
        Trial_Days,
        Full
    }
}
