// Stand-in for the host program that starts HTTP executor workers; that program is not part of
// these files. It does the host's part and no more: it serves a small site on 127.0.0.1, opens the
// host's pipe endpoint, starts one worker with its own pid, that address and an id, waits for
// ConnectToWorker, asks for the downloads given on its command line, prints every SetResult and
// notification, calls GetStatus and ClosePool, and exits; the worker then ends itself.
//
// Arguments: [quiet:]ENGINE=URL ..., ENGINE one of Default, Medium, Native; a URL that starts with
// "/" is a page of the local site (/page sets a cookie, /redirect leads to /page); quiet: sets
// IgnoreObserverEvents. Mono's named-pipe listener now and then resets a connection made right
// after the previous one, so each call to the worker gets three tries, as the worker's own calls do.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CyneRex.EventArguments.TrafficMonitor;
using CyneRex.InterfacesLibrary;
using CyneRex.InterfacesLibrary.Enums.Http;
using Global.Browser;
using Global.Http;
using Global.Utilities;
using Global.WcfHelpers;

namespace HttpExecutorHost
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple,
        UseSynchronizationContext = false)]
    public class Host : IHttpExecutorHost
    {
        public readonly TaskCompletionSource<string> Connected = new TaskCompletionSource<string>();
        public readonly ConcurrentDictionary<Guid, TaskCompletionSource<bool>> Results = new ConcurrentDictionary<Guid, TaskCompletionSource<bool>>();

        public void ConnectToWorker(string workerEndpoint)
        {
            Program.Output.WriteLine($"ConnectToWorker: {workerEndpoint}");
            Connected.TrySetResult(workerEndpoint);
        }

        public void SetResult(Guid guid, string responseText, byte[] responseBin, int status, bool redirecting, string uri,
            string message, byte[] cookieContainer)
        {
            var cookies = cookieContainer == null || uri == null ? "" : CookieContainerExport.Import(cookieContainer).GetCookieHeader(new Uri(uri));
            var start = responseText.Length > 40 ? responseText.Substring(0, 40) : responseText;
            Program.Output.WriteLine($"SetResult: status {status}, uri {uri}, redirected {redirecting}, {responseBin?.Length ?? 0} bytes, " +
                $"text \"{start}\", message \"{message}\", cookies \"{cookies}\"");
            Results[guid].TrySetResult(true);
        }

        public void OnRequestNotify(RequestNotifyEventArgs e) => Program.Output.WriteLine($"OnRequestNotify: {e.Method} {e.Url}");

        public void OnResponseNotify(ResponseNotifyEventArgs e) => Program.Output.WriteLine($"OnResponseNotify: {e.StatusCode} {e.Url}");
    }

    public static class Program
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

        public static TextWriter Output;

        public static int Main(string[] args)
        {
            // Mono's named-pipe listener writes its own trace lines to standard output, here and
            // in the worker.
            Output = Console.Out;
            Console.SetOut(TextWriter.Null);
            var site = StartSite();
            var host = new Host();
            var hostAddress = new Uri($"net.pipe://localhost/{Process.GetCurrentProcess().Id}_HOST");
            var hostInfo = new HostInfo
            {
                HostAdresses = new[] { hostAddress },
                HostObj = host,
                EndPointAdresses = new[] { "/" },
                EndPointType = typeof(IHttpExecutorHost),
                CloseTimeout = Wait,
                ReceiveTimeout = TimeSpan.FromHours(1),
                SendTimeout = Wait,
                OverrideBufferSize = int.MaxValue
            };
            if (!WcfHelper.CreateHost(out _, hostInfo))
                return Fail("the host endpoint did not open");

            var worker = StartWorker($"{Process.GetCurrentProcess().Id} {hostAddress}/ 1");
            Program.Output.WriteLine($"worker started: pid {worker.Id}");
            if (!host.Connected.Task.Wait(Wait))
                return Fail("the worker did not call ConnectToWorker");

            var channelInfo = new ChannelInfo
            {
                EndPointAdress = host.Connected.Task.Result,
                ConnectTriesCount = 6,
                ReceiveTimeout = Wait,
                SendTimeout = Wait,
                OperationTimeout = Wait,
                MaxConnections = 10
            };
            if (!WcfHelper.CreateChannel(out WcfKeeper<IHttpExecutorWorker> keeper, channelInfo))
                return Fail("no channel to the worker");
            AttemptMakerHelper.AttemptAction(() => keeper.Service.IsAlive(), null, 3);

            foreach (var arg in args)
            {
                var quiet = arg.StartsWith("quiet:");
                var parts = arg.Substring(quiet ? 6 : 0).Split(new[] { '=' }, 2);
                var data = new ParseData
                {
                    Url = parts[1].StartsWith("/") ? site + parts[1].Substring(1) : parts[1],
                    HttpClientSetting = (HttpClientSettings)Enum.Parse(typeof(HttpClientSettings), parts[0]),
                    IgnoreObserverEvents = quiet,
                    ThreadId = Thread.CurrentThread.ManagedThreadId
                };
                var guid = Guid.NewGuid();
                host.Results[guid] = new TaskCompletionSource<bool>();
                Program.Output.WriteLine($"DownloadDirectly: {parts[0]} {data.Url}{(quiet ? " (IgnoreObserverEvents)" : "")}");
                AttemptMakerHelper.AttemptAction(() => keeper.Service.DownloadDirectly(data, guid, false, false, null, true), null, 3);
                if (!host.Results[guid].Task.Wait(Wait))
                    return Fail("no SetResult");
            }

            AttemptMakerHelper.AttemptAction(() =>
            {
                var (ourId, isKill) = keeper.Service.GetStatus();
                Program.Output.WriteLine($"GetStatus: id {ourId}, isKill {isKill}");
            }, null, 3);
            AttemptMakerHelper.AttemptAction(() => keeper.Service.ClosePool(Thread.CurrentThread.ManagedThreadId), null, 3);
            Program.Output.WriteLine("ClosePool: done");
            return 0;
        }

        private static int Fail(string reason)
        {
            Program.Output.WriteLine($"failed: {reason}");
            return 1;
        }

        private static Process StartWorker(string arguments)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HttpExecutor.exe");
            var mono = Type.GetType("Mono.Runtime") != null;
            var worker = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, mono ? $"\"{exe}\" {arguments}" : arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // The worker logs through NLog; what it prints itself is read and dropped.
            worker.BeginOutputReadLine();
            return worker;
        }

        /// <summary>
        /// Serves /page (sets a cookie) and /redirect (302 to /page) on a free port of 127.0.0.1.
        /// </summary>
        private static string StartSite()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var prefix = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    var response = context.Response;
                    if (context.Request.Url.AbsolutePath == "/redirect")
                    {
                        response.StatusCode = 302;
                        response.RedirectLocation = prefix + "page";
                    }
                    else if (context.Request.Url.AbsolutePath == "/page")
                    {
                        response.Headers.Add("Set-Cookie", "visit=1; Path=/");
                        var page = Encoding.UTF8.GetBytes("<html><body>local page</body></html>");
                        response.OutputStream.Write(page, 0, page.Length);
                    }
                    else
                        response.StatusCode = 404;
                    response.Close();
                }
            }) { IsBackground = true }.Start();
            return prefix;
        }
    }
}
