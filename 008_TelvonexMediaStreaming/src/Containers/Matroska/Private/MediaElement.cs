/*
 * Abstract base for elements that serialize themselves to EBML bytes, as AudioElement does.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal abstract class MediaElement
    {
        public abstract DataSpan Serialize();
    }
}
