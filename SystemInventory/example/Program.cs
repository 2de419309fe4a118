/*
 * Console tool that picks a demonstration by its first argument: a message box, build and version
 * info, the bot store, a settings file round trip or the machine readers. It returns 0 on success,
 * 1 when a bot store call fails, and 2 with a usage line for anything else.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using CyneRex.ProjectPublications;
using MessageDialogs;
using SystemInventory;

namespace Example
{
    /// <summary>
    /// Shows what the SystemInventory library does, one command at a time.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Windows Forms dialogs need a single-threaded apartment for the ShowDialog call below.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // With no arguments FirstOrDefault gives null, which lands in the usage branch.
            switch (args.FirstOrDefault())
            {
                case "messagebox":
                    // A missing CAPTION or TEXT throws here, outside any catch.
                    using (var form = new MessageBoxForm { MessageBoxCaption = args[1], MessageBoxText = args[2] })
                        Console.WriteLine($"dialog result: {form.ShowDialog()}");
                    return 0;
                case "version":
                    Console.WriteLine($"product version {Global.Config.BuildInfo.ProductVersion}, build {Global.Config.BuildInfo.BuildId}, " +
                        $"built {Global.Config.BuildInfo.BuildDate:yyyy-MM-dd}");
                    // Only the first five entries of the versions collection are shown.
                    Console.WriteLine($"newest versions: {string.Join(", ", BuildInfo.VersionsInfo.VersionsCollection.Take(5))}");
                    return 0;
                case "bots":
                    return Bots(args);
                case "config":
                    return Config(args);
                case "machine":
                    // Quoted so that an empty address is visible.
                    Console.WriteLine($"primary adapter address: \"{CodeGenerator.NetworkAdapterReader.ReadPrimaryAdapterAddress()}\"");
                    Console.WriteLine($"adapter addresses: {CodeGenerator.NetworkAdapterReader.ReadAdapterAddresses().Length}");
                    Console.WriteLine($"disk serial: {CodeGenerator.DiskSerialReader.ReadDiskSerial()}");
                    return 0;
                default:
                    Console.WriteLine("usage: Example messagebox CAPTION TEXT | version | machine | bots list | bots create NAME FILE COMMENT" +
                        " | bots upload ID FILE COMMENT | config save FILE [compressed] | config load FILE");
                    return 2;
            }
        }

        /// <summary>
        /// Any subcommand other than list or create is treated as upload. Every failure, missing
        /// arguments included, is caught and printed with its innermost message, and the result is
        /// 1.
        /// </summary>
        private static int Bots(string[] args)
        {
            try
            {
                if (args[1] == "list")
                    foreach (var bot in BotLoader.Instance.GetBotsAsync().Result)
                        Console.WriteLine($"{bot.Id}\t{bot.Name}\t{bot.FileName}\t{bot.Comment}");
                else if (args[1] == "create")
                    Console.WriteLine($"created bot {BotLoader.Instance.CreateBotAsync(args[2], args[3], args[4]).Result}");
                else
                    Console.WriteLine(BotLoader.Instance.UploadBotContentAsync(int.Parse(args[2]), File.ReadAllText(args[3]), args[4]).Result);
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine($"error: {e.GetBaseException().Message}");
                return 1;
            }
        }

        /// <summary>
        /// Any subcommand other than save loads. Saving fills a few fields with sample values and
        /// writes them; loading prints them back, and the file name saved in EncodedData shows that
        /// the round trip worked.
        /// </summary>
        private static int Config(string[] args)
        {
            var file = new CodeGenerator.ConfigFile();
            if (args[1] == "save")
            {
                // Header points to header.txt in the same folder as the target file.
                file.Header = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(args[2])), "header.txt");
                file.Edition = Licensing2.LicenseEdition.Full;
                file.MaxSeats = 3;
                file.IncludeHistory = false;
                file.EncodedData = Encoding.UTF8.GetBytes(Path.GetFileName(args[2]));
                file.Attributes["saved-by"] = Environment.UserName;
                // The file is compressed only when the fourth argument is exactly compressed.
                file.WriteRecord(args[2], args.Length > 3 && args[3] == "compressed");
                Console.WriteLine($"saved {args[2]}");
                return 0;
            }
            file.LoadFromFile(args[2]);
            Console.WriteLine($"Header: {file.Header}");
            Console.WriteLine($"CreatedOn: {file.CreatedOn:yyyy-MM-dd}, Edition: {file.Edition}, MaxSeats: {file.MaxSeats}, " +
                $"GracePeriodDays: {file.GracePeriodDays}, IsDemo: {file.IsDemo}, AllowOffline: {file.AllowOffline}");
            Console.WriteLine($"Attributes: {string.Join(", ", file.Attributes.Select(a => $"{a.Key}={a.Value}"))}");
            Console.WriteLine($"EncodedData: {Encoding.UTF8.GetString(file.EncodedData)}");
            return 0;
        }
    }
}
