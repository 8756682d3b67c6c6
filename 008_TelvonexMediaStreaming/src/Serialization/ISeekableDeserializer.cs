/*
 * Adds a settable read position to a deserializer, so reads can jump within the source.
 */
namespace Telvonex.MediaStreaming.Serialization
{
	public interface ISeekableDeserializer : IDeserializer
    {
		uint Position { get; set; }
    }
}
