/*
 * Runs the Allocate exchange as a two-step challenge. An unsigned request goes out first. If the
 * server rejects it as unauthorized, the nonce and realm from that error build one signed request,
 * which is sent and parsed. A first-try success yields a result with empty nonce and realm, while
 * the signed path yields the nonce and realm that were used.
 */
using Telvonex.RemoteAccess.Common;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Turn.Private.Allocate.Private {
    internal class AllocateRequestSender : IAllocateRequestSender {
        private readonly IAllocateResponseParser allocateResponseParser;
        private readonly IAllocateRequestBuilder allocateRequestBuilder;
        private readonly ITurnRequestSender turnRequestSender;

        public AllocateRequestSender(IAllocateResponseParser allocateResponseParser, IAllocateRequestBuilder allocateRequestBuilder, ITurnRequestSender turnRequestSender) {
            this.allocateResponseParser = allocateResponseParser;
            this.allocateRequestBuilder = allocateRequestBuilder;
            this.turnRequestSender = turnRequestSender;
        }

        public async Task<AllocationResult> SendAllocateRequestAsync(AllocateRequest allocateRequest, CancellationToken ct) {
            AllocationResult allocationResult;
            var transactionId = RequestBuilderMethods.CreateTransactionId();
            var unauthorizedAllocationRequest = CreateUnauthorizedTurnRequest(allocateRequest, transactionId);
            IReadOnlyList<byte> nonce;
            IReadOnlyList<byte> realm;
            TurnResponse turnResponse;
            try {
                turnResponse = await turnRequestSender.SendTurnRequestAsync(unauthorizedAllocationRequest, ct);
                allocationResult = allocateResponseParser.ParseAllocateResponse(turnResponse);
                return allocationResult;
            } catch (UnauthorizedException e) {
                nonce = e.ErrorData.Nonce;
                realm = e.ErrorData.Realm;
            }
            // A new transaction ID is drawn because the signed message is a new request, not a
            // retransmission of the first. A second unauthorized rejection is not caught and
            // propagates.
            transactionId = RequestBuilderMethods.CreateTransactionId();
            var allocationRequest = CreateTurnRequest(allocateRequest, nonce, realm, transactionId);
            turnResponse = await turnRequestSender.SendTurnRequestAsync(allocationRequest, ct);
            // Passing nonce and realm makes the result carry the values the signed request used.
            allocationResult = allocateResponseParser.ParseAllocateResponse(turnResponse, nonce, realm);
            return allocationResult;
        }

        private TurnRequest CreateTurnRequest(AllocateRequest allocateRequest, IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm, byte[] transactionId) {
            var authorizedAllocationRequest = allocateRequestBuilder.CreateAllocateRequest(nonce, allocateRequest.Credentials, realm, transactionId);
            return new TurnRequest(allocateRequest.Stream, authorizedAllocationRequest, transactionId, nonce, realm, allocateRequest.Credentials);
        }

        private TurnRequest CreateUnauthorizedTurnRequest(AllocateRequest allocateRequest, byte[] transactionId) {
            var unauthorizedAllocationRequest = allocateRequestBuilder.CreateUnauthorizedAllocateRequest(transactionId);
            return new TurnRequest(allocateRequest.Stream, unauthorizedAllocationRequest, transactionId);
        }
    }
}
