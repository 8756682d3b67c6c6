/*
 * Declares starting a firmware upgrade on a device from a firmware stream, with a bool result. One
 * overload adds progress reporting, and a separate method is named for factory-default upgrade.
 * All three take an optional timeout.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Common.Net;

namespace IxtaLin.FirmwareUpgrade
{
    public interface IFirmwareUpgradeClient
    {
        Task<bool> StartFirmwareUpgradeAsync(BranenorDevice device, Stream firmware, Action<UploadProgress> uploadProgressAction, CancellationToken ct, TimeSpan? timeout = null);
        Task<bool> StartFirmwareUpgradeAsync(BranenorDevice device, Stream firmware, CancellationToken ct, TimeSpan? timeout = null);
        Task<bool> StartFirmwareUpgradeWithFactoryDefaultAsync(BranenorDevice device, Stream firmware, CancellationToken ct, TimeSpan? timeout = null);
    }
}
