/*
 * Builds an RTCP receiver report carrying one report block. The caller sets the fields, and
 * GetPayload writes them big-endian in fixed order into 28 bytes. The delay since the last sender
 * report is computed from the time source at the moment of serialization rather than being stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Telvonex.MediaStreaming.RtspClient.Rtcp;

internal class RtcpReceiverReport : RtcpReceiverPacket
{
    /// <summary>
    /// Bounds of a signed 24-bit integer, the width of the cumulative loss field.
    /// </summary>
    private const int TotalPacketsLostMinValue = -8388608;
    private const int TotalPacketsLostMaxValue = 8388607;

    private readonly ITimeSource timeSource;
    private int totalPacketsLost;

    public RtcpReceiverReport(ITimeSource timeSource)
    {
        ArgumentNullException.ThrowIfNull(timeSource);

        this.timeSource = timeSource;
    }

    public uint ReceiverSourceIdentifier { get; set; }
    public uint SenderSourceIdentifier { get; set; }
    public byte FractionLost { get; set; }

    public int TotalPacketsLost
    {
        get { return totalPacketsLost; }
        // Out-of-range values are clamped rather than rejected; 9,000,000 is stored as 8,388,607.
        set
        {
            if (value < TotalPacketsLostMinValue)
            {
                totalPacketsLost = TotalPacketsLostMinValue;
            }
            else if (value > TotalPacketsLostMaxValue)
            {
                totalPacketsLost = TotalPacketsLostMaxValue;
            }
            else
            {
                totalPacketsLost = value;
            }
        }
    }

    public uint HighestSequenceNumber { get; set; }
    public uint InterarrivalJitter { get; set; }
    public uint LastSenderReportNtpTime { get; set; }
    public DateTime? SenderReportReceiveTime { get; set; }

    public uint DelaySinceLastSenderReport
    {
        get
        {
            // No sender report seen yet gives a delay of 0.
            if (SenderReportReceiveTime == null)
            {
                return 0;
            }

            TimeSpan delay = timeSource.GetUtcTime() - SenderReportReceiveTime.Value;
            // Delay in units of 1/65536 second; 1.5 seconds gives 98,304.
            return (uint)(delay.TotalSeconds * 65536);
        }
    }

    /// <summary>
    /// Always one report block, describing one sender.
    /// </summary>
    public override byte ReportCount => 1;
    public override byte PacketType => ReceiverReportType;

    public override string ToString()
    {
        const string Format =
            "RtcpReceiverReport: " +
            "ReceiverSourceItentifier={0}, " +
            "SenderSourceIdentifier={1}, " +
            "FractionLost={2}, " +
            "TotalPacketsLost={3}, " +
            "HighestSequenceNumber={4}, " +
            "InterarrivalJitter={5}, " +
            "LastSenderReportNtpTime={6}, " +
            "SenderReportReceiveTime={7}.";

        return string.Format(
            CultureInfo.InvariantCulture,
            Format,
            ReceiverSourceIdentifier,
            SenderSourceIdentifier,
            FractionLost,
            totalPacketsLost,
            HighestSequenceNumber,
            InterarrivalJitter,
            LastSenderReportNtpTime,
            SenderReportReceiveTime);
    }

    protected override byte[] GetPayload()
    {
        List<byte> bytes = new List<byte>();
        bytes.AddRange(BitManipulator.GetBigEndianBytes(ReceiverSourceIdentifier));
        bytes.AddRange(BitManipulator.GetBigEndianBytes(SenderSourceIdentifier));
        // The fraction-lost byte and the 24-bit cumulative loss share one 32-bit word.
        bytes.Add(FractionLost);

        // Casting keeps two's complement, so the low three bytes form the signed 24-bit field; -1
        // is written as FF FF FF.
        byte[] totalPacketsLostBytes = BitManipulator.GetBigEndianBytes((uint)TotalPacketsLost);
        bytes.Add(totalPacketsLostBytes[1]);
        bytes.Add(totalPacketsLostBytes[2]);
        bytes.Add(totalPacketsLostBytes[3]);

        bytes.AddRange(BitManipulator.GetBigEndianBytes(HighestSequenceNumber));
        bytes.AddRange(BitManipulator.GetBigEndianBytes(InterarrivalJitter));
        bytes.AddRange(BitManipulator.GetBigEndianBytes(LastSenderReportNtpTime));
        bytes.AddRange(BitManipulator.GetBigEndianBytes(DelaySinceLastSenderReport));
        return bytes.ToArray();
    }
}
