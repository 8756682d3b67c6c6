/*
 * Byte values tagging a removable-overlay layer as plain or overlay.
 */
namespace Telvonex.MediaStreaming.Codecs.Av1.RemovableOverlay;
internal static class LayerContent
{
    public static readonly byte Plain = 0;
    public static readonly byte Overlay = 1;
}
