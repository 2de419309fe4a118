/*
 * Runs the host executable under mono once for the whole test class, with five download arguments,
 * and keeps its trimmed output lines, process id and exit code. The tests then check that output:
 * the worker's registration address built from the host's pid, its status answer, that the worker
 * process is gone after the host, one SetResult line per download and the notification lines. Two
 * tests run in-process and use the connection pool and the response wrapper directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using HttpExecutor;
using HttpExecutor.Models.TlsClientModels;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the stand-in host once: it starts the worker process, which registers, runs each
    /// download through its engine and reports back.
    /// </summary>
    public class HostRun
    {
        public HostRun()
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HttpExecutorHost.exe");
            // Each argument is an engine name with a path or URL; the fourth carries the quiet:
            // prefix, and the last points at loopback port 1, where the tests expect a failed
            // download.
            var start = new ProcessStartInfo("mono", $"\"{exe}\" Default=/page Medium=/redirect Native=/page quiet:Default=/page Default=http://127.0.0.1:1/")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var host = Process.Start(start))
            {
                // Reading all of stdout before WaitForExit keeps the host from blocking on a full
                // pipe; trimming strips the carriage returns so the exact Contains checks match.
                Lines = host.StandardOutput.ReadToEnd().Split('\n').Select(l => l.Trim()).ToList();
                host.WaitForExit();
                // The tests rebuild the expected pipe address from this pid.
                HostPid = host.Id;
                ExitCode = host.ExitCode;
            }
        }

        public List<string> Lines { get; }
        public int HostPid { get; }
        public int ExitCode { get; }
        /// <summary>
        /// Keeps output order, so index n is the result of the n-th download argument.
        /// </summary>
        public string[] Results => Lines.Where(l => l.StartsWith("SetResult:")).ToArray();
    }

    /// <summary>
    /// The class fixture builds HostRun once and shares it, so the host runs a single time for
    /// every test here.
    /// </summary>
    public class HttpExecutorTests : IClassFixture<HostRun>
    {
        private readonly HostRun _run;

        public HttpExecutorTests(HostRun run)
        {
            _run = run;
        }

        [Fact]
        public void WorkerRegistersAnswersAndEndsWithItsHost()
        {
            Assert.Equal(0, _run.ExitCode);
            // The address ends in the host pid, then id 1, which the GetStatus line also reports.
            Assert.Contains($"ConnectToWorker: net.pipe://localhost/{_run.HostPid}_1_WORKER/", _run.Lines);
            Assert.Contains("GetStatus: id 1, isKill False", _run.Lines);
            // Substring(20) skips the 20 characters of "worker started: pid ".
            var workerPid = int.Parse(_run.Lines.First(l => l.StartsWith("worker started: pid ")).Substring(20));
            // Gives the worker three seconds to end after its host has exited.
            Thread.Sleep(3000);
            Assert.DoesNotContain(Process.GetProcesses(), p => p.Id == workerPid);
        }

        [Fact]
        public void EachEngineDownloadsAndReportsThroughSetResult()
        {
            var results = _run.Results;
            // The first four results are the four /page downloads, including the quiet one.
            Assert.Equal(5, results.Length);
            foreach (var result in results.Take(4))
            {
                Assert.Contains("status 200", result);
                Assert.Contains("/page, redirected", result);
                // 36 is the byte length of the expected page body.
                Assert.Contains("36 bytes, text \"<html><body>local page</body></html>\", message \"\", cookies \"visit=1\"", result);
            }
            // results[1] is Medium, which started at /redirect and so reports the redirect;
            // results[2] is Native.
            Assert.Contains("redirected True", results[1]);
            Assert.Contains("redirected False", results[2]);
            Assert.StartsWith("SetResult: status 0, uri http://127.0.0.1:1/, redirected False, 0 bytes", results[4]);
            // The failed download must carry a non-empty message.
            Assert.DoesNotContain("message \"\"", results[4]);
        }

        [Fact]
        public void NotificationsReachTheHostUnlessIgnored()
        {
            var notifications = _run.Lines.Where(l => l.StartsWith("On")).ToList();
            var quiet = _run.Lines.FindIndex(l => l.EndsWith("(IgnoreObserverEvents)"));
            // The line after the quiet marker must be its SetResult, so no notification may appear
            // between them.
            Assert.Equal("SetResult:", _run.Lines[quiet + 1].Substring(0, 10));
            // These counts are totals for the whole run, so adding or removing a download argument
            // changes them.
            Assert.Equal(5, notifications.Count(l => l.StartsWith("OnRequestNotify: GET ")));
            Assert.Contains(notifications, l => l.StartsWith("OnResponseNotify: 302 ") && l.EndsWith("/redirect"));
            Assert.Equal(3, notifications.Count(l => l.StartsWith("OnResponseNotify: 200 ")));
        }

        [Fact]
        public void ClosePoolDropsOnlyThatThreadsConnections()
        {
            var pool = HttpConnectionPoolChilkat.Instance;
            var client = pool.GetClient(42);
            var other = pool.GetClient(43);
            // Only the client for key 42 is replaced; key 43 keeps the same instance.
            HttpExecutorWorker.Instance.ClosePool(42);
            Assert.NotSame(client, pool.GetClient(42));
            Assert.Same(other, pool.GetClient(43));
        }

        [Fact]
        public void CustomHttpResponseTakesVersionAndSplitsContentHeaders()
        {
            var headers = new Dictionary<string, string[]>
            {
                ["content-type"] = new[] { "text/plain" },
                ["Set-Cookie"] = new[] { "a=1", "b=2" }
            };
            // The body "é" becomes two UTF-8 bytes, and content-type goes only to Content.Headers.
            var response = new CustomHttpResponse(new ProxyHttpResponseDto { Status = 201, UsedProtocol = "HTTP/2.0", Headers = headers, Body = "é" });
            Assert.Equal(new Version(2, 0), response.Version);
            Assert.Equal(2, response.Headers.Count());
            Assert.Equal("content-type", Assert.Single(response.Content.Headers).Key);
            Assert.Equal(new byte[] { 0xc3, 0xa9 }, response.Content.ReadAsByteArrayAsync().Result);

            // Only the exact "HTTP/2.0" gives version 2.0; "HTTP/2", null and "h2" all fall back
            // to 1.1.
            foreach (var protocol in new[] { "HTTP/2", null, "h2" })
                Assert.Equal(new Version(1, 1), new CustomHttpResponse(new ProxyHttpResponseDto { UsedProtocol = protocol }).Version);
            // A DTO without a body still gives empty content.
            Assert.Empty(new CustomHttpResponse(new ProxyHttpResponseDto()).Content.ReadAsByteArrayAsync().Result);
        }
    }
}
