/*
 * Pairs a media data box with a position so that absolute file offsets can be turned into offsets
 * within the box's media data span.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class MediaDataBoxInfo
{
    private readonly MediaDataBox mediaDataBox;

    public MediaDataBoxInfo(MediaDataBox mediaDataBox, uint position)
    {
        this.mediaDataBox = mediaDataBox;
        Position = position;
    }

    public DataSpan MediaDataSpan => mediaDataBox.MediaDataSpan;
    public uint Position { get; }
}
