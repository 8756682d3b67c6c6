using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Codecs.Av1.Obu;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Codecs.Av1.ToggleableOverlay
{
    /// <summary>
    /// Modifies AV1 video to show one of the two TOVL layers.
    /// </summary>
    /// <remarks>
    /// The TOVL layers are merged into one AV1 video stream.
    ///
    /// When the other layer is to be shown, the frame headers are replaced by the replacement frame headers carried in the TOVL metadata.
    /// For key frames the metadata OBU need to be replaced and in delta frames a frame header OBU is added.
    /// </remarks>
    public class SetTovlOverlayFilter : IWriteFilter<MediaFrame>
    {
        /// <summary>
        /// Layer 0 is the one that carries the overlay.
        /// </summary>
        private const bool Layer0HasOverlay = true;

        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly bool showOverlay;

        private IWriteFilter<MediaFrame> output;
        /// <summary>
        /// Replacement headers are parsed again from every key frame.
        /// </summary>
        private ObuElement keyFrameReplacementFrameHeader;
        private ObuElement nonKeyFrameReplacementFrameHeader;
        /// <summary>
        /// Key frame held back until the next delta frame arrives, because its rebuilt metadata
        /// needs that delta frame's frame header.
        /// </summary>
        private MediaFrame previousKeyFrame;
        private bool hasSeenMediaType = false;
        private bool isShowingLayer0 = false;
        private bool shouldToggleLayer = false;
        private bool supportToggleableOverlay = true;

        public SetTovlOverlayFilter([NotNull] ITelvonexMediaTypeService telvonexMediaTypeService, bool showOverlay)
        {
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.showOverlay = showOverlay;
        }

        public SetTovlOverlayFilter(bool showOverlay)
            : this(TypeResolver.Resolve<ITelvonexMediaTypeService>(), showOverlay)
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

        public void Write([NotNull] MediaFrame mediaItem)
        {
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
                supportToggleableOverlay = videoInformation.VideoEncoding == VideoEncoding.Av1;

                Output.Write(mediaItem);
                return;
            }

            if (mediaItem.MajorFormat != MajorFormat.Video)
            {
                Output.Write(mediaItem);
                return;
            }

            var isSyncPoint = mediaItem.IsSyncPoint;

            // Check to which layer the device is picking each time it writes a key frame.
            if (isSyncPoint)
            {
                // Layer detection and the toggle decision are redone on every key frame, since the
                // device may switch the shown layer.
                keyFrameReplacementFrameHeader = null;
                nonKeyFrameReplacementFrameHeader = null;
                shouldToggleLayer = false;
                // A key frame still held has no delta frame to toggle it with, so it is written
                // as it came.
                if (previousKeyFrame != null)
                {
                    Output.Write(previousKeyFrame);
                    previousKeyFrame = null;
                }

                var obuElements = mediaItem.Data.GetObuElements();
                ParseFrameHeaders(obuElements);

                isShowingLayer0 = ToggleableOverlayHelper.IsShowingLayer0(obuElements);
                // If the metadata is absent, support is switched off and every later frame,
                // including this key frame, passes through.
                supportToggleableOverlay = keyFrameReplacementFrameHeader != null && nonKeyFrameReplacementFrameHeader != null;

                // If required to show overlay (i.e. video encoded in AV1 TOVL layer 1) and is not already doing so, then toggle
                if (showOverlay && !isShowingLayer0)
                {
                    // shouldToggleLayer holds until the next key frame, so every video frame
                    // until then is rewritten.
                    shouldToggleLayer = true;
                }

                //...or if required NOT to show overlay (i.e. video encoded in AV1 TOVL layer 0) and currently showing overlay, then toggle
                if (!showOverlay && isShowingLayer0)
                {
                    shouldToggleLayer = true;
                }
            }

            if (!supportToggleableOverlay)
            {
                Output.Write(mediaItem);
                return;
            }

            if (!shouldToggleLayer)
            {
                Output.Write(mediaItem);
                return;
            }

            if (isSyncPoint)
            {
                // Post-pone writing the key frame until we receive the following P-frame
                previousKeyFrame = mediaItem;
            }
            else
            {
                // The held key frame, if any, is written before this delta frame so output order
                // matches input order.
                WriteFrameWithLayersToggled(mediaItem);
            }
        }

        public void Start()
        {
            if (output == null)
            {
                throw new System.InvalidOperationException("Missing output filter.");
            }
            output.Start();
        }

        public void Stop()
        {
            keyFrameReplacementFrameHeader = null;
            nonKeyFrameReplacementFrameHeader = null;
            previousKeyFrame = null;
            hasSeenMediaType = false;
            supportToggleableOverlay = true;
            isShowingLayer0 = false;
            shouldToggleLayer = false;

            output.Stop();
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(
                nameof(SetTovlOverlayFilter),
                GetHashCode(),
                new Dictionary<string, string>
                {
                    { nameof(showOverlay), showOverlay.ToString() }
                },
                new[] { output.GetFilterInfo() });
        }

        /// <summary>
        /// Rebuilds a delta frame as its two Frame OBUs followed by the stored non-key replacement
        /// header; all other OBUs in the delta frame are dropped.
        /// </summary>
        private void WriteFrameWithLayersToggled(MediaFrame pFrame)
        {
            var pFrameObuElements = pFrame.Data
                .GetObuElements()
                .ToList();
            if (previousKeyFrame != null)
            {
                Output.Write(BuildNewKeyFrameWithToggledLayer(previousKeyFrame, pFrameObuElements));
                previousKeyFrame = null;
            }

            var frameObus = pFrameObuElements
                .Where(o => o.ObuHeader.ObuType == ObuType.Frame)
                .ToList();

            // A TOVL delta frame must hold exactly two Frame OBUs, one for each layer; any other
            // count throws.
            if (frameObus.Count != 2)
            {
                throw new GeneralMediaException("Expected exactly two frame OBUs in TOVL P-frame");
            }

            var obu0 = frameObus[0];
            var obu1 = frameObus[1];

            var obus = new[] { obu0, obu1, nonKeyFrameReplacementFrameHeader };
            var toggledFrame = new MediaFrame(
                pFrame.MajorFormat,
                pFrame.FrameType,
                pFrame.PreRoll,
                pFrame.StartTime,
                new DataSpan(
                    obus
                        .Select(ObuUtility.SerializeObuElement)
                        .ToList()));

            Output.Write(toggledFrame);
        }

        [NotNull]
        private MediaFrame BuildNewKeyFrameWithToggledLayer([NotNull] MediaFrame keyFrame, [NotNull] List<ObuElement> nextPFrameObuElements)
        {
            // The new metadata pairs the original key frame and delta frame headers so the layer
            // toggle can be undone downstream.
            var keyFrameObuElements = keyFrame.Data.GetObuElements();

            var nextPFrameFrameHeaderObu = nextPFrameObuElements.FirstOrDefault(obu => obu.ObuHeader.ObuType == ObuType.FrameHeader);
            if (nextPFrameFrameHeaderObu == null)
            {
                throw new GeneralMediaException("Expected frame header in TOVL P-frame");
            }
            var keyFrameFrameHeaderObu = keyFrameObuElements.FirstOrDefault(obu => obu.ObuHeader.ObuType == ObuType.FrameHeader);
            if (keyFrameFrameHeaderObu == null)
            {
                throw new GeneralMediaException("Expected frame header in TOVL I-frame");
            }

            // Create new TOVL metadata from the key frame and P-frame frame headers and replace the existing one
            var metadataObu = ToggleableOverlayHelper.CreateTovlMetadata(keyFrameFrameHeaderObu, nextPFrameFrameHeaderObu);

            var keyFrameObus = new List<ObuElement>(keyFrameObuElements);

            // IndexOf returns -1 when no TOVL metadata OBU is present, and the indexer then
            // throws.
            keyFrameObus[keyFrameObus.IndexOf(ToggleableOverlayHelper.IsTovlMetaData)] = metadataObu;

            // Replace the key frame frame header
            keyFrameObus[keyFrameObus.IndexOf(o => o.ObuHeader.ObuType == ObuType.FrameHeader)] = keyFrameReplacementFrameHeader;

            // When switching away from layer 0 the non-key replacement header is appended;
            // otherwise the last OBU is removed, which assumes it is the header being dropped.
            if (isShowingLayer0)
            {
                keyFrameObus.Add(nonKeyFrameReplacementFrameHeader);
            }
            else
            {
                keyFrameObus.RemoveAt(keyFrameObus.Count - 1);
            }

            var newFrame = new MediaFrame(
                keyFrame.MajorFormat,
                keyFrame.FrameType,
                keyFrame.PreRoll,
                keyFrame.StartTime,
                new DataSpan(keyFrameObus.Select(e => e.Serialize()).ToList()));

            return newFrame;
        }

        /// <summary>
        /// Only the first TOVL metadata OBU is used; if none is found, both headers stay null and
        /// the caller turns support off.
        /// </summary>
        private void ParseFrameHeaders([NotNull] IReadOnlyList<ObuElement> obuElements)
        {
            var metaDataObuElements = obuElements.Where(o => o.ObuHeader.ObuType == ObuType.MetaData);
            foreach (var metaDataObuElement in metaDataObuElements)
            {
                if (ToggleableOverlayHelper.IsTovlMetaData(metaDataObuElement, out var reader))
                {
                    ReadFrameHeadersFromTlv(reader);
                    if (keyFrameReplacementFrameHeader == null)
                    {
                        throw new GeneralMediaException("Failed to parse key frame replacement FH in TOVL metadata OBU");
                    }

                    if (nonKeyFrameReplacementFrameHeader == null)
                    {
                        throw new GeneralMediaException("Failed to parse non key frame replacement FH in TOVL metadata OBU");
                    }
                    return;
                }
            }
        }

        private void ReadFrameHeadersFromTlv([NotNull] ByteSequenceReader reader)
        {
            try
            {
                // Decode TLV structure
                while (reader.RemainingBytes > 1)
                {
                    var tag = reader.ReadLeb128();
                    var length = reader.ReadLeb128();

                    // The payload of a tag that is not recognised is skipped.
                    if (tag == ToggleableOverlayHelper.KeyFrameReplacementFrameHeaderTlvTag)
                    {
                        keyFrameReplacementFrameHeader = ((DataSpan)reader.Read(length))
                            .GetObuElements()
                            .FirstOrDefault();
                    }
                    else if (tag == ToggleableOverlayHelper.NonKeyFrameReplacementFrameHeaderTlvTag)
                    {
                        nonKeyFrameReplacementFrameHeader = ((DataSpan)reader.Read(length))
                            .GetObuElements()
                            .FirstOrDefault();
                    }
                    else
                    {
                        reader.Step(length);
                    }
                }
            }
            catch (System.Exception ex) when (ex.IsNotFatal())
            {
                // Short or corrupt TLV data is reported as a media error, with the original
                // exception kept as the inner exception.
                throw new GeneralMediaException("Failed to parse TOVL metadata OBU", ex);
            }
        }
    }
}
