/*
 * Decodes one OBU header byte into the OBU type and the has-size flag, and encodes those two
 * values back into one byte. Type values 9 to 14 are collapsed to Reserved, so their exact value
 * is lost on a round trip.
 */
namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

internal class ObuHeader
{
    public ObuType ObuType { get; set; }
    public bool HasSizeField { get; set; }

    public static ObuHeader Deserialize(byte data)
    {
        var obuHeader = new ObuHeader();

        var hasSizeField = BitManipulator.GetBits(data, 6, 1) == 1;
        var obuBits = BitManipulator.GetBits(data, 1, 4);
        obuHeader.HasSizeField = hasSizeField;

        if (obuBits is >= 9 and <= 14)
        {
            obuHeader.ObuType = ObuType.Reserved;
            return obuHeader;
        }

        obuHeader.ObuType = (ObuType)obuBits;
        return obuHeader;
    }

    public DataSpan Serialize()
    {
        var type = (byte)(((byte)ObuType) << 3 | (HasSizeField ? 0b10 : 0));
        return new DataSpan(new[] { type });
    }
}
