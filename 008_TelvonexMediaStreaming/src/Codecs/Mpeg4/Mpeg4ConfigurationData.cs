/*
 * Wraps MPEG-4 decoder configuration bytes as video configuration data with a default color
 * description: every field unspecified and the range limited.
 */
namespace Telvonex.MediaStreaming.Codecs.Mpeg4
{
    internal class Mpeg4ConfigurationData : IVideoConfigurationData
    {
        public Mpeg4ConfigurationData(ByteArraySpan data)
        {
            Data = data;
        }

        public ByteArraySpan Data { get; }

        public ColorDescription ColorDescription { get; } = new ColorDescription();
    }
}
