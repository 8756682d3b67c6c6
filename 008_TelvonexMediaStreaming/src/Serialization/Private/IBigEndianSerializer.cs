namespace Telvonex.MediaStreaming.Serialization.Private;

/// <summary>
/// The big-endian form of <see cref="ISystemTypeSerializer"/>.
/// </summary>
internal interface IBigEndianSerializer : ISystemTypeSerializer
{
}
