/*
 * Wraps a connection id byte array, which must not be null, and exposes it as a read-only list.
 * The array passed in is stored as given, without a copy.
 */
namespace Telvonex.RemoteAccess.Turn.Private.Connect
{
    using System.Collections.Generic;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    internal class ConnectResult
    {
        #region Constructors

        public ConnectResult(byte[] connectionId)
        {
            Parameter.RequiresNotNull(connectionId);

            this.ConnectionId = connectionId;
        }

        public IReadOnlyList<byte> ConnectionId { get; private set; }

        #endregion
    }
}
