/*
 * Estimates RTP interarrival jitter in clock-rate units by comparing each packet's arrival time
 * with its RTP timestamp and smoothing the change in transit time.
 */
using System;
using Telvonex.MediaStreaming.RtspClient.Rtp;

namespace Telvonex.MediaStreaming.RtspClient.Rtcp;

internal class RtpInterarrivalJitterCalculator
{
    private readonly int clockRate;
    private DateTime? firstReceiveTime;
    private long previousTransitTime;

    public RtpInterarrivalJitterCalculator(int clockRate)
    {
        this.clockRate = clockRate;
    }

    public double Jitter { get; private set; }

    public void Update(RtpPacket rtpPacket)
    {
        if (firstReceiveTime == null)
        {
            firstReceiveTime = rtpPacket.ReceiveTime;
            // The first packet is the time reference: elapsed time is zero, so its transit is
            // minus its timestamp.
            previousTransitTime = 0 - (long)rtpPacket.Timestamp;
        }
        else
        {
            TimeSpan elapsedTime = rtpPacket.ReceiveTime - firstReceiveTime.Value;
            // Arrival time in clock units since the first packet, minus the packet's RTP
            // timestamp.
            long transitTime = (long)(elapsedTime.TotalSeconds * clockRate) - rtpPacket.Timestamp;
            long delta = Math.Abs(transitTime - previousTransitTime);
            previousTransitTime = transitTime;
            // Exponential smoothing with gain 1/16; starting from 0 with a delta of 160, the
            // jitter becomes 10.
            Jitter += ((double)delta - Jitter) / 16;
        }
    }
}
