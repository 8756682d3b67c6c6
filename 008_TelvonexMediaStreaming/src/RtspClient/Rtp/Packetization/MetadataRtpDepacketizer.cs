/*
 * Turns RTP metadata packets into timestamped application-data frames. Write gathers payloads
 * until a marker packet, then GetMediaTime parses a UTC time from the joined frame and maps it to
 * media time. GetIncreasingOutputTime uses latestOutputTime to keep output times strictly rising.
 * Frames without a parsable UTC time are dropped.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

internal class MetadataRtpDepacketizer : RtpDepacketizerBase
{
    private readonly IRtpTimeConverter timeConverter;
    private readonly IWallclockMediaTimeMapping wallclockMediaTimeMapping;
    private readonly IRtpMetadataUtcTimeParser utcTimeParser;

    private List<ByteArraySpan> mediaFrameData = new List<ByteArraySpan>();
    /// <summary>
    /// Time of the last emitted frame; null after Start until the first frame is written.
    /// </summary>
    private DateTime? latestOutputTime;

    public MetadataRtpDepacketizer(
        IRtpTimeConverter timeConverter,
        ITimeAdjuster timeAdjuster,
        IWallclockMediaTimeMapping wallclockMediaTimeMapping,
        IRtpMetadataUtcTimeParser utcTimeParser)
        : base(timeConverter, timeAdjuster, MajorFormat.ApplicationData)
    {
        this.wallclockMediaTimeMapping = wallclockMediaTimeMapping;
        this.timeConverter = timeConverter;
        this.utcTimeParser = utcTimeParser;
    }

    public override void Start()
    {
        base.Start();
        mediaFrameData.Clear();
        latestOutputTime = null;
    }

    public override void Write(RtpPacket mediaItem)
    {
        Parameter.RequiresNotNull(mediaItem, nameof(mediaItem));

        mediaFrameData.Add(mediaItem.Data);
        if (mediaItem.Marker)
        {
            var frameData = new DataSpan(mediaFrameData);
            // A fresh list is assigned so the buffered pieces stay with frameData while the next
            // frame starts empty.
            mediaFrameData = new List<ByteArraySpan>();

            var mediaTime = GetMediaTime(frameData.ToByteArraySpan(), mediaItem.Timestamp);

            // Only frames with a parsed UTC time are written; the others are discarded along with
            // their data.
            if (mediaTime is {} time)
            {
                var outputTime = GetIncreasingOutputTime(time);
                latestOutputTime = outputTime;

                WriteMediaFrame(frameData, FrameType.KeyFrame, outputTime);
            }
        }
    }

    public override FilterInfo GetFilterInfo()
    {
        var parameters = new Dictionary<string, string>
        {
            {nameof(MajorFormat), $"{MajorFormat}"},
        };
        return new FilterInfo(nameof(MetadataRtpDepacketizer), GetHashCode(), parameters, [Output.GetFilterInfo()]);
    }

    private DateTime? GetMediaTime(ByteArraySpan frameData, uint rtpTime)
    {
        var timestamp = utcTimeParser.ParseUtcTime(frameData);
        if (timestamp == null)
        {
            return null;
        }

        Log.Trace($"UTC time: {timestamp.Value:HH:mm:ss.fffffff}");

        // The wallclock mapping is tried first; when it gives no time, the packet's RTP timestamp
        // is converted instead.
        var time = wallclockMediaTimeMapping.GetMediaTime(timestamp.Value);
        if (time != null)
        {
            return time.Value;
        }

        return timeConverter.GetMediaTime(rtpTime);
    }

    private DateTime GetIncreasingOutputTime(DateTime time)
    {
        // Example: latest 10:00:00.0000000 and new time 09:59:59 give 10:00:00.0000001, one tick
        // later, so an equal or earlier time never repeats or goes back.
        return latestOutputTime != null && time <= latestOutputTime
            ? latestOutputTime.Value.AddTicks(1)
            : time;
    }
}
