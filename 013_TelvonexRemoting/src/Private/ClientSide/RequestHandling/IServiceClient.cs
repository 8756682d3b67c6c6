/*
 * Client-side contract for talking to a remote URI. It makes typed method calls, sends or posts
 * Data, sends a Message or a type-tagged packet object, connects, disconnects and closes, and
 * every call that takes a remote URI also takes a cancellation token. HandleResponseAsync is the
 * inbound path and takes a Response together with its call context.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.ClientSide.RequestHandling
{
    interface IServiceClient
    {
        Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, CancellationToken ct) ;
        Task SendAsync(Data data, RemoteUri remoteUri, CancellationToken ct);
        Task PostAsync(Data data, RemoteUri remoteUri, CancellationToken ct);
        Task SendMessageAsync(Message message, RemoteUri remoteUri, CancellationToken ct);
        Task SendPacketAsync(Type type, object data, RemoteUri remoteUri, CancellationToken ct);
        Task ConnectAsync(RemoteUri remoteUri, CancellationToken ct);
        void Disconnect(RemoteUri remoteUri);
        void Close();
        Task HandleResponseAsync(Response response, CallContext context);
    }
}
