/*
 * Immutable pairing of a request Id with the MethodCall it identifies, carried in Message as
 * Request.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Common
{
    internal class MethodRequest
    {
        public MethodRequest(Id requestId, MethodCall methodCall)
        {
            RequestId = requestId;
            MethodCall = methodCall;
        }
        public Id RequestId { get; private set; }
        public MethodCall MethodCall { get; private set; }
    }
}
