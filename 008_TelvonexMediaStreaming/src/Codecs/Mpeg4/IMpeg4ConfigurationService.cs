/*
 * Contract for reading image properties from MPEG-4 configuration data.
 */
namespace Telvonex.MediaStreaming.Codecs.Mpeg4
{
    internal interface IMpeg4ConfigurationService
    {
        ImageProperties GetImageProperties(DataSpan configurationData);
    }
}
