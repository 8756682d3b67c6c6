/*
 * Client-side contract for making a method call against a remote URI with a call context, which
 * returns a typed task. It also connects to and disconnects from a single URI, and has a Close
 * method that takes no arguments.
 */
using Telvonex.Remoting.Common;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.ClientSide 
{
    interface ICallService
    {
        Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, CallContext context, CancellationToken ct);
        Task ConnectAsync(RemoteUri remoteUri, CancellationToken ct);
        void Disconnect(RemoteUri remoteUri);
        void Close();
    }
}
