/*
 * Sorts each incoming web request for the HTTP remoting protocol and builds server pipes from
 * these requests. A request-response service gets a one-shot mobile pipe over the request's own
 * response. Otherwise, a GET to a path ending in "/" opens a connection, other GETs close one, and
 * any other request carries data for the pipe named by the last URL segment. Opening a connection
 * keeps the GET's chunked response open as the pipe's write stream and records a PendingPipe, and
 * the GET stays pending until the pipe closes. The next POSTs complete a handshake, after which
 * the pipe moves to httpPipes and later bodies go to ReceivedData.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Common.Net.Http;
using Telvonex.Remoting.Private.Common.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Protocols.Http
{
	[SingleInstance]
	internal class WebRequestReceiver : IWebRequestReceiver
	{
		private readonly IPipeReceiver pipeReceiver;
		private readonly ISecurityService securityService;
		private readonly object syncRoot = new object();
		/// <summary>
		/// Pipes whose handshake has finished, looked up by the id in each POST's URL; shares
		/// syncRoot with pendingPipes.
		/// </summary>
		private readonly Dictionary<PipeId, IHttpServerPipe> httpPipes = new Dictionary<PipeId, IHttpServerPipe>();
		/// <summary>
		/// Connections opened by a GET whose handshake POSTs have not all arrived yet.
		/// </summary>
		private readonly Dictionary<PipeId, PendingPipe> pendingPipes = new Dictionary<PipeId, PendingPipe>();
		private readonly IServerCertificate serverCertificate;
		private readonly ServiceOptions serviceOptions;
		private readonly Func<X509Certificate2, IServerCertificate> serverCertificateProvider;

		public WebRequestReceiver(IPipeReceiver pipeReceiver, ISecurityService securityService, Func<X509Certificate2, IServerCertificate> serverCertificateProvider, ServiceOptions serviceOptions)
		{
			this.pipeReceiver = pipeReceiver;
			this.securityService = securityService;
			this.serviceOptions = serviceOptions;
			this.serverCertificateProvider = serverCertificateProvider;
			// The server certificate is resolved once from the service options and used both to
			// send the public certificate and to decrypt client session keys.
			serverCertificate = serverCertificateProvider(serviceOptions.Certificate);
		}

		public async Task ReceiveAsync(WebRequest webRequest, CancellationToken ct)
		{
			try
			{
				// The order matters: request-response services win over any method or path check,
				// and a new connection is tested before a close because both are GETs.
				if (IsRequestResponse(webRequest))
				{
					await HandleRequestResponseAsync(webRequest);
				}
				else if (IsNewConnection(webRequest))
				{
					await AddConnectionAsync(webRequest, ct);
				}
				else if (IsCloseConnection(webRequest))
				{
					await CloseConnectionAsync(webRequest);
				}
				else
				{
					await AddPostDataAsync(webRequest, ct);
				}
			}
			catch (Exception ex)
			{
				Log.Warn("Failed to receive request {0}, {1}", webRequest, ex);
				// Rethrows after logging so the web server sees the failure of this request.
				throw;
			}
		}

		private Task HandleRequestResponseAsync(WebRequest webRequest)
		{
			var pipeId = new PipeId();
			var pipeClosedTcs = new TaskCompletionSource<bool>();
			var pipeClosed = pipeClosedTcs.Task;

			var webRequestReadStream = webRequest.ResponseStream;
			var writeStream = new AsyncStream(webRequestReadStream);

			// This pipe writes straight to the request's own response; returning pipeClosed keeps
			// the request open until the pipe closes.
			var pipe = new HttpServerMobilePipe(pipeId, webRequest.Identity, null, writeStream, webRequest.Uri, webRequest.RemoteEndPoint, pipeClosedTcs, webRequest.Response);
			pipeReceiver.AddAcceptedConnection(pipe, pipeClosed, webRequest.Method, webRequest.RequestData);
			return pipeClosed;
		}

		private async Task AddConnectionAsync(WebRequest webRequest, CancellationToken ct)
		{
			var pipeId = new PipeId();
			// Chunked encoding lets this one response stay open and carry every packet the server
			// sends on the pipe.
			webRequest.Response.SendChunked = true;

			SessionKey serverSessionKey = null;
			// Only plain HTTP gets a server session key; on HTTPS it stays null, so HttpServerPipe
			// writes packets unencrypted.
			if (webRequest.Uri.Scheme == Uri.UriSchemeHttp)
			{
				serverSessionKey = securityService.CreateSessionKey();
			}

			// The pending pipe is recorded before the id is sent, so a POST sent by the client
			// right after it receives the id can find the entry.
			var pendingPipe = AddPendingPipe(webRequest, pipeId, serverSessionKey);
			try
			{
				await SendConnectionInfoAsync(pipeId, webRequest, ct);
			}
			catch
			{
				// If sending fails, the entry is removed so no pending pipe is left that nothing
				// will ever close.
				lock (syncRoot)
				{
					pendingPipes.Remove(pipeId);
				}
				throw;
			}

			var pipeClosed = pendingPipe.PipeClosedTcs.Task;
			// The cleanup is scheduled first, then this GET waits until the pipe closes, which
			// holds its response stream open for the pipe's writes.
			RemovePipeWhenClosed(pipeClosed, pipeId);
			await pipeClosed;
		}

		private Task AddPostDataAsync(WebRequest webRequest, CancellationToken ct)
		{
			var pipeId = GetChannelId(webRequest);

			IHttpServerPipe pipe;
			PendingPipe pendingPipe = null;
			lock (syncRoot)
			{
				// A pending pipe leaves the map only on the POST that finds its client certificate
				// already set, which is the second handshake POST; the first one leaves it in
				// place for the second to find.
				if (!httpPipes.TryGetValue(pipeId, out pipe))
				{
					if (pendingPipes.TryGetValue(pipeId, out pendingPipe))
					{
						if (pendingPipe.ClientCertificate != null)
						{
							pendingPipes.Remove(pipeId);
						} 
					}
				}
			}
			if (pipe != null)
			{
				pipe.ReceivedData(webRequest.RequestData);
			}
			else if (pendingPipe != null)
			{
				// The handshake depends on the scheme of this POST: HTTP exchanges session keys,
				// while HTTPS uses only the certificate.
				if (webRequest.Uri.Scheme == Uri.UriSchemeHttp)
				{
					InitHttpPipe(pendingPipe, webRequest, ct);
				}
				else
				{
					InitHttpsPipe(pendingPipe, webRequest, ct);
				}
			}
			else
			{
				Log.Warn("No data channel {0}", pipeId);
				// An unknown id, or one whose pipe has already been removed, fails the request.
				throw new ChannelTerminatedException("Pipe closed");
			}
			// Completes at once; pipe setup that was started above continues in the background.
			return TaskEx2.FromIsCompleted();
		}

		private Task CloseConnectionAsync(WebRequest webRequest)
		{
			var pipeId = GetChannelId(webRequest);

			IHttpServerPipe pipe;
			lock (syncRoot)
			{
				httpPipes.TryGetValue(pipeId, out pipe);
			}
			if (pipe != null)
			{
				Log.Debug("Closing {0}", pipeId);
				// The end-of-stream packet is queued like data, so readers receive it after any
				// packets that arrived before it.
				pipe.ReceivedData(AsyncStream.EndOfStreamPacket);
			}
			return TaskEx2.FromIsCompleted();
		}

		private void InitHttpPipe(PendingPipe pendingPipe, WebRequest webRequest, CancellationToken ct)
		{
			// On the first POST, the body is the client's serialized public certificate.
			if (pendingPipe.ClientCertificate == null)
			{
				var clientCertificate = ReadClientCertificate(webRequest);
				pendingPipe.ClientCertificate = clientCertificate;
				var serverSessionKey = pendingPipe.ServerSessionKey;
				// The reply goes out on the original GET's response stream and is not awaited.
				SendServerSessionKeyAsync(pendingPipe.Request, serverSessionKey, clientCertificate, ct).CrashOnFaulted();
				return;
			}

			var pipeId = pendingPipe.PipeId;
			// On the second POST, the body is the client's session key, which ReadClientSessionKey
			// decrypts with the server's key pair.
			var clientSessionKey = ReadClientSessionKey(webRequest);
			var identity = pendingPipe.Request.Identity;
			var certificate = pendingPipe.ClientCertificate;
			var pipe = AddPipe(pendingPipe, webRequest, clientSessionKey, pipeId, identity, certificate);
			// Hands the pipe to the receiver without awaiting; failures are only logged.
			AddConnectionAsync(pipe, ct).CrashOnFaulted();
		}

		private void InitHttpsPipe(PendingPipe pendingPipe, WebRequest webRequest, CancellationToken ct)
		{
			if (pendingPipe.ClientCertificate == null)
			{
				var certificate = ReadClientCertificate(webRequest);
				pendingPipe.ClientCertificate = certificate;
				return;
			}

			var pipeId = pendingPipe.PipeId;
			var identity = pendingPipe.Request.Identity;
			var certificate2 = pendingPipe.ClientCertificate;
			// HTTPS pipes get no client key, and their server key from AddConnectionAsync is null
			// too.
			var pipe = AddPipe(pendingPipe, webRequest, null, pipeId, identity, certificate2);

			AddConnectionAsync(pipe, ct).CrashOnFaulted();
			// On HTTPS the second POST already carries the first data packet, which is buffered
			// until the pipe is read.
			pipe.ReceivedData(webRequest.RequestData);
		}

		private PendingPipe AddPendingPipe(WebRequest webRequest, PipeId pipeId, SessionKey serverSessionKey)
		{
			var pendingPipe = new PendingPipe(pipeId, webRequest, serverSessionKey);
			lock (syncRoot)
			{
				// A pending entry with the same id is replaced.
				pendingPipes[pipeId] = pendingPipe;
			}
			return pendingPipe;
		}

		private HttpServerPipe AddPipe(PendingPipe pendingPipe, WebRequest webRequest, SessionKey clientSessionKey, PipeId pipeId, IIdentity remoteIdentity, X509Certificate2 certificate)
		{
			var pipe = CreateHttpServerPipe(pendingPipe, webRequest, clientSessionKey, pipeId, remoteIdentity, certificate);

			lock (syncRoot)
			{
				httpPipes[pipeId] = pipe;
			}

			return pipe;
		}

		private X509Certificate2 ReadClientCertificate(WebRequest webRequest)
		{
			var text = ReadString(webRequest);
			return securityService.DeserializePublicCertificate(text);
		}

		private HttpServerPipe CreateHttpServerPipe(PendingPipe pendingPipe, WebRequest webRequest, SessionKey clientSessionKey, PipeId pipeId, IIdentity remoteIdentity, X509Certificate2 certificate)
		{
			// The pipe writes to the opening GET's response, not to the response of the POST being
			// handled.
			var writeStream = pendingPipe.Request.ResponseStream;
			var serverSessionKey = pendingPipe.ServerSessionKey;
			return new HttpServerPipe(securityService, pipeId, remoteIdentity, certificate, clientSessionKey, serverSessionKey, writeStream, webRequest.Uri, webRequest.RemoteEndPoint, pendingPipe.PipeClosedTcs);
		}

		/// <summary>
		/// Errors are logged and not rethrown, because the caller does not await this task.
		/// </summary>
		private async Task SendServerSessionKeyAsync(WebRequest webRequest, SessionKey serverSessionKey, X509Certificate2 clientCertificate, CancellationToken ct)
		{
			try
			{
				var publicKey = securityService.GetPublicKey(clientCertificate);

				var stream = webRequest.ResponseStream;
				var data = securityService.SerializeSessionKey(serverSessionKey, publicKey);
				await WriteStringAsync(stream, data, ct);
			}
			catch (Exception ex)
			{
				Log.Warn("Failed to send server session key to client, {0}", ex);
			}
		}

		private async Task AddConnectionAsync(IPipe pipe, CancellationToken ct)
		{
			try
			{
				await pipeReceiver.AddAcceptedConnectionAsync(pipe, ct);
			}
			catch (Exception ex)
			{
				Log.Warn("Failed to add connection {0}, {1}", pipe, ex);
			}
		}

		private SessionKey ReadClientSessionKey(WebRequest webRequest)
		{
			var text = ReadString(webRequest);
			var pair = serverCertificate.PublicPrivateKeyPair;
			return securityService.DeserializeSessionKey(text, pair);
		}

		private static string ReadString(WebRequest webRequest)
		{
			var text = Encoding.UTF8.GetString(webRequest.RequestData);
			return text;
		}

		private static PipeId GetChannelId(WebRequest webRequest)
		{
			// The id is the last path segment: for "/svc/abc", Uri.Segments is "/", "svc/", "abc",
			// so the id is "abc".
			return new PipeId(webRequest.Uri.Segments.LastOrDefault());
		}

		private void RemovePipeWhenClosed(Task closedTask, PipeId pipeId)
		{
			// The continuation runs however the closed task ends, so both maps lose the id once
			// the pipe closes.
			closedTask.ContinueWith(_ =>
			{
				lock (syncRoot)
				{
					pendingPipes.Remove(pipeId);
					httpPipes.Remove(pipeId);
				}
			});
		}

		private static bool IsRequestResponse(WebRequest webRequest)
		{
			return webRequest.ServiceOptions.IsRequestResponse;
		}

		private static bool IsNewConnection(WebRequest webRequest)
		{
			return webRequest.Method == "GET" && webRequest.Uri.AbsolutePath.EndsWith("/", StringComparison.InvariantCulture);
		}

		private static bool IsCloseConnection(WebRequest webRequest)
		{
			return webRequest.Method == "GET" && webRequest.Uri.AbsolutePath != "/";
		}

		private class PendingPipe
		{
			/// <summary>
			/// Volatile, because the certificate set while handling one POST is read on the thread
			/// that handles the next POST.
			/// </summary>
			private readonly Volatile<X509Certificate2> clientCertificate = new Volatile<X509Certificate2>();

			public PendingPipe(PipeId pipeId, WebRequest request, SessionKey serverSessionKey)
			{
				PipeId = pipeId;
				Request = request;
				ServerSessionKey = serverSessionKey;
				PipeClosedTcs = new TaskCompletionSource<bool>();
			}

			public X509Certificate2 ClientCertificate
			{
				get { return clientCertificate; }
				set { clientCertificate.Set(value); }
			}

			public PipeId PipeId { get; private set; }

			public WebRequest Request { get; private set; }

			public SessionKey ServerSessionKey { get; private set; }

			public TaskCompletionSource<bool> PipeClosedTcs { get; private set; }
		}

		private async Task SendConnectionInfoAsync(PipeId pipeId, WebRequest webRequest, CancellationToken ct)
		{
			var writeStream = new AsyncStream(webRequest.ResponseStream);
			await SendChannelIdAsync(writeStream, pipeId, ct);
			if (webRequest.Uri.Scheme == Uri.UriSchemeHttp)
			{
				await SendServerCertificateAsync(writeStream, ct);
			}
			// Flushing sends the id, and for HTTP the certificate, to the client at once while the
			// response stays open.
			await writeStream.FlushAsync(ct);
		}

		private static async Task SendChannelIdAsync(AsyncStream stream, PipeId pipeId, CancellationToken ct)
		{
			var text = pipeId.ToString();
			await WriteStringAsync(stream, text, ct);
		}

		private async Task SendServerCertificateAsync(AsyncStream stream, CancellationToken ct)
		{
			var certificate = serverCertificate.PublicCertificate;
			var text = securityService.SerializePublicCertificate(certificate);
			await WriteStringAsync(stream, text, ct);
		}

		private static async Task WriteStringAsync(AsyncStream stream, string text, CancellationToken ct)
		{
			// Each string is sent as a single UTF-8 packet.
			var data = Encoding.UTF8.GetBytes(text);
			await stream.WritePacketAsync(data, ct);
		}
	}
}
