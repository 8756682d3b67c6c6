/*
 * Declares the asynchronous HTTP calls that take a RequestInfo for target, credentials and source
 * address: posting strings, getting strings, getting raw bytes, and posting a stream with upload
 * progress callbacks. Each call takes a cancellation token and an optional timeout that defaults
 * to null.
 */
namespace IxtaLin.Common.Net.Private
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    internal interface IWebTaskClient
    {
        Task<string> PostStringAsync(RequestInfo requestInfo, string contentData,
           CancellationToken ct, TimeSpan? httpTimeout = null);
        Task<string> PostStringAsync(RequestInfo requestInfo, string contentData, string contentType,
            CancellationToken ct, TimeSpan? httpTimeout = null);
        Task<string> GetStringAsync(RequestInfo requestInfo, CancellationToken ct, TimeSpan? httpTimeout = null);
        Task<Byte[]> GetDataAsync(RequestInfo requestInfo, CancellationToken ct, TimeSpan? httpTimeout = null);
        Task<string> PostDataAsync(RequestInfo requestInfo, Stream stream,
            Action<UploadProgress> uploadProgressAction, Uri preAuthenticationUri, CancellationToken ct, TimeSpan? httpTimeout = null);
    }
}
