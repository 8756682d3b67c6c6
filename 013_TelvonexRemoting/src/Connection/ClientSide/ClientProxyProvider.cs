/*
 * Creates at most one client proxy per interface type and hands the same instance back on every
 * later request. The lock covers both the lookup and IClientProxy.Create, so concurrent first
 * requests for one type wait and then share a single proxy.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Remoting.Connection.ClientSide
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
            object result;
            lock (cache)
            {
                if (!cache.TryGetValue(interfaceType, out result))
                {
                    result = clientProxy.Create(interfaceType);
                    cache[interfaceType] = result;
                }
            }

            return result;
        }
    }
}
