/*
 * Keeps an obsolete relay shape whose local endpoint is a fixed unspecified address. Closing and
 * disposing both route to one overridable hook.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Common.Net
{
    [Obsolete]
    internal class Relay : IDisposable
    {
        /// <summary>
        /// Shared across instances: IPAddress.Any with port 0, which a subclass may replace by
        /// overriding LocalEndPoint.
        /// </summary>
        private static readonly IPEndPoint DefaultEndPoint = new IPEndPoint(IPAddress.Any, 0);

        public virtual IPEndPoint LocalEndPoint => DefaultEndPoint;

        public void Close() {
            Dispose(true);
        }
        public void Dispose() {
            Dispose(true);
        }
        /// <summary>
        /// Empty here, so Close and Dispose have no effect unless a subclass overrides this.
        /// </summary>
        protected virtual void Dispose(bool disposing) {

        }
    }
}
