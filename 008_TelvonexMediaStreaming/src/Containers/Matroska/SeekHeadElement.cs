/*
 * Groups a non-empty list of SeekElement entries into one EBML SeekHead master element,
 * serializing each entry in list order and wrapping the resulting spans.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Containers.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska
{
    /// <summary>
    /// Containing a number of SeekElements
    /// </summary>
    internal class SeekHeadElement : MasterElement
    {
        private readonly IReadOnlyList<SeekElement> seekElements;

        public SeekHeadElement(IReadOnlyList<SeekElement> seekElements)
        {
            // Null or empty lists are rejected here, so Serialize always has at least one Seek
            // child to write.
            Parameter.RequiresNotNull(seekElements);
            Parameter.Requires(seekElements.Count > 0);

            this.seekElements = seekElements;
        }

        public DataSpan Serialize()
        {
            IReadOnlyList<DataSpan> data = seekElements.Select(element => element.Serialize()).ToArray();
            return SerializeElement(EbmlElementId.SeekHead, new DataSpan(data));
        }
    }
}
