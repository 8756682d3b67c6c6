/*
 * Serializes a list of tags into one Tags element, encoding each tag in list order.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class TagsElement
    {
        public TagsElement([NotNull] IReadOnlyList<TagElement> tags)
        {
            Tags = tags;
        }

        [NotNull] public IReadOnlyList<TagElement> Tags { get; }

        public DataSpan Serialize()
        {
            // Each tag is serialized first so that the outer size can come from the combined
            // length; an empty list gives a Tags element with an empty body.
            DataSpan[] elements = Tags.Select(element => element.Serialize()).ToArray();
            return EbmlElementSerializer.SerializeElement(EbmlElementId.Tags, new DataSpan(elements));
        }
    }
}
