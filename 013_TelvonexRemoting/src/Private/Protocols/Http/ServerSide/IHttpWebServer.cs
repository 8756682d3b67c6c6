/*
 * Declares a server that listens on an address given as a string, with a cancellation token.
 */
namespace Telvonex.Remoting.Private.Protocols.Http.ServerSide
{
    using System;
    using System.Threading;

    internal interface IHttpWebServer
    {
        void ListenOn(String serverUri, CancellationToken ct);
    }
}
