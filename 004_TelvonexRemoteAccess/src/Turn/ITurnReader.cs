using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Telvonex.RemoteAccess.Net;
using System.Threading;

namespace Telvonex.RemoteAccess.Turn
{
    /// <summary>
    /// The nonce, realm and credentials are the long-term credential inputs that STUN and TURN use
    /// to authenticate messages. They must match what the relay server issued.
    /// </summary>
    internal interface ITurnReader
    {
        /// <summary>
        /// Reads data sent from relay data server as a turn message
        /// </summary>
        /// <param name="stream">Stream to read from</param>
        /// <param name="nonce">Stun attribute, number only used once</param>
        /// <param name="realm">Stun attribute, authentication domain</param>
        /// <param name="credentials">Device connection credentials</param>
        /// <returns>Turn message if a valid turn message could be read, otherwise null</returns>
        Task<TurnProtocolMessage> ReceiveTurnAsync(IStreamWrapper stream, IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm, NetworkCredential credentials, CancellationToken ct);
    }
}
