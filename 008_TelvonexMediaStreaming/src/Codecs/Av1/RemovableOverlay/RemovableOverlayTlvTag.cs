/*
 * Tag numbers for the TLV entries of removable overlay metadata: layer info, plus replacement
 * frame headers for key and inter frames on base and non-base layers.
 */
namespace Telvonex.MediaStreaming.Codecs.Av1.RemovableOverlay;

internal static class RemovableOverlayTlvTag
{
    public const int LayerInfo = 0;
    public const int KeyFrameReplacementFrameHeaderForNoneBaseLayer = 1;
    public const int KeyFrameReplacementFrameHeaderForBaseLayer = 2;
    public const int InterFrameReplacementFrameHeaderForBaseLayer = 10;
    public const int InterFrameReplacementFrameHeaderForNoneBaseLayer = 11;
}
