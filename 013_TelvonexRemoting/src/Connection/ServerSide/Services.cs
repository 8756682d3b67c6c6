/*
 * Keeps the list of services published in this process under their URIs and routes method calls to
 * them. Publish and PublishDispatcher add entries and refuse a URI already in use; calls are
 * matched to a service by interface type, and type queries by a URI whose text ends in a slash and
 * the name. Call handles calls arriving from connections and CallLocalAsync handles in-process
 * ones; both reach CallService, which hands the call to the service proxy with the instance
 * provider, or to the dispatcher for services published as dispatchers. Every access to the list
 * holds a lock on it.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Serializing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.ServerSide
{
    [SingleInstance]
    class Services: IServices, IServiceTypeInformation
    {
        /// <summary>
        /// One entry per URI; IsDispatcher picks the dispatcher path for calls that arrive from
        /// connections.
        /// </summary>
        class PublishedService
        {
            public PublishedService(Uri serviceUri, Type serviceType, bool isDispatcher, Func<object> instanceProvider)
            {
                ServiceUri = serviceUri;
                ServiceType = serviceType;
                IsDispatcher = isDispatcher;
                InstanceProvider = instanceProvider;
            }

            public Uri ServiceUri { get; private set; }
            public Type ServiceType { get; private set; }
            public bool IsDispatcher { get; private set; }
            public Func<object> InstanceProvider { get; private set; }
        }

        readonly IServiceProxy serviceProxy;
        readonly IDispatcher dispatcher;
 
        readonly List<PublishedService> services = new List<PublishedService>();

        public Services(
            IServiceProxy serviceProxy,
            IDispatcher dispatcher)
        {
            this.serviceProxy = serviceProxy;
            this.dispatcher = dispatcher;
        }

        public void Publish(Uri serviceUri, Type serviceType, Func<object> instanceProvider)
        {
            lock (services)
            {
                // URIs are compared with Uri equality, so the same address held in a different Uri
                // object still counts as a duplicate.
                bool pathAlreadySet = services.Any(s => s.ServiceUri == serviceUri);
                if (pathAlreadySet)
                    throw new InvalidOperationException("Service path already published " + serviceUri);
                PublishedService service = new PublishedService(serviceUri, serviceType, false, instanceProvider);
                services.Add(service);
            }
        }

        public void PublishDispatcher(Uri serviceUri, Type serviceType, Func<object> instanceProvider)
        {
            lock (services)
            {
                bool pathAlreadySet = services.Any(s => s.ServiceUri == serviceUri);
                if (pathAlreadySet)
                    throw new InvalidOperationException("Service path already published " + serviceUri);
                services.Add(new PublishedService(serviceUri, serviceType, true, instanceProvider));
            }
        }

        public Type TryGetServiceType(string serviceName)
        {
            PublishedService published = TryGetPublished(serviceName);
            if (published == null)
                return null;
            return published.ServiceType;
        }

        public object Call(MethodCall methodCall, ConnectionContext context)
        {
            {
                Type taskType = GetTaskType(methodCall);
                const bool callLocal = false;
                // Invokes CallService closed over the task's result type, since that type is known
                // only at run time here.
                return Generic.Invoke<MethodCall, ConnectionContext, bool, object>(CallService<object>, methodCall, context, callLocal)
                    .GenericType(taskType);
            }
        }

        public Task<T> CallLocalAsync<T>(MethodCall methodCall, CallContext context)
        {
            const bool callLocal = true;
            // Local calls always go to the service instance, even for services published as
            // dispatchers.
            return (Task<T>)CallService<T>(methodCall, context, callLocal);
        }

        public void RemoveAll()
        {
            lock (services)
                services.Clear();
        }

        public void Remove(Uri uri)
        {
            lock (services)
            {
                PublishedService publishedService = services.FirstOrDefault(s => s.ServiceUri == uri);
                // Removing a URI that was never published does nothing.
                if (publishedService != null)
                    services.Remove(publishedService);
            }
        }

        PublishedService TryGetPublished(string serviceName)
        {
            string servicePath = "/" + serviceName;
            // Example: the name Calc matches any URI whose text ends in /Calc, whatever comes
            // before it; the earliest published match wins.
            lock (services)
                return services.FirstOrDefault(s => s.ServiceUri.ToString().EndsWith(servicePath, StringComparison.InvariantCulture));
        }

        PublishedService TryGetPublished(Type serviceType)
        {
            // When several entries share an interface type, the earliest published one serves
            // every call for it.
            lock (services)
                return services.FirstOrDefault(s => s.ServiceType == serviceType);
        }

        object CallService<T>(MethodCall methodCall, CallContext context, bool callLocal)
        {
            Type interfaceType = methodCall.InterfaceType;
            PublishedService published = TryGetPublished(interfaceType);
            // A missing service, or a local call to one with no instance provider, comes back as a
            // faulted task rather than a thrown exception.
            if (published == null || (callLocal && published.InstanceProvider == null))
                return TaskEx2.FromException<T>(new ActionNotSupportedException("No published service " + interfaceType));
            if (callLocal || !published.IsDispatcher)
                return serviceProxy.CallAsync<T>(methodCall, context, published.InstanceProvider);
            return dispatcher.CallAsync<T>(methodCall, context);
        }

        static Type GetTaskType(MethodCall methodCall)
        {
            return ToTaskResultType(methodCall.ReturnType);
        }

        static Type ToTaskResultType(Type returnType)
        {
            // Example: Task<int> gives int, Task and void give object, and a plain int return
            // stays int.
            if (returnType == typeof(Task) || returnType == typeof(void))
                return typeof(object);
            if (returnType.IsTask())
                return returnType.GetInnerType();
            return returnType;
        }
    }
}
