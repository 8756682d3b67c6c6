/*
 * Reports whether an AV1 key frame carries removable overlay metadata.
 */
namespace Telvonex.MediaStreaming.Codecs.Av1.RemovableOverlay;

/// <summary>
/// See https://www.iso.org/standard/83417.html
/// </summary>
public interface IRemovableOverlayService
{
   bool ContainsRemovableOverlayMetadata(MediaFrame av1VideoKeyFrame);
}
