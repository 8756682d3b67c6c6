/*
 * Serializes one Matroska Seek entry: a SeekId child holding the encoded ID of the target element,
 * then a SeekPosition child holding the given position, both inside a sized Seek element.
 */
using System.Collections.Generic;
using Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
{
    internal class SeekElement
    {
        private readonly EbmlElementId elementId;
        private readonly ulong position;

        public SeekElement(EbmlElementId elementId, ulong position)
        {
            this.elementId = elementId;
            this.position = position;
        }

        public DataSpan Serialize()
        {
            var seekElements = new List<DataSpan>
            {
                EbmlElementSerializer.SerializeElement(EbmlElementId.SeekId, EbmlTypeSerializer.SerializeElementId(elementId)),
                EbmlElementSerializer.SerializeUnsignedIntegerElement(EbmlElementId.SeekPosition, position)
            };

            return EbmlElementSerializer.SerializeElement(EbmlElementId.Seek, new DataSpan(seekElements));
        }
    }
}
