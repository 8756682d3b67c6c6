using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.Codecs.H264;

/// <summary>
/// Utility methods to convert the H264 profile identifier that indicates the profile used
/// by a subset of H264 bitstream encoder features.
/// </summary>
internal static class H264ProfileIdcConverter
{
    /// <summary>
    /// Converts the specified profile to its string equivalent.
    /// </summary>
    public static string ToText(this H264ProfileIdc value)
    {
        // Only the listed profiles have names; any other value fails an assertion rather than
        // returning a placeholder.
        return value switch
        {
            H264ProfileIdc.Baseline => "Baseline",
            H264ProfileIdc.Cavlc444Intra => "CAVLC 4:4:4 Intra",
            H264ProfileIdc.Extended => "Extended",
            H264ProfileIdc.High => "High",
            H264ProfileIdc.High10 => "High 10",
            H264ProfileIdc.High422 => "High 4:2:2",
            H264ProfileIdc.High444Predictive => "High 4:4:4 Predictive",
            H264ProfileIdc.Main => "Main",
            _ => throw Asserter.FailException("Unknown profile: {0}", value),
        };
    }
}
