/*
 * Carries packets between this client and an HTTP server. Each outgoing packet goes out as its own
 * POST through a reusable web client. Incoming packets are read one at a time from a long-lived
 * response stream that was opened before the pipe was built. Outgoing packets are encrypted with
 * the client session key and incoming ones decrypted with the server session key; a null key, as
 * in the HTTPS setup of HttpClientService, lets packets pass unchanged. Writes and reads have
 * separate one-at-a-time guards, so a read can overlap a write, but two writes or two reads
 * cannot.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Common.Net.Http;
using Telvonex.Remoting.Connection.Common.Security;
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Protocols.Http
{
    internal class HttpClientPipe : IPipe
    {
        private readonly ISecurityService securityService;
        private readonly IWebClientService webClientService;
        private readonly RemoteUri remoteUri;
        private readonly SessionKey clientSessionKey;
        private readonly SessionKey serverSessionKey;
        private readonly AsyncStream readStream;
        /// <summary>
        /// Serializes sends so that only one POST is in flight at a time.
        /// </summary>
        private readonly AsyncLock writeLock = new AsyncLock();
        /// <summary>
        /// Lets one ReadPacketAsync at a time use the shared stream, so concurrent callers take
        /// whole packets one after another.
        /// </summary>
        private readonly TaskThrottler readLock = new TaskThrottler(1);
        private readonly WebStreamHandle streamHandle;
        /// <summary>
        /// Not readonly because a failed send swaps in a fresh client; see WritePacketAsync.
        /// </summary>
        private WebClient postWebClient;

        public HttpClientPipe(ISecurityService securityService, IWebClientService webClientService, RemoteUri remoteUri, PipeId pipeId, SessionKey clientSessionKey, SessionKey serverSessionKey, WebStreamHandle streamHandle, X509Certificate2 remoteCertificate, IIdentity remoteIdentity)
        {
            LocalUri = RemoteUri.None;
            PipeId = pipeId;
            // The session is identified by the pipe id itself.
            SessionId = pipeId;
            RemoteCertificate = remoteCertificate;
            RemoteIdentity = remoteIdentity;

            this.securityService = securityService;
            this.webClientService = webClientService;
            this.remoteUri = remoteUri;
            this.clientSessionKey = clientSessionKey;
            this.serverSessionKey = serverSessionKey;
            this.streamHandle = streamHandle;
            this.readStream = streamHandle.Stream;
            RemoteHost = remoteUri.Host;
            // Made up front for POSTs; reads use the stream and CloseWrite uses the service
            // directly.
            postWebClient = webClientService.CreateWebClient(remoteUri);
        }

        private static readonly TimeSpan CloseTimeout = TimeSpan.FromMilliseconds(500);
        public PipeId PipeId { get; private set; }
        public Id SessionId { get; private set; }
        public IIdentity RemoteIdentity { get; private set; }
        public string RemoteHost { get; private set; }
        public X509Certificate2 RemoteCertificate { get; private set; }
        public Uri LocalUri { get; private set; }

        public async Task WritePacketAsync(byte[] packet, CancellationToken ct)
        {
            // Encryption runs before the lock is taken, so only the network send is serialized.
            byte[] encryptedPacket = EncryptPacket(packet);

            // Waiting for the lock ignores ct. Cancellation is checked once the lock is held, so a
            // caller canceled while queued gets OperationCanceledException and nothing is sent.
            using (await writeLock.LockAsync(CancellationToken.None))
            {
                ct.ThrowIfCancellationRequested();
                try
                {
                    await SendPacketAsync(encryptedPacket, ct);
                }
                catch (Exception)
                {
                    //getting pissed off when the client holds a hannibal web client, recreate it on send error
                    WebClient newWebClient = webClientService.CreateWebClient(remoteUri);
                    // The swap is atomic, and SendPacketAsync reads the field on each call, so the
                    // next write uses the new client; the caller still receives the original
                    // exception.
                    Interlocked.Exchange(ref postWebClient, newWebClient);
                    throw;
                }
            }
        }

        /// <summary>
        /// The description is dropped; an error packet goes out like any other packet.
        /// </summary>
        public Task WriteErrorPacketAsync(byte[] packet, string description, CancellationToken ct)
        {
            return WritePacketAsync(packet, ct);
        }

        public async Task<byte[]> ReadPacketAsync(CancellationToken ct)
        {
            byte[] encryptedPacket = await readLock.Run(() => readStream.ReadPacketAsync(ct));
            return DecryptPacket(encryptedPacket);
        }

        public void CloseWrite()
        {
            // The close request is bounded by CloseTimeout (500 ms).
            using (var cts = new CancellationTokenSource(CloseTimeout))
            {
                CancellationToken ct = cts.Token;
                try
                {
                    // Blocks the caller until the GET to the pipe URI ends or the token fires; a
                    // timeout or failure is only logged at debug level and never thrown.
                    webClientService.GetAsync(remoteUri, ct).Wait(ct);
                }
                catch (Exception e)
                {
                    Log.Debug("Failed to close write channel, {0}", e.Message);
                }
            }
        }

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Only the read stream handle is released here; errors are logged, not thrown.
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
            // The local side is shown as the loopback address, since LocalUri is RemoteUri.None
            // for this pipe.
            return Format.Text("{0}=>{1}:{2}", IPAddress.Loopback, remoteUri.Host, remoteUri.Port);
        }

        private byte[] EncryptPacket(byte[] packet)
        {
            if (packet.Length == 0 || clientSessionKey == null)    //if packet is empty - no need to encrypt,  clientSessionKey is not known for authentication processing
            {
                return packet;
            }

            return securityService.Encrypt(packet, clientSessionKey);
        }

        private byte[] DecryptPacket(byte[] encryptedPacket)
        {
            if (encryptedPacket.Length == 0 || serverSessionKey == null)    //if packet is empty - no need to decrypt,  serverSessionKey is not known for authentication processing
            {
                return encryptedPacket;
            }

            return securityService.Decrypt(encryptedPacket, serverSessionKey);
        }

        private Task<byte[]> SendPacketAsync(byte[] packet, CancellationToken ct)
        {
            // Reads postWebClient at call time, so a client swapped in after a failed write is
            // used from the next send on.
            return webClientService.PostAsync(postWebClient, remoteUri, packet, ct);
        }
    }
}
