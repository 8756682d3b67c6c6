/*
 * Reads a command string from a client stream, then extracts the remote host and the remote port
 * from that string.
 */
using Telvonex.RemoteAccess.Net;
using System.Threading.Tasks;
using System.Threading;

namespace Telvonex.RemoteAccess.Proxy.Private
{
    internal interface IHttpHeaderReader
    {
        Task<string> GetCommandAsync(IStreamWrapper clientStream, CancellationToken ct);

        string GetRemoteHost(string command);

        int GetRemotePort(string command);
    }
}
