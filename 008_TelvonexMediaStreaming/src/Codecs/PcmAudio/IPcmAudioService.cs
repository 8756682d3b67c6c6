/*
 * Contract that exposes the G.711 and Telvonex mu-law bitrates and maps an audio encoding and
 * bitrate to a DirectShow wave format or media subtype.
 */
using Telvonex.MediaStreaming.Private.DirectShow;
using System;

namespace Telvonex.MediaStreaming.Codecs.PcmAudio
{
    internal interface IPcmAudioService
    {
        uint G711Bitrate { get; }

        uint TelvonexMulaw128Bitrate { get; }

        WaveFormatEx GetWaveFormatEx(AudioEncoding encoding, uint bitrate);

        Guid GetDirectShowMediaSubtype(AudioEncoding encoding, uint bitrate);
    }
}
