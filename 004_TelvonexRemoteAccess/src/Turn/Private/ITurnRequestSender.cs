/*
 * Declares sending one TurnRequest and awaiting its TurnResponse, cancellable by token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Turn.Private
{
    internal interface ITurnRequestSender
    {
        Task<TurnResponse> SendTurnRequestAsync(TurnRequest turnRequest, CancellationToken ct);
    }
}
