namespace IxtaLin.Nvr.Storage.Volume
{
    using Telvonex.Core.Contracts;

    /// <summary>
    /// Nvr storage volume device class.
    /// </summary>
    public class NvrStorageVolume
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NvrStorageVolume"/> class.
        /// </summary>
        /// <param name="storageId">The storage id.</param>
        /// <param name="maxAge">The max age.</param>
        public NvrStorageVolume(string storageId, int maxAge)
        {
            Parameter.RequiresNotNullOrWhiteSpace(storageId, nameof(storageId));
            // Zero is accepted. Only negative ages are rejected.
            Parameter.Requires(maxAge >= 0);
            this.StorageId = storageId;
            this.MaxAge = maxAge;
        }

        /// <summary>Gets the storage id.</summary>
        public string StorageId { get; }

        /// <summary>Gets the max age.</summary>
        public int MaxAge { get; }
    }
}
