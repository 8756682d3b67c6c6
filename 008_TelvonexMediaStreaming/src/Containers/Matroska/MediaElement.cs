/*
 * Shared base for a track's audio or video settings, each of which serializes itself.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    using Ebml;

    internal abstract class MediaElement : MasterElement
    {
        public abstract DataSpan Serialize();
    }
}
