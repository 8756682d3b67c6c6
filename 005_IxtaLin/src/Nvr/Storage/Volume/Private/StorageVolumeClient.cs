namespace IxtaLin.Nvr.Storage.Volume.Private
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using IxtaLin.Cgi;
    using IxtaLin.Nvr.Storage.Volume;

    /// <summary>
    /// Thin wrapper over the CGI client for the recorder's volume endpoints. Each method checks its
    /// arguments, logs, sends one GET and hands the raw text to the response parser, which turns
    /// any non-success code into an exception.
    /// </summary>
    internal class StorageVolumeClient : IStorageVolumeClient
    {
        private readonly ICgiClient cgiClient;
        /// <summary>
        /// Only delete uses this default, and only when the caller passes no timeout of its own.
        /// The other calls leave the timeout to the CGI client.
        /// </summary>
        private readonly TimeSpan httpRemoveStorageVolumeTimeout = TimeSpan.FromSeconds(60);

        public StorageVolumeClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        /// <summary>
        /// Creates and NVR storage volume.
        /// </summary>
        /// <param name="device">Device on which to create storage volume</param>
        /// <param name="storageId">The storage Id of the new storage volume</param>
        /// <param name="maxAge">Maximum video age in days</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Result of the request</returns>
        /// <exception cref="BranenorException">Thrown when the request was not successfull</exception>
        /// <exception cref="BranenorProtocolException">Thrown when there is problem parsing the response</exception>
        /// <exception cref="BranenorAuthenticationException">Thrown when authentication fails</exception>
        public async Task<NvrResponse<NvrDiskResult>> CreateStorageVolumeAsync(BranenorDevice device, string storageId, int maxAge, CancellationToken ct)
        {
            // Checked before any logging or I/O, so bad arguments fail without reaching the
            // recorder.
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(storageId);
            // Zero passes this check and is sent as "maxage=0". What the recorder does with zero
            // is decided on its side.
            Parameter.Requires(maxAge >= 0);
            Log.Info($"NVR({device}): Creating NVR storage volume {storageId} " + $"with max age: {maxAge} days");
            // On success the returned response holds only the success code. Every error code makes
            // the parser throw, so callers never see a failed result value.
            return StorageVolumeResponseParser.ParseGeneralStorageVolumeResponse(await cgiClient.GetStringAsync(device, "telvonex-cgi/nvr/disk/createvolume.cgi", StorageVolumeRequestBuilder.CreateStorageVolumeCgiParameter(storageId, maxAge), ct));
        }

        /// <summary>
        /// Updates an NVR storage volume.
        /// </summary>
        /// <param name="device">Device on which to update storage volume</param>
        /// <param name="storageId">The storage Id of the new storage volume to update</param>
        /// <param name="maxAge">Maximum video age in days</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Result of the request</returns>
        /// <exception cref="BranenorException">Thrown when the request was not successfull</exception>
        /// <exception cref="BranenorProtocolException">Thrown when there is problem parsing the response</exception>
        /// <exception cref="BranenorAuthenticationException">Thrown when authentication fails</exception>
        public async Task<NvrResponse<NvrDiskResult>> UpdateStorageVolumeAsync(BranenorDevice device, string storageId, int maxAge, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(storageId);
            // Same rule as create: the value is days and must not be negative.
            Parameter.Requires(maxAge >= 0);
            Log.Info($"NVR ({device}): " + $"Updating NVR storage volume {storageId}. Setting max age to {maxAge} days.");
            // The parameters are identical to create and only the path differs. An update of an
            // unknown id comes back as VolumeDoesNotExist and is thrown.
            return StorageVolumeResponseParser.ParseGeneralStorageVolumeResponse(await cgiClient.GetStringAsync(device, "telvonex-cgi/nvr/disk/updatevolume.cgi", StorageVolumeRequestBuilder.UpdateStorageVolumeCgiParameter(storageId, maxAge), ct));
        }

        /// <summary>
        /// Lists all existing NVR stroage volumes.
        /// </summary>
        /// <param name="device">Device on which to list storage volumes</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Result of the request</returns>
        /// <exception cref="BranenorException">Thrown when the request was not successfull</exception>
        /// <exception cref="BranenorProtocolException">Thrown when there is problem parsing the response</exception>
        /// <exception cref="BranenorAuthenticationException">Thrown when authentication fails</exception>
        public async Task<NvrResponse<NvrDiskResult, IEnumerable<NvrStorageVolume>>> ListStorageVolumesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Log.Info($"NVR ({device}): Listing all storage volumes.");
            // The list endpoint takes no parameters, so an empty collection is passed rather than
            // null.
            return StorageVolumeResponseParser.ParseListStorageVolumesResponse(await cgiClient.GetStringAsync(device, "telvonex-cgi/nvr/disk/listvolumes.cgi", new NameValueCollection(), ct));
        }

        /// <summary>
        /// Deletes a NVR storage volume.
        /// </summary>
        /// <param name="device">Which device to delete the storage volume</param>
        /// <param name="storageId">The storage Id of the storage volume to delete</param>
        /// <param name="ct">Cancellation token</param>
        /// <param name="httpTimeout">Optional http timeout parameter. If set to null this methods uses default value</param>
        /// <returns>Result of the request</returns>
        /// <exception cref="BranenorException">Thrown when the request was not successfull</exception>
        /// <exception cref="BranenorProtocolException">Thrown when there is problem parsing the response</exception>
        /// <exception cref="BranenorAuthenticationException">Thrown when authentication fails</exception>
        public async Task<NvrResponse<NvrDiskResult>> DeleteStorageVolumeAsync(BranenorDevice device, string storageId, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(storageId);
            Log.Info($"NVR ({device}): Deleting storage volume {storageId}.");
            // An explicit timeout always wins. With null the 60 second default is used, so a
            // delete is never bounded by anything shorter unless the caller asks for it.
            return StorageVolumeResponseParser.ParseGeneralStorageVolumeResponse(await cgiClient.GetStringAsync(device, "telvonex-cgi/nvr/disk/deletevolume.cgi", StorageVolumeRequestBuilder.DeleteStorageVolumeCgiParamter(storageId), ct, httpTimeout ?? httpRemoveStorageVolumeTimeout));
        }
    }
}
