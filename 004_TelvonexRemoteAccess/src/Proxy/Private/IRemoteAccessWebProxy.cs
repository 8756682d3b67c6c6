using System.Net;

namespace Telvonex.RemoteAccess.Proxy.Private
{
    /// <summary>
    /// The web proxy that sends requests for the remote access domain to the local proxy port.
    /// </summary>
    internal interface IRemoteAccessWebProxy : IWebProxy
    {
    }
}
