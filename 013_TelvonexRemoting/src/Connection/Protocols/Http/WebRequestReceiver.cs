/*
 * Maps incoming server-side HTTP requests onto pipes. A GET ending in "/" opens a connection: a
 * pending pipe is registered and its id is written to a chunked response, followed by the server
 * certificate over plain HTTP. That request stays open as the pipe's write stream until the pipe
 * closes. Other requests name the pipe by the last URI segment: the first carries the client
 * certificate, the next completes the handshake and creates the HttpServerPipe, and later ones are
 * pushed into it as data. Other GETs close a pipe, and request-response services get a one-shot
 * pipe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Common.Net.Http;
using Telvonex.Remoting.Connection.Common.Security;

namespace Telvonex.Remoting.Connection.Protocols.Http
{
	[SingleInstance]
	internal class WebRequestReceiver: IWebRequestReceiver
	{
		private readonly IPipeReceiver pipeReceiver;
		private readonly ISecurityService securityService;
		private readonly IPeerCertificate peerCertificate;
		private readonly object syncRoot = new object();
		/// <summary>
		/// Pipes whose handshake is complete, keyed by the id that was sent to the client.
		/// </summary>
		private readonly Dictionary<PipeId, IHttpServerPipe> httpPipes = new Dictionary<PipeId, IHttpServerPipe>();
		/// <summary>
		/// Connections opened by a GET whose handshake is still under way. An entry leaves when the
		/// request completing the handshake arrives or when the pipe closes.
		/// </summary>
		private readonly Dictionary<PipeId, PendingPipe> pendingPipes = new Dictionary<PipeId, PendingPipe>(); 

		public WebRequestReceiver(IPipeReceiver pipeReceiver, ISecurityService securityService, IPeerCertificate peerCertificate)
		{
			this.pipeReceiver = pipeReceiver;
			this.securityService = securityService;
			this.peerCertificate = peerCertificate;
		}

		public async Task ReceiveAsync(WebRequest webRequest, CancellationToken ct)
		{
			try
			{
				// The order matters because IsCloseConnection also matches GETs ending in "/". A
				// GET to "/remoting/" opens a connection, while a GET to "/remoting/abc" closes
				// pipe abc.
				if (IsRequestResponse(webRequest))
				{
					await HandleRequestResponseAsync(webRequest);
					return;
				}

				if (IsNewConnection(webRequest))
				{
					await AddConnectionAsync(webRequest, ct);
					return;
				}

				if (IsCloseConnection(webRequest))
				{
					await CloseConnectionAsync(webRequest);
					return;
				}

				await AddPostDataAsync(webRequest, ct);
			}
			catch (Exception ex)
			{
				Log.Warn("Failed to receive request {0}, {1}", webRequest, ex);
				throw;
			}
		}

		/// <summary>
		/// In request-response mode the pipe writes to this request's response. The returned task
		/// is the pipe-closed task, so the request stays open until the pipe closes.
		/// </summary>
		private Task HandleRequestResponseAsync(WebRequest webRequest)
		{
			var id = new PipeId();
			var pipeClosedTcs = new TaskCompletionSource<bool>();
			var ct = pipeClosedTcs.Task;
			var stream = new AsyncStream(webRequest.ResponseStream);
			var pipe = new HttpServerMobilePipe(
				id, 
				webRequest.Identity, 
				null, 
				stream, 
				webRequest.Uri, 
				webRequest.RemoteEndPoint, 
				pipeClosedTcs, 
				webRequest.Response);
			pipeReceiver.AddAcceptedConnection(pipe, ct, webRequest.Method, webRequest.RequestData);
			return ct;
		}

		private async Task AddConnectionAsync(WebRequest webRequest, CancellationToken ct)
		{
			var pipeId = new PipeId();
			webRequest.Response.SendChunked = true;
			SessionKey serverSessionKey = null;
			// Only plain HTTP gets a server session key; HTTPS pipes carry packets without
			// application-level encryption.
			if (webRequest.Uri.Scheme == Uri.UriSchemeHttp)
			{
				serverSessionKey = securityService.CreateSessionKey();
			}
			var pendingPipe = AddPendingPipe(webRequest, pipeId, serverSessionKey);
			try
			{
				await SendConnectionInfoAsync(pipeId, webRequest, ct);
			}
			catch
			{
				// If the id cannot be sent, the client can never address this pending pipe, so the
				// entry is removed before rethrowing.
				lock (syncRoot)
				{
					pendingPipes.Remove(pipeId);
				}
				throw;
			}

			// Awaiting the close keeps this GET open, since its response stream serves as the
			// pipe's write stream for the pipe's whole life.
			var closedTask = pendingPipe.PipeClosedTcs.Task;
			RemovePipeWhenClosed(closedTask, pipeId);
			await closedTask;
		}

		private Task AddPostDataAsync(WebRequest webRequest, CancellationToken ct)
		{
			var pipeId = GetChannelId(webRequest);
			IHttpServerPipe pipe; 
			PendingPipe pendingPipe = null;
			// A pending pipe that already has a client certificate is removed here under the lock,
			// so only one request can complete its handshake. A pending pipe without a certificate
			// stays pending for its first request.
			lock (syncRoot)
			{
				if (!httpPipes.TryGetValue(pipeId, out pipe) &&
					pendingPipes.TryGetValue(pipeId, out pendingPipe) &&
					pendingPipe.ClientCertificate != null)
				{
					pendingPipes.Remove(pipeId);
				}
			}

			if (pipe != null)
			{
				pipe.ReceivedData(webRequest.RequestData);
			}
			else if (pendingPipe != null)
			{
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
				// Unknown ids, or ids whose pipe has already closed, fail the request with
				// ChannelTerminatedException.
				Log.Warn("No data channel {0}", pipeId);
				throw new ChannelTerminatedException("Pipe closed");
			}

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
				// Closing is signalled in-band: the end-of-stream packet is pushed into the pipe
				// like received data. An unknown id is ignored.
				pipe.ReceivedData(AsyncStream.EndOfStreamPacket);
			}

			return TaskEx2.FromIsCompleted();
		}

		/// <summary>
		/// The plain HTTP handshake takes two requests. The first carries the client certificate
		/// and triggers sending the server session key, encrypted to that certificate's public key,
		/// on the open GET response. The second carries the client session key, encrypted to this
		/// peer's key pair, and creates the pipe. Neither body reaches the pipe as data.
		/// </summary>
		private void InitHttpPipe(PendingPipe pendingPipe, WebRequest webRequest, CancellationToken ct)
		{
			if (pendingPipe.ClientCertificate == null)
			{
				var clientCertificate = ReadClientCertificate(webRequest);
				pendingPipe.ClientCertificate = clientCertificate;
				var serverSessionKey = pendingPipe.ServerSessionKey;
				SendServerSessionKeyAsync(pendingPipe.Request, serverSessionKey, clientCertificate, ct).RunningInBackground();
			}
			else
			{
				var pipeId = pendingPipe.PipeId;
				var clientSessionKey = ReadClientSessionKey(webRequest);
				var remoteIdentity = pendingPipe.Request.Identity;
				var clientCertificate = pendingPipe.ClientCertificate;
				var pipe = AddPipe(pendingPipe, webRequest, clientSessionKey, pipeId, remoteIdentity, clientCertificate);
				AddConnectionAsync(pipe, ct).FailOnFaulted();
			}
		}

		/// <summary>
		/// HTTPS handshake: the first request carries only the client certificate. The second
		/// creates the pipe, and its body is delivered as the pipe's first packet, with no session
		/// keys involved.
		/// </summary>
		private void InitHttpsPipe(PendingPipe pendingPipe, WebRequest webRequest, CancellationToken ct)
		{
			if (pendingPipe.ClientCertificate == null)
			{
				var clientCertificate = ReadClientCertificate(webRequest);
				pendingPipe.ClientCertificate = clientCertificate;
			}
			else
			{
				var pipeId = pendingPipe.PipeId;
				var remoteIdentity = pendingPipe.Request.Identity;
				var certificate = pendingPipe.ClientCertificate;
				var pipe = AddPipe(pendingPipe, webRequest, null, pipeId, remoteIdentity, certificate);
				AddConnectionAsync(pipe, ct).FailOnFaulted();
				pipe.ReceivedData(webRequest.RequestData);
			}
		}

		private PendingPipe AddPendingPipe(WebRequest webRequest, PipeId pipeId, SessionKey serverSessionKey)
		{
			var pendingPipe = new PendingPipe(pipeId, webRequest, serverSessionKey);
			lock (syncRoot)
			{
				pendingPipes[pipeId] = pendingPipe;
			}

			return pendingPipe;
		}

		private HttpServerPipe AddPipe(
			PendingPipe pendingPipe,
			WebRequest webRequest,
			SessionKey clientSessionKey,
			PipeId pipeId,
			IIdentity remoteIdentity,
			X509Certificate2 certificate)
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
			var certificateText = ReadString(webRequest);
			return securityService.DeserializePublicCertificate(certificateText);
		}


		/// <summary>
		/// The write stream comes from the opening GET that AddConnectionAsync holds open. The
		/// local URI and remote endpoint come from the request that completes the handshake.
		/// </summary>
		private HttpServerPipe CreateHttpServerPipe(
			PendingPipe pendingPipe,
			WebRequest webRequest, 
			SessionKey clientSessionKey, 
			PipeId pipeId, 
			IIdentity remoteIdentity, 
			X509Certificate2 certificate)
		{
			var writeStream = pendingPipe.Request.ResponseStream;
		
			var serverSessionKey = pendingPipe.ServerSessionKey;
			var pipe = new HttpServerPipe(
				securityService,
				pipeId,
				remoteIdentity,
				certificate, 
				clientSessionKey, 
				serverSessionKey, 
				writeStream, 
				webRequest.Uri,
				webRequest.RemoteEndPoint,
				pendingPipe.PipeClosedTcs);
			return pipe;
		}

		private async Task SendServerSessionKeyAsync(WebRequest webRequest, SessionKey serverSessionKey, X509Certificate2 clientCertificate, CancellationToken ct)
		{
			// Failures are only logged and never rethrown; the pending pipe keeps its certificate.
			try
			{
				var clientPublicKey = securityService.GetPublicKey(clientCertificate);
				var responseStream = webRequest.ResponseStream;
				var serverSessionKeyText = securityService.SerializeSessionKey(serverSessionKey, clientPublicKey);
				await WriteStringAsync(responseStream, serverSessionKeyText, ct);
			}
			catch(Exception ex)
			{
				Log.Warn("Failed to send server session key to client, {0}", ex);
			}
		}

		private async Task AddConnectionAsync(IPipe pipe, CancellationToken ct)
		{
			// Errors from handing the finished pipe to the pipe receiver are logged and not
			// rethrown.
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
			var serverSessiionKeyText = ReadString(webRequest);
			var serverPrivateKey = peerCertificate.PublicPrivateKeyPair;
			var sessionKey = securityService.DeserializeSessionKey(serverSessiionKeyText, serverPrivateKey);
			return sessionKey;
		}

		private static string ReadString(WebRequest webRequest)
		{
			var requestPacket = webRequest.RequestData;
			return Encoding.UTF8.GetString(requestPacket);
		}

		/// <summary>
		/// For "/remoting/abc" the segments are "/", "remoting/" and "abc", which gives the id
		/// "abc". A path ending in "/" yields a last segment that keeps the slash.
		/// </summary>
		private static PipeId GetChannelId(WebRequest webRequest)
		{
			return new PipeId(webRequest.Uri.Segments.LastOrDefault());
		}

		private void RemovePipeWhenClosed(Task closedTask, PipeId pipeId)
		{
			// This runs on any completion of the close task and drops the id from both tables, so
			// a closed pipe stops receiving data.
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
			return webRequest.Method == "GET"  && 
				webRequest.Uri.AbsolutePath.EndsWith("/", StringComparison.InvariantCulture);
		}

		private static bool IsCloseConnection(WebRequest webRequest)
		{
			return webRequest.Method == "GET"  && 
				webRequest.Uri.AbsolutePath != "/";
		}

		private async Task SendConnectionInfoAsync(PipeId pipeId, WebRequest webRequest, CancellationToken ct)
		{
			// The id is written first, then the server certificate over plain HTTP only, each as
			// its own packet. The flush pushes both to the client while the chunked response stays
			// open.
			var writeStream = new AsyncStream(webRequest.ResponseStream);
			await SendChannelIdAsync(writeStream, pipeId, ct);
			if (webRequest.Uri.Scheme == Uri.UriSchemeHttp)
			{
				await SendServerCertificateAsync(writeStream, ct);
			}
			await writeStream.FlushAsync(ct);
		}

		private static async Task SendChannelIdAsync(AsyncStream stream, PipeId pipeId, CancellationToken ct)
		{
			var channelIdText = pipeId.ToString();
			await WriteStringAsync(stream, channelIdText, ct);
		}

		private async Task SendServerCertificateAsync(AsyncStream stream, CancellationToken ct)
		{
			var certificateText = securityService.SerializePublicCertificate(peerCertificate.PublicCertificate);
			await WriteStringAsync(stream, certificateText, ct);
		}
		
		private static async Task WriteStringAsync(AsyncStream stream, string text, CancellationToken ct)
		{
			var packet = Encoding.UTF8.GetBytes(text);
			await stream.WritePacketAsync(packet, ct);
		}

		private class PendingPipe
		{
			/// <summary>
			/// The certificate is set while handling one request and read while handling a later
			/// one, so it is held in a Volatile wrapper. A non-null value marks the first handshake
			/// request as done.
			/// </summary>
			private readonly Volatile<X509Certificate2> clientCertificate = new Volatile<X509Certificate2>();

			public PendingPipe(PipeId pipeId, WebRequest request, SessionKey serverSessionKey)
			{
				PipeId = pipeId;
				Request = request;
				ServerSessionKey = serverSessionKey;
				// One source is created per connection and shared: the HttpServerPipe completes it
				// on dispose, and the opening GET waits on it.
				PipeClosedTcs = new TaskCompletionSource<bool>();
			}

			public X509Certificate2 ClientCertificate
			{
				get
				{
					return clientCertificate; 
				}
				set
				{
					clientCertificate.Set(value);
				}
			}

			public PipeId PipeId { get; private set; }

			public WebRequest Request { get; private set; }

			public SessionKey ServerSessionKey { get; private set; }

			public TaskCompletionSource<bool> PipeClosedTcs { get; private set; }
		}
	}
}
