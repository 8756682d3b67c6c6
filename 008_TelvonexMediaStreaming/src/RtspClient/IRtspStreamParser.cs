namespace Telvonex.MediaStreaming.RtspClient;

/// <summary>
/// A service that determines the type of the received message by parsing the first couple of bytes of the stream
/// </summary>
internal interface IRtspStreamParser : IByteWriteFilter
{
    /// <summary>
    /// Registers an incoming channel to pass the rest of its data onto the given receiver<br />
    /// Only the RTP/RTCP messages needs to be registered<br />
    /// </summary>
    /// <param name="channelId">The unique channel identifier</param>
    /// <param name="receiver">The receiver to which to pass along received data for this channel to</param>
    void RegisterChannel(int channelId, IByteWriteFilter receiver);

    /// <summary>
    /// Unregisters an incoming channel<br />
    /// Only the RTP/RTCP messages needs to be registered<br />
    /// </summary>
    /// <param name="channelId">The unique channel identifier</param>
    void UnregisterChannel(int channelId);
}
