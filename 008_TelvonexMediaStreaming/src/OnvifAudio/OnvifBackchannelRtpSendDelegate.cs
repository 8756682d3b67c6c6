/*
 * Signature for sending one audio payload as RTP through an RTSP connector; sequence number and
 * RTP timestamp are ref parameters, so the callee can advance the caller's counters.
 */
using Telvonex.MediaStreaming.RtspClient;

namespace Telvonex.MediaStreaming.OnvifAudio;

internal delegate void OnvifBackchannelRtpSendDelegate(
    RtspServerConnector connector,
    byte rtpChannel,
    byte payloadType,
    BackchannelAudioFormat format,
    byte[] normalizedPayload,
    TimeSpan writeTimeout,
    ref ushort sequenceNumber,
    ref uint rtpTimestamp,
    uint synchronizationSource,
    CancellationToken ct
);
