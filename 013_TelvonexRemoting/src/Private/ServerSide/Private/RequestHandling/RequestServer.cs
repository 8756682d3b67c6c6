/*
 * Serves requests arriving over a connection and answers each on that context's connection URI. A
 * method request goes to the network service proxy, and the task it returns is sent under the
 * call's id. A data request is handed to the data deliverer, and its outcome is sent as a
 * Task<object> under the request's id. That outcome is success, cancellation or fault. Failures
 * while sending are logged and dropped.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Serializing;
using Telvonex.Remoting.Private.ClientSide.Private.RequestHandling;

namespace Telvonex.Remoting.Private.ServerSide.Private.RequestHandling
{
    internal class RequestServer : IRequestServer
    {
        private readonly IServiceClient serviceClient;
        private readonly INetworkServiceProxy networkServiceProxy;
        private readonly IDataDeliverer dataDeliverer;

        /// <summary>
        /// One already completed task with a null result, shared by every successful data delivery.
        /// </summary>
        private static readonly Task<object> CompletedTask = Task.FromResult<object>(null);

        public RequestServer
            (IServiceClient serviceClient, INetworkServiceProxy networkServiceProxy, ISerializer serializer, IDataDeliverer dataDeliverer)
        {
            this.serviceClient = serviceClient;
            this.networkServiceProxy = networkServiceProxy;
            this.dataDeliverer = dataDeliverer;
        }
        public async Task HandleMethodRequestAsync(MethodRequest methodRequest, CallContext context)
        {
            var methodCall = methodRequest.MethodCall;

            // A request without a MethodCall is rejected by throwing, and no response is sent for
            // it.
            if (methodCall == null)
                throw new ActionNotSupportedException("No known service method" + context);

            await HandleMethodCallRequestAsync(methodCall, context);
        }
        public async Task HandleDataRequestAsync(DataRequest dataRequest, CallContext context)
        {
            Task<object> result;

            // The cancellation catch must come before the general one, as
            // OperationCanceledException derives from Exception and C# rejects the reverse order.
            try
            {
                var data = dataRequest.Data;

                await dataDeliverer.DeliverAsync(data, context);

                result = CompletedTask;
            }
            catch (OperationCanceledException)
            {
                result = TaskEx2.FromIsCanceled<object>();
            }
            catch (Exception exception)
            {
                result = TaskEx2.FromException<object>(exception);
            }

            var responseId = dataRequest.Id;
            // The response to a data request cannot be cancelled.
            var cancellationToken = CancellationToken.None;

            await SendResponseAsync(responseId, typeof (Task<object>), result, context, cancellationToken);
        }

        private async Task HandleMethodCallRequestAsync(MethodCall methodCall, CallContext context)
        {
            var callId = methodCall.CallId;

            // The proxy's task is sent as it is, not awaited here, and its runtime type becomes
            // the response type.
            object responseData = networkServiceProxy.Call(methodCall, context);

            // The CancellationToken argument the call was made with also governs sending its
            // response.
            CancellationToken ct = GetCancellationToken(methodCall);

            var type = responseData.GetType();

            await SendResponseAsync(callId, type, responseData, context, ct);
        }
        private async Task SendResponseAsync(
            Id responseId, 
            Type type, 
            object responseData, 
            CallContext context,
            CancellationToken ct)
        {
            var responseTarget = context.ConnectionUri;

            try
            {
                var response = new Response (responseId, type, responseData);

                var localResponseMessage = new Message(null, null, null, response);

                await serviceClient.SendMessageAsync(localResponseMessage, responseTarget, ct);

            }
            catch (Exception exception)
            {
                // Any failure building or sending the response ends here, so callers of the
                // handlers never see it.
                Log.Warn("Failed to send response {0} to {1}, {2}", responseId, responseTarget, exception.Message);
            }
        }

        private static CancellationToken GetCancellationToken(MethodCall methodCall)
        {
            object token = methodCall.Parameters.FirstOrDefault(p => p is CancellationToken);

            if (token != null)
                return (CancellationToken) token;

            return CancellationToken.None;
        }

    }
}
