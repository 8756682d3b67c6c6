using System;
using System.Threading;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Transfers media frames from the read-filter to the write-filter.
    /// </summary>
    public class MediaFrameFilterThread : FilterThread
    {
        private IMediaFrameReadFilter input;
        private IWriteFilter<MediaFrame> output;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaFrameFilterThread"/> class.
        /// </summary>
        public MediaFrameFilterThread()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaFrameFilterThread"/> class.
        /// </summary>
        /// <param name="threadPriority">The priority of the thread.</param>
        public MediaFrameFilterThread(ThreadPriority threadPriority)
            : base(threadPriority)
        {
        }

        /// <inheritdoc />
        public IMediaFrameReadFilter Input
        {
            get
            {
                return this.input;
            }

            set
            {
                if (this.input != null)
                {
                    throw new InvalidOperationException("Input filter already set.");
                }

                this.input = value;
                // The base class is given the same filter so it can start, stop and report on it
                // alongside this typed reference.
                base.Input = value;
            }
        }

        /// <inheritdoc />
        public IWriteFilter<MediaFrame> Output
        {
            get
            {
                return this.output;
            }

            set
            {
                if (this.output != null)
                {
                    // A filter thread takes one output for its whole life; setting it a second
                    // time throws, even with the same instance or null.
                    throw new InvalidOperationException("Output filter already set.");
                }

                this.output = value;
                base.Output = value;
            }
        }

        /// <inheritdoc />
        protected override bool TransferDataItem()
        {
            // A null read and an EndOfStream frame both end the transfer loop; the EndOfStream
            // frame itself is not written on to the output here.
            var mediaFrame = this.input.Read();
            if (mediaFrame == null || mediaFrame.MajorFormat == MajorFormat.EndOfStream)
            {
                return false;
            }

            this.output.Write(mediaFrame);
            return true;
        }
    }
}
