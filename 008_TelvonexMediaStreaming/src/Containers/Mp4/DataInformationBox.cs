/*
 * Wraps a single data reference box, and Size and Serialize are the base header followed by that
 * box.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using Telvonex.MediaStreaming.Serialization;

    internal class DataInformationBox : BaseBox
    {
        public DataInformationBox(DataReferenceBox dataReferenceBox)
        {
            this.DataReferenceBox = dataReferenceBox;
        }

        public override ulong Size => base.Size + this.DataReferenceBox.Size;
        public override BoxType Type => BoxType.DataInformationType;

        public DataReferenceBox DataReferenceBox { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            this.DataReferenceBox.Serialize(target);
        }

        public static DataInformationBox Deserialize(ProvideDataSpan dataProvider)
        {
            // Reads the child box header from the provider and requires the data reference type.
            // DataReferenceBox.Deserialize then continues with the bytes after that header, so the
            // two reads must stay in this order.
            var fields = BaseBoxFields.Deserialize(dataProvider);
            if (fields.Type != BoxType.DataReferenceType)
            {
                throw new MediaException($"Unexpected box type found: {fields.Type}");
            }

            return new DataInformationBox(DataReferenceBox.Deserialize(dataProvider));
        }
    }
}
