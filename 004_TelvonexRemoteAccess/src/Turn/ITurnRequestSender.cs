/*
 * SendTurnRequestAsync returns a TurnResponse for a request; WriteTurnRequestAsync only writes the
 * request and returns no response.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Turn
{
    internal interface ITurnRequestSender
    {
        Task<TurnResponse> SendTurnRequestAsync(TurnRequest turnRequest, CancellationToken ct);

        Task WriteTurnRequestAsync(TurnRequest turnRequest, CancellationToken ct);
    }
}
