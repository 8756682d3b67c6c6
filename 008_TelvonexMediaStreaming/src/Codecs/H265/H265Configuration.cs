/*
 * Pairs the image properties and the decoder configuration data that come from one parsed sequence
 * parameter set; both are fixed at construction.
 */
namespace Telvonex.MediaStreaming.Codecs.H265
{
    internal class H265Configuration
    {
        public H265Configuration(ImageProperties imageProperties, H265ConfigurationData configurationData)
        {
            ImageProperties = imageProperties;
            ConfigurationData = configurationData;
        }

        public ImageProperties ImageProperties { get; }

        public H265ConfigurationData ConfigurationData { get; }
    }
}
