/*
 * Each question has two forms: one reads the raw WWW-Authenticate string from a
 * WebHeaderCollection and finds schemes by regex, and the other reads the challenges HttpClient
 * already parsed and compares their scheme names without regard to case.
 */
namespace IxtaLin.Common.Private
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Reads a device's 401 challenge (WWW-Authenticate): the serial number that ends its realm
    /// (twelve hexadecimal digits after the last '_'), whether Digest is offered, and whether the
    /// device has no user yet (a challenge that offers neither Basic nor Digest).
    /// </summary>
    internal class HttpHeaderParser : IHttpHeaderParser
    {
        /// <summary>
        /// The greedy [^"]* backtracks to the last '_' that is followed by exactly twelve hex
        /// digits and the closing quote: realm="cam_a_0123456789AB" gives 0123456789AB, while
        /// thirteen digits after the last '_' give no match.
        /// </summary>
        private static readonly Regex SerialNumberInRealm = new Regex("realm=\"[^\"]*_([0-9A-Fa-f]{12})\"", RegexOptions.CultureInvariant);

        public string ParseSerialNumber(WebHeaderCollection httpResponseHeaders)
        {
            return ParseSerialNumber(httpResponseHeaders?[HttpResponseHeader.WwwAuthenticate]);
        }

        /// <summary>
        /// A null or empty header, or a realm without that suffix, yields null rather than an empty
        /// string.
        /// </summary>
        public string ParseSerialNumber(string authorizeHeaderField)
        {
            if (string.IsNullOrEmpty(authorizeHeaderField))
            {
                return null;
            }

            Match match = SerialNumberInRealm.Match(authorizeHeaderField);
            return match.Success ? match.Groups[1].Value : null;
        }

        public bool IsDigestSupported(WebHeaderCollection httpResponseHeaders)
        {
            return IsSchemeOffered(httpResponseHeaders?[HttpResponseHeader.WwwAuthenticate], "Digest");
        }

        public bool IsDigestSupported(HttpResponseMessage responseMessage)
        {
            return responseMessage.Headers.WwwAuthenticate.Any(x => x.Scheme.Equals("Digest", StringComparison.OrdinalIgnoreCase));
        }

        public bool IsUserSetupRequired(WebHeaderCollection httpResponseHeaders)
        {
            string challenge = httpResponseHeaders?[HttpResponseHeader.WwwAuthenticate];
            return !string.IsNullOrEmpty(challenge) && !IsSchemeOffered(challenge, "Digest") && !IsSchemeOffered(challenge, "Basic");
        }

        public bool IsUserSetupRequired(HttpResponseMessage responseMessage)
        {
            var challenges = responseMessage.Headers.WwwAuthenticate;
            // No challenge at all gives false; a 401 that offers only Negotiate gives true.
            return challenges.Count > 0 && !challenges.Any(x => x.Scheme.Equals("Digest", StringComparison.OrdinalIgnoreCase) || x.Scheme.Equals("Basic", StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsSchemeOffered(string challenge, string scheme)
        {
            // The scheme must start the string or follow whitespace or a comma, and must be
            // followed by whitespace or the end, so 'Basic realm=...' matches Basic but 'XBasic
            // realm' does not; the scheme goes into the pattern unescaped.
            return challenge != null && Regex.IsMatch(challenge, "(^|[\\s,])" + scheme + "(\\s|$)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
    }
}
