/*
 * Describes an MP4 visual sample entry, which adds a required elementary stream descriptor box and
 * an optional pixel aspect ratio box to the common visual sample entry fields. The reported size
 * and the serialized output both add the descriptor box after the base entry. Deserialize reads
 * the fixed fields first and then each child box in turn until no bytes are left.
 */
using System;
using Telvonex.MediaStreaming.Serialization;
using Telvonex.Core.Contracts;


namespace Telvonex.MediaStreaming.Containers.Mp4
{
	internal class Mp4VisualSampleEntry : VisualSampleEntry
	{
		public Mp4VisualSampleEntry(ushort dataReferenceIndex, ushort width, ushort height, ElementaryStreamDescriptorBox elementaryStreamDescriptorBox, PixelAspectRatioBox pixelAspectRatioBox = null) : this(new SampleEntryFields(dataReferenceIndex), new VisualSampleEntryFields(width, height), elementaryStreamDescriptorBox, pixelAspectRatioBox)
		{
		}

		public Mp4VisualSampleEntry(SampleEntryFields sampleEntryFields, VisualSampleEntryFields fields, ElementaryStreamDescriptorBox elementaryStreamDescriptorBox, PixelAspectRatioBox pixelAspectRatioBox) : base (sampleEntryFields, fields, pixelAspectRatioBox)
		{
			// A missing descriptor is rejected here, because both Size and Serialize read it
			// without a null check.
			Parameter.RequiresNotNull(elementaryStreamDescriptorBox);
			this.ElementaryStreamDescriptorBox = elementaryStreamDescriptorBox;
		}

		public override BoxType Type
		{
			get { return BoxType.Mp4VisualSampleType; }
		}

		public override ulong Size
		{
			// The pixel aspect ratio box goes to the base constructor, so only the descriptor box
			// size is added here.
			get { return base.Size + ElementaryStreamDescriptorBox.Size; }
		}

		public ElementaryStreamDescriptorBox ElementaryStreamDescriptorBox { get; }

		public override void Serialize(ByteSequenceWriter target)
		{
			base.Serialize(target);
			ElementaryStreamDescriptorBox.Serialize(target);
		}

		public static SampleEntry Deserialize(ByteArraySpan source)
		{
			var reader = new ByteSequenceReader(source);
			var sampleEntryFields = SampleEntryFields.Deserialize(reader);
			var visualSampleEntryFields = VisualSampleEntryFields.Deserialize(reader);

			ElementaryStreamDescriptorBox eSDS = null;
			PixelAspectRatioBox paspBox = null;

			// Child boxes fill the rest of the entry. Each header gives the total box size, and
			// the payload is that size minus the header's field size; for example, a 20-byte box
			// with an 8-byte header gives a 12-byte payload.
			while (reader.RemainingBytes>0)
			{
				var header = BaseBoxFields.Deserialize(reader);
				var boxSource = reader.Read((uint)(header.BoxSize - header.FieldsSize));
				switch (header.Type)
				{
					case BoxType.ElementaryStreamDescriptorType:
						// If more than one descriptor box appears, the last one read is kept.
						eSDS = ElementaryStreamDescriptorBox.Deserialize(boxSource);
						break;

					case BoxType.PixelAspectRatioType:
						paspBox = PixelAspectRatioBox.Deserialize(boxSource);
						break;

					default:
						// Any child box other than a descriptor or aspect ratio box makes the
						// whole entry fail.
						throw new MediaException(string.Format("Unknown BoxType: {0}", header.Type));
				}
			}

			// An entry with no descriptor box is rejected, while a missing aspect ratio box is
			// allowed and stays null.
			ThrowIfMissingBox(eSDS, BoxType.ElementaryStreamDescriptorType);

			return new Mp4VisualSampleEntry(sampleEntryFields, visualSampleEntryFields, eSDS, paspBox);
		}
	}
}
