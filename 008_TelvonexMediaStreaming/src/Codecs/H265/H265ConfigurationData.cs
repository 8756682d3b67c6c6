/*
 * Holds the decoder-facing settings taken from an H.265 sequence parameter set: the parameter sets
 * themselves, tier, profile, compatibility flags, level, colour description, minimum spatial
 * segmentation, chroma format, bit depths and the reorder depth. The constructor copies each
 * argument into a get-only property and checks none of them, so ranges are whatever the producer
 * enforced. In this document, H265ConfigurationService is the producer, and its parser keeps the
 * bit depths at 0 to 8 and the chroma format at 0 to 3 before building an instance. Bit depths are
 * stored minus 8, so a stored 0 means 8-bit samples.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Codecs.H265
{
    public class H265ConfigurationData : IVideoConfigurationData
    {
        public H265ConfigurationData(
            IReadOnlyList<DataSpan> parameterSets,
            bool generalTierFlag,
            H265ProfileIdc profileIdc,
            uint generalProfileCompatibilityFlags,
            byte levelIdc,
            [NotNull] ColorDescription colorDescription,
            ushort minSpatialSegmentationIdc,
            byte chromaFormatIdc,
            byte bitDepthLumaMinus8,
            byte bitDepthChromaMinus8,
            UInt64 maxNumReorderFrames)
        {
            ParameterSets = parameterSets;
            GeneralTierFlag = generalTierFlag;
            ProfileIdc = profileIdc;
            GeneralProfileCompatibilityFlags = generalProfileCompatibilityFlags;
            LevelIdc = levelIdc;
            ColorDescription = colorDescription;
            MinSpatialSegmentationIdc = minSpatialSegmentationIdc;
            ChromaFormatIdc = chromaFormatIdc;
            BitDepthLumaMinus8 = bitDepthLumaMinus8;
            BitDepthChromaMinus8 = bitDepthChromaMinus8;
            MaxNumReorderFrames = maxNumReorderFrames;
        }

        /// <summary>
        /// Receives the whole list given to the parser, unchanged, so non-SPS parameter sets are
        /// carried along as well.
        /// </summary>
        public IReadOnlyList<DataSpan> ParameterSets { get; }

        public bool GeneralTierFlag { get; }

        public H265ProfileIdc ProfileIdc { get; }

        public uint GeneralProfileCompatibilityFlags { get; }

        public byte LevelIdc { get; }

        [NotNull]
        public ColorDescription ColorDescription { get; }

        public ushort MinSpatialSegmentationIdc { get; }

        public byte ChromaFormatIdc { get; }

        public byte BitDepthLumaMinus8 { get; }

        public byte BitDepthChromaMinus8 { get; }

        public UInt64 MaxNumReorderFrames { get; }
    }
}
