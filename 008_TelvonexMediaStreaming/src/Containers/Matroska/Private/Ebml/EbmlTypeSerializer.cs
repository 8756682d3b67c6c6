using System;
using System.Linq;
using System.Text;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml
{
    /// <summary>
    /// Writes EBML values in their shortest big-endian form.
    /// </summary>
    internal static class EbmlTypeSerializer
    {
        /// <summary>
        /// Data bits that are all ones for each width from 1 to 8; the deserializer treats an exact
        /// match as unknown size.
        /// </summary>
        public static readonly ulong[] VintDataPatterns =
        {
            // For Length descriptor 1
            0x7F,

            // For Length descriptor 2
            0x3FFF,

            // For Length descriptor 3
            0x1F_FFFF,

            // For Length descriptor 4
            0x0FFF_FFFF,

            /*5*/ 0x07_FFFF_FFFF,
            /*6*/ 0x03FF_FFFF_FFFF,
            /*7*/ 0x01_FFFF_FFFF_FFFF,
            /*8*/ 0xFF_FFFF_FFFF_FFFF
        };
        
        /// <summary>
        /// The largest value with 8 bytes, 2^56-1.
        /// </summary>
        private static readonly ulong MaxValueVariableSizedInteger = VintDataPatterns.Last();
        
        private static readonly DateTime EpochTime = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        
        /// <summary>
        /// Ids are written as plain big-endian integers with no descriptor added, since the id
        /// value already holds its own.
        /// </summary>
        public static DataSpan SerializeElementId(EbmlElementId elementId)
        {
            return SerializeUnsignedInteger((ulong)elementId);
        }

        public static DataSpan SerializeVariableSizedInteger(ulong value)
        {
            // The width of Length MUST be constrained such that Length stores an unsigned integer representing a value
            // that's less than or equal to 2^56-2.
            // Source https://tools.ietf.org/html/rfc8794#section-6.3
            if (value > MaxValueVariableSizedInteger)
            {         
                throw new EbmlSerializationMediaException($"{value} exceeds maximum allowed value {MaxValueVariableSizedInteger}");
            }
            
            // Some examples with Length descriptor:
            // ---------------------
            // 255 decimal as binary representation -> 0b11111111
            // 11111111 in VINT representation using width of 2 gives us -> 01_11111111
            //
            // 1024 decimal as binary representation -> 0b00000100_00000000
            // 00000100_00000000 in VINT representation using width of 2 gives us -> 01000100_00000000

            // Get a big endian byte sequence (e.g. [0, 0, 0 , 0, 0, 0 , ..., 255] assuming source input 255 decimal, resulting in a 8 byte sequence.
            var buffer = new byte[sizeof (ulong) ];
            // The value is written to the last bytes of the buffer, so the chosen width is taken
            // from the end.
            BigEndianSerializer.Serialize(value, target: new ByteSequenceWriter(buffer));

            // Find the smallest width whose data pattern can hold the value
            for (var actualWidth = 1; actualWidth <= buffer.Length; actualWidth++)
            {
                // Subtract 1 from the data pattern to get the maxValueByWidth in the particular bytes width (i.e. 01111110 = 126 decimal)
                var maxValueByWidth = VintDataPatterns[actualWidth - 1] - 1;

                // The all-ones pattern itself is kept out, so a value of 127 takes two bytes, not
                // one.
                if (value <= maxValueByWidth)
                {
                    var position = (uint) (buffer.Length - actualWidth);
                    // 128 is the width descriptor in actualWidth 1 as the most significant byte.
                    // Bitwise OR with a bit pattern of actualWidth moved to index - 1 (i.e. the 2:nd most significant byte).
                    buffer[position] |= (byte) (128 >> (actualWidth - 1));
                    // The returned span shares the 8-byte buffer and starts after the unused
                    // leading zeros.
                    return new DataSpan(buffer, position, (uint)actualWidth);
                }
            }

            // Reached only if no width fits, which the range check above rules out.
            throw Asserter.FailException();
        }

        /// <summary>
        /// Always gives 8 bytes, so a size can be rewritten later in place without changing the
        /// width.
        /// </summary>
        public static DataSpan Serialize8ByteVariableSizedUInt64(ulong value)
        {
            if (value > MaxValueVariableSizedInteger)
            {         
                throw new EbmlSerializationMediaException($"{value} exceeds maximum allowed value {MaxValueVariableSizedInteger}");
            }

            // Need 56 bits - not the entire 64 bits to serialize 8 byte integer (i.e. skip first byte)
            
            // Source https://tools.ietf.org/html/rfc8794#section-4
            
            // Serialize the value without length operator (we arrange them manually instead)
            var buffer = new byte[sizeof (ulong)];
            BigEndianSerializer.Serialize(value, target: new ByteSequenceWriter(buffer));

            // First byte is replaced by the length descriptor
            buffer[0] = 0b0000_0001;
            return buffer;
        }

        public static DataSpan SerializeUnsignedInteger(byte value)
        {
            return new byte[]{value};
        }
        
        /// <summary>
        /// Picks the fewest bytes holding the value, e.g. 0x00FF is one byte and 0x0100 two; zero
        /// still gives one byte.
        /// </summary>
        public static DataSpan SerializeUnsignedInteger(ushort value)
        {
            for (uint width = 1; width <= sizeof (ushort); width++)
            {
                // Number of bits reserved to hold the value
                ushort mask = (ushort)(ushort.MaxValue >> (sizeof(ushort) - (int)width) * 8);
                if (value <= mask)
                {
                    var buffer = new byte[sizeof (ushort)];
                    BigEndianSerializer.Serialize(value, target: new ByteSequenceWriter(buffer));
                    return new DataSpan(buffer, (uint)(sizeof(ushort) - width), (uint)width);
                }
            }

            throw Asserter.FailException();
        }
        
        public static DataSpan SerializeUnsignedInteger(uint value)
        {
            for (uint width = 1; width <= sizeof (uint); width++)
            {
                // Number of bits reserved to hold the value
                uint mask = (uint)(uint.MaxValue >> (sizeof(uint) - (int)width) * 8);
                if (value <= mask)
                {
                    var buffer = new byte[sizeof (uint)];
                    BigEndianSerializer.Serialize(value, target: new ByteSequenceWriter(buffer));
                    return new DataSpan(buffer, (uint)(sizeof(uint) - width), (uint)width);
                }
            }

            throw Asserter.FailException();
        }

        public static DataSpan SerializeUnsignedInteger(ulong value)
        {
            for (uint width = 1; width <= sizeof(ulong); width++)
            {
                // Number of bits reserved to hold the value
                ulong mask = (ulong)(ulong.MaxValue >> (sizeof(ulong) - (int)width) * 8);
                if (value <= mask)
                {
                    var uintBuffer = new byte[sizeof (ulong)];
                    BigEndianSerializer.Serialize(value, target: new ByteSequenceWriter(uintBuffer));
                    return new DataSpan(uintBuffer, (uint)(sizeof(ulong) - width), (uint)width);
                }
            }

            throw Asserter.FailException();
        }
        
        /// <summary>
        /// Two's complement bytes in the fewest bytes that keep the sign, so -1 becomes one byte of 0xFF.
        /// </summary>
        public static DataSpan SerializeSignedInteger(long data)
        {
            // Source https://tools.ietf.org/html/rfc8794#section-7.1
            unchecked
            {
                var buffer = new byte[sizeof (long)];
                BigEndianSerializer.Serialize((ulong)data, target: new ByteSequenceWriter(buffer));
                for (uint width = 1; width < sizeof(long); width++)
                {
                    var limit = 1L << ((int)width * 8 - 1);
                    if (data >= -limit && data < limit)
                    {
                        return new DataSpan(data: buffer, index: sizeof(long) - width, length: width);
                    }
                }

                return buffer;
            }
        }

        public static DataSpan SerializeFloat(float value)
        {
            var result = new byte[sizeof (float)];
            BigEndianSerializer.Serialize(value, target: new ByteSequenceWriter(result));
            return result;
        }

        public static DataSpan SerializeFloat(double value)
        {
            var result = new byte[sizeof (double)];
            BigEndianSerializer.Serialize(value, target: new ByteSequenceWriter(result));
            return result;
        }

        public static DataSpan SerializeString(string value)
        {
            return Encoding.ASCII.GetBytes(value);
        }
        
        public static DataSpan SerializeUtf8(string value)
        {
            return Encoding.UTF8.GetBytes(value);
        }
        
        public static DataSpan SerializeDate(DateTime value)
        {
            // The Date element is specified as signed 8 bytes integer, representing nanoseconds since 2001-01-01T00:00:00,000000000 UTC.
            // https://www.matroska.org/technical/basics/index.html
            
            var nanoSeconds = (value - EpochTime).Ticks * 100;
            return SerializeSignedInteger(nanoSeconds);
        }
    }
}
