/*
 * Writes and reads the fixed 70-byte part of a visual sample entry, of which only width and height
 * are kept. Serialize writes every other field as a constant and Deserialize skips those bytes, so
 * the resolution, depth and name from the source are replaced by the defaults when the entry is
 * written again.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4 {
    internal class VisualSampleEntryFields {
        public VisualSampleEntryFields(ushort width, ushort height) {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// The 16 leading bytes, 4 for width and height, 8 for the resolutions, 4 reserved, 2 for
        /// the frame count, 32 for the name, 2 for the depth and 2 pre-defined add up to 70.
        /// </summary>
        public static uint Size => 70;

        public ushort Width { get; }
        public ushort Height { get; }

        public void Serialize(ByteSequenceWriter target) {
            // Write the pre-defined data.
            BigEndianSerializer.Serialize((ushort)0, target);                       // Pre-defined
            BigEndianSerializer.Serialize((ushort)0, target);                       // Reserved
            for (var i = 0; i < 3; i++) {
                BigEndianSerializer.Serialize((uint)0, target);
            }

            BigEndianSerializer.Serialize(Width, target);
            BigEndianSerializer.Serialize(Height, target);

            // 0x48 is 72, shifted into the integer half of a 16.16 fixed-point value, which gives
            // 0x00480000.
            BigEndianSerializer.Serialize(0x48 << 16, target);                      // Horizontal resolution - 72 DPI.
            BigEndianSerializer.Serialize(0x48 << 16, target);                      // Vertical resolution - 72 DPI.

            BigEndianSerializer.Serialize((uint)0, target);                         // Reserved

            BigEndianSerializer.Serialize((ushort)1, target);                       // One sample per frame is recommended.

            target.ThrowIfNotEnoughBytesAvailable(32);
            target.Write(new byte[32]);                                             // Compressor name size, plus name. Not used.

            BigEndianSerializer.Serialize((ushort)24, target);                      // Color depth.
            BigEndianSerializer.Serialize((short)-1, target);                       // Pre-defined.
        }

        public static VisualSampleEntryFields Deserialize(ByteSequenceReader byteSequenceReader) {
            byteSequenceReader.Read(16);
            var width = BigEndianDeserializer.DeserializeUInt16(byteSequenceReader);
            var height = BigEndianDeserializer.DeserializeUInt16(byteSequenceReader);
            // Skips the 50 bytes that follow the height, matching what Serialize writes there.
            byteSequenceReader.Read(50);

            return new VisualSampleEntryFields(width, height);
        }
    }
}
