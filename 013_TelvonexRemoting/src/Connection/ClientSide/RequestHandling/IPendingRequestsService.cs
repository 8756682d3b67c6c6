/*
 * Declares registering a request under a pipe id and a request id, which returns a typed task. It
 * also declares completing a request by its id, with either a response object or an exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Protocols;

namespace Telvonex.Remoting.Connection.ClientSide.RequestHandling
{
    internal interface IPendingRequestsService
    {
        Task<T> AddRequestAsync<T>(PipeId pipeId, Id requestId, CancellationToken ct);
        void SetResponse(Id requestId, object response);
        void SetFaultedRequest(Id requestId, Exception e);
    }
}
