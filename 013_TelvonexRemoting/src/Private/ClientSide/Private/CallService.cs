/*
 * Turns one client method call into one or more remote calls, runs them and reduces their results
 * to a single value. CallAsync first resolves the targets. It takes them from the explicit
 * RemoteUri when one is given, or else from the configured resolver, with the default resolver as
 * fallback. It then starts every call at once, sending local-scheme targets to the local client
 * and all others to the network client. A lone result is returned directly, and several go to the
 * response aggregator. When more than one target is found, each call is rebuilt with a sub-call
 * id, and the return type must allow multiple results.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Extensions;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.Remoting.Private.ClientSide.Private.RequestHandling;
using Telvonex.Remoting.Private.ClientSide.Routing;
using Telvonex.Remoting.Private.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.ClientSide.Private
{
    [SingleInstance]
    internal class CallService
        : ICallService
    {
        private readonly IResponseAggregator responseAggregator;
        private readonly IResolver resolver;
        private readonly IDefaultResolver defaultResolver;
        private readonly IServiceClient serviceClient;
        private readonly ILocalServiceClient localServiceClient;
        /// <summary>
        /// True when the injected resolver is itself an IDefaultResolver, so an empty result from
        /// it is not resolved a second time.
        /// </summary>
        private readonly bool isDefaultResolver;

        public CallService(
            IResolver resolver,
            IDefaultResolver defaultResolver,
            IServiceClient serviceClient,
            ILocalServiceClient localServiceClient,
            IResponseAggregator responseAggregator)
        {
            this.resolver = resolver;
            this.defaultResolver = defaultResolver;
            this.serviceClient = serviceClient;
            this.localServiceClient = localServiceClient;
            this.responseAggregator = responseAggregator;
            this.isDefaultResolver = resolver is IDefaultResolver;
        }

        public async Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, CallContext context, CancellationToken ct)
        {
            try
            {
                // Resolve
                IReadOnlyList<RemoteCall> remoteMethodCalls = Resolve(methodCall, remoteUri);

                // Call
                IReadOnlyList<Task<T>> returnValues = CallAll<T>(remoteMethodCalls, context, ct);

                // Aggregate
                return await AggregateAsync(returnValues).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // While the token is cancelled, any failure surfaces as
                // OperationCanceledException; otherwise the original exception is rethrown with
                // its stack intact.
                ct.ThrowIfCancellationRequested();
                throw;
            }
        }

        private IReadOnlyList<RemoteCall> Resolve(MethodCall methodCall, RemoteUri remoteUri)
        {
            IReadOnlyList<RemoteCall> remoteMethodCalls;
            // An explicit URI bypasses the resolvers: each address in remoteUri.Uris becomes one
            // RemoteCall carrying the same MethodCall.
            if (remoteUri != RemoteUri.None)
            {
                remoteMethodCalls = ToRemoteMethodCalls(methodCall, remoteUri);
            }
            else
            {
                remoteMethodCalls = resolver.Resolve(methodCall);
                // The default resolver's list is returned as is, without passing through
                // ValidateCalls.
                if (!remoteMethodCalls.Any() && !this.isDefaultResolver)
                    return defaultResolver.Resolve(methodCall);
            }

            ValidateCalls(remoteMethodCalls);
            return remoteMethodCalls;
        }

        private Task<T> AggregateAsync<T>(IReadOnlyList<Task<T>> returnValues)
        {
            // Exactly one task is returned directly without aggregation; zero or several tasks go
            // to the aggregator.
            if (returnValues.Count() == 1)
                return returnValues.First();
            return responseAggregator.AggregateAsync(returnValues);
        }

        private IReadOnlyList<Task<T>> CallAll<T>(IReadOnlyList<RemoteCall> remoteMethodCalls, CallContext context, CancellationToken ct)
        {
            // ToList forces the lazy Select chain to run, so every call is started here before any
            // result is awaited.
            bool isMultiCall = remoteMethodCalls.Count() > 1;
            return
                remoteMethodCalls
                    .Select(serviceMethodCall => ToSubCallId(serviceMethodCall, isMultiCall))
                    .Select(serviceMethodCall => CallAsync<T>(serviceMethodCall, context, ct))
                    .ToList();
        }

        private static RemoteCall ToSubCallId(RemoteCall remoteCall, bool isMultiCall)
        {
            // A single call keeps its MethodCall untouched; with two or more calls, each
            // RemoteCall is rebuilt around the result of WithSubCallId.
            if (!isMultiCall)
                return remoteCall;
            MethodCall methodCall = remoteCall.MethodCall.WithSubCallId();
            return new RemoteCall(methodCall, remoteCall.Uri);
        }

        private async Task<T> CallAsync<T>(RemoteCall remoteCall, CallContext context, CancellationToken ct)
        {
            MethodCall methodCall = remoteCall.MethodCall;
            RemoteUri uri = remoteCall.Uri;

            // Only the local client receives the CallContext; the network client gets the method,
            // URI and token alone.
            if (uri.Scheme == RemoteUri.UriSchemeLocal)
                return await localServiceClient.CallAsync<T>(methodCall, uri, context, ct).ConfigureAwait(false);
            return await serviceClient.CallAsync<T>(methodCall, uri, ct).ConfigureAwait(false);
        }

        private static IReadOnlyList<RemoteCall> ToRemoteMethodCalls(MethodCall methodCall, RemoteUri remoteUri)
        {
            return remoteUri.Uris.Select(uri => new RemoteCall(methodCall, uri)).ToList();
        }

        private static void ValidateCalls(IReadOnlyList<RemoteCall> remoteMethodCalls)
        {
            int count = remoteMethodCalls.Count();
            // Single calls need no check. For several calls, the first call's return type must be
            // void, Task, an enumerable or a task of an enumerable. For example, a method
            // returning int resolved to two URIs throws here, while one returning a list passes.
            if (count > 1)
            {
                MethodCall methodCall = remoteMethodCalls.First().MethodCall;
                Type returnType = methodCall.ReturnType;
                if (returnType != typeof(void) &&
                    returnType != typeof(Task) &&
                    !returnType.IsEnumerable() &&
                    !returnType.IsTaskEnumerable())
                    throw new InvalidOperationException("Multiple calls, but call result type only allows single result: " + returnType);
            }
        }
    }
}
