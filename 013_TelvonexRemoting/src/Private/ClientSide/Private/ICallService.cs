/*
 * Declares an asynchronous contract that runs a method call against a remote address with a call
 * context and yields a typed result.
 */
namespace Telvonex.Remoting.Private.ClientSide.Private
{
    using Telvonex.Remoting.Common;
    using System.Threading;
    using System.Threading.Tasks;

    internal interface ICallService
    {
        Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, CallContext context, CancellationToken ct);
    }
}
