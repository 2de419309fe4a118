/*
 * Client side of the bot store SOAP service. It holds the data contract for one bot, the service
 * contract, and a client whose methods run each blocking contract call on the thread pool.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;
using CyneRex.ProjectPublications.BotStoreServiceReference;

namespace CyneRex.ProjectPublications.BotStoreServiceReference
{
    /// <summary>
    /// One entry of the list that GetBotList returns.
    /// </summary>
    [DataContract]
    public class BotInfo
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string FileName { get; set; }
        [DataMember] public string Comment { get; set; }
    }

    /// <summary>
    /// The bot store's SOAP contract; every call carries the account's login and password.
    /// </summary>
    [ServiceContract]
    public interface IBotStoreSoap
    {
        [OperationContract] BotInfo[] GetBotList(string login, string pass);
        [OperationContract] string CreateBot(string login, string pass, string botName, string fileName, string comment);
        [OperationContract] string UploadBotContent(string login, string pass, int botId, string botContent, string comment);
    }
}

namespace CyneRex.ProjectPublications.SmartSoapClients
{
    /// <summary>
    /// Takes its endpoint (address and binding) from the client section of the program's config
    /// file.
    /// </summary>
    public class SmartBotStoreSoapClient : ClientBase<IBotStoreSoap>
    {
        /// <summary>
        /// Task.Run moves the blocking channel call to the thread pool; a fault surfaces when the
        /// task is awaited, or wrapped in an AggregateException when its Result is read.
        /// </summary>
        public Task<BotInfo[]> GetBotListAsync(string login, string pass) =>
            Task.Run(() => Channel.GetBotList(login, pass));

        public Task<string> CreateBotAsync(string login, string pass, string botName, string fileName, string comment) =>
            Task.Run(() => Channel.CreateBot(login, pass, botName, fileName, comment));

        public Task<string> UploadBotContentAsync(string login, string pass, int botId, string botContent, string comment) =>
            Task.Run(() => Channel.UploadBotContent(login, pass, botId, botContent, comment));
    }
}
