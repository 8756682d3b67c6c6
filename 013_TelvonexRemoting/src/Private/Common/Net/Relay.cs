using System;
using System.Net;
using Telvonex.Core;

namespace Telvonex.Remoting.Private.Common.Net{

    /// <summary>
    /// Base listener with no socket of its own; Close and Dispose both route to the virtual
    /// Dispose(bool), so subclasses release resources in one place.
    /// </summary>
    internal class Relay : IDisposable
    {
        /// <summary>
        /// Wildcard address with port 0, reported until a subclass supplies a bound endpoint.
        /// </summary>
        static readonly IPEndPoint DefaultEndPoint = new IPEndPoint(IPAddress.Any, 0);

        public virtual IPEndPoint LocalEndPoint { get { return DefaultEndPoint; } }

        /// <summary>
        /// Stops the service and disposes resources
        /// </summary>
        public void Close() { Dispose(true); }

        /// <summary>
        /// Stops the service and disposes resources
        /// </summary>
        public void Dispose() { Dispose(true); }

        protected virtual void Dispose(bool disposing){ }
    }
}
