using Telvonex.MediaStreaming;

namespace Telvonex.Tests.MediaStreaming;

/// <summary>
/// The end of a writer's chain in a test: writes the data spans to a stream, and can move the
/// stream's position (for writers that patch their header afterwards).
/// </summary>
internal sealed class StreamOutput : IWriteFilter<DataSpan>
{
    private readonly Stream stream;

    public StreamOutput(Stream stream)
    {
        this.stream = stream;
    }

    public void SetPosition(ulong position) => stream.Position = (long)position;

    public void Start()
    {
    }

    public void Stop() => stream.Flush();

    public void Write(DataSpan mediaItem) => stream.Write(mediaItem.ToByteArray());
}
