/*
 * A TcpClientBase whose underlying socket allows address reuse, so it can bind a local endpoint
 * that another socket already uses.
 */
namespace Telvonex.RemoteAccess.Turn.Private.Net
{
    using System;
    using System.IO;
    using System.Net.Sockets;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.RemoteAccess.Net;

    internal class ReusableSocketTcpClient : TcpClientBase, IReusableSocketTcpClient
    {
        #region Constructors

        public ReusableSocketTcpClient(
            IConnectThroughProxyService connectThroughProxyService,
            Func<Stream, IStreamWrapper> streamWrapperProvider)
            : base(connectThroughProxyService, streamWrapperProvider)
        {
            // Set in the constructor, before this instance binds anything, because the option only
            // takes effect on a socket that is not yet bound.
            this.Client.Client.SetSocketOption(
                SocketOptionLevel.Socket,
                SocketOptionName.ReuseAddress,
                true);
        }

        #endregion
    }
}
