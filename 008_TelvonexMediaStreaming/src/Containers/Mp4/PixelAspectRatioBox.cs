/*
 * Represents a pixel aspect ratio box made of a horizontal and a vertical spacing value.
 * Deserialize reads both as big-endian 32-bit values, horizontal first.
 */
using Telvonex.MediaStreaming.Serialization;


namespace Telvonex.MediaStreaming.Containers.Mp4
{
	internal class PixelAspectRatioBox : BaseBox
	{
		public override BoxType Type { get; } = BoxType.PixelAspectRatioType;

		public PixelAspectRatioBox(uint hSpacing, uint vSpacing)
		{
			HSpacing = hSpacing;
			VSpacing = vSpacing;
		}

		public uint HSpacing { get; }

		public uint VSpacing { get; }

		public AspectRatio ToAspectRatio()
		{
			// The horizontal spacing goes first and the vertical spacing second.
			return new AspectRatio(HSpacing, VSpacing);
		}

		public static PixelAspectRatioBox Deserialize(ByteArraySpan source)
		{
			var reader = new ByteSequenceReader(source);
			var horizontalSpacing = BigEndianDeserializer.DeserializeUInt32(reader);
			var verticalSpacing = BigEndianDeserializer.DeserializeUInt32(reader);

			return new PixelAspectRatioBox(horizontalSpacing, verticalSpacing);
		}
	}
}
