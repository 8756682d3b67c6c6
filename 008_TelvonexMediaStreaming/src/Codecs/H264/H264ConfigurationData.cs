/*
 * Holds H.264 decoder parameters as get-only properties that the constructor assigns once without
 * validation; the parameter set lists are kept as given and are combined only on demand.
 */
namespace Telvonex.MediaStreaming.Codecs.H264
{
    using System.Collections.Generic;
    using System.Linq;
    using JetBrains.Annotations;

    public class H264ConfigurationData : IVideoConfigurationData
    {
        public H264ConfigurationData(
            IReadOnlyList<DataSpan> sequenceParameterSets,
            IReadOnlyList<DataSpan> pictureParameterSets,
            H264ProfileIdc profileIdc,
            [NotNull] ColorDescription colorDescription,
            byte levelIdc,
            byte chromaFormatIdc,
            byte bitDepthLumaMinus8,
            byte bitDepthChromaMinus8,
            byte maxNumRefFrames)
        {
            this.SequenceParameterSets = sequenceParameterSets;
            this.PictureParameterSets = pictureParameterSets;
            this.ProfileIdc = profileIdc;
            this.ColorDescription = colorDescription;
            this.LevelIdc = levelIdc;
            this.ChromaFormatIdc = chromaFormatIdc;
            this.BitDepthLumaMinus8 = bitDepthLumaMinus8;
            this.BitDepthChromaMinus8 = bitDepthChromaMinus8;
            this.MaxNumRefFrames = maxNumRefFrames;
        }

        /// <summary>
        /// Builds a new array on every access, sequence parameter sets first and then picture
        /// parameter sets; for example, 1 SPS and 2 PPS give three entries in that order.
        /// </summary>
        public IReadOnlyList<DataSpan> ParameterSets => 
            this.SequenceParameterSets.Concat(this.PictureParameterSets).ToArray();
        public IReadOnlyList<DataSpan> SequenceParameterSets { get; }
        public IReadOnlyList<DataSpan> PictureParameterSets { get; }

        public H264ProfileIdc ProfileIdc { get; }

        /// <summary>
        /// NotNull is only an annotation here; the constructor does not enforce it.
        /// </summary>
        [NotNull]
        public ColorDescription ColorDescription { get; }

        // See section H.11 in ISO/IEC 14496-10
        public byte LevelIdc { get; }
        public byte ChromaFormatIdc { get; }
        /// <summary>
        /// Bit depth is stored minus 8, so 0 means 8-bit samples and 2 means 10-bit.
        /// </summary>
        public byte BitDepthLumaMinus8 { get; }
        public byte BitDepthChromaMinus8 { get; }
        public byte MaxNumRefFrames { get; }
    }
}
