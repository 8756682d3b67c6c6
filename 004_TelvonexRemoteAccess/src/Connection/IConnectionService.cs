using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Connection
{
    /// <summary>
    /// Turns a remote host name into a device channel, and can be cancelled through ct.
    /// </summary>
    internal interface IConnectionService
    {
        /// <summary>
        /// Creates connection to the specified remote host
        /// </summary>
        /// <param name="remoteHost">Remote host name</param>
        /// <returns>A connected <see cref="ICommunicationChannel"/></returns>
        Task<ICommunicationChannel> GetDeviceConnectionAsync(string remoteHost, CancellationToken ct);
    }
}
