/*
 * Drops the unused layer from AV1 removable-overlay video as frames pass through a write-filter
 * chain. The first frame of a stream, apart from end-of-stream frames, must be a media type, and
 * it decides whether the stream is AV1. Non-AV1 streams then pass untouched. For AV1, each sync
 * point refreshes the parsed overlay metadata, which then governs every following video frame
 * until the next sync point. When that metadata shows layer 0, the overlay metadata OBU is removed
 * from sync frames and the last Frame OBU from every video frame before the rebuilt frame goes on.
 * Stop clears this state for the next stream.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Codecs.Av1.Obu;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Codecs.Av1.RemovableOverlay;

/// <summary>
/// Filter that discards unused overlay layers in removable overlay streams for AV1.
/// </summary>
public class DiscardUnusedRovlLayerFilter : IWriteFilter<MediaFrame>
{
    private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
    private IWriteFilter<MediaFrame> output;

    /// <summary>
    /// Metadata from the latest sync point. It is null until one parses, and it is reset to null
    /// when a sync point carries none.
    /// </summary>
    private RemovableOverlayMetadata rovlMetadata;
    private bool hasSeenMediaType;
    /// <summary>
    /// Starts true so that frames are inspected until the media type shows the stream is not AV1.
    /// </summary>
    private bool supportRemovableOverlay = true;

    public DiscardUnusedRovlLayerFilter(ITelvonexMediaTypeService telvonexMediaTypeService)
    {
        this.telvonexMediaTypeService = telvonexMediaTypeService;
    }

    public DiscardUnusedRovlLayerFilter()
        : this(TypeResolver.Resolve<ITelvonexMediaTypeService>())
    {
    }

    public IWriteFilter<MediaFrame> Output
    {
        get => output;
        set
        {
            Parameter.RequiresNotNull(value);
            // Output can be assigned only once, and never to null.
            Asserter.Requires(output == null, "Output filter already set.");
            output = value;
        }
    }

    public void Start()
    {
        output.Start();
    }

    public void Stop()
    {
        // Resets the per-stream state so that a restarted filter again expects a media type frame
        // first.
        hasSeenMediaType = false;
        supportRemovableOverlay = true;
        rovlMetadata = null;
        output.Stop();
    }

    public void Write(MediaFrame mediaItem)
    {
        // Once a stream is found non-AV1, frames pass through untouched until Stop.
        if (!supportRemovableOverlay)
        {
            Output.Write(mediaItem);
            return;
        }

        if (mediaItem.MajorFormat == MajorFormat.EndOfStream)
        {
            output.Write(mediaItem);
            return;
        }

        if (!hasSeenMediaType && mediaItem.MajorFormat != MajorFormat.MediaType)
        {
            throw new GeneralMediaException($"Expected media type frame but got {mediaItem.MajorFormat}");
        }

        if (!hasSeenMediaType)
        {
            hasSeenMediaType = true;
            var videoInformation = telvonexMediaTypeService.TryGetVideoInformation(mediaItem);
            // A null video information result, as for a non-video stream, also counts as not AV1.
            supportRemovableOverlay = videoInformation?.VideoEncoding == VideoEncoding.Av1;

            Output.Write(mediaItem);
            return;
        }

        if (mediaItem.MajorFormat != MajorFormat.Video)
        {
            Output.Write(mediaItem);
            return;
        }

        // The OBUs are materialized as a list because they are removed in place below.
        var obus = ObuUtility.GetObuElements(mediaItem.Data).ToList();

        var isSyncPoint = mediaItem.IsSyncPoint;
        if (isSyncPoint)
        {
            // On failure TryParseMetadata sets rovlMetadata to null, so later frames up to the
            // next sync point also pass unchanged.
            if (!RemovableOverlayHelper.TryParseMetadata(obus, out rovlMetadata))
            {
                Output.Write(mediaItem);
                return;
            }
        }

        if ((rovlMetadata == null || !rovlMetadata.IsShowingLayer0) || !supportRemovableOverlay)
        {
            Output.Write(mediaItem);
            return;
        }

        // Only sync frames carry the metadata OBU. The parse above found it with the same
        // IsRovlMetaData test, so this removal finds it too.
        if (isSyncPoint)
        {
            RemoveMetaData(obus);
        }

        RemoveLastFrame(obus);
        // Frame type, pre-roll and start time are copied, and the payload is the remaining OBUs
        // serialized back to back.
        var outputFrame = new MediaFrame(mediaItem.MajorFormat, mediaItem.FrameType, mediaItem.PreRoll, mediaItem.StartTime, new DataSpan(obus.SelectMany(e => e.Serialize()).ToList()));

        Output.Write(outputFrame);
    }

    public FilterInfo GetFilterInfo()
    {
        return new FilterInfo(
            nameof(DiscardUnusedRovlLayerFilter),
            GetHashCode(),
            new Dictionary<string, string>(),
            output.GetFilterInfo());
    }

    private static void RemoveMetaData(List<ObuElement> obus)
    {
        var obu = obus.FirstOrDefault(RemovableOverlayHelper.IsRovlMetaData);

        if (obu == null)
        {
            throw new GeneralMediaException("Expected ROVL metadata in ROVL I-frame");
        }

        obus.Remove(obu);
    }

    private static void RemoveLastFrame(List<ObuElement> obus)
    {
        // Searches from the end, so only the last Frame OBU is removed, and a video frame with
        // none throws.
        var frameObu = obus.LastOrDefault(obu => obu.ObuHeader.ObuType == ObuType.Frame);

        if (frameObu == null)
        {
            throw new GeneralMediaException("Expected frame in ROVL I-frame");
        }

        obus.Remove(frameObu);
    }
}
