/*
 * Declares a client-side call contract. It has one generic asynchronous call that takes a method
 * call, a remote URI, a call context and a token, plus connect, disconnect and close.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.ClientSide
{
    internal interface ICallService
    {
        Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, Telvonex.Remoting.Common.CallContext context, CancellationToken ct);
        Task ConnectAsync(RemoteUri remoteUri, CancellationToken ct);
        void Disconnect(RemoteUri remoteUri);
        void Close();
    }
}
