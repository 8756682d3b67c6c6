/*
 * Opens HTTP and HTTPS listeners on the web server for remoting services, keeping one record per
 * listener prefix so each prefix is opened only once. AcceptPipesOn gives the service URI a
 * concrete port and starts a listener for its wildcard prefix. It then returns a URI a client can
 * connect to. For HTTPS it first checks that the port's certificate binding matches the service
 * certificate, rebinding only when the process runs as administrator. Each listener receives its
 * own cancellation token, and Close cancels and forgets them all, so a later call for the same
 * prefix starts a new listener.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Common.Net;
using Telvonex.Remoting.Private.Common.Net.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;

namespace Telvonex.Remoting.Private.Protocols.Http
{
	[SingleInstance]
	internal class HttpServerService : IHttpServerService
	{
		private readonly IWebServer webServer;
		private readonly HttpWebServerConfigurationService webServerConfigurationService;
		/// <summary>
		/// Keyed by the wildcard prefix from GetWebServerUri; the dictionary also serves as the
		/// lock for all access to it.
		/// </summary>
		private readonly Dictionary<string, Server> servers = new Dictionary<string, Server>();

		public HttpServerService(IWebServer webServer, HttpWebServerConfigurationService webServerConfigurationService)
		{
			this.webServer = webServer;
			this.webServerConfigurationService = webServerConfigurationService;
		}

		public Uri AcceptPipesOn(Uri serviceUri, ServiceOptions serviceOptions)
		{
			var publishUri = ToPublishUri(serviceUri);
			StartServer(publishUri, serviceOptions);
			// Keeps the chosen port and changes only the host, so the client connects to the port
			// that was opened.
			return ToClientUri(publishUri);
		}

		public void Close()
		{
			List<Server> serversToClose;
			lock (servers)
			{
				// Takes a snapshot and clears the map under the lock, then cancels outside it so
				// the Close calls run without holding the lock.
				serversToClose = servers.Values.ToList();
				servers.Clear();
			}
			foreach (var s in serversToClose)
			{
				var serverName = s.ToString();
				s.Close();
				Log.Debug("Closed server {0}", serverName);
			}
		}

		private static string GetWebServerUri(Uri serviceUri)
		{
			var serverUri = new RemoteUri(serviceUri).ServerUri();
			return Format.Text("{0}://+:{1}{2}", serviceUri.Scheme, serverUri.Port, serverUri.AbsolutePath);
		}

		private void StartServer(Uri publishUri, ServiceOptions serviceOptions)
		{
			string webServerUri = GetWebServerUri(publishUri);

			lock (servers)
			{
				// A prefix that is already listening is reused as it is; the new options and
				// certificate are not applied to it.
				if (servers.ContainsKey(webServerUri))
				{
					return;
				}

				if (publishUri.Scheme == Uri.UriSchemeHttps)
				{
					// The binding is checked before ListenOn, so an HTTPS listener is not started
					// on a port with a wrong or missing certificate.
					EnsureCertificateIsBound(publishUri.Port, serviceOptions.Certificate);
				}

				var server = new Server(webServerUri);
				// Receives the Server's token, which Server.Close cancels when the service is
				// closed.
				webServer.ListenOn(webServerUri, serviceOptions, server.CT);
				servers[webServerUri] = server;
			}

			Log.Debug("Started {0}", webServerUri);
		}

		private void EnsureCertificateIsBound(int port, X509Certificate2 certificate)
		{
			var thumbprint = certificate.Thumbprint;

			var existingThumbprint = webServerConfigurationService.TryGetCertificateThumprint(port);
			// There are three cases: no binding yet, a binding with another thumbprint, or a
			// matching binding that is left as it is.
			if (existingThumbprint == null)
			{
				// Changing the binding needs administrator rights, so a non-admin process fails
				// here with NotSupportedException instead of partway through the binding.
				ThrowIfNotAdminUser(port);
				Log.Info($"No certificate bound for port {port}. Binding '{thumbprint}'");
				webServerConfigurationService.BindCertificate(port, thumbprint);
				return;
			}

			if (existingThumbprint != thumbprint)
			{
				ThrowIfNotAdminUser(port);
				Log.Info($"Certificate '{existingThumbprint}' for port {port} did not match expected {thumbprint}.");
				// The old binding is removed before the new one is added to the same port.
				webServerConfigurationService.RemoveCertificateBinding(port);
				webServerConfigurationService.BindCertificate(port, thumbprint);
				return;
			}

			Log.Info($"Using certificate '{existingThumbprint}' for port {port}");
		}

		private static void ThrowIfNotAdminUser(int port)
		{
			using (var windowsIdentity = WindowsIdentity.GetCurrent())
			{
				var windowsPrincipal = new WindowsPrincipal(windowsIdentity);
				// Checks only the current Windows identity for the built-in Administrators role.
				var isAdmin = windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
				if (!isAdmin)
				{
					throw new NotSupportedException("Not expected certificate and user is not admin and thus cannot add certificate for port " + port);
				}
			}
		}

		private static Uri ToPublishUri(Uri serviceUri)
		{
			// HTTPS and HTTP pass different values to GetUnusedLocalEndPoint when a free port has
			// to be picked.
			var port = (serviceUri.Scheme == Uri.UriSchemeHttps) ? 1000 : 0;

			var publishPort = serviceUri.Port != 0 && serviceUri.Port != -1 ? serviceUri.Port : TcpUtils.GetUnusedLocalEndPoint(port).Port;
			return new UriBuilder(serviceUri) { Port = publishPort }.Uri;
		}

		private static Uri ToClientUri(Uri uri)
		{
			var host = uri.Host == System.Net.IPAddress.Any.ToString() ? System.Net.IPAddress.Loopback.ToString() : uri.Host;
			return new UriBuilder(uri) { Host = host }.Uri;
		}

		/// <summary>
		/// Pairs a listener prefix with the token source whose token was passed to ListenOn.
		/// </summary>
		private class Server
		{
			private readonly CancellationTokenSource cts = new CancellationTokenSource();
			private readonly string webServerUri;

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
