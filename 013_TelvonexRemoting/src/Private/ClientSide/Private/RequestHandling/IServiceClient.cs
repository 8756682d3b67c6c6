/*
 * Declares the client-side transport contract that carries method calls, data and messages to a
 * remote address, manages connections to it, and accepts incoming responses together with their
 * call context.
 */
namespace Telvonex.Remoting.Private.ClientSide.Private.RequestHandling
{
	using Telvonex.Remoting.Common;
	using Telvonex.Remoting.Private.Common;
	using System.Threading;
	using System.Threading.Tasks;

	internal interface IServiceClient
	{
		Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, CancellationToken ct);

		Task SendAsync(Data data, RemoteUri remoteUri, CancellationToken ct);

		Task PostAsync(Data data, RemoteUri remoteUri, CancellationToken ct);

        Task SendMessageAsync(Message message, RemoteUri remoteUri, CancellationToken ct);

        Task ConnectAsync(RemoteUri remoteUri, CancellationToken ct);

		void Disconnect(RemoteUri remoteUri);

		void Close();

		Task HandleResponseAsync(Response response, CallContext context);
	}
}
