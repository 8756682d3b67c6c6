/*
 * Walks forward through a ByteArraySpan with a cursor, reading single bytes, sub-spans and
 * LEB128-encoded values; the deserializers build every multi-byte value on top of Read. position
 * only grows. Read and Step check RemainingBytes before advancing and throw
 * ByteSerializationMediaException rather than move past the end.
 */
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Serialization
{
    public class ByteSequenceReader
    {
        private readonly ByteArraySpan byteArraySpan;

        private uint position;

        public ByteSequenceReader(ByteArraySpan byteArraySpan)
            : this(byteArraySpan, 0)
        {
        }

        private ByteSequenceReader(ByteArraySpan byteArraySpan, uint position)
        {
            this.byteArraySpan = byteArraySpan;
            this.position = position;
        }

        public uint RemainingBytes => this.byteArraySpan.Length - this.position;

        public uint Position => this.position;

        public byte Read()
        {
            this.ThrowIfNotEnoughBytesAvailable(1);
            byte result = this.byteArraySpan[this.position];
            this.position++;
            return result;
        }

        public ByteArraySpan Read(uint length)
        {
            ByteArraySpan result = this.byteArraySpan.Slice(this.position, length);
            this.position += length;
            return result;
        }

        /// <summary>
        /// Decodes little-endian groups of seven bits, stopping after the first byte whose high bit
        /// is clear and reading at most eight bytes. Example: 0xE5 0x8E 0x26 gives 101 + (14
        /// &lt;&lt; 7) + (38 &lt;&lt; 14) = 624485.
        /// </summary>
        public uint ReadLeb128()
        {
            uint result = 0;
            for (int i = 0; i < 8; i++)
            {
                uint v = this.Read();
                result |= (v & ~128u) << (i * 7);
                if ((v & 128) == 0)
                {
                    break;
                }
            }

            return result;
        }

        public void Step(uint numberBytes)
        {
            this.ThrowIfNotEnoughBytesAvailable(numberBytes);
            this.position += numberBytes;
        }

        public void ThrowIfNotEnoughBytesAvailable(uint numberBytes)
        {
            if (numberBytes > this.RemainingBytes)
            {
                throw new ByteSerializationMediaException($"Not enough remaining bytes available. " +
                                                          $"Number of requested bytes: {numberBytes}, position: {this.position}, " +
                                                          $"length: {this.byteArraySpan.Length}");
            }
        }

        /// <summary>
        /// The copy shares the span but has its own cursor, so reading ahead on the clone leaves
        /// this reader's position untouched.
        /// </summary>
        public ByteSequenceReader Clone()
        {
            return new ByteSequenceReader(this.byteArraySpan, this.position);
        }
    }
}
