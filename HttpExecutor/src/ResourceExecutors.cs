/*
 * Runs one ParseData request for the worker with System.Net.Http and follows redirects itself.
 * DownloadDirectly builds each hop from data's method, body, headers and the Cookie header from
 * data.CookieContainer. It raises the worker's request and response notifications, stores each
 * hop's Set-Cookie values back into the same container and logs each hop under data.ThreadId. The
 * engine subclasses change only which HttpClient sends (GetClient) and how the final body is read
 * (ReadResponse). data.CookieContainer must be set, as ParseData.AfterTransfer does, before
 * DownloadDirectly runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using CyneRex.EventArguments.TrafficMonitor;
using Global.Browser;
using HttpExecutor.Models.TlsClientModels;

namespace HttpExecutor
{
    /// <summary>
    /// What the three engines share: the request runs with System.Net.Http, redirects are followed
    /// here so that the cookies of every hop go through data.CookieContainer, and the worker is
    /// notified around each request. A failed request leaves status 0 and its reason in message.
    /// </summary>
    public abstract class ResourceExecutorBase
    {
        /// <summary>
        /// A 3xx is followed only while hop is below this, so at most 10 redirects are taken; on
        /// hop 10 a 302 with a Location falls through and is read as the final response, keeping
        /// its 302 status.
        /// </summary>
        private const int MaxRedirects = 10;

        /// <summary>
        /// Used by every engine that does not override GetClient, here the Medium and Native ones.
        /// </summary>
        private static readonly HttpClient _sharedClient = CreateClient();

        private readonly HttpLogger _httpLogger = new HttpLogger();

        internal static HttpClient CreateClient()
        {
            // Auto-redirect is off so the loop in DownloadDirectly sees each 3xx and can carry
            // cookies between hops. The handler keeps no cookies of its own, so the Cookie header
            // built from data.CookieContainer is the only one sent.
            return new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });
        }

        protected virtual HttpClient GetClient(ParseData data) => _sharedClient;

        public void DownloadDirectly(ParseData data, out string responseText, out byte[] responseBin, out int status,
            out bool redirecting, out string uri, out string message, bool needThread = false, bool needDoEvents = false,
            Func<bool> checkFunc = null, bool useLegacyMultipartHandler = true)
        {
            // Every out value is set before the try, so a request that throws still returns empty
            // text, null bytes and, in uri, the last address tried.
            responseText = string.Empty;
            responseBin = null;
            status = 0;
            redirecting = false;
            uri = data.Url;
            message = string.Empty;
            try
            {
                var method = new HttpMethod(data.Method ?? "GET");
                var body = data.Body;
                for (var hop = 0; ; hop++)
                {
                    var target = new Uri(uri);
                    var request = new HttpRequestMessage(method, target);
                    // StringContent gives the body its own text/plain UTF-8 Content-Type; a
                    // Content-Type in data.Headers replaces it in the loop below.
                    if (body != null)
                        request.Content = new StringContent(body);
                    // Headers that the request collection refuses, such as content headers, go to
                    // the content instead; when there is no body they are dropped.
                    foreach (var header in data.Headers ?? new Dictionary<string, string>())
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        {
                            // Removing first lets the caller's value replace the one StringContent
                            // set, instead of adding a second value.
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    // Taken again on each hop for that hop's address, so cookies set by an earlier
                    // redirect response are sent to the next one.
                    var cookies = data.CookieContainer.GetCookieHeader(target);
                    if (cookies.Length > 0)
                        request.Headers.Add("Cookie", cookies);

                    HttpExecutorWorker.Instance.InvokeRequestNotify(new RequestNotifyEventArgs { Method = method.Method, Url = uri }, data);
                    // Result blocks until the response arrives and wraps any failure in an
                    // AggregateException, which the catch unwraps.
                    using (var response = GetClient(data).SendAsync(request).Result)
                    {
                        status = (int)response.StatusCode;
                        // Cookies are stored against the address that set them, before any
                        // redirect is followed.
                        if (response.Headers.TryGetValues("Set-Cookie", out var setCookies))
                            foreach (var setCookie in setCookies)
                                data.CookieContainer.SetCookies(target, setCookie);
                        HttpExecutorWorker.Instance.InvokeResponsetNotify(new ResponseNotifyEventArgs { Url = uri, StatusCode = status }, data);
                        _httpLogger.Write(data.ThreadId, $"{method} {uri} {status}");

                        if (status >= 300 && status < 400 && response.Headers.Location != null && hop < MaxRedirects)
                        {
                            uri = new Uri(target, response.Headers.Location).ToString();
                            // Stays true after the final response, marking that at least one
                            // redirect was taken.
                            redirecting = true;
                            // 307 and 308 keep the method and body; any other followed 3xx turns
                            // into a GET without a body, so a POST answered with 302 is repeated
                            // as a GET.
                            if (status != 307 && status != 308)
                            {
                                method = HttpMethod.Get;
                                body = null;
                            }
                            continue;
                        }
                        ReadResponse(response, out responseText, out responseBin);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                // GetBaseException reaches the innermost cause, such as a socket error under the
                // AggregateException from Result.
                message = e.GetBaseException().Message;
                _httpLogger.Write(data.ThreadId, $"{uri} {message}");
            }
        }

        /// <summary>
        /// SendAsync has already buffered the content, so it can be read twice: once as bytes and
        /// once as text decoded by the charset in its headers.
        /// </summary>
        protected virtual void ReadResponse(HttpResponseMessage response, out string responseText, out byte[] responseBin)
        {
            responseBin = response.Content.ReadAsByteArrayAsync().Result;
            responseText = response.Content.ReadAsStringAsync().Result;
        }
    }

    /// <summary>
    /// The Default engine: connections are kept per host thread.
    /// </summary>
    public sealed class ResourceExecutorChilkat : ResourceExecutorBase
    {
        public static ResourceExecutorChilkat Instance = new ResourceExecutorChilkat();

        /// <summary>
        /// One client per host thread, made on first use;
        /// HttpConnectionPoolChilkat.CloseConnectionsForCurrentThread disposes it.
        /// </summary>
        protected override HttpClient GetClient(ParseData data) => HttpConnectionPoolChilkat.Instance.GetClient(data.ThreadId);
    }

    /// <summary>
    /// The Medium engine.
    /// </summary>
    public sealed class ResourceExecutorZennoLib : ResourceExecutorBase
    {
        public static ResourceExecutorZennoLib Instance = new ResourceExecutorZennoLib();
    }

    /// <summary>
    /// The Native engine: the response comes as a ProxyHttpResponseDto and is read through
    /// CustomHttpResponse, whose body is UTF-8 text.
    /// </summary>
    public sealed class ResourceExecutorTlsClient : ResourceExecutorBase
    {
        public static ResourceExecutorTlsClient Instance = new ResourceExecutorTlsClient();

        protected override void ReadResponse(HttpResponseMessage response, out string responseText, out byte[] responseBin)
        {
            // Response and content headers are merged into one dictionary; a name present in both
            // makes ToDictionary throw, which DownloadDirectly reports in message.
            var dto = new ProxyHttpResponseDto
            {
                Status = (int)response.StatusCode,
                Target = response.RequestMessage.RequestUri.ToString(),
                UsedProtocol = $"HTTP/{response.Version}",
                Headers = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key, h => h.Value.ToArray()),
                Body = response.Content.ReadAsStringAsync().Result
            };
            var customResponse = new CustomHttpResponse(dto);
            responseBin = customResponse.Content.ReadAsByteArrayAsync().Result;
            // The text is the UTF-8 reading of the bytes, whatever charset the response declared.
            responseText = Encoding.UTF8.GetString(responseBin);
        }
    }

    /// <summary>
    /// The Default engine's connections, one client per host thread.
    /// </summary>
    public sealed class HttpConnectionPoolChilkat
    {
        public static HttpConnectionPoolChilkat Instance = new HttpConnectionPoolChilkat();

        private readonly ConcurrentDictionary<int, HttpClient> _clients = new ConcurrentDictionary<int, HttpClient>();

        /// <summary>
        /// GetOrAdd keeps one client per threadId; a new one is made the first time an id is seen,
        /// and again after it was closed.
        /// </summary>
        public HttpClient GetClient(int threadId) => _clients.GetOrAdd(threadId, _ => ResourceExecutorBase.CreateClient());

        public void CloseConnectionsForCurrentThread(int threadId)
        {
            // An id with no client is ignored; the removed client is disposed, so the next
            // GetClient for that id makes a fresh one.
            if (_clients.TryRemove(threadId, out var client))
                client.Dispose();
        }
    }
}
