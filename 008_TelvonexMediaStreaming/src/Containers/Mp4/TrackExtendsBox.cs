/*
 * Models the MP4 track extends box, which carries per-track default values. It holds a track ID
 * plus default sample description index, duration, size and flags, stored as given. Size is the
 * full-box header plus five 32-bit fields. Serialize writes these fields big-endian in a fixed
 * order, and Deserialize reads them back from an already-bounded span in the same order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Sets up default values used by the track fragments
    /// </summary>
    internal class TrackExtendsBox : FullBox
    {
        /// <summary>
        /// The version and flags are always 0 for boxes built here, and the five values are stored
        /// without validation.
        /// </summary>
        public TrackExtendsBox(
            uint trackId,
            uint defaultSampleDescriptionIndex,
            uint defaultSampleDuration,
            uint defaultSampleSize,
            SampleFlags defaultSampleFlags)
            : base(version: 0, flags: 0)
        {
            this.TrackId = trackId;
            this.DefaultSampleDescriptionIndex = defaultSampleDescriptionIndex;
            this.DefaultSampleDuration = defaultSampleDuration;
            this.DefaultSampleSize = defaultSampleSize;
            this.DefaultSampleFlags = defaultSampleFlags;
        }

        /// <summary>
        /// The total size of the box serialized with its header
        /// </summary>
        public override ulong Size => base.Size +
                                      (ulong)(
                                                 1 * sizeof(uint) + // TrackId
                                                 1 * sizeof(uint) + // DefaultSampleDescriptionIndex
                                                 1 * sizeof(uint) + // DefaultSampleDuration
                                                 1 * sizeof(uint) + // DefaultSampleSize
                                                 1 * sizeof(uint)); // DefaultSampleFlags

        public override BoxType Type => BoxType.TrackExtendsType;

        public uint TrackId { get; }

        public uint DefaultSampleDescriptionIndex { get; }

        public uint DefaultSampleDuration { get; }

        public uint DefaultSampleSize { get; }

        public SampleFlags DefaultSampleFlags { get; }

        /// <summary>
        /// Serializes the box into specified data <paramref name="target" />
        /// </summary>
        public override void Serialize(ByteSequenceWriter target)
        {
            // Writes the full-box header first. The five 32-bit fields follow, 20 bytes in total,
            // which matches what Size adds to base.Size.
            base.Serialize(target);

            // The field order here must match the read order in Deserialize: track ID, description
            // index, duration, size, then flags.
            BigEndianSerializer.Serialize(this.TrackId, target);
            BigEndianSerializer.Serialize(this.DefaultSampleDescriptionIndex, target);
            BigEndianSerializer.Serialize(this.DefaultSampleDuration, target);
            BigEndianSerializer.Serialize(this.DefaultSampleSize, target);
            // The flags enum is written as its raw 32-bit value.
            BigEndianSerializer.Serialize((uint)this.DefaultSampleFlags, target);
        }

        /// <summary>
        /// Deserializes <see cref="TrackExtendsBox"/> instance from the data provider
        /// </summary>
        public static TrackExtendsBox Deserialize(ByteArraySpan source)
        {
            // Reads from a span the caller has already cut to this box's payload, rather than
            // pulling bytes from a data provider like the sample table boxes do.
            var reader = new ByteSequenceReader(source);
            var fields = ReadVersionAndFlags(reader);

            // Only version 0 and flags 0 are accepted.
            fields.ThrowIfInvalidBoxFlags(0);
            fields.ThrowIfInvalidBoxVersion(0);

            var trackId = reader.DeserializeUInt32();
            var sampleDescriptionIndex = reader.DeserializeUInt32();
            var sampleDuration = reader.DeserializeUInt32();
            var defaultSampleSize = reader.DeserializeUInt32();
            // The raw 32-bit value is cast to SampleFlags directly, with no check of which bits
            // are set.
            var sampleFlags = (SampleFlags)reader.DeserializeUInt32();

            return new TrackExtendsBox(
                trackId, 
                sampleDescriptionIndex, 
                sampleDuration, 
                defaultSampleSize, 
                sampleFlags);
        }
    }
}
