namespace Telvonex.MediaStreaming.Serialization.Private;

/// <summary>
/// The big-endian form of <see cref="IByteReaderWriter"/>.
/// </summary>
internal interface IBigEndianByteReaderWriter : IByteReaderWriter
{
}
