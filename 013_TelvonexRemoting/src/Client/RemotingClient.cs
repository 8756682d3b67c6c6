/*
 * Hands out client proxies from the provider and runs a call delegate with an ambient
 * ClientCallContext holding the target address and cancellation token.
 */
using System.ServiceModel;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Client.Private.ClientSideProxy;

namespace Telvonex.Remoting.Client;

internal class RemotingClient : IRemotingClient
{
    private readonly IClientProxyProvider clientProxyProvider;

    public RemotingClient(IClientProxyProvider clientProxyProvider)
    {
        this.clientProxyProvider = clientProxyProvider;
    }

    public TInterface Resolve<TInterface>() where TInterface : class
    {
        return (TInterface)Resolve(typeof(TInterface));
    }

    public object Resolve(Type interfaceType)
    {
        return clientProxyProvider.Get(interfaceType);
    }

    public T Call<T>(Func<T> remoteCall, RemoteUri remoteUri, CancellationToken ct)
    {
        try
        {
            // Set before the delegate runs so code it reaches can read the address and token
            // through ClientCallContext.Current.
            ClientCallContext.Current = new ClientCallContext(remoteUri, ct);
            return remoteCall();
        }
        finally
        {
            // Cleared rather than restored, and this runs even when the call throws. A Call nested
            // inside another therefore leaves the outer one without a context once it returns.
            ClientCallContext.Current = null;
        }
    }

    public void Call(Action remoteCall, RemoteUri remoteUri, CancellationToken ct)
    {
        try
        {
            ClientCallContext.Current = new ClientCallContext(remoteUri, ct);
            remoteCall();
        }
        finally
        {
            ClientCallContext.Current = null;
        }
    }
}
