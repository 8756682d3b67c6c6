/*
 * Converts an audio format record of seven little-endian fields to and from bytes. Write emits
 * exactly the 18 fixed bytes and Deserialize reads the same 18. Serialize runs Write into a buffer
 * extended by the byte count held in Size.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.DirectShow
{
    internal class WaveFormatEx
    {
        public WaveFormatEx(ushort formatTag, ushort channels, uint samplesPerSec, uint averageBytesPerSec,
            ushort blockAlign, ushort bitsPerSample, ushort size)
        {
            this.FormatTag = formatTag;
            this.Channels = channels;
            this.SamplesPerSec = samplesPerSec;
            this.AverageBytesPerSec = averageBytesPerSec;
            this.BlockAlign = blockAlign;
            this.BitsPerSample = bitsPerSample;
            this.Size = size;
        }

        /// <summary>
        /// 2 + 2 + 4 + 4 + 2 + 2 + 2 = 18 bytes.
        /// </summary>
        public static int StructureSize => sizeof(ushort) + sizeof(ushort) + sizeof(uint) + sizeof(uint) +
                                           sizeof(ushort) + sizeof(ushort) + sizeof(ushort);

        public ushort FormatTag { get; }
        public ushort Channels { get; }
        public uint SamplesPerSec { get; }
        public uint AverageBytesPerSec { get; }
        public ushort BlockAlign { get; }
        public ushort BitsPerSample { get; }
        public ushort Size { get; }

        /// <summary>
        /// Only the 18 fixed bytes are read here. Any extra bytes counted by Size are left in the
        /// source for the caller.
        /// </summary>
        public static WaveFormatEx Deserialize(ByteSequenceReader source)
        {
            return new WaveFormatEx(
                formatTag: LittleEndianDeserializer.DeserializeUInt16(source),
                channels: LittleEndianDeserializer.DeserializeUInt16(source),
                samplesPerSec: LittleEndianDeserializer.DeserializeUInt32(source),
                averageBytesPerSec: LittleEndianDeserializer.DeserializeUInt32(source),
                blockAlign: LittleEndianDeserializer.DeserializeUInt16(source),
                bitsPerSample: LittleEndianDeserializer.DeserializeUInt16(source),
                size: LittleEndianDeserializer.DeserializeUInt16(source)
            );
        }

        /// <summary>
        /// The field order here must match Deserialize, with Size written as the final ushort.
        /// </summary>
        public void Write(ByteSequenceWriter target)
        {
            LittleEndianSerializer.Serialize(this.FormatTag, target);
            LittleEndianSerializer.Serialize(this.Channels, target);
            LittleEndianSerializer.Serialize(this.SamplesPerSec, target);
            LittleEndianSerializer.Serialize(this.AverageBytesPerSec, target);
            LittleEndianSerializer.Serialize(this.BlockAlign, target);
            LittleEndianSerializer.Serialize(this.BitsPerSample, target);
            LittleEndianSerializer.Serialize(this.Size, target);
        }

        public DataSpan Serialize()
        {
            // Write fills the first 18 bytes and the rest keep their zero default. For example,
            // with Size 12 the result is 30 bytes whose last 12 are zero.
            var buffer = new byte[WaveFormatEx.StructureSize + Size]; // Expand with padding.
            this.Write(new ByteSequenceWriter(buffer));
            return buffer;
        }
    }
}
