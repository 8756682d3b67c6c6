using System.Threading;
using System.Threading.Tasks;
using System;

namespace IxtaLin.Shares.Private
{
	/// <summary>
	/// Polls at pollInterval until the job ends or ct is cancelled.
	/// </summary>
	internal interface IJobClient
	{
		/// <summary>
		/// Tries to wait until the operation with the given id is finished.
		/// </summary>
		/// <param name="device">NVR device info. Must not be null.</param>
		/// <param name="jobId">Id of the job the status is queried for.</param>
		/// <param name="pollInterval">Interval for periodic checking the status of the job.</param>
		/// <param name="ct">Cancellation token.</param>
		/// <returns>
		/// A Job tracking result For Each job retrieved.
		/// </returns>
		Task<NetworkShareJobResult> WaitUntilJobIsFinishedAsync(BranenorDevice device, int jobId, TimeSpan pollInterval, CancellationToken ct);
	}
}
