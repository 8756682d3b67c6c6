/*
 * Contract for fetching a device's feature groups and triggering one feature; DeviceFeatureClient
 * implements it.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.DeviceFeatureControl.Private
{
    internal interface IDeviceFeatureClient
    {
        Task<IList<FeatureGroup>> GetDeviceFeaturesAsync(BranenorDevice device, CancellationToken ct);

        Task<FeatureResponse> TriggerDeviceFeatureAsync(BranenorDevice device, Feature feature, CancellationToken ct);
    }
}
