/*
 * Opens a client-side remoting pipe over HTTP and runs its key-exchange handshake. OpenPipeAsync
 * opens a long-lived read stream from the server, then SetupHttpPipeAsync reads the connection id
 * and server certificate from it, posts the client certificate and a client session key to a pipe
 * address built from that id, and reads back the server session key. The stream handle, both
 * session keys and the server certificate are then handed to a new HttpClientPipe. The reads must
 * happen in this order because each one consumes the next packet of the same stream.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Common.Net;
using Telvonex.Remoting.Private.Common.Security;
using Telvonex.Remoting.Private.Connections;
using Telvonex.Core.Logging;

using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using PublicKey = Telvonex.Remoting.Private.Common.Security.PublicKey;

namespace Telvonex.Remoting.Private.Protocols.Http.ClientSide
{
    /// <summary>
    /// Builds client pipes; holds no per-connection state, so one instance can open several pipes.
    /// </summary>
    class HttpClientService : IHttpClientService
    {
        readonly IHttpWebClient httpWebClient;
        readonly ISecurityService securityService;
        /// <summary>
        /// Supplies both the local public certificate sent to the server and the local key pair
        /// used to decode the server's session key.
        /// </summary>
        readonly IPeerCertificate peerCertificate;

        public HttpClientService(IHttpWebClient httpWebClient, ISecurityService securityService, IPeerCertificate peerCertificate)
        {
            this.httpWebClient = httpWebClient;
            this.securityService = securityService;
            this.peerCertificate = peerCertificate;
        }

        public async Task<IPipe> OpenPipeAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            HttpStreamHandle streamHandle = null;
            try
            {
                // Only logged here; the credential itself travels inside remoteUri and is carried
                // into the pipe address.
                var authenticate = remoteUri.Credential != null;
                Log.Debug("Connect to {0}, authenticate: '{1}'", remoteUri, authenticate);
                // Assigned before the handshake so the catch block can release the stream if any
                // later step fails.
                streamHandle = await OpenReadStreamAsync(remoteUri, ct).ConfigureAwait(false);
                var pipe = await SetupHttpPipeAsync(streamHandle, remoteUri, ct).ConfigureAwait(false);
                return pipe;
            }
            catch (Exception exp)
            {
                // On any failure, including cancellation, the handle is disposed only if it was
                // opened and is disposable. The null-conditional skips disposal when opening the
                // stream itself threw, and the bare throw keeps the original stack trace.
                Log.Warn("Failed to connect to {0}, {1}", remoteUri, exp);
                ((object)streamHandle as IDisposable)?.Dispose();
                throw;
            }
        }

        async Task<HttpStreamHandle> OpenReadStreamAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            var streamHandle = await httpWebClient.OpenStreamAsync(remoteUri, ct).ConfigureAwait(false);
            return streamHandle;
        }

        async Task<HttpClientPipe> SetupHttpPipeAsync(HttpStreamHandle streamHandle, RemoteUri remoteUri, CancellationToken ct)
        {
            //
            // 1) READ the connection id and the public certificate of server
            //
            var readStream = streamHandle.Stream;
            // Each read takes exactly one packet. The server must send the id first and the
            // certificate second, or the certificate text would be parsed as the id.
            var connectionId = await ReadConnectionIdAsync(readStream, ct).ConfigureAwait(false);
            var serverCertificate = await ReadServerCertificateAsync(readStream, ct).ConfigureAwait(false);

            // 2) Create client session key
            var clientSessionKey = securityService.CreateSessionKey();

            // 3) POST to the remoting pipe using the ConnectionId header 
            var pipeUri = GetPipeUri(remoteUri, connectionId);

            // 4) Send the client certificate
            await SendClientCertificateAsync(pipeUri, ct).ConfigureAwait(false);

            // 6) Send the client session key
            var publicServerKey = securityService.GetPublicKey(serverCertificate);
            // Sent only after the client certificate, and the server key is read only after both
            // posts complete.
            await SendSessionKeyAsync(pipeUri, clientSessionKey, publicServerKey, ct).ConfigureAwait(false);

            // 7) Read server session key
            var serverSessionKey = await ReadServerSessionKeyAsync(readStream, ct).ConfigureAwait(false);

            // 8) Create the client pipe
            var httpClientPipe = CreateHttpClientPipe(pipeUri, connectionId, streamHandle, clientSessionKey, serverSessionKey, serverCertificate);
            return httpClientPipe;
        }

        /// <summary>
        /// Uses the pipe address that includes the connection id rather than the base address, so
        /// later posts from the pipe reach the same server connection.
        /// </summary>
        HttpClientPipe CreateHttpClientPipe(RemoteUri connectionUri,
                                            ConnectionId connectionId,
                                            HttpStreamHandle streamHandle,
                                            SessionKey clientSessionKey,
                                            SessionKey serverSessionKey,
                                            X509Certificate2 serverCertificate)
        {
            var httpClientPipe = new HttpClientPipe(securityService,
                                                    httpWebClient,
                                                    connectionUri,
                                                    connectionId,
                                                    clientSessionKey,
                                                    serverSessionKey,
                                                    streamHandle,
                                                    serverCertificate,
                                                    null);
            return httpClientPipe;
        }

        static async Task<ConnectionId> ReadConnectionIdAsync(AsyncStream readStream, CancellationToken ct)
        {
            var connectionId = await ReadStringAsync(readStream, ct).ConfigureAwait(false);
            return new ConnectionId(connectionId);
        }

        /// <summary>
        /// The packet is decoded with the local key pair, whose public certificate the client
        /// posted earlier in the handshake.
        /// </summary>
        async Task<SessionKey> ReadServerSessionKeyAsync(AsyncStream readStream, CancellationToken ct)
        {
            var response = await ReadStringAsync(readStream, ct).ConfigureAwait(false);
            var localKeyPair = peerCertificate.PublicPrivateKeyPair;
            var sessionKey = securityService.DeserializeSessionKey(response, localKeyPair);
            return sessionKey;
        }

        async Task<X509Certificate2> ReadServerCertificateAsync(AsyncStream readStream, CancellationToken ct)
        {
            var publicCertificate = await ReadStringAsync(readStream, ct).ConfigureAwait(false);
            var x509Certificate = securityService.DeserializePublicCertificate(publicCertificate);
            return x509Certificate;
        }

        /// <summary>
        /// Serializes the certificate to text, then posts it as UTF-8 bytes to the pipe address.
        /// </summary>
        async Task SendClientCertificateAsync(RemoteUri pipeUri, CancellationToken ct)
        {
            var publicCertificate = peerCertificate.PublicCertificate;
            var publicCertificateJson = securityService.SerializePublicCertificate(publicCertificate);
            var content = Encoding.UTF8.GetBytes(publicCertificateJson);
            await httpWebClient.PostAsync(pipeUri, content, ct);
        }
        
        /// <summary>
        /// Serializes the session key together with the server's public key, so the text posted
        /// here depends on the certificate read from the stream.
        /// </summary>
        async Task SendSessionKeyAsync(RemoteUri pipeUri, SessionKey clientSessionKey, PublicKey publicServerKey, CancellationToken ct)
        {
            var csk = securityService.SerializeSessionKey(clientSessionKey, publicServerKey);
            var bytes = Encoding.UTF8.GetBytes(csk);
            await httpWebClient.PostAsync(pipeUri, bytes, ct);
        }

        /// <summary>
        /// Reads one whole packet and decodes it as UTF-8. An empty packet yields an empty string,
        /// which is passed on to the caller unchecked.
        /// </summary>
        static async Task<string> ReadStringAsync(AsyncStream readStream, CancellationToken ct)
        {
            var bytes = await readStream.ReadPacketAsync(ct).ConfigureAwait(false);
            var x = Encoding.UTF8.GetString(bytes);
            return x;
        }

        static RemoteUri GetPipeUri(RemoteUri remoteUri, ConnectionId connectionId)
        {
            // Appends the connection id text directly to the remote URI text with no separator.
            // For example, a base ending in "/pipe/" and the id "abc" give a path ending in
            // "/pipe/abc".
            var connectionUri = new Uri(remoteUri + connectionId.ToString());
            return new RemoteUri(connectionUri, remoteUri.Credential);
        }
    }
}
