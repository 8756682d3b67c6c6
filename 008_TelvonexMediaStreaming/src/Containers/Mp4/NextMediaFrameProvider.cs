/*
 * Hands out media frames one at a time with a one-frame lookahead, so callers can ask whether
 * another frame exists before taking it.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System.Collections.Generic;

    internal class NextMediaFrameProvider
    {
        private readonly IEnumerator<MediaFrame> enumerator;

        public NextMediaFrameProvider(IEnumerable<MediaFrame> frames)
        {
            this.enumerator = frames.GetEnumerator();
            // Advancing here makes HasMoreFrames true exactly when the sequence has a first
            // element.
            this.HasMoreFrames = this.enumerator.MoveNext();
        }

        public bool HasMoreFrames { get; private set; }

        public MediaFrame TryGetNextMediaFrame()
        {
            if (!this.HasMoreFrames)
            {
                // Once the sequence is used up, every call returns null.
                return null;
            }

            var mediaFrame = this.enumerator.Current;
            this.HasMoreFrames = this.enumerator.MoveNext();
            return mediaFrame;
        }
    }
}
