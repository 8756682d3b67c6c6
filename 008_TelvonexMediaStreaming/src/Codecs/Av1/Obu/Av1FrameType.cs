namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

/// <summary>
/// Section "6.8.2. Frame type semantics"
/// </summary>
internal enum Av1FrameType
{
   /// <summary>
   /// Values are the two-bit frame type codes read by UncompressedHeader.
   /// </summary>
   KeyFrame = 0,
   InterFrame = 1,
   IntraOnlyFrame = 2,
   SwitchFrame = 3
}
