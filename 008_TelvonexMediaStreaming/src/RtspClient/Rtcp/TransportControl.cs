/*
 * Keeps receive statistics for one RTP stream and runs a background loop that periodically sends a
 * compound source description plus receiver report over the RTSP connection on an interleaved
 * channel. RTP packets and sender reports update shared counters under syncRoot, and
 * CreateReceiverReport reads them and moves the per-interval snapshots forward. A media failure in
 * the loop ends it and is stored, and the next receive call rethrows it wrapped. Start must
 * precede Stop, which cancels the loop and waits for it to finish.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.RtspClient.Rtp;

namespace Telvonex.MediaStreaming.RtspClient.Rtcp;

internal class TransportControl : IDisposable
{
    /// <summary>
    /// RTCP may use 5% of the media bandwidth.
    /// </summary>
    private const double BandwidthFraction = 0.05;
    /// <summary>
    /// The RTCP compensation factor e − 3/2 that the randomized interval is divided by.
    /// </summary>
    private const double TimeCompensation = 1.218281828459045;

    private static readonly TimeSpan MinimumSendInterval = TimeSpan.FromSeconds(5);
    /// <summary>
    /// Shared across instances and locked on each use because Random is not thread-safe.
    /// </summary>
    private static readonly Random Random = new Random();

    private readonly ILog log = Log.Create();
    private readonly IRtspServerConnector serverConnector;
    private readonly ITimeSource timeSource;
    /// <summary>
    /// Treated as kilobits per second; the interval calculation multiplies by 1000 / 8 to get bytes
    /// per second.
    /// </summary>
    private readonly uint? mediaBandwidth;
    private readonly byte rtcpRtspChannel;
    private readonly RtpInterarrivalJitterCalculator jitterCalculator;
    private readonly RtcpSourceDescriptionItem sourceDescriptionNameItem;
    private readonly object syncRoot = new object();

    private RtcpSenderReport lastSenderReport;

    private uint senderSourceIdentifier;
    /// <summary>
    /// Number of times the 16-bit sequence number has wrapped.
    /// </summary>
    private ushort sequenceNumberCycles;
    private ushort latestSequenceNumber;
    /// <summary>
    /// One less than the first sequence number, so highest minus base gives the number of packets
    /// expected.
    /// </summary>
    private uint baseSequenceNumber;

    private uint rtpPacketsReceived;
    /// <summary>
    /// Snapshots from the previous report, used to compute the fraction lost over one interval.
    /// </summary>
    private uint previousRtpPacketsReceived;
    private uint previousHighestSequenceNumber;

    /// <summary>
    /// Set by the send loop on failure and checked by both receive methods.
    /// </summary>
    private MediaException pendingReceiveException;

    private Task sendRtcpReportsTask;
    private CancellationTokenSource stopRtcpReportsCts;

    public TransportControl(
        IRtspServerConnector serverConnector,
        ITimeSource timeSource,
        int rtpClockRate,
        uint? mediaBandwidth,
        byte rtcpRtspChannel)
    {
        ArgumentNullException.ThrowIfNull(serverConnector);

        log.Debug("Constructing");

        this.serverConnector = serverConnector;
        this.timeSource = timeSource;
        this.mediaBandwidth = mediaBandwidth;
        this.rtcpRtspChannel = rtcpRtspChannel;
        jitterCalculator = new RtpInterarrivalJitterCalculator(rtpClockRate);
        ReceiverSourceIdentifier = CreateSourceIdentifier();
        sourceDescriptionNameItem = RtcpSourceDescriptionItem.CreateCNameItem();
    }

    public uint ReceiverSourceIdentifier { get; private set; }

    public void Start()
    {
        log.Debug("Start");

        // Stop relies on these two fields, so it requires a prior Start.
        stopRtcpReportsCts = new CancellationTokenSource();
        sendRtcpReportsTask = SendRtcpReportsAsync(stopRtcpReportsCts.Token);
    }

    public void Stop()
    {
        log.Debug("Stop");

        // Cancelling wakes the pending delay; the wait then surfaces cancellation inside an
        // AggregateException.
        stopRtcpReportsCts.Cancel();

        try
        {
            sendRtcpReportsTask.Wait();
        }
        catch (AggregateException ex)
        {
            if (ex.Flatten().InnerException is OperationCanceledException)
            {
                Log.Debug("RTCP report sending canceled.");
            }
            else
            {
                // Rethrows other failures while keeping their original stack trace.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }

        stopRtcpReportsCts.Dispose();
        stopRtcpReportsCts = null;
        sendRtcpReportsTask = null;
    }

    public void ReceiveRtpPacket(RtpPacket rtpPacket)
    {
        lock (syncRoot)
        {
            CheckPendingReceiveException();

            // Statistics restart on the first packet or on a new sender identifier; a first
            // sequence of 1000 sets the base to 999.
            if (rtpPacketsReceived == 0 || senderSourceIdentifier != rtpPacket.SourceIdentifier)
            {
                rtpPacketsReceived = 0;
                baseSequenceNumber = (uint)(rtpPacket.SequenceNumber - 1);
                previousHighestSequenceNumber = baseSequenceNumber;
                senderSourceIdentifier = rtpPacket.SourceIdentifier;

                // Keeps the local identifier distinct from the sender's.
                while (ReceiverSourceIdentifier == senderSourceIdentifier)
                {
                    ReceiverSourceIdentifier = CreateSourceIdentifier();
                }
            }

            // A drop in sequence number is counted as a wraparound; 65535 followed by 2 increments
            // the cycle count.
            if (rtpPacket.SequenceNumber < latestSequenceNumber)
            {
                sequenceNumberCycles++;
            }

            jitterCalculator.Update(rtpPacket);

            latestSequenceNumber = rtpPacket.SequenceNumber;
            rtpPacketsReceived++;
        }
    }

    public void ReceiveRtcpSenderReport(RtcpSenderReport rtcpReport)
    {
        lock (syncRoot)
        {
            CheckPendingReceiveException();
            // Kept so the next receiver report can echo its NTP time and measure the delay since
            // it arrived.
            lastSenderReport = rtcpReport;
        }
    }

    protected virtual void Dispose(bool isDisposing)
    {
        if (isDisposing)
        {
            log.Debug("Disposing");
            stopRtcpReportsCts?.Dispose();
        }
    }

    internal RtcpReceiverReport CreateReceiverReport()
    {
        lock (syncRoot)
        {
            // Extended highest sequence number; 1 cycle and latest 5 give 65,541.
            uint highestSequenceNumber = ((uint)sequenceNumberCycles << 16) + latestSequenceNumber;
            RtcpReceiverReport receiverReport = new RtcpReceiverReport(timeSource);
            receiverReport.ReceiverSourceIdentifier = ReceiverSourceIdentifier;
            receiverReport.FractionLost = GetFractionLost(highestSequenceNumber);
            receiverReport.HighestSequenceNumber = highestSequenceNumber;
            receiverReport.InterarrivalJitter = (uint)jitterCalculator.Jitter;
            receiverReport.SenderSourceIdentifier = senderSourceIdentifier;
            receiverReport.TotalPacketsLost = GetTotalPacketsLost(highestSequenceNumber);

            if (lastSenderReport != null)
            {
                receiverReport.SenderReportReceiveTime = lastSenderReport.ReceiveTime;
                // The report carries only the middle 32 bits of the 64-bit NTP time.
                receiverReport.LastSenderReportNtpTime = GetNtpTimeMiddleBits(lastSenderReport.NtpWallClockTime);
            }

            // Moves the interval snapshots forward, so each call changes what the next call
            // reports as fraction lost.
            previousRtpPacketsReceived = rtpPacketsReceived;
            previousHighestSequenceNumber = highestSequenceNumber;

            log.Trace(receiverReport);

            return receiverReport;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private static uint CreateSourceIdentifier()
    {
        lock (Random)
        {
            // The result ranges from 1 to int.MaxValue − 1 and is never zero.
            return (uint)Random.Next(1, int.MaxValue);
        }
    }

    private static uint GetNtpTimeMiddleBits(ulong ntpTime)
    {
        // Keeps bits 16 to 47: the low 16 bits of the seconds and the high 16 bits of the
        // fraction.
        return (uint)((ntpTime >> 16) & 0xFFFFFFFF);
    }

    private void CheckPendingReceiveException()
    {
        if (pendingReceiveException != null)
        {
            throw new RtpMediaException("Send RTCP receiver report failed.", pendingReceiveException);
        }
    }

    private Task SendRtcpReportsAsync(CancellationToken ct)
    {
        return Log.Context(async () =>
        {
            log.Info("Starting send RTCP context");

            try
            {
                bool isInitial = true;
                while (true)
                {
                    // Waits before each send; only the first wait uses the halved minimum.
                    await Task.Delay(NextRtcpSendInterval(isInitial), ct);
                    await SendRtcpReportAsync(ct);
                    isInitial = false;
                }
            }
            catch (MediaException ex)
            {
                // MediaException ends the loop permanently; cancellation is not caught here and
                // ends the task as canceled.
                log.Warn($"Could not send RTCP report: {ex}");

                lock (syncRoot)
                {
                    pendingReceiveException = ex;
                }
            }
        });
    }

    private TimeSpan NextRtcpSendInterval(bool isInitial)
    {
        double distributionFactor;

        lock (Random)
        {
            // Random factor in [0.5, 1.5).
            distributionFactor = Random.NextDouble() + 0.5;
        }

        return NextRtcpSendInterval(isInitial, mediaBandwidth, distributionFactor);
    }

    private TimeSpan NextRtcpSendInterval(bool isInitial, uint? totalBandwidth, double distributionFactor)
    {
        double minimumSendInterval = MinimumSendInterval.TotalSeconds;

        if (isInitial)
        {
            minimumSendInterval /= 2;
        }

        double deterministicInterval;
        if (totalBandwidth != null && totalBandwidth > 0)
        {
            const int SizeOfRtcpPacket = 116;
            const int NumberOfRtcpTransportEndpoints = 2;

            // With 64 kbit/s, RTCP gets 0.05 * 64 * 1000 / 8 = 400 bytes/s, and 116 * 2 / 400 =
            // 0.58 s, so the 5 s floor applies.
            double rtcpSendBandwidth = BandwidthFraction * totalBandwidth.Value * 1000 / 8;
            deterministicInterval = Math.Max(minimumSendInterval, SizeOfRtcpPacket * NumberOfRtcpTransportEndpoints / rtcpSendBandwidth);
        }
        else
        {
            deterministicInterval = minimumSendInterval;
        }

        // With a factor of 1, 5 s becomes about 4.10 s, or about 2.05 s for the first send.
        double interval = deterministicInterval * distributionFactor / TimeCompensation;

        log.Trace("Next RTCP send interval is {0} seconds", interval);

        return TimeSpan.FromSeconds(interval);
    }

    private async Task SendRtcpReportAsync(CancellationToken ct)
    {
        log.Trace("Sending RTCP receiver report.");

        RtcpSourceDescription sourceDescription = CreateSourceDescription();
        RtcpReceiverReport receiverReport = CreateReceiverReport();
        // The source description comes first and the receiver report second, forming one compound
        // buffer sent in a single call.
        byte[] binaryData = sourceDescription.ToByteArray().Concat(receiverReport.ToByteArray()).ToArray();

        await serverConnector.SendBinaryDataAsync(rtcpRtspChannel, binaryData, ct);
    }

    private RtcpSourceDescription CreateSourceDescription()
    {
        var chunks = new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.IReadOnlyList<RtcpSourceDescriptionItem>>();
        chunks.Add(ReceiverSourceIdentifier, new[] { sourceDescriptionNameItem });
        return new RtcpSourceDescription(chunks);
    }

    private int GetTotalPacketsLost(uint highestSequenceNumber)
    {
        // Expected minus received; base 999, highest 1010 and 9 received give 2. Duplicates can
        // make it negative, and the report's setter clamps it to 24 bits.
        return (int)highestSequenceNumber - (int)baseSequenceNumber - (int)rtpPacketsReceived;
    }

    private byte GetFractionLost(uint highestSequenceNumber)
    {
        uint transmittedPackets = highestSequenceNumber - previousHighestSequenceNumber;
        uint receivedPackets = rtpPacketsReceived - previousRtpPacketsReceived;

        // Returns 0 when no new packets were expected in the interval or when more arrived than
        // were expected.
        if (transmittedPackets == 0 || receivedPackets > transmittedPackets)
        {
            return 0;
        }

        uint lostPackets = transmittedPackets - receivedPackets;
        // An 8-bit fixed-point fraction; 10 lost out of 100 gives 2560 / 100 = 25.
        return (byte)((256 * lostPackets) / transmittedPackets);
    }
}
