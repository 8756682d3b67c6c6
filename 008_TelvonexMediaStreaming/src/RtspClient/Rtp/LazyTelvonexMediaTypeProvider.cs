/*
 * Holds a FourCC and builds the media type only once a video resolution arrives. MediaType stays
 * null until then, and FrameRate is left for callers to set.
 */
using System;

using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    /// <summary>
    /// Lazy loads the Telvonex Media type on demand of the media type.
    /// </summary>
    internal class LazyTelvonexMediaTypeProvider : ITelvonexMediaTypeProvider
    {
        private readonly Func<Resolution, TelvonexMediaType> mediaTypeCreator;

        public LazyTelvonexMediaTypeProvider(FourCC fourCC, Func<Resolution, TelvonexMediaType> mediaTypeCreator)
        {
            this.mediaTypeCreator = mediaTypeCreator;

            FourCC = fourCC;
        }

        public TelvonexMediaType MediaType { get; private set; }

        public double? FrameRate { get; set; }

        public FourCC FourCC { get; set; }

        public void ProvideVideoResolution(Resolution resolution)
        {
            // Each call runs the creator again and replaces any earlier media type, so the newest
            // resolution wins.
            MediaType = mediaTypeCreator(resolution);
        }
    }
}
