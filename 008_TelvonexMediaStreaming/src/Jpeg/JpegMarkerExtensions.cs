/*
 * Converts between JpegMarker values and the two-byte 0xFFxx marker codes, and classifies markers
 * by their low byte.
 */
using System.Linq;


namespace Telvonex.MediaStreaming.Jpeg;

internal static class JpegMarkerExtensions
{
	public static ushort ToUShort(this JpegMarker type) => (ushort)(0xFF00 | (byte)type);

	public static JpegMarker ToJpegMarker(ushort marker)
	{
		// Codes below 0xFF00 cannot be markers.
		if (marker < 0xFF00)
		{
			return JpegMarker.NoMarker;
		}
		// Scans every enum value; a code with no match yields the enum's default value.
		var val = typeof(JpegMarker).GetEnumValues().Cast<JpegMarker>().FirstOrDefault(jpegMarker => jpegMarker.ToUShort() == marker);
		return val;
	}

	public static bool IsAppMarker(this JpegMarker type) => (byte)type >= 0xE0 && (byte)type <= 0xEF;

	public static bool IsRestartMarker(this JpegMarker type) => (byte)type >= 0xD0 && (byte)type <= 0xD7;
}
