/*
 * Skips the AV1 timing info fields: two 32-bit values, an equal-picture-interval flag and an
 * optional variable-length code. This leaves the reader on the next sequence header field.
 */
namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

/// <summary>
/// Section "5.9.3. General timing parameters syntax"
/// </summary>
internal readonly struct TimingInfo
{
    public static void Deserialize(BitSequenceReader reader)
    {
        _ = reader.ReadUInt(32);
        _ = reader.ReadUInt(32);

        var equalPictureInterval = reader.ReadBit();
        // The variable-length code is present only when the flag is set, so reading it
        // unconditionally would shift every later field.
        if (equalPictureInterval is true)
        {
            _ = reader.ReadUnsignedVariableLengthCode();
        }
    }
}
