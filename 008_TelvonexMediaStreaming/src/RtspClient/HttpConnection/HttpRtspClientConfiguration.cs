using System;

namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

/// <summary>
/// Configuration of an HTTP RTSP client.
/// </summary>
public class HttpRtspClientConfiguration
{
    /// <summary>
    /// Creates an instance of the <see cref="HttpRtspClientConfiguration"/> class.
    /// </summary>
    /// <param name="rtspClientSessionParameters">The parameters of the RTSP client session.</param>
    /// <param name="httpConnectionConfiguration">The configuration of the HTTP connection.</param>
    /// <param name="clockDriftSettings">Clock drift settings used in PTS calculations.</param>
    /// <param name="maxRtpSequenceNumberGap">The selected maximum RTP sequence number gap.</param>
    /// <param name="streamStartTime">The stream start time.</param>
    /// <param name="streamParameterReceived">Action that is called when stream parameters changes.</param>
    /// <param name="useCarelessMode">Whether to use careless mode.</param>
    /// <param name="defaultVideoFrameRate">Default video frame rate.</param>
    /// <param name="h264MediaSubtype">Media subtype to use for H.264.</param>
    /// <param name="h265MediaSubtype">Media subtype to use for H.265.</param>
    public HttpRtspClientConfiguration(RtspClientSessionParameters rtspClientSessionParameters,
        HttpConnectionConfiguration httpConnectionConfiguration,
        ClockDriftSettings clockDriftSettings, int maxRtpSequenceNumberGap,
        DateTime? streamStartTime = null, StreamParameterReceivedAction? streamParameterReceived = null,
        bool useCarelessMode = false,
        double? defaultVideoFrameRate = null,
        DirectShowMediaSubtype h264MediaSubtype = DirectShowMediaSubtype.H264,
        DirectShowMediaSubtype h265MediaSubtype = DirectShowMediaSubtype.Hevc)
    {
        // When streamStartTime is given, the session parameters are rebuilt with it as the NPT
        // start time. The two positional nulls in that rebuild replace whatever the original
        // carried in those slots, so the original's values there are lost. When streamStartTime is
        // null, the passed object is kept as is, including any start time it already held.
        RtspClientSessionParameters = streamStartTime is null
            ? rtspClientSessionParameters
            : new RtspClientSessionParameters(rtspClientSessionParameters.BaseUri,
                rtspClientSessionParameters.UserAgentName,
                rtspClientSessionParameters.ParameterNamesToGet, rtspClientSessionParameters.IsOnlyVideoRequested,
                rtspClientSessionParameters.PlayRange, rtspClientSessionParameters.AllowBasicAuthentication,
                streamStartTime, null, null, rtspClientSessionParameters.OnvifBackchannelNegotiationEnabled);
        HttpConnectionConfiguration = httpConnectionConfiguration;
        ClockDriftSettings = clockDriftSettings;
        MaxRtpSequenceNumberGap = maxRtpSequenceNumberGap;
        StreamParameterReceived = streamParameterReceived;
        UseCarelessMode = useCarelessMode;
        DefaultVideoFrameRate = defaultVideoFrameRate;
        H264MediaSubtype = h264MediaSubtype;
        H265MediaSubtype = h265MediaSubtype;
    }

    public RtspClientSessionParameters RtspClientSessionParameters { get; private set; }

    public HttpConnectionConfiguration HttpConnectionConfiguration { get; private set; }

    public ClockDriftSettings ClockDriftSettings { get; private set; }

    public int MaxRtpSequenceNumberGap { get; private set; }

    /// <summary>
    /// This is read from the session parameters, so it reflects either streamStartTime or the start
    /// time the passed parameters already had.
    /// </summary>
    public DateTime? StreamStartTime => RtspClientSessionParameters.NptStartTime;

    public StreamParameterReceivedAction? StreamParameterReceived { get; private set; }

    public bool UseCarelessMode { get; private set; }

    public double? DefaultVideoFrameRate { get; private set; }

    public DirectShowMediaSubtype H264MediaSubtype { get; }

    public DirectShowMediaSubtype H265MediaSubtype { get; }
}
