/*
 * Pairs image properties with H.264 configuration data in one read-only holder; the constructor
 * stores both references without checking for null.
 */
namespace Telvonex.MediaStreaming.Codecs.H264
{
    internal class H264Configuration
    {
        public H264Configuration(ImageProperties imageProperties, H264ConfigurationData h264ConfigurationData)
        {
            this.ImageProperties = imageProperties;
            this.H264ConfigurationData = h264ConfigurationData;
        }

        public ImageProperties ImageProperties { get; }
        public H264ConfigurationData H264ConfigurationData { get; }
    }
}
