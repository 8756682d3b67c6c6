/*
 * Holds raw decoder configuration bytes as a decoder-specific info descriptor; serializing it runs
 * the base serialization first and then appends the stored bytes.
 */
using Telvonex.MediaStreaming.Serialization;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
	internal class Mp4VisualDecoderSpecificInfo : DecoderSpecificInfo
	{
		public Mp4VisualDecoderSpecificInfo(DataSpan configurationData)
		{
			this.ConfigurationData = configurationData;
		}

		public override byte ContentSize
		{
			// The size reported is the configuration data length converted to a byte.
			get { return (byte)ConfigurationData.Length; }
		}

		public DataSpan ConfigurationData { get; }

		public override void Serialize(ByteSequenceWriter target)
		{
			base.Serialize(target);
			ConfigurationData.WriteTo(new WriteByteArraySegment(target.Write));
		}
	}
}
