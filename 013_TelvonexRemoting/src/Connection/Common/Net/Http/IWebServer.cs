/*
 * Declares listening on a server URI string with service options, bounded by a cancellation token.
 */
using System.Threading;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Common.Net.Http
{
    internal interface IWebServer
    {
        void ListenOn(string serverUri, ServiceOptions serviceOptions, CancellationToken ct);
    }
}
