/*
 * Encodes values into EBML byte forms, each returned as a DataSpan. Sizes use the marked
 * variable-width form, in the shortest width or always in 8 bytes; IDs and unsigned integers take
 * the fewest big-endian bytes that hold them, signed integers the shortest two's-complement form,
 * and floats, text and dates direct encodings. VintDataPatterns is shared with
 * EbmlTypeDeserializer, which tests decoded sizes against it.
 */
using System;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Ebml
{
    // See: https://matroska.org/technical/specs/index.html
    internal static class EbmlTypeSerializer
    {
        /// <summary>
        /// Entry n-1 belongs to an n-byte size: the writer treats it as an exclusive upper bound
        /// and the reader treats an exact match as unknown size.
        /// </summary>
        public static readonly ulong[] VintDataPatterns = new ulong[]
        {
            0x007F,
            0x3FFF,
            0x1FFFFF,
            0x0FFFFFFF,
            0x07FFFFFFFFL,
            0x03FFFFFFFFFFL,
            0x01FFFFFFFFFFFFL,
            0x00FFFFFFFFFFFFFFL
        };

        private static readonly ulong MaxValueVariableSizedInteger = VintDataPatterns.Last();
        private static readonly DateTime EpochTime = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DataSpan SerializeElementId(EbmlElementId elementId)
        {
            // The enum value is written raw in its fewest bytes, so the marker bits in the ID
            // value are kept.
            return SerializeUnsignedInteger((ulong)elementId);
        }

        public static DataSpan SerializeVariableSizedInteger(ulong value)
        {
            if (value > MaxValueVariableSizedInteger)
                throw new EbmlSerializationException($"{value} exceeds maximum allowed value {MaxValueVariableSizedInteger}");

            byte[] data = new byte[8];

            BigEndianSerializer.Serialize(value, new ByteSequenceWriter(data));

            // Takes the first width whose entry exceeds the value; a value equal to an entry moves
            // to the next width, so the output never reads back as unknown.
            for (int index = 1; index <= 8; index++)
            {
                ulong maxValue = VintDataPatterns[index - 1];

                if (value > maxValue - 1)
                {
                    continue;
                }

                uint startOffset = (uint) (8 - index);

                // The marker bit goes into the first kept byte, whose bits above the value are
                // zero since the value is below the entry. Example: 5 gives index 1, offset 7 and
                // the single byte 0x85.
                data[startOffset] |= (byte)(0x80 >> (index - 1));

                return new DataSpan(data, startOffset, (uint)index);
            }

            throw Asserter.FailException();
        }

        public static DataSpan Serialize8ByteVariableSizedUInt64(ulong value)
        {
            if (value > MaxValueVariableSizedInteger)
                throw new EbmlSerializationException($"{value} exceeds maximum allowed value {MaxValueVariableSizedInteger}");

            byte[] data = new byte[8];
            BigEndianSerializer.Serialize(value, new ByteSequenceWriter(data));

            // The range check leaves the top byte zero, so setting it to 0x01 marks an 8-byte
            // width without losing data.
            data[0] = 0x01;

            return data;
        }

        public static DataSpan SerializeUnsignedInteger(byte value)
        {
            return new byte[] { value };
        }

        public static DataSpan SerializeUnsignedInteger(ushort value)
        {
            for (uint size = 1; size <= 2; size++)
            {
                const int ushortNumberOfBytes = sizeof(ushort);

                // Multiplication binds tighter than the shift, so size 1 gives a limit of 0xFF and
                // size 2 the full range; 0x1234 therefore keeps both bytes and zero keeps one.
                ushort maxValue = (ushort)(UInt16.MaxValue >> (ushortNumberOfBytes - (int) size) * 8);

                if (value > maxValue)
                {
                    continue;
                }

                byte[] data = new byte[ushortNumberOfBytes];

                BigEndianSerializer.Serialize(value, new ByteSequenceWriter(data));

                return new DataSpan(data, 2 - size, size);
            }

            throw Asserter.FailException();
        }

        public static DataSpan SerializeUnsignedInteger(uint value)
        {
            for (uint size = 1; size <= 4; size++)
            {
                const uint uintNumberOfBytes = sizeof(uint);

                uint maxValue = uint.MaxValue >> ((int)uintNumberOfBytes - (int) size) * 8;

                if (value > maxValue)
                    continue;

                byte[] data = new byte[uintNumberOfBytes];

                BigEndianSerializer.Serialize(value, new ByteSequenceWriter(data));

                return new DataSpan(data, uintNumberOfBytes - size, size);
            }

            throw Asserter.FailException();
        }

        public static DataSpan SerializeUnsignedInteger(ulong value)
        {
            for (uint size = 1; size <= 8; size++)
            {
                const uint ulongNumberOfBytes = sizeof(ulong);

                ulong maxValue = ulong.MaxValue >> ((int)ulongNumberOfBytes - (int) size) * 8;

                if (value > maxValue)
                    continue;

                byte[] data = new byte[ulongNumberOfBytes];

                BigEndianSerializer.Serialize(value, new ByteSequenceWriter(data));

                return new DataSpan(data, ulongNumberOfBytes - size, size);
            }

            throw Asserter.FailException();
        }

        /// <summary>
        /// Shortest big-endian two's-complement form whose top bit matches the sign.
        /// </summary>
        public static DataSpan SerializeSignedInteger(long data)
        {
            byte[] bytes = new byte[8];

            BigEndianSerializer.Serialize((ulong) data, new ByteSequenceWriter(bytes));

            for (uint size = 1; size <= 8; size++)
            {
                int shift = 64 - (int) size * 8;

                // Shifting left then arithmetically right sign-extends from size bytes, and the
                // value fits when it comes back unchanged. Example: 128 returns as -128 at size 1,
                // so two bytes 0x00 0x80 are written.
                if (((data << shift) >> shift) != data)
                    continue;

                return new DataSpan(bytes, 8 - size, size);
            }

            throw Asserter.FailException();
        }

        public static DataSpan SerializeFloat(float value)
        {
            const int bytes = sizeof(float);

            byte[] data = new byte[bytes];

            BigEndianSerializer.Serialize(value, new ByteSequenceWriter(data));

            // Floats keep their full 4 or 8 bytes, the non-empty widths DeserializeFloat accepts.
            return data;
        }

        public static DataSpan SerializeFloat(double value)
        {
            const int bytes = sizeof(double);

            byte[] data = new byte[bytes];

            BigEndianSerializer.Serialize(value, new ByteSequenceWriter(data));

            return data;
        }

        public static DataSpan SerializeString(string value)
        {
            // Characters outside ASCII are replaced by the encoder's fallback, so such text does
            // not read back unchanged.
            return System.Text.Encoding.ASCII.GetBytes(value);
        }

        public static DataSpan SerializeUtf8(string value)
        {
            return System.Text.Encoding.UTF8.GetBytes(value);
        }

        /// <summary>
        /// Ticks are 100 ns, so multiplying by 100 gives nanoseconds since EpochTime. DateTime
        /// subtraction ignores Kind, so a local time is taken as if it were UTC. Times before the
        /// epoch are negative.
        /// </summary>
        public static DataSpan SerializeDate(DateTime value)
        {
            TimeSpan ticksSinceYear2001 = value - EpochTime;
            long units = ticksSinceYear2001.Ticks * 100;

            return SerializeSignedInteger(units);
        }
    }
}
