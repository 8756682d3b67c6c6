namespace Telvonex.MediaStreaming.Serialization.Private;

/// <summary>
/// The big-endian form of <see cref="ISystemTypeDeserializer"/>.
/// </summary>
internal interface IBigEndianDeserializer : ISystemTypeDeserializer
{
}
