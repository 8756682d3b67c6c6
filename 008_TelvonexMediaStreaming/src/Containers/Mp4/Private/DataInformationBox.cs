/*
 * Wraps exactly one DataReferenceBox. Its size is its own header plus the child's size, and
 * Serialize writes the header and then the child.
 */
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Data information box, container for data reference box.
/// </summary>
internal class DataInformationBox : BaseBox
{
    public DataInformationBox(DataReferenceBox dataReferenceBox)
    {
        this.DataReferenceBox = dataReferenceBox;
    }

    public override ulong Size => base.Size + this.DataReferenceBox.Size;

    public override BoxType Type => BoxType.DataInformationType;

    public DataReferenceBox DataReferenceBox { get; }

    public override void Serialize(Serialization.ByteSequenceWriter target)
    {
        base.Serialize(target);
        this.DataReferenceBox.Serialize(target);
    }

    public static DataInformationBox Deserialize(ProvideDataSpan dataProvider)
    {
        // Reads the next header from the provider, which is the child's and not this box's own, so
        // the caller must already have consumed this box's header.
        var baseBoxFields = BaseBoxFields.Deserialize(dataProvider);

        if (baseBoxFields.Type != BoxType.DataReferenceType)
        {
            throw new GeneralMediaException($"Unexpected box type found: {baseBoxFields.Type}");
        }

        // The child's body, followed by its entry boxes, is read from the same provider right
        // after its header.
        return new DataInformationBox(DataReferenceBox.Deserialize(dataProvider));
    }
}
