/*
 * Creates seekable deserializers over a byte array in a chosen byte order, starting at index 0 or
 * at a given index.
 */
namespace Telvonex.MediaStreaming.Serialization
{
	public interface IByteDeserializerProvider
	{
		ISeekableDeserializer ProvideByteDeserializer(Endianness endianness, byte[] source);
		ISeekableDeserializer ProvideByteDeserializer(Endianness endianness, byte[] source, uint startIndex);
	}
}
