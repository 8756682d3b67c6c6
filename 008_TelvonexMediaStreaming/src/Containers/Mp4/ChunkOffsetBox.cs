namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System.Collections.Generic;

    /// <summary>
    /// Only holds the version and flags; subclasses supply the offsets.
    /// </summary>
    internal abstract class ChunkOffsetBox : FullBox
    {
        protected ChunkOffsetBox(FullBoxFields fields)
            : base(fields.Version, fields.Flags)
        {
        }

        /// <summary>
        /// The 4-byte entry count that precedes the offsets.
        /// </summary>
        protected const ulong SizeOfEntryCount = sizeof(uint);

        public abstract IEnumerable<ulong> ChunkOffsetValues { get; }
    }
}
