/*
 * Sends a TURN ConnectionBind request and verifies the reply, resending once when the server
 * answers with an unauthorized or stale-nonce error. The first attempt is signed with the nonce
 * and realm stored in the request. A resend is signed with the nonce and realm carried by the
 * exception, under a fresh transaction ID. Nothing is returned; success means no exception was
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.RemoteAccess.Common;

namespace Telvonex.RemoteAccess.Turn.Private.ConnectionBind.Private {
    internal class ConnectionBindRequestSender : IConnectionBindRequestSender {
        private readonly IConnectionBindRequestBuilder connectionBindRequestBuilder;
        private readonly IConnectionBindResponseVerifier connectionBindResponseVerifier;
        private readonly ITurnRequestSender turnRequestSender;

        public ConnectionBindRequestSender(IConnectionBindRequestBuilder connectionBindRequestBuilder, IConnectionBindResponseVerifier connectionBindResponseVerifier, ITurnRequestSender turnRequestSender) {
            this.connectionBindRequestBuilder = connectionBindRequestBuilder;
            this.connectionBindResponseVerifier = connectionBindResponseVerifier;
            this.turnRequestSender = turnRequestSender;
        }

        public async Task SendAsync(ConnectionBindRequest connectionBindRequest, CancellationToken ct) {
            var transactionId = RequestBuilderMethods.CreateTransactionId();
            var turnRequest = CreateTurnRequest(connectionBindRequest, transactionId);
            // Only one resend is made: an exception thrown inside either catch block, including
            // another unauthorized or stale-nonce error, propagates to the caller.
            try {
                var connectionBindResponse = await turnRequestSender.SendTurnRequestAsync(turnRequest, ct);
                connectionBindResponseVerifier.VerifyConnectionBindResponse(connectionBindResponse);
            } catch (UnauthorizedException e) {
                Log.Info("Got unauthorized exception. {0}", e);
                var errorData = e.ErrorData;
                transactionId = RequestBuilderMethods.CreateTransactionId();
                turnRequest = CreateTurnRequest(connectionBindRequest, errorData.Nonce, errorData.Realm, transactionId);
                var connectionBindResponse = await turnRequestSender.SendTurnRequestAsync(turnRequest, ct);
                connectionBindResponseVerifier.VerifyConnectionBindResponse(connectionBindResponse);
            } catch (StaleNonceException e) {
                Log.Info("Got stale nonce exception. {0}", e);
                var errorData = e.ErrorData;
                transactionId = RequestBuilderMethods.CreateTransactionId();
                turnRequest = CreateTurnRequest(connectionBindRequest, errorData.Nonce, errorData.Realm, transactionId);
                var connectionBindResponse = await turnRequestSender.SendTurnRequestAsync(turnRequest, ct);
                connectionBindResponseVerifier.VerifyConnectionBindResponse(connectionBindResponse);
            }
        }

        private TurnRequest CreateTurnRequest(ConnectionBindRequest connectionBindRequest, byte[] transactionId) {
            var connectionBindMessage = connectionBindRequestBuilder.CreateConnectionBindRequest(
                    connectionBindRequest.ConnectionId, connectionBindRequest.Nonce, connectionBindRequest.Credentials, connectionBindRequest.Realm, transactionId);
            return new TurnRequest(connectionBindRequest.Stream, connectionBindMessage, transactionId, connectionBindRequest.Nonce, connectionBindRequest.Realm, connectionBindRequest.Credentials);
        }

        /// <summary>
        /// Unlike the overload above, the message bytes are signed with the nonce and realm passed
        /// in rather than the stored ones.
        /// </summary>
        private TurnRequest CreateTurnRequest(ConnectionBindRequest connectionBindRequest, IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm, byte[] transactionId) {
            var connectionBindMessage = connectionBindRequestBuilder.CreateConnectionBindRequest(
                    connectionBindRequest.ConnectionId, nonce, connectionBindRequest.Credentials, realm, transactionId);
            return new TurnRequest(connectionBindRequest.Stream, connectionBindMessage, transactionId, connectionBindRequest.Nonce, connectionBindRequest.Realm, connectionBindRequest.Credentials);
        }
    }
}
