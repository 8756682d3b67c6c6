namespace Telvonex.MediaStreaming;

/// <summary>
/// Shifts times by an adjustment; the result carries the kind given at construction.
/// </summary>
internal class TimeAdjuster : ITimeAdjuster
{
    private readonly DateTimeKind kind;

    public TimeAdjuster(DateTimeKind kind)
    {
        this.kind = kind;
    }

    public TimeSpan Adjustment { get; set; }

    public DateTime GetAdjustedTime(DateTime time)
    {
        return DateTime.SpecifyKind(time + Adjustment, kind);
    }
}
