/*
 * Routes parameters whose type is Uri or derives from it.
 */
using Telvonex.Remoting.Server.Plugins;

namespace Telvonex.Remoting.Client.Private.Routing;

internal class UriRoutable : IRoutable
{
    public bool CanResolve(Type valueType)
    {
        return typeof(Uri).IsAssignableFrom(valueType);
    }

    public RemoteUri Resolve(Type valueType, object? value)
    {
        // Tested before plain Uri so an existing RemoteUri, with its credential, is returned as
        // is; any other value, including null, gives RemoteUri.None.
        if (value is RemoteUri remoteUri)
        {
            return remoteUri;
        }

        if (value is Uri uri)
        {
            return new RemoteUri(uri);
        }

        return RemoteUri.None;
    }
}
