/*
 * Sends TURN requests over each request's own stream and, when a reply is expected, reads and
 * checks it. SendTurnRequestAsync writes the request bytes, reads a header and then the number of
 * attribute bytes the header declares, and parses the result. It rejects the reply if its
 * transaction id differs from the request's, and then verifies its message integrity with the
 * request's credentials and realm. WriteTurnRequestAsync only writes, leaving any reply unread on
 * the stream.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RemoteAccess.Common;
using Telvonex.RemoteAccess.Net;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.RemoteAccess.Turn.Private
{
    /// <summary>
    /// Handles communication with a turn server. Sends requests and parses responses.
    /// </summary>
    internal class TurnRequestSender : ITurnRequestSender
    {
        private const int StunMessageLengthStartIndex = 2;

        private readonly IStunMessageParser stunMessageParser;

        public TurnRequestSender(IStunMessageParser stunMessageParser)
        {
            this.stunMessageParser = stunMessageParser;
        }

        public async Task<TurnResponse> SendTurnRequestAsync(TurnRequest turnRequest, CancellationToken ct)
        {
            Parameter.RequiresNotNull(turnRequest);

            try
            {
                await WriteRequestAsync(turnRequest, ct);
                var message = await ReadResponseAsync(turnRequest.Stream, ct);
                var parsedMessage = stunMessageParser.Parse(message);

                // The id check runs before integrity verification, so a reply belonging to another
                // transaction fails with a message showing both ids as hex pairs written by
                // BitConverter.ToString.
                if (!turnRequest.TransactionId.SequenceEqual(parsedMessage.TransactionId))
                {
                    throw new TurnCommunicationException(string.Format(CultureInfo.InvariantCulture, "Transacation id of response {0} does not match transaction id of request {1}", BitConverter.ToString(parsedMessage.TransactionId.ToArray()), BitConverter.ToString(turnRequest.TransactionId)), null);
                }

                parsedMessage.VerifyMessageIntegrity(turnRequest.Credentials, turnRequest.Realm);
                return parsedMessage;
            }
            catch(RemoteAccessStreamException e)
            {
                Log.Warn("Error when sending turn request");
                throw new TurnCommunicationException("Error when sending turn request", e);
            }
        }

        public async Task WriteTurnRequestAsync(TurnRequest turnRequest, CancellationToken ct)
        {
            Parameter.RequiresNotNull(turnRequest);

            try
            {
                await WriteRequestAsync(turnRequest, ct);
            }
            catch (RemoteAccessStreamException e)
            {
                Log.Warn("Error when sending turn request");
                throw new TurnCommunicationException("Error when sending turn request", e);
            }
        }

        private static async Task WriteRequestAsync(TurnRequest turnRequest, CancellationToken ct)
        {
            // The whole request is written in one call starting at offset zero.
            await turnRequest.Stream.WriteAsync(turnRequest.Request.ToArray(), 0, turnRequest.Request.ToArray().Length, ct);
        }

        private static async Task<byte[]> ReadResponseAsync(IStreamWrapper stream, CancellationToken ct)
        {
            var stunHeader = await stream.ReadBytesAsync(TurnConstants.StunHeaderLength, ct);

            // The two bytes at offset 2 give the attribute byte count, cast to ushort so values of
            // 0x8000 and above stay positive.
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
