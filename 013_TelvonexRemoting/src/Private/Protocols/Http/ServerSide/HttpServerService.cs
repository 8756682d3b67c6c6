/*
 * Opens HTTP listeners for service URIs and closes them. AcceptPipesOn makes the URI publishable,
 * derives a listener prefix from it, and starts at most one listener per prefix. Each listener has
 * its own Server entry holding a cancellation source, and all entries share a dictionary guarded
 * by a lock. Close removes every entry and cancels each one.
 */
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Common.Net;
using System;
using System.Linq;
using System.Net;
using System.Threading;
using Format = Telvonex.Remoting.Private.Common.Format;

namespace Telvonex.Remoting.Private.Protocols.Http.ServerSide
{
    [SingleInstance]
    class HttpServerService : IHttpServerService
    {
        private readonly IHttpWebServer httpWebServer;
        private readonly System.Collections.Generic.Dictionary<string, Server> servers
                        = new System.Collections.Generic.Dictionary<string, Server>();

        public HttpServerService(IHttpWebServer httpWebServer)
        {
            this.httpWebServer = httpWebServer;
        }

        public Uri AcceptPipesOn(Uri serviceUri)
        {
            serviceUri = ToPublishUri(serviceUri);
            var webServerUri = GetWebServerUri(serviceUri);

            StartServer(webServerUri);
            // Callers get the publishable URI, with a concrete host and port, not the wildcard
            // prefix.
            return serviceUri;
        }

        public void Close()
        {
            Server[] serversToClose;

            lock (servers)
            {
                // The servers are copied and cleared under the lock and cancelled outside it. The
                // description is taken before each Close.
                serversToClose = servers.Values.ToArray();
                servers.Clear();
            }

            foreach (var server in serversToClose)
            {
                var description = server.ToString();
                server.Close();
                Log.Debug("Closed server {0}", description);
            }
        }

        /// <summary>
        /// Close cancels the token that StartServer handed to ListenOn.
        /// </summary>
        class Server
        {
            readonly string webServerUri;
            readonly CancellationTokenSource cts
                        = new CancellationTokenSource();

            public Server(string webServerUri)
            {
                this.webServerUri = webServerUri;
            }

            public CancellationToken CT
            {
                get => cts.Token;
            }

            public override string ToString() => webServerUri;
            public void Close() => cts.Cancel();
        }

        private static string GetWebServerUri(Uri serviceUri)
        {
            var parentServiceUri = new RemoteUri(serviceUri).ServerUri();
            var webServerUri = Format.Text("http://+:{0}{1}",
                parentServiceUri.Port, parentServiceUri.AbsolutePath);
            return webServerUri;
        }

        private void StartServer(string webServerUri)
        {
            lock (servers)
            {
                // A second request for the same prefix returns here, so services that share a port
                // and path share one listener.
                if (servers.ContainsKey(webServerUri))
                    return;

                var server = new Server(webServerUri);
                // ListenOn is called inside the lock, so concurrent calls cannot start the same
                // prefix twice. If it throws, the server is not recorded.
                httpWebServer.ListenOn(webServerUri, server.CT);
                servers[webServerUri] = server;
            }

            Log.Debug("Started {0}", webServerUri);
        }

        private static Uri ToPublishUri(Uri serviceUri)
        {
            var host = serviceUri.Host != IPAddress.Any.ToString()
                        ? serviceUri.Host
                        : IPAddress.Loopback.ToString();

            var port = serviceUri.Port != 0 && serviceUri.Port != -1
                        ? serviceUri.Port
                        : TcpUtils.GetUnusedLocalEndPoint().Port;

            return new UriBuilder(Uri.UriSchemeHttp, host, port, serviceUri.AbsolutePath).Uri;
        }
    }

}
