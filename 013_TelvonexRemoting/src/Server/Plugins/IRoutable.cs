/*
 * Reports whether it handles a value type, and resolves such a value to a RemoteUri.
 */
using Telvonex.Remoting.Client;
using System;

namespace Telvonex.Remoting.Server.Plugins
{
    public interface IRoutable
    {
        bool CanResolve(Type valueType);

        RemoteUri Resolve(Type valueType, object value);
    }
}
