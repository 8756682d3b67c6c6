/*
 * Holds the values read from one received RTCP sender report together with the local time it
 * arrived, and formats them with the invariant culture for logging.
 */
using System;
using System.Globalization;

namespace Telvonex.MediaStreaming.RtspClient.Rtcp;

internal class RtcpSenderReport
{
    /// <summary>
    /// The packet type value the parser compares against.
    /// </summary>
    public static readonly byte SenderReportType = 200;

    /// <summary>
    /// Local arrival time from the time source; it is not part of the packet.
    /// </summary>
    public DateTime ReceiveTime { get; set; }
    public ulong NtpWallClockTime { get; set; }
    public uint RtpTimestamp { get; set; }
    public uint PacketCount { get; set; }
    public uint OctetCount { get; set; }

    public override string ToString()
    {
        const string Format =
            "RtcpSenderReport received: " +
            "{0:HH:mm:ss.fffffff}, " +
            "wallclock time: {1}, " +
            "rtp time: {2}, " +
            "packet count: {3}, " +
            "octet count: {4}";

        return string.Format(
            CultureInfo.InvariantCulture,
            Format,
            ReceiveTime,
            NtpWallClockTime,
            RtpTimestamp,
            PacketCount,
            OctetCount);
    }
}
