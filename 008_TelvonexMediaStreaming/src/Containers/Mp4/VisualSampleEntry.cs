/*
 * Base for visual sample entries: adds the VisualSampleEntryFields data, which also supplies Width
 * and Height, after the common sample-entry data in both Size and Serialize, and stores a
 * PixelAspectRatioBox that neither Size nor Serialize here includes.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal abstract class VisualSampleEntry : SampleEntry
    {
        private readonly VisualSampleEntryFields fields;

        protected VisualSampleEntry(SampleEntryFields sampleEntryFields, VisualSampleEntryFields fields, PixelAspectRatioBox pixelAspectRatioBox)
            : base(sampleEntryFields)
        {
            // fields must not be null, since Width, Height, Size and Serialize all depend on it;
            // pixelAspectRatioBox is not checked.
            Parameter.RequiresNotNull(fields);

            this.fields = fields;
            PixelAspectRatioBox = pixelAspectRatioBox;
        }

        public override ulong Size => base.Size +
                                      VisualSampleEntryFields.Size;

        public ushort Width => fields.Width;

        public ushort Height => fields.Height;

        public PixelAspectRatioBox PixelAspectRatioBox { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            fields.Serialize(target);
        }
    }
}
