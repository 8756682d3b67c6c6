/*
 * Declares management of external IP devices on an NVR: list, create, update and delete, reading
 * and setting each device's events-enabled flag, and reading and assigning CA certificates.
 * Devices are addressed by a string id.
 */
using IxtaLin.Nvr.ExternalDevice.Private;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.ExternalDevice;

public interface IExternalDeviceClientV2
{
    Task<IReadOnlyList<ListedExternalDeviceDto>> ListDevicesAsync(BranenorDevice device, CancellationToken ct);
    Task CreateDeviceAsync(BranenorDevice device, CreateExternalDeviceRequest createExternalDeviceRequest, CancellationToken ct);
    Task UpdateDeviceAsync(BranenorDevice device, UpdateExternalDeviceRequest updateDeviceDto, CancellationToken ct);
    Task DeleteDeviceAsync(BranenorDevice device, string id, CancellationToken ct);
    Task<bool> GetEventsEnabledStateAsync(BranenorDevice device, string id, CancellationToken ct);
    Task SetEventsEnabledStateAsync(BranenorDevice device, string id, bool isEnabled, CancellationToken ct);
    Task<IReadOnlyList<CACertficateDto>> GetCACertificatesAsync(BranenorDevice device, CancellationToken ct);
    /// <summary>
    /// Takes a list of certificate ids rather than certificate objects.
    /// </summary>
    Task SetCACertificatesAsync(BranenorDevice device, IReadOnlyList<string> ids, CancellationToken ct);
}
