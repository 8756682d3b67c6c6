using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Turn.Net
{
    /// <summary>
    /// A TCP client whose socket may bind a local address that another socket already uses.
    /// </summary>
    internal interface IReusableSocketTcpClient : ITcpClient
    {
    }
}
