/*
 * Opens an HTTP connection to an M-JPEG source and exposes the response body as a pull-based byte
 * source. Start builds an HttpClient, with an optional proxy, Basic-or-Digest credentials, custom
 * certificate validation and, for link-local hosts, a socket bound to a resolved local source
 * address. It then issues a GET that returns once the headers arrive and stores the response
 * stream. Read pulls bytes from that stream until end of stream, an error or a stop request.
 * EndStreaming and AbortStreaming may run on another thread; they share syncRoot with Start and
 * Read, cancel abortCts and close the stream and client, so a pending connect or read ends quietly
 * as end of stream instead of raising an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.MediaStreaming.MediaExceptions;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.HttpMjpegClient
{
    public class MjpegCameraConnector : IByteReadFilter
    {
        /// <summary>
        /// Number of Bind attempts on a fresh socket before the connect callback gives up with
        /// ContactMediaException.
        /// </summary>
        private const int MaxBindingRetries = 3;
        private readonly Uri url;
        private readonly NetworkCredential credentials;
        private readonly string userAgentName;
        private readonly bool allowBasicAuthentication;
        private readonly string interfaceId;
        private readonly ISourceAddressResolver sourceAddressResolver;
        private readonly string proxyAddress;
        private readonly RemoteCertificateValidationCallback remoteCertificateValidationCallback;
        private readonly ILog log = Log.Create();
        /// <summary>
        /// Guards state, abortCts, isEndStreamingRequested, httpClient and mediaStream between the
        /// streaming thread and whichever thread calls EndStreaming or AbortStreaming.
        /// </summary>
        private readonly object syncRoot = new object();
        /// <summary>
        /// Bounds all of Start, meaning client creation plus waiting for response headers, through
        /// a timeout token linked with abortCts.
        /// </summary>
        private TimeSpan connectTimeout;
        /// <summary>
        /// Becomes HttpClient.Timeout on the client built in CreateHttpClientAsync.
        /// </summary>
        private TimeSpan keepConnectionTimeout;
        private ServerConnectorState state;
        /// <summary>
        /// Set to null once Disconnect has cancelled and disposed it, so null doubles as the marker
        /// that a stop happened; Start recreates it only while state is Stopped.
        /// </summary>
        private CancellationTokenSource abortCts = new CancellationTokenSource();
        /// <summary>
        /// Set by EndStreaming and cleared on each Start; while it is set, Read reports end of
        /// stream instead of reading.
        /// </summary>
        private bool isEndStreamingRequested;
        private HttpClient httpClient;
        private Stream mediaStream;

        /// <summary>
        /// <see cref="MjpegCameraConnector"/> used when connecting to a SourceAddress specific on a
        /// specific network interface. Should be constructed through <see cref="FilterExtensions"/>
        /// </summary>
        public MjpegCameraConnector(Uri url, NetworkCredential credentials, string interfaceId = null)
            : this(url, credentials, TimeSpan.FromSeconds(15), TimeSpan.FromSeconds(30),
                "MjpegCameraConnector", interfaceId) { }

        /// <summary>
        /// <see cref="MjpegCameraConnector"/> used when connecting to a SourceAddress specific on a
        /// specific network interface. Should be constructed through <see cref="FilterExtensions"/>
        /// </summary>
        public MjpegCameraConnector(Uri url, NetworkCredential credentials, TimeSpan connectTimeout,
                                    TimeSpan keepConnectionTimeout, string userAgentName,
                                    string interfaceId = null)
        : this(new MjpegCameraConnectorParameters(
            url,
            credentials,
            connectTimeout,
            keepConnectionTimeout,
            userAgentName,
            interfaceId: interfaceId))
        {
        }

        /// <summary>
        /// The two shorter constructors land here; the first uses a 15 s connect timeout, a 30 s
        /// keep-connection timeout and the user agent name MjpegCameraConnector. Nothing touches
        /// the network until Start, and the connector begins in the Stopped state.
        /// </summary>
        public MjpegCameraConnector(MjpegCameraConnectorParameters parameters)
        {
            log.Debug("Constructing");

            sourceAddressResolver = TypeResolver.Resolve<ISourceAddressResolver>();

            url = parameters.Url;
            credentials = parameters.Credentials;
            connectTimeout = parameters.ConnectTimeout;
            keepConnectionTimeout = parameters.KeepConnectionTimeout;
            userAgentName = parameters.UserAgentName;
            allowBasicAuthentication = parameters.AllowBasicAuthentication;
            proxyAddress = parameters.ProxyAddress;
            remoteCertificateValidationCallback = parameters.RemoteCertificateValidationCallback;
            interfaceId = parameters.InterfaceId;
            state = ServerConnectorState.Stopped;
        }

        /// <summary>
        /// Read under the lock because Start, Read and the stop methods change state from different
        /// threads.
        /// </summary>
        public ServerConnectorState ExecutionState
        {
            get
            {
                lock (syncRoot)
                {
                    return state;
                }
            }
        }

        /// <summary>
        /// Blocks the caller until response headers arrive. A restart after a stop works because
        /// abortCts, nulled by Disconnect, is recreated here while state is Stopped.
        /// </summary>
        public void Start()
        {
            log.Debug("Start");

            Stream stream;
            lock (syncRoot)
            {
                if (state == ServerConnectorState.Stopped && abortCts == null)
                {
                    abortCts = new CancellationTokenSource();
                }
            }

            try
            {
                // The linked token fires on whichever comes first, connectTimeout elapsing or a
                // stop cancelling abortCts; e.g. with the default 15 s, a host that never sends
                // headers is cancelled after 15 s and surfaces as ContactMediaException.
                using (var ctsTimeout = new CancellationTokenSource(connectTimeout))
                using (var ctsLinked = CancellationTokenSource.CreateLinkedTokenSource(abortCts.Token, ctsTimeout.Token))
                {
                    lock (syncRoot)
                    {
                        // Checked under the lock so two concurrent Start calls cannot both create
                        // a client.
                        if (state != ServerConnectorState.Stopped)
                        {
                            throw new InvalidOperationException("Cannot start when state is " + state);
                        }

                        // Client creation, which may await the source address lookup, blocks
                        // inside the lock, so EndStreaming and AbortStreaming wait for it to
                        // finish.
                        httpClient = CreateHttpClientAsync(ctsLinked.Token).GetAwaiter().GetResult();
                        isEndStreamingRequested = false;
                    }

                    // Waiting for headers happens outside the lock so a concurrent stop can cancel
                    // the token and dispose the client to interrupt it.
                    stream = GetStreamAsync(httpClient, ctsLinked.Token).GetAwaiter().GetResult();
                }
            }
            catch (TaskCanceledException e)
            {
                log.Debug("Interrupting connection");
                // Cancellation caused by our own stop ends Start silently with state still
                // Stopped; anything else was a timeout, either connectTimeout or
                // HttpClient.Timeout.
                if (IsEndOrAbortRequested()) return;

                throw new ContactMediaException($"Could not connect to {url}. Operation cancelled.", e);
            }
            catch (ObjectDisposedException e)
            {
                // Disconnect disposing the client mid-request lands here; it is likewise silent
                // when a stop was requested.
                if (IsEndOrAbortRequested()) return;
                throw new GeneralMediaException($"Stream is disposed for {url}", e);
            }
            catch (MediaException)
            {
                throw;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                throw new GeneralMediaException($"Couldn't open HTTP stream from {url}.", e);
            }

            // State becomes Started only once a stream is stored; the early returns above leave it
            // Stopped, so a Read after an interrupted Start throws InvalidOperationException.
            lock (syncRoot)
            {
                mediaStream = stream;
                state = ServerConnectorState.Started;
            }
        }

        /// <summary>
        /// Graceful stop: sets the flag and tears down the connection but leaves state alone, so
        /// the next Read sees the flag, sets Stopped and returns 0.
        /// </summary>
        public void EndStreaming()
        {
            log.Info($"End streaming from {url}");

            lock (syncRoot)
            {
                isEndStreamingRequested = true;
                Disconnect();
            }
        }

        /// <summary>
        /// Unlike EndStreaming, this forces Stopped at once, so a later Read throws
        /// InvalidOperationException; a Read already blocked on the stream still returns 0, because
        /// abortCts is now null.
        /// </summary>
        public void AbortStreaming()
        {
            log.Info($"Abort streaming from {url}");

            lock (syncRoot)
            {
                Disconnect();
                state = ServerConnectorState.Stopped;
            }
        }

        /// <summary>
        /// Returns 0 both at the real end of the body and when a stop was requested before or
        /// during the read, so consumers treat any stop as a normal end.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            Parameter.RequiresNotNull(buffer);
            Parameter.Requires(offset >= 0);
            Parameter.Requires(offset <= buffer.Length);
            Parameter.Requires(count >= 0);
            Parameter.Requires(count <= buffer.Length);
            Parameter.Requires(offset + count <= buffer.Length);

            Stream localMediaStream;
            bool localIsEndStreamingRequested;
            bool localIsAbortRequested;

            // Snapshots the stream and stop flags under the lock, then reads without holding it,
            // so a stop can close the stream and unblock a pending Read.
            lock (syncRoot)
            {
                if (state != ServerConnectorState.Started)
                {
                    throw new InvalidOperationException("Cannot read data when state is " + state);
                }

                localMediaStream = mediaStream;
                localIsEndStreamingRequested = isEndStreamingRequested;
                localIsAbortRequested = abortCts == null || abortCts.IsCancellationRequested;
            }

            if (localIsEndStreamingRequested || localIsAbortRequested)
            {
                log.Debug("Interrupting read");
                // Reported as normal end of stream.
                lock (syncRoot)
                {
                    state = ServerConnectorState.Stopped;
                }
                return 0;
            }

            // Guards against a Started state with no stored stream.
            if (localMediaStream == null)
            {
                throw new GeneralMediaException($"Stream is not available for {url}");
            }

            int numBytesRead;
            try
            {
                numBytesRead = localMediaStream.Read(buffer, offset, count);
            }
            catch (Exception e) when (e is NullReferenceException || e is ObjectDisposedException || e is ArgumentOutOfRangeException || e.IsNotFatal())
            {
                // Flags are re-read because a stop may have arrived during the blocking read; if
                // so, whatever the closed stream threw is swallowed and 0 returned.
                lock (syncRoot)
                {
                    localIsEndStreamingRequested = isEndStreamingRequested;
                    localIsAbortRequested = abortCts == null || abortCts.IsCancellationRequested;
                }

                if (!localIsEndStreamingRequested && !localIsAbortRequested)
                {
                    // With no stop requested, network-level losses become ContactMediaException,
                    // while a disposed stream and every other failure become
                    // GeneralMediaException.
                    if (e is IOException || e is OperationCanceledException || e is NullReferenceException)
                    {
                        throw new ContactMediaException($"Lost contact to {url}", e);
                    }
                    else if (e is ObjectDisposedException)
                    {
                        throw new GeneralMediaException($"Stream is disposed for {url}", e);
                    }
                    else
                    {
                        throw new GeneralMediaException($"Lost contact to {url}", e);
                    }
                }

                log.Debug("Read interrupted");
                lock (syncRoot)
                {
                    state = ServerConnectorState.Stopped;
                }

                return 0;
            }

            // A zero-byte read marks the end of the response body; state goes to Stopped, so
            // further Reads throw.
            if (numBytesRead == 0)
            {
                log.Info("End of M-JPEG stream reached.");
                lock (syncRoot)
                {
                    state = ServerConnectorState.Stopped;
                }
            }

            return numBytesRead;
        }

        /// <summary>
        /// Reads at most 8192 bytes in one call and trims the array to what arrived; e.g. 3000
        /// bytes read gives a 3000-byte array, and an empty array means end or stop.
        /// </summary>
        public byte[] Read()
        {
            byte[] buffer = new byte[8192];
            int bytesRead = Read(buffer, 0, buffer.Length);
            Array.Resize(ref buffer, bytesRead);
            return buffer;
        }

        /// <summary>
        /// Credentials and the proxy address are left out, and null strings are reported as empty.
        /// </summary>
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(
                nameof(MjpegCameraConnector),
                GetHashCode(),
                new Dictionary<string, string>
                {
                    { "url", $"{url}" },
                    { "connectTimeout", $"{connectTimeout}" },
                    { "keepConnectionTimeout", $"{keepConnectionTimeout}" },
                    { "userAgentName", userAgentName ?? "" },
                    { "allowBasicAuthentication", $"{allowBasicAuthentication}" },
                    { "interfaceId", interfaceId ?? "" }
                });
        }

        /// <summary>
        /// ResponseHeadersRead makes GetAsync complete as soon as headers arrive instead of
        /// buffering a body that, for a continuous stream, would not end. Error statuses are turned
        /// into media exceptions before the body stream is opened.
        /// </summary>
        [ItemCanBeNull]
        private async Task<Stream> GetStreamAsync([NotNull] HttpClient client, CancellationToken ctx)
        {
            Parameter.RequiresNotNull(client);

            log.Info($"Connecting to {url}");
            try
            {
                log.Debug("Before requesting response");
                HttpResponseMessage response =
                    await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, ctx);
                ThrowOnStatusError(response);

                Stream stream = await response.Content.ReadAsStreamAsync(ctx);
                log.Debug("After receiving response");
                return stream;
            }
            catch (OperationCanceledException)
            {
                // Rethrown untouched so Start can tell a requested stop or timeout apart from
                // other failures.
                throw;
            }
            catch (HttpRequestException e)
            {
                // A socket error means the host could not be reached, giving
                // ContactMediaException; other request failures give GeneralMediaException.
                if (IsSocketException(e))
                {
                    throw new ContactMediaException($"Could not connect to {url}.", e);
                }

                throw new GeneralMediaException($"Could not connect to {url} because of an unexpected error.", e);
            }
            catch (MediaException)
            {
                throw;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                throw new GeneralMediaException($"Could not connect to {url} because of an unexpected error.", e);
            }
        }

        /// <summary>
        /// Any status outside 200-299 aborts the connect; e.g. 404 yields HttpMediaException
        /// carrying the reason phrase and NotFound, while 401 gets its own type.
        /// </summary>
        private void ThrowOnStatusError(HttpResponseMessage responseMessage)
        {
            if (responseMessage.IsSuccessStatusCode)
            {
                return; // No error. Return to continue.
            }

            if (responseMessage.StatusCode == HttpStatusCode.Unauthorized )
            {
                // Specific exception for invalid credentials.
                throw new UnauthorizedAccessMediaException($"Could not connect to {url} because of invalid credentials.");
            }

            throw new HttpMediaException($"Could not connect to {url} because of an HTTP error. {responseMessage.ReasonPhrase} (HTTP Status code: {responseMessage.StatusCode})");
        }

        /// <summary>
        /// Only the inner exception and its inner exception are inspected; a SocketException nested
        /// deeper yields false.
        /// </summary>
        private static bool IsSocketException(HttpRequestException e)
        {
            if (e.InnerException is SocketException)
            {
                return true;
            }

            if (e.InnerException?.InnerException is SocketException)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Link-local hosts skip the proxy and get a source endpoint on the local address resolved
        /// for interfaceId, with port 0 so the OS picks the port. For other hosts the configured
        /// proxy is used only if it parses; otherwise no proxy is set on the handler.
        /// </summary>
        private async Task<HttpClient> CreateHttpClientAsync(CancellationToken ctx)
        {
            log.Debug($"URL to create web request from: {url}");

            bool isLinkLocalAddress = sourceAddressResolver.IsLinkLocalAddress(url.Host);
            IWebProxy webProxy = null;
            if (!isLinkLocalAddress && ProxyAddressParser.TryParseProxyAddress(proxyAddress, out var parsedUri))
            {
                webProxy = new WebProxy(parsedUri);
                Log.Debug($"Overriding proxy on this call, using proxy address: {proxyAddress}");
            }

            IPEndPoint endPoint = null;

            if (isLinkLocalAddress)
            {
                var sourceAddress = await sourceAddressResolver.GetSourceAddressAsync(url.Host, interfaceId, ctx);
                endPoint = new IPEndPoint(sourceAddress, 0);
            }

            var client = new HttpClient(CreateHttpMessageHandler(GetCredentials(), endPoint, webProxy, remoteCertificateValidationCallback))
            {
                Timeout = keepConnectionTimeout
            };

            // ParseAdd throws on a value that is not a valid User-Agent header, so userAgentName
            // must be header-safe.
            client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgentName);
            return client;
        }

        /// <summary>
        /// With Basic allowed, the credentials go straight to the handler for whatever scheme the
        /// server asks for; otherwise a CredentialCache limits them to Digest for this URL.
        /// </summary>
        private ICredentials GetCredentials()
        {
            if (allowBasicAuthentication) return credentials;

            var creds = new CredentialCache();
            creds.Add(url, "DIGEST", credentials);
            return creds;
        }

        /// <summary>
        /// Caller must hold syncRoot. The token is cancelled first so awaits in Start see
        /// cancellation, then the stream and client are closed to break a blocking Read.
        /// </summary>
        private void Disconnect()
        {
            CancelIfNotAlreadyCancelled();

            mediaStream?.Close();
            httpClient?.Dispose();
        }

        /// <summary>
        /// Idempotent: the first call cancels and disposes, and later calls find null and return.
        /// </summary>
        private void CancelIfNotAlreadyCancelled()
        {
            if (abortCts == null)
            {
                // Already aborted.
                return;
            }

            // Cancel all operations that this instance controls.
            abortCts.Cancel();
            abortCts.Dispose();
            abortCts = null;
        }

        /// <summary>
        /// Lets the handlers in Start tell a self-caused cancellation or disposal apart from a real
        /// failure.
        /// </summary>
        private bool IsEndOrAbortRequested()
        {
            lock (syncRoot)
            {
                return isEndStreamingRequested || abortCts == null || abortCts.IsCancellationRequested;
            }
        }

        private static SocketsHttpHandler CreateHttpMessageHandler([NotNull] ICredentials credential,
                                                                   [CanBeNull] IPEndPoint sourceEndPoint,
                                                                   [CanBeNull] IWebProxy webProxy,
                                                                   [CanBeNull] RemoteCertificateValidationCallback remoteCertificateValidationCallback)
        {
            // MaxResponseDrainSize 0 means an unread response body is not drained for connection
            // reuse when the response is disposed.
            var httpMessageHandler = new SocketsHttpHandler
            {
                Credentials = credential,
                Proxy = webProxy,
                MaxResponseDrainSize = 0
            };

            // Without a callback, the handler's default certificate validation applies.
            if (remoteCertificateValidationCallback != null)
            {
                httpMessageHandler.SslOptions = new SslClientAuthenticationOptions
                {
                    RemoteCertificateValidationCallback = remoteCertificateValidationCallback
                };
            }

            if (sourceEndPoint != null)
            {
                // Replaces the default connect logic so the socket is bound to the chosen local
                // address before connecting, making traffic leave through the intended interface.
                httpMessageHandler.ConnectCallback = async (context, token) =>
                {
                    Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
                    try
                    {
                        // Bind is retried on the same socket with no delay, and each failure is
                        // only traced; if all three attempts fail, the loop ends and
                        // ContactMediaException is thrown.
                        for (int i = 0; i < MaxBindingRetries; i++)
                        {
                            bool bindingSucceeded = false;
                            try
                            {
                                socket.Bind(sourceEndPoint);
                                bindingSucceeded = true;
                            }
                            catch
                            {
                                Log.Trace("Retrying to bind to custom endpoint, attempt {0}. Source IP: '{1}'. Remote Endpoint: '{2}'.",
                                    i + 1, sourceEndPoint, context.DnsEndPoint);
                            }

                            if (bindingSucceeded)
                            {
                                await socket.ConnectAsync(context.DnsEndPoint, token);
                                // ownsSocket makes the returned stream close the socket when the
                                // handler disposes it.
                                return new NetworkStream(socket, ownsSocket: true);
                            }
                        }

                        throw new ContactMediaException(Txt.I($"Failed to bind to custom endpoint, aborting connection attempt. Source IP: '{sourceEndPoint}' Remote Endpoint: '{context.DnsEndPoint}'"));
                    }
                    catch
                    {
                        // Any failure, including a failed ConnectAsync or cancellation, disposes
                        // the socket before rethrowing so it is not left open.
                        socket.Dispose();
                        throw;
                    }
                };

            }

            return httpMessageHandler;
        }
    }
}
