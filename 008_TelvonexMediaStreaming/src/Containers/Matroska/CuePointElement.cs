/*
 * Builds one cue point as an EBML CuePoint master element: a CueTime child carrying the time
 * value, followed by each track-position element serialized in list order, all wrapped by
 * SerializeElement.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.Containers.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska
{
    internal class CuePointElement : MasterElement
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
            // CueTime goes first so it precedes every track-position child inside the CuePoint
            // body.
            var data = new List<DataSpan> { SerializeUnsignedIntegerElement(EbmlElementId.CueTime, time) };

            data.AddRange(cueTrackPositionsElement.Select(element => element.Serialize()));

            return SerializeElement(EbmlElementId.CuePoint, new DataSpan(data));
        }
    }
}
