/*
 * Video configuration data exposing a color description that may be null.
 */
using Telvonex.MediaStreaming.Codecs;

namespace Telvonex.MediaStreaming;

public interface IVideoConfigurationData
{
    ColorDescription? ColorDescription { get; }
}
