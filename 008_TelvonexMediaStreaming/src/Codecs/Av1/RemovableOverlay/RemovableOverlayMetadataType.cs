namespace Telvonex.MediaStreaming.Codecs.Av1.RemovableOverlay;

/// <summary>
/// The TLV types of removable overlay metadata, by the tags they carry (the first version
/// gives the base layer's replacement headers, the second adds those of the other layers).
/// </summary>
internal enum RemovableOverlayMetadataType
{
    LayerFilter = RemovableOverlayTlvTag.LayerInfo,
    KeyFrameReplacementFrameHeader = RemovableOverlayTlvTag.KeyFrameReplacementFrameHeaderForBaseLayer,
    KeyFrameReplacementFrameHeaderV2 = RemovableOverlayTlvTag.KeyFrameReplacementFrameHeaderForNoneBaseLayer,
    InterFrameReplacementFrameHeader = RemovableOverlayTlvTag.InterFrameReplacementFrameHeaderForBaseLayer,
    InterFrameReplacementFrameHeaderV2 = RemovableOverlayTlvTag.InterFrameReplacementFrameHeaderForNoneBaseLayer
}
