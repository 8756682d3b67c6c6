/*
 * Pairs a media data box with its position, giving fragment parsing both the data span and the
 * position that offsets into it are measured from.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal class MediaDataBoxInfo
    {
        private readonly MediaDataBox mediaDataBox;

        public MediaDataBoxInfo(MediaDataBox mediaDataBox, uint position)
        {
            this.mediaDataBox = mediaDataBox;
            this.Position = position;
        }

        public DataSpan MediaDataSpan => this.mediaDataBox.MediaDataSpan;

        public uint Position { get; }
    }
}
