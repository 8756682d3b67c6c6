using System.Net;
using System.Net.Http;

namespace IxtaLin.Common
{
    /// <summary>
    /// Http header parser
    /// </summary>
    public interface IHttpHeaderParser
    {
        /// <summary>
        /// Parses the serial number from http response headers of a failed authentication attempt.
        /// </summary>
        /// <param name="httpResponseHeaders">web header collection</param>
        /// <returns>serial number</returns>
        string ParseSerialNumber(WebHeaderCollection httpResponseHeaders);

        /// <summary>
        /// Parses the serial number from http response headers of a failed authentication attempt.
        /// </summary>
        /// <param name="authorizeHeaderField">Contains the authenticate header</param>
        /// <returns>serial number</returns>
        string ParseSerialNumber(string authorizeHeaderField);

        /// <summary>
        /// Checks if this device supports digest authentication.
        /// This is a temporary fix for OPM-1727 which disables digest authentication on installations of the Remote Retrieval Service.
        /// </summary>
        /// <param name="httpResponseHeaders">The response Headers</param>
        /// <returns>
        /// <value>True</value>
        /// if the server supports digest authentication.
        /// </returns>
        bool IsDigestSupported(WebHeaderCollection httpResponseHeaders);

        /// <summary>
        /// Checks if this device supports digest authentication.
        /// This is a temporary fix for OPM-1727 which disables digest authentication on installations of the Remote Retrieval Service.
        /// </summary>
        /// <param name="responseMessage">The response message</param>
        /// <returns>
        /// <value>True</value>
        /// if the server supports digest authentication.
        /// </returns>
        bool IsDigestSupported(HttpResponseMessage responseMessage);

        /// <summary>
        /// Checks if head indicates that device is not pre-registered.
        /// </summary>
        /// <param name="httpResponseHeaders">The head to check.</param>
        /// <returns>True if device is not pre-registered.</returns>
        bool IsUserSetupRequired(WebHeaderCollection httpResponseHeaders);

        /// <summary>
        /// Checks if head indicates that device is not pre-registered.
        /// </summary>
        /// <param name="responseMessage">The head to check.</param>
        /// <returns>True if device is not pre-registered.</returns>
        bool IsUserSetupRequired(HttpResponseMessage responseMessage);
    }
}
