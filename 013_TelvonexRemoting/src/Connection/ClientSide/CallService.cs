/*
 * Turns one proxied method call into one or more remote calls, runs them, and combines their
 * results into a single task. CallAsync first resolves the targets. It takes them from an explicit
 * RemoteUri, or else asks the injected resolver and falls back to the default resolver. It then
 * starts every call, sending local-scheme URIs to the local client and all others to the service
 * client. The lone task is returned directly, while several go to the response aggregator.
 * Connect, disconnect and close pass straight through to the service client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.Remoting.Connection.ClientSide.Routing;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.ClientSide.RequestHandling;

namespace Telvonex.Remoting.Connection.ClientSide
{
    [SingleInstance]
    internal class CallService : ICallService
    {
        private readonly IResponseAggregator responseAggregator;

        private readonly Lazy<IResolver> resolver;

        private readonly IDefaultResolver defaultResolver;

        private readonly IServiceClient serviceClient;

        private readonly ILocalServiceClient localServiceClient;

        private readonly bool isDefaultResolver;

        public CallService(
            Lazy<IResolver> resolver,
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
            isDefaultResolver = (object)resolver is IDefaultResolver;
        }

        public async Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, Telvonex.Remoting.Common.CallContext context, CancellationToken ct)
        {
            try
            {
                var remoteCalls = Resolve(methodCall, remoteUri);

                var returnValues = CallAll<T>(remoteCalls, context, ct);

                return await AggregateAsync(returnValues).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // If ct was cancelled by the time an error surfaces, callers get an
                // OperationCanceledException instead of the original error; otherwise the bare
                // throw rethrows the original with its stack intact.
                ct.ThrowIfCancellationRequested();
                throw;
            }
        }

        public Task ConnectAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            return serviceClient.ConnectAsync(remoteUri, ct);
        }

        public void Disconnect(RemoteUri remoteUri)
        {
            serviceClient.Disconnect(remoteUri);
        }

        public void Close()
        {
            serviceClient.Close();
        }

        /// <summary>
        /// An explicit URI takes precedence over the resolver, producing one call per entry in its
        /// Uris. With RemoteUri.None the resolver decides, and an empty result falls back to the
        /// default resolver, whose list is returned without going through ValidateCalls.
        /// </summary>
        private IReadOnlyList<RemoteCall> Resolve(MethodCall methodCall, RemoteUri remoteUri)
        {
            IReadOnlyList<RemoteCall> result;

            if (remoteUri != RemoteUri.None)
            {
                result = ToRemoteMethodCalls(methodCall, remoteUri);
            }
            else
            {
                result = resolver.Value.Resolve(methodCall);

                if (!result.Any() && !isDefaultResolver)
                {
                    return defaultResolver.Resolve(methodCall);
                }
            }

            ValidateCalls(result);

            return result;
        }

        /// <summary>
        /// A single call's task is handed back as is, so no aggregation rules apply to it. Any
        /// other count, including zero, goes to the aggregator, which decides by T whether and how
        /// the results can be merged.
        /// </summary>
        private Task<T> AggregateAsync<T>(IReadOnlyList<Task<T>> returnValues)
        {
            if (returnValues.Count() == 1)
            {
                return returnValues.First();
            }

            return responseAggregator.AggregateAsync(returnValues);
        }

        private IReadOnlyList<Task<T>> CallAll<T>(IReadOnlyList<RemoteCall> remoteMethodCalls, Telvonex.Remoting.Common.CallContext context, CancellationToken ct)
        {
            var isMultiCall = remoteMethodCalls.Count() > 1;

            // ToList starts every call immediately and exactly once. Without it, the deferred
            // query would issue the calls again each time AggregateAsync enumerates the list
            // through Count and First.
            var returnValues = remoteMethodCalls
                .Select(serviceMethodCall => ToSubCallId(serviceMethodCall, isMultiCall))
                .Select(serviceMethodCall => CallAsync<T>(serviceMethodCall, context, ct))
                .ToList();

            return returnValues;
        }

        /// <summary>
        /// Only when there are several targets is each MethodCall replaced by its WithSubCallId()
        /// result; a single call keeps the original instance.
        /// </summary>
        private static RemoteCall ToSubCallId(RemoteCall remoteCall, bool isMultiCall)
        {
            if (!isMultiCall)
            {
                return remoteCall;
            }

            return
                new RemoteCall(
                    remoteCall.MethodCall.WithSubCallId(),
                    remoteCall.Uri);
        }

        private async Task<T> CallAsync<T>(RemoteCall remoteCall, Telvonex.Remoting.Common.CallContext context, CancellationToken ct)
        {
            var methodCall = remoteCall.MethodCall;
            var remoteUri = remoteCall.Uri;

            // The CallContext is forwarded only to the local client; the service client receives
            // just the method call, URI and token.
            if (remoteUri.Scheme == RemoteUri.UriSchemeLocal)
            {
                return await localServiceClient.CallAsync<T>(methodCall, remoteUri, context, ct);
            }
            else
            {
                return await serviceClient.CallAsync<T>(methodCall, remoteUri, ct);
            }
        }

        private static IReadOnlyList<RemoteCall> ToRemoteMethodCalls(MethodCall methodCall, RemoteUri remoteUri)
        {
            var methodCalls = remoteUri.Uris
                .Select(uri => new RemoteCall(methodCall, uri))
                .ToList();
            return methodCalls;
        }

        /// <summary>
        /// Several results can be returned only when the declared type can hold or ignore them:
        /// void, Task, an enumerable or a task of an enumerable. For example, two targets for a
        /// method returning int throw here before any call is started.
        /// </summary>
        private static void ValidateCalls(IReadOnlyList<RemoteCall> remoteMethodCalls)
        {
            if (remoteMethodCalls.Count() > 1)
            {
                var returnType = remoteMethodCalls.First().MethodCall.ReturnType;

                if (returnType != typeof(void) &&
                    returnType != typeof(Task) &&
                    !returnType.IsEnumerable() &&
                    !returnType.IsTaskEnumerable())
                {
                    throw new InvalidOperationException("Multiple calls, but call result type only allows single result: " + returnType);
                }
            }
        }
    }
}
