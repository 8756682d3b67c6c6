/*
 * Carries packets in both directions for one server-side HTTP connection. Outgoing packets are
 * encrypted with the server session key, then written and flushed to the write stream through a
 * write throttler. Incoming bytes are pushed in through ReceivedData and decrypted with the client
 * session key. They are then matched first-in first-out to pending ReadPacketAsync calls.
 * Whichever side arrives first waits in queuedPackets or queuedReaders, both guarded by syncRoot.
 * Dispose ends the pipe: it fails waiting readers, drops queued packets and completes the closed
 * signal the caller supplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Common.Net;
using Telvonex.Remoting.Private.Common.Security;
using Telvonex.Remoting.Private.Connections;

namespace Telvonex.Remoting.Private.Protocols.Http.ServerSide
{
    internal class HttpServerPipe : IPipe
    {
        private readonly ISecurityService securityService;
        private readonly SessionKey clientSessionKey;
        private readonly SessionKey serverSessionKey;
        private readonly AsyncStream writeStream;
        private readonly Uri localUri;
        private readonly IPEndPoint remotEndPoint;
        private readonly TaskCompletionSource<bool> pipeClosedTcs;
        /// <summary>
        /// Created with maxParallel of one; every WritePacketAsync passes its write and flush
        /// through it.
        /// </summary>
        private readonly TaskThrottler writeLock = new TaskThrottler(maxParallel: 1);
        private readonly object syncRoot = new object();
        /// <summary>
        /// Live readers and queued packets never coexist: a packet is queued only when no live
        /// reader waits, and a reader only when no packet is queued or its token is already
        /// cancelled, so only cancelled readers can sit beside queued packets.
        /// </summary>
        private readonly Queue<byte[]> queuedPackets = new Queue<byte[]>();
        private readonly Queue<TaskCompletionSource<byte[]>> queuedReaders = new Queue<TaskCompletionSource<byte[]>>();
        /// <summary>
        /// Set by Dispose. After that, ReceivedData drops packets and new reads fail with
        /// ChannelTerminatedException.
        /// </summary>
        private bool isDisposed;

        public HttpServerPipe(ISecurityService securityService,
                              ConnectionId connectionId,
                              IIdentity remoteIdentity,
                              X509Certificate2 remoteCertificate,
                              SessionKey clientSessionKey,
                              SessionKey serverSessionKey,
                              AsyncStream writeStream,
                              Uri localUri,
                              IPEndPoint remotEndPoint,
                              TaskCompletionSource<bool> pipeClosedTcs)
        {
            this.securityService = securityService;
            this.ConnectionId = connectionId;
            this.RemoteIdentity = remoteIdentity;
            this.RemoteCertificate = remoteCertificate;
            this.clientSessionKey = clientSessionKey;
            this.serverSessionKey = serverSessionKey;
            this.writeStream = writeStream;
            this.localUri = localUri;
            this.remotEndPoint = remotEndPoint;
            this.pipeClosedTcs = pipeClosedTcs;
            // Only the address is kept here; the port stays in remotEndPoint, which ToString uses.
            this.RemoteHost = remotEndPoint.Address.ToString();
        }

        public ConnectionId ConnectionId { get; private set; }

        public IIdentity RemoteIdentity { get; private set; }

        public string RemoteHost { get; private set; }

        public X509Certificate2 RemoteCertificate { get; private set; }

        public async Task WritePacketAsync(byte[] packet, CancellationToken ct)
        {
            // Encryption runs before entering the throttler, so concurrent callers can encrypt at
            // the same time and only the stream work goes through writeLock.
            var encryptedPacket = EncryptPacket(packet);
            await WriteLockAsync(async () =>
            {
                await SendPacketAsync(encryptedPacket, ct);
            });
        }

        public async Task<byte[]> ReadPacketAsync(CancellationToken ct)
        {
            byte[] packet = await ReadDataAsync(ct);
            return packet;
        }

        public void ReceivedData(byte[] encryptedPacket)
        {
            // Decryption happens before the lock is taken, so an exception from Decrypt reaches
            // the caller and leaves both queues untouched.
            byte[] packet = DecryptPacket(encryptedPacket);
            TaskCompletionSource<byte[]> readerTcs = null;

            lock (syncRoot)
            {
                if (isDisposed)
                    return;

                // Readers whose task has already completed, as a cancelled read has, are discarded
                // here so that a packet is never handed to a read nobody awaits.
                while (queuedReaders.Any())
                {
                    readerTcs = queuedReaders.Dequeue();
                    if (readerTcs.Task.IsCompleted)
                    {
                        readerTcs = null;
                        continue;
                    }
                    break;
                }

                // With no live reader the packet waits for the next ReadPacketAsync; packets
                // arriving back to back queue in arrival order.
                if (readerTcs == null)
                    queuedPackets.Enqueue(packet);
            }

            // This is done outside the lock because TrySetResult can run the reader's continuation
            // inline, and that continuation would otherwise execute while syncRoot is held.
            readerTcs?.TrySetResult(packet);
        }

        public void CloseWrite()
        {
            // Its not a secondary duplex pipe... no need!
            return;
        }

        public void Close() => Dispose();

        public void Dispose()
        {
            try
            {
                lock (syncRoot)
                {
                    isDisposed = true;
                    foreach (var tcs in queuedReaders)
                    {
                        // Readers are faulted on the thread pool so their continuations do not run
                        // under syncRoot; a reader already cancelled ignores the exception.
                        Task.Run(() => tcs.TrySetException(new ChannelTerminatedException()));
                    }
                    queuedReaders.Clear();
                    queuedPackets.Clear();
                }

                Log.Debug("Close");
            }
            catch (Exception e)
            {
                Log.Warn("Error while disposing {0}, {1}", this, e.Message);
            }
            // This sits outside the try so the closed signal is set even if cleanup or logging
            // throws. A second Dispose only finds empty queues, and TrySetResult has no further
            // effect.
            pipeClosedTcs.TrySetResult(true);
        }

        public override string ToString() => Format.Text("{0}:{1}<={2}", localUri.Host, localUri.Port, remotEndPoint);

        private byte[] EncryptPacket(byte[] packet)
        {
            // Empty packets skip encryption and are written as zero bytes.
            if (packet.Length == 0)
                return packet;
            
            var encryptedPacket = securityService.Encrypt(packet, serverSessionKey);
            return encryptedPacket;
        }

        private byte[] DecryptPacket(byte[] encryptedPacket)
        {
            // A zero-length packet skips decryption and reaches readers as an empty array.
            if (encryptedPacket.Length == 0)
                return encryptedPacket;
            
            var decryptedPacket = securityService.Decrypt(encryptedPacket, clientSessionKey);
            return decryptedPacket;
        }

        private Task<byte[]> ReadDataAsync(CancellationToken ct)
        {
            var readerTcs = new TaskCompletionSource<byte[]>();
            byte[] packet = null;
            lock (syncRoot)
            {
                if (isDisposed)
                {
                    readerTcs.TrySetException(new ChannelTerminatedException());
                    return readerTcs.Task;
                }

                // A token that is already cancelled sends the call down the reader path even when
                // packets are queued, so the packet stays queued for a later read.
                if (queuedPackets.Any() && !ct.IsCancellationRequested)
                    packet = queuedPackets.Dequeue();
                else
                    queuedReaders.Enqueue(readerTcs);
            }

            if (packet != null)
                readerTcs.TrySetResult(packet);

            // Cancelling the token completes this task; ReceivedData then skips it as already
            // completed. Registered after a dequeued packet is set, so a cancel cannot lose it.
            readerTcs.TrySetCanceledFrom(ct);

            return readerTcs.Task;
        }

        private async Task SendPacketAsync(byte[] packet, CancellationToken ct)
        {
            // Each packet is flushed before the throttler admits the next write.
            await writeStream.WritePacketAsync(packet, ct);
            await writeStream.FlushAsync(ct);
        }

        private Task WriteLockAsync(Func<Task> function) => writeLock.Run(function);
    }
}
