/*
 * Pairs a parsed protocol header with the raw message bytes, exposing only the header's operation
 * and the unchanged bytes.
 */
namespace Telvonex.RemoteAccess.Net
{
    internal class IceMessage
    {
        private readonly ProtocolHeader header;

        public IceMessage(ProtocolHeader header, byte[] messageBytes)
        {
            this.header = header;
            this.Message = messageBytes;
        }

        public Operation Operation => this.header.Operation;

        public byte[] Message { get; }
    }
}
