using System;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming;

/// <summary>
///     Class to write <see cref="DataSpan"/>.
/// </summary>
[PublicAPI]
public class DataSpanWriter : IDataSpanWriteFilter
{
    /// <summary>
    /// Set once through Output. Start, Stop, Write and GetFilterInfo all use it with no null check.
    /// </summary>
    private IWriteFilter<ByteArraySpan> output;

    /// <summary>
    ///     Get and set the output filter.
    /// </summary>
    public IWriteFilter<ByteArraySpan> Output
    {
        get => output;
        set
        {
            // The output can be set only once. Setting it again throws instead of rewiring the
            // chain.
            if (output != null)
            {
                throw new InvalidOperationException("Output filter already set.");
            }

            output = value;
        }
    }

    /// <inheritdoc cref="IWriteFilter.Start"/>
    public void Start()
    {
        output.Start();
    }

    /// <inheritdoc cref="IWriteFilter.Stop"/>
    public void Stop()
    {
        output.Stop();
    }

    /// <inheritdoc cref="IWriteFilter{TMediaItem}.Write"/>>
    public void Write(DataSpan mediaItem)
    {
        // The data span is flattened into one byte array span before it is written downstream.
        output.Write(mediaItem.ToByteArraySpan());
    }

    /// <inheritdoc cref="IBaseFilter.GetFilterInfo"/>
    public FilterInfo GetFilterInfo()
    {
        return new FilterInfo(
            nameof(DataSpanWriter),
            GetHashCode(),
            output.GetFilterInfo());
    }
}
