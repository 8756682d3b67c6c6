/*
 * Receives one STUN message from a stream and returns it parsed and integrity-checked. The header
 * is read first to learn how many attribute bytes follow. Exactly that many bytes are read next,
 * and only then do the injected parser and the message's own verification run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RemoteAccess.Common;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Turn.Private
{
    /// <summary>
    /// Reads the control connection to the peers.
    /// </summary>
    internal class TurnReader : ITurnReader
    {
        private const int StunMessageLengthStartIndex = 2;

        private readonly IStunMessageParser stunMessageParser;

        public TurnReader(IStunMessageParser stunMessageParser)
        {
            this.stunMessageParser = stunMessageParser;
        }

        /// <summary>
        /// Only stream failures are wrapped in TurnCommunicationException; exceptions from parsing
        /// or integrity verification pass to the caller unchanged.
        /// </summary>
        public async Task<TurnProtocolMessage> ReceiveTurnAsync(IStreamWrapper stream, IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm, System.Net.NetworkCredential credentials, CancellationToken ct)
        {
            byte[] message;
            try
            {
                message = await ReadMessageAsync(stream, ct);
                var parsedMessage = stunMessageParser.Parse(message);

                parsedMessage.VerifyMessageIntegrity(credentials, realm);
                return parsedMessage;
            }
            catch (RemoteAccessStreamException e)
            {
                throw new TurnCommunicationException("Error when reading turn request", e);
            }
        }

        private static async Task<byte[]> ReadMessageAsync(IStreamWrapper stream, CancellationToken ct)
        {
            var stunHeader = await stream.ReadBytesAsync(TurnConstants.StunHeaderLength, ct);

            // For example, a header whose length bytes are 0x00 0x30 makes the next read ask for
            // 48 bytes; the ushort cast keeps lengths of 0x8000 and above positive.
            var length = GetMessageLength(stunHeader);
            var stunAttributes = await stream.ReadBytesAsync(length, ct);
            return ArrayMethods.CombineByteArrays(stunHeader, stunAttributes);
        }

        private static int GetMessageLength(byte[] stunHeader)
        {
            return (ushort)System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt16(stunHeader, StunMessageLengthStartIndex));
        }
    }
}
