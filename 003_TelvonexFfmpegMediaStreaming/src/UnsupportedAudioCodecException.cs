/*
 * A MediaException subtype that can be built empty, around an inner exception, or from a format
 * string with arguments.
 */
using Telvonex.MediaStreaming;
using System;
using System.Globalization;


namespace Telvonex.FfmpegMediaStreaming
{
    public class UnsupportedAudioCodecException : MediaException
    {
        public UnsupportedAudioCodecException()
        { }

        public UnsupportedAudioCodecException(string errorMessage, Exception innerException)
            : base(errorMessage, innerException)
        { }

        /// <summary>
        /// Invariant-culture formatting keeps numbers in the message independent of machine locale.
        /// </summary>
        public UnsupportedAudioCodecException(string format, params object[] args)
            : base(string.Format(CultureInfo.InvariantCulture, format, args))
        { }
    }
}
