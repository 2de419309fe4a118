using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using CyneRex.EventArguments.TrafficMonitor;
using Global.Browser;

namespace CyneRex.InterfacesLibrary
{
    /// <summary>
    /// Marks a class that is served through WCF.
    /// </summary>
    public interface IWcfService
    {
    }

    /// <summary>
    /// The calls that the host makes on a worker.
    /// </summary>
    [ServiceContract]
    public interface IHttpExecutorWorker
    {
        [OperationContract] void IsAlive();
        [OperationContract] (uint ourId, bool isKill) GetStatus();
        [OperationContract] uint DownloadDirectly(ParseData data, Guid guid, bool needThread, bool needDoEvents, Func<bool> checkFunc, bool useLegacyMultipartHandler);
        [OperationContract] void EnablePool(int threadId);
        [OperationContract] void ClosePool(int threadId);
    }

    /// <summary>
    /// The calls that a worker makes on its host.
    /// </summary>
    [ServiceContract]
    public interface IHttpExecutorHost
    {
        [OperationContract] void ConnectToWorker(string workerEndpoint);
        [OperationContract] void SetResult(Guid guid, string responseText, byte[] responseBin, int status, bool redirecting, string uri, string message, byte[] cookieContainer);
        [OperationContract] void OnRequestNotify(RequestNotifyEventArgs e);
        [OperationContract] void OnResponseNotify(ResponseNotifyEventArgs e);
    }
}

namespace CyneRex.InterfacesLibrary.Enums.Http
{
    /// <summary>
    /// The engine that runs a request.
    /// </summary>
    public enum HttpClientSettings
    {
        Default,
        Medium,
        Native
    }
}

namespace CyneRex.EventArguments.TrafficMonitor
{
    [DataContract]
    public class RequestNotifyEventArgs : EventArgs
    {
        [DataMember] public string Method { get; set; }
        [DataMember] public string Url { get; set; }
    }

    [DataContract]
    public class ResponseNotifyEventArgs : EventArgs
    {
        [DataMember] public string Url { get; set; }
        [DataMember] public int StatusCode { get; set; }
    }
}
