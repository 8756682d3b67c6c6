/*
 * Frames packets over a TcpStream. A packet of at most 1 MiB goes out as one frame: a 4-byte
 * length followed by the data. Larger packets, up to 1 GiB, are split into fragments, each framed
 * as total length, packet id and fragment length, 4 bytes apiece, followed by the fragment bytes.
 * Each frame is assembled into one buffer and written inside the write throttler, while a whole
 * ReadNextPacketAsync runs inside the read throttler. The reader tells the frame kinds apart by
 * the leading length and collects fragments by packet id until a packet is complete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;

namespace Telvonex.Remoting.Connection.Protocols.Tcp
{
    internal class TcpPipe : IPipe, IDisposable
    {
        /// <summary>
        /// A packet of exactly MaxFragmentSize, 1,048,576 bytes, still goes as one unfragmented
        /// frame; only longer ones are split.
        /// </summary>
        private const int MaxFragmentSize = 1024 * 1024;
        private const int MaxPacketSize = 1024 * 1024 * 1024;

        private static readonly int IntSize = 4;
        /// <summary>
        /// A single completed task holding a zero-length array, returned for zero-length data so
        /// that no stream read is made.
        /// </summary>
        private static readonly Task<byte[]> EmptyPacketTask = Task.FromResult(new byte[0]);

        private readonly TcpStream tcpStream;
        /// <summary>
        /// Incremented through Interlocked before use, so the first fragmented packet gets id 1,
        /// which matches the lower bound in ValidatePacketId.
        /// </summary>
        private int currentPacketId;

        private readonly TaskThrottler readThrottler = new TaskThrottler(1);
        private readonly TaskThrottler writeThrottler = new TaskThrottler(1);

        /// <summary>
        /// Holds fragmented packets that are only partly received, keyed by id; an entry is removed
        /// once its packet is complete.
        /// </summary>
        private readonly Dictionary<int, Packet> packets = new Dictionary<int, Packet>();

        public TcpPipe(TcpStream tcpStream, PipeId pipeId, IIdentity remoteIdentity, X509Certificate2 remoteCertificate)
        {
            PipeId = pipeId;
            SessionId = pipeId;
            RemoteIdentity = remoteIdentity;
            RemoteCertificate = remoteCertificate;
            this.tcpStream = tcpStream;
            RemoteHost = tcpStream.RemoteAddress;
            LocalUri = new Uri("net.tcp://" + tcpStream.LocalEndPoint);
        }

        public PipeId PipeId { get; private set; }

        public Id SessionId { get; private set; }

        public IIdentity RemoteIdentity { get; private set; }

        public string RemoteHost { get; private set; }

        public X509Certificate2 RemoteCertificate { get; private set; }

        public Uri LocalUri { get; private set; }

        /// <summary>
        /// The size is checked before anything is written, so a packet above 1 GiB throws
        /// IOException without touching the stream.
        /// </summary>
        public async Task WritePacketAsync(byte[] packet, CancellationToken ct)
        {
            var packetSize = packet.Length;
            ValidatePacketSize(packetSize);

            if (packetSize <= MaxFragmentSize)
                await WritePacketAsOneFragmentAsync(packet, ct);
            else
                await WritePacketAsMultipleFragmentsAsync(packet, ct);
        }

        public Task WriteErrorPacketAsync(byte[] packet, string description, CancellationToken ct)
        {
            throw new NotSupportedException();
        }

        public async Task<byte[]> ReadPacketAsync(CancellationToken ct)
        {
            // The read throttler wraps the whole loop, so a read that receives an incomplete
            // fragment keeps reading frames until some packet is complete.
            return await ReadLockAsync(() => ReadNextPacketAsync(ct));
        }

        public void CloseWrite()
        {
            tcpStream.CloseWrite();
        }

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            try
            {
                tcpStream.Dispose();
            }
            catch (Exception e)
            {
                Log.Warn("Failed to dispose {0}, {1}", this, e);
            }
        }

        public override string ToString()
        {
            return tcpStream.ToString();
        }

        private Task WritePacketAsOneFragmentAsync(byte[] packet, CancellationToken ct)
        {
            var packetSize = packet.Length;

            // The length prefix and the data go into one buffer, so the frame is passed to the
            // stream as a single write under the lock. Example: a 10-byte packet becomes a 14-byte
            // buffer.
            return WriteLockAsync(async () =>
            {
                var packetSizeBytes = BitConverter.GetBytes(packetSize);
                var buffer = new byte[packetSizeBytes.Length + packetSize];
                packetSizeBytes.CopyTo(buffer, 0);
                packet.CopyTo(buffer, packetSizeBytes.Length);
                await tcpStream.WriteAsync(buffer, 0, buffer.Length, ct);
            });
        }

        /// <summary>
        /// Each fragment takes the write lock separately, so frames of other packets can be written
        /// between fragments; the reader's per-id dictionary handles that. Example: 2,621,440 bytes
        /// go out as fragments of 1,048,576, 1,048,576 and 524,288 bytes, all with the same id and
        /// total size.
        /// </summary>
        private async Task WritePacketAsMultipleFragmentsAsync(byte[] packet, CancellationToken ct)
        {
            var packetSize = packet.Length;
            var packetId = GetNewPacketId();
            var fragmentOffset = 0;

            do
            {
                var remainingSize = packetSize - fragmentOffset;
                var fragmentSize = Math.Min(remainingSize, MaxFragmentSize);
                await WriteFragmentAsync(packetId, packet, fragmentOffset, fragmentSize, ct);
                fragmentOffset += fragmentSize;
            } while (fragmentOffset < packetSize);
        }

        private Task WriteFragmentAsync(int packetId, byte[] packet, int fragmentOffset, int fragmentSize, CancellationToken ct)
        {
            var packetSize = packet.Length;

            return WriteLockAsync(async () =>
            {
                var sizeSize = IntSize; //packetSize
                var idSize = IntSize; //packetId
                var fragSize = IntSize; // fragmentsize

                var sizeBytes = BitConverter.GetBytes(packetSize);
                var idBytes = BitConverter.GetBytes(packetId);
                var fragBytes = BitConverter.GetBytes(fragmentSize);

                // The header is 12 bytes: total packet size at offset 0, packet id at offset 4 and
                // fragment size at offset 8. The fragment data starts at offset 12.
                var headerSize = sizeSize + idSize + fragSize;

                var buffer = new byte[headerSize + fragmentSize];
                sizeBytes.CopyTo(buffer, 0);
                idBytes.CopyTo(buffer, sizeSize);
                fragBytes.CopyTo(buffer, sizeSize + idSize);

                Array.Copy(packet, fragmentOffset, buffer, headerSize, fragmentSize);

                await tcpStream.WriteAsync(buffer, 0, headerSize + fragmentSize, ct);
            });
        }

        /// <summary>
        /// The first int is either a whole packet's length or, when it is above MaxFragmentSize,
        /// the total length of a fragmented packet. An unfragmented packet is returned at once,
        /// even while fragments of other packets are pending. A fragment that does not complete its
        /// packet sends the loop on to the next frame.
        /// </summary>
        private async Task<byte[]> ReadNextPacketAsync(CancellationToken ct)
        {
            while (true)
            {
                var packetSize = await ReadIntAsync(ct);

                // End of stream before a frame starts is reported with the shared
                // EndOfStreamPacket marker, not an exception.
                if (packetSize == -1)
                    return AsyncStream.EndOfStreamPacket;

                ValidatePacketSize(packetSize);

                if (packetSize <= MaxFragmentSize)
                    return await ReadDataAsync(packetSize, ct);

                var packetId = await ReadPacketIdAsync(ct);
                var fragmentSize = await ReadFragmentSizeAsync(ct);

                var fragment = await ReadDataAsync(fragmentSize, ct);
                // The first fragment of an id creates the entry; later fragments must repeat the
                // same total size, or IOException is thrown.
                var packet = GetPacket(packetId, packetSize);
                AddFragmentToPacket(fragment, packet);

                // Completion is judged by the number of bytes received, and AddFragment has
                // already refused any fragment that would go past the total.
                if (packet.Length == packetSize)
                {
                    RemovePacket(packetId);
                    return packet.Bytes;
                }
            }
        }

        private async Task<int> ReadFragmentSizeAsync(CancellationToken ct)
        {
            var value = await ReadIntAsync(ct);
            ValidateFragmentSize(value);
            return value;
        }

        private async Task<int> ReadPacketIdAsync(CancellationToken ct)
        {
            var value = await ReadIntAsync(ct);
            ValidatePacketId(value);
            return value;
        }

        /// <summary>
        /// Returns -1 when the stream ends; the marker is recognised by reference comparison with
        /// AsyncStream.EndOfStreamPacket.
        /// </summary>
        private async Task<int> ReadIntAsync(CancellationToken ct)
        {
            var bytes = await tcpStream.ReadBlockAsync(IntSize, ct);

            if (bytes == AsyncStream.EndOfStreamPacket)
                return -1;

            return BitConverter.ToInt32(bytes, 0);
        }

        private Task<byte[]> ReadDataAsync(int dataSize, CancellationToken ct)
        {
            if (dataSize == 0)
                return EmptyPacketTask;

            return tcpStream.ReadBlockAsync(dataSize, ct);
        }

        /// <summary>
        /// Lookup and insertion happen under one lock on the dictionary, so two callers asking for
        /// a new id get the same Packet.
        /// </summary>
        private Packet GetPacket(int packetId, int totalSize)
        {
            lock (packets)
            {
                if (!packets.TryGetValue(packetId, out var packet))
                {
                    packet = new Packet(totalSize);
                    packets[packetId] = packet;
                }
                else if (packet.TotalSize != totalSize)
                {
                    throw new IOException("Invalid packet size: " + totalSize + " for packet id: " + packetId);
                }

                return packet;
            }
        }

        private static void AddFragmentToPacket(byte[] fragment, Packet packet)
        {
            lock (packet)
            {
                packet.AddFragment(fragment);
            }
        }

        private void RemovePacket(int packetId)
        {
            lock (packets)
            {
                packets.Remove(packetId);
            }
        }

        private static void ValidatePacketId(int packetId)
        {
            if (packetId < 1)
                throw new IOException("Invalid packet id: " + packetId);
        }

        /// <summary>
        /// Valid sizes run from 0 to MaxPacketSize (1,073,741,824 bytes), both ends included.
        /// </summary>
        private static void ValidatePacketSize(int packetSize)
        {
            if (packetSize < 0 || packetSize > MaxPacketSize)
                throw new IOException("Invalid packet size: " + packetSize);
        }

        private static void ValidateFragmentSize(int fragmentSize)
        {
            if (fragmentSize < 0 || fragmentSize > MaxFragmentSize)
                throw new IOException("Invalid fragment size: " + fragmentSize);
        }

        private int GetNewPacketId()
        {
            return Interlocked.Increment(ref currentPacketId);
        }

        private Task WriteLockAsync(Func<Task> function)
        {
            return writeThrottler.Run(function);
        }

        private Task<TResult> ReadLockAsync<TResult>(Func<Task<TResult>> function)
        {
            return readThrottler.Run(function);
        }

        /// <summary>
        /// Keeps fragments in arrival order; offset counts the bytes received and never exceeds
        /// TotalSize.
        /// </summary>
        private class Packet
        {
            private readonly List<byte[]> fragments = new List<byte[]>();
            private int offset;

            public Packet(int totalSize)
            {
                TotalSize = totalSize;
                offset = 0;
            }

            public int TotalSize { get; private set; }
            public int Length => offset;

            /// <summary>
            /// Concatenates the fragments into a new array of the bytes received so far;
            /// ReadNextPacketAsync reads it only once Length equals TotalSize.
            /// </summary>
            public byte[] Bytes
            {
                get
                {
                    var bytes = new byte[offset];
                    var position = 0;
                    foreach (var fragment in fragments)
                    {
                        fragment.CopyTo(bytes, position);
                        position += fragment.Length;
                    }

                    return bytes;
                }
            }

            public void AddFragment(byte[] fragment)
            {
                // Example: with a TotalSize of 3,000,000 and 2,097,152 bytes received, 902,848
                // bytes remain, so a 1,048,576-byte fragment throws.
                if (fragment.Length > TotalSize - offset)
                    throw new IOException("Fragment exceeds packet size: " + TotalSize);

                fragments.Add(fragment);
                offset += fragment.Length;
            }
        }
    }
}
