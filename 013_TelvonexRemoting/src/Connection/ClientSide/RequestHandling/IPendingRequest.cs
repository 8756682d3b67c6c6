/*
 * Describes one outstanding request by its expected response type, pipe id and request id. A
 * caller completes it with either a response object or an exception.
 */
using System;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Protocols;

namespace Telvonex.Remoting.Connection.ClientSide.RequestHandling
{
    internal interface IPendingRequest
    {
        Type ResponseType { get; }
        PipeId PipeId { get; }
        Id RequestId { get; }
        void SetResponse(object response);
        void SetFaultedRequest(Exception exception);
    }
}
