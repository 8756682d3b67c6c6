/*
 * Pairs a decoded size, null when unknown, with the bytes it took.
 */
namespace Telvonex.MediaStreaming.Containers.Ebml
{
    internal class EbmlUInt64DeserializationResult
    {
        public EbmlUInt64DeserializationResult(ulong? value, uint bytesRead)
        {
            Value = value;
            BytesRead = bytesRead;
        }

        public ulong? Value { get; }
        public uint BytesRead { get; }
    }
}
