/*
 * Binds a service type to a factory for its instances. Each method call is forwarded, together
 * with its call context and that factory, to the service proxy, and the proxy's task is returned
 * unchanged.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.ServerSide.Private
{
    internal class Service : IService
    {
        private readonly IServiceProxy serviceProxy;
        /// <summary>
        /// The factory is passed on to the proxy on every call rather than invoked here, so when
        /// instances are created is left to the proxy.
        /// </summary>
        private readonly Func<object> instanceProvider;

        public Service(IServiceProxy serviceProxy, Type serviceType, Func<object> instanceProvider)
        {
            this.serviceProxy = serviceProxy;
            this.instanceProvider = instanceProvider;
            ServiceType = serviceType;
        }

        public Type ServiceType { get; private set; }

        public Task<T> CallAsync<T>(MethodCall methodCall, CallContext context)
        {
            var task = serviceProxy.CallAsync<T>(methodCall, context, instanceProvider);
            return task;
        }
    }
}
