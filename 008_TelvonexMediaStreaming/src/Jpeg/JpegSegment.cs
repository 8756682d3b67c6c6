/*
 * Pairs a JPEG marker type with its segment bytes; both are set only by the constructor.
 */
namespace Telvonex.MediaStreaming.Jpeg;

internal class JpegSegment
{
	public JpegSegment(JpegMarker type, byte[] data)
	{
		Type = type;
		Data = data;
	}

	public JpegMarker Type { get; private set; }
	public byte[] Data { get; private set; }
}
