/*
 * Turns one server-side HTTP request and response into a pipe. The request handler pushes incoming
 * packets in through ReceivedData, and two queues under syncRoot pair them with readers: a packet
 * goes to the oldest pending reader, or waits until a reader arrives. Outgoing packets are written
 * to the response stream one at a time, and the first write to finish or fail completes
 * pipeClosedTcs. Dispose fails all waiting readers and drops queued packets; after it,
 * ReceivedData is ignored and reads fail with ChannelTerminatedException.
 */
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Connection.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Protocols.Http
{
    /// <summary>
    /// Pipe may be used for ASP.Network Handler.
    /// User manages writing data by returning task from request (Writes to write stream proxies to web response).
    /// Reading is managed mannually by calling ReceivedData
    /// </summary>
    internal class HttpServerMobilePipe : IPipe, IHttpServerPipe
    {
        private readonly TaskThrottler writeLock = new TaskThrottler(1);
        private readonly AsyncStream writeStream;
        private readonly IPEndPoint remotEndPoint;
        /// <summary>
        /// Completed by the first write, write failure or Dispose; later attempts have no effect.
        /// </summary>
        private readonly TaskCompletionSource<bool> pipeClosedTcs;
        private readonly HttpListenerResponse webResponse;
        private readonly object syncRoot = new object();
        private readonly Queue<byte[]> queuedPackets = new Queue<byte[]>();
        /// <summary>
        /// Pending readers in arrival order. Readers canceled while waiting stay here until
        /// ReceivedData skips them or Dispose clears them.
        /// </summary>
        private readonly Queue<TaskCompletionSource<byte[]>> queuedReaders = new Queue<TaskCompletionSource<byte[]>>();
        private bool isDisposed;

        public HttpServerMobilePipe(PipeId pipeId, IIdentity remoteIdentity, X509Certificate2 remoteCertificate, AsyncStream writeStream, Uri localUri, IPEndPoint remotEndPoint, TaskCompletionSource<bool> pipeClosedTcs, HttpListenerResponse webResponse)
        {
            PipeId = pipeId;
            // Unlike the client pipe, no session id is set.
            SessionId = Id.None;
            RemoteIdentity = remoteIdentity;
            RemoteCertificate = remoteCertificate;
            LocalUri = localUri;
            this.writeStream = writeStream;
            this.remotEndPoint = remotEndPoint;
            this.pipeClosedTcs = pipeClosedTcs;
            this.webResponse = webResponse;
            RemoteHost = remotEndPoint.Address.ToString();
        }

        public PipeId PipeId { get; private set; }
        public Id SessionId { get; private set; }
        public IIdentity RemoteIdentity { get; private set; }
        public string RemoteHost { get; private set; }
        public X509Certificate2 RemoteCertificate { get; private set; }
        public Uri LocalUri { get; private set; }

        public async Task WritePacketAsync(byte[] packet, CancellationToken ct)
        {
            try
            {
                await WriteLockAsync(() => SendDataAsync(packet, ct));
                // Success completes pipeClosedTcs with true. A failure is stored in it instead and
                // not rethrown, so callers of WritePacketAsync never see the error.
                pipeClosedTcs.TrySetResult(true);
            }
            catch (Exception e)
            {
                pipeClosedTcs.TrySetException(e);
            }
        }

        public Task WriteErrorPacketAsync(byte[] packet, string description, CancellationToken ct)
        {
            // Status and description are set before the body is written, because an
            // HttpListenerResponse sends its headers ahead of the first body bytes.
            webResponse.StatusCode = 400;
            webResponse.StatusDescription = description;

            return WritePacketAsync(packet, ct);
        }

        public async Task<byte[]> ReadPacketAsync(CancellationToken ct)
        {
            return await ReadDataAsync(ct);
        }

        public void ReceivedData(byte[] packet)
        {
            TaskCompletionSource<byte[]> tcs = null;

            lock (syncRoot)
            {
                if (isDisposed)
                {
                    return;
                }

                // Readers already completed, for example by cancellation, are dropped until a
                // pending one is found.
                while (queuedReaders.Any())
                {
                    tcs = queuedReaders.Dequeue();
                    if (!tcs.Task.IsCompleted)
                    {
                        break;
                    }
                    tcs = null;
                }


                // With no pending reader, the packet waits for the next ReadPacketAsync.
                if (tcs == null)
                {
                    queuedPackets.Enqueue(packet);
                }
            }

            // Completed outside the lock, so reader continuations that run inline do not run while
            // syncRoot is held.
            tcs?.TrySetResult(packet);
        }

        /// <summary>
        /// Writing has no separate end on this pipe.
        /// </summary>
        public void CloseWrite()
        {
        }

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            try
            {
                lock (syncRoot)
                {
                    isDisposed = true;
                    foreach (var tcs in queuedReaders)
                    {
                        // Each reader is failed on the thread pool, so its continuations do not
                        // run under syncRoot.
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

            // Runs even if the cleanup above threw, so anything waiting on the pipe is released.
            pipeClosedTcs.TrySetResult(true);
        }

        public override string ToString()
        {
            return Format.Text("{0}:{1}<={2}", LocalUri.Host, LocalUri.Port, remotEndPoint);
        }

        private Task<byte[]> ReadDataAsync(CancellationToken ct)
        {
            var readTcs = new TaskCompletionSource<byte[]>();

            byte[] nextPacket = null;
            lock (syncRoot)
            {
                if (isDisposed)
                {
                    readTcs.TrySetException(new ChannelTerminatedException());
                    return readTcs.Task;
                }

                // A canceled token never takes a queued packet; the reader is queued and canceled
                // below, which leaves the packet for the next reader.
                if (queuedPackets.Any() && !ct.IsCancellationRequested)
                {
                    nextPacket = queuedPackets.Dequeue();
                }
                else
                {
                    queuedReaders.Enqueue(readTcs);
                }
            }

            if (nextPacket != null)
            {
                readTcs.TrySetResult(nextPacket);
            }

            // A reader already given a packet above keeps it, since a TaskCompletionSource
            // completes only once.
            readTcs.TrySetCanceledFrom(ct);

            return readTcs.Task;
        }

        private async Task SendDataAsync(byte[] packet, CancellationToken ct)
        {
            await writeStream.WriteAsync(packet, 0, packet.Length, ct);
            await writeStream.FlushAsync(ct);
        }

        private Task WriteLockAsync(Func<Task> function)
        {
            return writeLock.Run(function);
        }
    }
}
