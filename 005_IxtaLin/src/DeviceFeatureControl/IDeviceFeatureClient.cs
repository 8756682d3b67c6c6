/*
 * Declares the asynchronous, cancellable client contract for listing a device's feature groups and
 * triggering one feature.
 */
namespace IxtaLin.DeviceFeatureControl
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IDeviceFeatureClient
    {
        Task<IList<FeatureGroup>> GetDeviceFeaturesAsync(BranenorDevice device, CancellationToken ct);

        Task<FeatureResponse> TriggerDeviceFeatureAsync(BranenorDevice device, Feature feature, CancellationToken ct);
    }
}
