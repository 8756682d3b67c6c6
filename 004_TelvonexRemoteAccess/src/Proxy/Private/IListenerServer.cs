using System.Threading;

namespace Telvonex.RemoteAccess.Proxy.Private
{
    /// <summary>
    /// Entry point for creating listener for local HTTP requests
    /// </summary>
    internal interface IListenerServer
    {
        /// <summary>
        /// Start listener
        /// </summary>
        /// <returns>Returns the port that listener was started at</returns>
        int StartListener(CancellationToken ct);

        /// <summary>
        /// An overload that listens on a chosen port and carries a command string. It returns the
        /// port used.
        /// </summary>
        int StartListener(int port, string command, CancellationToken ct);
    }
}
