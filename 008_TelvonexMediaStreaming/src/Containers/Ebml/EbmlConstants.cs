namespace Telvonex.MediaStreaming.Containers.Ebml
{
    /// <summary>
    /// DeserializeVInt compares the first byte of an ID with this value before reading any further
    /// bytes.
    /// </summary>
    internal static class EbmlConstants
    {
        /// <summary>
        /// Value that marks an invalid EBML Element ID.
        /// </summary>
        public const ulong InvalidEbmlIdentifier = 10;
    }
}
