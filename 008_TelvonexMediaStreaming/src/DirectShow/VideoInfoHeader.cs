/*
 * Encodes two nested video format records in little-endian order. VideoInfoHeader writes two
 * Rects, the bitrate, the error rate, a 64-bit frame time and then a BitmapInfoHeader.
 * VideoInfoHeader2 keeps those fields but inserts five 32-bit words and a zero reserved word
 * between the frame time and the BitmapInfoHeader. Because the extra words sit in the middle,
 * VideoInfoHeader2 reads and writes the whole layout itself instead of calling the base methods,
 * and its members hide the base ones rather than override them.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.DirectShow
{
    internal class VideoInfoHeader
    {
        public VideoInfoHeader(Rect source, Rect target, uint bitrate, uint bitErrorRate, long averageTimePerFrame,
            BitmapInfoHeader bitmapInfoHeader)
        {
            this.Source = source;
            this.Target = target;
            this.Bitrate = bitrate;
            this.BitErrorRate = bitErrorRate;
            this.AverageTimePerFrame = averageTimePerFrame;
            this.BitmapInfoHeader = bitmapInfoHeader;
        }

        /// <summary>
        /// With BitmapInfoHeader at 40 bytes, this is two Rect sizes plus 4 + 4 + 8 + 40 = 56
        /// bytes.
        /// </summary>
        public static uint StructureSize => Rect.StructureSize + Rect.StructureSize + sizeof(uint) + sizeof(uint) +
                                            sizeof(long) + BitmapInfoHeader.StructureSize;

        /// <summary>
        /// Property declaration order has no effect on the wire. Serialize and Deserialize fix the
        /// order, with Source and Target first.
        /// </summary>
        public uint Bitrate { get; }
        public uint BitErrorRate { get; }
        public long AverageTimePerFrame { get; }
        public Rect Source { get; }
        public Rect Target { get; }
        public BitmapInfoHeader BitmapInfoHeader { get; }

        /// <summary>
        /// Reads in the same order that Serialize writes. The nested BitmapInfoHeader.Deserialize
        /// throws GeneralMediaException if its size word is not 40.
        /// </summary>
        public static VideoInfoHeader Deserialize(ByteSequenceReader reader)
        {
            var source = Rect.Deserialize(reader);
            var target = Rect.Deserialize(reader);
            var bitrate = LittleEndianDeserializer.DeserializeUInt32(reader);
            var bitErrorRate = LittleEndianDeserializer.DeserializeUInt32(reader);
            var averageTimePerFrame = LittleEndianDeserializer.DeserializeInt64(reader);
            var bitmapInfoHeader = DirectShow.BitmapInfoHeader.Deserialize(reader);

            return new VideoInfoHeader(source, target, bitrate, bitErrorRate, averageTimePerFrame, bitmapInfoHeader);
        }

        public void Serialize(ByteSequenceWriter target)
        {
            this.Source.Serialize(target);
            this.Target.Serialize(target);
            LittleEndianSerializer.Serialize(this.Bitrate, target);
            LittleEndianSerializer.Serialize(this.BitErrorRate, target);
            LittleEndianSerializer.Serialize(this.AverageTimePerFrame, target);
            this.BitmapInfoHeader.Serialize(target);
        }
    }

    internal class VideoInfoHeader2 : VideoInfoHeader
    {
        public VideoInfoHeader2(
            Rect source,
            Rect target,
            uint bitrate,
            uint bitErrorRate,
            long averageTimePerFrame,
            uint interlaceFlags,
            uint copyProtectFlags,
            uint pictureAspectRatioX,
            uint pictureAspectRatioY,
            uint controlFlags,
            BitmapInfoHeader bitmapInfoHeader
        ) : base(source, target, bitrate, bitErrorRate, averageTimePerFrame, bitmapInfoHeader)
        {
            this.InterlaceFlags = interlaceFlags;
            this.CopyProtectFlags = copyProtectFlags;
            this.PictureAspectRatioX = pictureAspectRatioX;
            this.PictureAspectRatioY = pictureAspectRatioY;
            this.ControlFlags = controlFlags;
        }

        public uint InterlaceFlags { get; }
        public uint CopyProtectFlags { get; }
        public uint PictureAspectRatioX { get; }
        public uint PictureAspectRatioY { get; }
        public uint ControlFlags { get; }
        /// <summary>
        /// Adds six 4-byte words to the base size: the five flag and aspect-ratio fields plus the
        /// reserved word. The result is 24 bytes larger than VideoInfoHeader.StructureSize.
        /// </summary>
        public new static uint StructureSize => VideoInfoHeader.StructureSize +
                                                sizeof(uint) + sizeof(uint) + sizeof(uint) + sizeof(uint) +
                                                sizeof(uint) + sizeof(uint);

        /// <summary>
        /// Reads the full extended layout directly. Calling the base Deserialize would take the
        /// BitmapInfoHeader from the bytes where InterlaceFlags sits.
        /// </summary>
        public static new VideoInfoHeader2 Deserialize(ByteSequenceReader sourceSequence)
        {
            var source = Rect.Deserialize(sourceSequence);
            var target = Rect.Deserialize(sourceSequence);
            var bitrate = LittleEndianDeserializer.DeserializeUInt32(sourceSequence);
            var bitErrorRate = LittleEndianDeserializer.DeserializeUInt32(sourceSequence);
            var averageTimePerFrame = LittleEndianDeserializer.DeserializeInt64(sourceSequence);
            var interlaceFlags = LittleEndianDeserializer.DeserializeUInt32(sourceSequence);
            var copyProtectFlags = LittleEndianDeserializer.DeserializeUInt32(sourceSequence);
            var pictureAspectRatioX = LittleEndianDeserializer.DeserializeUInt32(sourceSequence);
            var pictureAspectRatioY = LittleEndianDeserializer.DeserializeUInt32(sourceSequence);
            var controlFlags = LittleEndianDeserializer.DeserializeUInt32(sourceSequence);
            // The reserved word is read only so that the reader reaches the BitmapInfoHeader that
            // follows. Its value is dropped.
            var reserved = LittleEndianDeserializer.DeserializeUInt32(sourceSequence);
            var bitmapInfoHeader = DirectShow.BitmapInfoHeader.Deserialize(sourceSequence);

            return new VideoInfoHeader2(source, target, bitrate, bitErrorRate, averageTimePerFrame, interlaceFlags,
                copyProtectFlags,
                pictureAspectRatioX, pictureAspectRatioY, controlFlags, bitmapInfoHeader);
        }

        /// <summary>
        /// Because this method uses new rather than override, a call through a
        /// VideoInfoHeader-typed reference runs the base Serialize and writes the shorter layout
        /// without the six extra words.
        /// </summary>
        public new void Serialize(ByteSequenceWriter target)
        {
            this.Source.Serialize(target);
            this.Target.Serialize(target);
            LittleEndianSerializer.Serialize(this.Bitrate, target);
            LittleEndianSerializer.Serialize(this.BitErrorRate, target);
            LittleEndianSerializer.Serialize(this.AverageTimePerFrame, target);
            LittleEndianSerializer.Serialize(this.InterlaceFlags, target);
            LittleEndianSerializer.Serialize(this.CopyProtectFlags, target);
            LittleEndianSerializer.Serialize(this.PictureAspectRatioX, target);
            LittleEndianSerializer.Serialize(this.PictureAspectRatioY, target);
            LittleEndianSerializer.Serialize(this.ControlFlags, target);
            // Zero is always written in the reserved slot, whatever value Deserialize discarded,
            // so a round trip does not preserve that word.
            var reserved = 0u;
            LittleEndianSerializer.Serialize(reserved, target);
            this.BitmapInfoHeader.Serialize(target);
        }
    }
}
