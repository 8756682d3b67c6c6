/*
 * Declares one outstanding request with its request and connection ids and expected response type,
 * completed by a response or an exception.
 */
namespace Telvonex.Remoting.Private.ClientSide.Private.RequestHandling {
    using Telvonex.Remoting.Common;
    using Telvonex.Remoting.Private.Connections;
    using System;

    internal interface IPendingRequest {
        Type ResponseType { get; }
        ConnectionId ConnectionId { get; }
        Id RequestId { get; }
        void SetResponse(Object response);
        void SetFaultedRequest(Exception exception);
    }
}
