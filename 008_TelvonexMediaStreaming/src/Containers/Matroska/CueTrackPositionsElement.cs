/*
 * Serializes one track-position entry of a cue as a CueTrackPositions master element holding two
 * unsigned-integer children, CueTrack then CueClusterPosition; CuePointElement places the
 * resulting span after its CueTime.
 */
using System.Collections.Generic;
using Telvonex.MediaStreaming.Containers.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska
{
    internal class CueTrackPositionsElement : MasterElement
    {
        private readonly uint track;
        private readonly ulong clusterPosition;

        public CueTrackPositionsElement(uint track, ulong clusterPosition)
        {
            this.track = track;
            this.clusterPosition = clusterPosition;
        }

        public DataSpan Serialize()
        {
            // The uint track number goes through the same unsigned-integer helper as the 64-bit
            // cluster position.
            var data = new List<DataSpan>
            {
                SerializeUnsignedIntegerElement(EbmlElementId.CueTrack, track),
                SerializeUnsignedIntegerElement(EbmlElementId.CueClusterPosition, clusterPosition)
            };

            return SerializeElement(EbmlElementId.CueTrackPositions, new DataSpan(data));
        }
    }
}
