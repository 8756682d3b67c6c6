using System;
using System.Text;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml
{
    /// <summary>
    /// Reads the binary EBML building blocks back into values; the inverse of EbmlTypeSerializer.
    /// </summary>
    internal static class EbmlTypeDeserializer
    {
        /// <summary>
        /// The id keeps its length descriptor bits, so the returned id matches the serialized
        /// bytes, e.g. 0xD7 stays 0xD7.
        /// </summary>
        public static EbmlElementIdDeserializationResult DeserializeElementId(ProvideDataSpan dataProvider)
        {
            var result = DeserializeVInt(dataProvider, VIntType.ElementId);
            return new EbmlElementIdDeserializationResult((EbmlElementId)result.Result, result.BytesRead);
        }

        /// <summary>
        /// Reads an element size; a size whose data bits are all ones for its width comes back as
        /// null, meaning unknown length.
        /// </summary>
        public static EbmlUInt64DeserializationResult DeserializeVariableSizeUnsignedInteger(ProvideDataSpan dataProvider)
        {
            var result = DeserializeVInt(dataProvider, VIntType.UnsignedInteger);
            
            // If the value is equal to the Unknown Size Descriptor for that length, then the length of the element is unknown.
            // Source https://tools.ietf.org/html/rfc8794#section-6.2
            ulong? value = result.Result == EbmlTypeSerializer.VintDataPatterns[result.BytesRead - 1] ? null : result.Result;
            // BytesRead is the full width including the descriptor byte, so callers can advance
            // past the size field.
            return new EbmlUInt64DeserializationResult(value, result.BytesRead);
        }

        /// <summary>
        /// Big-endian bytes of any length up to 8; an empty span gives 0.
        /// </summary>
        public static ulong DeserializeUnsignedInteger(DataSpan data)
        {
            return ToUInt64(data);
        }

        /// <summary>
        /// The bytes are sign-extended from their width: a 1-byte 0xFF gives -1, not 255.
        /// </summary>
        public static long DeserializeSignedInteger(DataSpan data)
        {
            // Source https://tools.ietf.org/html/rfc8794#section-7.1
            unchecked
            {
                var value = DeserializeUnsignedInteger(data);
                var bits = (int) data.Length * 8;
                if (bits > 0 && bits < 64 && ((value >> (bits - 1)) & 1) == 1)
                {
                    value |= ulong.MaxValue << bits;
                }
                return (long) value;
            }
        }

        /// <summary>
        /// Only 0, 4 or 8 bytes are accepted; an empty float element reads as 0.
        /// </summary>
        public static double DeserializeFloat(DataSpan data)
        {
            return data.Length switch
            {
                0 => default,
                4 => BigEndianDeserializer.DeserializeSingle(new ByteSequenceReader(data.ToByteArraySpan())),
                8 => BigEndianDeserializer.DeserializeDouble(new ByteSequenceReader(data.ToByteArraySpan())),
                _ => throw new EbmlSerializationMediaException($"Unexpected data size ({data.Length}) when parsing float element.")
            };
        }

        public static string DeserializeString(DataSpan data)
        {
            return DeserializeText(Encoding.ASCII, data);
        }

        public static string DeserializeUtf8(DataSpan data)
        {
            return DeserializeText(Encoding.UTF8, data);
        }
        
        /// <summary>
        /// Ticks are 100 ns units, so nanoseconds divided by 100 give ticks, e.g. 1 000 000 000 ns
        /// becomes 10 000 000 ticks, one second.
        /// </summary>
        public static DateTime DeserializeDate(DataSpan data)
        {
            var microSeconds = DeserializeSignedInteger(data) / 100;
            
            // The Date element is specified as signed 8 bytes integer, representing nanoseconds since 2001-01-01T00:00:00,000000000 UTC.
            // https://www.matroska.org/technical/basics/index.html
            var timeSpan = new TimeSpan(microSeconds);
            // A value out of the DateTime range makes Add throw.
            return EpochTime.Add(timeSpan);
        }

        private enum VIntType
        {
            /// <summary>
            /// Variable length integer dedicated to element ids - marker bit is kept.
            /// </summary>
            ElementId,
            
            /// <summary>
            /// Variable length integer dedicated to unsigned values - marker bit is cleared.
            /// </summary>
            UnsignedInteger
        }
        
        /// <summary>
        /// Reads the first byte, then fetches as many more bytes as its marker bit position calls
        /// for; the provider is always called with 1 first.
        /// </summary>
        private static EbmlDeserializationResult DeserializeVInt(ProvideDataSpan dataProvider, VIntType vIntType)
        {
            var data = dataProvider.Invoke(1);
            
            // The provider must return at least one byte here.
            var firstByte = data[0];

            // The width of Length MUST be constrained such that Length stores an unsigned integer representing a value
            // that's less than or equal to 2^56-2.
            // Source https://tools.ietf.org/html/rfc8794#section-6.3
            /*
              Length Descriptor | Octet Length | Maximum Representable Value
              1xxx xxxx                1                    0x7E
              01xx xxxx xxxx xxxx      2                  0x3FFE
              001x xxxx xxxx xxxx...   3                0x1FFFFE
              0001 xxxx xxxx xxxx...   4                0x0FFFFFFE
              0000 1xxx xxxx xxxx...   5              0x07FFFFFFFE
              0000 01xx xxxx xxxx...   6              0x03FFFFFFFFFE
              0000 001x xxxx xxxx...   7              0x01FFFFFFFFFFFE
            */

            // Special case for an element id read as a single byte
            if (firstByte == 10 && vIntType == VIntType.ElementId)
            {
                return new EbmlDeserializationResult(firstByte, 1);
            }
            
            // Example:
            // ElementId TrackNumber: 0xD7
            // Serialized as is: first byte 0b11010111
            // ElementId FlagDefault: 0x88
            // Serialized as         first byte 0b10001000
            // If we deserialize it as a variable sized unsigned integer, the roles of the leading bits are reversed.
            // Therefore, we occlude the length descriptor prefix before calculating the corresponding value.
            
            var markerPosition = GetMarkerPosition(firstByte);

            // Only sizes clear the marker bit; ids keep it, so the same bytes give different
            // values per type.
            if (vIntType == VIntType.UnsignedInteger)
            {
                firstByte = GetByteWithBitSetToZero(firstByte, markerPosition);
            }
            
            DataSpan remainingOctets = default;
            // A width of 1 needs no further read.
            if (markerPosition > 1)
            {
                remainingOctets = dataProvider.Invoke(markerPosition - 1);
            }

            var combined = new DataSpan( new[]{(DataSpan) new[]{firstByte}, remainingOctets });
            // The width read is the marker position, from 1 to 8.
            return new EbmlDeserializationResult(ToUInt64(combined), markerPosition);
        }
        
        /// <summary>
        /// Each byte shifts the total left by 8, so more than 8 bytes would drop the leading ones.
        /// </summary>
        private static ulong ToUInt64(DataSpan allBytes)
        {
            ulong value = 0;
            foreach (var next in allBytes)
            {
                value <<= 8;
                // ReSharper disable once UnaryOperatorOnIntegralType
                value |= next;
            }

            return value;
        }

        /// <summary>
        /// Position is 1-based from the most significant bit, e.g. position 2 gives mask
        /// 0b10111111.
        /// </summary>
        private static byte GetByteWithBitSetToZero(byte source, uint position)
        {
            // Start 0b10000000
            var mask = 128;
            // Shift to the correct position in the byte
            mask >>= (int) position - 1;
            // Flip bits 0b00010000 -> 0b11101111
            mask ^= 255; // Exclusive OR
            // AND mask
            return (byte) (source & mask);
        }
        
        /// <summary>
        /// Returns the 1-based index of the first set bit, e.g. 0b00010000 gives 4; it ends because
        /// a zero byte is rejected first.
        /// </summary>
        private static uint GetMarkerPosition(byte firstByteOfPart)
        {
            // Variable length integers with width larger than 8 are an intermediate stage at best,
            // (i.e. reflecting a partial implementation or a document authoring error).
            // https://www.matroska.org/technical/basics/index.html

            if (firstByteOfPart == 0)
            {
                throw new GeneralMediaException("Variable size integers with width larger than 8 are supported by Matroska format");
            }
            
            byte markerBit = 128;
            uint markerPosition = 0;
            for (;;)
            {
                markerPosition++;
                var isMarkerBit = (markerBit & firstByteOfPart) == markerBit;
                markerBit >>= 1;
                if (isMarkerBit)
                {
                    return markerPosition;
                }
            }
        }

        /// <summary>
        /// Must match the epoch in EbmlTypeSerializer or dates would shift on a round trip.
        /// </summary>
        private static readonly DateTime EpochTime = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        
        /// <summary>
        /// Trailing and leading NUL characters are trimmed, so the text itself cannot keep NULs at
        /// either end.
        /// </summary>
        private static string DeserializeText(Encoding encoding, DataSpan data)
        {
            var decoded = encoding.GetString(data.ToByteArray());
            
            // String padded with 0x00 to fill element size
            return decoded.Trim('\0');
        }
    }
    
    internal class EbmlUInt64DeserializationResult
    {
        public EbmlUInt64DeserializationResult(ulong? value, uint bytesRead)
        {
            Value = value;
            BytesRead = bytesRead;
        }
        
        public ulong? Value { get; }
        public uint BytesRead { get; }
    }
}
