/*
 * Represents a fixed 40-byte little-endian bitmap description record and converts it to and from
 * bytes. Deserialize and Serialize(ByteSequenceWriter) must visit the fields in the same order,
 * starting with a leading size word, so that a record written by one is read back by the other.
 * The parameterless Serialize allocates an exact-size buffer and delegates to that overload.
 * ContentEquals compares two decoded records value by value.
 */
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.DirectShow
{
    internal class BitmapInfoHeader
    {
        /// <summary>
        /// No validation happens here. The size word is not a constructor input because Serialize
        /// always derives it from StructureSize.
        /// </summary>
        public BitmapInfoHeader(int width, int height, ushort planes, ushort bitCount, uint compression, uint sizeImage,
            int xPixelsPerMeter, int yPixelsPerMeter, uint colorUsed, uint colorImportant)
        {
            this.Width = width;
            this.Height = height;
            this.Planes = planes;
            this.BitCount = bitCount;
            this.Compression = compression;
            this.SizeImage = sizeImage;
            this.XPixelsPerMeter = xPixelsPerMeter;
            this.YPixelsPerMeter = yPixelsPerMeter;
            this.ColorUsed = colorUsed;
            this.ColorImportant = colorImportant;
        }

        /// <summary>
        /// Counts the leading size word plus the ten fields: 4+4+4+2+2+4+4+4+4+4+4 = 40 bytes.
        /// Serialize writes this value as the first word, and Deserialize rejects any other value
        /// there.
        /// </summary>
        public static uint StructureSize => sizeof(uint) + sizeof(int) + sizeof(int) + sizeof(ushort) + sizeof(ushort) +
                                            sizeof(uint) + sizeof(uint) + sizeof(int) + sizeof(int) + sizeof(uint) +
                                            sizeof(uint);

        public int Width { get; }
        public int Height { get; }
        public ushort Planes { get; }
        public ushort BitCount { get; }
        public uint Compression { get; }
        public uint SizeImage { get; }
        public int XPixelsPerMeter { get; }
        public int YPixelsPerMeter { get; }
        public uint ColorUsed { get; }
        public uint ColorImportant { get; }

        /// <summary>
        /// Compares all ten fields with ==. The size word is not stored, so it plays no part. A
        /// null argument throws NullReferenceException on the first member access.
        /// </summary>
        public bool ContentEquals(BitmapInfoHeader bitmapInfoHeader)
        {
            return
                this.Width == bitmapInfoHeader.Width
                && this.Height == bitmapInfoHeader.Height
                && this.Planes == bitmapInfoHeader.Planes
                && this.BitCount == bitmapInfoHeader.BitCount
                && this.Compression == bitmapInfoHeader.Compression
                && this.SizeImage == bitmapInfoHeader.SizeImage
                && this.XPixelsPerMeter == bitmapInfoHeader.XPixelsPerMeter
                && this.YPixelsPerMeter == bitmapInfoHeader.YPixelsPerMeter
                && this.ColorUsed == bitmapInfoHeader.ColorUsed
                && this.ColorImportant == bitmapInfoHeader.ColorImportant;
        }

        public static BitmapInfoHeader Deserialize(ByteSequenceReader sourceSequence)
        {
            // Any value other than 40 throws GeneralMediaException before a field is read; for
            // example, a stored 44 is rejected rather than having its extra bytes skipped.
            var structureSize = LittleEndianDeserializer.DeserializeUInt32(sourceSequence);
            if (structureSize != StructureSize)
            {
                throw new GeneralMediaException($"Unexpected structure size: {structureSize}");
            }

            // C# evaluates arguments in the order they are written, so each read consumes the next
            // field in wire order. Reordering these lines would change which bytes land in which
            // property.
            return new BitmapInfoHeader(
                width: LittleEndianDeserializer.DeserializeInt32(sourceSequence),
                height: LittleEndianDeserializer.DeserializeInt32(sourceSequence),
                planes: LittleEndianDeserializer.DeserializeUInt16(sourceSequence),
                bitCount: LittleEndianDeserializer.DeserializeUInt16(sourceSequence),
                compression: LittleEndianDeserializer.DeserializeUInt32(sourceSequence),
                sizeImage: LittleEndianDeserializer.DeserializeUInt32(sourceSequence),
                xPixelsPerMeter: LittleEndianDeserializer.DeserializeInt32(sourceSequence),
                yPixelsPerMeter: LittleEndianDeserializer.DeserializeInt32(sourceSequence),
                colorUsed: LittleEndianDeserializer.DeserializeUInt32(sourceSequence),
                colorImportant: LittleEndianDeserializer.DeserializeUInt32(sourceSequence)
            );
        }

        public DataSpan Serialize()
        {
            // The buffer is exactly StructureSize bytes, matching what the overload below writes.
            // It is returned through DataSpan's conversion from byte[].
            var buffer = new byte[StructureSize];
            var sequence = new ByteSequenceWriter(buffer);
            this.Serialize(sequence);
            return buffer;
        }

        public void Serialize(ByteSequenceWriter target)
        {
            // The size word comes first, ahead of Width, which mirrors the check in Deserialize.
            // The field order here must stay identical to the reads there.
            LittleEndianSerializer.Serialize(StructureSize, target);
            LittleEndianSerializer.Serialize(this.Width, target);
            LittleEndianSerializer.Serialize(this.Height, target);
            LittleEndianSerializer.Serialize(this.Planes, target);
            LittleEndianSerializer.Serialize(this.BitCount, target);
            LittleEndianSerializer.Serialize(this.Compression, target);
            LittleEndianSerializer.Serialize(this.SizeImage, target);
            LittleEndianSerializer.Serialize(this.XPixelsPerMeter, target);
            LittleEndianSerializer.Serialize(this.YPixelsPerMeter, target);
            LittleEndianSerializer.Serialize(this.ColorUsed, target);
            LittleEndianSerializer.Serialize(this.ColorImportant, target);
        }
    }
}
