namespace Telvonex.MediaStreaming.TimeMapping.Private;

/// <summary>
/// Represents a strategy for making adjustments to media frames.
/// </summary>
internal interface ITimeAdjustmentStrategy
{
    /// <summary>
    /// Gets the time adjustment to be applied to <paramref name="frame" />.
    /// </summary>
    TimeSpan GetNextAdjustment(MediaFrame frame);
}
