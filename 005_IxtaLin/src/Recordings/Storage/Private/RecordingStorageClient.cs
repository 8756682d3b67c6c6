using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Cgi;
using IxtaLin.Nvr;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Recordings.Storage.Private
{
    internal class RecordingStorageClient : IRecordingStorageClient
    {
        private readonly ICgiClient cgiClient;

        public RecordingStorageClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        /// <summary>
        /// Fetches the recording storage limits for all volumes, or for the one with the specified diskId. <para/>
        /// </summary>
        /// <param name="diskId">The disk id of the volume to fetch the storage limit. Optional.</param>
        /// <returns>A response with a collection of the different volume storage limits.</returns>
        /// <remarks>
        /// In edge storage sd cards this <paramref name="diskId"/> is SD_DISK.
        /// </remarks>
        public async Task<NvrResponse<RecordingStorageResult, IEnumerable<StorageLimit>>> GetRecordingStorageLimitsAsync(BranenorDevice device, CancellationToken ct, string diskId = null)
        {
            // Both messages say "all volumes", even when a disk id is given.
            Log.Info(diskId == null
                     ? $"NVR ({device}): Fetching storage limit for all volumes."
                     : $"NVR ({device}): Fetching storage limit for all volumes with disk identifier {diskId}.");

            NameValueCollection parameters = RecordingStorageRequestBuilder.GetRecordingStorageLimitCgiParameter(diskId);
            string responseString = await cgiClient.GetStringAsync(device, RecordingStorageConstants.GetRecordingStorageLimitCgiPath, parameters, ct);
            return RecordingStorageResponseParser.ParseGetRecordingStorageLimitResponse(responseString);
        }

        /// <summary>
        /// Sets the recording storage limit of the clip storage for the specified disk. <para/>
        /// </summary>
        /// <param name="diskId">The disk id of the volume to set the storage limit.</param>
        /// <remarks>
        /// In edge storage sd cards this <paramref name="diskId"/> is SD_DISK.
        /// </remarks>
        public async Task<NvrResponse<RecordingStorageResult>> SetRecordingStorageLimitAsync(BranenorDevice device, string diskId, long size, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(diskId);
            // The size is in kB and must be at least 1048576 (1 GB) or exactly 0. Values from 1 to
            // 1048575 are rejected before any request goes out.
            Parameter.Requires(size >= 1048576 || size == 0);

            Log.Info($"NVR ({device}): Setting storage limit to {size} kB " +
                     $"for disk {diskId} on device {device}.");

            NameValueCollection parameters = RecordingStorageRequestBuilder.SetRecordingStorageLimitCgiParameter(diskId, size);
            string responseString = await cgiClient.GetStringAsync(device, RecordingStorageConstants.SetRecordingStorageLimitCgiPath, parameters, ct);
            return RecordingStorageResponseParser.ParseGeneralRecordingStorageResponse(responseString);
        }
    }
}
