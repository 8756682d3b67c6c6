/*
 * Keeps the offset between wallclock and media time from the first pair offered and applies it to
 * later wallclock times. Later offers are ignored, and queries return null until a pair is
 * offered.
 */
using System;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    internal class WallclockMediaTimeMapping : IWallclockMediaTimeMapping
    {
        private TimeSpan? offset;
        private DateTimeKind mediaTimeKind;

        public void OfferMapping(DateTime wallclockTime, DateTime mediaTime)
        {
            if (IsMappingOffered())
            {
                return;
            }
            
            log.Debug("Wallclock time received: {0:HH:mm:ss.fffffff}, media time: {1:HH:mm:ss.fffffff}", wallclockTime, mediaTime);
            // Example: wallclock 10:00:00 with media 00:00:05 maps a later wallclock 10:00:02 to
            // 00:00:07.
            offset = mediaTime - wallclockTime;
            mediaTimeKind = mediaTime.Kind;
        }

        public DateTime? GetMediaTime(DateTime wallclockTime)
        {
            // The result takes the Kind of the first media time, whatever the wallclock's Kind.
            return IsMappingOffered() ? (DateTime?) DateTime.SpecifyKind(GetMediaTimeFromWallclock(wallclockTime, offset.Value), mediaTimeKind) : null;
        }

        private static DateTime GetMediaTimeFromWallclock(DateTime wallclockTime, TimeSpan offsetValue)
        {
            // A sum before year 1 clamps to DateTime.MinValue.
            return wallclockTime.Ticks + offsetValue.Ticks >= 0 ? wallclockTime + offsetValue : DateTime.MinValue;
        }

        private bool IsMappingOffered()
        {
            return offset != null;
        }

        private readonly ILog log = Log.Create();
    }
}
