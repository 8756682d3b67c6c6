/*
 * Carries packets between a client and a remote endpoint over HTTP, encrypting outgoing packets
 * with the client session key and decrypting incoming ones with the server session key. Each
 * outgoing packet is sent as a POST to the remote URI. Incoming packets are read from the stream
 * that the stream handle holds. Sends pass through a throttler that allows five at once, and reads
 * pass through one that allows a single read at a time. Closing the write side sends a GET to the
 * same URI, while disposing releases the stream handle.
 */
using System;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Common.Net;
using Telvonex.Remoting.Private.Common.Security;
using Telvonex.Remoting.Private.Connections;

namespace Telvonex.Remoting.Private.Protocols.Http.ClientSide {
    internal class HttpClientPipe : IPipe {
        private static readonly TimeSpan CloseTimeout = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// A capacity of one serialises reads, so two callers never pull bytes from the shared
        /// stream at the same time.
        /// </summary>
        private readonly TaskThrottler readLock = new TaskThrottler(1);
        private readonly HttpStreamHandle streamHandle;
        private readonly AsyncStream readStream;
        /// <summary>
        /// Allows up to five POSTs in flight together, each carrying one packet.
        /// </summary>
        private readonly TaskThrottler writeThrottler = new TaskThrottler(5); 
        private readonly ISecurityService securityService;
        private readonly IHttpWebClient httpWebClient;
        private readonly RemoteUri remoteUri;
        private readonly SessionKey clientSessionKey;
        private readonly SessionKey serverSessionKey;

        public HttpClientPipe(ISecurityService securityService, IHttpWebClient httpWebClient, RemoteUri remoteUri,
            ConnectionId connectionId, SessionKey clientSessionKey, SessionKey serverSessionKey,
            HttpStreamHandle streamHandle, System.Security.Cryptography.X509Certificates.X509Certificate2 remoteCertificate, 
            IIdentity remoteIdentity) {
            ConnectionId = connectionId;
            RemoteCertificate = remoteCertificate;
            RemoteIdentity = remoteIdentity;
            this.securityService = securityService;
            this.httpWebClient = httpWebClient;
            this.remoteUri = remoteUri;
            this.clientSessionKey = clientSessionKey;
            this.serverSessionKey = serverSessionKey;
            this.streamHandle = streamHandle;
            // Reads use this stream for the pipe's whole lifetime, and disposing the handle in
            // Dispose is what ends it.
            this.readStream = streamHandle.Stream;
            RemoteHost = remoteUri.Host;
        }
        
        public ConnectionId ConnectionId { get; private set; }
        public IIdentity RemoteIdentity { get; private set; }
        public string RemoteHost { get; private set; }
        public System.Security.Cryptography.X509Certificates.X509Certificate2 RemoteCertificate { get; private set; }

        public async Task WritePacketAsync(byte[] packet, CancellationToken ct) {
            // Encryption runs before entering the throttler, so a throttler slot is held only for
            // the send itself.
            var encryptedPacket = EncryptPacket(packet);
            // throttle write operations, mostly to avoid concurrent writing to one stream
            await writeThrottler.Run(() => SendPacketAsync(encryptedPacket, ct), TaskPriority.Highest);
        }

        public async Task<byte[]> ReadPacketAsync(CancellationToken ct) {
            // Need to throttle the ops hitting the original stream/socket
            var encryptedReply = await readLock.Run(() => readStream.ReadPacketAsync(ct), TaskPriority.Highest);
            // An empty reply is returned unchanged, matching how EncryptPacket passes empty
            // packets through.
            var reply = DecryptPacket(encryptedReply);
            return reply;
        }

        public void CloseWrite() {
            // The 500 ms token both cancels the GET and bounds the blocking Wait.
            using (var closeCts = new CancellationTokenSource(CloseTimeout)) {
                var ct = closeCts.Token;
                try {
                    // Any failure, including the timeout's cancellation, is logged at debug level
                    // and swallowed, so CloseWrite does not throw.
                    httpWebClient.GetAsync(remoteUri, ct).Wait(ct);
                } catch (Exception e) {
                    Log.Debug("Failed to close write channel, {0}", e.Message);
                }
            }
        }

        public void Close() {
            Dispose();
        }

        public void Dispose() {
            // Close also ends up here, and errors from releasing the handle are logged as warnings
            // instead of being propagated.
            try {
                streamHandle.Dispose();
            } catch (Exception e) {
                Log.Warn("Error while disposing {0}, {1}", this, e.Message);
            }
        }

        public override string ToString() {
            return Format.Text("{0}=>{1}:{2}", new object[] { IPAddress.Loopback, remoteUri.Host, remoteUri.Port });
        }

        #region Encryption
        private byte[] EncryptPacket(byte[] packet) {
            // A zero-length packet is sent as-is without encryption, so an empty array stays empty
            // on the wire.
            if (packet.Length == 0) {
                return packet;
            } else {
                return securityService.Encrypt(packet, clientSessionKey);
            }
        }
        private byte[] DecryptPacket(byte[] encryptedPacket) {
            if (encryptedPacket.Length == 0) {
                return encryptedPacket;
            } else {
                return securityService.Decrypt(encryptedPacket, serverSessionKey);
            }
        }
        #endregion

        /// <summary>
        /// The POST's returned bytes are discarded by WritePacketAsync, because replies arrive
        /// through the read stream.
        /// </summary>
        private Task<byte[]> SendPacketAsync(byte[] packet, CancellationToken ct)
            => httpWebClient.PostAsync(remoteUri, packet, ct);
    }
}
