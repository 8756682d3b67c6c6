/*
 * Starts a Relay from a source port number to a target IP endpoint.
 */
using System.Net;

namespace Telvonex.Remoting.Private.Common.Net
{
    interface IRelayService
    {
        Relay StartRelay(int sourcePort, IPEndPoint targetEndpoint);
    }
}
