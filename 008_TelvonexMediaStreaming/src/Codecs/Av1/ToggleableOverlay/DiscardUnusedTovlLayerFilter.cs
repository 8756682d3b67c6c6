using System.Collections.Generic;
using System.Linq;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Codecs.Av1.Obu;
using Telvonex.MediaStreaming.MediaExceptions;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Codecs.Av1.ToggleableOverlay
{
    /// <summary>
    /// Discards key frames that will not be used due to TOVL.
    /// </summary>
    /// <remarks>
    /// When playing back a recording with the TOVL feature, the server will send frames of both layers, even if the client has not requested it.
    /// The TOVL layers are stitched together into one key frame and one P-frame.
    ///
    /// If the key frame is layer 1, we do not want to show layer 0, therefore we need to discard the key frame.
    /// If the key frame is layer 0, we do not want to show layer 1. It is handled by a P-frame immediately following the frame,
    /// and there is no need to discard any frames because layer 0 is shown.
    /// </remarks>
    public class DiscardUnusedTovlLayerFilter : IWriteFilter<MediaFrame>
    {
        /// <summary>
        /// Resolved once at construction and used only for the first, media type, frame of each
        /// run.
        /// </summary>
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;

        private IWriteFilter<MediaFrame> output;
        /// <summary>
        /// Per-run state; Stop resets all three flags so the filter can be started again for a new
        /// stream.
        /// </summary>
        private bool hasSeenMediaType = false;
        private bool isShowingLayer0 = false;
        /// <summary>
        /// Starts true so the media type frame is inspected; it becomes false for non-AV1 video or
        /// for a key frame without TOVL metadata, after which every frame passes through unchanged
        /// until Stop.
        /// </summary>
        private bool supportToggleableOverlay = true;

        public DiscardUnusedTovlLayerFilter([NotNull] ITelvonexMediaTypeService telvonexMediaTypeService)
        {
            this.telvonexMediaTypeService = telvonexMediaTypeService;
        }

        public DiscardUnusedTovlLayerFilter()
            : this(TypeResolver.Resolve<ITelvonexMediaTypeService>())
        {
        }
        /// <summary>
        /// Output can only be set once. If an output has already been added, an exception will be thrown.
        /// </summary>
        public IWriteFilter<MediaFrame> Output
        {
            get { return output; }
            set
            {
                Parameter.RequiresNotNull(value, nameof(Output));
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
            hasSeenMediaType = false;
            supportToggleableOverlay = true;
            isShowingLayer0 = false;

            output.Stop();
        }

        /// <summary>
        /// Frames must arrive with the media type frame first; any other first frame, except end of
        /// stream, throws.
        /// </summary>
        public void Write([NotNull] MediaFrame mediaItem)
        {
            // Once toggleable overlay is ruled out, even end of stream and media type frames are
            // forwarded without checks.
            if (!supportToggleableOverlay)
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
                throw new GeneralMediaException(
                    $"Expected media type frame but got {mediaItem.MajorFormat}");
            }

            // Handle the first frame, which is the media type.
            if (!hasSeenMediaType)
            {
                hasSeenMediaType = true;

                var videoInformation = telvonexMediaTypeService.TryGetVideoInformation(mediaItem);
                // Only AV1 streams can carry TOVL layers, so any other encoding disables all
                // further processing.
                supportToggleableOverlay = videoInformation.VideoEncoding == VideoEncoding.Av1;

                Output.Write(mediaItem);
                return;
            }

            if (mediaItem.MajorFormat != MajorFormat.Video)
            {
                Output.Write(mediaItem);
                return;
            }

            // The OBU list is parsed for every video frame, but the layer and support flags are
            // only refreshed on sync points.
            var obus = mediaItem.Data
                .GetObuElements()
                .ToList();

            bool isSyncPoint = mediaItem.IsSyncPoint;
            // Check to which layer the device is picking each time it writes a key frame.
            if (isSyncPoint)
            {
                // Both flags are updated together on every key frame, so a key frame without TOVL
                // metadata switches the filter into pass-through for the rest of the run.
                isShowingLayer0 = ToggleableOverlayHelper.IsShowingLayer0(obus);
                supportToggleableOverlay = ToggleableOverlayHelper.ContainsToggleableOverlayMetadata(obus);
            }

            // Frames pass untouched unless layer 0 is chosen and the stream carries TOVL; in that
            // case the trailing layer frame OBU is stripped so only layer 0 remains.
            if (!isShowingLayer0 || !supportToggleableOverlay)
            {
                Output.Write(mediaItem);
            }
            else
            {
                // Only key frames carry the TOVL metadata OBU; delta frames have nothing to remove
                // here.
                if (isSyncPoint)
                {
                    // Remove TOVL metadata
                    RemoveMetaData(obus);
                }

                // Remove last frame
                RemoveLastFrame(obus);

                // Format, frame type, preroll and start time are kept, and only the payload is
                // rebuilt from the remaining OBUs in their original order.
                var newMediaFrame = new MediaFrame(
                    mediaItem.MajorFormat,
                    mediaItem.FrameType,
                    mediaItem.PreRoll,
                    mediaItem.StartTime,
                    new DataSpan(
                        obus.SelectMany(e => e.Serialize())
                            .ToList()));
                Output.Write(newMediaFrame);
            }
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(
                nameof(DiscardUnusedTovlLayerFilter),
                GetHashCode(),
                new Dictionary<string, string>(),
                new[] { output.GetFilterInfo() });
        }

        /// <summary>
        /// Throws when a key frame marked as TOVL has no TOVL metadata OBU, so a malformed key
        /// frame stops the stream instead of passing through.
        /// </summary>
        private static void RemoveMetaData(List<ObuElement> obus)
        {
            var metaData = obus.FirstOrDefault(ToggleableOverlayHelper.IsTovlMetaData);
            if (metaData == null)
            {
                throw new GeneralMediaException("Expected TOVL metadata in TOVL I-frame");
            }

            obus.Remove(metaData);
        }

        /// <summary>
        /// Removes the last Frame OBU, which is the one assumed to belong to the layer not shown;
        /// throws if the frame holds no Frame OBU.
        /// </summary>
        private static void RemoveLastFrame(List<ObuElement> obus)
        {
            var lastFrame = obus.LastOrDefault(obu => obu.ObuHeader.ObuType == ObuType.Frame);
            if (lastFrame == null)
            {
                throw new GeneralMediaException("Expected frame in TOVL I-frame");
            }

            obus.Remove(lastFrame);
        }
    }
}
