/*
 * Sends a TURN Connect request and returns the connection ID from the success reply, renewing
 * nonce and realm when the server rejects the request as unauthorized. The first request is signed
 * with the nonce and realm already held in the ConnectRequest. Each unauthorized rejection inside
 * the loop rebuilds the request with the nonce and realm from that error under a new transaction
 * ID.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RemoteAccess.Common;

namespace Telvonex.RemoteAccess.Turn.Private.Connect.Private {
    internal class ConnectRequestSender : IConnectRequestSender {
        private readonly IConnectRequestBuilder connectRequestBuilder;
        private readonly IConnectResponseParser connectResponseParser;
        private readonly ITurnRequestSender turnRequestSender;

        public ConnectRequestSender(IConnectRequestBuilder connectRequestBuilder, IConnectResponseParser connectResponseParser, ITurnRequestSender turnRequestSender) {
            this.connectRequestBuilder = connectRequestBuilder;
            this.connectResponseParser = connectResponseParser;
            this.turnRequestSender = turnRequestSender;
        }

        public async Task<ConnectResult> SendAsync(ConnectRequest connectRequest, CancellationToken ct) {
            ConnectResult result;
            var transactionId = RequestBuilderMethods.CreateTransactionId();
            var turnRequest = CreateTurnRequest(connectRequest, transactionId);
            TurnResponse turnResponse;
            // The loop runs RetryAttempts times, and one more send follows outside any catch, so
            // there are at most RetryAttempts + 1 sends and a rejection on the last one
            // propagates. With RetryAttempts 0 only that final send happens. Other exceptions
            // propagate at once.
            for (var i = 0; i < connectRequest.RetryAttempts; i++) {
                try {
                    turnResponse = await turnRequestSender.SendTurnRequestAsync(turnRequest, ct);
                    result = connectResponseParser.ParseConnectResponse(turnResponse);
                } catch (UnauthorizedException e) {
                    transactionId = RequestBuilderMethods.CreateTransactionId();
                    turnRequest = CreateTurnRequest(connectRequest, e.ErrorData.Nonce, e.ErrorData.Realm, transactionId);
                    continue;
                }
                return result;
            }
            turnResponse = await turnRequestSender.SendTurnRequestAsync(turnRequest, ct);
            result = connectResponseParser.ParseConnectResponse(turnResponse);
            return result;
        }

        private TurnRequest CreateTurnRequest(ConnectRequest connectRequest, byte[] transactionId) {
            var createPermissionRequest = connectRequestBuilder.CreateConnectRequest(connectRequest.PeerAddress, connectRequest.Nonce, connectRequest.Credentials, connectRequest.Realm, transactionId);
            return new TurnRequest(connectRequest.Stream, createPermissionRequest, transactionId, connectRequest.Nonce, connectRequest.Realm, connectRequest.Credentials);
        }

        private TurnRequest CreateTurnRequest(ConnectRequest connectRequest, IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm, byte[] transactionId) {
            var createPermissionRequest = connectRequestBuilder.CreateConnectRequest(
                    connectRequest.PeerAddress, nonce, connectRequest.Credentials, realm, transactionId);
            return new TurnRequest(connectRequest.Stream, createPermissionRequest, transactionId, nonce, realm, connectRequest.Credentials);
        }
    }
}
