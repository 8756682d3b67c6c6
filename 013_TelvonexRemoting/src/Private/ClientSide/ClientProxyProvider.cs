/*
 * Hands out one proxy per interface type, creating it on first request through IClientProxy and
 * caching it for later requests.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Remoting.Private.ClientSide;

[SingleInstance]
internal class ClientProxyProvider : IClientProxyProvider
{
    private readonly Dictionary<Type, object> cache = new();
    private readonly IClientProxy clientProxy;

    public ClientProxyProvider(IClientProxy clientProxy)
    {
        this.clientProxy = clientProxy;
    }

    public object Get(Type interfaceType)
    {
        object proxyInstance;

        // The lock covers both lookup and creation, so concurrent first requests for one type
        // still yield a single proxy.
        lock (cache)
        {
            if (!cache.TryGetValue(interfaceType, out proxyInstance!))
            {
                proxyInstance = clientProxy.Create(interfaceType);
                cache[interfaceType] = proxyInstance;
            }
        }

        return proxyInstance;
    }
}
