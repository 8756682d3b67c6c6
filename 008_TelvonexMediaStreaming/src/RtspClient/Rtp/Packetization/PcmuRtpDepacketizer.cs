/*
 * Passes each PCMU audio RTP payload straight through as one key frame with the packet's RTP
 * timestamp, with no buffering and no use of the marker bit.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

internal class PcmuRtpDepacketizer : RtpDepacketizerBase
{
    public PcmuRtpDepacketizer(IRtpTimeConverter timeConverter, ITimeAdjuster timeAdjuster)
        : base(timeConverter, timeAdjuster, MajorFormat.Audio)
    {
    }

    public override void Write(RtpPacket mediaItem)
    {
        Parameter.RequiresNotNull(mediaItem, nameof(mediaItem));

        // Every packet is a complete frame, so no state is kept between calls.
        WriteMediaFrame(mediaItem.Data, FrameType.KeyFrame, mediaItem.Timestamp);
    }

    public override FilterInfo GetFilterInfo()
    {
        var parameters = new Dictionary<string, string>
        {
            {nameof(MajorFormat), $"{MajorFormat}"},
        };
        return new FilterInfo(nameof(PcmuRtpDepacketizer), GetHashCode(), parameters, [Output.GetFilterInfo()]);
    }
}
