using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Codecs.Av1.Obu;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Codecs.Av1.RemovableOverlay;

/*
 * Adds an ROVL filter that will place overlay in the desired layer
 * defined by the indata showOverlay
 */
public class SetRovlOverlayFilter : IWriteFilter<MediaFrame>
{
    private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
    private readonly bool showOverlay;

    /// <summary>
    /// Set once through Output; writing before it is set fails.
    /// </summary>
    private IWriteFilter<MediaFrame> output = null!;

    private RemovableOverlayMetadata? rovlMetadata;
    private MediaFrame? previousKeyFrame;
    private bool hasSeenMediaType;
    /// <summary>
    /// Decided anew at every keyframe from its metadata, and reset by Stop.
    /// </summary>
    private bool shouldToggleLayer;
    private bool supportRemovableOverlay = true;

    public SetRovlOverlayFilter(
        ITelvonexMediaTypeService telvonexMediaTypeService,
        bool showOverlay)
    {
        this.telvonexMediaTypeService = telvonexMediaTypeService;
        this.showOverlay = showOverlay;
    }

    public SetRovlOverlayFilter(bool showOverlay) : this(TypeResolver.Resolve<ITelvonexMediaTypeService>(), showOverlay)
    {
    }

    public IWriteFilter<MediaFrame> Output
    {
        get => output;
        set {
            Parameter.RequiresNotNull(value);
            Asserter.Requires(output == null, "Output filter already set.");
            output = value;
        }
    }

    public void Write(MediaFrame mediaItem)
    {
        // Cleared by a non-Av1 media type and only reset by Stop; a keyframe without ROVL
        // metadata only passes the frames up to the next keyframe through.
        if (supportRemovableOverlay == false)
        {
            Output.Write(mediaItem);
            return;
        }

        // End of stream is forwarded without flushing a buffered keyframe; only Stop or a later
        // keyframe flushes it.
        if (mediaItem.MajorFormat == MajorFormat.EndOfStream)
        {
            output.Write(mediaItem);
            return;
        }

        if (hasSeenMediaType == false &&
            mediaItem.MajorFormat != MajorFormat.MediaType)
        {
            // Couden be bad design, but throwing here on bad stream here since
            // several other compent depends on this order in the pipeline. We dont
            // want to create a false sense of support in this filter
            throw new GeneralMediaException($"Expected media type frame but got {mediaItem.MajorFormat}");
        }

        if (hasSeenMediaType == false)
        {
            hasSeenMediaType = true;
            var videoInfo = telvonexMediaTypeService.TryGetVideoInformation(mediaItem);
            supportRemovableOverlay = videoInfo?.VideoEncoding == VideoEncoding.Av1;
            Output.Write(mediaItem);
            return;
        }

        if (mediaItem.MajorFormat != MajorFormat.Video)
        {
            Output.Write(mediaItem);
            return;
        }

        var isKeyFrame = mediaItem.IsSyncPoint;

        // Metadata is re-parsed at every keyframe, so layer state follows the newest keyframe.
        if (isKeyFrame)
        {
            FlushBufferedFrames();
            previousKeyFrame = null;
            shouldToggleLayer = false;
            var obus = ObuUtility.GetObuElements(mediaItem.Data);
            if (!RemovableOverlayHelper.TryParseMetadata(obus, out rovlMetadata))
            {
                Output.Write(mediaItem);
                return;
            }

            if (showOverlay)
            {
                // With showOverlay, a toggle is needed when the shown layer is not the overlay
                // layer, and the reverse without it.
                if (rovlMetadata!.IsShowingLayer0 != rovlMetadata.Layer0HasOverlay)
                {
                    shouldToggleLayer = true;
                }
            }
            else
            {
                if (rovlMetadata!.IsShowingLayer0 == rovlMetadata.Layer0HasOverlay)
                {
                    shouldToggleLayer = true;
                }
            }
        }

        if (supportRemovableOverlay == false)
        {
            Output.Write(mediaItem);
            return;
        }

        if (shouldToggleLayer == false)
        {
            //Early return, pass through.
            Output.Write(mediaItem);
            return;
        }

        // The keyframe is held back until the next video frame, since its rewrite needs that
        // frame's frame header.
        if (isKeyFrame)
        {
            // Always buffer the keyFrame because we need to know the layer state of the next PFrame
            previousKeyFrame = mediaItem;
            return;
        }

        // We have buffered a keyFrame and we have received a PFrame.
        // We now have two available frames to use when creating the
        // new buffered keyframe with correct layer shown and 
        // correct layers present.
        WriteFrameWithLayersToggled(mediaItem);
    }

    public void Start()
    {
        if (output == null)
        {
            throw new InvalidOperationException("Missing output filter.");
        }

        output.Start();
    }

    /// <summary>
    /// Writes any keyframe still held, then resets all state so the filter can start on a new
    /// stream beginning with a media type frame.
    /// </summary>
    public void Stop()
    {
        FlushBufferedFrames();
        rovlMetadata = null;
        previousKeyFrame = null;
        hasSeenMediaType = false;
        supportRemovableOverlay = true;
        shouldToggleLayer = false;
        output.Stop();
    }

    public FilterInfo GetFilterInfo()
    {
        return new FilterInfo(
            nameof(SetRovlOverlayFilter),
            GetHashCode(),
            new Dictionary<string, string>()
            {
                {"showOverlay", showOverlay.ToString()}
            },
            new[] {output.GetFilterInfo()});
    }

    /// <summary>
    /// Used when no following P-frame arrived; the keyframe is rewritten with only its own
    /// metadata, dropping the ROVL metadata instead of replacing it.
    /// </summary>
    private void FlushBufferedFrames()
    {
        if (previousKeyFrame == null)
        {
            return;
        }

        var obus = ObuUtility.GetObuElements(previousKeyFrame.Data);

        if (obus.FirstOrDefault(obu => obu.ObuHeader.ObuType == ObuType.FrameHeader) == null)
        {
            throw new GeneralMediaException("Expected frame header in ROVL I-frame");
        }

        var modifiedObus = new List<ObuElement>(obus);
        // Remove removable overlay meta data
        modifiedObus.RemoveAt(obus.IndexOf(RemovableOverlayHelper.IsRovlMetaData));

        // Replace first frame header
        modifiedObus[modifiedObus.IndexOf(o => o.ObuHeader.ObuType == ObuType.FrameHeader)] =
            rovlMetadata!.KeyFrameReplacementFrameHeader;

        if (rovlMetadata.IsShowingLayer0)
        {
            // LayerOverlay 1 doesnt contain any frame OBU. Replace this with 
            // interFrameReplacementFrameHeader which contains a frame header
            // that has replaced shown_existing with reference_select
            modifiedObus.Add(rovlMetadata.InterFrameReplacementFrameHeader);
        }
        else
        {
            // When layer 1 is shown, the last OBU is dropped to hide that layer.
            modifiedObus.RemoveAt(modifiedObus.Count -1);
        }

        var modifiedFrame = new MediaFrame(
            previousKeyFrame.MajorFormat,
            previousKeyFrame.FrameType,
            previousKeyFrame.PreRoll,
            previousKeyFrame.StartTime,
            new DataSpan(modifiedObus.Select(e => e.Serialize()).ToList()));

        output.Write(modifiedFrame);
    }

    /// <summary>
    /// Writes the held keyframe first so output order matches input order.
    /// </summary>
    private void WriteFrameWithLayersToggled(MediaFrame pFrame)
    {
        var nextPFrameObuElements = ObuUtility.GetObuElements(pFrame.Data).ToList();

        if (previousKeyFrame is not null)
        {
            // Build and write buffered keyFrame with toggled layers
            Output.Write(BuildNewKeyFrameWithToggledLayer(previousKeyFrame, nextPFrameObuElements));
            previousKeyFrame = null;
        }

        var frameObus =
            nextPFrameObuElements
                .Where(o => o.ObuHeader.ObuType == ObuType.Frame)
                .ToList();

        // Check that we have exactly two frames, see AOM spec Removable surfaces
        if (frameObus.Count != 2)
        {
            throw new GeneralMediaException(
                "Expected exactly two frame OBUs in ROVL P-frame");
        }

        var referenceLeftSelectFrame = frameObus[0];
        var referenceRightSelectFrame = frameObus[1];

        // Output frames in same order as we received them, but with interFrameReplacementFrameHeader Obu
        // as the last item, see AOM spec Removable surfaces
        var modifiedFrameObus = new ObuElement[]
        {
            referenceLeftSelectFrame,
            referenceRightSelectFrame,
            rovlMetadata!.InterFrameReplacementFrameHeader
        };

        pFrame = new MediaFrame(
            pFrame.MajorFormat,
            pFrame.FrameType,
            pFrame.PreRoll,
            pFrame.StartTime,
            new DataSpan(modifiedFrameObus.Select(ObuUtility.SerializeObuElement).ToList()));

        Output.Write(pFrame);
    }

    private MediaFrame BuildNewKeyFrameWithToggledLayer(MediaFrame keyFrame, List<ObuElement> nextPFrameObuElements)
    {
        var keyFrameObus = ObuUtility.GetObuElements(keyFrame.Data);

        var interFrame = nextPFrameObuElements
            .FirstOrDefault(obu => obu.ObuHeader.ObuType == ObuType.FrameHeader);

        if (interFrame is null)
        {
            throw new GeneralMediaException("Expected frame header in ROVL P-frame");
        }

        var key = keyFrameObus.FirstOrDefault(obu => obu.ObuHeader.ObuType == ObuType.FrameHeader);

        if (key is null)
        {
            throw new GeneralMediaException("Expected frame header in ROVL I-frame");
        }

        // The new metadata names the other layer as shown, so downstream sees the flipped state.
        int toggledLayer = rovlMetadata!.IsShowingLayer0 ? 1 : 0;
        // New meta data containing toggled layer
        var rovlMetadataObu = RemovableOverlayHelper.CreateRovlVersion2Metadata(key, interFrame, (byte)toggledLayer, rovlMetadata.Layer0HasOverlay);

        // Replace the OBUs in keyFrame that the next P-frame has
        var modifiedFrameObus = new List<ObuElement>(keyFrameObus);
        // Throws if the keyframe has no ROVL metadata, since IndexOf then gives -1.
        modifiedFrameObus[modifiedFrameObus.IndexOf(RemovableOverlayHelper.IsRovlMetaData)] = rovlMetadataObu;
        // First frame header must not be present in the modified buffered I-frame, see AOM spec Removable surfaces
        modifiedFrameObus[modifiedFrameObus.IndexOf(o => o.ObuHeader.ObuType == ObuType.FrameHeader)] =
            rovlMetadata.KeyFrameReplacementFrameHeader;
        if (rovlMetadata.IsShowingLayer0)
        {
            modifiedFrameObus.Add(rovlMetadata.InterFrameReplacementFrameHeader);
        }
        else
        {
            modifiedFrameObus.RemoveAt(modifiedFrameObus.Count - 1);
        }

        return new MediaFrame(
            keyFrame.MajorFormat,
            keyFrame.FrameType,
            keyFrame.PreRoll,
            keyFrame.StartTime,
            new DataSpan(modifiedFrameObus.Select(e => e.Serialize()).ToList()));

    }
}
