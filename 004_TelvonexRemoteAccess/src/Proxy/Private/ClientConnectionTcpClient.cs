/*
 * Connects a proxied client's TcpClient to the shared TcpClientBase plumbing, passing the
 * proxy-connect service and stream wrapper factory straight to the base.
 */
namespace Telvonex.RemoteAccess.Proxy.Private
{
    using System;
    using System.IO;
    using System.Net.Sockets;
    using Telvonex.RemoteAccess.Net;

    internal class ClientConnectionTcpClient : TcpClientBase, IClientConnectionTcpClient
    {
        public ClientConnectionTcpClient(
            IConnectThroughProxyService connectThroughProxyService, TcpClient client, Func<Stream, IStreamWrapper> streamWrapperProvider)
            : base(connectThroughProxyService, client, streamWrapperProvider)
        {
        }
    }
}
