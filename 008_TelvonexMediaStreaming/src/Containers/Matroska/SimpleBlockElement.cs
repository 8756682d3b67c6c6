/*
 * Encodes and decodes a Matroska SimpleBlock: a variable-size track number, a 16-bit big-endian
 * relative timecode, a flags byte and the frame data. Serialize builds these parts in that order
 * and wraps them in a SimpleBlock element. Deserialize reads them back from a data provider,
 * rejects laced blocks and takes the rest of dataLength as the frame. HasBitSet counts flag bits
 * from the most significant bit, so index 0 is 0x80 and index 7 is 0x01.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    using System.Collections.Generic;

    using Ebml;

    using Serialization;

    using static Core.Contracts.Parameter;

    internal class SimpleBlockElement : EbmlElement
    {
        public SimpleBlockElement(
            uint trackNumber,
            ushort timeCode,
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

        public ushort TimeCode { get; }

        public bool IsKeyFrame { get; }

        public bool IsInvisible { get; }

        public bool IsDiscardable { get; }

        public DataSpan Data { get; }

        public DataSpan Serialize()
        {
            var spans = new List<DataSpan>()
                            {
                                EbmlTypeSerializer.SerializeVariableSizedInteger(this.TrackNumber)
                            };

            // Three bytes: the first two receive the big-endian timecode and the third holds the
            // flags.
            var timeCodeBytes = new byte[sizeof(ushort) + sizeof(byte)];
            BigEndianSerializer.Serialize(this.TimeCode, new ByteSequenceWriter(timeCodeBytes));
            // Key frame sets 0x80, invisible sets 0x08 and discardable sets 0x01, so a key frame
            // that is also discardable gives 0x81. The lacing bits 0x06 stay zero, so blocks are
            // always written without lacing.
            timeCodeBytes[2] = (byte)((this.IsKeyFrame ? 0b1000_0000 : 0)
                                      | (this.IsInvisible ? 0b0000_1000 : 0)
                                      | (this.IsDiscardable ? 0b0000_0001 : 0));
            spans.Add(timeCodeBytes);

            spans.Add(this.Data);

            return SerializeElement((EbmlElementId)MatroskaElementId.SimpleBlock, new DataSpan(spans));
        }

        /// <summary>
        /// dataLength is the whole block content, header included, and the provider must be
        /// positioned at the start of that content.
        /// </summary>
        public static SimpleBlockElement Deserialize(ProvideDataSpan dataProvider, ulong dataLength)
        {
            var trackNumberResult = EbmlTypeDeserializer.DeserializeVariableSizeUnsignedInteger(dataProvider);
            // A variable-size integer that yields no value is treated as an invalid track number.
            if (!trackNumberResult.Value.HasValue)
            {
                throw new MediaException("Invalid track number.");
            }

            var trackNumber = (uint)trackNumberResult.Value.Value;

            var timeCode = BigEndianDeserializer.DeserializeUInt16(
                new ByteSequenceReader(dataProvider(sizeof(ushort)).ToByteArraySpan()));

            // The flags byte is split by index, matching the masks used by Serialize: 0 is key
            // frame, 4 is invisible, 5 and 6 are lacing, and 7 is discardable.
            var remainingHeader = dataProvider(sizeof(byte))[0];
            var isKeyFrame = HasBitSet(remainingHeader, 0);
            var isInvisible = HasBitSet(remainingHeader, 4);
            var lacing = GetLacing(remainingHeader);
            var isDiscardable = HasBitSet(remainingHeader, 7);

            if (lacing != Lacing.None)
            {
                throw new MediaException("Matroska lacing {0} is not supported by this implementation.", lacing);
            }

            // With a one-byte track number the header is 1 + 2 + 1 = 4 bytes, so a dataLength of
            // 100 leaves 96 bytes of frame data.
            var bytesRead = trackNumberResult.BytesRead + sizeof(ushort) + sizeof(byte);
            if (dataLength < bytesRead)
            {
                throw new MediaException(
                    "Block data length {0} is smaller than the block header length {1}.",
                    dataLength,
                    bytesRead);
            }

            var data = dataProvider(dataLength - bytesRead);

            return new SimpleBlockElement(trackNumber, timeCode, isKeyFrame, isInvisible, isDiscardable, data);
        }

        /// <summary>
        /// Combines index 5 (0x04) as the high bit and index 6 (0x02) as the low bit into a value
        /// from 0 to 3; for example, a flags byte of 0x06 gives 3.
        /// </summary>
        private static Lacing GetLacing(byte remainingHeader)
        {
            var firstBit = System.Convert.ToByte(HasBitSet(remainingHeader, 5));
            var secondBit = System.Convert.ToByte(HasBitSet(remainingHeader, 6));
            var lacing = (Lacing)((byte)(firstBit << 1) | secondBit);
            return lacing;
        }

        /// <summary>
        /// Index 0 tests 0x80 and index 4 tests 0x08, while an index of 8 or more fails the
        /// precondition.
        /// </summary>
        private static bool HasBitSet(byte byteToTest, uint zeroIndexedBitNum)
        {
            Requires(zeroIndexedBitNum < 8);

            var bitMask = (byte)(0b1000_0000 >> (int)zeroIndexedBitNum);
            return (byteToTest & bitMask) == bitMask;
        }
    }
}
