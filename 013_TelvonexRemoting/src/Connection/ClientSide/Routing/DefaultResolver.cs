/*
 * Decides which remote endpoint or endpoints a method call goes to, judged by its first argument.
 * Each value is passed to the routable-parameter service, which returns a RemoteUri; calls with no
 * arguments, or with a first argument that cannot be routed, go as one call to RemoteUri.None.
 * When the first parameter's type is a collection, every item is routed on its own and the call is
 * split into one call per distinct endpoint, each carrying only that endpoint's items.
 * RoutableValue carries the result of a single lookup.
 */
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Plugins;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.Remoting.Connection.ClientSide.Routing
{
    class DefaultResolver : IDefaultResolver, IResolver
    {
        IRoutableParameterService routableParameterService;

        public DefaultResolver(
            IRoutableParameterService routableParameterService)
        {
            this.routableParameterService = routableParameterService;
        }

        public IReadOnlyList<RemoteCall> Resolve(MethodCall methodCall)
        {
            if (!methodCall.Parameters.Any())
                return NoRoutableParameterCall(methodCall);

            // The choice uses the declared parameter type, not the runtime type of the value.
            if (GetFirstParameterType(methodCall).IsEnumerable())
                return ResolveEnumerableParameter(methodCall);
            else
                return ResolveParameter(methodCall);
        }

        IReadOnlyList<RemoteCall> ResolveParameter(MethodCall methodCall)
        {
            Type parameterType = GetFirstParameterType(methodCall);
            object parameterValue = GetFirstParameterValue(methodCall);
            RoutableValue routableValue = ResolveParameter(parameterType, parameterValue);
            if (!routableValue.IsRoutableType)
                return NoRoutableParameterCall(methodCall);
            RemoteUri remoteUri = routableValue.RemoteUri;
            return new[] { new RemoteCall(methodCall, remoteUri) };
        }

        IReadOnlyList<RemoteCall> ResolveEnumerableParameter(MethodCall methodCall)
        {
            Type parameterType = GetFirstParameterType(methodCall);
            object parameterValue = GetFirstParameterValue(methodCall);
            Type itemType = parameterType.GetInnerType();
            // A null collection cannot be split, so the call goes unsplit to RemoteUri.None.
            IEnumerable enumerable = parameterValue as IEnumerable;
            if (enumerable == null)
                return NoRoutableParameterCall(methodCall);

            var items = new List<RemoteItem>();
            foreach (object item in enumerable)
            {
                RoutableValue routableValue = ResolveParameter(itemType, item);
                // One item that cannot be routed sends the whole call unsplit to RemoteUri.None,
                // even if earlier items resolved.
                if (!routableValue.IsRoutableType)
                    return NoRoutableParameterCall(methodCall);
                RemoteUri remoteUri = routableValue.RemoteUri;
                items.Add(new RemoteItem(item, remoteUri));
            }

            // Example: items a, b, c where a and c resolve to U1 and b to U2 give two calls, U1
            // with [a, c] and U2 with [b], with items kept in their original order within each
            // group. An empty collection yields no groups, so the result holds zero calls.
            var remoteCalls = items.GroupBy(i => i.RemoteUri)
                .Select(itemsGroup => {
                    RemoteUri remoteUri = itemsGroup.Key;
                    var list = itemsGroup.Select(remoteItem => remoteItem.Item).ToList();
                    // Rebuilds the first argument from this group's items, typed after the
                    // declared parameter.
                    object newParameter = parameterType.DynamicCastToList(list);
                    // A copy of the arguments, so the original call and the other groups' calls
                    // keep their own first argument.
                    object[] parameters = methodCall.Parameters.ToArray();
                    parameters[0] = newParameter;
                    return new RemoteCall(methodCall.WithParameters(parameters), remoteUri);
                }).ToList();
            return remoteCalls;
        }

        /// <summary>
        /// Pairs an item of the collection with the endpoint it resolved to, for grouping.
        /// </summary>
        class RemoteItem
        {
            public RemoteItem(object item, RemoteUri remoteUri)
            {
                RemoteUri = remoteUri;
                Item = item;
            }

            public RemoteUri RemoteUri { get; private set; }
            public object Item { get; private set; }
        }

        RoutableValue ResolveParameter(Type parameterType, object parameterValue)
        {
            return routableParameterService.ResolveParameter(parameterType, parameterValue);
        }

        static Type GetFirstParameterType(MethodCall methodCall)
        {
            return methodCall.ParameterTypes.ElementAt(0);
        }

        static object GetFirstParameterValue(MethodCall methodCall)
        {
            return methodCall.Parameters.ElementAt(0);
        }

        static IReadOnlyList<RemoteCall> NoRoutableParameterCall(MethodCall methodCall)
        {
            Log.Debug("First parameter type not routable {0}", methodCall);
            return new[] { new RemoteCall(methodCall, RemoteUri.None) };
        }
    }

    /// <summary>
    /// Result of one routing lookup; NotRoutable is the shared instance for values with no
    /// endpoint, and the public constructor always marks the value routable.
    /// </summary>
    class RoutableValue
    {
        public static readonly RoutableValue NotRoutable =
            new RoutableValue(false, RemoteUri.None);

        public RoutableValue(RemoteUri remoteUri)
            : this(true, remoteUri)
        {

        }

        RoutableValue(bool isRoutableType, RemoteUri remoteUri)
        {
            IsRoutableType = isRoutableType;
            RemoteUri = remoteUri;
        }

        public bool IsRoutableType { get; private set; }
        public RemoteUri RemoteUri { get; private set; }
    }
}
