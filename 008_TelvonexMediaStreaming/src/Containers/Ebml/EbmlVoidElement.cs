/*
 * Builds a void element exactly totalElementSize bytes long; because the 8-byte size header's
 * length ignores the value, a first header measures it and zero bytes fill what follows.
 */
namespace Telvonex.MediaStreaming.Containers.Ebml
{
    internal class EbmlVoidElement : EbmlElement
    {
        public static DataSpan GetSerializedElementData(ulong totalElementSize)
        {
            DataSpan fixedSizeHeader = SerializeFixedSizeElementHeader(EbmlElementId.EbmlVoid, 0);
            DataSpan headerWithTotalElementSize = 
                SerializeFixedSizeElementHeader(EbmlElementId.EbmlVoid, totalElementSize - fixedSizeHeader.Length);

            return new DataSpan(new DataSpan[] { headerWithTotalElementSize, new byte[totalElementSize - headerWithTotalElementSize.Length] });
        }
    }
}
