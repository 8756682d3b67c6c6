/*
 * A TcpClientBase subclass that adds nothing of its own and passes the proxy service and the
 * stream-wrapper factory straight to the base constructor.
 */
using System;
using System.IO;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Turn.Net.Private
{
    internal class DataConnectionTcpClient : TcpClientBase,IDataConnectionTcpClient
    {
        public DataConnectionTcpClient(IConnectThroughProxyService connectThroughProxyService , Func<Stream, IStreamWrapper> streamWrapperProvider) : base(connectThroughProxyService, streamWrapperProvider)
        {}
    }
}
