/*
 * Serializes one CueTrackPositions entry, writing the track number and then the cluster position
 * as unsigned integer children inside a sized CueTrackPositions element. CuePointElement groups
 * these entries under a cue time.
 */
using System.Collections.Generic;
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class CueTrackPositionsElement
    {
        private readonly uint track;
        /// <summary>
        /// Written as given into CueClusterPosition; this class neither computes nor checks it.
        /// </summary>
        private readonly ulong clusterPosition;

        public CueTrackPositionsElement(uint track, ulong clusterPosition)
        {
            this.track = track;
            this.clusterPosition = clusterPosition;
        }

        public DataSpan Serialize()
        {
            var cueTrackPositionsElement = new List<DataSpan>
            {
                EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.CueTrack, track),
                EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.CueClusterPosition, clusterPosition)
            };
            
            return EbmlElementSerializer.SerializeElement(EbmlElementId.CueTrackPositions, new DataSpan(cueTrackPositionsElement));
        }
    }
}
