using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Net
{
    /// <summary>
    /// Reads and writes the framed messages exchanged with the device over relayed and peer to peer
    /// streams. Operation lists the operation codes. The send methods report their outcome as a
    /// bool. The read methods return a parsed message, so callers need not parse headers
    /// themselves.
    /// </summary>
    internal interface IRemoteAccessAcapProtocolService
    {
        /// <summary>
        /// Reads peer to peer message from the <paramref name="streamWrapper"/>
        /// </summary>
        /// <param name="streamWrapper">Stream the peer to peer message is read from</param>
        /// <param name="ct">Cancellationtoken</param>
        /// <returns><see cref="PeerToPeerResponse"/> containing response data</returns>
        Task<PeerToPeerResponse> ReadPeerToPeerMessageAsync(IStreamWrapper streamWrapper, CancellationToken ct);

        /// <summary>
        /// Reads ice message from the <paramref name="streamWrapper"/>
        /// </summary>
        /// <param name="streamWrapper">Stream the message is read from</param>
        /// <param name="ct">Cancellationtoken</param>
        /// <returns><see cref="IceMessage"/> containing response data</returns>
        Task<IceMessage> ReadIceMessageAsync(IStreamWrapper streamWrapper, CancellationToken ct);

        /// <summary>
        /// Send Initiate P2P message to the <paramref name="relayedStream"/> if client public endpoint is sent
        /// </summary>
        /// <param name="relayedStream">Stream for sending the message</param>
        /// <param name="clientPublicEndpoint">Public enpoint of the client</param>
        /// <param name="timeout">Determines the time the peer to peer data is sent</param>
        /// <param name="ct">Cancellationtoken</param>
        /// <returns>Returns <see cref="true"/> if the peer to peer data was sent successfully, otherwise <see cref="false"/></returns>
        Task<bool> SendPeerToPeerMessageAsync(IStreamWrapper relayedStream, IPEndPoint clientPublicEndpoint, TimeSpan timeout, CancellationToken ct);

        /// <summary>
        /// Sends web data to the <paramref name="communicationStream"/>
        /// </summary>
        /// <param name="communicationStream">Stream the bytes are sent to</param>
        /// <param name="message">Bytes to send</param>
        /// <param name="ct">Cancellationtoken</param>
        /// <returns>Returns <see cref="true"/> if the message was sent successfully. (The exact message recevied), otherwise <see cref="false"/></returns>
        Task<bool> SendWebDataMessageAsync(IStreamWrapper communicationStream, byte[] message, CancellationToken ct);

        /// <summary>
        /// Reads web data message from communication stream
        /// </summary>
        /// <param name="communicationStream">Stream to read from</param>
        /// <param name="ct">Cancellationtoken</param>
        /// <returns><see cref="WebDataMessage"/></returns>
        Task<WebDataMessage> ReadWebDataMessageAsync(IStreamWrapper communicationStream, CancellationToken ct);

        /// <summary>
        /// Sends end of transmission packet to the <paramref name="communicationStream"/>
        /// </summary>
        /// <param name="communicationStream">Stream the bytes are sent to</param>
        /// <param name="ct">Cancellationtoken</param>
        /// <returns>Returns <see cref="true"/> if the message was sent successfully. (The exact message recevied), otherwise <see cref="false"/></returns>
        Task<bool> SendEndOfTransmissionPacketAsync(IStreamWrapper communicationStream, CancellationToken ct);

        /// <summary>
        /// Sends end of transmission acknowledge packet to the <paramref name="communicationStream"/>
        /// </summary>
        /// <param name="communicationStream">Stream the bytes are sent to</param>
        /// <param name="ct">Cancellationtoken</param>
        /// <returns>Returns <see cref="true"/> if the message was sent successfully. (The exact message recevied), otherwise <see cref="false"/></returns>
        Task<bool> SendEndOfTransmissionAckPacketAsync(IStreamWrapper communicationStream, CancellationToken ct);

        /// <summary>
        /// The synchronous counterpart of ReadPeerToPeerMessageAsync, for message bytes that have
        /// already been read from a stream.
        /// </summary>
        PeerToPeerResponse ParsePeerToPeerResponse(byte[] messageBytes);

        /// <summary>
        /// Sends port to the <paramref name="relayedStream"/>
        /// </summary>
        /// <param name="relayedStream">Stream the port is sendt to</param>
        /// <param name="port">Port to sent</param>
        /// <param name="ct">Cancellationtoken</param>
        /// <returns>Returns <see cref="true"/> if the port was send successfully, otherwise false</returns>
        Task<bool> SendPortMessageAsync(IStreamWrapper relayedStream, int port, CancellationToken ct);

        /// <summary>
        /// Reads port message from the <paramref name="streamWrapper"/>
        /// </summary>
        /// <param name="streamWrapper">Stream to read from</param>
        /// <param name="ct">Cancellationtoken</param>
        /// <returns><see cref="int"/></returns>
        Task<int> ReadPortMessageAsync(IStreamWrapper streamWrapper, CancellationToken ct);

        /// <summary>
        /// The synchronous counterpart of ReadPortMessageAsync, for message bytes that have already
        /// been read. SendPortMessageAsync writes the matching message.
        /// </summary>
        int ParsePort(byte[] messageBytes);
    }
}
