/*
 * Facade call for a method that has IResults<T> parameters. Besides the method and its arguments,
 * it carries the waiter that receives the values those parameters post. It also carries a map from
 * each such parameter name to its element type, so each queued event's name can be matched to a
 * type.
 */
using System.Reflection;
using Telvonex.Remoting.Server.Private.RemoteResults;

namespace Telvonex.Remoting.Server.Private;

internal class StreamingResultsFacadeMethodCall : FacadeMethodCall
{
    public StreamingResultsFacadeMethodCall(MethodInfo methodInfo,
                                            object?[] parameters,
                                            AsyncEventWaiter<(string parameterName, object result)> remoteResultEventWaiter,
                                            Dictionary<string, Type> remoteResultParameterTypes) : base(methodInfo, parameters)
    {
        RemoteResultEventWaiter = remoteResultEventWaiter;
        RemoteResultParameterTypes = remoteResultParameterTypes;
    }

    public AsyncEventWaiter<(string parameterName, object result)> RemoteResultEventWaiter { get; }
    public Dictionary<string, Type> RemoteResultParameterTypes { get; }
}
