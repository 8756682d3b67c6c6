using System.Net;

namespace IxtaLin.Common
{
    /// <summary>
    /// Parses response headers of a WebException for error information.
    /// </summary>
    public interface IWebExceptionHelper
    {
        /// <summary>
        /// Creates a BranenorException from a WebException. The WebException holds the HttpWebResponse in Response property.
        /// The exception is created with information extracted from the exception and response.
        ///
        /// For now, the information is actually expected to be in the headers.
        /// </summary>
        /// <param name="exception">The WebException to extract</param>
        /// <param name="isDigestAuthenticationRequired">Flag indicating that Digest authentication is expected for the device and relevant for the returned exception.</param>
        /// <param name="responseContentString">Response content that may indicate error. Was read from the stream</param>
        /// <returns>Exception</returns>
        BranenorException CreateBranenorException(WebException exception, bool isDigestAuthenticationRequired, string responseContentString);
    }
}
