/*
 * Decodes EBML values, either pulling bytes through a ProvideDataSpan callback or from a DataSpan
 * already read. DeserializeVInt reads one byte, finds the total width from its leading zero bits,
 * requests the remaining bytes and folds them big-endian; element IDs keep the marker bit, while
 * sizes have it cleared and become null when they match the unknown-size pattern. The other public
 * methods decode payloads: unsigned and signed integers, floats, ASCII and UTF-8 text, and dates.
 */
using System;
using System.Text;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Ebml
{
    internal static class EbmlTypeDeserializer
    {
        private static readonly DateTime EpochTime = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static EbmlElementIdDeserializationResult DeserializeElementId(ProvideDataSpan dataProvider)
        {
            EbmlDeserializationResult deserializationResult = DeserializeVInt(dataProvider, VIntType.ElementId);

            return new EbmlElementIdDeserializationResult((EbmlElementId)deserializationResult.Result, deserializationResult.BytesRead);
        }

        public static EbmlUInt64DeserializationResult DeserializeVariableSizeUnsignedInteger(ProvideDataSpan dataProvider)
        {
            EbmlDeserializationResult deserializationResult = DeserializeVInt(dataProvider, VIntType.UnsignedInteger);

            ulong? result = null;

            // A size equal to the VintDataPatterns entry for its width means unknown and yields
            // null. Example: byte 0xFF clears to 0x7F, the first entry, so the result is null.
            if (deserializationResult.Result != EbmlTypeSerializer.VintDataPatterns[deserializationResult.BytesRead - 1])
                result = deserializationResult.Result;

            return new EbmlUInt64DeserializationResult(result, deserializationResult.BytesRead);
        }

        public static ulong DeserializeUnsignedInteger(DataSpan data) => ToUInt64(data);

        /// <summary>
        /// The bytes are sign-extended from their width, which matches how SerializeSignedInteger
        /// writes negatives: a 1-byte 0xFF gives -1.
        /// </summary>
        public static long DeserializeSignedInteger(DataSpan data) =>
            data.Length is > 0 and < 8
                ? (long)(DeserializeUnsignedInteger(data) << (64 - (int)data.Length * 8)) >> (64 - (int)data.Length * 8)
                : (long)DeserializeUnsignedInteger(data);

        public static double DeserializeFloat(DataSpan data)
        {
            switch (data.Length)
            {
                case 0:
                    return 0;
                case 4:
                    return BigEndianDeserializer.DeserializeSingle(new ByteSequenceReader(data.ToByteArraySpan()));
                case 8:
                    return BigEndianDeserializer.DeserializeDouble(new ByteSequenceReader(data.ToByteArraySpan()));
                default:
                    throw new EbmlSerializationException($"Unexpected data size ({data.Length}) when parsing float element.");
            }
        }

        public static string DeserializeString(DataSpan data) => DeserializeText(Encoding.ASCII, data);

        public static string DeserializeUtf8(DataSpan data) => DeserializeText(Encoding.UTF8, data);

        public static DateTime DeserializeDate(DataSpan data)
        {
            // The value counts nanoseconds from EpochTime; dividing by 100 gives ticks, truncating
            // toward zero.
            long nanoSecondsSinceYear2001 = DeserializeSignedInteger(data);

            long ticksSinceYear2001 = nanoSecondsSinceYear2001 / 100;

            return EpochTime.Add(new TimeSpan(ticksSinceYear2001));
        }

        /// <remarks>
        /// See: <a href="https://matroska.org/technical/specs/index.html#EBML_ex">EBML Specification - Binary representation</a>
        /// </remarks>
        private static EbmlDeserializationResult DeserializeVInt(ProvideDataSpan dataProvider, VIntType vIntType)
        {
            DataSpan lengthIdentifier = dataProvider(1);

            byte firstByteOfPart = lengthIdentifier[0];

            // Checked before GetMarkerPosition, so this byte returns as a one-byte ID with nothing
            // more read.
            if (firstByteOfPart == EbmlConstants.InvalidEbmlIdentifier && vIntType == VIntType.ElementId)
            {
                return new EbmlDeserializationResult(firstByteOfPart, 1);
            }

            uint markerPosition = GetMarkerPosition(firstByteOfPart);

            if (vIntType == VIntType.UnsignedInteger)
            {
                // Remove length bits.
                firstByteOfPart = GetByteWithBitSetToZero(firstByteOfPart, markerPosition);
            }

            // The marker position is the total width in bytes. Example: first byte 0x40 has its
            // marker at position 2, so one more byte is read.
            var bytesToRead = markerPosition - 1;

            var remainingBytes = new DataSpan();

            if (bytesToRead > 0)
            {
                remainingBytes = dataProvider(bytesToRead);
            }

            // The width is at most 8 bytes, so folding them into a ulong cannot overflow.
            var result = ToUInt64(new DataSpan(new DataSpan[] { new [] {firstByteOfPart}, remainingBytes }));

            return new EbmlDeserializationResult(result, markerPosition);
        }

        private static ulong ToUInt64(DataSpan allBytes)
        {
            ulong result = 0;

            foreach (byte data in allBytes)
            {
                result <<= 8;
                // Each byte pushes earlier ones up 8 bits, so the first byte ends most
                // significant; an empty span gives 0.
                result |= data;
            }

            return result;
        }

        private static byte GetByteWithBitSetToZero(byte source, uint position)
        {
            // The mask starts at the top bit, moves right to the marker and is inverted to clear
            // only that bit; position 2 gives 0x40, inverted 0xBF.
            int mask = 0x80;

            mask >>= (int)(position - 1);
            mask ^= 0xFF;

            return (byte)(source & mask);
        }

        private static uint GetMarkerPosition(byte firstByteOfPart)
        {
            // A zero byte has no marker bit, so its width cannot be found.
            if (firstByteOfPart == 0)
                throw new MediaException("Variable size integers with width larger than 8 are supported by Matroska format");

            const byte firstBit = 1 << 7;

            var position = 1U;

            // Counts from the top bit to the first set bit; a nonzero byte stops the loop by
            // position 8.
            for (byte mask = firstBit; (firstByteOfPart & mask) != mask; mask >>= 1)
            {
                position++;
            }

            return position;
        }

        /// <summary>
        /// Parses text into string,
        /// as specified by: <a href="https://matroska.org/technical/specs/index.html#data-types">EBML Specification - Data Types</a>
        /// </summary>
        /// <remarks>
        /// All Strings and UTF-8 Strings MUST be serialized without a leading or trailing <NUL>,
        /// although EBML readers MUST ignore a leading and/or trailing <NUL> in Strings and UTF-8 Strings.
        /// </remarks>
        private static string DeserializeText(Encoding encoding, DataSpan data)
        {
            // Trim drops every leading and trailing NUL, not only one.
            return encoding.GetString(data.ToByteArray()).Trim('\0');
        }

        private enum VIntType
        {
            ElementId,
            UnsignedInteger
        }
    }
}
