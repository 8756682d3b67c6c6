/*
 * Starts HTTP and HTTPS listeners for services and returns the URI that clients should use.
 * AcceptPipesOn picks a port if none is given and starts at most one listener per wildcard prefix,
 * tracked in servers under its lock. For HTTPS it binds a certificate to the port when none is
 * bound yet, and it maps an any-address host to loopback in the returned URI. Close cancels the
 * token of every listener and forgets them.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Common.Net;
using Telvonex.Remoting.Connection.Common.Net.Http;
using Telvonex.Remoting.Connection.Common.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

namespace Telvonex.Remoting.Connection.Protocols.Http
{
    [SingleInstance]
    internal class HttpServerService : IHttpServerService
    {
        private readonly IWebServer webServer;
        private readonly HttpWebServerConfigurationService webServerConfigurationService;
        private readonly UserService userService;
        private readonly ISecurityService securityService;
        /// <summary>
        /// Keyed by the listener prefix from GetWebServerUri, and guarded by locking on the
        /// dictionary itself.
        /// </summary>
        private readonly Dictionary<string, Server> servers = new Dictionary<string, Server>();

        public HttpServerService(IWebServer webServer, HttpWebServerConfigurationService webServerConfigurationService, UserService userService, ISecurityService securityService)
        {
            this.webServer = webServer;
            this.webServerConfigurationService = webServerConfigurationService;
            this.userService = userService;
            this.securityService = securityService;
        }

        public Uri AcceptPipesOn(Uri serviceUri, ServiceOptions serviceOptions)
        {
            var publishUri = ToPublishUri(serviceUri);
            StartServer(publishUri, serviceOptions);
            // The returned URI keeps the chosen port, so a caller that passed port 0 learns the
            // real port here.
            return ToClientUri(publishUri);
        }

        public void Close()
        {
            List<Server> serversToClose;
            lock (servers)
            {
                // Snapshot and clear under the lock, then close outside it, so StartServer is not
                // blocked while listeners shut down.
                serversToClose = servers.Values.ToList();
                servers.Clear();
            }

            foreach (var server in serversToClose)
            {
                var serverName = server.ToString();
                server.Close();

                Log.Debug("Closed server {0}", serverName);
            }
        }

        private static string GetWebServerUri(Uri serviceUri)
        {
            var uri = new RemoteUri(serviceUri).ServerUri();
            return Format.Text("{0}://+:{1}{2}", serviceUri.Scheme, uri.Port, uri.AbsolutePath);
        }

        private void StartServer(Uri publishUri, ServiceOptions serviceOptions)
        {
            var serverUri = GetWebServerUri(publishUri);
            lock (servers)
            {
                // A repeat request for the same prefix reuses the running listener, even if
                // serviceOptions differ.
                if (servers.ContainsKey(serverUri))
                {
                    return;
                }

                if (publishUri.Scheme == Uri.UriSchemeHttps)
                {
                    // The certificate is bound before listening starts, so an HTTPS listener never
                    // starts on a port that lacks one.
                    EnsureCertificate(publishUri.Port);
                }

                var server = new Server(serverUri);
                // The listener runs until Close cancels this server's token.
                webServer.ListenOn(serverUri, serviceOptions, server.CT);

                servers[serverUri] = server;
            }

            Log.Debug("Started {0}", serverUri);
        }

        private void EnsureCertificate(int port)
        {
            string usedThumbprint = webServerConfigurationService.TryGetCertificateThumprint(port);
            // An existing binding on the port is used as is, whatever certificate it holds.
            if (usedThumbprint == null)
            {
                // Binding needs admin rights, so a non-admin process fails here when the port has
                // no certificate.
                if (!userService.IsUserAdministrator())
                {
                    throw new NotSupportedException("Not expected certificate and user is not admin and thus cannot add certificate for port " + port);
                }

                var requiredThumbprint = securityService.GetStoredAdminRemotingSelfSignCertificate().Thumbprint;
                Log.Info("Binding certificate : {0} to port {1}", requiredThumbprint, port);

                webServerConfigurationService.BindCertificate(port, requiredThumbprint);
                usedThumbprint = requiredThumbprint;
            }

            Log.Info("Using certificate : {0} to port {1}", usedThumbprint, port);
        }

        private static Uri ToPublishUri(Uri serviceUri)
        {
            var localPortOffset = serviceUri.Scheme == Uri.UriSchemeHttps ? 1000 : 0;   //a hacky way to simplify having both http and https uris for the same host and port
            // Port 0, and -1 when the URI has no port, both mean that an unused port is picked.
            var port = serviceUri.Port != 0 && serviceUri.Port != -1 ? serviceUri.Port : TcpUtils.GetUnusedLocalEndPoint(localPortOffset).Port;

            return new UriBuilder(serviceUri)
            {
                Port = port
            }.Uri;
        }

        private static Uri ToClientUri(Uri uri)
        {
            var host = uri.Host == IPAddress.Any.ToString()
                    ? IPAddress.Loopback.ToString() : uri.Host;

            return new UriBuilder(uri)
            {
                Host = host
            }.Uri;
        }

        /// <summary>
        /// Handle for one listener: its token is passed to ListenOn, and Close cancels it.
        /// </summary>
        private class Server
        {
            private readonly string webServerUri;
            private readonly CancellationTokenSource cts = new CancellationTokenSource();
            public Server(string webServerUri)
            {
                this.webServerUri = webServerUri;
            }

            public CancellationToken CT => cts.Token;

            public override string ToString()
            {
                return webServerUri;
            }

            public void Close()
            {
                cts.Cancel();
            }
        }
    }
}
