/*
 * Two entry points share one status-code mapping: EnsureSuccessfulResponseAsync throws for a reply
 * that came back with an error status, and CreateBranenorExceptionAsync returns an exception for a
 * failed send. CreateFromResponse follows the same 401 order as WebExceptionHelper but reads the
 * challenges HttpClient already parsed, while a WebException inside a send failure is handed to
 * that helper.
 */
namespace IxtaLin.Common.Private
{
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Sockets;
    using System.Security.Authentication;
    using System.Threading;
    using System.Threading.Tasks;
    using IxtaLin.Common.Net;
    using IxtaLin.Common.Net.Extensions;

    /// <summary>
    /// Turns unsuccessful HTTP replies and failed sends into the library's exceptions: 401 to user
    /// setup required, digest not supported or invalid credentials; another error status to a
    /// protocol exception with the status code and the reply's text; a TLS failure to
    /// <see cref="NoTrustException"/>; no answer to <see cref="NoContactException"/>.
    /// </summary>
    internal class BranenorHttpClientExceptionHelper : IBranenorHttpClientExceptionHelper
    {
        private readonly IWebExceptionHelper webExceptionHelper;
        private readonly IHttpHeaderParser httpHeaderParser;

        public BranenorHttpClientExceptionHelper(IWebExceptionHelper webExceptionHelper, IHttpHeaderParser httpHeaderParser)
        {
            this.webExceptionHelper = webExceptionHelper;
            this.httpHeaderParser = httpHeaderParser;
        }

        /// <summary>
        /// Any 2xx status returns at once without touching the body; for any other status the body
        /// is read and the built exception is thrown, not returned.
        /// </summary>
        public async Task EnsureSuccessfulResponseAsync(BranenorDevice device, HttpResponseMessage response, CancellationToken cancellationToken)
        {
            if (response.IsSuccessStatusCode)
            {
                return;
            }

            string content = response.Content != null ? await response.Content.ReadAsSafeStringAsync(cancellationToken).ConfigureAwait(false) : null;
            throw CreateFromResponse(device, response, content, null);
        }

        /// <summary>
        /// An error response wins over the inner exception, so a 401 that came with an
        /// HttpRequestException still maps to a credentials exception; a null or successful
        /// response falls through to the inner-exception checks, which need a non-null exception.
        /// </summary>
        public async Task<BranenorException> CreateBranenorExceptionAsync(BranenorDevice device, HttpRequestException exception, HttpResponseMessage responseMessage)
        {
            if (responseMessage != null && !responseMessage.IsSuccessStatusCode)
            {
                string content = responseMessage.Content != null ? await responseMessage.Content.ReadAsSafeStringAsync(CancellationToken.None).ConfigureAwait(false) : null;
                return CreateFromResponse(device, responseMessage, content, exception);
            }

            if (exception.InnerException is WebException webException)
            {
                // Null content is passed, so a protocol exception built there carries only the
                // WebException's message.
                return webExceptionHelper.CreateBranenorException(webException, IsDigestAuthenticationRequired(device), null);
            }

            if (exception.InnerException is AuthenticationException)
            {
                return new NoTrustException(exception.Message, exception);
            }

            return new NoContactException(exception.Message, exception);
        }

        private BranenorException CreateFromResponse(BranenorDevice device, HttpResponseMessage response, string content, HttpRequestException exception)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // All challenges are joined with ", " so the realm regex searches one string; the
                // serial number goes into whichever of the three exceptions is chosen.
                string serialNumber = httpHeaderParser.ParseSerialNumber(string.Join(", ", response.Headers.WwwAuthenticate.Select(x => x.ToString())));
                if (httpHeaderParser.IsUserSetupRequired(response))
                {
                    return new UserSetupRequiredException(response.ReasonPhrase, exception, serialNumber);
                }

                // This is checked after user setup, so a challenge offering only Basic to a
                // digest-mode device gives DigestNotSupported, while one offering Digest falls
                // through to InvalidCredentials.
                if (IsDigestAuthenticationRequired(device) && !httpHeaderParser.IsDigestSupported(response))
                {
                    return new DigestNotSupportedException("Digest not supported", exception, serialNumber);
                }

                return new InvalidCredentialsException(response.ReasonPhrase, exception, serialNumber);
            }

            // For a POST that got 500 with the body "busy", the message reads "POST <uri> (500):
            // busy", with the URI first passed through RemoveSensitiveInfoFromQuery; a missing
            // request message or body leaves its slot empty.
            string message = string.Format(CultureInfo.InvariantCulture, "{0} {1} ({2}): {3}", response.RequestMessage?.Method, response.RequestMessage?.RequestUri?.RemoveSensitiveInfoFromQuery(), (int)response.StatusCode, content);
            return new BranenorProtocolWithStatusCodeException(message, exception, response.StatusCode);
        }

        private static bool IsDigestAuthenticationRequired(BranenorDevice device)
        {
            // This is the same rule HttpTransportBindingFactory uses to choose Digest as the
            // transport scheme.
            return SecurityConfiguration.RequireDigestAuthentication || SecurityModeHelper.IsDigest(device.SecurityMode);
        }
    }
}
