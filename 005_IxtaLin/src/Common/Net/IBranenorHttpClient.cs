using System;
using System.Collections.Specialized;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Common.Net
{
    /// <summary>
    /// Defines a set of functions for working with HTTPS. 
    /// </summary>
    internal interface IBranenorHttpClient
    {
        /// <summary>
        /// Makes an HTTP Post request
        /// </summary>
        /// <param name="branenorDevice">The device making the http request</param>
        /// <param name="cgiPath">Used for forming a URI</param>
        /// <param name="httpContent">The content of the request</param>
        /// <param name="ct">Cancellation token</param>
        /// <param name="httpTimeout">How long the request first may take</param>
        /// <returns>The request's response as a string</returns>
        Task<string> PostAsync(
            BranenorDevice branenorDevice,
            string cgiPath,
            HttpContent httpContent,
            CancellationToken ct,
            TimeSpan? httpTimeout = null);

        /// <summary>
        /// Defines an interface for uploading streamable content: stream(s) or file(s)
        /// using an HTTP POST, content type application/octet-stream.
        /// </summary>
        /// <param name="branenorDevice">The device making the request</param>
        /// <param name="cgiPath">Used for forming a URI</param>
        /// <param name="httpContentProvider">Function that gets the content to be uploaded</param>
        /// <param name="ct">Cancellation Token</param>
        /// <param name="parameters">Name value collection to be sent as query string</param>
        /// <param name="httpTimeout">How long the request first may take</param>
        /// <returns>string containing the http response</returns>
        Task<string> UploadStreamAsync(
            BranenorDevice branenorDevice,
            string cgiPath,
            Func<HttpContent> httpContentProvider,
            CancellationToken ct,
            NameValueCollection parameters = null,
            TimeSpan? httpTimeout = null);

        /// <summary>
        /// Makes an HTTP GET request.
        /// </summary>
        /// <param name="branenorDevice">The device making the http request</param>
        /// <param name="cgiPath">Used for forming a URI</param>
        /// <param name="ct">Cancellation token</param>
        /// <param name="parameters">Name value collections, only used for parameters ie; the "?" in the uri</param>
        /// <param name="timeout">How long the request first may take</param>
        /// <returns>The request's response as a stream</returns>
        Task<Stream> GetStreamAsync(BranenorDevice branenorDevice, string cgiPath, CancellationToken ct,
            NameValueCollection parameters = null, TimeSpan? timeout = null);
    }
}
