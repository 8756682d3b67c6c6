/*
 * Holds the target URI and cancellation token for the proxy call under way on the current thread,
 * storing a null URI as RemoteUri.None. Because the field is thread-static, only code on the
 * setting thread sees it.
 */
using System.Threading;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.ClientSide
{
    internal class ClientCallContext
    { 
        [System.ThreadStatic]
        private static ClientCallContext current;

        public ClientCallContext(RemoteUri remoteUri, CancellationToken ct)
        {
            RemoteUri = remoteUri ?? RemoteUri.None;
            CT = ct;
        }

        public RemoteUri RemoteUri { get; private set; }

        public CancellationToken CT { get; private set; }

        internal static ClientCallContext Current
        {
            get { return current; }
            set { current = value; }
        }
    }
}
