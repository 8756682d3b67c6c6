/*
 * Declares starting a Relay from a source port to a target IP endpoint.
 */
using System.Net;

namespace Telvonex.Remoting.Connection.Common.Net
{
    internal interface IRelayService
    {
        Relay StartRelay(int sourcePort, IPEndPoint targetEndpoint);
    }
}
