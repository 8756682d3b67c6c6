/*
 * Decides whether an incoming listener request has an acceptable body type. Non-POST requests pass
 * outright. A POST passes if it carries an x-auth-key or x-auth-token header; otherwise its
 * Content-Type must parse, and its bare media type must be in a fixed case-insensitive set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;

namespace Telvonex.Remoting.Common
{
    public static class HttpRequestContentTypePolicy
    {
        private static readonly HashSet<string> AllowedPostMediaTypes =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "application/json",
                "application/octet-stream",
                "audio/telvonex-mulaw-128",
                "video/x-matroska"
            };

        public static bool IsSupported(HttpListenerRequest request)
        {
            return !IsPostRequest(request)
                || HasBodyWornAuthenticationHeader(request)
                || HasSupportedContentType(request);
        }

        private static bool IsPostRequest(HttpListenerRequest request)
        {
            return string.Equals(request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase);
        }

        private static bool HasBodyWornAuthenticationHeader(HttpListenerRequest request)
        {
            // Only the presence of the header name matters here, and its value is not read.
            return request.Headers.AllKeys.Any(header =>
                string.Equals(header, "x-auth-key", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(header, "x-auth-token", StringComparison.OrdinalIgnoreCase));
        }

        private static bool HasSupportedContentType(HttpListenerRequest request)
        {
            // Parameters are dropped before the lookup, so "application/json; charset=utf-8"
            // passes, while a missing or unparsable Content-Type fails.
            return MediaTypeHeaderValue.TryParse(request.ContentType, out var contentType)
                && AllowedPostMediaTypes.Contains(contentType.MediaType);
        }
    }
}
