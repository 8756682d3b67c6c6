/*
 * Parses a box that carries one byte of dependency flags per sample and keeps a single two-bit
 * field from each byte. Deserialize requests the whole body and checks that version and flags are
 * both zero. It then reads bytes until the reader is empty, so the length of the body sets the
 * sample count.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System.Collections.Generic;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.Serialization;

    internal class IndependentAndDisposableSamplesBox : FullBox
    {
        private IndependentAndDisposableSamplesBox(FullBoxFields fields, IReadOnlyList<int> sampleDependencies) : base(fields.Version, fields.Flags)
        {
            Parameter.RequiresNotNull(sampleDependencies);
            this.SampleDependencies = sampleDependencies;
        }

        /// <summary>
        /// Adds one byte per stored sample to the full box header.
        /// </summary>
        public override ulong Size => base.Size + (uint)this.SampleDependencies.Count;

        public override BoxType Type => BoxType.IndependentAndDisposableSamplesType;

        public IReadOnlyList<int> SampleDependencies { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            // not currently possible to control under which sample sync points one/more samples are rebundled into the same data unit. 
            // Thus IndependentAndDisposableSamplesBox cannot be produced
        }

        public static IndependentAndDisposableSamplesBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
        {
            var dataSpan = dataProvider(dataSize);

            var byteSequenceReader = new ByteSequenceReader(dataSpan.ToByteArraySpan());
            var fullBoxFields = ReadVersionAndFlags(byteSequenceReader);

            // Any nonzero flags or version is rejected before the sample bytes are read.
            fullBoxFields.ThrowIfInvalidBoxFlags(0);
            fullBoxFields.ThrowIfInvalidBoxVersion(0);

            var sampleDependencies = new List<int>();
            while (byteSequenceReader.RemainingBytes != 0)
            {
                var data = BigEndianDeserializer.DeserializeByte(byteSequenceReader);

                // Keeps bits 2 and 3 of each byte. For example 0x18, binary 00011000, shifts to
                // 00000110 and masks to 2.
                var sampleDependency = (data >> 2) & 3; // binary: 00000011
                sampleDependencies.Add(sampleDependency);
            }

            return new IndependentAndDisposableSamplesBox(fullBoxFields, sampleDependencies);
        }
    }
}
