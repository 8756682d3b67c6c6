/*
 * Serializes a Matroska CuePoint: a CueTime element followed by one CueTrackPositions child for
 * each entry in the supplied list, all wrapped in a sized CuePoint element. The type only writes;
 * it has no deserializer.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class CuePointElement
    {
        private readonly ulong time;
        private readonly IReadOnlyList<CueTrackPositionsElement> cueTrackPositionsElement;

        public CuePointElement(ulong time, IReadOnlyList<CueTrackPositionsElement> cueTrackPositionsElement)
        {
            this.time = time;
            this.cueTrackPositionsElement = cueTrackPositionsElement;
        }

        public DataSpan Serialize()
        {
            var cuePointElements = new List<DataSpan>
            {
                EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.CueTime, time)
            };

            // The list is serialized in its own order, and an empty list gives a CuePoint that
            // holds only CueTime.
            cuePointElements.AddRange(cueTrackPositionsElement.Select(element => element.Serialize()));
            return EbmlElementSerializer.SerializeElement(EbmlElementId.CuePoint, new DataSpan(cuePointElements));
        }
    }
}
