using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Turn.Net
{
    /// <summary>
    /// A TCP client for one data connection to the TURN server.
    /// </summary>
    internal interface IDataConnectionTcpClient : ITcpClient
    {
    }
}
