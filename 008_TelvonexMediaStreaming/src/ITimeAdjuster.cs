/*
 * Holds a settable time offset and maps a given DateTime to an adjusted one.
 */
namespace Telvonex.MediaStreaming;

internal interface ITimeAdjuster
{
    TimeSpan Adjustment
    {
        get;
        set;
    }

    DateTime GetAdjustedTime(DateTime time);
}
