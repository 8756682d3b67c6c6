using System;
using System.Net.Http;

namespace IxtaLin.Cgi
{
    /// <summary>
    /// Holds an HTTP client together with the response it received.
    /// </summary>
    public interface ICgiClientWrapper : IDisposable
    {
        /// <summary>
        /// Gets the HTTP client.
        /// </summary>
        HttpClient Client { get; }

        /// <summary>
        /// Gets the HTTP response.
        /// </summary>
        HttpResponseMessage Response { get; }
    }
}
