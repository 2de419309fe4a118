/*
 * Sets up the named-pipe WCF link between processes: CreateHost opens a ServiceHost from a
 * HostInfo, and CreateChannel opens a client proxy from a ChannelInfo. Both build their binding
 * through CreateBinding, so both ends share the same transfer settings. Neither method throws;
 * each logs the failure and returns false, so callers go by the return value.
 */
using System;
using System.ServiceModel;
using System.Threading;
using NLog;

namespace Global.WcfHelpers
{
    /// <summary>
    /// Settings for CreateHost; each base address is joined with each endpoint address, so two of
    /// each give four endpoints.
    /// </summary>
    public class HostInfo
    {
        public Uri[] HostAdresses { get; set; }
        public Type HostType { get; set; }
        public object HostObj { get; set; }
        public string[] EndPointAdresses { get; set; }
        public Type EndPointType { get; set; }
        public TimeSpan CloseTimeout { get; set; }
        public TimeSpan ReceiveTimeout { get; set; }
        public TimeSpan SendTimeout { get; set; }
        /// <summary>
        /// Used as the message, buffer, array and string limit of the host binding.
        /// </summary>
        public int OverrideBufferSize { get; set; }
    }

    public class ChannelInfo
    {
        public string EndPointAdress { get; set; }
        /// <summary>
        /// Zero or less makes CreateChannel try nothing and return false.
        /// </summary>
        public int ConnectTriesCount { get; set; }
        public TimeSpan ReceiveTimeout { get; set; }
        public TimeSpan SendTimeout { get; set; }
        public TimeSpan OperationTimeout { get; set; }
        public int MaxConnections { get; set; }
    }

    /// <summary>
    /// Keeps an open channel.
    /// </summary>
    public class WcfKeeper<T>
    {
        public WcfKeeper(T service)
        {
            Service = service;
        }

        public T Service { get; }
    }

    /// <summary>
    /// Named-pipe hosts and channels. Under Mono a named-pipe channel works across processes only
    /// when streamed.
    /// </summary>
    public static class WcfHelper
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private static NetNamedPipeBinding CreateBinding(TimeSpan receiveTimeout, TimeSpan sendTimeout, int bufferSize)
        {
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None)
            {
                TransferMode = TransferMode.Streamed,
                ReceiveTimeout = receiveTimeout,
                SendTimeout = sendTimeout,
                MaxReceivedMessageSize = bufferSize,
                MaxBufferSize = bufferSize
            };
            // Reader quotas are raised to the same size; otherwise large byte arrays and strings
            // in a message, such as the exported cookie bytes in SetResult, would hit their own
            // smaller defaults.
            binding.ReaderQuotas.MaxArrayLength = bufferSize;
            binding.ReaderQuotas.MaxStringContentLength = bufferSize;
            return binding;
        }

        /// <summary>
        /// Opens a host for HostObj (or HostType) with one endpoint per base address and endpoint
        /// address, the endpoint address written after the base address.
        /// </summary>
        public static bool CreateHost(out ServiceHost host, HostInfo info)
        {
            host = null;
            try
            {
                // An object gives a host that serves that one instance; otherwise WCF makes
                // instances of HostType.
                host = info.HostObj != null ? new ServiceHost(info.HostObj) : new ServiceHost(info.HostType);
                var binding = CreateBinding(info.ReceiveTimeout, info.SendTimeout, info.OverrideBufferSize);
                binding.CloseTimeout = info.CloseTimeout;
                foreach (var hostAddress in info.HostAdresses)
                    foreach (var endPoint in info.EndPointAdresses)
                        host.AddServiceEndpoint(info.EndPointType, binding, new Uri($"{hostAddress}{endPoint}"));
                host.Open();
                return true;
            }
            catch (Exception e)
            {
                // host may already hold a ServiceHost that failed to open, so callers must check
                // the result rather than whether host is null.
                _logger.Error(e, "WcfHelper.CreateHost");
                return false;
            }
        }

        /// <summary>
        /// Makes up to ConnectTriesCount tries, a second apart, to open a channel to the address.
        /// </summary>
        public static bool CreateChannel<T>(out WcfKeeper<T> keeper, ChannelInfo info)
        {
            keeper = null;
            // Each try builds a new factory and channel. A failed try is logged at Debug and
            // followed by a one-second pause, the last one included, so three failed tries take at
            // least three seconds.
            for (var i = 0; i < info.ConnectTriesCount; i++)
            {
                try
                {
                    // The client side accepts messages of any size up to int.MaxValue.
                    var binding = CreateBinding(info.ReceiveTimeout, info.SendTimeout, int.MaxValue);
                    binding.MaxConnections = info.MaxConnections;
                    var factory = new ChannelFactory<T>(binding, new EndpointAddress(info.EndPointAdress));
                    var service = factory.CreateChannel();
                    ((IClientChannel)service).OperationTimeout = info.OperationTimeout;
                    ((IClientChannel)service).Open();
                    keeper = new WcfKeeper<T>(service);
                    return true;
                }
                catch (Exception e)
                {
                    _logger.Debug(e, "WcfHelper.CreateChannel");
                    Thread.Sleep(1000);
                }
            }
            return false;
        }
    }
}
