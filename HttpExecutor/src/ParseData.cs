using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CyneRex.InterfacesLibrary.Enums.Http;
using Global.Http;

namespace Global.Browser
{
    /// <summary>
    /// One request as the host hands it to a worker. The cookies travel as exported bytes and
    /// become a CookieContainer again in AfterTransfer.
    /// </summary>
    [DataContract]
    public class ParseData
    {
        [DataMember] public string Url { get; set; }
        [DataMember] public string Method { get; set; }
        [DataMember] public Dictionary<string, string> Headers { get; set; }
        [DataMember] public string Body { get; set; }
        [DataMember] public HttpClientSettings HttpClientSetting { get; set; }
        [DataMember] public bool IgnoreObserverEvents { get; set; }
        /// <summary>
        /// The host thread that the request belongs to; the Default engine keeps its connections
        /// per such thread.
        /// </summary>
        [DataMember] public int ThreadId { get; set; }
        [DataMember] public byte[] Cookies { get; set; }

        public CookieContainer CookieContainer { get; set; }

        public void AfterTransfer()
        {
            CookieContainer = Cookies == null ? new CookieContainer() : CookieContainerExport.Import(Cookies);
        }
    }
}

namespace Global.Http
{
    public static class CookieContainerExport
    {
        public static byte[] Export(this CookieContainer container)
        {
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, container);
            return stream.ToArray();
        }

        public static CookieContainer Import(byte[] data)
        {
            return (CookieContainer)new BinaryFormatter().Deserialize(new MemoryStream(data));
        }
    }
}
