using System.Runtime.InteropServices;

namespace Telvonex.FrameDecoding.DirectXMediaObject
{
    /// <summary>
    /// The DirectShow VIDEOINFOHEADER2 format block (FORMAT_VideoInfo2): source and target rectangles, rates,
    /// the picture aspect ratio and the bitmap header of the pictures.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VideoInfoHeader2
    {
        public int SourceLeft;
        public int SourceTop;
        public int SourceRight;
        public int SourceBottom;
        public int TargetLeft;
        public int TargetTop;
        public int TargetRight;
        public int TargetBottom;
        public uint BitRate;
        public uint BitErrorRate;
        public long AvgTimePerFrame;
        public uint InterlaceFlags;
        public uint CopyProtectFlags;
        public uint PictureAspectRatioX;
        public uint PictureAspectRatioY;
        public uint ControlFlags;
        public uint Reserved2;
        public BitmapInfoHeader BitmapInfo;
    }
}
