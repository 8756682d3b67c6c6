/*
 * Declares the client transport contract for a RemoteUri. It covers a typed method call, SendAsync
 * and PostAsync for Data, SendMessageAsync for a Message, and a packet send that takes a runtime
 * type. It also has connect, disconnect and close, plus HandleResponseAsync, which takes an
 * incoming Response together with its call context.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;

namespace Telvonex.Remoting.Connection.ClientSide.RequestHandling
{
    internal interface IServiceClient
    {
        Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, CancellationToken ct);
        Task SendAsync(Data data, RemoteUri remoteUri, CancellationToken ct);
        Task PostAsync(Data data, RemoteUri remoteUri, CancellationToken ct);
        Task SendMessageAsync(Message message, RemoteUri remoteUri, CancellationToken ct);
        Task SendPacketAsync(System.Type type, object data, RemoteUri remoteUri, CancellationToken ct);

        Task ConnectAsync(RemoteUri remoteUri, CancellationToken ct);

        void Disconnect(RemoteUri remoteUri);
        void Close();
        Task HandleResponseAsync(Response response, Telvonex.Remoting.Common.CallContext context);
    }
}
