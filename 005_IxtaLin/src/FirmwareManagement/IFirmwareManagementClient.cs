/*
 * Declares firmware management on a device: uploading an image stream with progress callbacks,
 * committing, rolling back, reading status and purging. The second upload overload adds a
 * dictionary of extra string parameters to the first. Only upload and rollback accept an optional
 * HTTP timeout, and only upload and commit return a string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Common.Net;

namespace IxtaLin.FirmwareManagement
{
    public interface IFirmwareManagementClient
    {
        Task<string> UpgradeAsync(BranenorDevice device, Stream firmware, Action<UploadProgress> uploadProgressAction, CancellationToken ct, TimeSpan? httpTimeout = null);
        Task<string> UpgradeAsync(BranenorDevice device, Stream firmware, IReadOnlyDictionary<string, string> parameters, Action<UploadProgress> uploadProgressAction, CancellationToken ct, TimeSpan? httpTimeout = null);
        Task<string> CommitAsync(BranenorDevice device, CancellationToken ct);
        Task RollbackAsync(BranenorDevice device, CancellationToken ct, TimeSpan? httpTimeout = null);
        Task<FirmwareManagementStatus> StatusAsync(BranenorDevice device, CancellationToken ct);
        Task PurgeAsync(BranenorDevice device, CancellationToken ct);
    }
}
