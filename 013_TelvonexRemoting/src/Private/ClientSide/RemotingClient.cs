/*
 * Client entry point: resolves interface proxies through the caching provider, lets a caller aim
 * one proxy call at a chosen RemoteUri and token, and forwards connect, disconnect and close to
 * the call service.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;

namespace Telvonex.Remoting.Private.ClientSide;

internal class RemotingClient : IRemotingClient
{
    private readonly IClientProxyProvider clientProxyProvider;
    private readonly ICallService callService;
    private readonly IRemotingShutdownTaskCancellationService remotingShutdownTaskCancellationService;

    public RemotingClient(IClientProxyProvider clientProxyProvider, ICallService callService, IRemotingShutdownTaskCancellationService remotingShutdownTaskCancellationService)
    {
        this.clientProxyProvider = clientProxyProvider;
        this.callService = callService;
        this.remotingShutdownTaskCancellationService = remotingShutdownTaskCancellationService;
    }

    public TInterface Resolve<TInterface>() where TInterface : class
    {
        return (TInterface)Resolve(typeof(TInterface));
    }

    public object Resolve(Type interfaceType)
    {
        return clientProxyProvider.Get(interfaceType);
    }

    /// <summary>
    /// The context applies to the first proxy call the delegate makes on this thread, which
    /// consumes it; the finally clears it even on failure, so a delegate that makes no proxy call
    /// leaves no stale target for a later call on this thread.
    /// </summary>
    public T Call<T>(Func<T> remoteCall, RemoteUri remoteUri, CancellationToken ct)
    {
        try
        {
            ClientCallContext.Current = new ClientCallContext(remoteUri, ct);
            return remoteCall.Invoke();
        }
        finally
        {
            ClientCallContext.Current = null;
        }
    }

    public void Call(Action remoteCall, RemoteUri remoteUri, CancellationToken ct)
    {
        try
        {
            ClientCallContext.Current = new ClientCallContext(remoteUri, ct);
            remoteCall.Invoke();
        }
        finally
        {
            ClientCallContext.Current = null;
        }
    }

    public Task ConnectAsync(RemoteUri remoteUri, CancellationToken ct)
    {
        return callService.ConnectAsync(remoteUri, ct);
    }

    public void Disconnect(Uri remoteUri)
    {
        callService.Disconnect(new RemoteUri(remoteUri));
    }

    /// <summary>
    /// The service client is closed first, then CancelAllTasks runs on the shutdown cancellation
    /// service.
    /// </summary>
    public void Close()
    {
        callService.Close();
        remotingShutdownTaskCancellationService.CancelAllTasks();
    }
}
