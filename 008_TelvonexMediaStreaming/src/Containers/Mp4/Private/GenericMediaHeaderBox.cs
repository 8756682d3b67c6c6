/*
 * Abstract base for media header boxes that only passes version and flags through to FullBox.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal abstract class GenericMediaHeaderBox : FullBox
{
    protected GenericMediaHeaderBox(byte version, uint flags) 
        : base(version, flags)
    {
    }
}
