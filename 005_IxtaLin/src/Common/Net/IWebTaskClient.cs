using IxtaLin.Common.Net.Private;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Common.Net
{
    /// <summary>
    /// A client for surfacing some common http client work flows necessary for communicating with devices using 
    /// Web services and TaskAsyncs
    /// </summary>
    internal interface IWebTaskClient
    {
        /// <summary>
        /// Posts to a specified URI.
        /// </summary>
        /// <param name="requestInfo">The request info</param>
        /// <param name="contentData">The content to be posted</param>
        /// <param name="contentType">The type of any content to be posted. May be null</param>
        /// <param name="allowPreAuthenticate">If true, send a basic authentication header with the initial request.</param>
        /// <param name="ct">CancellationToken to cancel the work</param>
        /// <param name="httpTimeout">The timeout value used by http client to cancel work after a certain time</param> 
        /// <returns>The string returned as response, or null if no value was returned by the call</returns>
        Task<string> PostStringAsync(
            RequestInfo requestInfo,
            string contentData,
            string contentType,
            bool allowPreAuthenticate,
            CancellationToken ct,
            TimeSpan? httpTimeout = null);

        /// <summary>
        /// Requests contents of HTTP response from the Uri request targetted at the default cgi endpoint. 
        /// This value is returned as a string.
        /// </summary>
        /// <param name="requestInfo">The request info</param>
        /// <param name="ct">The cancellation token to use to cancel the work</param>
        /// <param name="httpTimeout">The timeout value used by http client to cancel work after a certain time</param>
        /// <returns>The response as a string</returns>
        Task<string> GetStringAsync(RequestInfo requestInfo, CancellationToken ct, TimeSpan? httpTimeout = null);

        /// <summary>
        /// Gets requested contents of HTTP response from the Uri request targetted at the default cgi endpoint. 
        /// This value is returned as byte[].
        /// </summary>
        /// <param name="requestInfo">The request info</param>
        /// <param name="ct">THe cancellation token to cancel the work</param>
        /// <param name="httpTimeout">The timeout value used by http client to cancel work after a certain time</param>
        Task<byte[]> GetDataAsync(RequestInfo requestInfo, CancellationToken ct, TimeSpan? httpTimeout = null);

        /// <summary>
        /// Uploads the data on the stream to a specified URI. This can contain 1 or more files.
        /// </summary>
        /// <param name="requestInfo">The request info</param>
        /// <param name="stream">The stream to be written. this can contain 1 or more files</param>
        /// <param name="uploadProgressAction">Action fired while writing the stream to the device</param>
        /// <param name="ct">Cancellation token to cancel work</param>
        /// <param name="httpTimeout">The timeout value used by http client to cancel work after a certain time</param>
        /// <param name="jsonContent">Optional argument, specifies the json description of the uploaded files</param>
        /// <returns>The response as a string</returns>
        Task<string> PostDataAsync(
            RequestInfo requestInfo,
            Stream stream,
            Action<UploadProgress> uploadProgressAction,
            CancellationToken ct,
            TimeSpan? httpTimeout = null,
            string jsonContent = null);
    }
}
