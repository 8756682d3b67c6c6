using System.Net;

namespace IxtaLin.Common.Net
{
    /// <summary>
    /// Authorization header service
    /// </summary>
    public interface IAuthorizationHeaderService
    {
        /// <summary>
        /// Add authorization header if required from exception, otherwise re-throw exception
        /// </summary>
        /// <param name="headers">existing headers</param>
        /// <param name="exception">web exception</param>
        /// <param name="webRequest">web request object</param>
        /// <param name="response">http web response</param>
        /// <param name="credentials">credentials service</param>
        void AddAuthorizationHeaderOrThrow(WebHeaderCollection headers, WebException exception, WebRequest webRequest, HttpWebResponse response, ICredentials credentials);
    }
}
