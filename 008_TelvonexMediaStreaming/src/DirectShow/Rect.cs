/*
 * Holds a DirectShow rectangle and reads or writes its four edges as little-endian 32-bit
 * integers.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.DirectShow
{
    /// <summary>
    /// A rectangle as DirectShow lays it out: left, top, right and bottom, each a little-endian
    /// 32-bit integer.
    /// </summary>
    internal class Rect
    {
        public Rect(int left, int top, int right, int bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        /// <summary>
        /// Four 32-bit fields make 16 bytes.
        /// </summary>
        public static uint StructureSize => sizeof(int) * 4;

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }

        /// <summary>
        /// Consumes 16 bytes in the order left, top, right, bottom; the argument order here depends
        /// on evaluation from left to right.
        /// </summary>
        public static Rect Deserialize(ByteSequenceReader reader)
        {
            return new Rect(
                LittleEndianDeserializer.DeserializeInt32(reader),
                LittleEndianDeserializer.DeserializeInt32(reader),
                LittleEndianDeserializer.DeserializeInt32(reader),
                LittleEndianDeserializer.DeserializeInt32(reader));
        }

        /// <summary>
        /// Writes in the same order Deserialize reads, so output read back gives the same
        /// rectangle.
        /// </summary>
        public void Serialize(ByteSequenceWriter target)
        {
            LittleEndianSerializer.Serialize(this.Left, target);
            LittleEndianSerializer.Serialize(this.Top, target);
            LittleEndianSerializer.Serialize(this.Right, target);
            LittleEndianSerializer.Serialize(this.Bottom, target);
        }
    }
}
