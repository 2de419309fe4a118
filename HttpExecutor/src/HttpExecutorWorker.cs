/*
 * Runs a worker process that performs HTTP downloads for a host process and reports the results
 * back to it over named-pipe WCF channels. InitAndRunLoop starts this object's own pipe service
 * and a once-per-second watchdog loop, then opens a client channel to the host and sends it the
 * worker's endpoint. DownloadDirectly accepts a request, returns the worker id at once, and runs
 * the download in the background with one of three executors. When it finishes, the result goes
 * back to the host through SetResult, keyed by the request guid. Two shared counters track
 * accepted and unfinished downloads. The watchdog uses them to end the process once the worker is
 * past its quota and has no work left.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading.Tasks;
using Global.Browser;
using Global.WcfHelpers;
using NLog;
using System.Threading;
using System.Net.Http;
using System.Linq;
using Global.Http;
using Global.Utilities;
using CyneRex.EventArguments.TrafficMonitor;
using CyneRex.InterfacesLibrary;
using CyneRex.InterfacesLibrary.Enums.Http;

namespace HttpExecutor
{
    [ServiceBehavior(
         InstanceContextMode = InstanceContextMode.Single,
         ConcurrencyMode = ConcurrencyMode.Multiple,
         IncludeExceptionDetailInFaults = true,
         UseSynchronizationContext = false
     )]
    public class HttpExecutorWorker : IHttpExecutorWorker, IWcfService
    {
        /// <summary>
        /// Single shared instance; InitAndRunLoop passes it as HostObj, so this object serves all
        /// incoming WCF calls.
        /// </summary>
        public static HttpExecutorWorker Instance = new HttpExecutorWorker();

        private ServiceHost _myHost;

        private Process _hostProcess;

        private Logger _logger = LogManager.GetCurrentClassLogger();

        private WcfKeeper<IHttpExecutorHost> _hostFacade;

        private string _hostEndpoint;
        
        /// <summary>
        /// Number of accepted downloads whose result has not yet reached the host.
        /// </summary>
        private long _leftOn = 0;
        /// <summary>
        /// Total downloads ever accepted; never decremented, and read through Interlocked because
        /// ConcurrencyMode.Multiple lets calls run in parallel.
        /// </summary>
        private long _receivedOn = 0;
        private uint _ourId;

        public HttpExecutorWorker() { }

        public Task InitAndRunLoop(int hostPid, string hostAddress, uint ourId)
        {
            _ourId = ourId;
            var addresses = new[] { new Uri(string.Format(@"net.pipe://localhost/{0}_{1}_WORKER", hostPid, ourId)) };
            
            var hostInfo = new HostInfo
            {
                HostAdresses = addresses,
                HostType = typeof(HttpExecutorWorker),
                HostObj = this,
                EndPointAdresses = new string[] { "/" },
                EndPointType = typeof(IHttpExecutorWorker),
                CloseTimeout = new TimeSpan(0, 20, 0),
                ReceiveTimeout = new TimeSpan(48, 0, 0),
                SendTimeout = new TimeSpan(0, 20, 0),
                OverrideBufferSize = int.MaxValue
            };
            _hostEndpoint = $"{addresses.First()}{hostInfo.EndPointAdresses.First()}";
            
            ServiceHost myHost;
            if (WcfHelper.CreateHost(out myHost, hostInfo))
                _myHost = myHost;
            else
            {
                _logger.Fatal("Не удалось создать свой WCF-хост");
                // The worker cannot be reached without its own service, so the process ends.
                Process.GetCurrentProcess().Kill();
            }

            // RunLoop polls this handle to find out whether the host process has exited.
            _hostProcess = Process.GetProcessById(hostPid);

            // The watchdog starts before the host channel exists; the returned task does not
            // complete while the loop runs.
            var loopTask = RunLoop();
            InitClientConnection(hostAddress);

            return loopTask;
        }

        private void InitClientConnection(string hostAddress)
        {
            var channelInfo = new ChannelInfo
            {
                EndPointAdress = hostAddress, // Pipe endpoint address
                ConnectTriesCount = 6,
                ReceiveTimeout = new TimeSpan(0, 20, 0),
                SendTimeout = new TimeSpan(0, 20, 0),
                OperationTimeout = new TimeSpan(0, 1, 0),
                MaxConnections = 1000
            };

            if (!WcfHelper.CreateChannel(out _hostFacade, channelInfo))
            {
                _logger.Debug("Не удалось создать фасад к хосту");
                Process.GetCurrentProcess().Kill();
            }

            try
            {
                // Any exception from this call is discarded, and the worker keeps running.
                _hostFacade.Service.ConnectToWorker(_hostEndpoint); // Pass our endpoint so host knows where to call
            }
            catch { }
        }

        private async Task RunLoop()
        {
            while (true)
            {
                try
                {
                    // Once the host process is gone, the worker ends itself.
                    if (_hostProcess == null || _hostProcess.HasExited)
                    {
                        Process.GetCurrentProcess().Kill();
                    }

                    // Recycling rule: after more than 100000 accepted downloads, the process ends
                    // on the first tick where no download is in flight. For example, at 100001
                    // accepted and 2 pending it waits until both results are sent.
                    if (Interlocked.Read(ref _receivedOn) > 100000)
                    {
                        if (Interlocked.Read(ref _leftOn) == 0)
                            Process.GetCurrentProcess().Kill();
                    }
                }
                catch (Exception e)
                {
                    _logger.Debug(e, "Ошибка при получении информации о хост-процессе");
                    // Flushes the log before Kill so the message is written before the process
                    // ends.
                    LogManager.Flush();
                    Process.GetCurrentProcess().Kill();
                }

                // The host and quota checks run about once per second.
                await Task.Delay(1000).ConfigureAwait(false);
            }
        }

        public void IsAlive() { }

        public (uint ourId, bool isKill) GetStatus()
        {
            // isKill uses the same threshold as RunLoop, so the host can see that this worker will
            // exit once its pending work drains.
            return (_ourId, Interlocked.Read(ref _receivedOn) > 100000);
        }

        /*
         * Download directly without sending in host
         */
        public uint DownloadDirectly(ParseData data, Guid guid, bool needThread = false, bool needDoEvents = false,
            Func<bool> checkFunc = null, bool useLegacyMultipartHandler = true)
        {
            // Both counters go up before the task is queued, so the watchdog cannot see zero
            // pending while this request is outstanding.
            Interlocked.Increment(ref _leftOn);
            Interlocked.Increment(ref _receivedOn);

            // Runs in the background; the caller gets only the worker id, and the result arrives
            // later through SetResult with the same guid.
            Task.Run(() =>
            {
                string responseText = string.Empty;
                byte[] responseBin = null;
                var status = 0;
                var redirecting = false;
                string uri = null;
                string message = string.Empty;
                byte[] cookieContainer = null;

                try
                {
                    data.AfterTransfer();

                    // Picks the executor from the request's setting; an unknown value throws, and
                    // the catch below leaves the default result values in place.
                    switch (data.HttpClientSetting)
                    {
                        case HttpClientSettings.Default:
                            ResourceExecutorChilkat.Instance.DownloadDirectly(data, out responseText, out responseBin,
                                out status, out redirecting, out uri, out message, needThread, needDoEvents, checkFunc,
                                useLegacyMultipartHandler);
                            break;
                        case HttpClientSettings.Medium:
                            ResourceExecutorZennoLib.Instance.DownloadDirectly(data, out responseText, out responseBin,
                                out status, out redirecting, out uri, out message, needThread, needDoEvents, checkFunc,
                                useLegacyMultipartHandler);
                            break;
                        case HttpClientSettings.Native:
                            ResourceExecutorTlsClient.Instance.DownloadDirectly(data, out responseText, out responseBin,
                                out status, out redirecting, out uri, out message, needThread, needDoEvents, checkFunc,
                                useLegacyMultipartHandler);
                            break;

                        default:
                            throw new Exception("HttpExecutorWorker.DownloadDirectly: неизвестный HttpClientSetting");
                    }

                    // Cookies are exported only when the executor returned without throwing;
                    // otherwise null is sent.
                    cookieContainer = data.CookieContainer?.Export();
                }
                catch (Exception e)
                {
                    _logger.Debug(e, "HttpExecutorWorker.DownloadDirectly");
                }
                finally
                {
                    try
                    {
                        // Runs even after a failure, sending the defaults: empty text, null body
                        // and status 0. _leftOn drops only after the send succeeds; if
                        // AttemptAction throws, the process is killed.
                        AttemptMakerHelper.AttemptAction(() => _hostFacade.Service.SetResult(guid, responseText, responseBin, status, redirecting, uri, message, cookieContainer), null, 10);
                        Interlocked.Decrement(ref _leftOn);
                    }
                    catch (Exception e)
                    {
                        _logger.Fatal(e,
                            "[HttpExecutorWorker] - фатальное исключение в блоке finally, отправляем кил собственного процесса");
                        Process.GetCurrentProcess().Kill();
                    }
                }
            });

            return _ourId;
        }

        public void EnablePool(int threadId)
        {
        }
        
        public void ClosePool(int threadId)
        {
            // EnablePool does nothing, while ClosePool closes the pooled connections kept for the
            // given thread id.
            HttpConnectionPoolChilkat.Instance.CloseConnectionsForCurrentThread(threadId);
        }
        
        public void InvokeRequestNotify(RequestNotifyEventArgs e, ParseData data)
        {
            // Request and response notifications reach the host only when the request has not set
            // IgnoreObserverEvents.
            if (data.IgnoreObserverEvents == false)
            {
                AttemptMakerHelper.AttemptAction(() =>
                {
                    _hostFacade.Service.OnRequestNotify(e);
                }, null, 3);
            }
        }

        public void InvokeResponsetNotify(ResponseNotifyEventArgs e, ParseData data)
        {
            if (data.IgnoreObserverEvents == false)
            {
                AttemptMakerHelper.AttemptAction(() =>
                {
                    _hostFacade.Service.OnResponseNotify(e);
                }, null, 3);
            }
        }

    }
}
