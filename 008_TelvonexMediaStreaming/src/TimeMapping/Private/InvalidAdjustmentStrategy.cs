/*
 * Strategy that throws TimeMediaException for any frame, so media content frames cannot pass a
 * TimeModifier until another strategy is assigned.
 */
using System;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.TimeMapping.Private;

internal class InvalidAdjustmentStrategy : ITimeAdjustmentStrategy
{
    public TimeSpan GetNextAdjustment(MediaFrame frame)
    {
        throw new TimeMediaException("No valid time adjustment has been set");
    }
}
