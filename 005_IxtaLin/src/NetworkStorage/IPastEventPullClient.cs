/*
 * Declares fetching a device's event notifications for a typed request.
 */
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.NetworkStorage
{
    public interface IPastEventPullClient
    {
        Task<GetEventNotificationsResponse> GetEventNotificationsAsync(BranenorDevice device, GetEventNotificationsRequest request, CancellationToken ct);
    }
}
