/*
 * Puts the reading of the current UTC time behind one interface method.
 */
namespace Telvonex.MediaStreaming;

internal interface ITimeSource
{
    DateTime GetUtcTime();
}
