/*
 * Sends GET, POST, PUT and download requests through an injected HTTP client, each bounded by its
 * own timeout. Every call creates a timeout source, set to the given timeout or the configured
 * default, and links it with the caller's token so either one can cancel the request. When a
 * cancellation surfaces, the timeout source decides the outcome: if it fired, an
 * HttpTimeoutException naming the URL replaces the cancellation, and otherwise the cancellation is
 * rethrown. WebExceptions from GET and uploads are parsed and converted by the handler, while
 * download errors other than cancellation reach the caller unchanged.
 */
namespace Telvonex.Web.Net
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Web.WebService.ExceptionHandling;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;


    /// <summary>
    /// Async methods transmitting data to various REST service URLs and returning
    /// the JSON-contents obtained in the process.
    /// </summary>
    internal class WebTaskClient : IWebTaskClient
    {
        private readonly IHttpTaskClient httpClient;
        private readonly IWebExceptionParser webExceptionParser;


        public WebTaskClient(IHttpTaskClient httpClient, IWebExceptionParser webExceptionParser)
        {
            this.httpClient = httpClient;
            this.webExceptionParser = webExceptionParser;
        }


        /// <summary>
        /// Sends the request's content with POST and returns the response body as a string.
        /// requestData must not be null, and a null httpTimeout means the configured timeout is
        /// used.
        /// </summary>
        public async Task<string> PostStringAsync(
            RequestData requestData,
            CancellationToken ct,
            TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(requestData, nameof(requestData));
            return await UploadDataAsync(
                    requestData,
                    HttpMethod.Post,
                    ct,
                    httpTimeout)
                .ConfigureAwait(false);
        }


        /// <summary>
        /// Identical to PostStringAsync except that the content is sent with PUT.
        /// </summary>
        public async Task<string> PutAsync(
            RequestData requestData,
            CancellationToken ct,
            TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(requestData, nameof(requestData));
            return await UploadDataAsync(
                    requestData,
                    HttpMethod.Put,
                    ct,
                    httpTimeout)
                .ConfigureAwait(false);
        }


        /// <summary>
        /// Fetches the response body of url as a string, sending the given headers; url and headers
        /// must both be non-null.
        /// </summary>
        public async Task<string> GetAsync(
            Uri url,
            IEnumerable<RequestHeader> headers,
            CancellationToken ct,
            TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(url, nameof(url));
            Parameter.RequiresNotNull(headers, nameof(headers));
            // The using blocks dispose both sources however the request ends, which also stops the
            // pending timeout timer.
            using (var httpTimeoutSource = CreateHttpTimeoutCancellationSource(httpTimeout))
            using (var linkedSource = CreateLinkedTokenSource(httpTimeoutSource.Token,
                ct))
            {
                try
                {
                    Log.Debug("GET {0}", url);
                    return await httpClient.GetStringAsync(url, headers, linkedSource.Token)
                        .ConfigureAwait(false);
                }
                catch (WebException ex)
                {
                    var webExceptionData = webExceptionParser.ParseWebException(url, ex);
                    // Handle builds the exception from the parsed data and the original
                    // WebException, and that exception is thrown from here.
                    throw WebExceptionHandler.Handle(webExceptionData, ex);
                }
                catch (OperationCanceledException)
                {
                    // The linked token is cancelled both on timeout and on user cancellation, so
                    // only the timeout source can tell them apart. If both fired, the timeout
                    // wins.
                    ThrowIfHttpTimeout(url, httpTimeoutSource);
                    throw; // not a HTTP-timeout --> user canceled
                }
            }
        }


        public async Task DownloadDataAsync(
            Stream destinationStream,
            Uri downloadUrl,
            string userAgent,
            string authorizationHeader,
            Action<DownloadTaskProgress> downloadTaskProgressAction,
            CancellationToken ct,
            TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(downloadUrl, nameof(downloadUrl));

            // An empty or whitespace-only user agent falls back to the default user agent.
            if (string.IsNullOrWhiteSpace(userAgent))
                userAgent = UserAgentConfiguration.DefaultUserAgent;

            using (var httpTimeoutSource = CreateHttpTimeoutCancellationSource(httpTimeout))
            using (var linkedSource = CreateLinkedTokenSource(httpTimeoutSource.Token,
                       ct))
            {
                try
                {
                    Log.Debug("DOWNLOAD {0}", downloadUrl);
                    await
                        httpClient.DownloadDataAsync(
                                destinationStream,
                                downloadUrl,
                                userAgent,
                                authorizationHeader,
                                downloadTaskProgressAction,
                                linkedSource.Token)
                            .ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    ThrowIfHttpTimeout(downloadUrl, httpTimeoutSource);
                    throw; // not a HTTP-timeout --> user canceled
                }
            }
        }


        /// <summary>
        /// Shared by POST and PUT. It logs the method, URL and content, then uploads under the
        /// linked token with the same error mapping as GetAsync.
        /// </summary>
        private async Task<string> UploadDataAsync(
            RequestData requestData,
            HttpMethod httpMethod,
            CancellationToken ct,
            TimeSpan? httpTimeout)
        {
            using (var httpTimeoutSource = CreateHttpTimeoutCancellationSource(httpTimeout))
            using (var linkedSource = CreateLinkedTokenSource(httpTimeoutSource.Token, ct))
            {
                try
                {
                    Log.Debug(
                        "{0} {1}, content: {2}",
                        httpMethod.ToString().ToUpperInvariant(),
                        requestData.RequestUrl,
                        requestData.Content);

                    return await httpClient.UploadStringAsync(
                            requestData,
                            httpMethod,
                            linkedSource.Token)
                        .ConfigureAwait(false);
                }
                catch (WebException ex)
                {
                    var webExceptionData = webExceptionParser.ParseWebException(requestData.RequestUrl, ex);
                    throw WebExceptionHandler.Handle(webExceptionData, ex);
                }
                catch (OperationCanceledException)
                {
                    ThrowIfHttpTimeout(requestData.RequestUrl, httpTimeoutSource);
                    throw; // not a HTTP-timeout --> user canceled
                }
            }
        }


        /// <summary>
        /// Returns a source whose timer cancels it after httpTimeout, or after
        /// HttpTimeoutConfiguration.HttpTimeout when that is null. The caller owns the source and
        /// must dispose it.
        /// </summary>
        private static CancellationTokenSource CreateHttpTimeoutCancellationSource(TimeSpan? httpTimeout)
        {
            CancellationTokenSource timeOutSource = null;
            try
            {
                timeOutSource = new CancellationTokenSource();
                timeOutSource.CancelAfter(httpTimeout ?? HttpTimeoutConfiguration.HttpTimeout);
                var result = timeOutSource;
                // Clearing the local hands ownership to the caller, so the finally block disposes
                // the source only when CancelAfter throws. For example, CancelAfter throws for a
                // negative timeout other than minus one millisecond.
                timeOutSource = null; // avoids dispose!
                return result;
            }
            finally
            {
                if (timeOutSource != null)
                    timeOutSource.Dispose();
            }
        }


        /// <summary>
        /// The returned source is cancelled as soon as either token is cancelled, so the request
        /// stops on whichever comes first.
        /// </summary>
        private static CancellationTokenSource CreateLinkedTokenSource(
            CancellationToken cancellationToken,
            CancellationToken timeoutSource)
        {
            return CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutSource);
        }


        /// <summary>
        /// Converts a cancellation into an HttpTimeoutException carrying the URL when the timeout
        /// has fired. Otherwise it returns, and the caller rethrows the original cancellation.
        /// </summary>
        private static void ThrowIfHttpTimeout(Uri uri, CancellationTokenSource timeoutSource)
        {
            if (timeoutSource.IsCancellationRequested)
                throw new HttpTimeoutException("Timeout when connecting to: " + uri, null);
        }
    }
}
