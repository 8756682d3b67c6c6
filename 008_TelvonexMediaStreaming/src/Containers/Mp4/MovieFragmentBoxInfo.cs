/*
 * Pairs a parsed movie fragment box with the position at which the box was found.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal class MovieFragmentBoxInfo
    {
        public MovieFragmentBoxInfo(MovieFragmentBox movieFragmentBox, uint boxPosition)
        {
            this.Box = movieFragmentBox;
            this.BoxPosition = boxPosition;
        }

        public uint BoxPosition { get; }

        public MovieFragmentBox Box { get; }
    }
}
