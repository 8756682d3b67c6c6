/*
 * Maps a WebException from an HTTP call to a more specific exception, which is returned rather
 * than thrown. On a 401 response, the header parser supplies the serial number and reports whether
 * digest authentication is offered; both end up in the returned exception.
 */
using System;
using System.Net;
using Telvonex.Core.Contracts;
using Telvonex.Core.Contracts.Private;

namespace IxtaLin.Cgi.Private
{
    internal interface IExceptionHelper
    {
        Exception ThrowBranenorException(WebException exception, bool isDigestAuthenticationRequired);
    }

    internal class ExceptionHelper : IExceptionHelper
    {
        private readonly IHttpHeaderParser httpHeaderParser;

        public ExceptionHelper(
            IHttpHeaderParser httpHeaderParser)
        {
            this.httpHeaderParser = httpHeaderParser;
        }

        public Exception ThrowBranenorException(WebException exception, bool isDigestAuthenticationRequired)
        {
            Parameter.RequiresNotNull(exception, default(DummyParameter));

            if (exception.Status == WebExceptionStatus.ProtocolError && exception.Response != null)
            {
                // ProtocolError with a response means the server answered with an error status;
                // the cast assumes the response is HTTP.
                var response = (HttpWebResponse)exception.Response;
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    var serialNumber = httpHeaderParser.ParseSerialNumber(response.Headers);
                    // Missing digest support is reported only when the caller requires digest;
                    // otherwise any 401 counts as bad credentials.
                    if (isDigestAuthenticationRequired && !httpHeaderParser.IsDigestSupported(response.Headers))
                        return new DigestNotSupportedException("Digest not supported", exception, serialNumber);

                    return new InvalidCredentialsException(exception.Message, exception, serialNumber);
                }

                // Covers every other error status, for example 404 or 500.
                return new BranenorProtocolException(exception.Message, exception);
            }

            if (exception.Status == WebExceptionStatus.TrustFailure)
                return new NoTrustException(exception.Message, exception);

            // Timeouts, name resolution failures and protocol errors without a response all fall
            // through to here.
            return new NoContactException(exception.Message, exception);
        }
    }
}
