/*
 * Version 2.0 decoder API constants: four absolute CGI paths for capabilities, media sources,
 * layout and player, and eleven method name strings, each its constant's name in lower camel case
 * without the Method suffix.
 */
namespace IxtaLin.Decoder.Private
{
    internal static class DecoderApi
    {
        /// <summary>
        /// Kept apart from the paths, so the version string can change without touching the
        /// endpoint constants.
        /// </summary>
        internal const string ApiVersion = "2.0";
        internal const string DecoderCapabilitiesCgiPath = "/telvonex-cgi/decoder/decodercapabilities.cgi";
        internal const string MediaSourceCgiPath = "/telvonex-cgi/decoder/mediasource.cgi";
        internal const string LayoutCgiPath = "/telvonex-cgi/decoder/layout.cgi";
        internal const string PlayerCgiPath = "/telvonex-cgi/decoder/player.cgi";

        /// <summary>
        /// Method names only; nothing here ties a method to one of the four paths.
        /// </summary>
        internal const string GetDecoderCapabilitiesMethod = "getDecoderCapabilities";
        internal const string SetMediaSourcesMethod = "setMediaSources";
        internal const string GetMediaSourcesMethod = "getMediaSources";
        internal const string DeleteMediaSourcesMethod = "deleteMediaSources";
        internal const string SetSequenceMethod = "setSequence";
        internal const string ListSequencesMethod = "listSequences";
        internal const string DeleteSequenceMethod = "deleteSequence";
        internal const string PlaySequenceMethod = "playSequence";
        internal const string StopSequenceMethod = "stopSequence";
        internal const string PlayMediaSourceMethod = "playMediaSource";
        internal const string StopMediaSourceMethod = "stopMediaSource";
    }
}
