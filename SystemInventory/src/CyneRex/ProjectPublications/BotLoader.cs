/*
 * Wraps a bot store SOAP client in one shared BotLoader whose constructor runs on the first read
 * of Instance, loading login and password once; each async method then forwards those stored
 * credentials with its own arguments to the matching client call.
 */
using System;
using System.Threading.Tasks;
using CyneRex.ProjectPublications.BotStoreServiceReference;
using CyneRex.ProjectPublications.SmartSoapClients;
using Global;

namespace CyneRex.ProjectPublications
{
    public class BotLoader
    {
        // Singleton pattern with lazy instantiation
        private static readonly Lazy<BotLoader> _instance = new Lazy<BotLoader>(() => new BotLoader());

        public static BotLoader Instance => _instance.Value;

        // Credentials
        private string _Login;
        private string _Pass;
        private SmartBotStoreSoapClient _client;

        private BotLoader()
        {
            _client = new SmartBotStoreSoapClient();
            // Fills both credential fields by reference using the BotStoreProduct key; they are
            // set only here, so later calls reuse these values and registry changes made
            // afterwards are not seen.
            UserAuthInfo.GetAuthInfoFromRegistry("BotStoreProduct", ref _Login, ref _Pass);
        }

        public async Task<BotInfo[]> GetBotsAsync()
        {
            return await _client.GetBotListAsync(_Login, _Pass);
        }

        public async Task<string> CreateBotAsync(string botName, string fileName, string comment)
        {
            return await _client.CreateBotAsync(_Login, _Pass, botName, fileName, comment);
        }

        public async Task<string> UploadBotContentAsync(int botId, string botContent, string comment)
        {
            return await _client.UploadBotContentAsync(_Login, _Pass, botId, botContent, comment);
        }
    }
}
