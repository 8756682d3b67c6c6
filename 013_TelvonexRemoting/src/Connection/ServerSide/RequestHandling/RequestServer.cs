/*
 * Serves incoming requests on a connection and sends each outcome back. A method call is run
 * through services and awaited, and the returned task object itself is sent as the response, so a
 * fault or cancellation travels inside it instead of being thrown here. A data request is
 * delivered, and its outcome becomes a completed, canceled or faulted Task<object>. Replies go out
 * as a direct packet on mobile sync connections and as a wrapped Response message otherwise, and a
 * failed send is only logged.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.ClientSide.RequestHandling;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Connection.ServerSide.RequestHandling
{
    internal class RequestServer : IRequestServer
    {
        private readonly IServices services;
        private readonly IServiceClient serviceClient;
        private readonly IDataDeliverer dataDeliverer;
        /// <summary>
        /// Shared already-completed task with a null result, used as the success reply to every
        /// data request.
        /// </summary>
        private static readonly Task<object> CompletedTask = Task.FromResult((object)null);

        public RequestServer(IServices services,
            IServiceClient serviceClient, 
            IDataDeliverer dataDeliverer)
        {
            this.services = services;
            this.serviceClient = serviceClient;
            this.dataDeliverer = dataDeliverer;
        }

        public async Task HandleMethodRequestAsync(MethodRequest methodRequest, ConnectionContext context)
        {
            var methodCall = methodRequest.MethodCall;
            if (methodCall == null)
            {
                throw new ActionNotSupportedException("No known service method" + context);
            }

            await HandleMethodCallRequestAsync(methodCall, context);
        }

        public async Task HandleDataRequestAsync(DataRequest dataRequest, ConnectionContext context)
        {
            // Delivery failures become a task state rather than being rethrown, so the sender
            // always gets a reply: cancellation yields a canceled task, and any other exception
            // yields a faulted one.
            Task<object> responseData;
            try
            {
                var data = dataRequest.Data;
                await dataDeliverer.DeliverAsync(data, context);

                responseData = CompletedTask;

            }catch(OperationCanceledException)
            {
                responseData = TaskEx2.FromIsCanceled<object>();
            }
            catch(Exception e)
            {
                responseData = TaskEx2.FromException<object>(e);
            }

            var responseId = dataRequest.Id;
            // Data replies are sent without any cancellation.
            var ct = CancellationToken.None;
            await SendResponseAsync(responseId, typeof(Task<object>), responseData, context, ct);
        }

        private async Task HandleMethodCallRequestAsync(MethodCall methodCall, ConnectionContext context)
        {
            var responseId = methodCall.CallId;
            // The token is taken from the call's own arguments, so the caller's cancellation also
            // applies to sending the reply.
            var ct = GetCancellationToken(methodCall);
            
            var returnValue = services.Call(methodCall, context);

            // The exception is ignored here because it stays stored in the returned task, which is
            // sent below as the response. Awaiting only makes sure the task has finished before it
            // is sent.
            try
            {
                await (Task)returnValue;
            }
            catch(Exception)
            {
            }

            // The runtime type of the returned task, not the declared return type, is passed on to
            // the sender.
            var type = returnValue.GetType();
            await SendResponseAsync(responseId, type, returnValue, context,ct);
        }

        private async Task SendResponseAsync(Id responseId, Type type, object responseData,
            ConnectionContext context, CancellationToken ct)
        {
            var remoteUri = context.ConnectionUri;
            try
            {
                // Mobile sync connections get the raw typed data. Other connections get it wrapped
                // in a Response carrying responseId, inside a Message.
                if (context.ConnectionType == ConnectionType.MobileSyncGet || context.ConnectionType == ConnectionType.MobileSyncPost)
                {
                    await serviceClient.SendPacketAsync(type, responseData, remoteUri, ct);
                    return;
                }

                var response = new Response(responseId, responseData);
                var message = new Message(null, null, null, response, null, null);
                await serviceClient.SendMessageAsync(message, remoteUri, ct);
            }
            catch (Exception e)
            {
                Log.Warn("Failed to send response {0} to {1}, {2}", responseId, remoteUri, e.Message);
            }
        }

        /// <summary>
        /// Parameters hold boxed values, so a CancellationToken argument passes the type test and
        /// is unboxed back. A call without one gets null from FirstOrDefault and falls back to
        /// CancellationToken.None. Only the first token found is used.
        /// </summary>
        private static CancellationToken GetCancellationToken(MethodCall methodCall)
        {
            var parameter = methodCall.Parameters.FirstOrDefault(p => p is CancellationToken);
            if (parameter != null)
            {
                return (CancellationToken) parameter;
            }

            return CancellationToken.None;
        }
    }
}
