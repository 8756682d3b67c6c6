using System.Threading;

namespace Telvonex.RemoteAccess.Proxy
{
    /// <summary>
    /// The functionality bridging the real world device and the software
    /// </summary>
    public interface IRemoteAccessProxyService
    {
        /// <summary>
        /// Opens the specified http port to send and receive device requests
        /// </summary>
        /// <returns>Returns the remote access user specified port</returns>
        int EnableProxy(string topLevelDomainName, CancellationToken ct);

        /// <summary>
        /// An overload that takes an explicit port and a command string. Like the first overload,
        /// it returns the port in use.
        /// </summary>
        int EnableProxy(int port, string topLevelDomainName, string command, CancellationToken ct);
    }
}
