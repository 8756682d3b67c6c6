/*
 * Pairs an endpoint with a routable flag; the public constructor always sets the flag, and
 * NotRoutable is the only instance built unroutable here.
 */
namespace Telvonex.Remoting.Client.Private.Routing;

internal class RoutableValue
{
    public static readonly RoutableValue NotRoutable = new(false, RemoteUri.None);

    public RoutableValue(RemoteUri remoteUri) : this(true, remoteUri)
    {
    }

    private RoutableValue(bool isRoutableType, RemoteUri remoteUri)
    {
        IsRoutableType = isRoutableType;
        RemoteUri = remoteUri;
    }

    public bool IsRoutableType { get; private set; }

    public RemoteUri RemoteUri { get; private set; }
}
