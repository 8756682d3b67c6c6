/*
 * Models the one-byte OBU header. Deserialize pulls the size flag and the type out of a byte, and
 * Serialize packs them back into one byte.
 */
namespace Telvonex.MediaStreaming.Codecs.Av1
{
    internal enum ObuType
    {
        Reserved = 0,
        SequenceHeader = 1,
        TemporalDelimiter = 2,
        FrameHeader = 3,
        TileGroup = 4,
        MetaData = 5,
        Frame = 6,
        RedundantFrameHeader = 7,
        TileList = 8,
    }

    class ObuHeader
    {
        public ObuType ObuType { get; set; }
        public bool HasSizeField { get; set; }

        public static ObuHeader Deserialize(byte data)
        {
            var obuHeader = new ObuHeader();
            bool hasSizeField = BitManipulator.GetBits(data, 6, 1) == 1;
            byte obuType = BitManipulator.GetBits(data, 1, 4);
            obuHeader.HasSizeField = hasSizeField;
            // Type values 9 through 14 become Reserved; any other value is cast to ObuType as it
            // stands.
            if (obuType >= 9 && obuType <= 14)
            {
                obuHeader.ObuType = ObuType.Reserved;
                return obuHeader;
            }

            obuHeader.ObuType = (ObuType)obuType;
            return obuHeader;
        }

        public DataSpan Serialize()
        {
            // The type is shifted up three bits and the size flag sets value 2; for example, Frame
            // (6) with a size field gives 6<<3 | 2 = 50.
            var byteValue = (byte)(((byte)ObuType << 3) | (HasSizeField ? 2 : 0));
            return new DataSpan(new byte[] { byteValue });
        }
    }
}
