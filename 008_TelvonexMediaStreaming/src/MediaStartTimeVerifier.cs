/*
 * Holds back header frames (media type, stream info, video info) until the first data frame
 * arrives, checks that frame's start time against a deadline, then writes the held headers
 * followed by that frame. After that, every frame passes straight to the output. An end-of-stream
 * frame that comes before any data is forwarded at once, and the held headers stay unwritten.
 * Start resets the held state, so the check runs again after a restart.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Represents a filter that verifies the first data frame of the media stream is some near-realtime data.
    /// </summary>
    public class MediaStartTimeVerifier : IWriteFilter<MediaFrame>
    {
        private readonly DateTime latestStartTime;
        private readonly TimeSpan warnThreshold;

        /// <summary>
        /// Header frames waiting for the first data frame, kept in arrival order.
        /// </summary>
        private readonly List<MediaFrame> headerFrames;
        /// <summary>
        /// Once true, Write skips all classification and checks.
        /// </summary>
        private bool hasDataFrameArrived;
        private IWriteFilter<MediaFrame> output;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaStartTimeVerifier"/> class.
        /// </summary>
        /// <param name="latestStartTime">The latest allowed data frame start time.</param>
        /// <param name="warnThreshold">The amount of time (default: 0) past <paramref name="latestStartTime"/> within which a first data frame
        /// is logged and accepted instead of causing an exception.</param>
        public MediaStartTimeVerifier(DateTime latestStartTime, TimeSpan warnThreshold = default(TimeSpan))
        {
            // With the default zero threshold, any first data frame later than latestStartTime
            // throws.
            Parameter.Requires(warnThreshold >= TimeSpan.Zero, $"{nameof(warnThreshold)} must not be negative.");
            this.latestStartTime = latestStartTime;
            this.warnThreshold = warnThreshold;
            this.headerFrames = new List<MediaFrame>();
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
                    throw new InvalidOperationException("Output filter already set.");
                }

                this.output = value;
            }
        }

        /// <inheritdoc />
        public void Start()
        {
            if (this.output == null)
            {
                throw new InvalidOperationException("Output filter must be set.");
            }

            Log.Debug("Start");

            // Reset here so a restarted filter checks its first data frame again and does not
            // replay headers from an earlier run.
            this.hasDataFrameArrived = false;
            this.headerFrames.Clear();

            this.output.Start();
        }

        /// <inheritdoc />
        public void Stop()
        {
            Log.Debug("Stop");
            this.output.Stop();
        }

        /// <inheritdoc />
        public void Write(MediaFrame mediaItem)
        {
            if (this.hasDataFrameArrived)
            {
                this.output.Write(mediaItem);
                return;
            }

            // Headers are buffered rather than forwarded, so they only reach the output if a data
            // frame passes the time check.
            switch (mediaItem.MajorFormat)
            {
                case MajorFormat.MediaType:
                case MajorFormat.StreamInfo:
                case MajorFormat.VideoInfo:
                    this.headerFrames.Add(mediaItem);
                    break;

                case MajorFormat.Video:
                case MajorFormat.Audio:
                case MajorFormat.ApplicationData:
                    this.WriteFirstDataFrame(mediaItem);
                    break;

                case MajorFormat.EndOfStream:
                    this.output.Write(mediaItem);
                    break;

                default:
                    throw Asserter.FailException("Unknown MajorFormat: " + mediaItem.MajorFormat);
            }
        }

        /// <inheritdoc />
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(MediaStartTimeVerifier), this.GetHashCode(), new Dictionary<string, string> { { nameof(this.latestStartTime), $"{this.latestStartTime}" }, { nameof(this.warnThreshold), $"{this.warnThreshold}" } }, this.Output.GetFilterInfo());
        }

        private void WriteFirstDataFrame(MediaFrame mediaFrame)
        {
            // Example: latestStartTime 12:00:00, threshold 2 s; a frame at 12:00:01 is logged and
            // accepted, while one at 12:00:03 throws. After a throw the headers stay buffered and
            // the flag stays false, so the next data frame is checked again.
            if (mediaFrame.StartTime > this.latestStartTime)
            {
                var message = string.Format(CultureInfo.InvariantCulture, "The first frame should have a start time that is less than or equal to {0:yyyy-MM-dd HH:mm:ss.fffffff}. Actual: {1:yyyy-MM-dd HH:mm:ss.fffffff}", this.latestStartTime, mediaFrame.StartTime);
                if (mediaFrame.StartTime <= this.latestStartTime + this.warnThreshold)
                {
                    Log.Debug(message);
                }
                else
                {
                    throw new MissingDataMediaException(message);
                }
            }

            // Headers go out before the data frame so downstream filters see the media type first.
            this.FlushHeaderFrames();
            this.output.Write(mediaFrame);
            // Set only after both writes return, so a throw from the output leaves the filter
            // still waiting for a first data frame.
            this.hasDataFrameArrived = true;
        }

        private void FlushHeaderFrames()
        {
            foreach (var headerFrame in this.headerFrames)
            {
                this.output.Write(headerFrame);
            }

            // Cleared so the same headers are not written a second time.
            this.headerFrames.Clear();
        }
    }
}
