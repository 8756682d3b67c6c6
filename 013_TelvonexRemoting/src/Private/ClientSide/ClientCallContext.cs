/*
 * Holds the target RemoteUri and CancellationToken for the next proxy call on the current thread;
 * RemotingClient.Call sets Current and ClientProxy reads and clears it.
 */
using System;
using System.Threading;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.ClientSide;

internal class ClientCallContext
{
    [ThreadStatic] private static ClientCallContext? current;

    public ClientCallContext(RemoteUri remoteUri, CancellationToken ct)
    {
        RemoteUri = remoteUri ?? RemoteUri.None;
        CT = ct;
    }

    public RemoteUri RemoteUri { get; private set; }
    public CancellationToken CT { get; private set; }

    internal static ClientCallContext? Current
    {
        get { return current; }
        set { current = value; }
    }
}
