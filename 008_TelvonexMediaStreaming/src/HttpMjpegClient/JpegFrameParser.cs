/*
 * Turns each JPEG byte array into a timed key video frame and passes it to a downstream filter.
 * Output must be set once; Start then resets the per-stream state and starts that filter. The
 * first Write after Start fixes the camera-to-system clock offset and the image size, and sends a
 * media-type frame ahead of the first image frame; later images must match that size.
 * GetFrameStartTime rejects timestamps that go backwards or jump past the gap tolerance, and makes
 * start times strictly increase. An optional drift check rejects frames far from the current UTC
 * time.
 */
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Jpeg;
using Telvonex.MediaStreaming.MediaExceptions;
using System;
using System.Collections.Generic;


namespace Telvonex.MediaStreaming.HttpMjpegClient;

public class JpegFrameParser : IJpegImageDataWriteFilter 
{
    private readonly ILog log = Log.Create();
    private readonly ITelvonexMediaTypeService telvonexMediaTypeService = ObjectProvider.GetTelvonexMediaTypeService();
    /// <summary>
    /// TimeSpan.MaxValue turns off the gap check in CheckTimestampGap.
    /// </summary>
    private readonly TimeSpan timestampGapTolerance;
    /// <summary>
    /// TimeSpan.MaxValue turns off CheckClockDriftTolerance.
    /// </summary>
    private readonly TimeSpan clockDriftTolerance;

    private IWriteFilter<MediaFrame> output;
    /// <summary>
    /// Set once the first image has produced the media-type frame; Start clears it.
    /// </summary>
    private bool anyFramesReceived = false;
    private Resolution imageResolution;

    /// <summary>
    /// Camera-to-system clock offset, fixed on the first frame; zero when that frame has no
    /// timestamp.
    /// </summary>
    private TimeSpan timeStampAddOn;
    /// <summary>
    /// Last timestamp before the tick adjustment, used by the order and gap checks; MinValue means
    /// none yet.
    /// </summary>
    private DateTime lastJpegTimestamp;
    /// <summary>
    /// Last start time before the offset is added; a frame whose timestamp does not exceed it is
    /// placed one tick after it.
    /// </summary>
    private DateTime lastFrameTime;

    /// <summary>
    /// Both checks are turned off.
    /// </summary>
    public JpegFrameParser() : this(TimeSpan.MaxValue, TimeSpan.MaxValue) {}

    public JpegFrameParser(TimeSpan timestampGapTolerance, TimeSpan clockDriftTolerance)
    {
        this.timestampGapTolerance = timestampGapTolerance;
        this.clockDriftTolerance = clockDriftTolerance;
    }

    public IWriteFilter<MediaFrame> Output
    {
        get => output;
	    // A second assignment throws, even with the same filter.
	    set
        {
            if (output != null)
                throw new InvalidOperationException("Output filter already set.");

            output = value;
        }
    }


    /// <summary>
    /// Must run before Write: it throws without an output, and it resets state so the next image is
    /// treated as the first.
    /// </summary>
    public void Start()
    {
		if (output == null)
            throw new InvalidOperationException("Missing output filter.");

        log.Debug("Start");
        anyFramesReceived = false;
        imageResolution = new Resolution(0, 0);
        lastJpegTimestamp = DateTime.MinValue;
        lastFrameTime = DateTime.MinValue;

        output.Start();
    }

    public void Stop()
    {
        log.Debug("Stop");
        // Stream state is left as is; the next Start resets it.
        output.Stop();
	}


    public void Write(byte[] jpegImageData)
    {
        var telvonexJpegImage = TelvonexJpegImage.Parse(jpegImageData);

        DateTime jpegTimestamp = telvonexJpegImage.Timestamp;
        
        log.Trace($"JPEG timestamp: {jpegTimestamp:HH:mm:ss.fffffff}");

		// The offset is fixed once per Start, and later frames reuse it.
		if (!anyFramesReceived)
        {
            // When the image carries a timestamp, get time offset between camera and system clock.
            timeStampAddOn = jpegTimestamp == DateTime.MinValue
                ? TimeSpan.Zero
                : DateTime.UtcNow - jpegTimestamp;
		}

        // DateTime.MinValue marks an image without a timestamp, so the system clock is used and
        // the offset stays zero.
        DateTime frameTimestamp =
            jpegTimestamp == DateTime.MinValue
            ? DateTime.UtcNow
            : jpegTimestamp;

        // Runs before the size checks, so the timestamp state is updated even when the image is
        // then rejected.
        DateTime frameStartTime = GetFrameStartTime(frameTimestamp);

        if (!anyFramesReceived)
        {
            imageResolution = new Resolution((uint)telvonexJpegImage.Width, (uint)telvonexJpegImage.Height);
            // A zero width or height on the first image throws a GeneralMediaException.
            if (imageResolution.Width == 0 || imageResolution.Height == 0)
                throw new GeneralMediaException(FormattableString.Invariant($"Invalid dimensions reported: {imageResolution}"));

            var ratio = telvonexJpegImage.AspectRatio == null
                ? string.Empty
                : $", aspect ratio {telvonexJpegImage.AspectRatio}";
            log.Info($"Reading M-JPEG video {imageResolution}{ratio}");

            TelvonexMediaType mediaType = telvonexMediaTypeService.CreateMjpegVideoType(imageResolution, telvonexJpegImage.AspectRatio);
            MediaFrame mediaTypeFrame = telvonexMediaTypeService.CreateMediaTypeFrame(mediaType);

            // The downstream filter receives the media type before any image frame.
            output.Write(mediaTypeFrame);

            anyFramesReceived = true;
        }

        // For the first image this always passes; later images must match its size exactly, or a
        // ParseMediaException is thrown.
        CheckImageDimensions(telvonexJpegImage);

        // Every image is sent as a key frame, with the same byte array as its payload.
        var frame = new MediaFrame(MajorFormat.Video, FrameType.KeyFrame, false, frameStartTime, jpegImageData);

        if (clockDriftTolerance != TimeSpan.MaxValue)
        {
            // The check runs on the start time after the offset has been added.
            CheckClockDriftTolerance(frame);
        }

        output.Write(frame);
    }

    /// <summary>
    /// Reports both tolerances and chains the downstream filter's info, so Output must be set
    /// first.
    /// </summary>
    public FilterInfo GetFilterInfo() => new FilterInfo(
        name: "JpegFrameParser",
        filterId: GetHashCode(),
        properties: new Dictionary<string, string>
        {
            { nameof(timestampGapTolerance), $"{timestampGapTolerance}" },
            { nameof(clockDriftTolerance), $"{clockDriftTolerance}" },
        },
        next: [ Output.GetFilterInfo() ]
    );

    private void CheckImageDimensions(TelvonexJpegImage telvonexJpegImage)
    {
        bool unexpectedDimensions =
            telvonexJpegImage.Width != imageResolution.Width ||
            telvonexJpegImage.Height != imageResolution.Height;

        if (unexpectedDimensions)
        {
            string message =
                "Unexpected JPEG image dimensions." +
                $" Found: {telvonexJpegImage.Width}x{telvonexJpegImage.Height}," +
                $" expected: {imageResolution}";

            throw new ParseMediaException(message);
        }
    }

    private DateTime GetFrameStartTime(DateTime jpegTimestamp)
    {
        CheckNonDecreasingTimestamp(jpegTimestamp);
        CheckTimestampGap(jpegTimestamp);
        // Stored before the tick adjustment, so the next order check compares raw timestamps, not
        // adjusted ones.
        lastJpegTimestamp = jpegTimestamp;

        // It can happen that more than one M-JPEG frame has the same timestamp.
        // For this reason, we keep track of the timestamp of the latest frame start time,
        // and compare against it when adjusting for timestamp time offset (note: can be negative).
        // In the worst case, the correction is nanoseconds, which shouldn't be a problem.
        DateTime adjustedTimestamp = jpegTimestamp > lastFrameTime ? jpegTimestamp : lastFrameTime.AddTicks(1);
        // Example: three frames all stamped 12:00:00.0000000 get that time, then one tick later,
        // then two ticks later, before the offset is added.
        lastFrameTime = adjustedTimestamp;
        
		// Example: a camera stamp of 10:00:00 seen at system time 10:00:03 on the first frame
		// gives an offset of 3 s, so a later stamp of 10:00:00.2 yields 10:00:03.2 UTC.
		return DateTime.SpecifyKind(adjustedTimestamp + timeStampAddOn, DateTimeKind.Utc);
    }

    private void CheckNonDecreasingTimestamp(DateTime jpegTimestamp)
    {
        // Equal timestamps pass; only a backwards step throws.
        if (jpegTimestamp < lastJpegTimestamp)
        {
            throw new GeneralMediaException(
                $"Current JPEG timestamp ({jpegTimestamp:yyyy-MM-dd HH:mm:ss.fffffff}) is less than " +
                $"previous timestamp: ({lastJpegTimestamp:yyyy-MM-dd HH:mm:ss.fffffff})"
            );
        }
    }

    private void CheckTimestampGap(DateTime jpegTimestamp)
    {
        // Skipped when turned off and on the first frame after Start. Example: with a tolerance of
        // 5 s and a previous stamp of 10:00:00, stamps up to 10:00:05 pass and 10:00:05.0000001
        // throws.
        if (timestampGapTolerance != TimeSpan.MaxValue &&
            lastJpegTimestamp > DateTime.MinValue &&
            jpegTimestamp > lastJpegTimestamp + timestampGapTolerance)
        {
            throw new GeneralMediaException(
                $"Current JPEG timestamp ({jpegTimestamp:yyyy-MM-dd HH:mm:ss.fffffff}) is larger than the " +
                $"tolerated timestamp gap: {lastJpegTimestamp:yyyy-MM-dd HH:mm:ss.fffffff} + {timestampGapTolerance} s."
            );
        }
    }

    private void CheckClockDriftTolerance(MediaFrame frame) 
    {
        DateTime utcNow = DateTime.UtcNow;

        // Example: with a tolerance of 2 s at 12:00:10, start times from 12:00:08 to 12:00:12
        // inclusive are accepted.
        if (frame.StartTime < utcNow - clockDriftTolerance ||
            frame.StartTime > utcNow + clockDriftTolerance)
        {
            throw new GeneralMediaException(
                $"Frame timestamp {frame.StartTime:HH:mm:ss.fffffff} is outside valid range: {utcNow:HH:mm:ss.fffffff}+/-{clockDriftTolerance}"
            );
        }
	}
}
