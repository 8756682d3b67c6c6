/*
 * Maps one method call to a read-only list of remote calls.
 */
using Telvonex.Remoting.Common;
using System.Collections.Generic;

namespace Telvonex.Remoting.Plugins 
{ 
    public interface IResolver
    {
        IReadOnlyList<RemoteCall> Resolve(MethodCall methodCall);
    }
}
