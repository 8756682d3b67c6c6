using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Common.Net.Private
{
    /// <summary>
    /// Defines an interface with functions from HttpClient available on web requests
    /// </summary>
    internal interface IHttpTaskClient
    {
        /// <summary>
        /// Uploads the contents of a string to a URI specified by the URI using Post.
        /// </summary>
        /// <param name="requestInfo">The request info that was included with the input. The device will be used to create
        /// credentials for network authentication. Where Device using basic authentication method,
        /// with the uri, the device's username and password will be used to form credentials</param>
        /// <param name="contentData">Data to be posted</param>
        /// <param name="allowPreAuthenticate">True if request is to be pre authenticated</param>
        /// <param name="ct">CancellationToken to facilitate cancellation of this operation</param>
        /// <param name="contentType">Media type of body as string</param>
        /// <returns>Task that returns the contents of the HTTP response from the device represented as a string</returns>
        Task<string> UploadStringAsync(
            RequestInfo requestInfo,
            string contentData,
            bool allowPreAuthenticate,
            CancellationToken ct,
            string contentType = null);

        /// <summary>
        /// Downloads the requested function from a URI. The URI here is your endpoint using
        /// the cgi required by the function you are calling, and other necessary params.
        /// </summary>
        /// <param name="requestInfo">The request info that was included with the input. The device will be used to create
        /// credentials for network authentication. Where Device using basic authentication method,
        /// with the uri, the device's username and password will be used to form credentials</param>
        /// <param name="ct">The cancellation token used to facilitate cancellation of this operation</param>
        /// <returns>Task that returns the contents of the HTTP response as a string</returns>
        Task<string> DownloadStringAsync(RequestInfo requestInfo, CancellationToken ct);

        /// <summary>
        /// Gets the requested data from the uri as an array of bytes
        /// </summary>
        /// <param name="requestInfo">The request info that was included with the input. The device will be used to create
        /// credentials for network authentication. Where Device using basic authentication method,
        /// with the uri, the device's username and password will be used to form credentials</param>
        /// <param name="ct">The cancellation token used to facilitate cancellation of this operation</param>
        /// <returns>Task that returns the contents of the HTTP response as bytes</returns>
        Task<byte[]> DownloadDataAsync(RequestInfo requestInfo, CancellationToken ct);

        /// <summary>
        /// Makes a Http Post request. Uploads the provided file/image to the device using content type
        /// application/octet-stream.
        /// </summary>
        /// <param name="requestInfo">The request info that was included with the input. The device will be used to create
        /// credentials for network authentication. Where Device using basic authentication method,
        /// with the uri, the device's username and password will be used to form credentials</param>
        /// <param name="stream">The file to be sent to the device as array of bytes</param>
        /// <param name="uploadProgressAction">Action fired while writing the stream to the device</param>
        /// <param name="ct">Cancellation token</param>        
        /// <param name="jsonContent"> Optional argument, specifies the json description of the uploaded files</param>
        /// <returns>The response you are retrieving</returns>
        Task<string> WriteDataAsync(RequestInfo requestInfo, Stream stream,
            Action<UploadProgress> uploadProgressAction, CancellationToken ct, string jsonContent = null);
    }
}
