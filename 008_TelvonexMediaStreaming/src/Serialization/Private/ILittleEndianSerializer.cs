namespace Telvonex.MediaStreaming.Serialization.Private;

/// <summary>
/// The little-endian form of <see cref="ISystemTypeSerializer"/>.
/// </summary>
internal interface ILittleEndianSerializer : ISystemTypeSerializer
{
}
