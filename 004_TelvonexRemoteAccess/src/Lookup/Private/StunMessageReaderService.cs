/*
 * Reads one complete STUN message from a stream wrapper. It first reads the fixed 20-byte header,
 * then reads as many body bytes as the header's length field gives, and returns the header and
 * body joined in one array. A RemoteAccessStreamException is logged and rethrown as a
 * TurnCommunicationException, while other exception types pass through unwrapped.
 */
namespace Telvonex.RemoteAccess.Lookup.Private
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.RemoteAccess.Common;
    using Telvonex.RemoteAccess.Net;
    using Telvonex.RemoteAccess.Turn;
    using Telvonex.RemoteAccess.Turn.Private;

    internal class StunMessageReaderService : IStunMessageReaderService
    {
        #region Fields

        private const int StunMessageLengthStartIndex = 2;

        private const int StunHeaderLength = 20;

        #endregion

        #region Methods

        public async Task<byte[]> ReadStunMessageAsync(IStreamWrapper stream, CancellationToken ct)
        {
            Parameter.RequiresNotNull(stream);

            try
            {
                return await ReadMessageAsync(stream, ct);
            }
            catch (RemoteAccessStreamException exception)
            {
                Log.Warn("Error when reading Stun message. {0}", exception);
                throw new TurnCommunicationException("Error when reading stun message", exception);
            }
        }

        private static async Task<byte[]> ReadMessageAsync(IStreamWrapper stream, CancellationToken ct)
        {
            byte[] bytes = await stream.ReadBytesAsync(StunHeaderLength, ct);
            // Bytes 2 and 3 of the header hold the body length in network byte order. The signed
            // read is cast back to unsigned so that lengths above 32767 survive: 0x80 0x00 reads
            // as -32768, and the cast turns it into 32768.
            var messageLength = (UInt16)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(bytes, StunMessageLengthStartIndex));

            byte[] data = await stream.ReadBytesAsync(messageLength, ct);

            byte[] combinedBytes = ArrayMethods.CombineByteArrays(bytes, data);

            return combinedBytes;
        }

        #endregion
    }
}
