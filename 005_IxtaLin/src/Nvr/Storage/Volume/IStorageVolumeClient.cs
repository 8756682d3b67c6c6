/*
 * Declares create, update, list and delete of storage volumes by storage id. Every call returns an
 * NvrResponse carrying an NvrDiskResult, and the list call also carries the volumes.
 */
using IxtaLin.Nvr.Storage.Volume.Private;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Storage.Volume;

public interface IStorageVolumeClient
{
    Task<NvrResponse<NvrDiskResult>> CreateStorageVolumeAsync(BranenorDevice device, string storageId, int maxAge, CancellationToken ct);
    Task<NvrResponse<NvrDiskResult>> UpdateStorageVolumeAsync(BranenorDevice device, string storageId, int maxAge, CancellationToken ct);
    Task<NvrResponse<NvrDiskResult, IEnumerable<NvrStorageVolume>>> ListStorageVolumesAsync(BranenorDevice device, CancellationToken ct);
    /// <summary>
    /// Only delete takes an optional httpTimeout.
    /// </summary>
    Task<NvrResponse<NvrDiskResult>> DeleteStorageVolumeAsync(BranenorDevice device, string storageId, CancellationToken ct, TimeSpan? httpTimeout = null);
}
