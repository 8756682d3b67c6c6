/*
 * Turns one intercepted method call into one or more remote calls and combines their results.
 * Resolve picks the target endpoints, either from an explicit RemoteUri or from the injected
 * resolver with a default-resolver fallback, and rejects fan-out for return types that hold a
 * single value. CallAll starts one serviceClient call per target, and AggregateAsync returns the
 * lone task or lets the response aggregator merge several. Connect, Disconnect and Close pass
 * straight through to the service client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.Remoting.Private.ClientSide.RequestHandling;
using Telvonex.Remoting.Private.ClientSide.Routing;
using Telvonex.Remoting.Private.Common;

namespace Telvonex.Remoting.Private.ClientSide;

[SingleInstance]
internal class CallService : ICallService
{
    private readonly IResponseAggregator responseAggregator;
    private readonly Lazy<IResolver> resolver;
    private readonly IDefaultResolver defaultResolver;
    private readonly IServiceClient serviceClient;
    private readonly bool isDefaultResolver;

    public CallService(Lazy<IResolver> resolver, IDefaultResolver defaultResolver, IServiceClient serviceClient, IResponseAggregator responseAggregator)
    {
        this.resolver = resolver;
        this.defaultResolver = defaultResolver;
        this.serviceClient = serviceClient;
        this.responseAggregator = responseAggregator;

        isDefaultResolver = resolver is IDefaultResolver;
    }

    public async Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, Telvonex.Remoting.Common.CallContext? context, CancellationToken ct)
    {
        try
        {
            IReadOnlyList<RemoteCall> remoteMethodCalls = Resolve(methodCall, remoteUri);
            var returnValues = CallAll<T>(remoteMethodCalls, context, ct);
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, which matters because ClientProxy blocks on Result for synchronous
            // interface methods.
            return await AggregateAsync(returnValues).ConfigureAwait(false);
        }
        catch (Exception)
        {
            // If the token has been cancelled when a failure arrives, the caller sees an
            // OperationCanceledException instead of whatever the transport threw; otherwise the
            // original exception is rethrown unchanged.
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
    /// An explicit RemoteUri wins: each of its Uris becomes one RemoteCall for the same MethodCall.
    /// Without one, the resolver decides; if it finds no targets and isDefaultResolver is false,
    /// the default resolver's list is returned directly, before ValidateCalls runs.
    /// </summary>
    private IReadOnlyList<RemoteCall> Resolve(MethodCall methodCall, RemoteUri remoteUri)
    {
        IReadOnlyList<RemoteCall> remoteMethodCalls;

        if (remoteUri != RemoteUri.None)
        {
            remoteMethodCalls = ToRemoteMethodCalls(methodCall, remoteUri);
        }
        else
        {
            remoteMethodCalls = resolver.Value.Resolve(methodCall);
            if (!remoteMethodCalls.Any() && !isDefaultResolver)
            {
                return defaultResolver.Resolve(methodCall);
            }
        }

        ValidateCalls(remoteMethodCalls);
        return remoteMethodCalls;
    }

    private Task<T> AggregateAsync<T>(IReadOnlyList<Task<T>> returnValues)
    {
        // A single target hands back its own task, so one call never passes through the
        // aggregator.
        if (returnValues.Count() == 1)
        {
            return returnValues.First();
        }

        return responseAggregator.AggregateAsync(returnValues);
    }

    private IReadOnlyList<Task<T>> CallAll<T>(IReadOnlyList<RemoteCall> remoteMethodCalls, Telvonex.Remoting.Common.CallContext? context, CancellationToken ct)
    {
        bool isMultiCall = remoteMethodCalls.Count() > 1;

        // ToList runs CallAsync for every target here, so all calls are started before any of them
        // is awaited.
        return remoteMethodCalls
            .Select(serviceMethodCall => ToSubCallId(serviceMethodCall, isMultiCall))
            .Select(serviceMethodCall => CallAsync<T>(serviceMethodCall, context, ct))
            .ToList();
    }

    /// <summary>
    /// With more than one target each RemoteCall gets a MethodCall from WithSubCallId, keeping its
    /// Uri; a single target keeps the original MethodCall.
    /// </summary>
    private static RemoteCall ToSubCallId(RemoteCall remoteCall, bool isMultiCall)
    {
        if (!isMultiCall)
        {
            return remoteCall;
        }

        return new RemoteCall(remoteCall.MethodCall.WithSubCallId(), remoteCall.Uri);
    }

    private async Task<T> CallAsync<T>(RemoteCall remoteCall, Telvonex.Remoting.Common.CallContext? context, CancellationToken ct)
    {
        MethodCall methodCall = remoteCall.MethodCall;
        RemoteUri remoteUri = remoteCall.Uri;
        return await serviceClient.CallAsync<T>(methodCall, remoteUri, ct).ConfigureAwait(false);
    }

    private static IReadOnlyList<RemoteCall> ToRemoteMethodCalls(MethodCall methodCall, RemoteUri remoteUri)
    {
        return remoteUri.Uris.Select(uri => new RemoteCall(methodCall, uri)).ToList();
    }

    private static void ValidateCalls(IReadOnlyList<RemoteCall> remoteMethodCalls)
    {
        if (!AllowSingleCall(remoteMethodCalls))
        {
            Type? returnType = remoteMethodCalls.First().MethodCall.ReturnType;
            throw new InvalidOperationException("Multiple calls, but call result type only allows single result: " + returnType);
        }
    }

    /// <summary>
    /// True for zero or one call, or when the return type can carry several results: void, Task, or
    /// a type for which IsEnumerable or IsTaskEnumerable holds. For example, two URIs with an int
    /// return type give false, so ValidateCalls throws, naming the first call's return type.
    /// </summary>
    private static bool AllowSingleCall(IReadOnlyList<RemoteCall> remoteMethodCalls)
    {
        if (remoteMethodCalls.Count() <= 1)
        {
            return true;
        }

        Type returnType = remoteMethodCalls.First().MethodCall.ReturnType;
        return returnType == typeof(void) || returnType == typeof(Task) || returnType.IsEnumerable() || returnType.IsTaskEnumerable();
    }
}
