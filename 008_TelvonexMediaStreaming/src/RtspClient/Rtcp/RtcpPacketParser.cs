/*
 * Splits a buffer of one or more back-to-back RTCP packets, checks each header, and raises events
 * for sender reports and goodbye packets while skipping all other packet types. Write walks an
 * offset through the buffer and advances by the size each packet declares in its header. A sender
 * report's fields are read just after the 8-byte prefix (the 4-byte common header plus the 4-byte
 * sender source identifier) and are stamped with the local receive time from the time source.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.RtspClient.Rtcp;

internal class RtcpPacketParser : IByteWriteFilter
{
    private const byte GoodbyePacketType = 203;
    private const uint RtcpHeaderLength = 8;
    private const byte RtpProtocolVersion = 2;

    private readonly ILog log = Log.Create();
    private readonly ITimeSource timeSource;

    public RtcpPacketParser(ITimeSource timeSource)
    {
        log.Debug("Constructing");
        this.timeSource = timeSource;
    }

    public event EventHandler<RtcpSenderReportEventArgs> SenderReportReceived;
    public event EventHandler<EventArgs> GoodbyeReceived;

    public void Start()
    {
        Log.Debug("Start");
    }

    public void Stop()
    {
        Log.Debug("Stop");
    }

    public void Write(byte[] data)
    {
        Parameter.RequiresNotNull(data, nameof(data));
        
        // Delegates to the sized overload using the whole array.
        Write(data, data.Length);
    }
    
    public void Write(byte[] data, int dataSize)
    {
        Parameter.RequiresNotNull(data, nameof(data));
        Parameter.Requires(dataSize >= 0);
        Parameter.Requires(dataSize <= data.Length);

        uint offset = 0;

        while (offset < dataSize)
        {
            // At least the 8-byte prefix must remain before any header field is read; for example,
            // 5 remaining bytes throw here.
            if (dataSize < offset + RtcpHeaderLength)
            {
                throw new GeneralMediaException(
                    "The data does not contain a complete RTCP header. " +
                    $"Expected length: > {RtcpHeaderLength}. " +
                    $"Actual length: {dataSize - offset}.");
            }

            byte version = BitManipulator.GetBits(data[offset], 0, 2);
            bool hasPadding = BitManipulator.GetBitField(data[offset], 2);
            byte packetType = data[offset + 1];
            // The length field counts 32-bit words minus one; a value of 6 gives (6 + 1) * 4 = 28
            // bytes, the size of a sender report with no report blocks. The result is at least 4,
            // so the loop always makes progress.
            uint rtcpPacketSize = (BitManipulator.BigEndianToUInt16(data, offset + 2) + 1u) * 4u;

            ThrowIfUnexpected(RtpProtocolVersion, version);
            ThrowIfNotFalse(hasPadding, "Unexpected RTP packet option: padding");

            // Events for earlier packets in the same buffer have already been raised when a
            // truncated later packet throws here.
            if (dataSize < offset + rtcpPacketSize)
            {
                throw new GeneralMediaException(
                    "The data does not contain a complete RTCP packet. " +
                    $"Packet type: {packetType}. " +
                    $"Expected length: {rtcpPacketSize}. " +
                    $"Actual length: {dataSize - offset}.");
            }

            if (packetType == RtcpSenderReport.SenderReportType)
            {
                RtcpSenderReport senderReport = CreateRtcpSenderReport(data, offset + RtcpHeaderLength);
                log.Trace($"Parsed {senderReport}");
                OnSenderReportReceived(new RtcpSenderReportEventArgs(senderReport));
            }
            else if (packetType == GoodbyePacketType)
            {
                log.Debug("RTCP Goodbye received");
                OnGoodbyeReceived(EventArgs.Empty);
            }
            else
            {
                log.Trace($"Ignoring RTCP packet type: {packetType}");
            }

            // Moves to the next packet in a compound buffer using the declared size.
            offset += rtcpPacketSize;
        }
    }

    public FilterInfo GetFilterInfo()
    {
        return new FilterInfo("RtcpPacketParser", GetHashCode());
    }

    /// <summary>
    /// Raises the event; with no subscribers this does nothing.
    /// </summary>
    protected virtual void OnSenderReportReceived(RtcpSenderReportEventArgs e)
    {
        SenderReportReceived?.Invoke(this, e);
    }

    protected virtual void OnGoodbyeReceived(EventArgs e)
    {
        GoodbyeReceived?.Invoke(this, e);
    }

    private static void ThrowIfUnexpected(byte expected, byte actual)
    {
        if (expected != actual)
        {
            throw new GeneralMediaException($"Expected RTP version: {expected}. Found: {actual}");
        }
    }

    private static void ThrowIfNotFalse(bool actual, string errorMessage)
    {
        if (actual)
        {
            throw new GeneralMediaException(errorMessage);
        }
    }

    /// <summary>
    /// The offset points just past the sender source identifier: 8 bytes of NTP time, then the RTP
    /// timestamp at +8, packet count at +12 and octet count at +16, all big-endian.
    /// </summary>
    private RtcpSenderReport CreateRtcpSenderReport(byte[] data, uint offset)
    {
        return new RtcpSenderReport
        {
            ReceiveTime = timeSource.GetUtcTime(),
            NtpWallClockTime = BitManipulator.BigEndianToUInt64(data, offset),
            RtpTimestamp = BitManipulator.BigEndianToUInt32(data, offset + 8),
            PacketCount = BitManipulator.BigEndianToUInt32(data, offset + 12),
            OctetCount = BitManipulator.BigEndianToUInt32(data, offset + 16)
        };
    }
}
