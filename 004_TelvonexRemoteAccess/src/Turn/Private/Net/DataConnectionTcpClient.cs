/*
 * A TcpClientBase with no behaviour of its own. It hands the proxy connect service and the stream
 * wrapper factory to the base, and exists to implement IDataConnectionTcpClient.
 */
using System;
using System.IO;

namespace Telvonex.RemoteAccess.Turn.Private.Net
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.RemoteAccess.Net;

    internal class DataConnectionTcpClient : TcpClientBase, IDataConnectionTcpClient
    {
        #region Constructors

        public DataConnectionTcpClient(
            IConnectThroughProxyService
                connectThroughProxyService,
            Func<Stream, IStreamWrapper> streamWrapperProvider)
            : base(connectThroughProxyService, streamWrapperProvider)
        {}

        #endregion
    }
}
