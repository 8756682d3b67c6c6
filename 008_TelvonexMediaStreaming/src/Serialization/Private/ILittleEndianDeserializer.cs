namespace Telvonex.MediaStreaming.Serialization.Private;

/// <summary>
/// The little-endian form of <see cref="ISystemTypeDeserializer"/>.
/// </summary>
internal interface ILittleEndianDeserializer : ISystemTypeDeserializer
{
}
