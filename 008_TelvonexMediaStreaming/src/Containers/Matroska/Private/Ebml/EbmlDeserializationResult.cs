/*
 * Holds a decoded unsigned value together with the number of bytes its encoding took, so callers
 * can advance their read count.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska.Private.Ebml
{
    internal class EbmlDeserializationResult
    {
        public EbmlDeserializationResult(ulong result, uint bytesRead)
        {
            Result = result;
            BytesRead = bytesRead;
        }

        public ulong Result { get; }
        public uint BytesRead { get; }
    }
}
