/*
 * Splits PCMU audio into RTP payloads of at most 160 bytes. Because G.711 uses one byte per
 * sample, each chunk's timestamp advance equals its length.
 */
using System;
using System.Collections.Generic;
namespace Telvonex.MediaStreaming.OnvifAudio;
sealed class PcmuBackchannelAudioFormat : BackchannelAudioFormat
{
    public override string Name => "PCMU";
    public override AudioEncoding ExpectedInputEncoding => AudioEncoding.G711;
    public override bool ExpectsPcmuInputCharacteristics => true;
    public override IEnumerable<BackchannelRtpPayload> CreateRtpPayloads(byte[] normalizedPayload)
    {
        for (int offset = 0; offset < normalizedPayload.Length; offset += 160)
        {
            // The last chunk may be short. For example, 350 bytes give chunks of 160, 160 and 30.
            int chunkSize = Math.Min(160, normalizedPayload.Length - offset);
            byte[] data = new byte[chunkSize];
            Buffer.BlockCopy(normalizedPayload, offset, data, 0, chunkSize);
            yield return new BackchannelRtpPayload(data, (uint)chunkSize);
        }
    }
}
