namespace Telvonex.MediaStreaming
{
    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Modifies the timestamps of media frames using an adjustment time. The start time of media data frames can be adjusted so further writes always have increasing time.
    /// </summary>
    public class TimeModifier : ITimeModifier
    {
        private readonly ILog log = Log.Create();
        private readonly ITimeAdjuster timeAdjuster;

        /// <summary>
        /// This can be assigned only once, and Start, Stop and Write all need it to be set.
        /// </summary>
        private IWriteFilter<MediaFrame> output;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeModifier"/> class.
        /// </summary>
        /// <param name="outputTimeKind">The desired DateTime.Kind for the time adjusted media frames as output.</param>
        /// <param name="carelessMode">if set to <c>true</c> allow adjusted time to be non-monotonically increasing.</param>
        public TimeModifier(DateTimeKind? outputTimeKind = null, bool carelessMode = false)
        {
            this.log.Debug("Constructing");

            this.timeAdjuster = new TimeAdjuster(carelessMode, outputTimeKind);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeModifier"/> class.
        /// </summary>
        /// <param name="timeAdjuster">The time adjuster.</param>
        internal TimeModifier(ITimeAdjuster timeAdjuster)
        {
            this.log.Debug("Constructing");

            this.timeAdjuster = timeAdjuster;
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
                // Replacing the output is refused so that frames cannot be split between two
                // downstream filters.
                if (this.output != null)
                {
                    throw new InvalidOperationException("Output filter already set.");
                }

                this.output = value;
            }
        }

        /// <inheritdoc />
        public TimeSpan Adjustment
        {
            get
            {
                return this.timeAdjuster.Adjustment;
            }

            // This setter is called by ServerTimeMonitor with the offset plus the smoothed drift,
            // and it takes effect for all frames written afterwards.
            set
            {
                this.log.Debug("Setting clock drift Adjustment: {0}", value);

                this.timeAdjuster.Adjustment = value;
            }
        }

        /// <inheritdoc />
        public DateTime GetAdjustedTime(DateTime time)
        {
            return this.timeAdjuster.GetAdjustedTime(time);
        }

        /// <summary>
        /// Starts the filter.
        /// </summary>
        public void Start()
        {
            if (this.output == null)
            {
                throw new InvalidOperationException("Missing output filter.");
            }

            this.log.Debug("Start");
            this.output.Start();
        }

        /// <summary>
        /// Stops the filter.
        /// </summary>
        public void Stop()
        {
            this.log.Debug("Stop");
            // There is no null check here, unlike in Start, so calling Stop before Output is set
            // dereferences null.
            this.output.Stop();
        }

        /// <summary>
        /// Performs time adjustment on the given frame adjusting the <see cref="MediaFrame.StartTime"/> then writing it to the output.
        /// </summary>
        /// <param name="mediaItem">The <see cref="MediaFrame"/> to perform time adjustment on.</param>
        public void Write(MediaFrame mediaItem)
        {
            Parameter.RequiresNotNull(mediaItem);

            this.log.Trace("Write {0}", mediaItem);

            // Only audio, video and application data frames get their start time rewritten. Any
            // other frame is passed to the output as it is.
            if (IsMediaContentFrame(mediaItem))
            {
                WriteMediaContentFrame(mediaItem);
            }
            else
            {
                this.output.Write(mediaItem);
            }
        }

        /// <inheritdoc />
        public FilterInfo GetFilterInfo()
        {
            // This reads Output, so the output filter must already be set.
            return new FilterInfo("TimeModifier", this.GetHashCode(), this.Output.GetFilterInfo());
        }

        private static bool IsMediaContentFrame(MediaFrame mediaFrame)
        {
            var majorFormat = mediaFrame.MajorFormat;
            if (majorFormat == MajorFormat.Audio ||
                majorFormat == MajorFormat.Video ||
                majorFormat == MajorFormat.ApplicationData)
            {
                return true;
            }

            return false;
        }

        private void WriteMediaContentFrame(MediaFrame mediaFrame)
        {
            // The increasing variant is used so that content frames keep rising start times.
            // Whether this holds strictly depends on the adjuster's careless mode.
            var startTime = this.timeAdjuster.GetIncreasingAdjustedTime(mediaFrame.StartTime);
            // A new frame is built rather than changing the one passed in; every field except the
            // start time is carried over.
            var modifiedMediaFrame = new MediaFrame(mediaFrame.MajorFormat, mediaFrame.IsSyncPoint, mediaFrame.PreRoll, startTime, mediaFrame.Data, mediaFrame.DigitalSignatureValidity);

            this.output.Write(modifiedMediaFrame);
        }
    }
}
