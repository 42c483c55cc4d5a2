/*
 * Runs WebRequestor and UpdateChecker against a local HttpListener that answers a single request
 * with a version string. Each test waits up to 15 seconds on a ManualResetEventSlim that the
 * callbacks set, because the requests complete on other threads.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using ZenleVik.Shared.Application;

namespace ZenleVik.Tests
{
    public class UpdateCheckTests
    {
        [Fact]
        public void WebRequestorReturnsTheServedVersionAndReportsAClosedPort()
        {
            int port = FreePort();
            string url = "http://127.0.0.1:" + port + "/version.txt";
            using (Serve("http://127.0.0.1:" + port + "/", "1.0.8.0"))
            {
                Assert.Equal("1.0.8.0", Request(url));
            }

            // The second FreePort call comes after the listener is disposed and returns a port
            // with nothing listening on it, so the failure callback fires and its message carries
            // the "failed: " prefix.
            Assert.StartsWith("failed:", Request("http://127.0.0.1:" + FreePort() + "/version.txt"));
        }

        [Fact]
        public void AnOlderVersionWithATwoDigitPartOffersNoUpdate()
        {
            // The listener takes the configured VersionUrl up to and including its last '/', so
            // for a url ending in /version.txt it listens on the folder that the checker's request
            // goes to.
            string url = ConfigurationManager.AppSettings["VersionUrl"];
            using (Serve(url.Substring(0, url.LastIndexOf('/') + 1), "1.0.9.0"))
            {
                bool? updated = null;
                var done = new ManualResetEventSlim();
                new UpdateChecker(null).CheckForUpdates("1.0.10.0", success => { updated = success; done.Set(); }, null);
                Assert.True(done.Wait(TimeSpan.FromSeconds(15)));
                Assert.False(updated);
            }
        }

        /// <summary>
        /// Answers one request under the prefix with the version text.
        /// </summary>
        private static HttpListener Serve(string prefix, string version)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // Only one BeginGetContext call is made, so the listener answers just the first
            // request.
            listener.BeginGetContext(result =>
            {
                var context = listener.EndGetContext(result);
                var body = Encoding.ASCII.GetBytes(version);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }, null);
            return listener;
        }

        private static string Request(string url)
        {
            string outcome = null;
            var done = new ManualResetEventSlim();
            // Each of the three callbacks records its outcome and sets done, so whichever fires
            // first ends the wait; the second one reports a timeout.
            var requestor = new WebRequestor(url, response => { outcome = response; done.Set(); }, 10000,
                () => { outcome = "timed out"; done.Set(); },
                message => { outcome = "failed: " + message; done.Set(); });
            // StartWebRequest runs on a background thread, so a request that hangs cannot keep the
            // test process alive.
            new Thread(requestor.StartWebRequest) { IsBackground = true }.Start();
            Assert.True(done.Wait(TimeSpan.FromSeconds(15)));
            return outcome;
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the operating system pick a free port, which is read back
            // from LocalEndpoint; stopping the listener releases it for the caller.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }
    }
}
