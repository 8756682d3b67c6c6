/*
 * Adds a settable write position to a serializer, so writes can jump within the target.
 */
namespace Telvonex.MediaStreaming.Serialization
{
	public interface ISeekableSerializer : ISerializer
	{
		uint Position { get; set; }
	}
}
