/*
 * Routes on any Uri-typed argument: a RemoteUri value is returned as it is, any other Uri is
 * wrapped in a new RemoteUri, and null or a non-Uri value gives RemoteUri.None.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using System;

namespace Telvonex.Remoting.Connection.ClientSide.Routing
{
    class UriRoutable: IRoutable
    {
        public bool CanResolve(Type valueType)
        {
            return typeof(Uri).IsAssignableFrom(valueType);
        }

        public RemoteUri Resolve(Type valueType, object value)
        {
            RemoteUri remoteUri = value as RemoteUri;
            if (remoteUri == null) {
                Uri uri = value as Uri;
                if (uri != null)
                    remoteUri = new RemoteUri(uri);
                else
                    remoteUri = RemoteUri.None;
            }
            return remoteUri;
        }
    }
}
