namespace IxtaLin.Nvr.Storage.Volume.Private
{
    using System.Collections.Specialized;
    using System.Globalization;

    /// <summary>
    /// Pure builders for the volume endpoints. The parameter names here must match what the
    /// recorder expects, and no values are checked, because the client has already done that.
    /// </summary>
    internal static class StorageVolumeRequestBuilder
    {
        /// <summary>
        /// Create NameValueCollection for http to create storage volume request.
        /// </summary>
        /// <param name="storageId">The storage Id of the new storage volume</param>
        /// <param name="maxAge">Maximum video age in days</param>
        /// <returns>NameValueCollection containing the parameters</returns>
        public static NameValueCollection CreateStorageVolumeCgiParameter(string storageId, int maxAge)
        {
            // Invariant culture keeps the number as plain ASCII digits on every locale, so 30 is
            // always sent as "30".
            return new NameValueCollection
            {
                { "id", storageId },
                { "maxage", maxAge.ToString(CultureInfo.InvariantCulture) }
            };
        }

        /// <summary>
        /// Create NameValueCollection for http to update storage volume request.
        /// </summary>
        /// <param name="storageId">The storage Id of the new storage volume to update</param>
        /// <param name="maxAge">Maximum video age in days</param>
        /// <returns>NameValueCollection containing the parameters</returns>
        public static NameValueCollection UpdateStorageVolumeCgiParameter(string storageId, int maxAge)
        {
            // Kept separate from the create builder although the output is the same, so the two
            // requests can change on their own.
            return new NameValueCollection
            {
                { "id", storageId },
                { "maxage", maxAge.ToString(CultureInfo.InvariantCulture) }
            };
        }

        /// <summary>
        /// Create NameValueCollection for http to delete storage volume request.
        /// </summary>
        /// <param name="storageId">The storage Id of the storage volume to delete</param>
        /// <returns>NameValueCollection containing the parameters</returns>
        public static NameValueCollection DeleteStorageVolumeCgiParamter(string storageId)
        {
            // The id is added as given, and a null id would add a key with no value. The client
            // blocks null before calling this.
            return new NameValueCollection { { "id", storageId } };
        }
    }
}
