/*
 * Exposes an FFmpeg audio stream's sample rate, bit rate and channel count, read from the wrapped
 * stream's codec parameters on each access.
 */
using FFmpeg.AutoGen;

namespace Telvonex.FfmpegMediaStreaming.Private
{
    internal sealed unsafe class AudioStreamInfo : StreamInfo
    {
        public AudioStreamInfo(AVStream* stream) : base(stream)
        {
        }

        public int SampleRate => Stream->codecpar->sample_rate;

        public long BitRate => Stream->codecpar->bit_rate;

        public int ChannelCount => Stream->codecpar->ch_layout.nb_channels;
    }
}
