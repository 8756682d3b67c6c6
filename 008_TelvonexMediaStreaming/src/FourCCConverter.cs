/*
 * Extension method mapping each supported FourCC to the DirectShow media subtype of the same name.
 * AV01 maps to Av1, and any value without a case throws through Asserter.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming;

internal static class FourCCConverter
{
    public static DirectShowMediaSubtype ToDirectShowMediaSubtype(this FourCC fourCC)
    {
        switch (fourCC)
        {
            case FourCC.Avc1:
                return DirectShowMediaSubtype.Avc1;
            case FourCC.H264:
                return DirectShowMediaSubtype.H264;
            case FourCC.Hevc:
                return DirectShowMediaSubtype.Hevc;
            case FourCC.Hvc1:
                return DirectShowMediaSubtype.Hvc1;
            case FourCC.Dx50:
                return DirectShowMediaSubtype.Dx50;
            case FourCC.Mjpg:
                return DirectShowMediaSubtype.Mjpg;
            case FourCC.AV01:
                return DirectShowMediaSubtype.Av1;
            default:
                // The thrown message includes the unmatched FourCC value.
                throw Asserter.FailException("Unknown FourCC: {0}", fourCC);
        }
    }
}
