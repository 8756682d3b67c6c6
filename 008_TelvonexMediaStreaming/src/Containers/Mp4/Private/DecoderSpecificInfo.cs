/*
 * Base for decoder-specific info descriptors, all of which serialize under the DecSpecificInfoTag
 * tag.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal abstract class DecoderSpecificInfo : BaseDescriptor
{
    public override ElementaryStreamDescriptorTag Tag => ElementaryStreamDescriptorTag.DecSpecificInfoTag;
}
