using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.RtspClient;

/// <summary>
/// RTSP channel whose writes tell RTCP apart from other data.
/// </summary>
internal interface IRtspDataChannel : IExtendedDataChannel
{
    /// <summary>
    /// Writes data possibly including the newly joining frame header
    /// </summary>
    /// <param name="data">The data to write</param>
    /// <param name="isRtcp">Specifies if the data contains an RTCP packet or not</param>
    /// <param name="ct">A cancellation token</param>
    Task WriteAsync(IEnumerable<byte> data, bool isRtcp, CancellationToken ct);
}
