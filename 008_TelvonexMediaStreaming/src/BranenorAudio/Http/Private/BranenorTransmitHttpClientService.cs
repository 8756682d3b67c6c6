/*
 * Opens an HTTP connection for sending audio and hands back a write-only channel over it.
 * GetTransmitWriteChannelAsync builds a request through the connection request service, opens a
 * TCP or TLS channel through the data channel service, writes the request headers and body, then
 * waits a bounded time for the first response. A 100 or 200 reply, or no reply in time, returns
 * the channel; a 401 stores the server's challenges and retries once with fresh authorization; any
 * other code disposes the channel and throws. After the first response, a background loop keeps
 * reading responses and reports any unexpected status into the returned channel, so the next write
 * fails.
 */
namespace Telvonex.MediaStreaming.BranenorAudio.Http.Private
{
    #region --- Include ---

    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.MediaStreaming.DataStreaming;
    using Telvonex.MediaStreaming.MediaExceptions;
    using Telvonex.MediaStreaming.Protocols.Http;
    using Telvonex.MediaStreaming.Protocols.HttpAuthentication;

    #endregion

    internal class BranenorTransmitHttpClientService : IBranenorTransmitHttpClientService
    {
        #region --- Fields ---

        /// <summary>
        /// Receives the challenges parsed from a 401 reply, which the retried request's
        /// Authorization header is built from.
        /// </summary>
        private readonly IAuthenticationService authenticationService;
        private readonly IHttpResponseReader httpResponseReader;
        private readonly IConnectionRequestService connectionRequestService;
        private readonly IDataChannelService dataChannelService;

        #endregion

        #region --- Interface Methods ---

        public BranenorTransmitHttpClientService(
            IAuthenticationService authenticationService,
            IHttpResponseReader httpResponseReader,
            IConnectionRequestService connectionRequestService,
            IDataChannelService dataChannelService)
        {
            this.authenticationService = authenticationService;
            this.httpResponseReader = httpResponseReader;
            this.connectionRequestService = connectionRequestService;
            this.dataChannelService = dataChannelService;
        }

        /// <summary>
        /// Starts with hasFreshAuthorization false, so one 401 can be answered with a single
        /// authenticated retry.
        /// </summary>
        public async Task<IWriteChannel> GetTransmitWriteChannelAsync(
            ConnectionBehavior connectionBehavior,
            CancellationToken ct)
        {
            HttpConnectionParameters httpConnectionParameters = connectionBehavior.GetConnectionParameters();
            Log.Info($"Connecting to {httpConnectionParameters.Uri}");
            return await GetTransmitWriteChannelInternalAsync(httpConnectionParameters, connectionBehavior.ResponseTimeout, false, ct);
        }

        /// <summary>
        /// Returns the first response if it arrives within timeout, otherwise null. The read is
        /// started with CancellationToken.None so it can outlive the timeout and carry on as the
        /// background reader. ct only cancels the delay, and a cancelled delay also wins WhenAny,
        /// giving a null result rather than an exception.
        /// </summary>
        internal async Task<HttpResponse> ReadContinuousHttpResponseWithTimeoutAsync(IReadChannel readChannel, TimeSpan timeout, Action<NetworkMediaException> setError, CancellationToken ct)
        {
            Task<HttpResponse> readResponseTask = httpResponseReader.ReadResponseAsync(readChannel, CancellationToken.None);
            Task completedTask = await Task.WhenAny(readResponseTask, Task.Delay(timeout, ct));

            HttpResponse response = null;
            if (completedTask == readResponseTask)
            {
                response = await readResponseTask;
                // Further responses are read in the background without awaiting, so the caller
                // gets the channel at once.
                ContinuousReadHttpResponseAsync(readChannel, setError).CrashOnFaulted();
            }
            else
            {
                // On timeout the pending first read is still awaited in the background so its
                // exception is observed. The same continuous reading then starts, so a late error
                // reply still reaches setError.
                async Task ObserveResponseAsync()
                {
                    try
                    {
                        await readResponseTask;
                    }
                    catch (ObjectDisposedException)
                    {
                        // readChannel has been disposed so every
                        // other channel created from it will also
                        // be disposed. No need to log
                    }
                    catch (Exception ex) when (ex.IsNotFatal())
                    {
                        Log.Debug($"Failed to read HTTP response after timing out: {ex}");
                    }

                    await ContinuousReadHttpResponseAsync(readChannel, setError);
                }
                ObserveResponseAsync().CrashOnFaulted();
                Log.Debug("Timeout when waiting for response");
            }

            return response;
        }
        #endregion

        #region --- Internal Methods ---

        /// <summary>
        /// hasFreshAuthorization marks the retry after a 401, and a second 401 then throws instead
        /// of looping. The channel is wrapped before the request is written so that the background
        /// reader can report errors into it through SetException.
        /// </summary>
        private async Task<IWriteChannel> GetTransmitWriteChannelInternalAsync(HttpConnectionParameters httpConnectionParameters, TimeSpan responseTimeout, bool hasFreshAuthorization, CancellationToken ct)
        {
            HttpConnectionRequest httpConnectionRequest = connectionRequestService.CreateConnectionRequest(httpConnectionParameters);

            IExtendedDataChannel dataChannel = await GetDataChannelAsync(httpConnectionRequest, ct);
            var result = new HttpContinuousWriteChannel(dataChannel);
            HttpResponse httpResponse;
            try
            {
                httpResponse = await WriteHttpRequestWithTimeoutAsync(dataChannel, httpConnectionRequest.HttpRequest, responseTimeout, result.SetException, ct);
            }
            catch
            {
                dataChannel.Dispose();
                throw;
            }

            // A null response means no reply arrived within responseTimeout, or ct was cancelled.
            // The channel is then returned and treated as usable.
            if (httpResponse == null)
            {
                // Timeout
                return result;
            }

            switch (httpResponse.StatusCode)
            {
                case 100:
                case 200:
                    Log.Debug($"HTTP response: {httpResponse.StatusCode}");
                    return result;

                // On 401 the channel is closed first. If this was already the authorized retry, or
                // no complete credentials exist, UnauthorizedAccessMediaException is thrown.
                // Otherwise the WWW-Authenticate challenges are stored and the request is rebuilt
                // on a new connection.
                case 401:
                    dataChannel.Dispose();
                    ThrowIfUnauthorized(httpConnectionRequest, hasFreshAuthorization);
                    ThrowIfCredentialsNotAvailable(httpConnectionRequest);
                    SetUpChallenges(httpConnectionRequest.ResourceHost,
                        httpConnectionRequest.AuthenticationParameters.Credentials.UserName, httpResponse.WwwAuthenticate,
                        httpConnectionRequest.UseCarelessMode);
                    // The rebuild calls CreateConnectionRequest again, which asks an
                    // authentication service for an Authorization header when credentials are
                    // present.
                    return await GetTransmitWriteChannelInternalAsync(httpConnectionParameters, responseTimeout, true, ct);

                default:
                    dataChannel.Dispose();
                    Log.Warn($"Failed to start audio transmission due to unexpected status code: {httpResponse}");
                    throw CreateUnexpectedResponseCodeException(httpResponse.StatusCode, httpConnectionRequest.HttpRequest.Uri);
            }
        }

        /// <summary>
        /// The connection is opened with an infinite keep-connection timeout. A
        /// NetworkMediaException from opening it is rethrown as HttpMediaException naming the
        /// method and URI.
        /// </summary>
        private async Task<IExtendedDataChannel> GetDataChannelAsync(
            HttpConnectionRequest request,
            CancellationToken ct)
        {
            try
            {
                return await dataChannelService.GetDataChannelAsync(
                    request.ConnectionAddress,
                    request.InterfaceId,
                    request.AuthenticationParameters.RemoteCertificateValidationCallback,
                    Timeout.InfiniteTimeSpan,
                    ct);
            }
            catch (NetworkMediaException ex)
            {
                HttpRequest httpRequest = request.HttpRequest;
                string method = HttpMethodConverter.ToText(httpRequest.Method);
                throw new HttpMediaException(
                    $"Could not set up HTTP {method} channel {httpRequest.Uri}.",
                    ex);
            }
        }

        /// <summary>
        /// A missing or empty header is an error, because without challenges the retry could not
        /// authenticate. Parsing uses the request's careless mode, and parse or storage failures
        /// are rewrapped as AuthenticationMediaException.
        /// </summary>
        private void SetUpChallenges(ResourceHost resourceHost, string userName, string wwwAuthenticate, bool useCarelessMode)
        {
            if (string.IsNullOrEmpty(wwwAuthenticate))
            {
                throw new HttpMediaException("Missing WWW-Authenticate header in HTTP response.");
            }

            try
            {
                var header = WwwAuthenticateHeader.Parse(wwwAuthenticate, useCarelessMode);
                authenticationService.SetChallenges(resourceHost, userName, header.Challenges);
            }
            catch (AuthenticationMediaException ex)
            {
                throw new AuthenticationMediaException("Failed to set challenges " + ToString() + ".", ex);
            }
        }

        /// <summary>
        /// Failures from sending the request or reading the first reply are rewrapped in the same
        /// exception type, now naming the method and URI, with the original kept as the inner
        /// exception.
        /// </summary>
        private async Task<HttpResponse> WriteHttpRequestWithTimeoutAsync(IDataChannel dataChannel, HttpRequest httpRequest, TimeSpan responseTimeout, Action<NetworkMediaException> setError, CancellationToken ct)
        {
            try
            {
                await WriteHttpRequestAsync(dataChannel, httpRequest, ct);
                return await ReadContinuousHttpResponseWithTimeoutAsync(dataChannel, responseTimeout, setError, ct);
            }
            catch (NetworkMediaException ex)
            {
                string method = HttpMethodConverter.ToText(httpRequest.Method);
                throw new NetworkMediaException(
                    $"Could not set up HTTP {method} channel {httpRequest.Uri}.",
                    ex);
            }
            catch (HttpMediaException ex)
            {
                string method = HttpMethodConverter.ToText(httpRequest.Method);
                throw new HttpMediaException(
                    $"Could not set up HTTP {method} channel {httpRequest.Uri}.",
                    ex);
            }
        }

        /// <summary>
        /// Reads responses until the channel is disposed, the stream ends or another non-fatal
        /// error occurs; only that last case is logged as a warning. An unexpected status does not
        /// end the loop, it only reports the error.
        /// </summary>
        private async Task ContinuousReadHttpResponseAsync(IReadChannel readChannel, Action<NetworkMediaException> setError)
        {
            Log.Debug("Reading HTTP responses until end of stream");
            while (true)
            {
                try
                {
                    await WaitForHttpResponseAsync(readChannel, setError, CancellationToken.None);
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (EndOfStreamException)
                {
                    break;
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Failed to read HTTP response: {ex}");
                    break;
                }
            }
        }

        private async Task WaitForHttpResponseAsync(IReadChannel readChannel,
            Action<NetworkMediaException> setError, CancellationToken ct)
        {
            // A 100 or 200 is accepted silently. Any other code, for example 500, goes to
            // setError, which makes the next write to the returned channel throw.
            HttpResponse httpResponse = await httpResponseReader.ReadResponseAsync(readChannel, ct);
            switch (httpResponse.StatusCode)
            {
                case 100:
                case 200:
                    break;

                default:
                    Log.Warn($"Cancelling audio transmission due to unexpected status code while posting data: {httpResponse}");
                    setError(new NetworkMediaException($"Unexpected response received: {httpResponse}"));
                    break;
            }
        }

        /// <summary>
        /// The header block is written first and the body only when it has at least one byte, so a
        /// null or empty body sends headers alone.
        /// </summary>
        private static async Task WriteHttpRequestAsync(IWriteChannel dataChannel, HttpRequest httpRequest, CancellationToken ct)
        {
            Log.Trace(() => "Sending:" + Environment.NewLine + httpRequest.GetMessageHeaderText());
            await dataChannel.WriteAsync(httpRequest.GetMessageHeaderBytes(), ct);
            if (httpRequest.Body != null && httpRequest.Body.Any())
            {
                await dataChannel.WriteAsync(httpRequest.Body, ct);
            }
        }

        /// <summary>
        /// Only the retry after a 401 throws here; the first 401 passes on to the credential check
        /// and challenge setup.
        /// </summary>
        private static void ThrowIfUnauthorized(HttpConnectionRequest request, bool hasFreshAuthorization)
        {
            if (hasFreshAuthorization)
            {
                throw CreateUnauthorizedMediaAccessException(request.HttpRequest.Uri);
            }
        }

        private static void ThrowIfCredentialsNotAvailable(HttpConnectionRequest httpConnectionRequest)
        {
            if (IsCredentialsNullOrEmpty(httpConnectionRequest.AuthenticationParameters.Credentials))
            {
                throw CreateUnauthorizedMediaAccessException(httpConnectionRequest.HttpRequest.Uri);
            }
        }

        private static UnauthorizedAccessMediaException CreateUnauthorizedMediaAccessException(Uri url)
        {
            return
                    new UnauthorizedAccessMediaException(string.Format(CultureInfo.InvariantCulture,
                            "Could not connect to {0} because of invalid credentials.",
                            url));
        }

        /// <summary>
        /// Credentials count as missing when the object is null or either the user name or the
        /// password is null or empty; user "u" with password "" is missing. This is the exact
        /// inverse of ContainsCredentials in the connection request service.
        /// </summary>
        private static bool IsCredentialsNullOrEmpty(NetworkCredential credentials)
        {
            return (credentials == null ||
                   string.IsNullOrEmpty(credentials.UserName) ||
                   string.IsNullOrEmpty(credentials.Password));
        }

        private static GeneralMediaException CreateUnexpectedResponseCodeException(int responseCode, Uri url)
        {
            return new GeneralMediaException($"Unexpected HTTP response code {responseCode} received from {url}");
        }
        #endregion
    }
}
