/*
 * Serializes one SeekHead entry as an EBML Seek master element: a SeekID child holding the encoded
 * id of the target element, then a SeekPosition child holding the given position.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Containers.Ebml;

namespace Telvonex.MediaStreaming.Containers.Matroska
{
    internal class SeekElement : MasterElement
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
            // SeekID is not an integer element; its payload is the id bytes from
            // EbmlTypeSerializer.SerializeElementId, wrapped with SerializeElement.
            var data = new List<DataSpan>
            {
                SerializeElement(EbmlElementId.SeekID, EbmlTypeSerializer.SerializeElementId(elementId)),
                SerializeUnsignedIntegerElement(EbmlElementId.SeekPosition, position)
            };

            return SerializeElement(EbmlElementId.Seek, new DataSpan(data));
        }
    }
}
