/*
 * Declares reading media information and finding a media stream on a device, each from its own
 * typed request.
 */
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.NetworkStorage
{
    public interface IPastMediaPullClient
    {
        Task<GetMediaInformationResponse> GetMediaInformationAsync(BranenorDevice device, GetMediaInformationRequest request, CancellationToken ct);
        Task<FindMediaStreamResponse> FindMediaStreamAsync(BranenorDevice device, FindMediaStreamRequest request, CancellationToken ct);
    }
}
