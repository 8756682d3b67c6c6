namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    using System;

    /// <summary>
    /// Helper class for constructing a valid stream Uri.
    /// </summary>
    /// <remarks>
    /// The Uri class is used instead of string builders/manual sanitation. Especially for relative Uris.
    /// </remarks>
    internal static class StreamUriHelper
    {
        /// <summary>
        /// Create a valid stream Uri based on the control url base and the sdp control url value.
        /// </summary>
        /// <remarks>Supports control-url values on both absolute and relative formats.</remarks>
        /// <param name="baseUrl">The base control url.</param>
        /// <param name="controlUrlValue">The control url value.</param>
        /// <param name="useCarelessMode">True if careless mode should be used (some cameras may not report correct behavior).</param>
        /// <returns>A valid uri.</returns>
        internal static Uri CreateStreamUri(Uri baseUrl, string controlUrlValue, bool useCarelessMode)
        {
            Uri streamUri;
            // An absolute control value replaces the base entirely, so the base address is ignored
            // for it.
            if (Uri.TryCreate(controlUrlValue, UriKind.Absolute, out streamUri))
            {
                return streamUri;
            }

            // a.sdp and b.sdp may be url path segments, and thus the two sdp files (from the base uri root) refers to different resources.
            string controlAttributeValueAsRelativeUri = AppendControlAttributeToBaseUrl(controlUrlValue, baseUrl, useCarelessMode);
            // The result is joined by string concatenation, not resolved the RFC 3986 way, so with
            // careless mode off a base without a trailing '/' runs straight into the control
            // value. A joined string that is not a valid absolute uri makes this constructor
            // throw.
            return new Uri(controlAttributeValueAsRelativeUri);
        }

        /// <summary>
        /// Append control attribute values to uri base.
        /// </summary>
        /// <remarks>
        /// This method follows how file/folder path values are appended to urls.
        /// </remarks>
        /// <param name="controlAttributeValue">The value of the control attribute</param>
        /// <param name="baseUrl">The uri base</param>
        /// <returns>An uri string merged from the base and relative control attribute value</returns>
        /// <param name="useCarelessMode">True if careless mode should be used (some cameras may not report correct behavior, for example paths with varying number of '/' characters).</param>
        private static string AppendControlAttributeToBaseUrl(string controlAttributeValue, Uri baseUrl, bool useCarelessMode)
        {
            // Taken from ToString(), which yields the unescaped form of the base, not AbsoluteUri.
            string combinedUri = baseUrl.ToString();

            /*
             * c.sdp && c1.sdp both with base rtsp://server1:554/movie1
             * 
             * no '/'  => rtsp://server1:554/movie1c2.sdp        => Not valid uri formed
             * with '/' => rtsp://server1:554/movie1/c2.sdp      => Invalid uri, server will return 404
             * 
             * Some cameras may not follow the base.Path + '/' + control attribute value,
             * and therefore a careless comparison must be performed (Those cameras will still fail with the above simple sanitizing
             * and must therefore be single stream cameras with audio/video interleaved in one stream)
             */
            if (useCarelessMode)
            {
                // Append '/' if not present for base and/or control attribute
                bool shouldAppendForwardSlash = true;
                // Checks AbsoluteUri while the string being built comes from ToString(), so the
                // check sees the escaped form of the base.
                if (baseUrl.AbsoluteUri.EndsWith("/", StringComparison.OrdinalIgnoreCase))
                {
                    // Base ends with '/'
                    shouldAppendForwardSlash = false;
                }
                else if (controlAttributeValue.StartsWith("/", StringComparison.OrdinalIgnoreCase))
                {
                    // Control attribute value starts with '/'
                    shouldAppendForwardSlash = false;
                }

                if (shouldAppendForwardSlash)
                {
                    // Append '/' to the base
                    combinedUri = $"{combinedUri}/";
                }
            }

            // Finally append control attribute value 
            combinedUri = $"{combinedUri}{controlAttributeValue}";
            return combinedUri;
        }
    }
}
