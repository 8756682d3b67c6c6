/*
 * Pairs a check on whether a value type is supported with resolving a typed value to a remote URI.
 */
using Telvonex.Remoting.Common;
using System;

namespace Telvonex.Remoting.Plugins 
{ 
    public interface IRoutable
    {
        bool CanResolve(Type valueType);
        RemoteUri Resolve(Type valueType, object value);
    }
}
