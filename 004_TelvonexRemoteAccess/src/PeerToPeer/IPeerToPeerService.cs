using Telvonex.RemoteAccess.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.PeerToPeer
{
    /// <summary>Entry point for sending and receiving peer to peer data with client</summary>
    internal interface IPeerToPeerService
    {
        /// <summary>
        /// Attempts to set up to establish peer to peer connection with client
        /// </summary>
        /// <param name="clientData">Required data for the remote host to make peer to peer connection with client</param>
        /// <returns>On success a connected peer to peer <see cref="IStreamWrapper"/>, otherwise null</returns>
        Task<IStreamWrapper> ConnectAsync(PeerToPeerClientData clientData, CancellationToken ct);
    }
}
