/*
 * Frames byte packets on a wrapped stream. WritePacketAsync prefixes the length and flushes.
 * ReadPacketAsync reads the four size bytes and then the body, both through ReadBlockAsync. The
 * wrapped stream is the only state, and disposing this object disposes it, so the wrapper owns it.
 * The other Stream members pass straight through, and seeking is refused.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// Packets over a stream: each packet is its length (4 bytes, as BitConverter writes an int)
    /// followed by its bytes. A stream that ends cleanly before a packet gives EndOfStreamPacket,
    /// which callers compare by reference. It is itself a stream over the one it wraps.
    /// </summary>
    public class AsyncStream : Stream
    {
        /// <summary>
        /// An empty array compared by reference, so a real zero-length packet, which is a new
        /// array, can't be mistaken for the end of the stream.
        /// </summary>
        public static readonly byte[] EndOfStreamPacket = new byte[0];

        private const int SizeLength = 4;

        public AsyncStream(Stream stream)
        {
            Stream = stream;
        }

        protected Stream Stream { get; set; }

        public async Task<byte[]> ReadPacketAsync(CancellationToken ct)
        {
            var sizeBytes = await ReadBlockAsync(SizeLength, ct).ConfigureAwait(false);
            if (sizeBytes == EndOfStreamPacket)
            {
                return EndOfStreamPacket;
            }

            // The size uses the machine's byte order, as BitConverter does when WritePacketAsync
            // writes it.
            var size = BitConverter.ToInt32(sizeBytes, 0);
            if (size < 0)
            {
                throw new InvalidDataException("Invalid packet size " + size);
            }

            if (size == 0)
            {
                return new byte[0];
            }

            var packet = await ReadBlockAsync(size, ct).ConfigureAwait(false);
            // The size was already read, so an end here means a cut packet rather than a clean
            // end, and it throws.
            if (packet == EndOfStreamPacket)
            {
                throw new EndOfStreamException("Stream ended inside a packet");
            }

            return packet;
        }

        public async Task WritePacketAsync(byte[] packet, CancellationToken ct)
        {
            // One buffer holds the size and the body so they go out in a single write; a 3-byte
            // packet becomes 7 bytes, the first four holding 3.
            var buffer = new byte[SizeLength + packet.Length];
            BitConverter.GetBytes(packet.Length).CopyTo(buffer, 0);
            packet.CopyTo(buffer, SizeLength);
            await WriteAsync(buffer, 0, buffer.Length, ct).ConfigureAwait(false);
            // Flushing sends the packet at once instead of leaving it in a buffer of the wrapped
            // stream.
            await FlushAsync(ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Exactly <paramref name="count"/> bytes, or EndOfStreamPacket when the stream ends before
        /// the first of them; an end inside the block throws.
        /// </summary>
        public async Task<byte[]> ReadBlockAsync(int count, CancellationToken ct)
        {
            // With count zero the loop never runs and a new empty array comes back, not
            // EndOfStreamPacket.
            var buffer = new byte[count];
            var read = 0;
            while (read < count)
            {
                // ReadAsync may return fewer bytes than asked, so the loop keeps reading into the
                // rest of the buffer until count bytes have arrived.
                var n = await Stream.ReadAsync(buffer, read, count - read, ct).ConfigureAwait(false);
                if (n == 0)
                {
                    if (read == 0)
                    {
                        return EndOfStreamPacket;
                    }

                    throw new EndOfStreamException("Stream ended inside a block");
                }

                read += n;
            }

            return buffer;
        }

        public override bool CanRead => Stream.CanRead;

        /// <summary>
        /// Length, Position, Seek and SetLength all throw, in line with CanSeek being false.
        /// </summary>
        public override bool CanSeek => false;

        public override bool CanWrite => Stream.CanWrite;

        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override int Read(byte[] buffer, int offset, int count) => Stream.Read(buffer, offset, count);

        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct) => Stream.ReadAsync(buffer, offset, count, ct);

        public override void Write(byte[] buffer, int offset, int count) => Stream.Write(buffer, offset, count);

        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken ct) => Stream.WriteAsync(buffer, offset, count, ct);

        public override void Flush() => Stream.Flush();

        public override Task FlushAsync(CancellationToken ct) => Stream.FlushAsync(ct);

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Stream.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
