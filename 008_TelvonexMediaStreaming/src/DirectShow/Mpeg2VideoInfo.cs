/*
 * Holds an MPEG-2 video format record: a VideoInfoHeader2, then five 32-bit words, then a
 * variable-length sequence header, then zero padding up to a 4-byte boundary. Serialize,
 * Deserialize and StructureSize all use GetPaddingBytes, so the three agree on the padded length.
 * Deserialize tolerates input whose padding bytes fail to read with a MediaException.
 */
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.DirectShow
{
    internal class Mpeg2VideoInfo
    {
        public Mpeg2VideoInfo(VideoInfoHeader2 videoInfoHeader2,
            uint startTimeCode,
            uint profile,
            uint level,
            uint flags,
            ByteArraySpan sequenceHeader)
        {
            Parameter.RequiresNotNull(videoInfoHeader2);

            this.VideoInfoHeader2 = videoInfoHeader2;
            this.StartTimeCode = startTimeCode;
            this.Profile = profile;
            this.Level = level;
            this.Flags = flags;
            this.SequenceHeader = sequenceHeader;
        }

        public VideoInfoHeader2 VideoInfoHeader2 { get; }
        public uint StartTimeCode { get; }
        public uint Profile { get; }
        public uint Level { get; }
        public uint Flags { get; }
        public ByteArraySpan SequenceHeader { get; }
        /// <summary>
        /// For a 5-byte sequence header, the total is the VideoInfoHeader2 size plus 20 bytes of
        /// words plus 5 header bytes plus 3 padding bytes. An 8-byte header adds no padding.
        /// </summary>
        public uint StructureSize => VideoInfoHeader2.StructureSize + sizeof(uint) + sizeof(uint) + sizeof(uint)
                                     + sizeof(uint) + sizeof(uint) + this.SequenceHeader.Length +
                                     GetPaddingBytes(this.SequenceHeader.Length, sizeof(uint));

        public void Serialize(ByteSequenceWriter target)
        {
            this.VideoInfoHeader2.Serialize(target);
            LittleEndianSerializer.Serialize(this.StartTimeCode, target);
            // The second word holds the unpadded header length, not the padded one, so a reader
            // must recompute the padding from it, as Deserialize does. The length is written
            // before Profile, even though the constructor takes the header last.
            var sequenceHeaderLength = this.SequenceHeader.Length;
            LittleEndianSerializer.Serialize(sequenceHeaderLength, target);
            LittleEndianSerializer.Serialize(this.Profile, target);
            LittleEndianSerializer.Serialize(this.Level, target);
            LittleEndianSerializer.Serialize(this.Flags, target);
            target.Write(this.SequenceHeader.ToArray());
            var paddingLength = GetPaddingBytes(sequenceHeaderLength, sizeof(uint));
            // new byte[] is zero-filled, so the padding goes out as zeros.
            target.Write(new byte[paddingLength]);
        }

        public static Mpeg2VideoInfo Deserialize(ByteSequenceReader source)
        {
            var videoInfoHeader2 = DirectShow.VideoInfoHeader2.Deserialize(source);
            var startTimeCode = LittleEndianDeserializer.DeserializeUInt32(source);
            var sequenceHeaderLength = LittleEndianDeserializer.DeserializeUInt32(source);
            var profile = LittleEndianDeserializer.DeserializeUInt32(source);
            var level = LittleEndianDeserializer.DeserializeUInt32(source);
            var flags = LittleEndianDeserializer.DeserializeUInt32(source);
            // The header is read before the padding, so a failure in the padding read still leaves
            // the complete header in hand for the returned object.
            var sequenceHeader = source.Read(sequenceHeaderLength);
            try
            {
                var paddingLength = GetPaddingBytes(sequenceHeaderLength, sizeof(uint));
                source.Read(paddingLength);
            }
            catch (MediaException exception)
            {
                // This could be because of old, incorrect struct version where struct padding was missing.
                // We'll ignore this case and continue.  
                Log.Info(
                    "Expected more padding data: {0} Assuming old, incorrect version of serialization code.",
                    exception.Message
                );
            }

            return new Mpeg2VideoInfo(videoInfoHeader2, startTimeCode, profile, level, flags, sequenceHeader);
        }

        /// <summary>
        /// Returns how many bytes bring length up to the next multiple of alignment. Length 5 with
        /// alignment 4 gives 5 % 4 = 1, so 3 bytes; length 8 gives 0. Alignment must be nonzero,
        /// and every caller passes 4.
        /// </summary>
        private static uint GetPaddingBytes(uint length, uint alignment)
        {
            var remaining = length % alignment;
            if (remaining != 0)
            {
                return alignment - remaining;
            }

            return 0;
        }
    }
}
