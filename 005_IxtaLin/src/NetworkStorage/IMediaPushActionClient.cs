/*
 * Declares management of three kinds of push configuration on a device: external triggers, push
 * targets and push actions. Each kind has create, update, list and delete calls, and triggers also
 * have activate and deactivate. Every call except listing takes a typed request object. Only the
 * create and list calls return a response object; the others complete with no result.
 */
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.NetworkStorage
{
    public interface IMediaPushActionClient
    {
        Task<CreateExternalTriggerResponse> CreateExternalTriggerAsync(BranenorDevice device, CreateExternalTriggerRequest request, CancellationToken ct);
        Task UpdateExternalTriggerAsync(BranenorDevice device, UpdateExternalTriggerRequest request, CancellationToken ct);
        Task ActivateExternalTriggerAsync(BranenorDevice device, ActivateExternalTriggerRequest request, CancellationToken ct);
        Task DeactivateExternalTriggerAsync(BranenorDevice device, DeactivateExternalTriggerRequest request, CancellationToken ct);
        /// <summary>
        /// Listing takes only the device and token, with no filter request.
        /// </summary>
        Task<GetExternalTriggersResponse> GetExternalTriggersAsync(BranenorDevice device, CancellationToken ct);
        Task DeleteExternalTriggerAsync(BranenorDevice device, DeleteExternalTriggerRequest request, CancellationToken ct);
        Task<CreatePushTargetResponse> CreatePushTargetAsync(BranenorDevice device, CreatePushTargetRequest request, CancellationToken ct);
        Task UpdatePushTargetAsync(BranenorDevice device, UpdatePushTargetRequest request, CancellationToken ct);
        Task<GetPushTargetsResponse> GetPushTargetsAsync(BranenorDevice device, CancellationToken ct);
        Task DeletePushTargetAsync(BranenorDevice device, DeletePushTargetRequest request, CancellationToken ct);
        /// <summary>
        /// Actions follow the same create, update, list and delete pattern as targets.
        /// </summary>
        Task<CreatePushActionResponse> CreatePushActionAsync(BranenorDevice device, CreatePushActionRequest request, CancellationToken ct);
        Task UpdatePushActionAsync(BranenorDevice device, UpdatePushActionRequest request, CancellationToken ct);
        Task<GetPushActionsResponse> GetPushActionsAsync(BranenorDevice device, CancellationToken ct);
        Task DeletePushActionAsync(BranenorDevice device, DeletePushActionRequest request, CancellationToken ct);
    }
}
