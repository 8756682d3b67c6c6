namespace Telvonex.MediaStreaming.Serialization.Private;

/// <summary>
/// The little-endian form of <see cref="IByteReaderWriter"/>.
/// </summary>
internal interface ILittleEndianByteReaderWriter : IByteReaderWriter
{
}
