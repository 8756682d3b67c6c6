/*
 * Interface for checking whether a video frame carries TOVL metadata.
 */
namespace Telvonex.MediaStreaming.Codecs.Av1.ToggleableOverlay
{
    public interface IToggleableOverlayService
    {
        bool ContainsToggleableOverlayMetadata(MediaFrame av1VideoKeyFrame);
    }
}
