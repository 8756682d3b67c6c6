/*
 * Encodes and decodes the framed packets exchanged over a remote-access stream. Every packet
 * starts with a four-byte header, a two-byte operation code followed by a two-byte payload length,
 * and then carries that many payload bytes. The send methods build the header and payload and pass
 * them to WriteAsync, which returns false on cancellation or a RemoteAccessException instead of
 * throwing. The read methods first call ReadPacketDescriptionAsync, check the operation against
 * what the caller expects, throw RemoteAccessProtocolException on a mismatch, and then read
 * exactly MessageLength more bytes. Callers must therefore consume each payload before reading the
 * next header, or the stream falls out of step.
 */
namespace Telvonex.RemoteAccess.Net
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.RemoteAccess.Common;
    using JetBrains.Annotations;

    internal class RemoteAccessAcapProtocolService : IRemoteAccessAcapProtocolService
    {
        /// <summary>
        /// Size of every packet header: operation code in bytes 0–1 and payload length in bytes
        /// 2–3.
        /// </summary>
        private const int PacketDescriptionLength = 4;
        private const int OperationStartIndex = 0;
        private const int MessageLengthStartIndex = 2;

        /// <summary>
        /// Offsets for the peer-to-peer payload. The Start indexes without a Request, Ip or
        /// Parameter prefix apply to the received payload, which has no header. The others apply to
        /// the full outgoing 12-byte packet, header included.
        /// </summary>
        private const int Ipv4Family = 1;
        private const int PortStartIndex = 2;
        private const int AddressStartIndex = 4;
        private const int AddressLength = 4;
        private const int FamilyStartIndex = 1;
        /// <summary>
        /// Four header bytes plus an eight-byte body: timeout, family, two port bytes and four IPv4
        /// address bytes.
        /// </summary>
        private const int PeerToPeerMessageTotalLength = 12;
        private const int RequestPortStartIndex = 6;
        private const int IpAddressStartIndex = 8;
        private const int IpFamilyStartIndex = 5;
        private const int ParameterAlignmentStartIndex = 4;
        private const int SendPortStartIndex = 0;
        /// <summary>
        /// Payload length of a send-port packet, the two port bytes. ReadPortMessageAsync requires
        /// exactly this value.
        /// </summary>
        private const byte DataLength = 2;

        /// <summary>
        /// Operation codes written into header bytes 0–1. The end-of-transmission packet reuses the
        /// data code with a zero length.
        /// </summary>
        private static readonly byte[] DataMessage = { 0x00, 0x01 };
        private static readonly byte[] PeerToPeerMessage = { 0x00, 0x02 };
        private static readonly byte[] SendPortMessage = { 0x00, 0x06 };
        private static readonly byte[] EndOfTransmissionAckMessage = { 0x00, 0x03 };
        /// <summary>
        /// Length field of the outgoing peer-to-peer packet: eight body bytes follow the header.
        /// </summary>
        private static readonly byte[] PeerToPeerMessageLength = { 0x00, 0x08 };

        /// <summary>
        /// Signals end of stream as a data packet with a zero length, so the peer reads it as a
        /// header with no payload.
        /// </summary>
        public async Task<bool> SendEndOfTransmissionPacketAsync(IStreamWrapper communicationStream, CancellationToken ct)
        {
            Parameter.RequiresNotNull(communicationStream, nameof(communicationStream));

            Log.Debug("Sending end of stream packet");

            var dataPacket = new[]
            {
                DataMessage[0],
                DataMessage[1],
                (byte)0,
                (byte)0
            };

            return await WriteAsync(communicationStream, dataPacket, PacketDescriptionLength, ct);
        }

        public async Task<bool> SendEndOfTransmissionAckPacketAsync(IStreamWrapper communicationStream, CancellationToken ct)
        {
            Parameter.RequiresNotNull(communicationStream, nameof(communicationStream));

            Log.Debug("Sending end of stream ack packet");

            var dataPacket = new[]
            {
                EndOfTransmissionAckMessage[0],
                EndOfTransmissionAckMessage[1],
                (byte)0,
                (byte)0
            };

            return await WriteAsync(communicationStream, dataPacket, PacketDescriptionLength, ct);
        }

        /// <summary>
        /// Returns false as soon as any header or chunk write fails. Chunks already written stay on
        /// the stream, so the peer may hold a partial message.
        /// </summary>
        public async Task<bool> SendWebDataMessageAsync(IStreamWrapper communicationStream, byte[] message, CancellationToken ct)
        {
            Parameter.RequiresNotNull(communicationStream, nameof(communicationStream));
            Parameter.RequiresNotNull(message, nameof(message));

            // The length field holds at most 65535, so a larger payload is sent as several data
            // packets of at most 65535 bytes each.
            var offset = 0;
            // A do-while is used, so an empty message still sends one header with length 0. That
            // header is byte-for-byte the same as the end-of-transmission packet.
            do
            {
                // For example, 70000 bytes become a 65535-byte chunk and then a 4465-byte chunk,
                // and offset advances 0 → 65535 → 70000.
                var chunkLength = Math.Min(message.Length - offset, ushort.MaxValue);
                var messageLengthBytes = ArrayMethods.GetBytes((ushort)chunkLength);
                var dataPacket = new[]
                {
                    DataMessage[0],
                    DataMessage[1],
                    messageLengthBytes[0],
                    messageLengthBytes[1]
                };

                // The header is written before its chunk. The && skips the chunk write if the
                // header write failed, and the chunk is taken from the message buffer at the
                // current offset.
                if (!(await WriteAsync(communicationStream, dataPacket, PacketDescriptionLength, ct) &&
                      await WriteAsync(communicationStream, message, chunkLength, ct, offset)))
                {
                    return false;
                }

                offset += chunkLength;
            }
            while (offset < message.Length);

            return true;
        }

        /// <summary>
        /// Accepts any operation except the peer-to-peer and unknown ones, so a zero-length data
        /// packet (end of transmission) or an ack is returned to the caller like ordinary data.
        /// </summary>
        [NotNull]
        public async Task<WebDataMessage> ReadWebDataMessageAsync(IStreamWrapper communicationStream, CancellationToken ct)
        {
            Parameter.RequiresNotNull(communicationStream, nameof(communicationStream));

            var packetDescription = await ReadPacketDescriptionAsync(communicationStream, ct);

            switch (packetDescription.Operation)
            {
                case Operation.InitiatePeerToPeer:
                case Operation.UnknownOperation:
                    throw new RemoteAccessProtocolException(String.Format(CultureInfo.InvariantCulture, "Unexpected operation when receiving web data: {0}.", packetDescription.Operation));
                default:
                    break;
            }

            // A zero length skips the stream read entirely and yields an empty payload.
            var message = packetDescription.MessageLength == 0
                    ? new byte[0]
                    : await communicationStream.ReadBytesAsync(packetDescription.MessageLength, ct);

            return new WebDataMessage(packetDescription.Operation, message);
        }

        /// <summary>
        /// Reads one header, requires the peer-to-peer operation, and parses the body of the length
        /// the header announces.
        /// </summary>
        [NotNull]
        public async Task<PeerToPeerResponse> ReadPeerToPeerMessageAsync(IStreamWrapper streamWrapper, CancellationToken ct)
        {
            Parameter.RequiresNotNull(streamWrapper, nameof(streamWrapper));

            var messageResponse = await ReadPacketDescriptionAsync(streamWrapper, ct);

            if (messageResponse.Operation != Operation.InitiatePeerToPeer)
            {
                throw new RemoteAccessProtocolException("Did not get expected initate peer to peer response");
            }

            var messageBytes = await streamWrapper.ReadBytesAsync(messageResponse.MessageLength, ct);
            return ParsePeerToPeerResponse(messageBytes);
        }

        /// <summary>
        /// Decodes the header-less body. Byte 0 is the seconds left, byte 1 the address family
        /// (only 1, IPv4, is accepted), bytes 2–3 the port and bytes 4–7 the IPv4 address. For
        /// example, a body starting 0x1E, 0x01 gives a 30-second time left and IPv4.
        /// </summary>
        [NotNull]
        public PeerToPeerResponse ParsePeerToPeerResponse([NotNull] byte[] messageBytes)
        {
            var ipFamilyInByte = messageBytes.Skip(FamilyStartIndex).First();
            if (ipFamilyInByte != Ipv4Family)
            {
                throw new RemoteAccessProtocolException("Did not get expected IP family in peer to peer response. " + ipFamilyInByte);
            }

            // The single byte is taken as whole seconds, so the time left ranges from 0 to 255
            // seconds.
            var timeLeft = messageBytes[0];
            var portNetworkOrder = messageBytes.ToUnsignedShort(PortStartIndex);

            return new PeerToPeerResponse(new IPEndPoint(new IPAddress(messageBytes.Skip(AddressStartIndex).Take(AddressLength).ToArray()), portNetworkOrder), TimeSpan.FromSeconds(timeLeft));
        }

        /// <summary>
        /// Accepts exactly four operations: data, peer-to-peer, end-of-transmission ack and
        /// send-port. The header is returned with the payload so the caller can dispatch on it.
        /// </summary>
        [NotNull]
        public async Task<IceMessage> ReadIceMessageAsync(IStreamWrapper streamWrapper, CancellationToken ct)
        {
            Parameter.RequiresNotNull(streamWrapper, nameof(streamWrapper));

            var header = await ReadPacketDescriptionAsync(streamWrapper, ct);

            if (header.Operation != Operation.SendData &&
                header.Operation != Operation.InitiatePeerToPeer &&
                header.Operation != Operation.EndOfTransmissionAck &&
                header.Operation != Operation.SendPort)
            {
                throw new RemoteAccessProtocolException("Unexpected ICE message " + header.Operation);
            }

            var message = header.MessageLength == 0
                                   ? new byte[0]
                                   : await streamWrapper.ReadBytesAsync(header.MessageLength, ct);

            return new IceMessage(header, message);
        }

        /// <summary>
        /// The timeout must fall in the range that CopyDataToPeerToPeerMessage checks, and the
        /// endpoint must be IPv4 so its four address bytes fit the 12-byte packet.
        /// </summary>
        public async Task<bool> SendPeerToPeerMessageAsync(IStreamWrapper relayedStream, IPEndPoint clientPublicEndpoint, TimeSpan timeout, CancellationToken ct)
        {
            Parameter.RequiresNotNull(relayedStream, nameof(relayedStream));
            Parameter.RequiresNotNull(clientPublicEndpoint, nameof(clientPublicEndpoint));

            var peerToPeerMessage = BuildPeerToPeerMessage(clientPublicEndpoint, timeout);
            return await WriteAsync(relayedStream, peerToPeerMessage, peerToPeerMessage.Length, ct);
        }

        /// <summary>
        /// Sends a TCP port to the client. 
        /// </summary>
        /// <param name="relayedStream">Stream to write port message to.</param>
        /// <param name="port">Port to send.</param>
        /// <param name="ct">Token to cancel operation.</param>
        public async Task<bool> SendPortMessageAsync(IStreamWrapper relayedStream, int port, CancellationToken ct)
        {
            Parameter.RequiresNotNull(relayedStream, nameof(relayedStream));

            // The cast to short keeps the low 16 bits, and HostToNetworkOrder puts the high byte
            // first. For example, port 8080 (0x1F90) becomes the bytes 0x1F, 0x90.
            var portBigEndian = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)port));

            // A six-byte packet: the send-port code, a length of 0x00 0x02 written byte by byte,
            // then the port.
            var packet = new[]
                           {
                               SendPortMessage[0],
                               SendPortMessage[1],
                               (byte)0,
                               DataLength,
                               portBigEndian[0],
                               portBigEndian[1]
                           };

            return await WriteAsync(relayedStream, packet, packet.Length, ct);
        }

        public async Task<int> ReadPortMessageAsync(IStreamWrapper streamWrapper, CancellationToken ct)
        {
            Parameter.RequiresNotNull(streamWrapper, nameof(streamWrapper));

            var packet = await ReadPacketDescriptionAsync(streamWrapper, ct);

            // Both the operation and the exact two-byte length are checked before the payload is
            // read, so a wrong packet never consumes extra bytes.
            if (packet.Operation != Operation.SendPort || packet.MessageLength != DataLength)
            {
                throw new RemoteAccessProtocolException(String.Format("Did not get expected send port message {0}, {1}", packet.Operation, packet.MessageLength));
            }

            var messageBytes = await streamWrapper.ReadBytesAsync(packet.MessageLength, ct);

            return ParsePort(messageBytes);
        }

        /// <summary>
        /// Reads the two port bytes at the start of a send-port payload as an unsigned 16-bit
        /// value.
        /// </summary>
        public int ParsePort(byte[] messageBytes)
        {
            return messageBytes.ToUnsignedShort(SendPortStartIndex);
        }

        /// <summary>
        /// Reads exactly four bytes and splits them into the operation code (bytes 0–1) and the
        /// payload length (bytes 2–3). Every read method in this class starts here.
        /// </summary>
        [ItemNotNull]
        private static async Task<ProtocolHeader> ReadPacketDescriptionAsync(IStreamWrapper communicationStream, CancellationToken ct)
        {
            Parameter.RequiresNotNull(communicationStream, nameof(communicationStream));

            var packetDescription = await communicationStream.ReadBytesAsync(PacketDescriptionLength, ct);
            return new ProtocolHeader(packetDescription.ToUnsignedShort(OperationStartIndex), packetDescription.ToUnsignedShort(MessageLengthStartIndex));
        }

        /// <summary>
        /// Writes messageLength bytes of buffer starting at offset. Cancellation and
        /// RemoteAccessException, including its stream, protocol and proxy subclasses, are logged
        /// and turned into false. Any other exception propagates.
        /// </summary>
        private static async Task<bool> WriteAsync(IStreamWrapper communicationStream, byte[] buffer, int messageLength, CancellationToken ct, int offset = 0)
        {
            Parameter.RequiresNotNull(communicationStream, nameof(communicationStream));
            Parameter.RequiresNotNull(buffer, nameof(buffer));

            try
            {
                await communicationStream.WriteAsync(buffer, offset, messageLength, ct);
            }
            catch (OperationCanceledException)
            {
                Log.Info("Write to communication stream was cancelled.");
                return false;
            }
            catch (RemoteAccessException error)
            {
                Log.Debug("Write to communication stream failed: {0}", error.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the 12-byte packet announcing the client's public endpoint. The port is put in
        /// network byte order, as in SendPortMessageAsync.
        /// </summary>
        private static byte[] BuildPeerToPeerMessage(IPEndPoint clientPublicEnpoint, TimeSpan timeout)
        {
            var message = new byte[PeerToPeerMessageTotalLength];
            var port = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)clientPublicEnpoint.Port));
            var ipAddress = clientPublicEnpoint.Address.GetAddressBytes();

            return CopyDataToPeerToPeerMessage(message, port, ipAddress, timeout);
        }

        private static byte[] CopyDataToPeerToPeerMessage(byte[] peerToPeerMessage, byte[] portBytes, byte[] ipBytes, TimeSpan timeout)
        {
            // The timeout is stored in one byte. The cast truncates fractions, so 30.7 seconds is
            // sent as 30, and values of 128 seconds or more are rejected here.
            Parameter.Requires(timeout.TotalSeconds >= 0 && timeout.TotalSeconds < 128);

            CopyBytes(PeerToPeerMessage, peerToPeerMessage, OperationStartIndex);
            CopyBytes(PeerToPeerMessageLength, peerToPeerMessage, MessageLengthStartIndex);

            // Body layout: byte 4 holds the timeout, byte 5 the IPv4 family, bytes 6–7 the port
            // and bytes 8–11 the address.
            peerToPeerMessage[ParameterAlignmentStartIndex] = (byte)timeout.TotalSeconds;
            peerToPeerMessage[IpFamilyStartIndex] = Ipv4Family;

            CopyBytes(portBytes, peerToPeerMessage, RequestPortStartIndex);
            CopyBytes(ipBytes, peerToPeerMessage, IpAddressStartIndex);

            return peerToPeerMessage;
        }

        /// <summary>
        /// Copies every source byte to copyTo starting at startIndex. The caller must size copyTo
        /// to hold them.
        /// </summary>
        private static void CopyBytes(byte[] copyFrom, byte[] copyTo, int startIndex)
        {
            for (var i = 0; i < copyFrom.Length; i++)
            {
                copyTo[startIndex + i] = copyFrom[i];
            }
        }
    }
}
