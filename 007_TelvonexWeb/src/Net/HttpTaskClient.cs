/*
 * Wraps WebClient so that string GETs, string uploads and byte downloads can be awaited as tasks.
 * Each public method validates its arguments, creates a WebClient for that call alone, adds the
 * headers, starts the transfer and links the cancellation token to the client's CancelAsync until
 * the await finishes, then disposes the client. The public upload method unpacks a RequestData and
 * forwards it to a private overload. Calls that take a header list share AddHeaders, which also
 * writes each header to the debug log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.Web.Net {
    internal class HttpTaskClient : IHttpTaskClient {
        private const string UserAgentHeader = "user-agent";
        private const string AuthorizationHeader = "Authorization";
        public async Task<string> UploadStringAsync(RequestData requestData, HttpMethod httpMethod, CancellationToken ct) {
            Parameter.RequiresNotNull(requestData);
            // The method value's text is upper-cased to form the HTTP verb, so a value whose
            // ToString gives Post is sent as "POST".
            return await UploadStringAsync(requestData.RequestUrl, requestData.RequestHeaders, requestData.Content, httpMethod.ToString().ToUpperInvariant(), ct);
        }
        public async Task<string> GetStringAsync(Uri endPoint, IEnumerable<RequestHeader> headers, CancellationToken ct) {
            Parameter.RequiresNotNull(endPoint);
            Parameter.RequiresNotNull(headers);
            using(var client = new WebClient()) {
                AddHeaders(client, headers);
                // The registration is disposed when the await ends, before the client is disposed,
                // so a cancellation that comes late does not reach a disposed client.
                using(ct.Register(client.CancelAsync))
                    return await client.DownloadStringTaskAsync(endPoint);
            }
        }
        public async Task<byte[]> DownloadDataAsync(Uri downloadUrl, string userAgent, string authorizationHeader, Action<DownloadTaskProgress> downloadTaskProgressAction, CancellationToken ct) {
            Parameter.RequiresNotNull(downloadUrl);
            Parameter.RequiresNotNullOrWhiteSpace(userAgent);
            using (var client = new WebClient()) {
                client.Headers.Add(UserAgentHeader, userAgent);
                // Only a null authorization value is skipped; an empty string is still added as a
                // header.
                if (authorizationHeader != null)
                    client.Headers.Add(AuthorizationHeader, authorizationHeader);
                DownloadProgressChangedEventHandler downloadTaskProgressEvent = null;
                try {
                    if (downloadTaskProgressAction != null) {
                        // Converts each WebClient progress event into a DownloadTaskProgress
                        // holding the percentage, bytes received and total bytes, and passes it to
                        // the caller's action.
                        downloadTaskProgressEvent = (sender, args) => downloadTaskProgressAction(new DownloadTaskProgress(args.ProgressPercentage, args.BytesReceived, args.TotalBytesToReceive));
                        client.DownloadProgressChanged += downloadTaskProgressEvent;
                    }
                    var downloadDataTask = client.DownloadDataTaskAsync(downloadUrl);
                    using (ct.Register(client.CancelAsync))
                        return await downloadDataTask.ConfigureAwait(false);
                } finally {
                    // The handler is detached in finally, so it is removed on success, failure or
                    // cancellation, before the client is disposed.
                    if (downloadTaskProgressEvent != null) {
                        client.DownloadProgressChanged -= downloadTaskProgressEvent;
                    }
                }
            }
        }
        public async Task DownloadDataAsync(Stream destinationStream, Uri downloadUrl, string userAgent, string authorizationHeader, Action<DownloadTaskProgress> downloadTaskProgressAction, CancellationToken ct) {
            Parameter.RequiresNotNull(destinationStream);
            Parameter.RequiresNotNull(downloadUrl);
            Parameter.RequiresNotNullOrWhiteSpace(userAgent);
            using (var client = new WebClient()) {
                client.Headers.Add(UserAgentHeader, userAgent);
                if (authorizationHeader != null)
                    client.Headers.Add(AuthorizationHeader, authorizationHeader);
                // The stream, the progress action and the token go to the stream-writing
                // DownloadDataTaskAsync overload, and the registration below still routes
                // cancellation to CancelAsync.
                var downloadTaskProgressEvent = client.DownloadDataTaskAsync(downloadUrl, destinationStream, downloadTaskProgressAction, ct);
                using (ct.Register(client.CancelAsync))
                    await downloadTaskProgressEvent.ConfigureAwait(false);
            }
        }
        private async Task<string> UploadStringAsync(Uri endPoint, IEnumerable<RequestHeader> headers, string content, string method, CancellationToken ct) {
            using(var client = new WebClient()) {
                AddHeaders(client, headers);
                var uploadTask = client.UploadStringTaskAsync(endPoint, method, content);
               using(ct.Register(client.CancelAsync))
                 return await uploadTask.ConfigureAwait(false);
            }
        }
        private static void AddHeaders(WebClient webClient, IEnumerable<RequestHeader> requestHeaders) {
            foreach (var requestHeader in requestHeaders) {
            	// Header values are logged at debug level, except Authorization (matched
            	// case-insensitively), whose value is logged as "***"; the real value is still
            	// added on the next line.
            	Log.Debug("{0}: {1}", requestHeader.Name, string.Equals(requestHeader.Name, AuthorizationHeader, StringComparison.OrdinalIgnoreCase) ? "***" : requestHeader.Value);
               webClient.Headers.Add(requestHeader.Name, requestHeader.Value);
            }
        }
    }
}
