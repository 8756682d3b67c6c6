using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.CallService
{
    /// <summary>
    /// Signatures for the CallService API:s
    /// </summary>
    public interface ICallServiceClient
    {
        /// <summary>
        /// Description from source:
        /// Terminate an ongoing call.
        /// </summary>
        /// When
        ///     ⁃ the operation completes successfully
        /// Then 
        ///     ⁃ no reply is expected.
        ///
        /// <param name="device">The Device</param>
        /// <param name="callId">The call id to terminate.</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>Task</returns>
        Task TerminateCallAsync(BranenorDevice device, string callId, CancellationToken ct);

        /// <summary>
        /// Description from source:
        /// Returns details about the status of one or more calls.
        /// </summary>
        /// When 
        ///     ⁃ CallIdArray is empty, the Get() request will return information on all active calls.
        /// When
        ///     ⁃ the operation completes successfully
        /// Then 
        ///     ⁃ a call status for each of the requested call IDs.
        ///
        /// <param name="device">The Device.</param>
        /// <param name="callIds">The calls to get owner status about or an empty array to get the status about all calls.</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>List of call statuses.</returns>
        Task<IReadOnlyList<CallStatus>> GetCallStatusesAsync(BranenorDevice device, string[] callIds, CancellationToken ct);
    }
}
