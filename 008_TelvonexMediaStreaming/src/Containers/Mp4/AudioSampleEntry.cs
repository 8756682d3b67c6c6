/*
 * Serves as the base for audio sample entries in an MP4 container, writing the audio fields after
 * the generic sample entry fields and counting them in the size.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
   internal abstract class AudioSampleEntry : SampleEntry
   {
      private readonly AudioSampleEntryFields fields;

      protected AudioSampleEntry(SampleEntryFields sampleEntryFields, AudioSampleEntryFields audioSampleEntryFields)
         : base(sampleEntryFields)
      {
         Parameter.RequiresNotNull(audioSampleEntryFields);
         fields = audioSampleEntryFields;
      }

      /// <summary>
      /// Adds 20 bytes for the audio fields, so this must stay equal to what fields.Serialize
      /// writes.
      /// </summary>
      public override ulong Size => base.Size + 20ul;

      public uint SampleRate => fields.SampleRate;

      public override void Serialize(ByteSequenceWriter target)
      {
         // Base fields are written first, then the audio fields.
         base.Serialize(target);
         fields.Serialize(target);
      }
   }
}
