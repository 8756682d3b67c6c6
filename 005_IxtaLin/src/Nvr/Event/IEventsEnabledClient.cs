/*
 * Declares enabling and disabling events for a device, selected by serial number, on an NVR.
 */
using IxtaLin.Nvr.Event.Private;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;

namespace IxtaLin.Nvr.Event
{
    public interface IEventsEnabledClient
    {
        Task SetEventsEnabledAsync(BranenorDevice device, string serialNumber, CancellationToken ct);
        Task SetEventsDisabledAsync(BranenorDevice device, string serialNumber, CancellationToken ct);
    }
}
