/*
 * Serializes a list of cue points into one EBML Cues master element, calling each
 * CuePointElement's Serialize in list order and wrapping the collected spans.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.Containers.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska
{
    internal class CuesElement : MasterElement
    {
        private readonly IReadOnlyList<CuePointElement> cuePointElements;

        public CuesElement(IReadOnlyList<CuePointElement> cuePointElements)
        {
            this.cuePointElements = cuePointElements;
        }

        public DataSpan Serialize()
        {
            // ToArray runs every child serialization here, before the parent element is built.
            IReadOnlyList<DataSpan> data = cuePointElements.Select(element => element.Serialize()).ToArray();
            return SerializeElement(EbmlElementId.Cues, new DataSpan(data));
        }
    }
}
