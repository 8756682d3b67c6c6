namespace Telvonex.MediaStreaming.DataStreaming;

/// <summary>
/// A method for writing data.
/// </summary>
/// <param name="data">Data to write</param>
/// <param name="ct">A cancellation token</param>
public delegate Task WriteDataAsync(IEnumerable<byte> data, CancellationToken ct);
