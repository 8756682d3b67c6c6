/*
 * Records wallclock-to-media time pairs and maps a wallclock time to a media time, possibly null.
 */
namespace Telvonex.MediaStreaming.RtspClient.Rtp;

internal interface IWallclockMediaTimeMapping
{
    void OfferMapping(DateTime wallclockTime, DateTime mediaTime);

    DateTime? GetMediaTime(DateTime wallclockTime);
}
