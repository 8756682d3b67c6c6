using System;

namespace Telvonex.UI.Modules.Progress
{
    /// <summary>
    /// Event data for <see cref="IProgressFaker.ProgressUpdate"/>: the progress in percent.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int progress)
        {
            Progress = progress;
        }

        public int Progress { get; }
    }
}
