/*
 * Delegate shapes for fetching data spans by offset and length or by length alone, writing byte
 * ranges, and stream-style reading and writing of byte buffers.
 */
namespace Telvonex.MediaStreaming;

public delegate DataSpan ProvideExactDataSpan(ulong offset, ulong length);

public delegate DataSpan ProvideDataSpan(ulong length);

public delegate void WriteByteArraySegment(IReadOnlyList<byte> data, uint startIndex, uint length);
public delegate T WriteByteArraySegment<out T>(IReadOnlyList<byte> data, uint startIndex, uint length);

public delegate int SourceReader(byte[] buffer, int offset, int count);

public delegate void TargetWriter(byte[] buffer, int offset, int count);
