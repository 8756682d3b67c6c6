/*
 * Opens client pipes over HTTP or HTTPS. OpenPipeAsync first opens the long-lived read stream,
 * then runs one of two handshakes on it. Over HTTPS it reads only the pipe id and takes the server
 * certificate from the TLS connection. Over plain HTTP it reads the pipe id and the server
 * certificate from the stream, validates the certificate, POSTs the client certificate and an
 * encrypted client session key to the pipe URI, then reads the server's session key back. The
 * steps must keep this order because the server's messages arrive on the stream in sequence, and
 * each POST targets the pipe URI built from the id that was read first.
 */
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Common.Net.Http;
using Telvonex.Remoting.Connection.Common.Security;
using System;
using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PublicKey = Telvonex.Remoting.Connection.Common.Security.PublicKey;

namespace Telvonex.Remoting.Connection.Protocols.Http
{
    internal class HttpClientService : IHttpClientService
    {
        private readonly IWebClientService webClientService;
        private readonly ISecurityService securityService;
        private readonly IPeerCertificate peerCertificate;
        private readonly ICustomCertificateValidatorProvider customCertificateValidatorProvider;

        public HttpClientService(IWebClientService webClientService, ISecurityService securityService, IPeerCertificate peerCertificate, ICustomCertificateValidatorProvider customCertificateValidatorProvider)
        {
            this.webClientService = webClientService;
            this.securityService = securityService;
            this.peerCertificate = peerCertificate;
            this.customCertificateValidatorProvider = customCertificateValidatorProvider;
        }

        public async Task<IPipe> OpenPipeAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            WebStreamHandle streamHandle = null;
            try
            {
                // authenticate is only logged here; the credential itself travels inside remoteUri
                // and is copied into the pipe URI.
                bool authenticate = remoteUri.Credential != null;
                Log.Debug($"Connect to {remoteUri}, authenticate: '{authenticate}'");

                streamHandle = await OpenReadStreamAsync(remoteUri, ct);

                // Any scheme other than https gets the plain HTTP handshake; NetworkClient sends
                // only http and https here.
                if (remoteUri.Scheme == Uri.UriSchemeHttps)
                {
                    return await SetupHttpsPipeAsync(streamHandle, remoteUri, ct);
                }

                return await SetupHttpPipeAsync(streamHandle, remoteUri, ct);
            }
            catch (Exception e)
            {
                Log.Warn("Failed to connect to {0}, {1}", remoteUri, e);
                // On any failure, including validation errors and cancellation, an opened stream
                // is disposed before rethrowing. It is still null when opening the stream itself
                // failed.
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

            // The server sends the pipe id first and then its certificate, each as one UTF-8
            // packet.
            PipeId pipeId = await ReadConnectionIdAsync(readStream, ct);
            X509Certificate2 serverCertificate = await ReadServerCertificateAsync(readStream, ct);

            // Validation comes before any key is created or sent, so a rejected server never
            // receives the client session key.
            ValidateCertificate(serverCertificate, remoteUri);

            SessionKey clientSessionKey = securityService.CreateSessionKey();
            RemoteUri connectionUri = GetPipeUri(remoteUri, pipeId);

            // The client certificate is posted first, then the client session key serialized with
            // the server certificate's public key.
            await SendClientCertificateAsync(connectionUri, ct);
            PublicKey publicServerKey = securityService.GetPublicKey(serverCertificate);
            await SendSessionKeyAsync(connectionUri, clientSessionKey, publicServerKey, ct);

            // The server's session key is read last and deserialized with this peer's
            // public/private key pair.
            SessionKey serverSessionKey = await ReadServerSessionKeyAsync(readStream, ct);

            // In the pipe, clientSessionKey encrypts outgoing packets and serverSessionKey
            // decrypts incoming ones.
            return CreateHttpClientPipe(connectionUri, pipeId, streamHandle, clientSessionKey, serverSessionKey, serverCertificate);
        }

        private void ValidateCertificate(X509Certificate certificate, RemoteUri remoteUri)
        {
            var validator = this.GetCertificateValidator(remoteUri);

            var ep = new DnsEndPoint(remoteUri.Host, remoteUri.Port);

            using (var chain = new X509Chain())
            {
                // The certificate arrives as data, not through a TLS handshake, so the validator
                // gets SslPolicyErrors.None and a fresh empty chain; the decision rests on the
                // validator alone.
                if (!validator(certificate, SslPolicyErrors.None, chain, ep))
                {
                    var thumbprint = certificate.GetCertHashString();

                    string errorMessage = $"Certificate validation failed for {ep}" + " with certificate hash '" + thumbprint + "'";
                    Log.Warn(errorMessage);

                    // Both exceptions carry the same message with the endpoint and the certificate
                    // hash.
                    throw new SecurityAccessDeniedException(errorMessage, new AuthenticationException(errorMessage));
                }          
            }

            Log.Debug("Certificate validation succeeded");
        }

        private CustomCertificateValidator GetCertificateValidator(RemoteUri remoteUri)
        {
            // A validator attached to the URI takes precedence over the provider's default.
            return remoteUri.CustomCertificateValidator ?? customCertificateValidatorProvider.GetCustomCertificateValidator();
        }

        private async Task<HttpClientPipe> SetupHttpsPipeAsync(WebStreamHandle streamHandle, RemoteUri remoteUri, CancellationToken ct)
        {
            PipeId pipeId = await ReadConnectionIdAsync(streamHandle.Stream, ct);

            RemoteUri connectionUri = GetPipeUri(remoteUri, pipeId);

            // Over HTTPS the certificate comes from the read stream's TLS connection and is not
            // validated again here.
            X509Certificate2 serverCertificate = streamHandle.ServerCertificate;
            await SendClientCertificateAsync(connectionUri, ct);

            // No session keys are exchanged, so the pipe sends and receives packets without its
            // own encryption.
            return CreateHttpClientPipe(connectionUri, pipeId, streamHandle, null, null, serverCertificate);
        }

        private HttpClientPipe CreateHttpClientPipe(RemoteUri connectionUri, PipeId pipeId, WebStreamHandle streamHandle, SessionKey clientSessionKey, SessionKey serverSessionKey, X509Certificate2 serverCertificate)
        {
            // Remote identity is left null for client pipes.
            return new HttpClientPipe(securityService, webClientService, connectionUri, pipeId, clientSessionKey, serverSessionKey, streamHandle, serverCertificate, null);
        }

        private static async Task<PipeId> ReadConnectionIdAsync(AsyncStream readStream, CancellationToken ct)
        {
            return new PipeId(await ReadStringAsync(readStream, ct));
        }

        private async Task<SessionKey> ReadServerSessionKeyAsync(AsyncStream readStream, CancellationToken ct)
        {
            string serializedSessionKey = await ReadStringAsync(readStream, ct);
            var serverSessionKey = securityService.DeserializeSessionKey(serializedSessionKey, peerCertificate.PublicPrivateKeyPair);
            return serverSessionKey;
        }

        private async Task<X509Certificate2> ReadServerCertificateAsync(AsyncStream readStream, CancellationToken ct)
        {
            string serverCertificateString = await ReadStringAsync(readStream, ct);
            X509Certificate2 serverCertificate = securityService.DeserializePublicCertificate(serverCertificateString);
            return serverCertificate;
        }

        private async Task SendClientCertificateAsync(RemoteUri pipeUri, CancellationToken ct)
        {
            var cert = peerCertificate.PublicCertificate;
            var serializedCert = securityService.SerializePublicCertificate(cert);
            byte[] serializeCertBytes = Encoding.UTF8.GetBytes(serializedCert);
            await webClientService.PostAsync(pipeUri, serializeCertBytes, ct);
        }

        private async Task SendSessionKeyAsync(RemoteUri pipeUri, SessionKey clientSessionKey, PublicKey publicServerKey, CancellationToken ct)
        {
            var serializedSessionKey = securityService.SerializeSessionKey(clientSessionKey, publicServerKey);
            byte[] serializedSessionKeyBytes = Encoding.UTF8.GetBytes(serializedSessionKey);
            await webClientService.PostAsync(pipeUri, serializedSessionKeyBytes, ct);
        }

        private static async Task<string> ReadStringAsync(AsyncStream readStream, CancellationToken ct)
        {
            // Each handshake value is exactly one packet from the stream, decoded as UTF-8; an
            // empty packet gives an empty string.
            byte[] bytes = await readStream.ReadPacketAsync(ct);
            string str = Encoding.UTF8.GetString(bytes);
            return str;
        }

        private static RemoteUri GetPipeUri(RemoteUri remoteUri, PipeId pipeId)
        {
            // The pipe URI is the base URI's text followed directly by the pipe id, keeping the
            // credential. For example, a base ending in "/svc/" and an id that prints as "abc"
            // give ".../svc/abc".
            return new RemoteUri(new Uri(remoteUri.ToString() + pipeId), remoteUri.Credential);
        }
    }
}
