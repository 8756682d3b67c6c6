/*
 * Parses a TurnResponse into an IPEndPoint, or returns null when parsing fails.
 */
using System.Net;
using Telvonex.RemoteAccess.Connection;
using Telvonex.RemoteAccess.Turn;

namespace Telvonex.RemoteAccess.Lookup.Private
{
    internal interface IStunBindingResponseParser
    {
        IPEndPoint ParseStunBindingResponse(TurnResponse response);
    }
}
