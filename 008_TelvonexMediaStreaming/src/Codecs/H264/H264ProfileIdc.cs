namespace Telvonex.MediaStreaming.Codecs.H264;

/// <summary>
/// Annex A - Profiles, tiers and levels
/// </summary>
public enum H264ProfileIdc
{
    Baseline = 66,
    Main = 77,
    Extended = 88,
    High = 100,
    High10 = 110,
    High422 = 122,
    High444Predictive = 244,
    /// <summary>
    /// Cavlc444Intra (44) is listed last though lowest; values are explicit.
    /// </summary>
    Cavlc444Intra = 44
}
