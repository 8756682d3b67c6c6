/*
 * Wraps a single SimpleTag in a Tag element, placed after a Targets element that always carries
 * TargetTypeMovie.
 */
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class TagElement
    {
        public TagElement([NotNull] SimpleTag simpleTag)
        {
            SimpleTag = simpleTag;
        }

        [NotNull] public SimpleTag SimpleTag { get; }
        private const uint TargetTypeMovie = 50;

        public DataSpan Serialize()
        {
            // A new Targets is built on each call, and it is written before the SimpleTag in the
            // body.
            Targets targets = new Targets(TargetTypeMovie);
            DataSpan[] elements = {targets.Serialize(), SimpleTag.Serialize()};
            return EbmlElementSerializer.SerializeElement(EbmlElementId.Tag, new DataSpan(elements));
        }
    }
}
