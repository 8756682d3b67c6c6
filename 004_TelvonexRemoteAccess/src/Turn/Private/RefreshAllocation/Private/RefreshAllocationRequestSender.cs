/*
 * Sends TURN Refresh requests over the control stream of a RefreshAllocationRequest, either to
 * keep an allocation alive or, in the delete form, to end it. Each request gets a fresh
 * transaction id and is built by the injected builder with a given nonce and realm. It is then
 * wrapped in a TurnRequest and handed to the turn request sender. The awaited send paths retry
 * once when the server answers with an UnauthorizedException, rebuilding the request with the
 * nonce and realm carried in the error. A second failure goes to the caller.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Turn.Private.RefreshAllocation.Private
{
    internal class RefreshAllocationRequestSender : IRefreshAllocationRequestSender
    {
        private readonly IRefreshAllocationRequestBuilder refreshAllocationRequestBuilder;
        private readonly IRefreshAllocationResponseParser refreshAllocationResponseParser;
        private readonly ITurnRequestSender turnRequestSender;

        public RefreshAllocationRequestSender(IRefreshAllocationRequestBuilder refreshAllocationRequestBuilder,
            IRefreshAllocationResponseParser refreshAllocationResponseParser, ITurnRequestSender turnRequestSender)
        {
            this.refreshAllocationRequestBuilder = refreshAllocationRequestBuilder;
            this.refreshAllocationResponseParser = refreshAllocationResponseParser;
            this.turnRequestSender = turnRequestSender;
        }

        public async Task<RefreshAllocationResult> SendRefreshAllocationRequestAsync(
            RefreshAllocationRequest refreshAllocationRequest, CancellationToken ct)
        {
            // The first attempt uses the nonce and realm stored in the allocation result from the
            // earlier exchange.
            var transactionId = RequestBuilderMethods.CreateTransactionId();

            var turnRequest = CreateAllocateRefreshRequest(transactionId, refreshAllocationRequest,
                refreshAllocationRequest.AllocationResult.Nonce,
                refreshAllocationRequest.AllocationResult.Realm);

            TurnResponse response;

            try
            {
                response = await turnRequestSender.SendTurnRequestAsync(turnRequest, ct);
                return refreshAllocationResponseParser.ParseRefreshAllocationResponse(response);
            }
            catch (UnauthorizedException exception)
            {
                // A retry must not reuse the rejected transaction id, so a new one is drawn before
                // the request is rebuilt with the server-supplied nonce and realm. These new
                // values serve this retry only; the caller's AllocationResult keeps the old ones.
                transactionId = RequestBuilderMethods.CreateTransactionId();
                turnRequest = CreateAllocateRefreshRequest(transactionId, refreshAllocationRequest, exception.ErrorData.Nonce,
                    exception.ErrorData.Realm);
            }
            // Reached only after an UnauthorizedException. Any exception from this second attempt,
            // including another UnauthorizedException, goes to the caller.
            response = await turnRequestSender.SendTurnRequestAsync(turnRequest, ct);
            return refreshAllocationResponseParser.ParseRefreshAllocationResponse(response);
        }

        /// <summary>
        /// Puts the refresh request on the stream without waiting for or parsing a reply and
        /// without the unauthorized retry. Any answer has to be read separately from the stream.
        /// </summary>
        public async Task WriteRefreshAllocationRequestAsync(RefreshAllocationRequest refreshAllocationRequest,
            CancellationToken ct)
        {
            var transactionId = RequestBuilderMethods.CreateTransactionId();

            var turnRequest = CreateAllocateRefreshRequest(transactionId, refreshAllocationRequest,
                refreshAllocationRequest.AllocationResult.Nonce,
                refreshAllocationRequest.AllocationResult.Realm);
            await turnRequestSender.WriteTurnRequestAsync(turnRequest, ct);
        }

        /// <summary>
        /// Sends the delete variant of the refresh request. Send failures still surface and get the
        /// same single unauthorized retry, but the reply's content is neither parsed nor returned.
        /// </summary>
        public async Task SendDeleteAllocationRequestAsync(RefreshAllocationRequest refreshAllocationRequest,
            CancellationToken ct)
        {
            var transactionId = RequestBuilderMethods.CreateTransactionId();
            var turnRequest = CreateAllocateDeleteRefreshRequest(transactionId, refreshAllocationRequest,
                refreshAllocationRequest.AllocationResult.Nonce, refreshAllocationRequest.AllocationResult.Realm);
            try
            {
                await turnRequestSender.SendTurnRequestAsync(turnRequest, ct);
                return;
            }
            catch (UnauthorizedException exception)
            {
                transactionId = RequestBuilderMethods.CreateTransactionId();
                turnRequest = CreateAllocateDeleteRefreshRequest(transactionId, refreshAllocationRequest,
                    exception.ErrorData.Nonce,
                    exception.ErrorData.Realm);
            }
            await turnRequestSender.SendTurnRequestAsync(turnRequest, ct);
        }

        /// <summary>
        /// Rebuilds a RefreshAllocationRequest with the given nonce and realm but the original
        /// stream, endpoint and credentials, so the builder encodes the values for this attempt.
        /// The same nonce and realm are also stored on the TurnRequest.
        /// </summary>
        private TurnRequest CreateAllocateDeleteRefreshRequest(byte[] transactionId,
            RefreshAllocationRequest refreshAllocationRequest,
            IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm)
        {
            var refreshRequest = refreshAllocationRequestBuilder.CreateDeleteAllocationRequest(transactionId,
                new RefreshAllocationRequest(refreshAllocationRequest.ControlStream, new AllocationResult(nonce, realm, refreshAllocationRequest.AllocationResult.IpEndPoint), refreshAllocationRequest.Credentials));

            var turnRequest = new TurnRequest(refreshAllocationRequest.ControlStream, refreshRequest, transactionId,
                nonce, realm, refreshAllocationRequest.Credentials);
            return turnRequest;
        }

        /// <summary>
        /// Same as the delete variant above, but asks the builder for a plain refresh message.
        /// </summary>
        private TurnRequest CreateAllocateRefreshRequest(byte[] transactionId,
            RefreshAllocationRequest refreshAllocationRequest,
            IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm)
        {
            var refreshRequest = refreshAllocationRequestBuilder.CreateAllocationRefreshRequest(transactionId,
                new RefreshAllocationRequest(refreshAllocationRequest.ControlStream, new AllocationResult(nonce, realm, refreshAllocationRequest.AllocationResult.IpEndPoint), refreshAllocationRequest.Credentials));

            var turnRequest = new TurnRequest(refreshAllocationRequest.ControlStream, refreshRequest, transactionId,
                nonce, realm, refreshAllocationRequest.Credentials);
            return turnRequest;
        }
    }
}
