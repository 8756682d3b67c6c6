namespace Telvonex.MediaStreaming;

/// <summary>
/// The machine's clock in UTC.
/// </summary>
internal class TimeSource : ITimeSource
{
    public DateTime GetUtcTime() => DateTime.UtcNow;
}
