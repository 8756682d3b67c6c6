/*
 * Opens the client side of an HTTP or HTTPS pipe. It first opens a read stream to the remote URI
 * and reads the pipe id the server sends on it. It then completes a scheme-specific handshake by
 * reading further strings from that stream and POSTing to a per-pipe URI. Over plain HTTP, the
 * server certificate arrives in the stream and is validated, and session keys are exchanged so the
 * resulting pipe encrypts its own packets. Over HTTPS, the stream's TLS certificate is used and no
 * session keys are set. Any failure disposes the read stream and rethrows.
 */
using System;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Common.Net.Http;
using Telvonex.Remoting.Private.Common.Security;

namespace Telvonex.Remoting.Private.Protocols.Http
{
	internal class HttpClientService : IHttpClientService
	{
		private readonly IWebClientService webClientService;
		private readonly ISecurityService securityService;
		private readonly IClientCertificate clientCertificate;
		private readonly ICustomCertificateValidatorProvider customCertificateValidatorProvider;

		public HttpClientService(
			IWebClientService webClientService,
			ISecurityService securityService,
			IClientCertificate clientCertificate,
			ICustomCertificateValidatorProvider customCertificateValidatorProvider)
		{
			this.webClientService = webClientService;
			this.securityService = securityService;
			this.clientCertificate = clientCertificate;
			this.customCertificateValidatorProvider = customCertificateValidatorProvider;
		}

		public async Task<IPipe> OpenPipeAsync(RemoteUri remoteUri, CancellationToken ct)
		{
			WebStreamHandle streamHandle = null;
			try
			{
				var isAuthenticated = remoteUri.Credential != null;
				Log.Debug($"Connect to {remoteUri}, authenticate: '{isAuthenticated}'");
				// The read stream is opened before anything is sent, because the pipe id needed to
				// build the POST URI arrives on it.
				streamHandle = await OpenReadStreamAsync(remoteUri, ct);

				if (remoteUri.Scheme == Uri.UriSchemeHttps)
				{
					return await SetupHttpsPipeAsync(streamHandle, remoteUri, ct);
				}
				else
				{
					return await SetupHttpPipeAsync(streamHandle, remoteUri, ct);
				}
			}
			catch (Exception e)
			{
				Log.Warn("Failed to connect to {0}, {1}", remoteUri, e);
				// Null when opening the stream itself failed; otherwise the handshake failed, and
				// the already opened stream is released here.
				streamHandle?.Dispose();
				throw;
			}
		}

		private async Task<WebStreamHandle> OpenReadStreamAsync(RemoteUri remoteUri, CancellationToken ct)
		{
			return await webClientService.OpenStreamAsync(remoteUri, ct);
		}

		private async Task<HttpClientPipe> SetupHttpPipeAsync(WebStreamHandle streamHandle, RemoteUri remoteUri, CancellationToken ct)
		{
			var readStream = streamHandle.Stream;
			// Each read takes the next packet from the stream, so the order pipe id, then
			// certificate, then server session key must match what the server writes.
			var pipeId = await ReadConnectionIdAsync(readStream, ct);
			var serverCertificate = await ReadServerCertificateAsync(readStream, ct);

			ValidateCertificate(serverCertificate, remoteUri);

			// The pipe later uses the client key to encrypt outgoing packets; the key is sent
			// encrypted under the public key of the certificate validated above.
			var clientSessionKey = securityService.CreateSessionKey();
			var connectionUri = GetPipeUri(remoteUri, pipeId);
			await SendClientCertificateAsync(connectionUri, ct);
			var publicKey = securityService.GetPublicKey(serverCertificate);
			await SendSessionKeyAsync(connectionUri, clientSessionKey, publicKey, ct);
			// The server's key comes back over the read stream and is unwrapped with the client's
			// key pair; the pipe uses it to decrypt incoming packets.
			var serverSessionKey = await ReadServerSessionKeyAsync(readStream, ct);

			return CreateHttpClientPipe(connectionUri, pipeId, streamHandle, clientSessionKey, serverSessionKey, serverCertificate);
		}

		private void ValidateCertificate(X509Certificate certificate, RemoteUri remoteUri)
		{
			var certificateValidator = GetCertificateValidator(remoteUri);
			var endpoint = new System.Net.DnsEndPoint(remoteUri.Host, remoteUri.Port);
			using (var chain = new X509Chain())
			{
				// No TLS handshake took place on this path, so the validator is called with
				// SslPolicyErrors.None and a fresh, unbuilt chain.
				var valid = certificateValidator(certificate, System.Net.Security.SslPolicyErrors.None, chain, endpoint);
				if (!valid)
				{
					var thumbprint = certificate.GetCertHashString();
					var message = Txt.I($"Certificate validation failed for {endpoint} with certificate hash '{thumbprint}'");
					Log.Warn(message);
					// A rejection aborts the handshake; OpenPipeAsync then logs it, disposes the
					// read stream and rethrows.
					throw new SecurityAccessDeniedException(message, new AuthenticationException(message));
				}
			}
            Log.Debug("Certificate validation succeeded");
        }

        private CustomCertificateValidator GetCertificateValidator(RemoteUri remoteUri)
		{
			// A validator set on the URI takes precedence over the provider's default.
			return remoteUri.CustomCertificateValidator ?? customCertificateValidatorProvider.GetCustomCertificateValidator();
		}

		private async Task<HttpClientPipe> SetupHttpsPipeAsync(WebStreamHandle streamHandle, RemoteUri remoteUri, CancellationToken ct)
		{
			var readStream = streamHandle.Stream;
			var pipeId = await ReadConnectionIdAsync(readStream, ct);

			var connectionUri = GetPipeUri(remoteUri, pipeId);

			// Over HTTPS the certificate comes from the read stream's TLS connection instead of
			// being read as a packet. No session keys are exchanged, so the pipe passes packets
			// through without encrypting them itself.
			var serverCertificate = streamHandle.ServerCertificate;
			await SendClientCertificateAsync(connectionUri, ct);

			return CreateHttpClientPipe(connectionUri, pipeId, streamHandle, null, null, serverCertificate);
		}

		private HttpClientPipe CreateHttpClientPipe(RemoteUri connectionUri, PipeId pipeId, WebStreamHandle streamHandle, SessionKey clientSessionKey, SessionKey serverSessionKey, X509Certificate2 serverCertificate)
		{
			// Remote identity is null for every client pipe created here.
			var pip = new HttpClientPipe(securityService, webClientService, connectionUri, pipeId, clientSessionKey, serverSessionKey, streamHandle, serverCertificate, null);
			return pip;
		}

		private static async Task<PipeId> ReadConnectionIdAsync(AsyncStream readStream, CancellationToken ct)
		{
			var cid = new PipeId(await ReadStringAsync(readStream, ct));
			return cid;
		}

		private async Task<SessionKey> ReadServerSessionKeyAsync(AsyncStream readStream, CancellationToken ct)
		{
			var encryptedServerSessionKey = await ReadStringAsync(readStream, ct);
			var publicPrivateKeyPair = clientCertificate.PublicPrivateKeyPair;
			var serverSessionKey = securityService.DeserializeSessionKey(encryptedServerSessionKey, publicPrivateKeyPair);
			return serverSessionKey;
		}

		private async Task<X509Certificate2> ReadServerCertificateAsync(AsyncStream readStream, CancellationToken ct)
		{
			var serverCertificateString = await ReadStringAsync(readStream, ct);
			var serverCertificate = securityService.DeserializePublicCertificate(serverCertificateString);
			return serverCertificate;
		}

		private async Task SendClientCertificateAsync(RemoteUri pipeUri, CancellationToken ct)
		{
			var clientCertificate = this.clientCertificate.PublicCertificate;
			
			var serializedClientCertificate = securityService.SerializePublicCertificate(clientCertificate);
			var serializedClientCertificateBytes = Encoding.UTF8.GetBytes(serializedClientCertificate);
			await webClientService.PostAsync(pipeUri, serializedClientCertificateBytes, ct);
		}

		private async Task SendSessionKeyAsync(RemoteUri pipeUri, SessionKey clientSessionKey, PublicKey publicServerKey, CancellationToken ct)
		{
			var encryptedClientSessionKey = securityService.SerializeSessionKey(clientSessionKey, publicServerKey);
			var encryptedClientSessionKeyBytes = Encoding.UTF8.GetBytes(encryptedClientSessionKey);
			await webClientService.PostAsync(pipeUri, encryptedClientSessionKeyBytes, ct);
		}

		private static async Task<string> ReadStringAsync(AsyncStream readStream, CancellationToken ct)
		{
			// One packet is one string: the whole packet is decoded as UTF-8, with no length
			// prefix or terminator handled here.
			var bytes = await readStream.ReadPacketAsync(ct);
			var stringValue = Encoding.UTF8.GetString(bytes);
			return stringValue;
		}

		private static RemoteUri GetPipeUri(RemoteUri remoteUri, PipeId pipeId)
		{
			// The pipe URI is the base URI's string with the pipe id appended directly, with no
			// separator added, and the credential is carried over. For example, a base rendering
			// as .../svc/ and an id p1 give .../svc/p1.
			return new RemoteUri(new Uri(remoteUri + pipeId.ToString()), remoteUri.Credential);
		}
	}
}
