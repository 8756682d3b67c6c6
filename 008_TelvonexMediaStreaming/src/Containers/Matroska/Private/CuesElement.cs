/*
 * Wraps the serialized form of each CuePointElement, in list order, inside one sized Cues element.
 * An empty list produces a Cues element with no content.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class CuesElement
    {
        private readonly IReadOnlyList<CuePointElement> cuePointElements;

        public CuesElement(IReadOnlyList<CuePointElement> cuePointElements) => this.cuePointElements = cuePointElements;

        public DataSpan Serialize()
        {
            var cuePoints = cuePointElements.Select(element => element.Serialize()).ToArray();
            return EbmlElementSerializer.SerializeElement(EbmlElementId.Cues, new DataSpan(cuePoints));
        }
    }
}
