/*
 * Builds an RTSP client whose transport URL is HTTP or HTTPS and wires it into a byte filter
 * thread that produces media frames for an output filter. Both public entry points check the URL
 * scheme, split one HttpRtspClientConfiguration into session, extra-data, transport and RTP
 * configurations, then pass them to internal overloads. Those overloads create a server connector,
 * create a client session on that connector, make the connector the thread's source and input with
 * a stream parser as its output, and start a filter controller. InitializeHttpRtspClient only does
 * this wiring, while StreamAsync also runs the thread until it ends and then disposes the session.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core.Logging;

using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.HttpAuthentication;
using Telvonex.MediaStreaming.Protocols.Rtsp;
using Telvonex.MediaStreaming.RtspClient.HttpConnection;


namespace Telvonex.MediaStreaming.RtspClient.Private {

	/// <summary>
	/// Service to initialize and start a Http Rtsp Client.
	/// </summary>
	internal class HttpRtspClientInitializerService : IHttpRtspClientInitializerService {

		/// <summary>
		/// Used only when the transport URL scheme is exactly "rtsp"; see GetDataChannelProvider.
		/// </summary>
		private readonly IRtspTcpTransportService rtspTcpTransportService;
		private readonly IRtspHttpTransportService rtspHttpTransportService;
		private readonly IAuthenticationService authenticationService;
		/// <summary>
		/// Shared by every session and filter controller this service creates.
		/// </summary>
		private readonly ITimeSource timeSource;

		/// <summary>
		/// Creates a new HttpRtspClientInitializerService.
		/// </summary>
		public HttpRtspClientInitializerService(IRtspTcpTransportService rtspTcpTransportService, IRtspHttpTransportService rtspHttpTransportService, IAuthenticationService authenticationService, ITimeSource timeSource) {
			this.rtspTcpTransportService = rtspTcpTransportService;
			this.rtspHttpTransportService = rtspHttpTransportService;
			this.authenticationService = authenticationService;
			this.timeSource = timeSource;
		}

		/// <inheritdoc/>
		public void InitializeHttpRtspClient(ByteFilterThread byteFilterThread, IWriteFilter<MediaFrame> outputFilter, HttpRtspClientConfiguration clientConfiguration) {
			HttpConnectionConfiguration httpConnectionConfiguration = clientConfiguration.HttpConnectionConfiguration;
			RtspClientSessionParameters rtspClientSessionParameters = clientConfiguration.RtspClientSessionParameters;
			// Runs before any configuration object is built, so a URL with a scheme such as "ftp"
			// throws GeneralMediaException and nothing is created.
			CheckSupportedRtspHttpScheme(httpConnectionConfiguration.Url.Scheme);

			// Takes the scheme from the RTSP base URI but the host and port from the HTTP URL; for
			// example, a base URI with scheme rtsp and an HTTP URL on port 8080 give a host with
			// scheme rtsp, the HTTP URL's host and port 8080.
			var resourceHost = new ResourceHost(rtspClientSessionParameters.BaseUri.Scheme, httpConnectionConfiguration.Url.Host, httpConnectionConfiguration.Url.Port);

			// The last two arguments are fixed to false for every client built here.
			var rtspSessionConfiguration = new RtspSessionConfiguration(rtspClientSessionParameters.BaseUri, resourceHost,
				httpConnectionConfiguration.Credentials, rtspClientSessionParameters.AllowBasicAuthentication, rtspClientSessionParameters.UserAgentName, clientConfiguration.UseCarelessMode, httpConnectionConfiguration.InterfaceId, httpConnectionConfiguration.CustomAuthenticationHeader, rtspClientSessionParameters.OnvifBackchannelNegotiationEnabled,
				false, false);
			var rtspClientSessionExtraData = new RtspClientSessionExtraData(rtspClientSessionParameters.IsOnlyVideoRequested, rtspClientSessionParameters.PlayRange,
				rtspClientSessionParameters.NptStartTime, rtspClientSessionParameters.ParameterNamesToGet, clientConfiguration.StreamParameterReceived, rtspClientSessionParameters.MediaTimeMappingUpdated);
			// This path passes the configured HttpPostContentLength, while StreamAsync passes the
			// constant 32767 in that position.
			var rtspTransportConfiguration = new RtspTransportConfiguration(httpConnectionConfiguration.Url, httpConnectionConfiguration.ConnectTimeout,
				httpConnectionConfiguration.KeepConnectionTimeout, httpConnectionConfiguration.RemoteCertificateValidationCallback,
				httpConnectionConfiguration.AdditionalHeaders, httpConnectionConfiguration.HttpPostContentLength, clientConfiguration.HttpConnectionConfiguration.ProxyAddress);
			var rtpSessionConfiguration = new RtpSessionConfiguration(clientConfiguration.ClockDriftSettings.CompensationThreshold,
				clientConfiguration.ClockDriftSettings.WallclockDriftTolerance, clientConfiguration.MaxRtpSequenceNumberGap, clientConfiguration.UseCarelessMode,
				clientConfiguration.DefaultVideoFrameRate, clientConfiguration.H264MediaSubtype, clientConfiguration.H265MediaSubtype);

			// Returns once the session and filter controller are started; the thread is not run
			// here and the session is not disposed here.
			InitializeRtspClient(byteFilterThread, outputFilter, rtspSessionConfiguration, rtspTransportConfiguration, rtspClientSessionExtraData, rtpSessionConfiguration,
				rtspClientSessionParameters.PublishController);
		}

		/// <inheritdoc/>
		public Task StreamAsync(ByteFilterThread byteFilterThread, IWriteFilter<MediaFrame> outputFilter, Action streamingStarted, HttpRtspClientConfiguration clientConfiguration,
			IFilterThreadRunnerService filterThreadRunnerService, CancellationToken ct) {

			HttpConnectionConfiguration httpConnectionConfiguration = clientConfiguration.HttpConnectionConfiguration;
			RtspClientSessionParameters rtspClientSessionParameters = clientConfiguration.RtspClientSessionParameters;
			CheckSupportedRtspHttpScheme(httpConnectionConfiguration.Url.Scheme);

			var resourceHost = new ResourceHost(rtspClientSessionParameters.BaseUri.Scheme, httpConnectionConfiguration.Url.Host, httpConnectionConfiguration.Url.Port);

			var rtspSessionConfiguration = new RtspSessionConfiguration(rtspClientSessionParameters.BaseUri, resourceHost,
				httpConnectionConfiguration.Credentials, rtspClientSessionParameters.AllowBasicAuthentication, rtspClientSessionParameters.UserAgentName, clientConfiguration.UseCarelessMode, httpConnectionConfiguration.InterfaceId, httpConnectionConfiguration.CustomAuthenticationHeader, rtspClientSessionParameters.OnvifBackchannelNegotiationEnabled,
				false, false);
			var rtspClientSessionExtraData = new RtspClientSessionExtraData(rtspClientSessionParameters.IsOnlyVideoRequested, rtspClientSessionParameters.PlayRange,
				rtspClientSessionParameters.NptStartTime, rtspClientSessionParameters.ParameterNamesToGet, clientConfiguration.StreamParameterReceived, rtspClientSessionParameters.MediaTimeMappingUpdated);
			// Passes 32767 where InitializeHttpRtspClient passes HttpPostContentLength, so on this
			// path the configured value is not used.
			var rtspTransportConfiguration = new RtspTransportConfiguration(httpConnectionConfiguration.Url, httpConnectionConfiguration.ConnectTimeout,
				httpConnectionConfiguration.KeepConnectionTimeout, httpConnectionConfiguration.RemoteCertificateValidationCallback,
				httpConnectionConfiguration.AdditionalHeaders, 32767, httpConnectionConfiguration.ProxyAddress);
			var rtpSessionConfiguration = new RtpSessionConfiguration(clientConfiguration.ClockDriftSettings.CompensationThreshold,
				clientConfiguration.ClockDriftSettings.WallclockDriftTolerance, clientConfiguration.MaxRtpSequenceNumberGap, clientConfiguration.UseCarelessMode,
				clientConfiguration.DefaultVideoFrameRate, clientConfiguration.H264MediaSubtype, clientConfiguration.H265MediaSubtype);

			// The returned task completes when the filter thread runner finishes, or faults with
			// the runner's exception.
			return StreamAsync(byteFilterThread, outputFilter, streamingStarted, rtspSessionConfiguration, rtspTransportConfiguration, rtspClientSessionExtraData, rtpSessionConfiguration,
				rtspClientSessionParameters.PublishController, filterThreadRunnerService, ct);
		}

		private void CheckSupportedRtspHttpScheme(string urlScheme) {
			// Plain string comparison against the lowercase constants "http" and "https"; Uri
			// normalizes its scheme to lowercase, so "HTTP" in the source URL still passes.
			if (urlScheme != Uri.UriSchemeHttp && urlScheme != Uri.UriSchemeHttps) {
				throw new GeneralMediaException(urlScheme + " is not a supported URL scheme.");
			}
		}

		internal void InitializeRtspClient(ByteFilterThread byteFilterThread, IWriteFilter<MediaFrame> outputFilter, RtspSessionConfiguration rtspSessionConfiguration, RtspTransportConfiguration rtspTransportConfiguration, RtspClientSessionExtraData rtspClientSessionExtraData, RtpSessionConfiguration rtpSessionConfiguration, Action<IRtspSessionController> publishController) {
			// The connector is created first because both the session and the filter thread setup
			// need the same instance.
			IRtspServerConnector connector = CreateRtspServerConnector(rtspSessionConfiguration, rtspTransportConfiguration);

			RtspClientSession session = CreateRtspClientSession(rtspSessionConfiguration, rtspClientSessionExtraData, connector, rtspTransportConfiguration, publishController);
			SetupFilterThread(byteFilterThread, outputFilter, rtspClientSessionExtraData, rtpSessionConfiguration, session, connector);
		}

		/// <summary>
		/// Unlike the public overloads this does not check the scheme, so a transport URL with
		/// scheme "rtsp" is accepted here and handled by the TCP transport service.
		/// </summary>
		internal async Task StreamAsync(ByteFilterThread byteFilterThread, IWriteFilter<MediaFrame> outputFilter, Action streamingStarted, RtspSessionConfiguration rtspSessionConfiguration,
			RtspTransportConfiguration rtspTransportConfiguration, RtspClientSessionExtraData rtspClientSessionExtraData, RtpSessionConfiguration rtpSessionConfiguration, Action<IRtspSessionController> publishController,
			IFilterThreadRunnerService filterThreadRunnerService, CancellationToken ct) {

			Log.Debug("Start streaming for {0}", byteFilterThread.ThreadName);

			IRtspServerConnector connector = CreateRtspServerConnector(rtspSessionConfiguration, rtspTransportConfiguration);

			using RtspClientSession session = CreateRtspClientSession(rtspSessionConfiguration, rtspClientSessionExtraData, connector, rtspTransportConfiguration, publishController);
			// The session on the line above is declared with using, so it is disposed when this
			// method exits, after the finally block has logged, whether the runner completed, was
			// cancelled or threw.
			SetupFilterThread(byteFilterThread, outputFilter, rtspClientSessionExtraData, rtpSessionConfiguration, session, connector);
			try {
				// Cancellation is left to the runner through ct; any exception propagates to the
				// caller after "Streaming ended" is logged.
				await filterThreadRunnerService.ExecuteAsync(byteFilterThread, streamingStarted, ct);
			}
			finally {
				Log.Debug("Streaming ended");
			}
		}

		private void SetupFilterThread(ByteFilterThread byteFilterThread, IWriteFilter<MediaFrame> outputFilter, RtspClientSessionExtraData rtspClientSessionExtraData, RtpSessionConfiguration rtpSessionConfiguration, RtspClientSession session, IRtspServerConnector connector) {
			// The callback is optional; with no callback no handler is attached and received
			// parameters are not forwarded.
			if (rtspClientSessionExtraData.StreamParameterReceived != null) {
				// Subscribed before session.Start so the handler is attached before the session
				// begins any work.
				session.GetParameterReceived += (sender, args) => rtspClientSessionExtraData.StreamParameterReceived(args.Parameter.Name, args.Parameter.Value);
			}
			session.Start();
			var rtspStreamParser = new RtspStreamParser(session);
			// The connector is both the thread's source and its input; bytes read from it go to
			// the parser, which reads RTSP data for this session.
			byteFilterThread.Source = connector;
			byteFilterThread.Input = connector;
			byteFilterThread.Output = rtspStreamParser;

			// Started last, after the thread has its source, input and output and the session is
			// running.
			var filterController = new FilterController(session, connector, rtspStreamParser, outputFilter, rtpSessionConfiguration, timeSource, rtspClientSessionExtraData.MediaTimeMappingUpdated);
			filterController.Start();
		}

		private RtspClientSession CreateRtspClientSession(RtspSessionConfiguration rtspSessionConfiguration, RtspClientSessionExtraData rtspClientSessionExtraData, IRtspServerConnector connector, RtspTransportConfiguration rtspTransportConfiguration, Action<IRtspSessionController> publishController) {
			// Only the careless-mode flag is taken from the session configuration to build the
			// per-session data.
			var rtspClientSessionData = new RtspClientSessionData(rtspSessionConfiguration.UseCarelessMode);
			return new RtspClientSession(connector, timeSource, authenticationService, rtspClientSessionData, rtspSessionConfiguration, rtspClientSessionExtraData, rtspTransportConfiguration, publishController);
		}

		private IRtspServerConnector CreateRtspServerConnector(RtspSessionConfiguration rtspSessionConfiguration, RtspTransportConfiguration rtspTransportConfiguration) {
			GetRtspDataChannelAsync getRtspDataChannelAsync = GetDataChannelProvider(rtspSessionConfiguration, rtspTransportConfiguration);

			// The connector gets a delegate that yields the data channel, plus the transport's
			// connect timeout.
			return new RtspServerConnector(getRtspDataChannelAsync, rtspTransportConfiguration.ConnectTimeout);
		}

		private GetRtspDataChannelAsync GetDataChannelProvider(RtspSessionConfiguration rtspSessionConfiguration, RtspTransportConfiguration rtspTransportConfiguration) {
			var transportUrlScheme = rtspTransportConfiguration.TransportUrl.Scheme;

			// Matching is exact and case-sensitive: "rtsp" uses the TCP transport, "http" and
			// "https" use the HTTP transport, and any other scheme throws through
			// Asserter.FailException.
			switch (transportUrlScheme) {
				case "rtsp":
					return rtspTcpTransportService.GetDataChannelProvider(rtspSessionConfiguration, rtspTransportConfiguration);
				case "http":
				case "https":
					return rtspHttpTransportService.GetHttpDataChannelProvider(rtspSessionConfiguration, rtspTransportConfiguration);
				default:
					throw Core.Contracts.Asserter.FailException($"Unsupported RTSP transport URL scheme: {transportUrlScheme}");
			}
		}
	}
}
