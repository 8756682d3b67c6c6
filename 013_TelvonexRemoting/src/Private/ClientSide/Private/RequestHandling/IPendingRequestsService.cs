/*
 * Declares a registry of outstanding requests: adding one yields a task for its typed result, and
 * later responses, exceptions and response-type lookups are matched by request id.
 */
namespace Telvonex.Remoting.Private.ClientSide.Private.RequestHandling {
    using Telvonex.Remoting.Common;
    using Telvonex.Remoting.Private.Connections;
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    internal interface IPendingRequestsService {
        Task<T> AddRequestAsync<T>(ConnectionId connectionId, Id requestId, CancellationToken ct);
        bool TryGetResponseType(Id requestId, out Type returnType);
        void SetResponse(Id requestId, Object response);
        void SetFaultedRequest(Id requestId, Exception e);
    }
}
