/*
 * Describes one outstanding request, keyed by pipe ID and request ID and carrying its expected
 * response type. It is completed with either a response object or an exception.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Protocols;
using System;

namespace Telvonex.Remoting.Private.ClientSide.RequestHandling {
    interface IPendingRequest {
        Type ResponseType { get; }
        PipeId PipeId { get; }
        Id RequestId { get; }

        void SetResponse(object response); 
        void SetFaultedRequest(Exception exception);
    }
}
