/*
 * Gives static access to media streaming services, with each method only forwarding to
 * TypeResolver.Resolve for its interface. Whether a call returns a new or a shared instance
 * depends on how the resolver is registered. The MP4, media type provider and SDP media properties
 * services are internal, so only this assembly can reach them.
 */
using Telvonex.MediaStreaming.Containers.Mp4;
using Telvonex.MediaStreaming.Protocols.Http;
using Telvonex.MediaStreaming.Protocols.Sdp;
using Telvonex.MediaStreaming.RtspClient.Rtp;

namespace Telvonex.MediaStreaming;

public static class ObjectProvider {
    public static IMediaFrameReader GetMediaFrameReader() =>
        TypeResolver.Resolve<IMediaFrameReader>();

    public static IHttpRequestReader GetHttpRequestReader() =>
        TypeResolver.Resolve<IHttpRequestReader>();

    public static IHttpResponseReader GetHttpResponseReader() =>
        TypeResolver.Resolve<IHttpResponseReader>();

    public static ITelvonexMediaTypeService GetTelvonexMediaTypeService() =>
        TypeResolver.Resolve<ITelvonexMediaTypeService>();

    public static ISdpFmtpService GetSdpFmtpService() =>
        TypeResolver.Resolve<ISdpFmtpService>();

    internal static IMp4Service GetMp4Service() =>
        TypeResolver.Resolve<IMp4Service>();

    internal static ITelvonexMediaTypeProviderService GetTelvonexMediaTypeProviderService() =>
        TypeResolver.Resolve<ITelvonexMediaTypeProviderService>();

    internal static ISdpMediaPropertiesService GetSdpMediaPropertiesService() =>
        TypeResolver.Resolve<ISdpMediaPropertiesService>();
}
