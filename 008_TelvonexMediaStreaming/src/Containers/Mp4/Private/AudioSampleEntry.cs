/*
 * Base for audio sample entries that adds the fixed audio fields after the general sample entry
 * fields.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

internal abstract class AudioSampleEntry : SampleEntry
{
    private readonly AudioSampleEntryFields fields;

    protected AudioSampleEntry(SampleEntryFields sampleEntryFields, AudioSampleEntryFields audioSampleEntryFields)
        : base(sampleEntryFields)
    {
        Parameter.RequiresNotNull(audioSampleEntryFields);
        this.fields = audioSampleEntryFields;
    }

    /// <summary>
    /// Must match Serialize, which writes the base fields first and then the 20 bytes of audio
    /// fields.
    /// </summary>
    public override ulong Size => base.Size + AudioSampleEntryFields.Size;

    public uint SampleRate => this.fields.SampleRate;

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        this.fields.Serialize(target);
    }
}
