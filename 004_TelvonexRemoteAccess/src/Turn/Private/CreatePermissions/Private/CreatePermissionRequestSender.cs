/*
 * Sends TURN CreatePermission requests for a peer address, either waiting for and parsing the
 * reply (SendAsync) or only writing the request (WriteAsync). SendAsync signs first with the nonce
 * and realm in the request. On each unauthorized rejection inside its loop, it rebuilds the
 * message with the nonce and realm from that error under a new transaction ID. Any other exception
 * in the loop is logged as a warning and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.RemoteAccess.Common;

namespace Telvonex.RemoteAccess.Turn.Private.CreatePermissions.Private {
    internal class CreatePermissionRequestSender : ICreatePermissionRequestSender {
        private readonly ICreatePermissionRequestBuilder _createPermissionRequestBuilder;
        private readonly ICreatePermissionResponseParser _createPermissionResponseParser;
        private readonly ITurnRequestSender _turnRequestSender;

        public CreatePermissionRequestSender(ICreatePermissionRequestBuilder connectRequestBuilder, ICreatePermissionResponseParser connectResponseParser, ITurnRequestSender turnRequestSender) {
            _createPermissionRequestBuilder = connectRequestBuilder;
            _createPermissionResponseParser = connectResponseParser;
            _turnRequestSender = turnRequestSender;
        }

        public async Task<CreatePermissionResult> SendAsync(CreatePermissionRequest connectRequest, CancellationToken ct) {
            CreatePermissionResult result;
            var transactionId = RequestBuilderMethods.CreateTransactionId();
            var turnRequest = CreateTurnRequest(connectRequest, transactionId);
            TurnResponse turnResponse;
            // Up to RetryAttempts tries run in the loop, then one final send outside any catch,
            // giving at most RetryAttempts + 1 sends. With RetryAttempts 0 only the final send
            // runs.
            for (var i = 0; i < connectRequest.RetryAttempts; i++) {
                try {
                    turnResponse = await _turnRequestSender.SendTurnRequestAsync(turnRequest, ct);
                    result = _createPermissionResponseParser.ParseConnectResponse(turnResponse);
                } catch (UnauthorizedException e) {
                    transactionId = RequestBuilderMethods.CreateTransactionId();
                    turnRequest = CreateTurnRequest(connectRequest, e.ErrorData.Nonce, e.ErrorData.Realm, transactionId);
                    continue;
                } catch (Exception e) {
                    Log.Warn($"Exception {e}");
                    // A bare throw keeps the original stack trace.
                    throw;
                }
                return result;
            }
            // Failures in this final send are neither caught nor logged here.
            turnResponse = await _turnRequestSender.SendTurnRequestAsync(turnRequest, ct);
            result = _createPermissionResponseParser.ParseConnectResponse(turnResponse);
            return result;
        }

        public async Task WriteAsync(CreatePermissionRequest connectRequest, CancellationToken ct) {
            // Signs with the stored nonce and realm, makes no unauthorized retry, and parses no
            // reply.
            var transactionId = RequestBuilderMethods.CreateTransactionId();
            var turnRequest = CreateTurnRequest(connectRequest, transactionId);
            await _turnRequestSender.WriteTurnRequestAsync(turnRequest, ct);
        }

        private TurnRequest CreateTurnRequest(CreatePermissionRequest permissionRequest, byte[] transactionId) {
            var createPermissionRequest = _createPermissionRequestBuilder.CreatePermissionRequest(permissionRequest.PeerAddress, permissionRequest.Nonce, permissionRequest.Credentials, permissionRequest.Realm, transactionId);
            return new TurnRequest(permissionRequest.Stream, createPermissionRequest, transactionId, permissionRequest.Nonce, permissionRequest.Realm, permissionRequest.Credentials);
        }

        private TurnRequest CreateTurnRequest(CreatePermissionRequest permissionRequest, IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm, byte[] transactionId) {
            var credentials = permissionRequest.Credentials;
            var stream = permissionRequest.Stream;
            var peerAddress = permissionRequest.PeerAddress;
            var createPermissionRequest = _createPermissionRequestBuilder.CreatePermissionRequest(
                    peerAddress, nonce, credentials, realm, transactionId);
            return new TurnRequest(stream, createPermissionRequest, transactionId, nonce, realm, credentials);
        }
    }
}
