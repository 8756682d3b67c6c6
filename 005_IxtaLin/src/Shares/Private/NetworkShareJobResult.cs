/*
 * Immutable result of one job poll: its status, percent progress and device error code.
 */
namespace IxtaLin.Shares.Private
{
    internal class NetworkShareJobResult
    {
        /// <summary>
        /// The defaults of 100 and 0 fit finished jobs; ongoing results pass the parsed progress.
        /// </summary>
        public NetworkShareJobResult(JobStatus jobStatus, int jobProgress = 100, int errorCode = 0)
        {
            this.JobStatus = jobStatus;
            this.JobProgress = jobProgress;
            this.ErrorCode = errorCode;
        }

        public int JobProgress { get; private set; }

        public JobStatus JobStatus { get; private set; }

        public int ErrorCode { get; private set; }
    }
}
