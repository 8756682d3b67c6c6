/*
 * Collects SeekElement entries and writes them, in list order, as the children of one sized
 * SeekHead element.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class SeekHeadElement
    {
        private readonly IReadOnlyList<SeekElement> seekElements;

        public SeekHeadElement(IReadOnlyList<SeekElement> seekElements)
        {
            // The constructor rejects a null or empty list, so a serialized SeekHead always holds
            // at least one Seek.
            Parameter.RequiresNotNull(seekElements);
            Parameter.Requires(seekElements.Count > 0);

            this.seekElements = seekElements;
        }

        public DataSpan Serialize()
        {
            var seeks = seekElements.Select(element => element.Serialize()).ToArray();
            return EbmlElementSerializer.SerializeElement(EbmlElementId.SeekHead, new DataSpan(seeks));
        }
    }
}
