using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming;

internal static class FourCCService
{
    private const FourCC DefaultH264FourCC = FourCC.H264;
    private const FourCC DefaultH265FourCC = FourCC.Hevc;

    /// <summary>
    /// Returns the first entry in list order that encodes H264, or H264 when the list is null or
    /// has no match. Any listed code without an encoding case throws when it is reached first.
    /// </summary>
    public static FourCC GetH264FourCC(IReadOnlyList<FourCC> fourCCs)
    {
        // The cast to nullable lets FirstOrDefault yield null on no match, which ?? turns into the
        // default. Without it, default(FourCC) would come back.
        return fourCCs?.Select(subtype => (FourCC?)subtype).FirstOrDefault(subtype => GetVideoEncoding(subtype.Value) == VideoEncoding.H264) ?? DefaultH264FourCC;
    }

    public static FourCC GetH265FourCC(IReadOnlyList<FourCC> fourCCs)
    {
        return fourCCs?.Select(subtype => (FourCC?)subtype).FirstOrDefault(subtype => GetVideoEncoding(subtype.Value) == VideoEncoding.H265) ?? DefaultH265FourCC;
    }

    private static VideoEncoding GetVideoEncoding(FourCC fourCC)
    {
        switch (fourCC)
        {
            case FourCC.Avc1:
            case FourCC.H264:
                return VideoEncoding.H264;
            case FourCC.Hvc1:
            case FourCC.Hevc:
                return VideoEncoding.H265;
            case FourCC.Dx50:
                return VideoEncoding.Mpeg4;
            case FourCC.Mjpg:
                return VideoEncoding.Mjpeg;
            case FourCC.AV01:
                return VideoEncoding.Av1;
            default:
                throw Asserter.FailException("Unsupported FourCC: {0}", fourCC);
        }
    }
}
