/*
 * Registers a request under a pipe ID and a request ID with a cancellation token, and returns a
 * typed task. SetResponse and SetFaultedRequest address a request by its request ID alone, without
 * the pipe ID.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Protocols;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.ClientSide.RequestHandling
{
    interface IPendingRequestsService
    {
        Task<T> AddRequestAsync<T>(PipeId pipeId, Id requestId, CancellationToken ct);
        void SetResponse(Id requestId, object response); 
        void SetFaultedRequest(Id requestId, Exception e); 
    }
}
