/*
 * Client end of an HTTP pipe. Packets are read from one long-lived stream that is opened before
 * the pipe exists, and each outgoing packet is sent as a separate POST to the pipe URI. When
 * session keys were negotiated, outgoing packets are encrypted with the client key and incoming
 * ones are decrypted with the server key; with null keys both pass through unchanged. Writes are
 * serialized by an async lock and reads by a one-slot throttler, so concurrent callers never share
 * a send or a stream read. Dispose releases only the read stream handle.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Common.Net.Http;
using Telvonex.Remoting.Private.Common.Security;

namespace Telvonex.Remoting.Private.Protocols.Http
{
	internal class HttpClientPipe : IPipe
	{
		/// <summary>
		/// Upper bound on the GET issued by CloseWrite, so closing blocks the caller for at most
		/// about half a second.
		/// </summary>
		private static readonly TimeSpan CloseTimeout = TimeSpan.FromMilliseconds(500);

		private readonly ISecurityService securityService;
		private readonly IWebClientService webClientService;
		private readonly RemoteUri remoteUri;
		private readonly SessionKey clientSessionKey;
		private readonly SessionKey serverSessionKey;
		private readonly AsyncStream readStream;
		private readonly WebStreamHandle streamHandle;
		private readonly AsyncLock writeLock = new AsyncLock();
		private readonly TaskThrottler readLock = new TaskThrottler(1);
		/// <summary>
		/// Not readonly because a failed send swaps in a freshly created client; see
		/// WritePacketAsync.
		/// </summary>
		private WebClient postWebClient;

		public HttpClientPipe(
			ISecurityService securityService,
			IWebClientService webClientService,
			RemoteUri remoteUri,
			PipeId pipeId,
			SessionKey clientSessionKey,
			SessionKey serverSessionKey,
			WebStreamHandle streamHandle,
			System.Security.Cryptography.X509Certificates.X509Certificate2 remoteCertificate,
			System.Security.Principal.IIdentity remoteIdentity)
		{
			LocalUri = RemoteUri.None;
			PipeId = pipeId;
			// On the client side the pipe id doubles as the session id.
			SessionId = pipeId;
			RemoteCertificate = remoteCertificate;
			RemoteIdentity = remoteIdentity;

			this.securityService = securityService;
			this.webClientService = webClientService;
			this.remoteUri = remoteUri;
			this.clientSessionKey = clientSessionKey;
			this.serverSessionKey = serverSessionKey;
			this.streamHandle = streamHandle;

			readStream = streamHandle.Stream;
			RemoteHost = remoteUri.Host;
			postWebClient = webClientService.CreateWebClient(remoteUri);
		}

		public PipeId PipeId { get; private set; }

		public Id SessionId { get; private set; }

		public System.Security.Principal.IIdentity RemoteIdentity { get; private set; }

		public string RemoteHost { get; private set; }

		public System.Security.Cryptography.X509Certificates.X509Certificate2 RemoteCertificate { get; private set; }

		public Uri LocalUri { get; private set; }

		public async Task WritePacketAsync(byte[] packet, CancellationToken ct)
		{
			var encryptedPacket = EncryptPacket(packet);

			// Waiting for the lock ignores ct, but ct is checked once the lock is held, so a write
			// cancelled while queued never starts a POST.
			using (await writeLock.LockAsync(CancellationToken.None))
			{
				ct.ThrowIfCancellationRequested();
				try
				{
					await SendPacketAsync(encryptedPacket, ct);
				}
				catch (Exception)
				{
					// After any send failure the web client is replaced before rethrowing, so the
					// next write uses a newly created client.
					var newPostWebClient = webClientService.CreateWebClient(remoteUri);
					Interlocked.Exchange(ref postWebClient, newPostWebClient);
					throw;
				}
			}
		}

		public Task WriteErrorPacketAsync(byte[] packet, string description, CancellationToken ct)
		{
			return WritePacketAsync(packet, ct);
		}

		public async Task<byte[]> ReadPacketAsync(CancellationToken ct)
		{
			// The throttler with one slot lets only one read of the shared stream run at a time.
			var encryptedPacket = await readLock.Run(() => readStream.ReadPacketAsync(ct), Telvonex.Core.Threading.TaskPriority.System);
			return DecryptPacket(encryptedPacket);
		}

		public void CloseWrite()
		{
			using (var cts = new CancellationTokenSource(CloseTimeout))
			{
				var ct = cts.Token;
				try
				{
					// Failures, including the timeout, are logged and swallowed, so CloseWrite
					// does not throw.
					webClientService.GetAsync(remoteUri, ct).Wait(ct);
				}
				catch (Exception e)
				{
					Log.Debug("Failed to close write channel, {1}", e.Message);
				}
			}
		}

		public void Close()
		{
			Dispose();
		}

		public void Dispose()
		{
			try
			{
				streamHandle.Dispose();
			}
			catch (Exception e)
			{
				Log.Warn("Error while disposing {0}, {1}", this, e.Message);
			}
		}

		public override string ToString()
		{
			return Common.Format.Text("{0}=>{1}:{2}", IPAddress.Loopback, remoteUri.Host, remoteUri.Port);
		}

		private byte[] EncryptPacket(byte[] packet)
		{
			// Empty packets, and pipes without a client key (as built for HTTPS), are sent as they
			// are.
			if (packet.Length == 0 || clientSessionKey == null)
			{
				return packet;
			}

			return securityService.Encrypt(packet, clientSessionKey);
		}

		private byte[] DecryptPacket(byte[] encryptedPacket)
		{
			if (encryptedPacket.Length == 0 || serverSessionKey == null)
			{
				return encryptedPacket;
			}

			return securityService.Decrypt(encryptedPacket, serverSessionKey);
		}

		private Task<byte[]> SendPacketAsync(byte[] packet, CancellationToken ct)
		{
			return webClientService.PostAsync(postWebClient, remoteUri, packet, ct);
		}
	}
}
