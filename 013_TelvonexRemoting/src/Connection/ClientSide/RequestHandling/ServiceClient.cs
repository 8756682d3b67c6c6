/*
 * Sends client requests over connections and matches replies to them. CallAsync and SendAsync
 * register a pending request under an id, write a serialized Message holding the request, and then
 * await the task that HandleResponseAsync completes when a Response with that id comes back.
 * PostAsync and the other send methods only write a packet and wait for no reply. SendPacketAsync
 * and SendErrorAsync write a finished task's result, or its exception, as a raw packet. Every path
 * gets its connection from the connection service by remote URI, and the pending-request service
 * is the state shared between sending and receiving.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Connections;
using Telvonex.Remoting.Connection.Serializing;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.ClientSide.RequestHandling
{
    internal class ServiceClient : IServiceClient, IDataClient
    {
        private readonly ISerializer serializer;
        private readonly IConnectionService connectionService;
        private readonly IPendingRequestsService pendingRequestsService;

        public ServiceClient(
            ISerializer serializer,
            IConnectionService connectionService,
            IPendingRequestsService pendingRequestsService)
        {
            this.serializer = serializer;
            this.connectionService = connectionService;
            this.pendingRequestsService = pendingRequestsService;
        }

        public async Task<T> CallAsync<T>(
            MethodCall methodCall,
            RemoteUri remoteUri,
            CancellationToken ct)
        {
            CallLogger.Info<ServiceClient>(methodCall, remoteUri);
            Id requestId = methodCall.CallId;
            // Placeholder so the variable is assigned; it is replaced once the request is
            // registered.
            Task<T> responseTask = Task.FromResult<T>(default(T));
            // Fetched outside the try, so a failure to connect is thrown straight to the caller
            // before any pending request has been added.
            var connection = await GetConnectionAsync(remoteUri, ct);
            try
            {
                // Registered before the message is written, so a reply that arrives at once
                // already finds a waiting request for its id.
                responseTask = pendingRequestsService.AddRequestAsync<T>(connection.PipeId, requestId, ct);
                CallLogger.Info<ServiceClient>(methodCall, (object)responseTask);
                var message = new Common.Message(new MethodRequest(requestId, methodCall), null, null, null, null, null);
                await SendMessageAsync(connection, message, ct);
            }
            catch (Exception ex)
            {
                // A failed send faults the pending request, so the await below rethrows the error
                // instead of waiting for a reply.
                pendingRequestsService.SetFaultedRequest(requestId, ex);
            }

            return await responseTask;
        }

        public async Task SendAsync(Data data, RemoteUri remoteUri, CancellationToken ct)
        {
            // Data requests get a fresh id; the reply's value is awaited only for completion or
            // failure and is then discarded.
            Id requestId = new Id();
            Task<object> responseTask = Task.FromResult<object>(null);
            var connection = await GetConnectionAsync(remoteUri, ct);
            try
            {
                responseTask = pendingRequestsService.AddRequestAsync<object>(connection.PipeId, requestId, ct);
                DataRequest dataRequest = new DataRequest(requestId, data);
                var message = new Common.Message(null, dataRequest, null, null, null, null);
                await SendMessageAsync(connection, message, ct);
            }
            catch (Exception ex)
            {
                pendingRequestsService.SetFaultedRequest(requestId, ex);
            }

            await responseTask;
        }

        public async Task PostAsync(Data data, RemoteUri remoteUri, CancellationToken ct)
        {
            // Posted data is not registered as a pending request, so this returns as soon as the
            // packet is written.
            var message = new Common.Message(null, null, data, null, null, null);
            await SendMessageAsync(message, remoteUri, ct);
        }

        public async Task SendMessageAsync(Common.Message message, RemoteUri remoteUri, CancellationToken ct)
        {
            var connection = await GetConnectionAsync(remoteUri, ct);
            await SendMessageAsync(connection, message, ct);
        }

        public async Task SendPacketAsync(Type type, object data, RemoteUri remoteUri, CancellationToken ct)
        {
            var connection = await GetConnectionAsync(remoteUri, ct);
            DataContext dataContext = connection.Context.ToDataContext();
            // data is expected to be a finished Task; a faulted one is sent as an error packet,
            // and any other is sent as its result.
            if (((Task)data).Exception == null)
            {
                // For Task<string> innerType is string; when no inner type is found it falls back
                // to object.
                Type innerType = TypeEx.TryGetInnerType(type).Or(typeof(object));
                object taskResult = GetTaskResult(innerType, data);
                byte[] dataBytes = serializer.SerializeToBytes(innerType, taskResult, dataContext);
                await connection.WritePacketAsync(dataBytes, ct);
                return;
            }
            // The inner exception is sent, not the AggregateException that wraps it.
            var ex = ((Task)data).Exception.InnerException;
            await SendErrorAsync(ex, connection, dataContext, ct);
        }

        public async Task SendErrorAsync(Exception e, RemoteUri remoteUri, CancellationToken ct)
        {
            var connection = await GetConnectionAsync(remoteUri, ct);
            DataContext dataContext = connection.Context.ToDataContext();
            await SendErrorAsync(e, connection, dataContext, ct);
        }

        async Task SendMessageAsync(
            Connection.Connections.Connection connection,
            Common.Message message,
            CancellationToken ct)
        {
            DataContext dataContext = connection.Context.ToDataContext();
            byte[] dataBytes = serializer.SerializeToBytes(typeof(Common.Message), message, dataContext);
            await connection.WritePacketAsync(dataBytes, ct);
        }

        async Task SendErrorAsync(Exception e, Connection.Connections.Connection connection, DataContext context, CancellationToken ct)
        {
            // The runtime type of the exception, not the static Exception type, drives
            // serialization, and its name is written alongside the bytes.
            string exceptionTypeName = e.GetType().Name;
            byte[] dataBytes = serializer.SerializeToBytes(e.GetType(), e, context);
            await connection.WriteErrorPacketAsync(dataBytes, exceptionTypeName, ct);
        }

        Task<Connection.Connections.Connection> GetConnectionAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            return connectionService.GetConnectionAsync(remoteUri, ct);
        }

        public Task ConnectAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            // Obtains the connection up front without sending anything on it.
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

        // Receive response from server

        public Task HandleResponseAsync(Response response, CallContext context)
        {
            // Completes the request that CallAsync or SendAsync registered under this id, which
            // resumes that caller's await.
            Id requestId = response.RequestId;
            object value = response.Value;
            pendingRequestsService.SetResponse(requestId, value);
            return TaskEx2.FromIsCompleted();
        }

        static object GetTaskResult(Type innerType, object result)
        {
            // Calls the generic overload below closed over innerType, so the cast to Task<T>
            // matches the task's real result type.
            return Generic.Invoke<object, object>(GetTaskResult<object>, result).GenericType(innerType);
        }

        static object GetTaskResult<T>(object result)
        {
            return ((Task<T>)result).Result;
        }
    }
}
