namespace Telvonex.MediaStreaming.TimeMapping.Private;

/// <summary>
/// Represents a time modifier which makes adjustments to media frames.
/// </summary>
internal interface ITimeModifier : IWriteFilter<MediaFrame>
{
    /// <summary>
    /// Gets or sets the adjustment strategy to use for adjusting media frames.
    /// </summary>
    ITimeAdjustmentStrategy? AdjustmentStrategy { get; set; }

    /// <summary>
    /// Gets or sets the filter to forward adjusted media frames to.
    /// </summary>
    IWriteFilter<MediaFrame>? Output { get; set; }
}
