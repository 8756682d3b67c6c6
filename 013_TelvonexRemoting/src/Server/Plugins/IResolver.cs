/*
 * Expands one MethodCall into a list of RemoteCalls, each pairing the call with a target address.
 */
using Telvonex.Remoting.Client;
using Telvonex.Remoting.Client.Private.ClientSideProxy;
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;

namespace Telvonex.Remoting.Server.Plugins
{
    public interface IResolver
    {
        IReadOnlyList<RemoteCall> Resolve(MethodCall methodCall);
    }
}
