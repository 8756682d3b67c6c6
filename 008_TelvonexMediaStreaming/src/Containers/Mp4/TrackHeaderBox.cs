/*
 * Reads and writes an MP4 track header box with version 0 and 32-bit time fields. The body is a
 * fixed 80-byte layout of times, track id, duration, volume, a nine-entry transformation matrix,
 * width and height, mixed with reserved, layer and alternate-group slots that Serialize writes as
 * zero and Deserialize skips. The public constructor fixes version 0 and takes flags from the
 * caller; Deserialize passes the parsed version and flags through a private constructor, so both
 * paths share the matrix validation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    [DebuggerDisplay("Type: {Type}, Width: {Width}, Height: {Height}")]
    internal class TrackHeaderBox : FullBox
    {
        /// <summary>
        /// Default matrix, used when the caller passes null or a matrix equal to it; its nine
        /// entries are written as they stand.
        /// </summary>
        private static readonly int[] UnityMatrix = new[]
        {
            0x00010000,
            0,
            0,
            0,
            0x00010000,
            0,
            0,
            0,
            1073741824
        };

        private const int MatrixLength = 9;

        /// <summary>
        /// The track header flags (ISO/IEC 14496-12 8.3.2).
        /// </summary>
        [Flags]
        public enum TrackFlags : uint
        {
            TrackEnabled = 0x1,
            TrackInMovie = 0x2,
            TrackInPreview = 0x4
        }

        /// <summary>
        /// flags is stored unchanged; the TrackFlags values can be ORed to build it.
        /// </summary>
        public TrackHeaderBox(uint flags, uint creationTime, uint modificationTime, uint trackId, uint duration, ushort volume, int[] transformationMatrix, uint width, uint height)
            : this(new FullBoxFields((byte)0, flags), creationTime, modificationTime, trackId, duration, volume, transformationMatrix, width, height)
        {
        }

        private TrackHeaderBox(FullBoxFields fields, uint creationTime, uint modificationTime, uint trackId, uint duration, ushort volume, int[] transformationMatrix, uint width, uint height)
            : base(fields.Version, fields.Flags)
        {
            // Null or unity input resolves to the shared UnityMatrix array; any other matrix must
            // have exactly MatrixLength entries, checked only on this branch.
            if (transformationMatrix != null)
            {
                if (!transformationMatrix.SequenceEqual(UnityMatrix))
                {
                    Parameter.Requires(transformationMatrix.Length == MatrixLength);
                    TransformationMatrix = transformationMatrix;
                }
                else
                {
                    TransformationMatrix = UnityMatrix;
                }
            }
            else
            {
                TransformationMatrix = UnityMatrix;
            }

            CreationTime = creationTime;
            ModificationTime = modificationTime;
            TrackId = trackId;
            Duration = duration;
            Volume = volume;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Totals 80 bytes beyond base.Size: five 4-byte fields (20), two reserved words (8), four
        /// 2-byte fields (8), the matrix 9 × 4 (36), and width and height (8).
        /// </summary>
        public override ulong Size => base.Size +
                                      sizeof(uint) + // creation_time
                                      sizeof(uint) + // modification_time
                                      sizeof(uint) + // track_ID
                                      sizeof(uint) + // reserved
                                      sizeof(uint) + // duration
                                      2 * sizeof(uint) + // reserved
                                      sizeof(ushort) + // layer
                                      sizeof(ushort) + // alternate_group
                                      sizeof(ushort) + // volume
                                      sizeof(ushort) + // reserved
                                      MatrixLength * sizeof(int) + // matrix
                                      sizeof(uint) + // width
                                      sizeof(uint); // height

        public override BoxType Type => BoxType.TrackHeaderType;

        public uint CreationTime { get; }

        public uint ModificationTime { get; }

        public uint TrackId { get; }

        public uint Duration { get; }

        public ushort Volume { get; }

        public int[] TransformationMatrix { get; }

        public uint Width { get; }

        public uint Height { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            BigEndianSerializer.Serialize(CreationTime, target);
            BigEndianSerializer.Serialize(ModificationTime, target);
            BigEndianSerializer.Serialize(TrackId, target);
            // Reserved word between track id and duration; zero is written here and skipped on
            // read.
            BigEndianSerializer.Serialize(0u, target);
            BigEndianSerializer.Serialize(Duration, target);
            // Two reserved words, then layer and alternate group, all zero; Deserialize skips
            // these 12 bytes as one block.
            BigEndianSerializer.Serialize(0u, target);
            BigEndianSerializer.Serialize(0u, target);
            BigEndianSerializer.Serialize((ushort)0, target);
            BigEndianSerializer.Serialize((ushort)0, target);
            BigEndianSerializer.Serialize(Volume, target);
            BigEndianSerializer.Serialize((ushort)0, target);

            // Writes whatever TransformationMatrix holds; the constructor has ensured it has nine
            // entries.
            foreach (int matrix in TransformationMatrix)
            {
                BigEndianSerializer.Serialize(matrix, target);
            }

            BigEndianSerializer.Serialize(Width, target);
            BigEndianSerializer.Serialize(Height, target);
        }

        public static TrackHeaderBox Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider)
        {
            // Requests contentDataSize through dataProvider and parses only the span it returns.
            var source = dataProvider.Invoke(contentDataSize);
            var reader = new ByteSequenceReader(source.ToByteArraySpan());

            var fields = ReadVersionAndFlags(reader);

            // The check takes version 0, matching the 32-bit time and duration fields read below.
            fields.ThrowIfInvalidBoxVersion(0);

            var creationTime = BigEndianDeserializer.DeserializeUInt32(reader);
            var modificationTime = BigEndianDeserializer.DeserializeUInt32(reader);
            var trackId = BigEndianDeserializer.DeserializeUInt32(reader);

            // Read reserved
            reader.Read(sizeof(uint));

            var duration = BigEndianDeserializer.DeserializeUInt32(reader);

            // 2 × 4 + 2 × 2 = 12 bytes: two reserved words, layer and alternate group, matching
            // what Serialize writes.
            var reservedBytesLength = 2 * sizeof(uint) + 2 * sizeof(ushort);
            // Read reserved / layer / alternate group
            reader.Read((uint)reservedBytesLength);

            var volume = BigEndianDeserializer.DeserializeUInt16(reader);

            // Read reserved
            reader.Read(sizeof(ushort));

            // Reads exactly MatrixLength entries, so the constructor's length check always passes;
            // a parsed unity matrix is replaced by the shared UnityMatrix.
            List<int> matrix = new List<int>();
            for (int i = 0; i < MatrixLength; i++)
            {
                matrix.Add(BigEndianDeserializer.DeserializeInt32(reader));
            }

            var width = BigEndianDeserializer.DeserializeUInt32(reader);
            var height = BigEndianDeserializer.DeserializeUInt32(reader);

            // The parsed fields keep the source version and flags instead of passing through the
            // public constructor.
            return new TrackHeaderBox(fields, creationTime, modificationTime, trackId, duration, volume, matrix.ToArray(), width, height);
        }
    }
}
