namespace Telvonex.MediaStreaming.DataStreaming;

/// <summary>
/// A method for reading data.
/// </summary>
/// <param name="numberBytes">Number of bytes to read</param>
/// <param name="ct">A cancellation token</param>
/// <returns>Bytes read</returns>
public delegate Task<IEnumerable<byte>> ReadDataAsync(int numberBytes, CancellationToken ct);
