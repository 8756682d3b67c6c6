/*
 * Declares reading one STUN message from a wrapped stream as raw bytes, cancellable by token.
 */
using Telvonex.RemoteAccess.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Lookup
{
    internal interface IStunMessageReaderService
    {
        Task<byte[]> ReadStunMessageAsync(IStreamWrapper stream, CancellationToken ct);
    }
}
