/*
 * BranenorHttpClientExceptionHelper uses this when a failed send wraps a WebException. A reply
 * with a status is classified first, then TLS trust, and anything else, including a protocol error
 * whose response is not an HttpWebResponse, ends as NoContact.
 */
namespace IxtaLin.Common.Private
{
    using System.Net;

    /// <summary>
    /// Maps a <see cref="WebException"/> to the library's exceptions: 401 to user setup required,
    /// digest not supported or invalid credentials; other protocol errors to a protocol exception
    /// (with the status code); trust failures to <see cref="NoTrustException"/>; the rest to
    /// <see cref="NoContactException"/>.
    /// </summary>
    internal class WebExceptionHelper : IWebExceptionHelper
    {
        private readonly IHttpHeaderParser httpHeaderParser;

        public WebExceptionHelper(IHttpHeaderParser httpHeaderParser)
        {
            this.httpHeaderParser = httpHeaderParser;
        }

        public BranenorException CreateBranenorException(WebException exception, bool isDigestAuthenticationRequired, string responseContentString)
        {
            if (exception.Status == WebExceptionStatus.ProtocolError && exception.Response is HttpWebResponse response)
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    string serialNumber = httpHeaderParser.ParseSerialNumber(response.Headers);
                    // User setup is tested before Digest, so a challenge with neither Basic nor
                    // Digest never becomes DigestNotSupported; the serial number is parsed once
                    // and passed to whichever exception is built.
                    if (httpHeaderParser.IsUserSetupRequired(response.Headers))
                    {
                        return new UserSetupRequiredException(exception.Message, exception, serialNumber);
                    }

                    if (isDigestAuthenticationRequired && !httpHeaderParser.IsDigestSupported(response.Headers))
                    {
                        return new DigestNotSupportedException("Digest not supported", exception, serialNumber);
                    }

                    return new InvalidCredentialsException(exception.Message, exception, serialNumber);
                }

                // An exception message "M" with content "C" becomes "M C"; null or empty content
                // leaves "M" alone.
                string message = string.IsNullOrEmpty(responseContentString) ? exception.Message : exception.Message + " " + responseContentString;
                return new BranenorProtocolWithStatusCodeException(message, exception, response.StatusCode);
            }

            // Only TrustFailure maps to NoTrust; any other status, such as a timeout or a name
            // resolution failure, falls through to NoContact.
            if (exception.Status == WebExceptionStatus.TrustFailure)
            {
                return new NoTrustException(exception.Message, exception);
            }

            return new NoContactException(exception.Message, exception);
        }
    }
}
