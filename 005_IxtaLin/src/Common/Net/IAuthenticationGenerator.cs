using System.Net;

namespace IxtaLin.Common.Net
{
    /// <summary>
    /// Authentication generator
    /// </summary>
    public interface IAuthenticationGenerator
    {
        /// <summary>
        /// Generate authorization response from challenge
        /// </summary>
        /// <param name="challenge">challenge string from server</param>
        /// <param name="request">request object</param>
        /// <param name="credentials">credentials service</param>
        /// <returns>authorization response</returns>
        Authorization Generate(string challenge, WebRequest request, ICredentials credentials);
    }
}
