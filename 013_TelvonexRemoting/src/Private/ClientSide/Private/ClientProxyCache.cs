/*
 * A Cache keyed by Type that holds objects, marked SingleInstance, and adds no members of its own.
 */
using System;
using Telvonex.Remoting.Private.Common;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Remoting.Private.ClientSide.Private
{
    [SingleInstance]
    internal class ClientProxyCache : Cache<Type, object>
    {
        public ClientProxyCache()
        {
        }
    }
}
