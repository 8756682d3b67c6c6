/*
 * Reads image properties out of an MPEG-4 configuration header.
 */
namespace Telvonex.MediaStreaming.IsoIec14496
{
    internal interface IMpeg4ConfigurationService
    {
        ImageProperties GetImageProperties(Mpeg4ConfigHeader configHeader);
    }
}
