using System;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Disks.Private
{
    /// <summary>
    /// Job client interface
    /// </summary>
    internal interface IJobClient
    {
        /// <summary>
        /// Wait until job is finished.
        /// </summary>
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="action">The requested action like format or mount</param>
        /// <param name="diskId">The disk id shich the action is being applied to</param>
        /// <param name="jobId">The job id</param>
        /// <param name="pollInterval">The time after the job status is checked again</param>
        /// <param name="maxNumberOfAllowedPollingWithoutProgress">The max number of allowed polling attemptes without reporting any progress of the job</param>
        /// <param name="currentProgressAction">Callback for reporting progress status.</param>
        /// <param name="ct">Cancellation token.</param>
        Task WaitUntilJobIsFinishedAsync(BranenorDevice device, string action, string diskId, int jobId, TimeSpan pollInterval, int maxNumberOfAllowedPollingWithoutProgress, CancellationToken ct, Action<int> currentProgressAction = null);
    }
}
