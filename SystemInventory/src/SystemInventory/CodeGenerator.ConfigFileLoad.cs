/*
 * Reads a licence-style settings record into the fields of ConfigFile, looking up every key by a
 * numeric id through GetStringById or CharacterMap.GetString. LoadFromRecord takes the record
 * chosen by FindItem from a ConfigReader and fills the fields one by one. Most fields sit in their
 * own try block, so a missing or unparsable value falls back to a fixed default without stopping
 * the rest. DecompressPayload and LoadFromFile both decompress raw bytes through Decompress, wrap
 * the result in a ConfigReader and hand it to ApplyRecord. LoadFromFile then rewrites several
 * non-empty string fields with CombinePath against the file's path.
 */
using System;
using System.IO;

namespace SystemInventory
{
    internal sealed partial class CodeGenerator
    {
        internal sealed partial class ConfigFile
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void LoadFromRecord(ConfigReader reader)
            {
                // The cast requires the found item to be a LicenseRecord, and every later step
                // reads from this one record.
                LicenseRecord record = (LicenseRecord)FindItem(reader.GetRecords(), GetStringById(12018));

                try
                {
                    // IncludeAuthor is assigned only when the value exists and is non-empty, so an
                    // absent or empty value keeps its prior setting. Only a value that fails to
                    // parse forces false. This differs from the other flags, which reset to a
                    // default when the key is missing.
                    if (record.GetValue(EncodingHelpers.CharacterMap.GetString(10016)) != null)
                    {
                        // bool.Parse accepts "True" or "false" in any letter case, with
                        // surrounding whitespace, but a value such as "1" throws and is caught
                        // below.
                        if (GetLength(record.GetValue((string)GetStringById(10016))) > 0)
                            IncludeAuthor = bool.Parse((string)GetKeyValue(record, GetStringById(10016)));
                    }
                }
                catch
                {
                    IncludeAuthor = false;
                }

                try
                {
                    if (GetKeyValue(record, GetStringById(10058)) != null)
                    {
                        // The value is cut by fixed positions into four year digits, then two
                        // month digits, then two day digits. A string shorter than eight
                        // characters, or a month or day out of range, throws, and the empty catch
                        // leaves CreatedOn unchanged.
                        string year = ((string)GetKeyValue(record, EncodingHelpers.CharacterMap.GetString(10058))).Substring(0, 4);
                        string month = record.GetValue((string)GetStringById(10058)).Substring(4, 2);
                        string day = ((string)GetKeyValue(record, GetStringById(10058))).Substring(6, 2);
                        CreatedOn = new DateTime(ParseInt(year), Convert.ToInt32(month), ParseInt(day));
                    }
                }
                catch
                {
                }

                // This call has no try around it, so an exception here ends LoadFromRecord and
                // leaves every later field unset.
                AppendText(BlobFactory, GetKeyValue(record, EncodingHelpers.CharacterMap.GetString(8842)));

                try
                {
                    // IsDemo and the flags after it all follow the same pattern: a missing key and
                    // a bad value give the same default. IsDemo defaults to false.
                    if (record.GetValue((string)GetStringById(11070)) != null)
                    {
                        IsDemo = bool.Parse((string)GetKeyValue(record, GetStringById(11070)));
                    }
                    else
                    {
                        IsDemo = false;
                    }
                }
                catch
                {
                    IsDemo = false;
                }

                try
                {
                    // IncludeHeader falls back to false on both a missing key and a parse failure.
                    if (GetKeyValue(record, GetStringById(9860)) != null)
                    {
                        IncludeHeader = bool.Parse((string)GetKeyValue(record, GetStringById(9860)));
                    }
                    else
                    {
                        IncludeHeader = false;
                    }
                }
                catch
                {
                    IncludeHeader = false;
                }

                try
                {
                    // AllowOffline defaults to true, not false, so a record without this key
                    // permits it.
                    if (GetKeyValue(record, GetStringById(9898)) != null)
                    {
                        AllowOffline = bool.Parse((string)GetKeyValue(record, EncodingHelpers.CharacterMap.GetString(9898)));
                    }
                    else
                    {
                        AllowOffline = true;
                    }
                }
                catch
                {
                    AllowOffline = true;
                }

                try
                {
                    // ParseBool is used here instead of bool.Parse. Whatever it does with odd
                    // input, any exception still yields the default of true.
                    if (record.GetValue((string)GetStringById(9936)) != null)
                    {
                        IncludeDetails = ParseBool(GetKeyValue(record, GetStringById(9936)));
                    }
                    else
                    {
                        IncludeDetails = true;
                    }
                }
                catch
                {
                    IncludeDetails = true;
                }

                try
                {
                    // AllowUpdates also defaults to true when absent or unreadable.
                    if (record.GetValue((string)GetStringById(9978)) != null)
                    {
                        AllowUpdates = bool.Parse((string)GetKeyValue(record, GetStringById(9978)));
                    }
                    else
                    {
                        AllowUpdates = true;
                    }
                }
                catch
                {
                    AllowUpdates = true;
                }

                try
                {
                    // AutoRenew defaults to false.
                    if (record.GetValue((string)GetStringById(11120)) != null)
                    {
                        AutoRenew = ParseBool(record.GetValue((string)GetStringById(11120)));
                    }
                    else
                    {
                        AutoRenew = false;
                    }
                }
                catch
                {
                    AutoRenew = false;
                }

                try
                {
                    if (GetKeyValue(record, GetStringById(11174)) != null)
                    {
                        // Enum.Parse is case-sensitive. It accepts member names or numeric
                        // strings, and a numeric string that matches no named member still parses
                        // without error. Trial_Days is used both for a missing key and for text
                        // that fails to parse.
                        Edition = (Licensing2.LicenseEdition)Enum.Parse(typeof(Licensing2.LicenseEdition), (string)GetKeyValue(record, GetStringById(11174)));
                    }
                    else
                    {
                        Edition = Licensing2.LicenseEdition.Trial_Days;
                    }
                }
                catch
                {
                    Edition = Licensing2.LicenseEdition.Trial_Days;
                }

                try
                {
                    // LicenseVersion defaults to 1 when missing or unreadable.
                    if (record.GetValue((string)GetStringById(11224)) != null)
                    {
                        LicenseVersion = ParseInt(record.GetValue((string)GetStringById(11224)));
                    }
                    else
                    {
                        LicenseVersion = 1;
                    }
                }
                catch
                {
                    LicenseVersion = 1;
                }

                try
                {
                    // IncludeTotals defaults to false.
                    if (GetKeyValue(record, GetStringById(10856)) != null)
                    {
                        IncludeTotals = ParseBool(GetKeyValue(record, GetStringById(10856)));
                    }
                    else
                    {
                        IncludeTotals = false;
                    }
                }
                catch
                {
                    IncludeTotals = false;
                }

                try
                {
                    // IncludeHistory defaults to true. It must be settled here because the next
                    // step branches on it.
                    if (GetKeyValue(record, GetStringById(10918)) != null)
                    {
                        IncludeHistory = ParseBool(GetKeyValue(record, GetStringById(10918)));
                    }
                    else
                    {
                        IncludeHistory = true;
                    }
                }
                catch
                {
                    IncludeHistory = true;
                }

                // This choice has no try around it. When the flag is false and the stored value
                // cannot be converted, the exception leaves LoadFromRecord, and IsEnterprise and
                // every field after it stay unset.
                if (IncludeHistory)
                {
                    EncodedData = new ByteSource().GetBytes();
                }
                else
                {
                    EncodedData = (byte[])ToByteArray(GetKeyValue(record, GetStringById(12054)));
                }

                try
                {
                    // IsEnterprise defaults to false.
                    if (record.GetValue((string)GetStringById(10990)) != null)
                    {
                        IsEnterprise = ParseBool(record.GetValue((string)GetStringById(10990)));
                    }
                    else
                    {
                        IsEnterprise = false;
                    }
                }
                catch
                {
                    IsEnterprise = false;
                }

                try
                {
                    // MaxSeats falls back to one seat when missing or unreadable.
                    if (record.GetValue((string)GetStringById(10546)) != null)
                    {
                        MaxSeats = ParseInt(record.GetValue(EncodingHelpers.CharacterMap.GetString(10546)));
                    }
                    else
                    {
                        MaxSeats = 1;
                    }
                }
                catch
                {
                    MaxSeats = 1;
                }

                try
                {
                    // GracePeriodDays falls back to 5. The null test uses GetKeyValue but the
                    // parse reads GetValue, so both lookups must agree on the key.
                    if (GetKeyValue(record, GetStringById(10594)) != null)
                    {
                        GracePeriodDays = ParseInt(record.GetValue((string)GetStringById(10594)));
                    }
                    else
                    {
                        GracePeriodDays = 5;
                    }
                }
                catch
                {
                    GracePeriodDays = 5;
                }

                try
                {
                    // Only an exception yields the empty string. Whatever GetValue returns
                    // otherwise, null included, is stored unchanged.
                    MinimumVersion = record.GetValue((string)GetStringById(11974));
                }
                catch
                {
                    MinimumVersion = "";
                }

                try
                {
                    // NestedReader is cleared first, so a missing key or any parse failure below
                    // always leaves it null and never leaves an earlier reader in place.
                    NestedReader = null;
                    if (GetKeyValue(record, GetStringById(12102)) != null)
                    {
                        string encoded = (string)GetKeyValue(record, GetStringById(12102));
                        // Each byte is stored as three decimal digits. For example, "072101" has
                        // length 6, giving a two-byte buffer holding 72 and 101. If the length is
                        // not a multiple of three, integer division drops the trailing one or two
                        // characters.
                        byte[] buffer = new byte[GetLength(encoded) / 3];
                        for (int index = 0; index < buffer.Length; index++)
                        {
                            string chunk = encoded.Substring(index * 3, 3);
                            // A chunk above 255 or with non-digits throws, and the empty catch
                            // below then leaves NestedReader null, because it was cleared before
                            // parsing began.
                            buffer[index] = byte.Parse(chunk);
                        }
                        // The bytes are copied into a stream and rewound to position 0 so that the
                        // new ConfigReader starts at the first byte.
                        MemoryStream stream = new MemoryStream();
                        WriteBytes(stream, buffer, 0, buffer.Length);
                        stream.Seek(0L, SeekOrigin.Begin);
                        NestedReader = new ConfigReader(stream);
                    }
                }
                catch
                {
                }

                try
                {
                    // Clearing first keeps entries from an earlier load from mixing with this one.
                    // If parsing fails partway, the pairs added before the failure remain.
                    Attributes.Clear();
                    string list = record.GetValue((string)GetStringById(9056));
                    // The text alternates key and value, separated by '|'. Halving the part count
                    // pairs them up, so "a|1|b|2|c" gives two pairs and drops the unpaired "c".
                    string[] parts = (string[])SplitText(list, new char[] { '|' });
                    for (int i = 0; i < parts.Length / 2; i++)
                    {
                        // Keys and values get the same two replacements in the same order, the
                        // first applied before the second.
                        Attributes.Add(
                            ReplaceText(ReplaceText(parts[i * 2], GetStringById(9012), GetStringById(9006)), EncodingHelpers.CharacterMap.GetString(9028), GetStringById(2460)),
                            ReplaceText(ReplaceText(parts[i * 2 + 1], GetStringById(9012), EncodingHelpers.CharacterMap.GetString(9006)), GetStringById(9028), GetStringById(2460)));
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Decompresses an in-memory payload and applies the resulting record, following the
            /// same steps as LoadFromFile except that no path is read and no fields are rewritten
            /// against a path afterwards.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void DecompressPayload(byte[] payload)
            {
                MemoryStream input = new MemoryStream();
                WriteBytes(input, payload, 0, payload.Length);
                // A fresh CodeGenerator is passed to Decompress. The final true argument is passed
                // in both loaders.
                CodeGenerator generator = new CodeGenerator();
                byte[] data = (byte[])Decompress(generator, input, true);
                // The decompressed bytes are copied into a stream of exactly their size and
                // rewound, so the ConfigReader reads from position 0.
                MemoryStream output = new MemoryStream(data.Length);
                output.Seek(0L, SeekOrigin.Begin);
                WriteBytes(output, data, 0, data.Length);
                output.Seek(0L, SeekOrigin.Begin);
                ConfigReader reader = new ConfigReader(output);
                output.Close();
                ApplyRecord(reader);
            }

            /// <summary>
            /// Loads settings from a compressed file on disk, then resolves the path-like fields
            /// against that file's location.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void LoadFromFile(string path)
            {
                FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
                file.Seek(0L, SeekOrigin.Begin);
                byte[] content = new byte[file.Length];
                // A single Read call fills the buffer, which is sized to the whole file length.
                file.Read(content, 0, content.Length);
                CloseStream(file);

                MemoryStream input = new MemoryStream();
                WriteBytes(input, content, 0, content.Length);
                CodeGenerator generator = new CodeGenerator();
                byte[] data = (byte[])Decompress(generator, input, true);

                MemoryStream output = new MemoryStream(data.Length);
                output.Seek(0L, SeekOrigin.Begin);
                output.Write(data, 0, data.Length);
                output.Seek(0L, SeekOrigin.Begin);
                ConfigReader reader = new ConfigReader(output);
                CloseStream(output);
                ApplyRecord(reader);

                // Rewriting runs only after ApplyRecord has filled the fields. Each non-empty
                // field is passed through CombinePath with the file's path, and empty ones are
                // left as they are.
                if (GetLength(Header2) > 0)
                    Header2 = CombinePath(path, Header2);
                if (GetLength(Header) > 0)
                    Header = CombinePath(path, Header);
                // Footer's emptiness is tested with its Length property rather than GetLength,
                // unlike the fields around it.
                if (Footer.Length > 0)
                    Footer = CombinePath(path, Footer);
                if (GetLength(CompanyName) > 0)
                    CompanyName = CombinePath(path, CompanyName);
                if (GetLength(Caption) > 0)
                    Caption = CombinePath(path, Caption);
                if (GetLength(ActivationCode) > 0)
                    ActivationCode = CombinePath(path, ActivationCode);
            }
        }
    }
}
