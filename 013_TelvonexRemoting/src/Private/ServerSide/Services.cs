/*
 * Keeps the registry of published services and routes incoming or local method calls to them. Each
 * entry pairs an address, an interface type and an instance provider, held in a list that every
 * access locks. A call is matched to an entry by its interface type, then run through the service
 * proxy, or through the dispatcher for dispatcher entries; a missing service is returned as a
 * result rather than thrown. Name lookups match by address suffix.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting.Private.ClientSide;
using Telvonex.Remoting.Private.Serializing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;

using System.Runtime.CompilerServices;
namespace Telvonex.Remoting.Private.ServerSide
{
    [SingleInstance]
    internal class Services : IServices, IServiceTypeInformation
    {
        class PublishedService
        {
            public PublishedService(Uri serviceUri, Type serviceType, bool isDispatcher, Func<object> instanceProvider)
            {
                this.ServiceUri = serviceUri;
                this.ServiceType = serviceType;
                this.IsDispatcher = isDispatcher;
                this.InstanceProvider = instanceProvider;
            }

            public Uri ServiceUri { get; private set; }
            public Type ServiceType { get; private set; }
            public bool IsDispatcher { get; private set; }
            public Func<object> InstanceProvider { get; private set; }
        }

        private readonly IServiceProxy serviceProxy;
        private readonly IDispatcher dispatcher;
        private readonly List<PublishedService> services = new List<PublishedService>();

        public Services(IServiceProxy serviceProxy, IDispatcher dispatcher)
        {
            this.serviceProxy = serviceProxy;
            this.dispatcher = dispatcher;
        }

        public void Publish(Uri serviceUri, Type serviceType, Func<object> instanceProvider)
        {
            lock (services)
            {
                // Uri equality decides duplicates, so one address published twice throws, while
                // one type at two addresses is accepted and type lookups then return the earlier
                // entry.
                if (services.Any(s => s.ServiceUri == serviceUri))
                {
                    throw new InvalidOperationException("Service path already published " + serviceUri);
                }

                // Entries created here are never dispatcher entries, so their calls go to the
                // service proxy.
                var publishedService = new PublishedService(serviceUri, serviceType, false, instanceProvider);
                services.Add(publishedService);
            }
        }

        public Type TryGetServiceType(string serviceName)
        {
            var service = TryGetPublished(serviceName);
            if(service == null)
            {
                return null;
            }

            return service.ServiceType;
        }

        public object Call(MethodCall methodCall, ConnectionContext context)
        {
            // The result type comes from the declared return type; for example Task<int> gives
            // int, while Task and void give object.
            var taskType = GetTaskType(methodCall);

            return Generic.Invoke<MethodCall, ConnectionContext, bool, object>(CallService<object>, methodCall, context, false)
                .GenericType(taskType);
        }

        public Task<T> CallLocalAsync<T>(MethodCall methodCall, CallContext context)
        {
            // A local call also fails when the entry has no instance provider, and it always goes
            // through the service proxy.
            return (Task<T>)CallService<T>(methodCall, context, callLocal: true);
        }

        public void RemoveAll()
        {
            lock(services)
            {
                services.Clear();
            }
        }

        public void Remove(Uri uri)
        {
            lock (services)
            {
                var service = services.FirstOrDefault(s => s.ServiceUri == uri);
                if (service != null)
                    services.Remove(service);
            }
        }

        PublishedService TryGetPublished(string serviceName)
        {
            var servicePath = "/" + serviceName;
            lock (services)
            {
                return services.FirstOrDefault(s => s.ServiceUri.ToString().EndsWith(servicePath));
            }
        }

        PublishedService TryGetPublished(Type serviceType)
        {
            lock (services)
            {
                return services.FirstOrDefault(s => s.ServiceType == serviceType);
            }
        }

        private object CallService<T>(MethodCall methodCall, CallContext context, bool callLocal)
        {
            Type serviceType = methodCall.InterfaceType;
            var service = TryGetPublished(serviceType);
            // && binds tighter than ||, so this fails when no entry exists or when a local call
            // finds an entry without a provider.
            if (service == null || callLocal && service.InstanceProvider == null)
            {
                // The failure is returned rather than thrown, so callers receive it as the call's
                // result.
                return TaskEx2.FromException<T>(new ActionNotSupportedException("No published service " + serviceType?.ToString()));
            }

            if (callLocal || !service.IsDispatcher)
            {
                return serviceProxy.CallAsync<T>(methodCall, context, service.InstanceProvider);
            }

            return dispatcher.CallAsync<T>(methodCall, context);
        }

        static Type GetTaskType(MethodCall methodCall)
        {
            return ToTaskResultType(methodCall.ReturnType);
        }

        /// <summary>
        /// Example: Task&lt;string&gt; gives string, Task and void give object, and a non-task type
        /// such as int is returned as it is.
        /// </summary>
        static Type ToTaskResultType(Type returnType)
        {
            if (returnType == typeof(Task) || returnType == typeof(void))
                return typeof(object);
            if (returnType.IsTask())
                return returnType.GetInnerType();

            return returnType;
        }
    }
}
