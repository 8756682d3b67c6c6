/*
 * Splits the byte stream of an RTSP connection into interleaved packets, RTSP responses and echoed
 * RTCP reports, using a four-state machine that survives units split across Write calls. Every
 * unit starts with a four-byte header. '$' packets go to the IByteWriteFilter registered for their
 * channel id. "RTSP" bytes feed a response builder whose finished response goes to the receiver,
 * and certain RTCP headers are read and dropped. Data for unregistered channels is queued up to a
 * limit and flushed ahead of the next packet once that channel has a receiver. Start and Stop also
 * start or stop the registered channels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.Rtsp;
using Telvonex.MediaStreaming.RtspClient.Rtcp;

namespace Telvonex.MediaStreaming.RtspClient
{
    /// <summary>
    /// Stream parser which generates an RTSP response object when an RTSP response is
    /// received, and sends RTP packets to their channels (buffering them until a channel is registered).
    /// </summary>
    internal class RtspStreamParser : IRtspStreamParser
    {
        /// <summary>
        /// Per-channel cap on buffered packets when the constructor is given no limit.
        /// </summary>
        public const int DefaultChannelQueueMaxLimit = 100;

        /// <summary>
        /// The header holds the '$' marker, the channel byte and a 16-bit big-endian length. Its
        /// size is also the number of bytes read before deciding what kind of unit follows.
        /// </summary>
        private const int HeaderDataSize = 4;
        private const byte InterleaveHeaderStart = 0x24;

        private readonly Dictionary<int, IByteWriteFilter> channels = new();

        /// <summary>
        /// Holds packets received for a channel id before any receiver was registered, in arrival
        /// order.
        /// </summary>
        private readonly Dictionary<int, Queue<byte[]>> channelQueues = new();
        private readonly int channelQueueMaxLimit;

        /// <summary>
        /// When true, packets for unregistered channels are dropped instead of queued, so the queue
        /// limit never applies.
        /// </summary>
        private readonly bool discardUnregisteredChannelData;

        private readonly AppendableDataBlock receivedHeader = new(HeaderDataSize);

        private readonly IRtspResponseReceiver responseReceiver;
        private readonly RtspResponseBuilder rtspResponseBuilder = new(new RtspResponseReader());
        /// <summary>
        /// Sized per packet from the header length and used by both the RTP and the echoed RTCP
        /// states.
        /// </summary>
        private AppendableDataBlock receivedData;
        private StreamPart isWaitingFor = StreamPart.PacketStart;
        /// <summary>
        /// Channel byte of the current interleaved packet; it is -1 after Start until one is
        /// parsed.
        /// </summary>
        private int selectedChannelId;
        /// <summary>
        /// Lets channels registered or removed while running be started or stopped at once, so they
        /// match the parser.
        /// </summary>
        private bool isStarted;

        public RtspStreamParser(IRtspResponseReceiver responseReceiver)
            : this(responseReceiver, DefaultChannelQueueMaxLimit)
        {
        }

        public RtspStreamParser(IRtspResponseReceiver responseReceiver, int channelQueueMaxLimit)
            : this(responseReceiver, channelQueueMaxLimit, false)
        {
        }

        public RtspStreamParser(IRtspResponseReceiver responseReceiver, int channelQueueMaxLimit,
            bool discardUnregisteredChannelData)
        {
            ArgumentNullException.ThrowIfNull(responseReceiver);
            this.responseReceiver = responseReceiver;
            this.channelQueueMaxLimit = channelQueueMaxLimit;
            this.discardUnregisteredChannelData = discardUnregisteredChannelData;
        }

        public void RegisterChannel(int channelId, IByteWriteFilter receiver)
        {
            Parameter.RequiresNotNull(receiver);

            // A duplicate id throws instead of replacing the existing receiver.
            if (channels.ContainsKey(channelId))
            {
                throw new RtspMediaException(FormattableString.Invariant($"Channel {channelId} is already registered."));
            }

            Log.Debug("Register receiver on channel {0}", channelId);
            channels.Add(channelId, receiver);

            // A receiver added after Start would otherwise never be started, since Start only
            // starts the channels present at that time.
            if (isStarted)
            {
                receiver.Start();
            }
        }

        public void UnregisterChannel(int channelId)
        {
            if (!channels.TryGetValue(channelId, out IByteWriteFilter receiver))
            {
                throw new RtspMediaException(FormattableString.Invariant($"Channel {channelId} is not registered."));
            }

            Log.Debug($"Unregister receiver on channel {channelId}");
            channels.Remove(channelId);

            // Stopped only while running, mirroring the start in RegisterChannel.
            if (isStarted)
            {
                receiver.Stop();
            }
        }

        public void Start()
        {
            Log.Debug(nameof(Start));

            // Drops buffered packets and any half-read header or response, so a restart begins at
            // a fresh packet boundary.
            channelQueues.Clear();
            receivedHeader.Reset();
            rtspResponseBuilder.Reset();
            receivedData = null;
            isWaitingFor = StreamPart.PacketStart;
            selectedChannelId = -1;

            isStarted = true;

            foreach (IByteWriteFilter channel in channels.Values)
            {
                channel.Start();
            }
        }

        public void Stop()
        {
            Log.Debug(nameof(Stop));
            // Queued packets and partial parse state are kept here; the next Start discards them.
            isStarted = false;

            foreach (IByteWriteFilter channel in channels.Values)
            {
                channel.Stop();
            }
        }

        public void Write(byte[] data)
        {
            Parameter.RequiresNotNull(data, nameof(data));
            Write(data, data.Length);
        }

        public void Write(byte[] data, int dataSize)
        {
            Parameter.RequiresNotNull(data, nameof(data));
            Parameter.Requires(dataSize >= 0);
            Parameter.Requires(dataSize <= data.Length);

            // Each state takes only the bytes it needs and Append returns that count, so one
            // buffer may finish several units and one unit may span several calls, with progress
            // kept in fields. For example, a 10-byte buffer holding a 4-byte header and the first
            // 6 bytes of a 1500-byte packet leaves the parser in RtpData waiting for 1494 more.
            uint dataOffset = 0;
            while (dataOffset < dataSize)
            {
                switch (isWaitingFor)
                {
                    case StreamPart.PacketStart:
                        dataOffset += receivedHeader.Append(data, dataOffset, (uint)dataSize);
                        if (receivedHeader.IsComplete)
                        {
                            ParsePacketStart();
                        }
                        break;
                    case StreamPart.RtspResponse:
                        dataOffset += rtspResponseBuilder.Append(data, dataOffset, (uint)dataSize);
                        if (rtspResponseBuilder.IsComplete)
                        {
                            responseReceiver.ReceiveResponse(rtspResponseBuilder.Response);
                            isWaitingFor = StreamPart.PacketStart;
                            // The builder is reset after each complete response so the next
                            // response starts empty.
                            rtspResponseBuilder.Reset();
                        }
                        break;
                    case StreamPart.RtpData:
                        dataOffset += receivedData.Append(data, dataOffset, (uint)dataSize);
                        if (receivedData.IsComplete)
                        {
                            // The finished packet goes to its channel or queue, and parsing
                            // returns to reading a header.
                            WriteToChannel(receivedData.GetData());
                            isWaitingFor = StreamPart.PacketStart;
                        }
                        break;
                    case StreamPart.EchoedRtcpData:
                        // Echoed RTCP bytes are read only to skip them; nothing is forwarded.
                        dataOffset += receivedData.Append(data, dataOffset, (uint)dataSize);
                        if (receivedData.IsComplete)
                        {
                            isWaitingFor = StreamPart.PacketStart;
                        }
                        break;
                    default:
                        // Reached only if isWaitingFor holds a value outside the enum.
                        throw Asserter.FailException("Unexpected StreamPart: {0}.", isWaitingFor);
                }
            }
        }

        /// <summary>
        /// Reports the queue limit and the registered channel ids, with each channel's own filter
        /// info nested inside.
        /// </summary>
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(
                nameof(RtspStreamParser),
                GetHashCode(),
                new Dictionary<string, string>
                {
                    { "channelQueueMaxLimit", $"{channelQueueMaxLimit}" },
                    { "channels", string.Join(", ", channels.Select(p => p.Key)) },
                },
                channels.Select(p => p.Value.GetFilterInfo()).ToArray());
        }

        private void ParsePacketStart()
        {
            byte[] headerData = receivedHeader.GetData();
            // For example, the header 0x24 0x01 0x05 0xDC selects channel 1 with a 1500-byte
            // payload.
            if (headerData[0] == InterleaveHeaderStart)
            {
                selectedChannelId = headerData[1];

                // Start next stage
                uint payloadSize = BitManipulator.BigEndianToUInt16(headerData, offset: 2);
                receivedData = new AppendableDataBlock(payloadSize);
                isWaitingFor = StreamPart.RtpData;
            }
            else if (Encoding.ASCII.GetString(headerData) == "RTSP")
            {
                // Add already received data to response handler.
                rtspResponseBuilder.Append(headerData, 0, (uint)headerData.Length);

                // Start parsing response.
                isWaitingFor = StreamPart.RtspResponse;
            }
            else if (headerData[0] == 0x81 &&
                     (headerData[1] == RtcpReceiverPacket.ReceiverReportType ||
                      headerData[1] == RtcpReceiverPacket.SourceDescriptionType))
            {
                // Some cameras, when in push-mode (HTTP transport), will echo RTCP receiver reports
                // sent by the client through the the RTSP session connection.
                // This also mean we will get multiple of those since the client has to send new ones regularly.

                // Start next stage: discard the data.
                uint payloadSize = BitManipulator.BigEndianToUInt16(headerData, offset: 2) * 4u;
                // The RTCP length field counts 32-bit words minus one, so multiplying by 4 gives
                // the bytes left after this 4-byte header; a length of 6 skips 24 bytes.
                receivedData = new AppendableDataBlock(payloadSize);
                isWaitingFor = StreamPart.EchoedRtcpData;
                Log.Debug("Ignoring invalid RTCP packet starting with: 0x" + HexConverter.ToHexString(headerData) +
                          ". (Probably a receiver packet that was incorrectly echoed by the server).");
            }
            else
            {
                // Any other header aborts parsing, and the message shows the four bytes in hex.
                throw new RtspMediaException("Expected header to start with '$' (0x24) or 'RTSP' (0x52 54 53 50), found: 0x" +
                                             HexConverter.ToHexString(headerData) + ".");
            }

            // Cleared after every recognised header so the next packet start collects four fresh
            // bytes.
            receivedHeader.Reset();
        }

        private void WriteToChannel(byte[] data)
        {
            // Queued packets are written before the current one, so the receiver sees all data in
            // arrival order.
            if (channels.TryGetValue(selectedChannelId, out IByteWriteFilter receiver))
            {
                WriteQueuedData(receiver);
                receiver.Write(data);
            }
            else if (!discardUnregisteredChannelData)
            {
                // If someone is ignoring errors when starting the player and starts it anyway,
                // we have to protect ourselves against running out of memory because of an incoming high bandwidth stream.
                if (!channelQueues.TryGetValue(selectedChannelId, out Queue<byte[]> queue))
                {
                    queue = new Queue<byte[]>();
                    channelQueues.Add(selectedChannelId, queue);
                }

                queue.Enqueue(data);

                // The packet is enqueued before this check, so with the default limit of 100 the
                // 101st buffered packet throws while the queue holds 101 items.
                if (queue.Count > channelQueueMaxLimit)
                {
                    throw new RtspMediaException(
                        $"Channel queue for channel {selectedChannelId} reached the limit {channelQueueMaxLimit} items.");
                }
            }
        }

        private void WriteQueuedData(IByteWriteFilter receiver)
        {
            if (channelQueues.TryGetValue(selectedChannelId, out Queue<byte[]> queue))
            {
                foreach (byte[] data in queue)
                {
                    receiver.Write(data);
                }

                // Removed after flushing so that later packets go straight to the receiver.
                channelQueues.Remove(selectedChannelId);
            }
        }

        /// <summary>
        /// Parser states: reading a header, an RTSP response, an interleaved payload, or an echoed
        /// RTCP body that is discarded.
        /// </summary>
        private enum StreamPart
        {
            PacketStart = 0,
            RtspResponse = 1,
            RtpData = 2,
            EchoedRtcpData = 3
        }
    }
}
