/*
 * Holds a client call's target RemoteUri and cancellation token, with one current instance per
 * thread; a null URI is stored as RemoteUri.None.
 */
using Telvonex.Remoting.Common;
using System;

namespace Telvonex.Remoting.Private.ClientSide.Private
{
    internal class ClientContext
    {
        /// <summary>
        /// ThreadStatic gives each thread its own Current value.
        /// </summary>
        [ThreadStatic]
        static ClientContext current;

        public ClientContext(RemoteUri remoteUri, System.Threading.CancellationToken ct)
        {
            this.RemoteUri = remoteUri ?? RemoteUri.None;
            this.CT = ct;
        }

        public RemoteUri RemoteUri { get; private set; }
        public System.Threading.CancellationToken CT { get; private set; }

        internal static ClientContext Current
        {
            get { return current; }
            set { current = value; }
        }
    }
}
