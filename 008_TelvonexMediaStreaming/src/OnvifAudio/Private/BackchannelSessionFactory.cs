/*
 * Builds a backchannel session from the connection behavior. It first creates the session and
 * transport configurations, then gets a TCP data-channel provider for them from the type resolver.
 * The connector, the RTSP client session and the stream parser are then built from those, in that
 * order, because each one needs the one before it. The Require-header flag reaches only the
 * session configuration, which lets each attempt by the session provider differ in that one
 * setting.
 */
using System;
using System.Threading;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Protocols.HttpAuthentication;
using Telvonex.MediaStreaming.RtspClient;
namespace Telvonex.MediaStreaming.OnvifAudio.Private;
sealed class BackchannelSessionFactory : IBackchannelSessionFactory
{
    private readonly OnvifBackchannelConnectionBehavior connectionBehavior;
    private readonly ILog log;
    public BackchannelSessionFactory(OnvifBackchannelConnectionBehavior connectionBehavior, ILog log)
    {
        this.connectionBehavior = connectionBehavior;
        this.log = log;
    }
    public IBackchannelSession CreateBackchannelSession(bool enableOnvifBackchannelRequireHeader, CancellationToken ct)
    {
        RtspSessionConfiguration sessionConfiguration = CreateSessionConfiguration(enableOnvifBackchannelRequireHeader);
        RtspTransportConfiguration transportConfiguration = CreateTransportConfiguration();
        GetRtspDataChannelAsync dataChannelProvider = CreateGetDataChannelProvider(sessionConfiguration, transportConfiguration);
        RtspServerConnector rtspServerConnector = new RtspServerConnector(dataChannelProvider, connectionBehavior.ConnectTimeout);
        RtspClientSession session = CreateSession(rtspServerConnector, sessionConfiguration, transportConfiguration);
        // The parser holds the client session so that the data it parses reaches that session.
        RtspStreamParser streamParser = new RtspStreamParser(session, 100, true);
        return new BackchannelSession(rtspServerConnector, session, streamParser, log, ct);
    }
    private RtspSessionConfiguration CreateSessionConfiguration(bool enableOnvifBackchannelRequireHeader)
    {
        // The resource host is taken from the description URL, with the port worked out by
        // GetUriPort.
        ResourceHost streamingResourceHost = new ResourceHost(connectionBehavior.DescriptionUrl.Scheme, connectionBehavior.DescriptionUrl.Host, GetUriPort(connectionBehavior.DescriptionUrl));
        // The enableOnvifBackchannelRequireHeader argument is passed through unchanged, so the
        // retry without the header changes only this configuration.
        return new RtspSessionConfiguration(connectionBehavior.DescriptionUrl, streamingResourceHost, connectionBehavior.Credentials, connectionBehavior.AllowBasicAuthentication, connectionBehavior.UserAgentName, false, connectionBehavior.InterfaceId, null, enableOnvifBackchannelRequireHeader, true, true);
    }
    private RtspTransportConfiguration CreateTransportConfiguration()
    {
        return new RtspTransportConfiguration(connectionBehavior.DescriptionUrl, connectionBehavior.ConnectTimeout, connectionBehavior.KeepConnectionTimeout, null, null, 32767, null);
    }
    private static GetRtspDataChannelAsync CreateGetDataChannelProvider(RtspSessionConfiguration sessionConfiguration, RtspTransportConfiguration transportConfiguration)
    {
        // The transport service comes from the type resolver, so the same configurations decide
        // how the data channel connects.
        return TypeResolver.Resolve<IRtspTcpTransportService>().GetDataChannelProvider(sessionConfiguration, transportConfiguration);
    }
    private static RtspClientSession CreateSession(RtspServerConnector connector, RtspSessionConfiguration sessionConfiguration, RtspTransportConfiguration transportConfiguration)
    {
        // Time and authentication services are also taken from the type resolver.
        return new RtspClientSession(connector, TypeResolver.Resolve<ITimeSource>(), TypeResolver.Resolve<IAuthenticationService>(), new RtspClientSessionData(false), sessionConfiguration, new RtspClientSessionExtraData(false, null, null, null, null, null), transportConfiguration, null);
    }
    /// <summary>
    /// An explicit non-default port is kept, for example :8554 gives 8554; otherwise 554 is used.
    /// </summary>
    private static int GetUriPort(Uri uri) => !uri.IsDefaultPort ? uri.Port : 554;
}
