/*
 * Creates seekable serializers over a byte array in a chosen byte order, starting at index 0 or at
 * a given index.
 */
namespace Telvonex.MediaStreaming.Serialization
{
	public interface IByteSerializerProvider
	{
		ISeekableSerializer ProvideByteSerializer(Endianness endianness, byte[] target);
		ISeekableSerializer ProvideByteSerializer(Endianness endianness, byte[] target, uint startIndex);
	}
}
