/*
 * Converts a Matroska SimpleBlock between its object form and its EBML bytes. Serialize writes the
 * block body as a variable-size track number, a big-endian 16-bit timecode and one flags byte,
 * followed by the payload, and wraps it in an element with the SimpleBlock ID. Deserialize reads
 * those fields from a provider that hands out the requested number of bytes in order, rejects
 * laced blocks, and takes the rest of the declared length as payload. Both directions use the same
 * flag bits: 0x80 key frame, 0x08 invisible, 0x01 discardable.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class SimpleBlockElement
    {
        public SimpleBlockElement(
            uint trackNumber, 
            short timeCode, 
            bool isKeyFrame,
            bool isInvisible,
            bool isDiscardable,
            DataSpan data)
        {
            this.TrackNumber = trackNumber;
            this.TimeCode = timeCode;
            this.IsKeyFrame = isKeyFrame;
            this.IsInvisible = isInvisible;
            this.IsDiscardable = isDiscardable;
            this.Data = data;
        }

        public uint TrackNumber { get; }
        public short TimeCode { get; }
        public bool IsKeyFrame { get; }
        public bool IsInvisible { get; }
        public bool IsDiscardable { get; }
        public DataSpan Data { get; }

        public DataSpan Serialize()
        {
            List<DataSpan> dataList = new List<DataSpan>
            {
                EbmlTypeSerializer.SerializeVariableSizedInteger(this.TrackNumber)
            };

            // Bytes 0 and 1 hold the timecode in big-endian order. Byte 2 is filled below with the
            // flags and leaves the two lacing bits (0x06) zero, so written blocks are never laced.
            Byte[] remainingHeader = new byte[3];
            BigEndianSerializer.Serialize(this.TimeCode, new ByteSequenceWriter(remainingHeader));

            remainingHeader[2] = (byte)(
                (this.IsKeyFrame ? 0b_1000_0000 : 0) |
                (this.IsInvisible ? 0b_0000_1000 : 0) |
                (this.IsDiscardable ? 0b_0000_0001 : 0));

            dataList.Add(remainingHeader);
            dataList.Add(Data);

            return EbmlElementSerializer.SerializeElement(EbmlElementId.SimpleBlockElement, new DataSpan(dataList));
        }

        public static SimpleBlockElement Deserialize(ProvideDataSpan dataProvider, ulong dataLength)
        {
            EbmlUInt64DeserializationResult deserializationResult = EbmlTypeDeserializer.DeserializeVariableSizeUnsignedInteger(dataProvider);
            if (!deserializationResult.Value.HasValue)
            {
                throw new GeneralMediaException("Invalid track number.");
            }

            uint trackNumber = (uint)deserializationResult.Value;

            // Each dataProvider call consumes the next bytes, so the fields must be read in this
            // order: track number, timecode, flags.
            short timeCode = BigEndianDeserializer.DeserializeInt16(new Serialization.ByteSequenceReader(dataProvider(2).ToByteArraySpan()));

            byte remainingHeader = dataProvider(1)[0];
            bool isKeyFrame = HasBitSet(remainingHeader, 0);
            bool isInvisible = HasBitSet(remainingHeader, 4);

            Lacing lacing = GetLacing(remainingHeader);
            if (lacing != Lacing.None)
            {
                throw new GeneralMediaException($"Matroska lacing {lacing} is not supported by this implementation.");
            }

            bool isDiscardable = HasBitSet(remainingHeader, 7);

            // This header size is counted against the element's content length. For a one-byte
            // track number it is 1 + 2 + 1 = 4, which leaves 96 payload bytes when dataLength is
            // 100.
            uint bytesRead = deserializationResult.BytesRead + 2/* TIME CODE */ + 1/* MISC. DATA */;
            if (dataLength < bytesRead)
            {
                throw new GeneralMediaException("Invalid simple block length.");
            }

            DataSpan data = dataProvider(dataLength - bytesRead);

            return new SimpleBlockElement(
                trackNumber: trackNumber,
                timeCode: timeCode,
                isKeyFrame: isKeyFrame,
                isInvisible: isInvisible,
                isDiscardable: isDiscardable,
                data: data);
        }

        /// <summary>
        /// Takes bit index 5 (mask 0x04) as the high bit and index 6 (mask 0x02) as the low bit, so
        /// a flags byte of 0x04 gives 2 and 0x06 gives 3.
        /// </summary>
        private static Lacing GetLacing(byte remainingHeader)
        {
            byte flag1 = Convert.ToByte(HasBitSet(remainingHeader, 5));
            byte flag2 = Convert.ToByte(HasBitSet(remainingHeader, 6));

            return (Lacing)((flag1 << 1) | flag2);
        }

        /// <summary>
        /// Bits are numbered from the most significant end: index 0 tests 0x80 and index 7 tests
        /// 0x01.
        /// </summary>
        private static bool HasBitSet(byte byteToTest, uint zeroIndexedBitNum)
        {
            Parameter.Requires(zeroIndexedBitNum < 8);

            byte mask = (byte)(0b_1000_0000 >> (int)zeroIndexedBitNum);
            return (byteToTest & mask) == mask;
        }
    }
}
