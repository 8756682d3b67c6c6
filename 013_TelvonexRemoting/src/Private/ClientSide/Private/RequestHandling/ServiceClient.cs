/*
 * Sends remote calls and data over pooled connections and matches replies back to their callers.
 * CallAsync and SendAsync register a pending request under a call id on the connection, serialize
 * a Message and write it as a packet, then await the pending task. HandleResponseAsync later
 * completes that task when a Response with the same RequestId comes in. PostAsync and
 * SendMessageAsync register nothing and return once the packet is written. Connections come from
 * the connection service, which also closes one or all of them.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Connections;
using Telvonex.Remoting.Private.Connections.Private;
using Telvonex.Remoting.Private.Serializing;
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Private.Common;

namespace Telvonex.Remoting.Private.ClientSide.Private.RequestHandling
{
    internal class ServiceClient : IServiceClient
    {
        private readonly IRemoting remoting;
        private readonly ISerializer serializer;
        private readonly IConnectionService connectionService;
        private readonly IPendingRequestsService pendingRequestsService;

        public ServiceClient
        (
            IRemoting remoting,
            ISerializer serializer,
            IConnectionService connectionService,
            IPendingRequestsService pendingRequestsService
        )
        {
            this.remoting = remoting;
            this.serializer = serializer;
            this.connectionService = connectionService;
            this.pendingRequestsService = pendingRequestsService;
        }

        /// <summary>
        /// The connection is fetched outside the try block, so a failure to connect is thrown
        /// straight to the caller rather than routed through the pending request.
        /// </summary>
        public async Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, CancellationToken ct)
        {
            CallLogger.Info<ServiceClient>(methodCall, remoteUri);
            var callId = methodCall.CallId;
            // This placeholder is only returned if registration itself fails before task is
            // assigned.
            Task<T> task = TaskEx.FromResult(default(T));
            var connection = await GetConnectionAsync(remoteUri, ct);

            try
            {
                // The request is registered before the message is sent, so a response that arrives
                // while the write is still in progress can already be matched by its call id.
                task = pendingRequestsService.AddRequestAsync<T>(connection.ConnectionId, callId, ct);
                CallLogger.Info<ServiceClient>(methodCall, task);
                var methodRequest = new MethodRequest(callId, methodCall);
                // Message has four slots, and each kind of send fills exactly one: a method
                // request goes first, a data request second, and posted data third.
                var message = new Message(methodRequest, null, null, null);
                await SendMessageAsync(connection, message, ct);
            }
            catch (Exception exception)
            {
                // A failed registration, serialization or write is not rethrown here. It is handed
                // to the pending-request service under the same call id, and the method then
                // awaits task.
                pendingRequestsService.SetFaultedRequest(callId, exception);
            }

            return await task;
        }

        public async Task SendAsync(Data data, RemoteUri remoteUri, CancellationToken ct)
        {
            // Data sends have no call id of their own, so a fresh Id correlates the reply.
            var callId = new Id();
            Task<object> task = TaskEx.FromResult<object>(null);
            var connection = await GetConnectionAsync(remoteUri, ct);

            try
            {
                task = pendingRequestsService.AddRequestAsync<object>(connection.ConnectionId, callId, ct);
                var dataRequest = new DataRequest(callId, data);
                var message = new Message(null, dataRequest, null, null);
                await SendMessageAsync(connection, message, ct);
            }
            catch (Exception exception)
            {
                pendingRequestsService.SetFaultedRequest(callId, exception);
            }

            await task;
        }

        /// <summary>
        /// Nothing is registered here, so no reply is awaited and the task ends once the packet is
        /// written.
        /// </summary>
        public async Task PostAsync(Data data, RemoteUri remoteUri, CancellationToken ct)
        {
            var message = new Message(null, null, data, null);
            await SendMessageAsync(message, remoteUri, ct);
        }

        public async Task SendMessageAsync(Message message, RemoteUri remoteUri, CancellationToken ct)
        {
            var connection = await GetConnectionAsync(remoteUri, ct);
            await SendMessageAsync(connection, message, ct);
        }

        /// <summary>
        /// The connection itself is discarded, and the call only makes sure that one is open.
        /// </summary>
        public Task ConnectAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            return GetConnectionAsync(remoteUri, ct);
        }

        public void Disconnect(RemoteUri remoteUri)
        {
            connectionService.Close(remoteUri);
        }

        public void Close()
        {
            connectionService.CloseAllConnections();
        }

        public Task HandleResponseAsync(Response response, CallContext context)
        {
            var requestId = response.RequestId;
            // The request id from the response selects the pending request that the value is
            // delivered to.
            pendingRequestsService.SetResponse(requestId, response.Value);

            return TaskEx2.FromIsCompleted();
        }

        private async Task SendMessageAsync(Connection connection, Message message, CancellationToken ct)
        {
            var context = GetDataContext(connection);
            // The message is serialized with a context that carries the local peer id and the
            // connection's URI.
            var messageBytes = serializer.SerializeToBytes(typeof(Message), message, context);
            await connection.WritePacketAsync(messageBytes, ct);
        }

        private Task<Connection> GetConnectionAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            return connectionService.GetConnectionAsync(remoteUri, ct);
        }

        private DataContext GetDataContext(Connection connection)
        {
            return new DataContext(remoting.LocalId, connection.ConnectionUri);
        }
    }
}
