/*
 * Runs GET, POST, PUT and download requests through the HTTP task client, each under its own
 * timeout joined with the caller's cancellation token. When a request stops, the catch blocks
 * decide whether the caller cancelled it, which raises OperationCanceledException, or the timeout
 * fired, which raises HttpTimeoutException. Other WebExceptions from GET, POST and PUT are parsed
 * and turned into exceptions by WebExceptionHandler, while download errors are rethrown as they
 * are. Request bodies are logged at debug level with Password properties masked.
 */
using Telvonex.Web.WebService.ExceptionHandling;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Text;

namespace Telvonex.Web.Net.Private
{
    internal class WebTaskClient : IWebTaskClient
    {
        private readonly IHttpTaskClient httpClient;
        private readonly IWebExceptionParser webExceptionParser;
        private readonly IWebUserAgentConfiguration webUserAgentConfiguration;

        public WebTaskClient(IHttpTaskClient httpClient,
                             IWebExceptionParser webExceptionParser,
                             IWebUserAgentConfiguration webUserAgentConfiguration)
        {
            this.httpClient = httpClient;
            this.webExceptionParser = webExceptionParser;
            this.webUserAgentConfiguration = webUserAgentConfiguration;
        }

        /// <summary>
        /// Shares UploadDataAsync with PutAsync; only this path forwards an encoding, while PUT
        /// leaves it null.
        /// </summary>
        public async Task<string> PostStringAsync(RequestData requestData,
                                                  CancellationToken ct,
                                                  TimeSpan? httpTimeout,
                                                  Encoding encoding)
        {
            Parameter.RequiresNotNull(requestData, nameof(requestData));

            return await UploadDataAsync(requestData, HttpMethod.Post, ct, httpTimeout, encoding);
        }

        public async Task<string> PutAsync(RequestData requestData, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(requestData, nameof(requestData));

            return await UploadDataAsync(requestData, HttpMethod.Put, ct, httpTimeout);
        }

        public async Task<string> GetAsync(Uri url, IEnumerable<RequestHeader> headers, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(url, nameof(url));
            Parameter.RequiresNotNull(headers, nameof(headers));

            // The timeout source is kept apart from the linked one so the catch blocks can tell a
            // timeout from a caller cancellation; both are disposed when the request ends.
            using (var timeoutSource = CreateHttpTimeoutCancellationSource(httpTimeout))
            using (var linkedSource = CreateLinkedTokenSource(timeoutSource.Token, ct))
            {
                try
                {
                    Log.Debug("GET {0}", url);
                    var response = await httpClient.GetStringAsync(url, headers, linkedSource.Token).ConfigureAwait(false);
                    return response;
                }
                catch (WebException e)
                {
                    // Raises a cancellation or timeout exception only for RequestCanceled; any
                    // other status falls through to be parsed and converted.
                    RethrowWrappedIfCanceled(url, timeoutSource, ct, e);
                    throw WebExceptionHandler.Handle(webExceptionParser.ParseWebException(url, e), e);
                }
                catch (OperationCanceledException)
                {
                    // If both the timeout and the caller have cancelled, this reports a timeout,
                    // whereas for a cancelled WebException the caller's cancellation is reported
                    // first.
                    ThrowIfHttpTimeout(url, timeoutSource);
                    throw;
                }
            }
        }

        public async Task DownloadDataAsync(System.IO.Stream destinationStream,
                                            Uri downloadUrl,
                                            string userAgent,
                                            string authorizationHeader,
                                            Action<DownloadTaskProgress> downloadTaskProgressAction,
                                            CancellationToken ct,
                                            TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(downloadUrl, "uri");

            // A null, empty or whitespace agent is replaced by the configured one.
            if (string.IsNullOrWhiteSpace(userAgent))
            {
                userAgent = webUserAgentConfiguration.GetUserAgent();
            }

            using (var timeoutSource = CreateHttpTimeoutCancellationSource(httpTimeout))
            using (var linkedSource = CreateLinkedTokenSource(timeoutSource.Token, ct))
            {
                try
                {
                    Log.Debug("DOWNLOAD {0}", downloadUrl);
                    await httpClient.DownloadDataAsync(destinationStream,
                                                       downloadUrl,
                                                       userAgent,
                                                       authorizationHeader,
                                                       downloadTaskProgressAction,
                                                       linkedSource.Token).ConfigureAwait(false);
                }
                catch (WebException e)
                {
                    RethrowWrappedIfCanceled(downloadUrl, timeoutSource, ct, e);
                    // Unlike GET and upload, a download's WebException is not parsed; it is
                    // rethrown unchanged unless it was a cancellation.
                    throw;
                }
                catch (OperationCanceledException)
                {
                    ThrowIfHttpTimeout(downloadUrl, timeoutSource);
                    throw;
                }
            }
        }

        private async Task<string> UploadDataAsync(
            RequestData requestData,
            HttpMethod httpMethod,
            CancellationToken ct,
            TimeSpan? httpTimeout,
            Encoding encoding = null)
        {
            using (var timeoutSource = CreateHttpTimeoutCancellationSource(httpTimeout))
            using (var linkedSource = CreateLinkedTokenSource(timeoutSource.Token, ct))
            {
                try
                {
                    // The masked copy is used only for the log line; the content sent to the
                    // server is unchanged.
                    var hiddenCredentialsContent = HideCredentialsFromContent(requestData.Content);
                    Log.Debug("{0} {1}, content: {2}", httpMethod.ToString().ToUpperInvariant(), requestData.RequestUrl, hiddenCredentialsContent);
                    var resultString = await httpClient.UploadStringAsync(requestData,
                                                                          httpMethod,
                                                                          linkedSource.Token,
                                                                          encoding).ConfigureAwait(false);                    return resultString;
                }
                catch (WebException e)
                {
                    RethrowWrappedIfCanceled(requestData.RequestUrl, timeoutSource, ct, e);
                    throw WebExceptionHandler.Handle(webExceptionParser.ParseWebException(requestData.RequestUrl, e), e);
                }
                catch (OperationCanceledException)
                {
                    ThrowIfHttpTimeout(requestData.RequestUrl, timeoutSource);
                    throw;
                }
            }
        }

        /// <summary>
        /// Example: {"User":"a","Password":"x"} loses its outer braces and splits on commas into
        /// "User":"a" and "Password":"x". The second piece is replaced, giving "User":"a",
        /// "Password: *******". The split is plain text, so a comma inside a value splits that
        /// value, and a piece with whitespace before its name is not matched.
        /// </summary>
        private static string HideCredentialsFromContent(string requestDataContent)
        {
            if (string.IsNullOrEmpty(requestDataContent))
            {
                return requestDataContent;
            }

            var properties = requestDataContent.Trim('{', '}').Split(',');
            for (int i = 0; i < properties.Length; i++)
            {
                // not using indexOf -'Password', because hiding 'OldPassword', 'NewPassword', 'ConfirmedNewPassword' when they'll be available also
                if (properties[i].StartsWith("\"Password", StringComparison.Ordinal))
                {
                    properties[i] = "\"Password: *******\"";
                }
            }

            return string.Join(", ", properties);
        }

        /// <summary>
        /// The returned source is owned by the caller. The local is set to null after CancelAfter
        /// succeeds, so the finally block disposes it only when CancelAfter throws, as it does for
        /// a negative timeout other than infinite. A null timeout uses
        /// HttpTimeoutConfiguration.HttpTimeout.
        /// </summary>
        private static CancellationTokenSource CreateHttpTimeoutCancellationSource(TimeSpan? httpTimeout)
        {
            CancellationTokenSource httpTimeoutCancellationSource = null;
            try
            {
                httpTimeoutCancellationSource = new CancellationTokenSource();
                httpTimeoutCancellationSource.CancelAfter(httpTimeout ?? HttpTimeoutConfiguration.HttpTimeout);
                var returnValue = httpTimeoutCancellationSource;
                httpTimeoutCancellationSource = null;
                return returnValue;
            }
            finally
            {
                httpTimeoutCancellationSource?.Dispose();
            }
        }

        /// <summary>
        /// The linked token is cancelled when either input is; the order the two tokens are passed
        /// in does not change the result.
        /// </summary>
        private static CancellationTokenSource CreateLinkedTokenSource(CancellationToken cancellationToken, CancellationToken timeoutSource)
        {
            return CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutSource);
        }

        /// <summary>
        /// Caller cancellation is checked first, so it wins when both sources are cancelled; if
        /// neither is, the method returns and the caller's own handling continues.
        /// </summary>
        private static void RethrowWrappedIfCanceled(Uri uri, CancellationTokenSource timeoutSource, CancellationToken userCancellationToken, WebException e)
        {
            if (e.Status == WebExceptionStatus.RequestCanceled)
            {
                if (userCancellationToken.IsCancellationRequested)
                {
                    throw new OperationCanceledException("Request canceled by caller: " + uri, e, userCancellationToken);
                }

                if (timeoutSource.IsCancellationRequested)
                {
                    throw new HttpTimeoutException("Timeout when connecting to: " + uri, e);
                }
            }
        }

        /// <summary>
        /// Throws with no inner exception, so the original OperationCanceledException is not kept;
        /// when the timeout has not fired it returns and the caller rethrows the original.
        /// </summary>
        private static void ThrowIfHttpTimeout(Uri uri, CancellationTokenSource timeoutSource)
        {
            if (timeoutSource.IsCancellationRequested)
            {
                throw new HttpTimeoutException("Timeout when connecting to: " + uri, null);
            }
        }
    }
}
