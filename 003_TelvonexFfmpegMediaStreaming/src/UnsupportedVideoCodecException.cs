/*
 * Mirrors the audio codec exception for video, as a MediaException subtype built empty, around an
 * inner exception, or from formatted arguments.
 */
using Telvonex.MediaStreaming;
using System;
using System.Globalization;


namespace Telvonex.FfmpegMediaStreaming
{
    public class UnsupportedVideoCodecException : MediaException
    {
        public UnsupportedVideoCodecException()

        { }

        public UnsupportedVideoCodecException(string errorMessage, Exception innerException)
            : base(errorMessage, innerException)
        { }

        /// <summary>
        /// Arguments are formatted with the invariant culture before reaching the base, so the
        /// message does not vary by locale.
        /// </summary>
        public UnsupportedVideoCodecException(string format, params object[] args)
            : base(string.Format(CultureInfo.InvariantCulture, format, args))
        { }
    }
}
