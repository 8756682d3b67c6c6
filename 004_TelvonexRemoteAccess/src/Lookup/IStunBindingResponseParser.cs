/*
 * Declares turning the TurnResponse to a STUN binding request into an IPEndPoint.
 */
using System.Net;
using Telvonex.RemoteAccess.Turn.Private;

namespace Telvonex.RemoteAccess.Lookup
{
    internal interface IStunBindingResponseParser
    {
        IPEndPoint ParseStunBindingResponse(TurnResponse response);
    }
}
