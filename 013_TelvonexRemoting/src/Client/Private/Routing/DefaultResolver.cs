/*
 * Turns a method call into one or more remote calls by routing on its first argument. A call
 * without arguments goes to RemoteUri.None. When the first parameter is declared as a collection,
 * each item is resolved and the call is split into one copy per endpoint. Otherwise the single
 * argument's endpoint is used. Resolving each value is left to the routable parameter service.
 */
using Telvonex.Core.Logging;
using Telvonex.Remoting.Client.Private.ClientSideProxy;
using Telvonex.Remoting.Common.Serialization;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Server.Plugins;

namespace Telvonex.Remoting.Client.Private.Routing;

internal class DefaultResolver : IDefaultResolver, IResolver
{
    private readonly IRoutableParameterService routableParameterService;

    public DefaultResolver(IRoutableParameterService routableParameterService)
    {
        this.routableParameterService = routableParameterService;
    }

    public IReadOnlyList<RemoteCall> Resolve(MethodCall methodCall)
    {
        if (!methodCall.Parameters.Any())
        {
            return NoRoutableParameterCall(methodCall);
        }

        var firstParameterType = GetFirstParameterType(methodCall);
        // The declared type, not the runtime type of the argument, chooses between splitting and
        // single routing.
        if (firstParameterType.IsEnumerable())
        {
            return ResolveEnumerableParameter(methodCall);
        }

        return ResolveParameter(methodCall);
    }

    private IReadOnlyList<RemoteCall> ResolveParameter(MethodCall methodCall)
    {
        var parameterType = GetFirstParameterType(methodCall);
        var parameterValue = GetFirstParameterValue(methodCall);

        var resolveParameter = ResolveParameter(parameterType, parameterValue);
        if (!resolveParameter.IsRoutableType)
        {
            return NoRoutableParameterCall(methodCall);
        }

        var endpoint = resolveParameter.RemoteUri;
        return new[] { new RemoteCall(methodCall, endpoint) };
    }

    private IReadOnlyList<RemoteCall> ResolveEnumerableParameter(MethodCall methodCall)
    {
        var parameterType = GetFirstParameterType(methodCall);
        var parameterValue = GetFirstParameterValue(methodCall);

        var entityType = parameterType.GetInnerType();

        // A null list cannot be split, so the call goes unsplit to RemoteUri.None.
        if (parameterValue is not System.Collections.IEnumerable list)
        {
            return NoRoutableParameterCall(methodCall);
        }

        var resolvedItems = new List<RemoteItem>();
        // One unroutable item abandons splitting, and the whole original call goes to
        // RemoteUri.None.
        foreach (var listItem in list)
        {
            var resolveParameter = ResolveParameter(entityType!, listItem);
            if (!resolveParameter.IsRoutableType)
            {
                return NoRoutableParameterCall(methodCall);
            }

            var endpoint = resolveParameter.RemoteUri;
            resolvedItems.Add(new RemoteItem(listItem, endpoint));
        }

        // Groups keep the order in which endpoints first appear: items [a, b, c] resolving to X,
        // Y, X give a call to X with [a, c] and one to Y with [b]. An empty list gives no remote
        // calls at all.
        var remoteCalls = resolvedItems.GroupBy(i => i.RemoteUri)
            .Select(itemsGroup =>
            {
                var remoteUri = itemsGroup.Key;
                var items = itemsGroup.Select(remoteItem => remoteItem.Item).ToList(); // cast to list below

                var castedTo = parameterType.DynamicCastToList(items);
                // A fresh copy per group, so only the first argument differs and groups never
                // share an array.
                var parameters = methodCall.Parameters.ToArray();
                parameters[0] = castedTo;
                // WithParameters keeps the CallId, so all split calls carry the same id.
                return new RemoteCall(methodCall.WithParameters(parameters), remoteUri);
            })
            .ToList();

        return remoteCalls;
    }

    private RoutableValue ResolveParameter(Type parameterType, object? parameterValue)
    {
        return routableParameterService.ResolveParameter(parameterType, parameterValue);
    }

    private static Type GetFirstParameterType(MethodCall methodCall)
    {
        // Resolve checks for an empty argument array before either first-element helper is
        // reached.
        return methodCall.ParameterTypes.ElementAt(0);
    }

    private static object? GetFirstParameterValue(MethodCall methodCall)
    {
        return methodCall.Parameters.ElementAt(0);
    }

    private static IReadOnlyList<RemoteCall> NoRoutableParameterCall(MethodCall methodCall)
    {
        Log.Debug("First parameter type not routable {0}", methodCall);
        return new[] { new RemoteCall(methodCall, RemoteUri.None) };
    }

    /// <summary>
    /// Pairs a list item with its resolved endpoint so items can be grouped by address.
    /// </summary>
    private class RemoteItem
    {
        public RemoteItem(object item, RemoteUri remoteUri)
        {
            RemoteUri = remoteUri;
            Item = item;
        }

        public RemoteUri RemoteUri { get; private init; }

        public object Item { get; private init; }
    }
}
