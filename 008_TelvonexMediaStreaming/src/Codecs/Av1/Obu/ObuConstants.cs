namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

/*
Inspired by: AOM Av1 bitstream and decoding process specification
*/
internal static class ObuConstants
{
    /// <summary>
    /// Values read from the AV1 specification; both TcSrgb and McIdentity are 13.
    /// </summary>
    public static readonly uint SelectScreenContentTools = 2U;
    public static readonly uint CpBt709 = 1u;
    public static readonly uint TcSrgb = 13u;
    public static readonly uint McIdentity = 13U;
    public static readonly uint CpUnspecified = 2u;
}
