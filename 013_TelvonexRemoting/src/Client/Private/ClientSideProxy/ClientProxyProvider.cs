/*
 * Hands out one proxy per interface type, creating it through IClientProxy on the first request
 * and reusing it from a dictionary cache afterwards.
 */
using Telvonex.Core.DependencyInjection;
using System;
using System.Collections.Generic;

namespace Telvonex.Remoting.Client.Private.ClientSideProxy
{
    [SingleInstance]
    internal class ClientProxyProvider : IClientProxyProvider
    {
        private readonly IClientProxy clientProxy;
        private readonly Dictionary<Type, object> cache = new Dictionary<Type, object>();

        public ClientProxyProvider(IClientProxy clientProxy)
        {
            this.clientProxy = clientProxy;
        }

        public object Get(Type interfaceType)
        {
            object proxy;

            // Creation happens inside the lock, so two threads asking for the same new type share
            // one instance.
            lock (this.cache)
            {
                if (!this.cache.TryGetValue(interfaceType, out proxy))
                {
                    proxy = this.clientProxy.Create(interfaceType);
                    this.cache[interfaceType] = proxy;
                }
            }

            return proxy;
        }
    }
}
