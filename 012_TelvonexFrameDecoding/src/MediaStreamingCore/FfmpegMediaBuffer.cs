using System.Runtime.InteropServices;
using FFmpeg.AutoGen;
using Telvonex.FrameDecoding.DirectXMediaObject;

namespace Telvonex.MediaStreaming.Core;

/// <summary>
/// An <see cref="IMediaBuffer"/> over a decoded picture in FFmpeg memory: a packed BGRA <see cref="AVFrame"/> that
/// the buffer owns (a reference of the decoder's picture) and frees when disposed.
/// </summary>
public sealed unsafe class FfmpegMediaBuffer : IMediaBuffer, IDisposable
{
    private const int E_INVALIDARG = unchecked((int)0x80070057);

    private AVFrame* frame;
    private uint length;

    public FfmpegMediaBuffer(AVFrame* frame)
    {
        this.frame = frame;
        length = (uint)frame->buf[0]->size;
    }

    ~FfmpegMediaBuffer()
    {
        Free();
    }

    public AVFrame* Frame => frame;

    public int SetLength(uint newLength)
    {
        if (newLength > (uint)frame->buf[0]->size)
        {
            return E_INVALIDARG;
        }

        length = newLength;
        return Utility.S_Ok;
    }

    public int GetMaxLength(out uint maxLength)
    {
        maxLength = (uint)frame->buf[0]->size;
        return Utility.S_Ok;
    }

    public int GetBufferAndLength(out IntPtr buffer, out uint length)
    {
        buffer = (IntPtr)frame->data[0];
        length = this.length;
        return Utility.S_Ok;
    }

    public void Dispose()
    {
        Free();
        GC.SuppressFinalize(this);
    }

    private void Free()
    {
        if (frame != null)
        {
            var toFree = frame;
            ffmpeg.av_frame_free(&toFree);
            frame = null;
        }
    }
}
