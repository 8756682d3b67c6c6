namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System.Collections.Generic;

    using Telvonex.MediaStreaming.Serialization;

    /// <summary>
    /// sample size box.
    /// </summary>
    internal class SampleSizeBox : FullBox
    {
        private uint sampleCount;

        public SampleSizeBox(uint defaultSampleSize, IReadOnlyList<uint> entrySizes)
            : base(0, 0u)
        {
            this.DefaultSampleSize = defaultSampleSize;
            this.EntrySizes = entrySizes;
        }

        private SampleSizeBox(FullBoxFields fields, uint defaultSampleSize, IReadOnlyList<uint> entrySizes = null)
            : base(fields.Version, fields.Flags)
        {
            this.DefaultSampleSize = defaultSampleSize;
            this.EntrySizes = entrySizes;
        }

        /// <inheritdoc/>
        public override ulong Size => base.Size + // base size
                                sizeof(uint) + // default_sample_size
                                sizeof(uint) + // entry_count
                                (ulong)(sizeof(uint) * (this.EntrySizes?.Count ?? 0)); // entry_size

        /// <inheritdoc/>
        public override BoxType Type => BoxType.SampleSizeType;

        /// <summary>
        /// Gets the DefaultSampleSize.
        /// </summary>
        public uint DefaultSampleSize { get; }

        /// <summary>
        /// Gets the EntrySizes.
        /// </summary>
        public IReadOnlyList<uint> EntrySizes { get; }

        /// <summary>
        /// Gets the SampleCount, also when a nonzero default size leaves EntrySizes null.
        /// </summary>
        public uint SampleCount => this.EntrySizes != null ? (uint)this.EntrySizes.Count : this.sampleCount;

        /// <inheritdoc />
        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            // A nonzero default size means every sample has that size.
            BigEndianSerializer.Serialize(this.DefaultSampleSize, target);
            BigEndianSerializer.Serialize(this.SampleCount, target);

            foreach (var entrySize in this.EntrySizes ?? new uint[0])
            {
                BigEndianSerializer.Serialize(entrySize, target);
            }
        }

        internal static SampleSizeBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
        {
            var data = dataProvider(dataSize);

            var reader = new ByteSequenceReader(data.ToByteArraySpan());

            var fields = FullBox.ReadVersionAndFlags(reader);
            fields.ThrowIfInvalidBoxFlags(0u);
            fields.ThrowIfInvalidBoxVersion(0);

            var defaultSampleSize = BigEndianDeserializer.DeserializeUInt32(reader);
            var sampleCount = BigEndianDeserializer.DeserializeUInt32(reader);

            // Per-sample sizes follow only when the default size is 0. Otherwise the count is kept
            // in a private field, and EntrySizes is null.
            if (defaultSampleSize == 0)
            {
                var entrySizes = new List<uint>();

                for (var i = 0; i < sampleCount; i++)
                {
                    entrySizes.Add(BigEndianDeserializer.DeserializeUInt32(reader));
                }

                return new SampleSizeBox(fields, defaultSampleSize, entrySizes);
            }
            else
            {
                // The sample count read above is kept for serialization.
                var box = new SampleSizeBox(fields, defaultSampleSize, null);
                box.sampleCount = sampleCount;
                return box;
            }
        }
    }
}
