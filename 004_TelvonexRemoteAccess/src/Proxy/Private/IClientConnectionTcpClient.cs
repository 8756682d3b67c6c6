using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Proxy.Private
{
    /// <summary>
    /// The accepted connection of one local proxy client.
    /// </summary>
    internal interface IClientConnectionTcpClient : ITcpClient
    {
    }
}
