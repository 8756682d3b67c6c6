/*
 * A MediaFrame write filter with a settable Adjustment and GetAdjustedTime.
 */
using System;

namespace Telvonex.MediaStreaming
{
    public interface ITimeModifier : IWriteFilter<MediaFrame>
    {
        TimeSpan Adjustment { get; set; }
        DateTime GetAdjustedTime(DateTime time);
    }
}
