/*
 * Base for decoder-specific info descriptors, fixing their tag to the decoder-specific info tag.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal abstract class DecoderSpecificInfo : BaseDescriptor
    {
        public override ElementaryStreamDescriptorTag Tag => ElementaryStreamDescriptorTag.DecSpecificInfoTag;
    }
}
