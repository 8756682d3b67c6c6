/*
 * Holds the fixed header of a media-type descriptor and converts it to and from bytes.
 * WriteTelvonexMediaTypeBeginning and ReadTelvonexMediaTypeBeginning handle the same seven fields
 * in the same order, and callers place the format block directly after them.
 */
using System;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Private
{
	internal class InternalTelvonexMediaType
	{
		/// <summary>
		/// The sum of the serialized fields: three 16-byte GUIDs plus four 4-byte integers, 48 + 16
		/// = 64.
		/// </summary>
		public static int BeginningSize { get; } = 64;

		public InternalTelvonexMediaType(Guid mediaType, Guid mediaSubtype, bool fixedSizeSamples, bool temporalCompression, uint sampleSize, Guid formatType, uint formatSize)
		{
			MediaType = mediaType;
			MediaSubtype = mediaSubtype;
			FixedSizeSamples = fixedSizeSamples;
			TemporalCompression = temporalCompression;
			SampleSize = sampleSize;
			FormatType = formatType;
			FormatSize = formatSize;
		}
		public Guid MediaType { get; }
		public Guid MediaSubtype { get; }
		public bool FixedSizeSamples { get; }
		public bool TemporalCompression { get; }
		public uint SampleSize { get; }
		public Guid FormatType { get; }
		public uint FormatSize { get; }

		/// <summary>
		/// Field order here is the wire layout and must match ReadTelvonexMediaTypeBeginning
		/// exactly.
		/// </summary>
		public void WriteTelvonexMediaTypeBeginning(ByteSequenceWriter target)
		{
			// Both sides use the Guid.ToByteArray layout, so GUIDs survive the round trip.
			target.Write(MediaType.ToByteArray());
			target.Write(MediaSubtype.ToByteArray());
			// Booleans are written as the 32-bit integers 1 or 0.
			LittleEndianSerializer.Serialize(Convert.ToInt32(FixedSizeSamples), target);
			LittleEndianSerializer.Serialize(Convert.ToInt32(TemporalCompression), target);
			LittleEndianSerializer.Serialize(SampleSize, target);
			target.Write(FormatType.ToByteArray());
			// FormatSize tells readers how many format bytes follow; callers size their buffers as
			// BeginningSize plus this value.
			LittleEndianSerializer.Serialize(FormatSize, target);
		}

		public static InternalTelvonexMediaType ReadTelvonexMediaTypeBeginning(ByteSequenceReader source)
		{
			var mediaType = new Guid(source.Read(16).ToByteArray());
			var mediaSubtype = new Guid(source.Read(16).ToByteArray());
			// Any nonzero value reads back as true, not just 1.
			var fixedSizeSamples = LittleEndianDeserializer.DeserializeInt32(source) != 0;
			var temporalCompression = LittleEndianDeserializer.DeserializeInt32(source) != 0;
			var sampleSize = LittleEndianDeserializer.DeserializeUInt32(source);
			var formatType = new Guid(source.Read(16).ToByteArray());
			var formatSize = LittleEndianDeserializer.DeserializeUInt32(source);

			return new InternalTelvonexMediaType(mediaType, mediaSubtype, fixedSizeSamples, temporalCompression, sampleSize, formatType, formatSize);
		}
	}
}
