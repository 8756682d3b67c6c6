/*
 * Turns normalized audio into RTP packets and writes each one synchronously to the RTSP
 * connection. The format splits the payload into chunks. Each chunk gets a 12-byte header and is
 * sent with a write timeout linked to the caller's token. The caller owns the sequence number and
 * timestamp, passed by ref, so numbering carries on across calls.
 */
using System;
using System.Threading;
using Telvonex.MediaStreaming.RtspClient;
using Telvonex.MediaStreaming.Serialization;
namespace Telvonex.MediaStreaming.OnvifAudio;
// RTP packet header (12 bytes):
//   Byte 0:     Version (2 bits) + Padding (1 bit) + Extension (1 bit) + CSRC count (4 bits)
//   Byte 1:     Marker (1 bit) + Payload type (7 bits)
//   Bytes 2-3:  Sequence number (big-endian)
//   Bytes 4-7:  Timestamp (big-endian)
//   Bytes 8-11: Synchronization source / SSRC (big-endian)
sealed class OnvifBackchannelRtpSender
{
    /// <summary>
    /// 128 sets version 2 in the top two bits and leaves padding, extension and CSRC count at zero.
    /// </summary>
    private const byte VersionTwoBits = 128;
    private const int RtpHeaderSizeBytes = 12;
    public static void Send(IRtspServerConnector connector, byte rtpChannel, byte payloadType, BackchannelAudioFormat format, byte[] normalizedPayload, TimeSpan writeTimeout, ref ushort sequenceNumber, ref uint rtpTimestamp, uint synchronizationSource, CancellationToken ct)
    {
        // An empty payload or a null format sends nothing and leaves the counters unchanged.
        if (normalizedPayload.Length == 0 || format is null)
            return;
        foreach (BackchannelRtpPayload item in format.CreateRtpPayloads(normalizedPayload))
        {
            // The header uses the counters from before the increment. For example, 400 PCMU bytes
            // from sequence 10 go out as 10, 11, 12 and the timestamp grows by 160, 160 and 80.
            byte[] packet = BuildRtpPacket(payloadType, sequenceNumber, rtpTimestamp, synchronizationSource, item.Data);
            sequenceNumber++;
            rtpTimestamp += item.TimestampTicks;
            SendRtpPacket(connector, rtpChannel, packet, writeTimeout, ct);
        }
    }
    /// <summary>
    /// Blocks until the write finishes; it is cancelled by whichever comes first, the caller's
    /// token or the timeout.
    /// </summary>
    private static void SendRtpPacket(IRtspServerConnector connector, byte rtpChannel, byte[] rtpPacket, TimeSpan writeTimeout, CancellationToken ct)
    {
        using CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        cts.CancelAfter(writeTimeout);
        connector.SendBinaryDataAsync(rtpChannel, rtpPacket, cts.Token).GetAwaiter().GetResult();
    }
    private static byte[] BuildRtpPacket(byte payloadType, ushort sequenceNumber, uint rtpTimestamp, uint synchronizationSource, byte[] rtpPayload)
    {
        byte[] array = new byte[RtpHeaderSizeBytes + rtpPayload.Length];
        ByteSequenceWriter byteSequenceWriter = new ByteSequenceWriter(array);
        byteSequenceWriter.Write(VersionTwoBits);
        // The payload type byte goes out as given, so the marker bit is clear when the value is
        // below 128.
        byteSequenceWriter.Write(payloadType);
        BigEndianSerializer.Serialize(sequenceNumber, byteSequenceWriter);
        BigEndianSerializer.Serialize(rtpTimestamp, byteSequenceWriter);
        BigEndianSerializer.Serialize(synchronizationSource, byteSequenceWriter);
        byteSequenceWriter.Write(rtpPayload);
        return array;
    }
}
