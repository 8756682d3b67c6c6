/*
 * A write filter that removes VideoInfo frames from the stream and forwards everything else to its
 * one-time Output. Each dropped frame is logged. If anyone listens to VideoInfoDiscarded, the
 * frame is converted with VideoInfo.FromMediaFrame and passed in the event, so its information
 * stays available off the main path.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.Core.Contracts;


namespace Telvonex.MediaStreaming.ServerClientConnection
{
    public class VideoInfoDiscardWriter : IWriteFilter<MediaFrame>
    {
        private IWriteFilter<MediaFrame> output;

        public event EventHandler<VideoInfoEventArgs> VideoInfoDiscarded;

        public IWriteFilter<MediaFrame> Output
        {
            get { return output; }
            set
            {
                if (output != null)
                {
                    throw new InvalidOperationException("Output filter already set.");
                }

                output = value;
            }
        }

        public void Start()
        {
            Log.Debug("Start");
            output.Start();
        }

        public void Stop()
        {
            Log.Debug("Stop");
            output.Stop();
        }

        public void Write(MediaFrame mediaItem)
        {
            if (mediaItem.MajorFormat == MajorFormat.VideoInfo)
            {
                Log.Debug("Video info frame discarded.");

                // This check skips the VideoInfo conversion when there are no subscribers.
                if (VideoInfoDiscarded != null)
                {
                    this.OnVideoInfoEventArgs(new VideoInfoEventArgs(VideoInfo.FromMediaFrame(mediaItem)));
                }

                return;
            }

            output.Write(mediaItem);
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(VideoInfoDiscardWriter), GetHashCode(), Output.GetFilterInfo());
        }

        /// <summary>
        /// Derived classes can override this to act before or instead of raising the event; the
        /// null-conditional call reads the delegate once.
        /// </summary>
        protected virtual void OnVideoInfoEventArgs(VideoInfoEventArgs e)
        {
            this.VideoInfoDiscarded?.Invoke(this, e);
        }
    }

    public class VideoInfoEventArgs : EventArgs
    {
        public VideoInfoEventArgs(VideoInfo videoInfo)
        {
            this.VideoInfo = videoInfo;
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public VideoInfo VideoInfo { get; private set; }
    }
}
