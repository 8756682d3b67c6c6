namespace Telvonex.MediaStreaming.Containers
{
    /// <summary>
    /// A container's video track as the part passes it on: its media type and information, and
    /// the NAL unit prefix of the samples in the file (source) and of the frames handed on
    /// (target); the two are the same for encodings without NAL units.
    /// </summary>
    internal class VideoTypeConversionInformation
    {
        public VideoTypeConversionInformation(TelvonexMediaType telvonexMediaType, VideoInformation videoInformation,
            NalUnitPrefixFormat sourceNalUnitPrefixFormat, NalUnitPrefixFormat targetNalUnitPrefixFormat)
        {
            TelvonexMediaType = telvonexMediaType;
            VideoInformation = videoInformation;
            SourceNalUnitPrefixFormat = sourceNalUnitPrefixFormat;
            TargetNalUnitPrefixFormat = targetNalUnitPrefixFormat;
        }

        public TelvonexMediaType TelvonexMediaType { get; }

        public VideoInformation VideoInformation { get; }

        public NalUnitPrefixFormat SourceNalUnitPrefixFormat { get; }

        public NalUnitPrefixFormat TargetNalUnitPrefixFormat { get; }
    }
}
