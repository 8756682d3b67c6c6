namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

/*
Inspired by: AOM Av1 bitstream and decoding process specification
*/
internal static class ObuConstants
{
    /// <summary>
    /// Values read from the AV1 specification; TcSrgb is 13 and McIdentity is 0.
    /// </summary>
    public static readonly uint SelectScreenContentTools = 2U;
    public static readonly uint CpBt709 = 1u;
    public static readonly uint TcSrgb = 13u;
    public static readonly uint McIdentity = 0U;
    public static readonly uint CpUnspecified = 2u;
}
