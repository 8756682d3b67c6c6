/*
 * Names the two byte orders accepted by the serializer providers.
 */
namespace Telvonex.MediaStreaming.Serialization
{
    public enum Endianness
    {
		BigEndian,
		LittleEndian
    }
}
