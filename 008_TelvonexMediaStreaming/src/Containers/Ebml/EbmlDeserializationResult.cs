/*
 * Holds a raw decoded variable-size integer and how many bytes it took.
 */
namespace Telvonex.MediaStreaming.Containers.Ebml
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
