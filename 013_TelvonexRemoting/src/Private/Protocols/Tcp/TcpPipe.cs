/*
 * Frames byte-array packets over a TCP stream and reassembles them on read. A packet up to 1 MiB
 * goes out as a single frame: a 4-byte length followed by the payload. A larger packet, up to 1
 * GiB, is split into frames that each carry the total size, a packet id and the fragment length.
 * The reader tells the two forms apart by whether the leading size exceeds 1 MiB. Writes and reads
 * are each serialized by a one-slot throttler, and partial packets are kept in a dictionary keyed
 * by id until all their bytes have arrived.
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

namespace Telvonex.Remoting.Private.Protocols.Tcp;

internal class TcpPipe : IPipe, IDisposable
{
    /// <summary>
    /// 1 MiB; a leading size at or below this marks a single-frame packet, and it also bounds every
    /// fragment.
    /// </summary>
    private const int MaxFragmentSize = 1048576;
    /// <summary>
    /// 1 GiB, the largest total packet size accepted when writing or reading.
    /// </summary>
    private const int MaxPacketSize = 1073741824;
    private static readonly int IntSize = 4;
    /// <summary>
    /// Each throttler is built with a limit of 1 and used as a lock. One frame is written, or one
    /// packet read, at a time, so frame bytes from concurrent callers never interleave.
    /// </summary>
    private readonly TaskThrottler readThrottler = new(1);
    private readonly TaskThrottler writeThrottler = new(1);
    private readonly TcpStream tcpStream;

    /// <summary>
    /// Incremented before use, so the first fragmented packet gets id 1, which satisfies the
    /// reader's rule that ids are at least 1.
    /// </summary>
    private int currentPacketId;
    /// <summary>
    /// Partially received fragmented packets keyed by packet id; an entry is removed once its
    /// packet is complete.
    /// </summary>
    private readonly Dictionary<int, Packet> packets = new();

    public TcpPipe(TcpStream tcpStream, PipeId pipeId, IIdentity remoteIdentity, X509Certificate2 remoteCertificate)
    {
        PipeId = pipeId;
        // The session id is the same value as the pipe id.
        SessionId = pipeId;
        RemoteIdentity = remoteIdentity;
        RemoteCertificate = remoteCertificate;
        this.tcpStream = tcpStream;
        RemoteHost = tcpStream.RemoteAddress;
        LocalUri = new Uri($"net.tcp://{tcpStream.LocalEndPoint}");
    }

    public PipeId PipeId { get; private set; }
    public Id SessionId { get; private set; }
    public IIdentity RemoteIdentity { get; private set; }
    public string RemoteHost { get; private set; }
    public X509Certificate2 RemoteCertificate { get; private set; }
    public Uri LocalUri { get; private set; }

    /// <summary>
    /// Sizes outside 0 to 1 GiB throw IOException before anything is written. Example: a
    /// 2,500,000-byte packet exceeds 1,048,576 and is sent as three fragments.
    /// </summary>
    public async Task WritePacketAsync(byte[] packet, CancellationToken ct)
    {
        var packetSize = packet.Length;
        ValidatePacketSize(packetSize);

        if (packetSize <= MaxFragmentSize)
        {
            await WritePacketAsOneFragmentAsync(packet, ct);
        }
        else
        {
            await WritePacketAsMultipleFragmentsAsync(packet, ct);
        }
    }

    public Task WriteErrorPacketAsync(byte[] packet, string description, CancellationToken ct)
    {
        throw new NotSupportedException();
    }

    public async Task<byte[]> ReadPacketAsync(CancellationToken ct)
    {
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

    #region Private

    private Task WritePacketAsOneFragmentAsync(byte[] packet, CancellationToken ct)
    {
        var packetSize = packet.Length;
        return WriteLockAsync(async () =>
        {
            var sizeBuffer = BitConverter.GetBytes(packetSize);
            var headerSize = sizeBuffer.Length + packetSize;
            var buffer = new byte[headerSize];
            sizeBuffer.CopyTo(buffer, 0);
            packet.CopyTo(buffer, sizeBuffer.Length);
            await tcpStream.WriteAsync(buffer, 0, headerSize, ct);
        });
    }

    /// <summary>
    /// The write lock is taken per fragment, not for the whole packet, so frames of other packets
    /// may be written between these fragments; the reader copes by collecting fragments per packet
    /// id. Example: 2,500,000 bytes gives fragments of 1,048,576, 1,048,576 and 402,848 bytes at
    /// offsets 0, 1,048,576 and 2,097,152.
    /// </summary>
    private async Task WritePacketAsMultipleFragmentsAsync(byte[] packet, CancellationToken ct)
    {
        var packetSize = packet.Length;
        var packetId = GetNewPacketId();
        var fragmentOffset = 0;
        do
        {
            var remainingPacketLength = packetSize - fragmentOffset;
            var fragmentSize = Math.Min(remainingPacketLength, MaxFragmentSize);
            await WriteFragmentAsync(packetId, packet, fragmentOffset, fragmentSize, ct);
            fragmentOffset += fragmentSize;
        }
        while (fragmentOffset < packetSize);
    }

    private Task WriteFragmentAsync(int packetId, byte[] packet, int fragmentOffset, int fragmentSize, CancellationToken ct)
    {
        var packetSize = packet.Length;
        return WriteLockAsync(async () =>
        {
            // Every fragment repeats the total packet size first, and because that size is above 1
            // MiB it tells the reader this is a fragment frame. Integers use BitConverter, so the
            // byte order is that of the machine.
            var packetSizeBuffer = BitConverter.GetBytes(packetSize);
            var idBuffer = BitConverter.GetBytes(packetId);
            var lengthBuffer = BitConverter.GetBytes(fragmentSize);
            var headerSize = packetSizeBuffer.Length + idBuffer.Length + lengthBuffer.Length;
            var fullBufferSize = headerSize + fragmentSize;
            var buffer = new byte[fullBufferSize];
            packetSizeBuffer.CopyTo(buffer, 0);
            idBuffer.CopyTo(buffer, packetSizeBuffer.Length);
            lengthBuffer.CopyTo(buffer, packetSizeBuffer.Length + idBuffer.Length);
            Array.Copy(packet, fragmentOffset, buffer, headerSize, fragmentSize);
            await tcpStream.WriteAsync(buffer, 0, fullBufferSize, ct);
        });
    }

    /// <summary>
    /// Loops frame by frame until a whole packet is available. A single frame returns at once. A
    /// fragment is appended to its packet, and the loop continues until that packet's length
    /// reaches its total size. A single-frame packet arriving between fragments is returned first,
    /// leaving the partial packet in the dictionary for a later read.
    /// </summary>
    private async Task<byte[]> ReadNextPacketAsync(CancellationToken ct)
    {
        do
        {
            var packetSize = await ReadIntAsync(ct);
            // End of stream while reading a size yields the shared end-of-stream marker instead of
            // an exception; -1 can serve as the signal because validation would reject it as a
            // size.
            if (packetSize == -1)
            {
                return AsyncStream.EndOfStreamPacket;
            }
            ValidatePacketSize(packetSize);

            if (packetSize <= MaxFragmentSize)
            {
                return await ReadDataAsync(packetSize, ct);
            }

            var packetId = await ReadPacketIdAsync(ct);
            var fragmentSize = await ReadFragmentSizeAsync(ct);
            var fragment = await ReadDataAsync(fragmentSize, ct);
            var packet = GetPacket(packetId, packetSize);
            AddFragmentToPacket(fragment, packet);
            if (packet.Length == packetSize)
            {
                RemovePacket(packetId);
                return packet.Bytes;
            }
        }
        while (true);
    }

    private async Task<int> ReadFragmentSizeAsync(CancellationToken ct)
    {
        var fragmentSize = await ReadIntAsync(ct);
        ValidateFragmentSize(fragmentSize);
        return fragmentSize;
    }

    private async Task<int> ReadPacketIdAsync(CancellationToken ct)
    {
        var packetId = await ReadIntAsync(ct);
        ValidatePacketId(packetId);
        return packetId;
    }

    private async Task<int> ReadIntAsync(CancellationToken ct)
    {
        var buffer = await tcpStream.ReadBlockAsync(IntSize, ct);
        // The end-of-stream marker is recognised by array reference, not by content.
        if (buffer == AsyncStream.EndOfStreamPacket)
        {
            return -1;
        }

        return BitConverter.ToInt32(buffer, 0);
    }

    private static readonly Task<byte[]> EmptyPacketTask = Task.FromResult(new byte[0]);

    private Task<byte[]> ReadDataAsync(int dataSize, CancellationToken ct)
    {
        // A zero-length packet skips the stream read and returns a cached empty array.
        if (dataSize == 0)
        {
            return EmptyPacketTask;
        }

        return tcpStream.ReadBlockAsync(dataSize, ct);
    }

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
                throw new IOException("Inconsistent packet size: " + totalSize + " for packet id: " + packetId);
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
        {
            throw new IOException("Invalid packet id: " + packetId);
        }
    }

    private static void ValidatePacketSize(int packetSize)
    {
        if (packetSize < 0 || packetSize > MaxPacketSize)
        {
            throw new IOException("Invalid packet size: " + packetSize);
        }
    }

    private static void ValidateFragmentSize(int fragmentSize)
    {
        if (fragmentSize < 0 || fragmentSize > MaxFragmentSize)
        {
            throw new IOException("Invalid fragment size: " + fragmentSize);
        }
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

    private class Packet
    {
        private int offset;
        private byte[] bytes;

        public Packet(int totalSize)
        {
            TotalSize = totalSize;
            bytes = Array.Empty<byte>();
            offset = 0;
        }

        public int TotalSize { get; }

        public byte[] Bytes => bytes;

        public int Length => offset;

        /// <summary>
        /// Example with TotalSize 2,500,000: fragments of 1,048,576, 1,048,576 and 402,848 grow the
        /// buffer to 1,048,576, then 2,097,152, then min(2,500,000, 4,194,304) = 2,500,000, so the
        /// buffer ends exactly at the total size.
        /// </summary>
        public void AddFragment(byte[] fragment)
        {
            // Rejects a fragment that would run past the declared total, which also keeps the copy
            // below within the buffer.
            if (fragment.Length > TotalSize - offset)
            {
                throw new IOException("Fragment exceeds packet size: " + TotalSize);
            }

            var required = offset + fragment.Length;
            if (required > bytes.Length)
            {
                // Doubling is done in long so a buffer near 1 GiB cannot overflow int. Capping at
                // TotalSize keeps the final array exactly as long as the packet, which lets Bytes
                // be returned as is.
                var newSize = (int)Math.Min(TotalSize, Math.Max(required, (long)bytes.Length * 2));
                Array.Resize(ref bytes, newSize);
            }

            fragment.CopyTo(bytes, offset);
            offset += fragment.Length;
        }
    }

    #endregion
}
