using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Telvonex.UI.Controls.Progress;

namespace Telvonex.UI.Modules.Progress
{
    /// <summary>
    /// ProgressBar that animates itself when its Progress Value can't be determined by fraction of work done.
    /// <para>The work done is often a function of Time (t) and estimated total completion time (T), hence completion fraction
    ///  = t/T
    /// </para>
    /// <para>
    /// This implementation animates (in synchrony with a timer) towards the estimated value is initialized with
    ///  the constructor, and is controlled by estimating the average time per Chunk completion so far, and compared to the estimated
    ///  time per Chunk. A Chunk is a series of operations; e.g., the download of a url
    /// </para>
    /// <para>
    /// As the faking progresses, only 50% of the estimated completion of a given chunk is displayed (to display less progress than 
    ///  the actual progress when the estimated is underestimated)
    /// </para>
    /// </summary>
    public class UncertainProgressFaker: ProgressFaker
    {
        /// <summary>
        /// Null means no real progress has been reported since Start; Update then smooths from
        /// zero.
        /// </summary>
        private int? lastForcedProgress = null;
        
        public override void Start()
        {
            lastForcedProgress = null;
            base.Start();
        }

        public override void ForceNewProgress(int forceProgress)
        {
            // Zero or negative reports are ignored, which also keeps the division below from
            // hitting zero.
            if(forceProgress < 1)
                return;
            lastForcedProgress = forceProgress;
            TimeSpan sinceStart = DateTime.Now - StartTime;
            // Rescales the total so the reported percent matches elapsed time, e.g. 20% after 4000
            // ms gives 20000 ms; elapsed is floored at 1 ms.
            double calculatedVal = (100.0*Math.Max(1, sinceStart.TotalMilliseconds))/lastForcedProgress.Value;
            // Capped below TimeSpan.MaxValue so FromMilliseconds cannot overflow for a tiny
            // percent over a long run.
            this.EstimatedDuration = TimeSpan.FromMilliseconds(Math.Min(calculatedVal, TimeSpan.MaxValue.TotalMilliseconds-1));
        }

        public override void Update()
        {
            int estimated = EstimatedProgress();
            //smoothen the estimation over the next 50%
            double smoothenedDiff = estimated - (lastForcedProgress??0);
            // Excess over the last real report is halved past 25, again past 50 and again past 75,
            // so the bar lags a possibly short estimate; e.g. an excess of 60 shows as 42.
            if (smoothenedDiff > 25)
                smoothenedDiff = 25 + (smoothenedDiff - 25) / 2;
            if (smoothenedDiff > 50)
                smoothenedDiff = 50 + (smoothenedDiff - 50) / 2;
            if (smoothenedDiff > 75)
                smoothenedDiff = 70 + (smoothenedDiff - 75) / 2;

            // Can exceed 100 when a late real report is added to the smoothed excess.
            int progress = (lastForcedProgress ?? 0) + (int)smoothenedDiff;

            //Send only if we are progressing!
            if (progress > LastSentProgress)
                SendProgress(progress);
        }

        private int EstimatedProgress()
        {
            //estimate the progress based on elapsed time and estimated duration
            TimeSpan sinceStart = DateTime.Now - StartTime;
            // A zero EstimatedDuration yields infinity or NaN here, which the int cast does not
            // keep meaningful.
            double estimate = (100 * sinceStart.TotalMilliseconds) / EstimatedDuration.TotalMilliseconds;

            return Math.Min((int)estimate, 100);
        }
    }
}
