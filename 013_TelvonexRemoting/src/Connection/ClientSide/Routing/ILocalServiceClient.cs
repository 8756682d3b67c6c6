/*
 * Declares one typed asynchronous call that takes a method call, a remote URI, a call context and
 * a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.ClientSide.Routing
{
    internal interface ILocalServiceClient
    {
        Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, Telvonex.Remoting.Common.CallContext context, CancellationToken ct);
    }
}
