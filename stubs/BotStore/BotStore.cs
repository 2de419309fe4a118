// Stand-in for the maker's bot store, a server that is not part of these files: a small SOAP
// service (BasicHttpBinding) that keeps bots in memory for the one account it is started with.
// Usage: BotStore.exe LOGIN PASSWORD [ADDRESS], ADDRESS by default http://127.0.0.1:8733/BotStore.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using CyneRex.ProjectPublications.BotStoreServiceReference;

namespace BotStore
{
    /// <summary>
    /// Hosts an in-memory SOAP service over BasicHttpBinding for the one login and password given
    /// at start; all three operations check them first and fault on mismatch. Bot ids are the list
    /// count plus one, and upload content is stored by id while only its length is reported.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single,
        IncludeExceptionDetailInFaults = true)]
    public class BotStoreService : IBotStoreSoap
    {
        private readonly string _login;
        private readonly string _pass;
        private readonly List<BotInfo> _bots = new List<BotInfo>();
        private readonly Dictionary<int, string> _contents = new Dictionary<int, string>();

        public BotStoreService(string login, string pass)
        {
            _login = login;
            _pass = pass;
        }

        public static ServiceHost Start(string login, string pass, string address)
        {
            var host = new ServiceHost(new BotStoreService(login, pass), new Uri(address));
            host.AddServiceEndpoint(typeof(IBotStoreSoap), new BasicHttpBinding(), "");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            var address = args.Length > 2 ? args[2] : "http://127.0.0.1:8733/BotStore";
            Start(args[0], args[1], address);
            Console.WriteLine($"bot store listening on {address}");
            Thread.Sleep(Timeout.Infinite);
        }

        private void CheckAccount(string login, string pass)
        {
            if (login != _login || pass != _pass)
                throw new FaultException("Wrong login or password");
        }

        public BotInfo[] GetBotList(string login, string pass)
        {
            CheckAccount(login, pass);
            return _bots.ToArray();
        }

        public string CreateBot(string login, string pass, string botName, string fileName, string comment)
        {
            CheckAccount(login, pass);
            var bot = new BotInfo { Id = _bots.Count + 1, Name = botName, FileName = fileName, Comment = comment };
            _bots.Add(bot);
            return bot.Id.ToString();
        }

        public string UploadBotContent(string login, string pass, int botId, string botContent, string comment)
        {
            CheckAccount(login, pass);
            var bot = _bots.Find(b => b.Id == botId) ?? throw new FaultException($"No bot with id {botId}");
            _contents[botId] = botContent;
            bot.Comment = comment;
            return $"{botContent.Length} characters stored for bot {botId}";
        }
    }
}
