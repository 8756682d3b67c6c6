/*
 * Holds the fields of a video format header and converts them to and from a flat byte layout.
 * ToByteArray writes two rectangles, eight 32-bit values, one 64-bit frame time and a bitmap
 * header into an array sized by FormatSize. Parse reads the same fields back, in the same order,
 * from a deserializer. ContentEquals compares two headers field by field. The byte serializer
 * provider is resolved once for the type and shared by all instances.
 */
using System.Diagnostics.CodeAnalysis;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming
{
    internal class VideoInfoHeader2 : IMediaTypeHeader
    {
        private static readonly IByteSerializerProvider ByteSerializerProvider = TypeResolver.Resolve<IByteSerializerProvider>();

        public VideoInfoHeader2()
        {
            // Source, Target and BitmapInfoHeader are created only here and never replaced,
            // because Parse fills these existing objects in place.
            Source = new Rect();
            Target = new Rect();
            BitmapInfoHeader = new BitmapInfoHeader();
        }

        public uint Bitrate { get; set; }
        public uint BitErrorRate { get; set; }
        public long AverageTimePerFrame { get; set; }
        public uint InterlaceFlags { get; set; }
        public uint CopyProtectFlags { get; set; }
        public uint PictureAspectRatioX { get; set; }
        public uint PictureAspectRatioY { get; set; }
        public uint ControlFlags { get; set; }
        public uint Reserved2 { get; set; }
        public Rect Source { get; private set; }
        public Rect Target { get; private set; }
        public BitmapInfoHeader BitmapInfoHeader { get; private set; }

        public uint FormatSize
        {
            get
            {
                // Two rectangles, two uints before the 64-bit AverageTimePerFrame, six uints after
                // it, plus the bitmap header. The fixed part is 4 + 4 + 8 + 24 = 40 bytes on top
                // of the rectangle and bitmap sizes.
                return Rect.Size + Rect.Size + sizeof(uint) + sizeof(uint) + sizeof(long) + (sizeof(uint) * 6) + BitmapInfoHeader.Size;
            }
        }

        public byte[] ToByteArray()
        {
            // The array is sized from FormatSize, so any field added to the writes must also be
            // counted there.
            var returnValue = new byte[FormatSize];
            var serializer = ByteSerializerProvider.ProvideByteSerializer(returnValue);
            // The write order must match the read order in Parse, because neither side stores
            // field names or offsets.
            serializer.Write(Source.ToByteArray());
            serializer.Write(Target.ToByteArray());
            serializer.Write(Bitrate);
            serializer.Write(BitErrorRate);
            serializer.Write(AverageTimePerFrame);
            serializer.Write(InterlaceFlags);
            serializer.Write(CopyProtectFlags);
            serializer.Write(PictureAspectRatioX);
            serializer.Write(PictureAspectRatioY);
            serializer.Write(ControlFlags);
            serializer.Write(Reserved2);
            serializer.Write(BitmapInfoHeader.ToByteArray());
            return returnValue;
        }

        public bool ContentEquals(IMediaTypeHeader compare)
        {
            // Any other header type, or null, compares unequal.
            var videoInfoHeader2ToCompare = compare as VideoInfoHeader2;
            if (videoInfoHeader2ToCompare == null)
            {
                return false;
            }

            // Reserved2 is left out of the comparison, so headers that differ only there count as
            // equal.
            return
                Source.ContentEquals(videoInfoHeader2ToCompare.Source) &&
                Target.ContentEquals(videoInfoHeader2ToCompare.Target) &&
                Bitrate == videoInfoHeader2ToCompare.Bitrate &&
                BitErrorRate == videoInfoHeader2ToCompare.BitErrorRate &&
                AverageTimePerFrame == videoInfoHeader2ToCompare.AverageTimePerFrame &&
                InterlaceFlags == videoInfoHeader2ToCompare.InterlaceFlags &&
                CopyProtectFlags == videoInfoHeader2ToCompare.CopyProtectFlags &&
                PictureAspectRatioX == videoInfoHeader2ToCompare.PictureAspectRatioX &&
                PictureAspectRatioY == videoInfoHeader2ToCompare.PictureAspectRatioY &&
                ControlFlags == videoInfoHeader2ToCompare.ControlFlags &&
                BitmapInfoHeader.ContentEquals(videoInfoHeader2ToCompare.BitmapInfoHeader);
        }

        public void Parse(Telvonex.MediaStreaming.Serialization.IDeserializer deserializer)
        {
            // No offset is passed, so each read depends on the position the previous read left in
            // the deserializer.
            Source.Parse(deserializer);
            Target.Parse(deserializer);
            Bitrate = deserializer.ReadUInt32();
            BitErrorRate = deserializer.ReadUInt32();
            AverageTimePerFrame = deserializer.ReadInt64();
            InterlaceFlags = deserializer.ReadUInt32();
            CopyProtectFlags = deserializer.ReadUInt32();
            PictureAspectRatioX = deserializer.ReadUInt32();
            PictureAspectRatioY = deserializer.ReadUInt32();
            ControlFlags = deserializer.ReadUInt32();
            Reserved2 = deserializer.ReadUInt32();
            BitmapInfoHeader.Parse(deserializer);
        }
    }
}
