using System;
using System.Windows.Threading;

namespace Telvonex.UI.Modules.Progress
{
    /// <summary>
    /// Base of the progress fakers: from <see cref="Start"/> to <see cref="Stop"/> a timer calls <see cref="Update"/>,
    /// which derives a percent from the elapsed time and <see cref="EstimatedDuration"/> and sends it through
    /// <see cref="SendProgress"/>; <see cref="ForceNewProgress"/> reports real progress.
    /// </summary>
    public abstract class ProgressFaker : IProgressFaker
    {
        private readonly DispatcherTimer timer;

        protected ProgressFaker()
        {
            timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            timer.Tick += (sender, e) => Update();
        }

        public event EventHandler<ProgressEventArgs> ProgressUpdate;

        public TimeSpan EstimatedDuration { get; set; }

        protected DateTime StartTime { get; private set; }

        protected int LastSentProgress { get; private set; }

        public virtual void Start()
        {
            StartTime = DateTime.Now;
            LastSentProgress = 0;
            timer.Start();
        }

        public virtual void Stop()
        {
            timer.Stop();
        }

        public abstract void ForceNewProgress(int forceProgress);

        public abstract void Update();

        protected void SendProgress(int progress)
        {
            LastSentProgress = progress;
            ProgressUpdate?.Invoke(this, new ProgressEventArgs(progress));
        }
    }
}
