/*
 * Operations keyed by BranenorDevice: snapshots, and reading, setting and restoring exposure
 * values, which travel as tuples of a device and a list of strings. SetExposureAsync reports one
 * LowLightSettingsResult per device. TestServiceConverter calls ConvertToBranenorDevices once per
 * configuration and gives the result to every Night test service.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Aiv.Windows.Facades;
using IxtaLin;

namespace Telvonex.Aiv.Windows.Logic
{
    internal interface IAivBranenorService
    {
        Task<List<Subject>> GetSnapshotsAsync(IReadOnlyList<AivDeviceSettings> deviceSettings, CancellationToken ct);

        Task<List<Tuple<BranenorDevice, LowLightSettingsResult>>> SetExposureAsync(IReadOnlyList<Tuple<BranenorDevice, List<string>>> values, CancellationToken ct);

        Task<List<Tuple<BranenorDevice, List<string>>>> GetExposureValuesAsync(IReadOnlyList<BranenorDevice> devices, CancellationToken ct);

        Task<bool> RestoreExposureValuesAsync();

        List<BranenorDevice> ConvertToBranenorDevices(IReadOnlyList<AivDeviceSettings> deviceSettings);
    }
}
