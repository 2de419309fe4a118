/*
 * Tests the bot loader against a local WCF service, the message dialog form, and the machine
 * identity readers when the Windows APIs are unavailable. Before each loader test the constructor
 * writes a login and password to the current user's registry, and the service is started with
 * matching or different credentials. All test classes run one after another, so the loader tests
 * can bind the same address in turn.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using BotStore;
using CyneRex.ProjectPublications;
using MessageDialogs;
using Microsoft.Win32;
using SystemInventory;
using Xunit;

// Mono's configuration system is not safe for first reads from several threads at once (the WCF
// client and the trace listeners both read it), so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class BotLoaderTests
    {
        /// <summary>
        /// Both loader tests bind this fixed loopback address, so each must close its service
        /// before the next starts.
        /// </summary>
        private const string Address = "http://127.0.0.1:8733/BotStore";

        /// <summary>
        /// xUnit builds a new instance for each test, so the credentials are written again before
        /// every test.
        /// </summary>
        public BotLoaderTests()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\CyneRex\BotStoreProduct"))
            {
                key.SetValue("Login", "tester");
                key.SetValue("Password", "secret");
            }
        }

        [Fact]
        public void CreatesUploadsAndListsBotsWithStoredCredentials()
        {
            var store = BotStoreService.Start("tester", "secret", Address);
            try
            {
                var first = BotLoader.Instance.CreateBotAsync("First", "first.xmlx", "one").Result;
                BotLoader.Instance.CreateBotAsync("Second", "second.xmlx", "two").Wait();
                // CreateBotAsync returns the id as a string; uploading to that id replaces the
                // bot's comment "one" with "uploaded".
                BotLoader.Instance.UploadBotContentAsync(int.Parse(first), "<bot/>", "uploaded").Wait();
                var bots = BotLoader.Instance.GetBotsAsync().Result;
                Assert.Equal(new[] { "First uploaded", "Second two" }, bots.Select(b => $"{b.Name} {b.Comment}"));
            }
            finally
            {
                // Closing in finally frees the address for the next test even when an assertion
                // fails.
                store.Close();
            }
        }

        [Fact]
        public void UnknownBotAndWrongCredentialsComeBackAsFaults()
        {
            var store = BotStoreService.Start("tester", "secret", Address);
            // Wait wraps the service fault in an AggregateException; the fault message names the
            // unknown id 99.
            var unknown = Assert.Throws<AggregateException>(() => BotLoader.Instance.UploadBotContentAsync(99, "<bot/>", "x").Wait());
            store.Close();
            Assert.Contains("99", Assert.IsAssignableFrom<FaultException>(unknown.InnerException).Message);

            // The service now expects a different password from the one in the registry, so the
            // call is refused.
            store = BotStoreService.Start("tester", "other", Address);
            var denied = Assert.Throws<AggregateException>(() => BotLoader.Instance.GetBotsAsync().Wait());
            store.Close();
            Assert.IsAssignableFrom<FaultException>(denied.InnerException);
        }
    }

    public class MessageBoxFormTests
    {
        [Fact]
        public void ShowsCaptionAndTextAndClosesOnOk()
        {
            var form = new MessageBoxForm { MessageBoxCaption = "Caption", MessageBoxText = "Some text" };
            // The form's first control is the panel that holds the labels and the button.
            var panel = form.Controls[0];
            Assert.Equal(new[] { "Some text", "Caption" }, panel.Controls.OfType<Label>().Select(l => l.Text));
            form.Show();
            panel.Controls.OfType<Button>().Single().PerformClick();
            // The form was shown without a modal loop, so the click that closes it also disposes
            // it.
            Assert.True(form.IsDisposed);
        }
    }

    public class MachineIdentityTests
    {
        [Fact]
        public void ReadersGiveTheirDefaultsWithoutTheWindowsApis()
        {
            Assert.Equal("", CodeGenerator.NetworkAdapterReader.ReadPrimaryAdapterAddress());
            Assert.Empty(CodeGenerator.NetworkAdapterReader.ReadAdapterAddresses());
            // The expected serial is whatever CharacterMap returns for this number.
            Assert.Equal(EncodingHelpers.CharacterMap.GetString(2442), CodeGenerator.DiskSerialReader.ReadDiskSerial());
        }
    }
}
