namespace Telvonex.MediaStreaming.Codecs.H265;

/// <summary>
/// Annex A - Profiles, tiers and levels
/// </summary>
public enum H265ProfileIdc
{
    /// <summary>
    /// Values are profile indicator codes; only these three are named.
    /// </summary>
    Main = 1,
    Main10 = 2,
    MainStillPicture = 3
}
