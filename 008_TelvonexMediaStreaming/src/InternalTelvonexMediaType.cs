using System;

using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// The first part of the data inside a MEDIA_TYPE simple frame when the major format is Video or Audio. Use <see
    /// cref="BeginningSize" /> to see how many of the initial bytes of a MEDIA_TYPE simple frame that have the form
    /// described in this class.
    /// </summary>
    internal class InternalTelvonexMediaType
    {
        /// <remarks>
        /// See http://msdn.microsoft.com/en-us/library/windows/desktop/dd318229(v=vs.85).aspx
        /// </remarks>
        public InternalTelvonexMediaType(Guid mediaType, Guid mediaSubtype, bool fixedSizeSamples,
            bool temporalCompression, uint sampleSize, Guid formatType, uint formatSize)
        {
            this.MediaType = mediaType;
            this.MediaSubtype = mediaSubtype;
            this.FixedSizeSamples = fixedSizeSamples;
            this.TemporalCompression = temporalCompression;
            this.SampleSize = sampleSize;
            this.FormatType = formatType;
            this.FormatSize = formatSize;
        }

        public Guid MediaType { get; }
        public Guid MediaSubtype { get; }
        public bool FixedSizeSamples { get; }
        public bool TemporalCompression { get; }
        public uint SampleSize { get; }
        public Guid FormatType { get; }
        public uint FormatSize { get; }

        /// <remarks>
        /// The Telvonex specific format type. See
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/dd816015(v=vs.85).aspx
        /// </remarks>
        public static int BeginningSize { get; } = 64;

        /// <summary>
        /// Writes the 64 bytes counted by BeginningSize: three 16-byte GUIDs plus four 4-byte
        /// integers (3*16 + 4*4 = 64). The field order must match ReadTelvonexMediaTypeBeginning
        /// exactly.
        /// </summary>
        public void WriteTelvonexMediaTypeBeginning(ByteSequenceWriter target)
        {
            // Write data to target in the little-endian byte order as expected by DirectShow
            target.Write(this.MediaType.ToByteArray());
            // Guid.ToByteArray writes the first three GUID fields little-endian, so the GUID bytes
            // follow the same byte order as the integers.
            target.Write(this.MediaSubtype.ToByteArray());
            // The flags go out as full 32-bit integers, 1 for true and 0 for false, not as single
            // bytes.
            LittleEndianSerializer.Serialize(Convert.ToInt32(this.FixedSizeSamples), target);
            LittleEndianSerializer.Serialize(Convert.ToInt32(this.TemporalCompression), target);
            LittleEndianSerializer.Serialize(this.SampleSize, target);
            target.Write(this.FormatType.ToByteArray());
            LittleEndianSerializer.Serialize(this.FormatSize, target);
        }

        /// <summary>
        /// Reads the fields in the same order WriteTelvonexMediaTypeBeginning writes them and
        /// consumes BeginningSize bytes from source.
        /// </summary>
        public static InternalTelvonexMediaType ReadTelvonexMediaTypeBeginning(ByteSequenceReader source)
        {
            Guid majorType = new Guid(source.Read(16).ToByteArray());
            Guid minorType = new Guid(source.Read(16).ToByteArray());
            // Any nonzero value counts as true, so a flag of 2 reads back as true and is written
            // again as 1.
            bool fixedSizeSamples = LittleEndianDeserializer.DeserializeInt32(source) != 0;
            bool temporalCompression = LittleEndianDeserializer.DeserializeInt32(source) != 0;
            uint sampleSize = LittleEndianDeserializer.DeserializeUInt32(source);
            Guid formatType = new Guid(source.Read(16).ToByteArray());
            uint formatSize = LittleEndianDeserializer.DeserializeUInt32(source);
            return new InternalTelvonexMediaType(majorType, minorType, fixedSizeSamples, temporalCompression, sampleSize,
                formatType, formatSize);
        }
    }
}
