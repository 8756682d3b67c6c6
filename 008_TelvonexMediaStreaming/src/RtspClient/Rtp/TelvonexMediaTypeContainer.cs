using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    /// <summary>
    /// Contains a read-only Telvonex media type.
    /// </summary>
    internal class TelvonexMediaTypeContainer : ITelvonexMediaTypeProvider
    {
        /// <summary>
        /// A null media type is allowed. Callers then rely on FrameRate and FourCC only.
        /// </summary>
        public TelvonexMediaTypeContainer(TelvonexMediaType telvonexMediaType)
        {
            MediaType = telvonexMediaType;
        }

        /// <summary>
        /// Gets an Telvonex media type. May be null.
        /// </summary>
        public TelvonexMediaType MediaType { get; set; }

        /// <summary>
        /// Left null unless the creator sets it.
        /// </summary>
        public double? FrameRate { get; set; }

        public FourCC FourCC { get; set; }

        /// <summary>
        /// In this case, the video resolution is not relevant, it can be ignored.
        /// </summary>
        public void ProvideVideoResolution(Resolution resolution)
        {
        }
    }
}
