/*
 * A TcpClientBase subclass whose only addition is turning on address reuse for the underlying
 * socket after the base constructor has built the client.
 */
using System;
using System.IO;
using System.Net.Sockets;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Turn.Net.Private
{
    internal class ReusableSocketTcpClient :  TcpClientBase,IReusableSocketTcpClient
    {
        public ReusableSocketTcpClient(IConnectThroughProxyService connectThroughProxyService, Func<Stream, IStreamWrapper> streamWrapperProvider) : base(connectThroughProxyService, streamWrapperProvider)
        {
            // ReuseAddress lets this socket bind to a local address and port that another socket
            // is already using.
            Client.Client.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReuseAddress,true);
        }
    }
}
