/*
 * Holds the seven fields of an audio format header and converts them to an 18-byte array and back.
 * ToByteArray writes them through the shared serializer provider in declaration order. Parse reads
 * them from a deserializer in that same order. ContentEquals compares all seven fields.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix", Justification = "The name of the class corresponds to the DirectShow structure WAVEFORMATEX.")]
    public class WaveFormatEx
    {
        /// <summary>
        /// 2 + 2 + 4 + 4 + 2 + 2 + 2 = 18 bytes; any field added to ToByteArray and Parse must be
        /// counted here too.
        /// </summary>
        public static readonly int ByteSize = sizeof(ushort) + sizeof(ushort) + sizeof(uint) + sizeof(uint) + sizeof(ushort) + sizeof(ushort) + sizeof(ushort);
        private static readonly IByteSerializerProvider ByteSerializerProvider = TypeResolver.Resolve<IByteSerializerProvider>();
        public ushort FormatTag { get; set; }
        public ushort Channels { get; set; }
        public uint SamplesPerSec { get; set; }
        public uint AverageBytesPerSec { get; set; }
        public ushort BlockAlign { get; set; }
        public ushort BitsPerSample { get; set; }
        public ushort Size { get; set; }

        public byte[] ToByteArray()
        {
            // The array is exactly ByteSize long, so the seven writes fill it with no bytes left
            // over.
            var returnValue = new byte[ByteSize];
            var serializer = ByteSerializerProvider.ProvideByteSerializer(returnValue);
            serializer.Write(FormatTag);
            serializer.Write(Channels);
            serializer.Write(SamplesPerSec);
            serializer.Write(AverageBytesPerSec);
            serializer.Write(BlockAlign);
            serializer.Write(BitsPerSample);
            serializer.Write(Size);
            return returnValue;
        }

        internal bool ContentEquals(WaveFormatEx waveFormatEx)
        {
            // Every field takes part here, Size included.
            return
                FormatTag == waveFormatEx.FormatTag &&
                Channels == waveFormatEx.Channels &&
                SamplesPerSec == waveFormatEx.SamplesPerSec &&
                AverageBytesPerSec == waveFormatEx.AverageBytesPerSec &&
                BlockAlign == waveFormatEx.BlockAlign &&
                BitsPerSample == waveFormatEx.BitsPerSample &&
                Size == waveFormatEx.Size;
        }

        internal void Parse(Telvonex.MediaStreaming.Serialization.IDeserializer deserializer)
        {
            // The order mirrors ToByteArray; swapping two reads would shift every later field.
            FormatTag = deserializer.ReadUInt16();
            Channels = deserializer.ReadUInt16();
            SamplesPerSec = deserializer.ReadUInt32();
            AverageBytesPerSec = deserializer.ReadUInt32();
            BlockAlign = deserializer.ReadUInt16();
            BitsPerSample = deserializer.ReadUInt16();
            Size = deserializer.ReadUInt16();
        }
    }
}
