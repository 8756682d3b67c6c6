/*
 * Performs raw HTTP calls, each with its own HttpClient that is created and disposed per call.
 * Every response goes through EnsureNoErrorStatusCode before its body is read, so a status of 400
 * or above surfaces as a WebException instead of content. Downloads stream in fixed-size chunks
 * into a caller-owned stream and can report progress along the way. Continuations use
 * ConfigureAwait(false) and do not resume on the caller's context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using JetBrains.Annotations;

namespace Telvonex.Web.Net.Private
{
    /// <summary>
    /// Wrapper for http task client
    /// </summary>
    [UsedImplicitly]
    internal class HttpTaskClient : IHttpTaskClient
    {
        public const int MaxBufferSize = 4096;
        private const string UserAgentHeader = "user-agent";
        private const string AuthorizationHeader = "Authorization";

        /// <summary>
        /// The body is encoded as UTF-8 unless an encoding is given.
        /// </summary>
        public async Task<string> UploadStringAsync(RequestData requestData, HttpMethod httpMethod, CancellationToken ct, Encoding encoding = null)
        {
            Parameter.RequiresNotNull(requestData);
            using (var httpClient = new HttpClient())
            {
                using var httpRequestMessage = new HttpRequestMessage(httpMethod, requestData.RequestUrl)
                {
                    Content = new StringContent(requestData.Content, encoding ?? Encoding.UTF8)
                };

                foreach (var header in requestData.RequestHeaders)
                {
                    // Headers that the request header collection refuses, such as Content-Type, go
                    // to the content headers instead. The existing entry is removed first, so the
                    // new value replaces the one StringContent set instead of being added as a
                    // second value.
                    if (!httpRequestMessage.Headers.TryAddWithoutValidation(header.Name, header.Value))
                    {
                        httpRequestMessage.Content.Headers.Remove(header.Name);
                        httpRequestMessage.Content.Headers.TryAddWithoutValidation(header.Name, header.Value);
                    }
                }

                using var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage, ct).ConfigureAwait(continueOnCapturedContext: false);
                EnsureNoErrorStatusCode(httpResponseMessage);
                return await httpResponseMessage.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
            }
        }

        public async Task<string> GetStringAsync(Uri endPoint, [NotNull] IEnumerable<RequestHeader> headers, CancellationToken ct)
        {
            Parameter.RequiresNotNull(endPoint);
            Parameter.RequiresNotNull(headers);

            using (var httpClient = new HttpClient())
            {
                using var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, endPoint);
                foreach (var header in headers)
                {
                    // The result is ignored, so a header that belongs to content headers is
                    // silently left off a GET.
                    httpRequestMessage.Headers.TryAddWithoutValidation(header.Name, header.Value);
                }

                using var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage, ct).ConfigureAwait(continueOnCapturedContext: false);
                EnsureNoErrorStatusCode(httpResponseMessage);
                return await httpResponseMessage.Content.ReadAsStringAsync(ct).ConfigureAwait(continueOnCapturedContext: false);
            }
        }

        public async Task DownloadDataAsync(Stream destinationStream, Uri downloadUrl, string userAgent, string authorizationHeader, Action<DownloadTaskProgress> downloadTaskProgressAction, CancellationToken ct)
        {
            Parameter.RequiresNotNull(destinationStream);
            Parameter.RequiresNotNull(downloadUrl);
            Parameter.RequiresNotNullOrWhiteSpace(userAgent);

            using (var httpClient = new HttpClient())
            {
                // Unlike TryAddWithoutValidation, Add validates the value and can throw on a
                // malformed one.
                httpClient.DefaultRequestHeaders.Add(UserAgentHeader, userAgent);
                if (authorizationHeader != null)
                {
                    httpClient.DefaultRequestHeaders.Add(AuthorizationHeader, authorizationHeader);
                }

                // ResponseHeadersRead returns once the headers arrive, so the body is streamed
                // below instead of being buffered whole.
                using var response = await httpClient.GetAsync(downloadUrl, HttpCompletionOption.ResponseHeadersRead, ct).ConfigureAwait(continueOnCapturedContext: false);
                EnsureNoErrorStatusCode(response);

                // A missing length gives -1, and the progress check below then stays false, so
                // nothing is reported; a zero length behaves the same.
                var totalBytes = response.Content.Headers.ContentLength ?? -1;
                using var contentStream = await response.Content.ReadAsStreamAsync(ct).ConfigureAwait(continueOnCapturedContext: false);

                var buffer = new byte[MaxBufferSize];
                var totalBytesRead = 0L;
                
                while (await contentStream.ReadAsync(buffer, ct).ConfigureAwait(continueOnCapturedContext: false) is var bytesRead and > 0)
                {
                    await destinationStream.WriteAsync(buffer.AsMemory(0, bytesRead), ct).ConfigureAwait(continueOnCapturedContext: false);
                    totalBytesRead += bytesRead;
                    if (downloadTaskProgressAction != null && totalBytes > 0)
                    {
                        // totalBytesRead is a long, so the multiplication cannot overflow an int.
                        // For example, 4096 bytes read of 10000 gives 409600 / 10000 = 40 percent.
                        var progress = (int)(totalBytesRead * 100 / totalBytes);
                        downloadTaskProgressAction.Invoke(new DownloadTaskProgress(progress, totalBytesRead, totalBytes));
                    }
                }

                // Rewinds so the caller reads the data from the start; a stream that cannot seek
                // is left where writing ended.
                if (destinationStream.CanSeek)
                {
                    destinationStream.Position = 0;
                }
            }
        }

        /// <summary>
        /// Only codes from 400 up throw, so 1xx to 3xx responses pass and their bodies are
        /// returned.
        /// </summary>
        private static void EnsureNoErrorStatusCode(HttpResponseMessage response)
        {
            if ((int)response.StatusCode >= 400)
            {
                throw new WebException($"Response status code does not indicate success: {(int)response.StatusCode} ({response.ReasonPhrase}).",
                    WebExceptionStatus.ProtocolError);
            }
        }
    }
}
