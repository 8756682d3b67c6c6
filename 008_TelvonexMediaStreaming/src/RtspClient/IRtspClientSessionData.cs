using Telvonex.MediaStreaming.Protocols.Rtsp;
using Telvonex.MediaStreaming.Protocols.Sdp;
using Telvonex.MediaStreaming.RtspClient.Rtp;

namespace Telvonex.MediaStreaming.RtspClient;

/// <summary>
/// Holds the state of one RTSP session; Reset returns it to the start for a new session.
/// </summary>
internal interface IRtspClientSessionData
{
    RtspClientState State { get; set; }
    bool IsTearingDown { get; set; }
    string? SessionIdentifier { get; set; }
    Uri SdpControlBaseUrl { get; set; }
    Uri PresentationUrl { get; set; }
    IReadOnlyList<SdpMediaDescription> SdpMediaDescriptions { get; set; }
    RtspResponse PlayResponse { get; set; }
    DateTime MediaStartTime { get; set; }
    DateTime ReceiverStartTime { get; set; }
    /// <summary>
    /// CSeq given to the next request; responses are matched to requests by this number.
    /// </summary>
    int NextRequestSequenceNumber { get; set; }

    string GetRtspTransport(int streamIndex);

    /// <summary>
    /// Requests stay here until their response arrives, so responses can be paired with them by
    /// CSeq.
    /// </summary>
    void AddUnrespondedRequest(RtspRequestData requestData);

    /// <summary>
    /// Returns the corresponding request if the following criteria are met, else null:<br />
    /// - There is an unresponded request with CSeq equal to that of <paramref name="response" /><br />
    /// - It was sent the least amount of time ago among all unresponded requests with CSeq equal to that of <paramref name="response" />
    /// </summary>
    RtspRequestData? TryGetCorrespondingRequest(RtspResponse response);

    void SetStreamUrls(IReadOnlyList<Uri> urls);

    /// <summary>
    /// Returns stream URLs in turn during SETUP, one per media description.
    /// </summary>
    StreamUrlData GetNextStreamUrl();

    /// <summary>
    /// SETUP responses are stored per stream URL and read back later by that URL.
    /// </summary>
    void SetSetupResponse(Uri streamUrl, RtspResponse response);

    RtspResponse GetSetupResponse(Uri streamUrl);

    void Reset();
}
