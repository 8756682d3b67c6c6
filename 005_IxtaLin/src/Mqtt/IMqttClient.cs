/*
 * Declares device MQTT client operations: configuring from a property object, activating,
 * deactivating, and reading client status and supported versions. Only the status and versions
 * reads return a response object.
 */
using IxtaLin.Mqtt.Properties;
using System.Threading.Tasks;
using System.Threading;

namespace IxtaLin.Mqtt
{
    public interface IMqttClient
    {
        Task ConfigureClientAsync(BranenorDevice device, ConfigureClientProperty property, CancellationToken ct);
        Task ActivateClientAsync(BranenorDevice device, CancellationToken ct);
        Task DeactivateClientAsync(BranenorDevice device, CancellationToken ct);
        Task<GetClientStatusResponse> GetClientStatusAsync(BranenorDevice device, CancellationToken ct);
        Task<GetSupportedVersionsResponse> GetSupportedVersionsAsync(BranenorDevice device, CancellationToken ct);
    }
}
