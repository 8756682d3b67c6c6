/*
 * Returns a proxy object for an interface type; ClientProxyProvider caches them.
 */
using System;

namespace Telvonex.Remoting.Client.Private.ClientSideProxy
{
    internal interface IClientProxyProvider
    {
        object Get(Type interfaceType);
    }
}
