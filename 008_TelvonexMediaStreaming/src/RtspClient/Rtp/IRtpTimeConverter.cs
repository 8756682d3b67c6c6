namespace Telvonex.MediaStreaming.RtspClient.Rtp;

/// <summary>
/// A component which converts RTP times to media times.
/// </summary>
internal interface IRtpTimeConverter
{
    /// <summary>
    /// Gets the clock rate of this converter which should reflect the actual RTP clock rate.
    /// </summary>
    int RtpClockRate { get; }

    /// <summary>
    /// Converts the specified extended RTP time to the corresponding <see cref="DateTime" />.
    /// </summary>
    DateTime GetMediaTime(uint rtpTime);
}
