using System.Runtime.InteropServices;

namespace Telvonex.FrameDecoding.DirectXMediaObject
{
    /// <summary>
    /// The Windows BITMAPINFOHEADER, as it lies in a media type's format block or before a decoded picture.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct BitmapInfoHeader
    {
        public uint Size;
        public int Width;
        public int Height;
        public ushort Planes;
        public ushort BitCount;
        public uint Compression;
        public uint SizeImage;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public uint ClrUsed;
        public uint ClrImportant;
    }
}
