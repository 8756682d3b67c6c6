/*
 * Routes an incoming method call to the published service named after the call's interface type
 * and returns that service's task as an object. The declared return type is first reduced to a
 * result type that serves as the generic argument for CallService. Each call gets its own context
 * carrying its id. An unpublished service yields a faulted task instead of an exception.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;

namespace Telvonex.Remoting.Private.ServerSide.Private.RequestHandling
{
    internal class NetworkServiceProxy : INetworkServiceProxy
    {
        private readonly IPublishedServices services;

        public NetworkServiceProxy(IPublishedServices services)
        {
            this.services = services;
        }

        public object Call(MethodCall methodCall, CallContext context)
        {
            Type taskType = GetTaskType(methodCall);

            // CallService<object> only supplies the method to run; taskType is given to
            // GenericType as its generic argument.
            object callResult = Generic.Invoke(new Func<MethodCall, CallContext, object>(CallService<object>), methodCall, context)
                .GenericType(new[] { taskType });

            return callResult;
        }

        private object CallService<T>(MethodCall methodCall, CallContext context)
        {
            CallContext methodCallContext = GetMethodCallContext(methodCall, context);

            RemoteUri serviceUri = ToServiceUri(methodCall);
            IService service = services.TryGetPublished(serviceUri.ServiceName());

            if (service != null)
                return service.CallAsync<T>(methodCall, methodCallContext);

            Exception exception = new ActionNotSupportedException("No published service " + serviceUri);

            // The failure is returned as a task, so RequestServer sends it back like any other
            // result instead of it being thrown here.
            return TaskEx2.FromException<T>(exception);
        }

        private static RemoteUri ToServiceUri(MethodCall methodCall)
        {
            Type type = methodCall.InterfaceType;

            var builder = new UriBuilder(
                Uri.UriSchemeNetTcp,
                IPAddress.Any.ToString(),
                60001);

            RemoteUri serviceUri = new RemoteUri(builder.Uri)
                .WithServiceName(type);

            return serviceUri;
        }

        private static CallContext GetMethodCallContext(MethodCall methodCall, CallContext context)
        {
            CallId id = methodCall.CallId;

            // Every field is copied from the connection context except the last, which becomes
            // this call's CallId.
            return new CallContext(
                context.LocalId,
                context.RemoteId,
                context.RemoteUri,
                context.RemoteHost,
                context.ConnectionId,
                context.ConnectionUri,
                context.Identity,
                context.RemoteCertificate,
                id);
        }

        private static Type GetTaskType(MethodCall methodCall)
        {
            Type returnType = methodCall.ReturnType;

            Type taskWrapperType = ToTaskResultType(returnType);

            return taskWrapperType;
        }

        private static Type ToTaskResultType(Type returnType)
        {
            // Task and void both become object, since neither has a result; a type TypeEx reports
            // as a task gives its inner type, and any other type, such as int, is used as is.
            if (returnType == typeof (Task) || returnType == typeof (void))
                return typeof (object);

            if (TypeEx.IsTask(returnType))
                return TypeEx.GetInnerType(returnType);

            return returnType;
        }
    }
}
