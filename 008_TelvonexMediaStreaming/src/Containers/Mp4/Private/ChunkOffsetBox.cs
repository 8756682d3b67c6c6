using Telvonex.Core.Extensions;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// An abstract data type that provides an interface for <see cref="ChunkSmallOffsetBox"/> and <see cref="ChunkLargeOffsetBox"/>.
/// </summary>
internal abstract class ChunkOffsetBox
    : FullBox
{
    /// <summary>
    /// Version and flags pass through unchanged, so a deserialized box keeps the values it was read
    /// with.
    /// </summary>
    protected ChunkOffsetBox(FullBoxFields fields)
        : base(fields.Version, fields.Flags)
    {
    }

    /// <summary>
    /// Gets a list of chunk offset values.
    /// </summary>
    public abstract IEnumerable<ulong> ChunkOffsetValues { get; }
}
