/*
 * Pairs a parsed movie-fragment box with the byte position given for it, both fixed at
 * construction.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    internal class MovieFragmentBoxInfo
    {
        public MovieFragmentBoxInfo(MovieFragmentBox movieFragmentBox, uint boxPosition)
        {
            Box = movieFragmentBox;
            BoxPosition = boxPosition;
        }

        public uint BoxPosition { get; }

        public MovieFragmentBox Box { get; }
    }
}
