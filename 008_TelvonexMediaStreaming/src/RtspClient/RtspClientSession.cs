/*
 * Runs one RTSP client session as a chain of requests, each sent from the handler of the previous
 * response. When the server connector reports Started, a DESCRIBE goes out. Its SDP answer yields
 * control URLs, then one SETUP per selected media stream, an optional GET_PARAMETER, and finally
 * PLAY. Shared session state lives in the injected session data object, which is read and written
 * under a lock on that object; events are raised and requests sent after that lock is released. A
 * 401 re-sends the same request with a fresh Authorization header up to a per-request limit, and a
 * 551 to a DESCRIBE carrying the backchannel Require value causes one retry without it. Start must
 * be called first so the connector's events are handled, and ending streaming sends TEARDOWN and
 * then blocks until its response, an abort, or a timeout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.MediaStreaming.DotNetVersionUtilities;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.HttpAuthentication;
using Telvonex.MediaStreaming.Protocols.Rtsp;
using Telvonex.MediaStreaming.Protocols.Sdp;
using Telvonex.MediaStreaming.TimeMapping;
using RtspWwwAuthenticateHeader = Telvonex.MediaStreaming.Protocols.HttpAuthentication.WwwAuthenticateHeader;
using RangeHeader = Telvonex.MediaStreaming.Protocols.Rtsp.RangeHeader;

namespace Telvonex.MediaStreaming.RtspClient
{
    /// <summary>
    /// Contains logic for the handling of an RTSP client session.
    /// </summary>
    internal class RtspClientSession : IRtspResponseReceiver, IDisposable
    {
        /// <summary>
        /// Used both as the Accept value of DESCRIBE and to check the response Content-Type, which
        /// must match it exactly when present.
        /// </summary>
        private const string ContentTypeSdp = "application/sdp";
        /// <summary>
        /// Sent, formatted with the invariant culture, as the block size header of every SETUP
        /// request.
        /// </summary>
        private const int BlockSize = 65535;

        private const int RtspStatusCodeOk = 200;
        /// <summary>
        /// A 401 triggers challenge handling and a resend of the same request; any other status
        /// resets the resend counter.
        /// </summary>
        private const int RtspStatusCodeUnauthorized = 401;
        // Received from some Onvif servers/cameras supporting backchannel
        private const int RtspStatusCodeOptionNotSupported = 551;
        /// <summary>
        /// Added as the Require header to DESCRIBE, SETUP, PLAY and TEARDOWN while backchannel
        /// negotiation is enabled, and compared case-insensitively when deciding whether a 551 may
        /// be retried.
        /// </summary>
        private const string OnvifBackchannelRequireHeaderValue = "www.onvif.org/ver20/backchannel";
        /// <summary>
        /// The counter is incremented before each resend and checked against this limit: the first
        /// two 401s for one method and URI are resent, and the third throws, since its count of 3
        /// exceeds 2.
        /// </summary>
        private const int MaxUnauthorizedRetriesPerRequest = 2;

        /// <summary>
        /// Statuses from 500 up to 599 are turned into a ServerMediaException that carries the
        /// status code.
        /// </summary>
        private const int RtspStatusInternalServerError = 500;

        /// <summary>
        /// A session timeout given in the first SETUP response must be at least this many seconds;
        /// a Session header without a timeout is accepted.
        /// </summary>
        private static readonly TimeSpan MinRtspTimeout = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Upper bound on how long the end-streaming handler blocks waiting for a TEARDOWN response
        /// or an abort.
        /// </summary>
        private static readonly TimeSpan TearDownTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Captures everything after the first "timeout=" up to the end of the text, so a Session
        /// value of "12345;timeout=60" yields "60".
        /// </summary>
        private static readonly Regex TimeoutRegex = new Regex("timeout=(?<Value>.*)", RegexOptions.Compiled);

        private readonly ILog log = Log.Create();
        /// <summary>
        /// Source of the Started, Stopped, end-streaming and abort events, and the channel through
        /// which every request is sent.
        /// </summary>
        private readonly IRtspServerConnector serverConnector;
        private readonly ITimeSource timeSource;
        private readonly IAuthenticationService authenticationService;
        /// <summary>
        /// Holds all per-connection protocol state and also serves as the lock object for it; each
        /// access in this class takes that lock.
        /// </summary>
        private readonly IRtspClientSessionData sessionData;
        private readonly RtspSessionConfiguration sessionConfiguration;
        private readonly RtspClientSessionExtraData sessionExtraData;

        // Use ManualResetEvent instead of SemaphoreSlim due to performance issues on some 32-bit systems.
        private readonly ManualResetEvent tearDownEventWaitHandle;
        /// <summary>
        /// Set by the abort handler so that a blocked TEARDOWN wait returns early; both wait
        /// handles are reset when the connector stops so the next teardown waits again.
        /// </summary>
        private readonly ManualResetEvent abortStreamingEventWaitHandle;

        /// <summary>
        /// Pause before each keep-alive OPTIONS request in the loop started after PLAY.
        /// </summary>
        private readonly TimeSpan rtspOptionsInterval = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Created each time the connector starts, cancelled on end or abort, and disposed and set
        /// to null on stop, abort and Dispose; PLAY starts the keep-alive loop only while it is
        /// non-null.
        /// </summary>
        private readonly Synchronized<CancellationTokenSource> cancellationTokenSource
            = new Synchronized<CancellationTokenSource>(null);

        /// <summary>
        /// Keeps the keep-alive loop's task so the end and abort handlers can wait for it to finish
        /// after cancelling it; only the most recently started loop is kept.
        /// </summary>
        private readonly Synchronized<Task> periodicRtspOptionsTask = new Synchronized<Task>(null);

        /// <summary>
        /// Number of consecutive 401 responses for the method and URI stored in the two fields
        /// below.
        /// </summary>
        private int unauthorizedRetryCount;
        private RtspMethod? unauthorizedRetryMethod;
        private Uri unauthorizedRetryUri;
        /// <summary>
        /// Starts from the configured value, is switched off by the 551 fallback, and is restored
        /// from configuration when the connector stops.
        /// </summary>
        private bool onvifBackchannelNegotiationEnabled;
        /// <summary>
        /// Limits the 551 fallback to a single DESCRIBE retry per connection; cleared when the
        /// connector stops.
        /// </summary>
        private bool hasRetriedDescribeAfterBackchannelOptionNotSupported;

        private bool isDisposed;

        /// <summary>
        /// publishController is optional; when given, it receives a controller that wraps this
        /// session and lets callers send SET_PARAMETER requests.
        /// </summary>
        public RtspClientSession(
            IRtspServerConnector serverConnector,
            ITimeSource timeSource,
            IAuthenticationService authenticationService,
            IRtspClientSessionData sessionData,
            RtspSessionConfiguration sessionConfiguration,
            RtspClientSessionExtraData sessionExtraData,
            RtspTransportConfiguration transportConfiguration,
            Action<IRtspSessionController> publishController)
        {
            Parameter.RequiresNotNull(serverConnector);
            Parameter.RequiresNotNull(timeSource);
            Parameter.RequiresNotNull(authenticationService);
            Parameter.RequiresNotNull(sessionData);
            Parameter.RequiresNotNull(sessionConfiguration);
            Parameter.RequiresNotNull(sessionExtraData);
            Parameter.RequiresNotNull(transportConfiguration);

            log.Debug("Constructing");

            TransportConfiguration = transportConfiguration;
            this.serverConnector = serverConnector;
            this.timeSource = timeSource;
            this.authenticationService = authenticationService;
            this.sessionData = sessionData;
            this.sessionConfiguration = sessionConfiguration;
            this.sessionExtraData = sessionExtraData;
            // Copied into a field so the 551 fallback can disable backchannel negotiation for this
            // connection without changing the shared configuration.
            this.onvifBackchannelNegotiationEnabled = sessionConfiguration.OnvifBackchannelNegotiationEnabled;

            if (publishController != null)
                publishController(new RtspSessionController(this));

            tearDownEventWaitHandle = new ManualResetEvent(false);
            abortStreamingEventWaitHandle = new ManualResetEvent(false);
        }

        /// <summary>
        /// Raised outside the session data lock, and only when the state actually changes.
        /// </summary>
        public event EventHandler<RtspClientStateChangedEventArgs> StateChanged;

        public event EventHandler<RtspParameterEventArgs> GetParameterReceived;

        public RtspTransportConfiguration TransportConfiguration { get; }

        public bool UseCarelessMode => sessionConfiguration.UseCarelessMode;

        /// <summary>
        /// Each of these properties takes the session data lock and returns the value current at
        /// that moment; later protocol steps may replace it.
        /// </summary>
        public RtspClientState State
        {
            get
            {
                lock (sessionData)
                {
                    return sessionData.State;
                }
            }
        }

        public Uri SdpControlBaseUrl
        {
            get
            {
                lock (sessionData)
                {
                    return sessionData.SdpControlBaseUrl;
                }
            }
        }

        public RtspResponse PlayResponse
        {
            get
            {
                lock (sessionData)
                {
                    return sessionData.PlayResponse;
                }
            }
        }

        public DateTime MediaStartTime
        {
            get
            {
                lock (sessionData)
                {
                    return sessionData.MediaStartTime;
                }
            }
        }

        public DateTime ReceiverStartTime
        {
            get
            {
                lock (sessionData)
                {
                    return sessionData.ReceiverStartTime;
                }
            }
        }

        public IEnumerable<SdpMediaDescription> SdpMediaDescriptions
        {
            get
            {
                lock (sessionData)
                {
                    return sessionData.SdpMediaDescriptions;
                }
            }
        }

        /// <summary>
        /// Subscribes to the connector's events and resets the session data. No request is sent
        /// here; DESCRIBE goes out only when the connector reports Started.
        /// </summary>
        public void Start()
        {
            serverConnector.StateChanged += HandleConnectorStateChanged;
            serverConnector.EndStreamingRequested += HandleConnectorEndStreamingRequested;
            serverConnector.AbortStreamingRequested += HandleConnectorAbortStreamingRequested;

            lock (sessionData)
            {
                sessionData.Reset();
            }
        }

        /// <summary>
        /// Only unsubscribes from the connector; it sends no TEARDOWN and changes no session state.
        /// </summary>
        public void Stop()
        {
            serverConnector.StateChanged -= HandleConnectorStateChanged;
            serverConnector.EndStreamingRequested -= HandleConnectorEndStreamingRequested;
            serverConnector.AbortStreamingRequested -= HandleConnectorAbortStreamingRequested;
        }

        /// <summary>
        /// Returns the SETUP response that ReceiveSetupResponse recorded for the given stream URL.
        /// </summary>
        public RtspResponse GetSetupResponse(Uri streamUrl)
        {
            Parameter.RequiresNotNull(streamUrl);

            lock (sessionData)
            {
                return sessionData.GetSetupResponse(streamUrl);
            }
        }

        /// <summary>
        /// Entry point for every server response. It is matched to its outstanding request by
        /// sequence number and then routed by status: 200 continues the session flow, 401 resends
        /// with credentials, a qualifying 551 retries DESCRIBE, and 5xx and all other statuses
        /// throw.
        /// </summary>
        public void ReceiveResponse(RtspResponse response)
        {
            Parameter.RequiresNotNull(response);

            RtspRequestData requestData;
            lock (sessionData)
            {
                requestData = sessionData.TryGetCorrespondingRequest(response);
            }

            // A response whose sequence number matches no outstanding request is rejected before
            // any state is touched.
            if (requestData == null)
            {
                throw new RtspMediaException($"No corresponding RTSP request detected. Sequence number: {response.SequenceNumber}.");
            }

            log.Debug($"Received response for: {requestData.RtspRequest}");

            // Resetting here on any non-401 status means only an unbroken run of 401s counts
            // toward the retry limit.
            if (response.StatusCode != RtspStatusCodeUnauthorized)
            {
                ResetUnauthorizedRetryGuard();
            }

            try
            {
                if (response.StatusCode == RtspStatusCodeOk)
                {
                    ReceiveResponseOk(response, requestData.RtspRequest);
                    return;
                }
                else if (response.StatusCode == RtspStatusCodeUnauthorized)
                {
                    log.Debug("RTSP Unauthorized response");
                    ReceiveResponseUnauthorized(response, requestData);
                    return;
                }
                else if (response.StatusCode == RtspStatusCodeOptionNotSupported
                         && TryRetryDescribeWithoutOnvifBackchannelRequire(requestData.RtspRequest))
                {
                    return;
                }
                else if (response.StatusCode >= RtspStatusInternalServerError && response.StatusCode < 600)
                {
                    string errorDetails = GetInternalServerErrorText(response, requestData.RtspRequest);
                    string message = GetRtspErrorMessage(errorDetails);
                    log.Debug(message);
                    throw new ServerMediaException(message, response.StatusCode);
                }
                else
                {
                    throw new RtspMediaException($"Unexpected RTSP status code: {response.StatusCode}");
                }
            }
            catch (MediaException error) when
                (!(error is ServerMediaException) && !(error is UnauthorizedAccessMediaException))
            {
                throw new RtspMediaException(GetRtspErrorMessage(GetResponseErrorText(requestData.RtspRequest)), error);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes both wait handles and disposes the current cancellation token source; event
        /// subscriptions are removed only by Stop.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    log.Debug("Disposing");

                    tearDownEventWaitHandle.Close();
                    abortStreamingEventWaitHandle.Close();
                    DisposeCancellationTokenSource();
                }
            }

            isDisposed = true;
        }

        protected virtual void OnStateChanged(RtspClientStateChangedEventArgs e)
        {
            log.Debug("Raising StateChanged event: {0}", e.NewState);
            StateChanged?.Invoke(this, e);
        }

        protected virtual void OnGetParameterReceived(RtspParameterEventArgs e)
        {
            GetParameterReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Produces text of the form: Response error for RTSP &lt;method&gt; "&lt;uri&gt;": RTSP
        /// response &lt;code&gt; &lt;reason phrase&gt;.
        /// </summary>
        private static string GetInternalServerErrorText(RtspResponse response, RtspRequest request)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0}: RTSP response {1} {2}",
                GetResponseErrorText(request),
                response.StatusCode,
                response.ReasonPhrase);
        }

        private static string GetResponseErrorText(RtspRequest request)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                @"Response error for RTSP {0} ""{1}""",
                RtspMethodConverter.ToText(request.Method),
                request.Uri);
        }

        /// <summary>
        /// Prefixes the inner message with the description URL and appends ", session: &lt;id&gt;"
        /// only once a session identifier has been assigned by SETUP.
        /// </summary>
        private string GetRtspErrorMessage(string innerMessage)
        {
            string sessionText;
            lock (sessionData)
            {
                string sessionIdentifier = sessionData.SessionIdentifier;
                sessionText = sessionIdentifier == null
                    ? ""
                    : string.Format(
                        CultureInfo.InvariantCulture,
                        ", session: {0}",
                        sessionIdentifier);
            }

            return string.Format(
                CultureInfo.InvariantCulture,
                @"RTSP failure for ""{0}""{1}: {2}",
                sessionConfiguration.DescriptionUrl,
                sessionText,
                innerMessage);
        }

        /// <summary>
        /// Periodically send "OPTIONS" with some interval to prevent proxy server "GET" connection from timing out.
        /// </summary>
        /// <param name="ct">The Cancellation token</param>
        private async Task SendRtspOptionsAsync(CancellationToken ct)
        {
            log.Debug("Start sending RTSP OPTIONS with interval {0}", rtspOptionsInterval);

            try
            {
                // The delay comes before the send, so the first OPTIONS goes out one interval
                // after PLAY, and cancellation ends the loop only while it is waiting in the
                // delay.
                while (true)
                {
                    await Task.Delay(rtspOptionsInterval, ct);
                    RtspRequest rtspRequest = CreateRequest(RtspMethod.Options, sessionConfiguration.DescriptionUrl);
                    // The send itself is not tied to the token, so an OPTIONS already in flight
                    // finishes before the loop can observe cancellation.
                    await SendRtspRequestAsync(rtspRequest, CancellationToken.None);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is the normal way this loop ends, triggered by the end or abort
                // handlers.
                log.Debug("Sending RTSP OPTIONS canceled");
            }
            catch (MediaException error)
            {
                // Catch clients closing TCP connection without sending GetResponse or PlayResponse
                log.Warn("Failed to send RTSP OPTIONS: {0}", error);
            }
        }

        /// <summary>
        /// Picks the base URL for resolving SDP control attributes: Content-Base first, then
        /// Content-Location, and finally the DESCRIBE request URI.
        /// </summary>
        private Uri GetSdpControlBaseUrl(RtspRequest describeRequest, RtspResponse describeResponse)
        {
            string serverBaseUrl;

            string contentBase = describeResponse.ContentBase;
            if (contentBase != null)
            {
                // A Content-Base holding two URLs joined by a comma is detected by the second
                // URL's scheme following the comma. Careless mode keeps the text before that
                // comma; otherwise the response is rejected.
                const string multipleUrlsSeparator = ",rtsp://";
                int index = contentBase.IndexOf(multipleUrlsSeparator, StringComparison.Ordinal);
                if (index == -1)
                {
                    serverBaseUrl = contentBase;
                }
                else
                {
                    if (UseCarelessMode)
                    {
                        Telvonex.Core.Logging.Log.Debug($"Content-Base must be a unique URL. Using first part of {contentBase}");
                        serverBaseUrl = contentBase.Substring(0, index);
                    }
                    else
                    {
                        throw new RtspMediaException($"Content-Base must be a unique URL. Found: {contentBase}");
                    }
                }
            }
            else
            {
                serverBaseUrl = describeResponse.ContentLocation ?? describeRequest.Uri.ToString();
            }

            // The chosen text must form an absolute URI, or the Uri constructor throws.
            Uri result = new Uri(serverBaseUrl);

            return result;
        }

        /// <summary>
        /// Returns the value of the SDP control attribute from the given attribute set. When it is
        /// absent, careless mode substitutes "*" and strict mode throws.
        /// </summary>
        private string GetControlAttribute(SdpAttributeCollection sdpAttributeCollection)
        {
            string controlAttributeName = SdpConstants.ControlSdpAttributeName;
            IDictionary<string, SdpValueAttributeItem> valueAttributes = sdpAttributeCollection.ValueAttributes;
            if (!valueAttributes.TryGetValue(controlAttributeName, out SdpValueAttributeItem controlAttribute))
            {
                if (UseCarelessMode)
                {
                    return "*";
                }
                else
                {
                    throw new RtspMediaException($"{controlAttributeName} attribute is not available.");
                }
            }

            return controlAttribute.Value;
        }

        /// <summary>
        /// Validates the timeout parameter of a Session header. For example, "timeout=60" passes,
        /// "timeout=5" throws because 5 is below 10, "timeout=abc" throws on parse, and no timeout
        /// at all passes.
        /// </summary>
        private static void ThrowIfInvalidTimeoutValue(string responseSessionLine)
        {
            Match match = TimeoutRegex.Match(responseSessionLine);
            string timeoutText = match.Groups["Value"].Value;
            if (string.IsNullOrEmpty(timeoutText))
                return; // No timeout value specified -> use default.

            if (!int.TryParse(timeoutText, NumberStyles.Integer, CultureInfo.InvariantCulture, out int timeout))
            {
                throw new RtspMediaException($"Invalid timeout value: {timeoutText} s");
            }

            if (timeout < MinRtspTimeout.TotalSeconds)
            {
                throw new RtspMediaException(
                    $"Timeout must be at least {MinRtspTimeout.TotalSeconds} s, was: {timeoutText} s");
            }
        }

        /// <summary>
        /// Keeps the text before the first semicolon, so "12345678;timeout=60" becomes "12345678";
        /// a value without a semicolon is returned whole.
        /// </summary>
        private static string GetSessionIdentifier(string responseSessionLine)
        {
            int index = responseSessionLine.IndexOf(';', StringComparison.Ordinal);
            if (index != -1)
            {
                // Strip ";timeout=...";
                return responseSessionLine.Substring(0, index);
            }

            return responseSessionLine;
        }

        /// <summary>
        /// True only when the failed request carried an Authorization header with a realm and the
        /// first realm in the new challenges differs from it; no challenges at all also counts as a
        /// mismatch, since the lookup then yields null.
        /// </summary>
        private static bool IsMismatchedRealms(
            IAuthorizationHeader authorizationHeader,
            RtspWwwAuthenticateHeader wwwAuthenticateHeader)
        {
            string realm = authorizationHeader?.Realm;
            if (realm == null)
                return false;

            string newRealm = wwwAuthenticateHeader.Challenges
                ?.Select(challenge => challenge.Realm)
                .FirstOrDefault();

            return newRealm != realm;
        }

        /// <summary>
        /// The check applies only once SETUP has stored an identifier and the response carries a
        /// Session header; before that, any identifier is accepted.
        /// </summary>
        private void ThrowIfUnexpectedSessionIdentifier(RtspResponse response)
        {
            lock (sessionData)
            {
                if (response.Session != null && sessionData.SessionIdentifier != null)
                {
                    string newSessionIdentifier = GetSessionIdentifier(response.Session);
                    if (newSessionIdentifier != sessionData.SessionIdentifier)
                        throw new RtspMediaException(
                            $"Unexpected session identifier found in RTSP response: {newSessionIdentifier}. " +
                            $"Expected: {sessionData.SessionIdentifier}");
                }
            }
        }

        /// <summary>
        /// OPTIONS and SET_PARAMETER responses need no follow-up; every other method advances or
        /// ends the session flow.
        /// </summary>
        private void ReceiveResponseOk(RtspResponse response, RtspRequest rtspRequest)
        {
            ThrowIfUnexpectedSessionIdentifier(response);

            switch (rtspRequest.Method)
            {
                case RtspMethod.Options:
                case RtspMethod.SetParameter:
                    break;
                case RtspMethod.Describe:
                    ReceiveDescribeResponse(response, rtspRequest);
                    break;
                case RtspMethod.Setup:
                    ReceiveSetupResponse(response, rtspRequest);
                    break;
                case RtspMethod.GetParameter:
                    ReceiveGetParameterResponse(response, rtspRequest);
                    break;
                case RtspMethod.Play:
                    ReceivePlayResponse(response, rtspRequest);
                    break;
                case RtspMethod.Teardown:
                    ReceiveTearDownResponse(rtspRequest);
                    break;
                default:
                    throw Asserter.FailException("Unexpected RTSP request method: {0}", rtspRequest.Method);
            }
        }

        /// <summary>
        /// Handles a 401. It parses the WWW-Authenticate challenge, updates the authentication
        /// service's cached challenges for this host and user, enforces the retry limit, and
        /// resends a copy of the request, whose CreateRequest call builds a new Authorization
        /// header.
        /// </summary>
        private void ReceiveResponseUnauthorized(RtspResponse response, RtspRequestData requestData)
        {
            Asserter.Requires(response.StatusCode == RtspStatusCodeUnauthorized,
                $"Invalid RTSP status code: {response.StatusCode}");

            RtspRequest rtspRequest = requestData.RtspRequest;

            string originalWwwAuthenticateHeader = response.WwwAuthenticate;
            // Without a challenge there is nothing to authenticate against, so the request fails
            // immediately rather than being resent.
            if (originalWwwAuthenticateHeader == null)
            {
                throw new UnauthorizedAccessMediaException(
                    $"RTSP 401 Unauthorized without WWW-Authenticate header for {RtspMethodConverter.ToText(rtspRequest.Method)} \"{rtspRequest.Uri}\".");
            }

            RtspWwwAuthenticateHeader wwwAuthenticateHeader;
            RtspRequest newRequest;

            try
            {
                wwwAuthenticateHeader = RtspWwwAuthenticateHeader.Parse(
                    originalWwwAuthenticateHeader, sessionConfiguration.UseCarelessMode);
            }
            catch (AuthenticationException error)
            {
                throw new UnauthorizedAccessMediaException(
                    $"Could not parse RTSP WWW-Authenticate header for {RtspMethodConverter.ToText(rtspRequest.Method)} \"{rtspRequest.Uri}\".",
                    error);
            }

            // On a realm change, the cached challenges are cleared rather than replaced with the
            // new ones.
            if (IsMismatchedRealms(requestData.AuthorizationHeader, wwwAuthenticateHeader))
            {
                authenticationService.ClearChallenges(
                    sessionConfiguration.ResourceHost,
                    sessionConfiguration.Credentials.UserName);
            }
            else
            {
                try
                {
                    authenticationService.SetChallenges(
                        sessionConfiguration.ResourceHost,
                        sessionConfiguration.Credentials.UserName,
                        wwwAuthenticateHeader.Challenges);
                }
                catch (AuthenticationException error)
                {
                    throw new UnauthorizedAccessMediaException(
                        $"No supported RTSP authentication challenge for {RtspMethodConverter.ToText(rtspRequest.Method)} \"{rtspRequest.Uri}\".",
                        error);
                }
            }

            // The limit is checked before the copy is created, so a request over the limit is
            // never registered or sent.
            IncrementUnauthorizedRetryOrThrow(rtspRequest);
            newRequest = ReCreateRequest(rtspRequest);

            SendRequest(
                newRequest);
        }

        /// <summary>
        /// Restarts the count when the method or URI differs from the last 401, then increments it.
        /// For example, DESCRIBE 401 sets count 1, DESCRIBE 401 sets 2, DESCRIBE 401 sets 3 and
        /// throws, while a SETUP 401 in between would have restarted the count at 1.
        /// </summary>
        private void IncrementUnauthorizedRetryOrThrow(RtspRequest request)
        {
            if (IsUnauthorizedRetryContextChanged(request))
            {
                unauthorizedRetryMethod = request.Method;
                unauthorizedRetryUri = request.Uri;
                unauthorizedRetryCount = 0;
            }

            unauthorizedRetryCount++;
            if (unauthorizedRetryCount > MaxUnauthorizedRetriesPerRequest)
            {
                throw new UnauthorizedAccessMediaException(
                    $"Too many RTSP 401 Unauthorized responses for {RtspMethodConverter.ToText(request.Method)} \"{request.Uri}\".");
            }
        }

        /// <summary>
        /// Also counts as changed when no context is stored yet, which is the state after a reset.
        /// </summary>
        private bool IsUnauthorizedRetryContextChanged(RtspRequest request)
        {
            return unauthorizedRetryMethod != request.Method
                   || unauthorizedRetryUri == null
                   || !unauthorizedRetryUri.Equals(request.Uri);
        }

        private void ResetUnauthorizedRetryGuard()
        {
            unauthorizedRetryCount = 0;
            unauthorizedRetryMethod = null;
            unauthorizedRetryUri = null;
        }

        /// <summary>
        /// CreateRequest gives the copy a new sequence number, the current Session header and a
        /// freshly generated Authorization header; only the listed headers and the body are carried
        /// over from the original.
        /// </summary>
        private RtspRequest ReCreateRequest(RtspRequest originalRequest)
        {
            RtspRequest newRequest = CreateRequest(originalRequest.Method, originalRequest.Uri);

            newRequest.Accept = originalRequest.Accept;
            newRequest.BlockSize = originalRequest.BlockSize;
            newRequest.Transport = originalRequest.Transport;
            newRequest.Require = originalRequest.Require;
            newRequest.Body = originalRequest.Body;

            return newRequest;
        }

        /// <summary>
        /// Applies only once per connection, only while negotiation is enabled, and only to a
        /// DESCRIBE whose Require header is the backchannel value. It then disables negotiation so
        /// later SETUP, PLAY and TEARDOWN requests omit the header too.
        /// </summary>
        private bool TryRetryDescribeWithoutOnvifBackchannelRequire(RtspRequest request)
        {
            if (!onvifBackchannelNegotiationEnabled)
                return false;

            if (hasRetriedDescribeAfterBackchannelOptionNotSupported)
                return false;

            if (request.Method != RtspMethod.Describe)
                return false;

            if (!string.Equals(request.Require, OnvifBackchannelRequireHeaderValue, StringComparison.OrdinalIgnoreCase))
                return false;

            log.Info(
                "RTSP server does not support optional ONVIF backchannel negotiation for {0}. Retrying DESCRIBE without Require header.",
                request.Uri);

            onvifBackchannelNegotiationEnabled = false;
            hasRetriedDescribeAfterBackchannelOptionNotSupported = true;

            RtspRequest retryRequest = ReCreateRequest(request);
            // The copied Require header is cleared after copying so the retried DESCRIBE carries
            // none.
            retryRequest.Require = null;
            SendRequest(retryRequest);
            return true;
        }

        /// <summary>
        /// Validates the DESCRIBE answer as SDP, resolves the control base URL and the media
        /// streams to use, stores both, and sends the first SETUP.
        /// </summary>
        private void ReceiveDescribeResponse(RtspResponse response, RtspRequest request)
        {
            Asserter.Requires<RtspMethod>(request.Method == RtspMethod.Describe,
                "Invalid RTSP request method: {0}", request.Method);

            string contentType = response.ContentType;
            // A missing Content-Type is accepted; only a different one is rejected.
            if (contentType != null && contentType != ContentTypeSdp)
            {
                throw new RtspMediaException("Unexpected RTSP DESCRIBE Content-Type: " + contentType);
            }

            if (response.Body == null)
            {
                throw new RtspMediaException("Describe response contains no SDP data.");
            }

            SdpSessionDescription sessionDescription = SdpSessionDescription.Parse(response.Body, UseCarelessMode);

            Uri sdpControlBaseUrl = GetSdpControlBaseUrl(request, response);
            IReadOnlyList<SdpMediaDescription> mediaDescriptions = GetMediaDescriptions(sessionDescription);

            // With video-only filtering, an SDP that has only audio streams ends up here as an
            // error.
            if (!mediaDescriptions.Any())
            {
                throw new RtspMediaException("No media descriptions found in SDP data.");
            }

            RtspRequest newRequest;

            lock (sessionData)
            {
                sessionData.SdpControlBaseUrl = sdpControlBaseUrl;
                sessionData.SdpMediaDescriptions = mediaDescriptions;

                // If a teardown has begun meanwhile, the SDP data is still stored but the SETUP
                // chain is not started.
                if (!sessionData.IsTearingDown)
                {
                    SetControlUrls(sessionDescription);
                    StreamUrlData streamUrlData = sessionData.GetNextStreamUrl();
                    newRequest = CreateSetupRequest(streamUrlData);
                }
                else
                {
                    return; // Receiving a Describe response while shutting down. Do not send a Setup request.
                }
            }

            // Sent after leaving the lock so that a response handled during the send does not run
            // while this thread holds the session lock.
            SendRequest(newRequest);
        }

        /// <summary>
        /// Must run under the session data lock and after SdpControlBaseUrl and
        /// SdpMediaDescriptions are stored, because it reads both to resolve the session-level
        /// presentation URL and one control URL per media stream.
        /// </summary>
        private void SetControlUrls(SdpSessionDescription sessionDescription)
        {
            string sessionControlAttribute = GetControlAttribute(sessionDescription.AttributeCollection);
            sessionData.PresentationUrl = StreamUrlData.GetControlUrl(sessionData.SdpControlBaseUrl, sessionControlAttribute);

            IReadOnlyList<Uri> controlUrls =
                (from mediaDescription in sessionData.SdpMediaDescriptions
                 let controlAttribute = GetControlAttribute(mediaDescription.AttributeCollection)
                 select StreamUrlData.GetControlUrl(sessionData.SdpControlBaseUrl, controlAttribute)).ToArray();

            sessionData.SetStreamUrls(controlUrls);
        }

        /// <summary>
        /// When only video is requested, non-video media descriptions are dropped, which also
        /// removes their SETUP requests and control URLs.
        /// </summary>
        private IReadOnlyList<SdpMediaDescription> GetMediaDescriptions(SdpSessionDescription sessionDescription)
        {
            if (sessionExtraData.IsOnlyVideoRequested)
            {
                return (from mediaDescription in sessionDescription.MediaDescriptions
                        where mediaDescription.MediaNameAddress.MediaType == MediaType.Video
                        select mediaDescription).ToArray();
            }
            else
            {
                return sessionDescription.MediaDescriptions;
            }
        }

        /// <summary>
        /// Handles each SETUP answer. The first one carrying a Session header sets the session
        /// identifier after its timeout is validated, and the response is stored under its stream
        /// URL. The next SETUP is then sent, or a GET_PARAMETER when parameters are wanted, or PLAY
        /// once the state is set to Ready.
        /// </summary>
        private void ReceiveSetupResponse(RtspResponse response, RtspRequest request)
        {
            Asserter.Requires<RtspMethod>(request.Method == RtspMethod.Setup,
                "Invalid RTSP request method: {0}", request.Method);

            bool stateChanged = false;
            RtspRequest newRequest = null;

            lock (sessionData)
            {
                if (!sessionData.IsTearingDown)
                {
                    // Only the first Session header sets the identifier; later ones were already
                    // checked against it in ReceiveResponseOk.
                    if (sessionData.SessionIdentifier == null && response.Session != null)
                    {
                        ThrowIfInvalidTimeoutValue(response.Session);
                        sessionData.SessionIdentifier = GetSessionIdentifier(response.Session);
                        log.Info("Setting up RTSP session {0}", sessionData.SessionIdentifier);
                    }

                    sessionData.SetSetupResponse(request.Uri, response);

                    StreamUrlData streamUrlData = sessionData.GetNextStreamUrl();
                    if (streamUrlData != null)
                    {
                        newRequest = CreateSetupRequest(streamUrlData);
                    }
                    else if (sessionExtraData.ParameterNamesToGet.Any())
                    {
                        newRequest = CreateGetParameterRequest(sessionData.PresentationUrl);
                    }
                    else
                    {
                        stateChanged = sessionData.State != RtspClientState.Ready;
                        sessionData.State = RtspClientState.Ready;
                        newRequest = CreatePlayRequest(sessionData.PresentationUrl);
                    }
                }
            }

            // The event is raised and the next request sent outside the lock; newRequest stays
            // null when tearing down.
            if (stateChanged)
            {
                OnStateChanged(new RtspClientStateChangedEventArgs(RtspClientState.Ready));
            }

            if (newRequest != null)
            {
                SendRequest(newRequest);
            }
        }

        /// <summary>
        /// Raises GetParameterReceived for each requested name found in the response body and logs
        /// the rest, then sets Ready and sends PLAY unless a teardown has begun.
        /// </summary>
        private void ReceiveGetParameterResponse(RtspResponse response, RtspRequest request)
        {
            Asserter.Requires<RtspMethod>(request.Method == RtspMethod.GetParameter,
                "Invalid RTSP request method: {0}", request.Method);

            foreach (string parameterName in sessionExtraData.ParameterNamesToGet)
            {
                RtspParameter rtspParameter = RtspParameter.Parse(parameterName, response.Body);
                if (rtspParameter != null)
                {
                    OnGetParameterReceived(new RtspParameterEventArgs(rtspParameter));
                }
                else
                {
                    log.Warn("Did not receive parameter with name: {0}", parameterName);
                }
            }

            bool stateChanged;
            RtspRequest newRequest;

            lock (sessionData)
            {
                if (!sessionData.IsTearingDown)
                {
                    stateChanged = sessionData.State != RtspClientState.Ready;
                    sessionData.State = RtspClientState.Ready;
                    newRequest = CreatePlayRequest(sessionData.PresentationUrl);
                }
                else
                {
                    return; // Receiving a GetParameter response while shutting down. Do not send a Play request.
                }
            }

            if (stateChanged)
            {
                OnStateChanged(new RtspClientStateChangedEventArgs(RtspClientState.Ready));
            }

            // Always true here, because the tearing-down branch returns early.
            if (newRequest != null)
            {
                SendRequest(newRequest);
            }
        }

        /// <summary>
        /// Records the receiver's wall-clock time and the media start time derived from the Range
        /// header, stores the response with rewritten RTP-Info, switches to Playing, publishes the
        /// time mapping and optionally starts the keep-alive loop.
        /// </summary>
        private void ReceivePlayResponse(RtspResponse response, RtspRequest request)
        {
            Asserter.Requires<RtspMethod>(request.Method == RtspMethod.Play,
                "Invalid RTSP request method: {0}", request.Method);

            if (response.Range != null)
            {
                log.Debug("Play response range: {0}", response.Range);
            }

            // Taken before Range parsing so it is as close as possible to the arrival of the PLAY
            // response.
            DateTime receiverStartTime = timeSource.GetUtcTime();

            RangeHeader playRange = response.Range == null ? null : RangeHeader.Parse(response.Range);
            // DateTime.MinValue marks a media start time that could not be determined.
            DateTime defaultStartTime = DateTime.MinValue;
            DateTime mediaStartTime = GetEffectiveMediaStartTime(playRange, sessionExtraData.NptStartTime, defaultStartTime);

            bool stateChanged;

            lock (sessionData)
            {
                sessionData.MediaStartTime = mediaStartTime;
                sessionData.ReceiverStartTime = receiverStartTime;

                // Runs under the lock because the rewrite reads the stored control base URL.
                CorrectPlayResponse(response);
                sessionData.PlayResponse = response;

                stateChanged = sessionData.State != RtspClientState.Playing;
                sessionData.State = RtspClientState.Playing;
            }

            if (stateChanged)
            {
                OnStateChanged(new RtspClientStateChangedEventArgs(RtspClientState.Playing));
            }

            sessionExtraData.MediaTimeMappingUpdated?.Invoke(
                new MediaTimeMapping(mediaStartTime, receiverStartTime));

            // The keep-alive loop starts only in careless mode or when keep-alive is configured,
            // and only while a token source exists, which is from connector start until stop or
            // abort.
            if (UseCarelessMode || sessionConfiguration.SendRtspKeepAlive)
            {
                if (!(cancellationTokenSource.Value is null))
                {
                    periodicRtspOptionsTask.Value = SendRtspOptionsAsync(cancellationTokenSource.Value.Token);
                }
            }
        }

        /// <summary>
        /// Precedence is a Range clock start, then an NPT start, then the default. No Range header,
        /// or a Range with neither start, yields the default.
        /// </summary>
        private static DateTime GetEffectiveMediaStartTime(
            RangeHeader playRange,
            DateTime? nptStartTime,
            DateTime defaultStartTime)
        {
            if (playRange == null)
            {
                return defaultStartTime;
            }

            DateTime? clockStart = playRange.ClockStart;
            if (clockStart != null)
            {
                return clockStart.Value;
            }

            NptTime nptStart = playRange.NptStart;
            if (nptStart != null)
            {
                return GetEffectiveMediaStartTimeFromNpt(nptStartTime, defaultStartTime, nptStart);
            }

            return defaultStartTime;
        }

        /// <summary>
        /// For example, a requested NPT start time of 12:00:00 with a response start of npt=30
        /// gives 12:00:30. npt=now with a requested start time throws, and npt=now or a numeric NPT
        /// without a requested start time returns the default.
        /// </summary>
        private static DateTime GetEffectiveMediaStartTimeFromNpt(
            DateTime? nptStartTime,
            DateTime defaultStartTime,
            NptTime nptStart)
        {
            if (nptStart.IsNow)
            {
                if (nptStartTime != null)
                    throw new TimeMediaException("An NPT start time is not allowed for live sources.");

                return defaultStartTime;
            }

            Asserter.Requires(nptStart.Seconds != null);

            if (nptStartTime != null)
            {
                return nptStartTime.Value.AddSeconds(nptStart.Seconds.Value);
            }

            return defaultStartTime;
        }

        /// <summary>
        /// Makes track URLs in RTP-Info absolute. A missing RTP-Info is tolerated in careless mode
        /// or when configured and otherwise throws; when present, each "url=trackID=N;" for N from
        /// 0 to 2 is replaced by the control URL resolved against the SDP base.
        /// </summary>
        private void CorrectPlayResponse(RtspResponse playResponse)
        {
            if (sessionConfiguration.UseCarelessMode && playResponse.RtpInfo == null)
                return;

            if (sessionConfiguration.AllowMissingRtpInfoHeaderInPlayResponse && playResponse.RtpInfo == null)
                return;

            if (playResponse.RtpInfo == null)
            {
                throw new RtpMediaException("Missing RTP-Info header.");
            }

            // In Play Response all occurrences of "trackID" must be decorated with sdp control url.
            const int trackIdMaxValue = 2;
            for (int trackId = 0; trackId <= trackIdMaxValue; trackId++)
            {
                string trackIdText = FormattableString.Invariant($"trackID={trackId}");
                // The trailing semicolon is part of the search text, so only entries followed by a
                // semicolon are rewritten.
                string searchString = FormattableString.Invariant($"url={trackIdText};");

                Uri trackUrl = StreamUrlData.GetControlUrl(sessionData.SdpControlBaseUrl, trackIdText);
                string replaceString = FormattableString.Invariant($"url={trackUrl};");
                playResponse.RtpInfo = playResponse.RtpInfo.ReplaceExtension(searchString, replaceString);
            }
        }

        /// <summary>
        /// Returns the state to Init and then signals the wait handle that the end-streaming
        /// handler blocks on.
        /// </summary>
        private void ReceiveTearDownResponse(RtspRequest request)
        {
            Asserter.Requires(request.Method == RtspMethod.Teardown,
                $"Invalid RTSP request method: {request.Method}");

            bool stateChanged;

            lock (sessionData)
            {
                stateChanged = sessionData.State != RtspClientState.Init;
                sessionData.State = RtspClientState.Init;
            }

            if (stateChanged)
            {
                OnStateChanged(new RtspClientStateChangedEventArgs(RtspClientState.Init));
            }

            tearDownEventWaitHandle.Set();
        }

        private void HandleConnectorStateChanged(object sender, ServerConnectorStateChangedEventArgs e)
        {
            log.Info("StateChanged event received: {0}.", e.State);

            switch (e.State)
            {
                case ServerConnectorState.Stopped:
                    HandleConnectorStateStopped();
                    break;
                case ServerConnectorState.Started:
                    HandleConnectorStateStarted();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the DESCRIBE that starts the chain. A new token source is created before sending,
        /// so the PLAY that follows has one for its keep-alive loop.
        /// </summary>
        private void HandleConnectorStateStarted()
        {
            log.Info("Initializing session for {0}", sessionConfiguration.DescriptionUrl);

            RtspRequest rtspRequest = CreateRequest(RtspMethod.Describe, sessionConfiguration.DescriptionUrl);
            rtspRequest.Accept = ContentTypeSdp;
            if (onvifBackchannelNegotiationEnabled)
            {
                rtspRequest.Require = OnvifBackchannelRequireHeaderValue;
            }

            cancellationTokenSource.Value = new CancellationTokenSource();

            SendRequest(rtspRequest);
        }

        /// <summary>
        /// Resets everything per connection: state and session data, token source, 401 guard,
        /// backchannel flag and its one-time retry, and both wait handles. A later Started
        /// therefore begins a fresh session.
        /// </summary>
        private void HandleConnectorStateStopped()
        {
            bool stateChanged;
            lock (sessionData)
            {
                stateChanged = sessionData.State != RtspClientState.Init;
                sessionData.State = RtspClientState.Init;
                sessionData.Reset();
            }

            DisposeCancellationTokenSource();
            ResetUnauthorizedRetryGuard();
            onvifBackchannelNegotiationEnabled = sessionConfiguration.OnvifBackchannelNegotiationEnabled;
            hasRetriedDescribeAfterBackchannelOptionNotSupported = false;

            if (stateChanged)
            {
                OnStateChanged(new RtspClientStateChangedEventArgs(RtspClientState.Init));
            }

            tearDownEventWaitHandle.Reset();
            abortStreamingEventWaitHandle.Reset();
        }

        /// <summary>
        /// Ends the session. It marks it as tearing down so pending DESCRIBE, SETUP and
        /// GET_PARAMETER answers stop the chain, cancels the keep-alive loop, sends TEARDOWN and
        /// blocks the event-raising thread until the response, an abort or the timeout.
        /// </summary>
        private void HandleConnectorEndStreamingRequested(object sender, EventArgs e)
        {
            log.Info("EndStreamingRequested event received.");

            RtspRequest tearDownRequest;
            lock (sessionData)
            {
                // Without a session identifier, no TEARDOWN is sent and IsTearingDown is not set,
                // so a SETUP chain still in progress continues.
                if (sessionData.SessionIdentifier == null)
                {
                    // Setup response not yet received. Do not send a Teardown request.
                    return;
                }

                sessionData.IsTearingDown = true;
                tearDownRequest = CreateRequest(RtspMethod.Teardown, sessionData.PresentationUrl);
                if (onvifBackchannelNegotiationEnabled)
                {
                    tearDownRequest.Require = OnvifBackchannelRequireHeaderValue;
                }
            }

            log.Debug("Canceling");
            cancellationTokenSource.Value?.Cancel();

            try
            {
                SendRequest(tearDownRequest);
            }
            catch (MediaException error)
            {
                log.Warn($"Could not send TEARDOWN request: {error}");

                return; // If we can't send the request we will not wait for its response.
            }

            // WaitAny returns the index of the signalled handle or WaitTimeout after
            // TearDownTimeout; a timeout is only logged.
            int teardownEventResult = WaitHandle.WaitAny(
                new WaitHandle[] { tearDownEventWaitHandle, abortStreamingEventWaitHandle },
                TearDownTimeout);
            if (teardownEventResult == WaitHandle.WaitTimeout)
            {
                log.Info("No TEARDOWN response received.");
            }

            // Waits for the cancelled keep-alive loop so that no OPTIONS is still sending when
            // this handler returns.
            periodicRtspOptionsTask.Value?.Wait();
        }

        /// <summary>
        /// The wait handle is set first so that an end-streaming handler blocked on TEARDOWN wakes
        /// right away; the loop is then cancelled and awaited before its token source is disposed.
        /// </summary>
        private void HandleConnectorAbortStreamingRequested(object sender, EventArgs e)
        {
            log.Info("AbortStreamingRequested event received.");

            abortStreamingEventWaitHandle.Set();

            cancellationTokenSource.Value?.Cancel();

            periodicRtspOptionsTask.Value?.Wait();

            DisposeCancellationTokenSource();
        }

        /// <summary>
        /// Builds a request and registers it so ReceiveResponse can match the answer. The
        /// Authorization header is generated before taking the lock; the sequence number is read
        /// and incremented under it, keeping numbers unique and increasing. The header is stored
        /// with the request so the 401 path can compare realms.
        /// </summary>
        private RtspRequest CreateRequest(RtspMethod rtspMethod, Uri url)
        {
            var authorizationHeader = GetAuthorizationHeader(rtspMethod, url);

            lock (sessionData)
            {
                var rtspRequest = new RtspRequest(rtspMethod, url, sessionData.NextRequestSequenceNumber);
                sessionData.NextRequestSequenceNumber++;

                rtspRequest.UserAgent = sessionConfiguration.UserAgentName;
                if (sessionData.SessionIdentifier != null)
                {
                    rtspRequest.Session = sessionData.SessionIdentifier;
                }

                if (authorizationHeader != null)
                {
                    rtspRequest.Authorization = authorizationHeader.ToText();
                }

                sessionData.AddUnrespondedRequest(new RtspRequestData(rtspRequest, authorizationHeader));

                return rtspRequest;
            }
        }

        /// <summary>
        /// Returns null when no credentials are configured, so such requests carry no Authorization
        /// header. Authentication failures are rethrown as media exceptions naming the host.
        /// </summary>
        private IAuthorizationHeader GetAuthorizationHeader(RtspMethod rtspMethod, Uri url)
        {
            NetworkCredential credential = sessionConfiguration.Credentials;
            if (credential == null)
                return null;

            ResourceHost resourceHost = sessionConfiguration.ResourceHost;
            IAuthorizationHeader authorizationHeader;
            try
            {
                authorizationHeader = authenticationService.TryGenerateAuthorizationHeader(
                    resourceHost,
                    RtspMethodConverter.ToText(rtspMethod),
                    url,
                    credential,
                    sessionConfiguration.AllowBasicAuthentication);
            }
            catch (AuthenticationException error)
            {
                throw new AuthenticationMediaException(
                    $"Cannot use authentication challenge from {resourceHost.Address}.", error);
            }

            // In careless mode, the cached challenges are cleared after every use.
            if (UseCarelessMode)
            {
                authenticationService.ClearChallenges(resourceHost, credential.UserName);
            }

            return authorizationHeader;
        }

        /// <summary>
        /// Called only while the caller holds the session data lock, since the transport is read
        /// from session data by stream index.
        /// </summary>
        private RtspRequest CreateSetupRequest(StreamUrlData streamUrlData)
        {
            RtspRequest rtspRequest = CreateRequest(RtspMethod.Setup, streamUrlData.Url);
            rtspRequest.BlockSize = BlockSize.ToString(CultureInfo.InvariantCulture);
            rtspRequest.Transport = sessionData.GetRtspTransport(streamUrlData.Index);
            if (onvifBackchannelNegotiationEnabled)
            {
                rtspRequest.Require = OnvifBackchannelRequireHeaderValue;
            }

            return rtspRequest;
        }

        private RtspRequest CreateGetParameterRequest(Uri presentationUrl)
        {
            RtspRequest rtspRequest = CreateRequest(RtspMethod.GetParameter, presentationUrl);

            // The GET_PARAMETER body lists one parameter name per line, each followed by an RTSP
            // line break.
            var builder = new StringBuilder();
            foreach (string parameterName in sessionExtraData.ParameterNamesToGet)
            {
                builder.Append(parameterName);
                builder.Append(RtspMessage.LineBreak);
            }

            rtspRequest.Body = builder.ToString();

            return rtspRequest;
        }

        private RtspRequest CreatePlayRequest(Uri presentationUrl)
        {
            RtspRequest rtspRequest = CreateRequest(RtspMethod.Play, presentationUrl);

            if (onvifBackchannelNegotiationEnabled)
            {
                rtspRequest.Require = OnvifBackchannelRequireHeaderValue;
            }

            // An optional Range value from the extra data is passed through unchanged.
            if (sessionExtraData.PlayRange != null)
            {
                log.Debug("Requested range: {0}", sessionExtraData.PlayRange);
                rtspRequest.Range = sessionExtraData.PlayRange;
            }

            return rtspRequest;
        }

        /// <summary>
        /// Blocks on the asynchronous send; GetAwaiter().GetResult() rethrows the original
        /// exception rather than an AggregateException.
        /// </summary>
        private void SendRequest(RtspRequest rtspRequest)
        {
            SendRtspRequestAsync(rtspRequest, CancellationToken.None).GetAwaiter().GetResult();
        }

        private Task SendRtspRequestAsync(RtspRequest rtspRequest, CancellationToken ct)
        {
            log.Debug("Sending: {0}", rtspRequest);
            return serverConnector.SendRtspRequestAsync(rtspRequest, ct);
        }

        /// <summary>
        /// The field is set to null before the old source is disposed, so later readers see null
        /// instead of a disposed source.
        /// </summary>
        private void DisposeCancellationTokenSource()
        {
            CancellationTokenSource oldCancellationTokenSource = cancellationTokenSource.Value;
            cancellationTokenSource.Value = null;
            oldCancellationTokenSource?.Dispose();
        }

        /// <summary>
        /// Lets callers send SET_PARAMETER to the description URL with a one-line "name: value"
        /// body; a 200 answer needs no further action.
        /// </summary>
        private class RtspSessionController : IRtspSessionController
        {
            private readonly RtspClientSession rtspClientSession;

            public RtspSessionController(RtspClientSession rtspClientSession)
            {
                this.rtspClientSession = rtspClientSession;
            }

            public async Task SetParameterAsync(string name, string value)
            {
                Parameter.RequiresNotNull(name);
                Parameter.RequiresNotNull(value);

                RtspRequest rtspRequest = rtspClientSession.CreateRequest(
                    RtspMethod.SetParameter, rtspClientSession.sessionConfiguration.DescriptionUrl);
                var builder = new StringBuilder();
                builder.Append(Txt.I($"{name}: {value}"));
                builder.Append(RtspMessage.LineBreak);

                rtspRequest.Body = builder.ToString();
                await rtspClientSession.SendRtspRequestAsync(rtspRequest, CancellationToken.None);
            }
        }
    }
}
