/*
 * Writes the config record to a file, either as compressed bytes or as a text report. Six path
 * fields are first copied to locals and then rewritten relative to the target file. A finally
 * block copies the saved values back, so after the call the object holds the values it had before
 * the write.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace SystemInventory
{
    internal sealed partial class CodeGenerator
    {
        internal sealed partial class ConfigFile
        {
            /// <summary>
            /// Six path fields are made relative to the target file only for the write and put back
            /// afterwards, also when the write throws.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void WriteRecord(string path, bool compressed)
            {
                string header2 = Header2;
                string header = Header;
                string footer = Footer;
                string companyName = CompanyName;
                string caption = Caption;
                // ActivationCode is trimmed before its copy is taken, so the trimmed value is the
                // one restored and it stays on the object after the call.
                ActivationCode = (string)TrimText(ActivationCode);
                string activationCode = ActivationCode;

                try
                {
                    // Each field is rewritten only when it is non-empty; empty fields are written
                    // as they are.
                    if (GetLength(Header2) > 0)
                    {
                        Header2 = MakeRelativePath(path, Header2);
                    }
                    if (GetLength(Header) > 0)
                    {
                        Header = MakeRelativePath(path, Header);
                    }
                    if (Footer.Length > 0)
                    {
                        Footer = MakeRelativePath(path, Footer);
                    }
                    if (GetLength(CompanyName) > 0)
                    {
                        CompanyName = MakeRelativePath(path, CompanyName);
                    }
                    if (GetLength(ActivationCode) > 0)
                    {
                        ActivationCode = MakeRelativePath(path, ActivationCode);
                    }
                    if (GetLength(Caption) > 0)
                    {
                        Caption = MakeRelativePath(path, Caption);
                    }

                    if (compressed)
                    {
                        byte[] data = ExportCompressed();
                        // FileMode.Create makes a new file or truncates an existing one, so a
                        // shorter export leaves no old bytes behind, and CloseStream in the
                        // finally block releases the handle even when WriteBytes throws.
                        FileStream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                        try
                        {
                            WriteBytes(stream, data, 0, data.Length);
                        }
                        finally
                        {
                            CloseStream(stream);
                        }
                    }
                    else
                    {
                        WriteAllText(BuildReport(false, false), path);
                    }
                }
                finally
                {
                    // The restore also runs after an exception from MakeRelativePath or the write,
                    // so fields rewritten before the failure are put back.
                    Header2 = header2;
                    Header = header;
                    Caption = caption;
                    ActivationCode = activationCode;
                    Footer = footer;
                    CompanyName = companyName;
                }
            }
        }
    }
}
