/*
 * Describes a negotiated ONVIF audio backchannel and turns audio into RTP payloads for it. Three
 * immutable structs carry the negotiated channel and rates, the chosen payload type with its map
 * and format-parameter strings, and one payload chunk with its timestamp. The abstract format type
 * maps an encoding name to a concrete format through Create, which knows only PCMU; subclasses
 * split a normalized buffer into timestamped payloads.
 */
using System;
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.OnvifAudio
{
    /// <summary>
    /// Keeps ClockRate and AdvertisedClockRate apart because they can differ: for PCMU,
    /// NormalizeClockRate turns an advertised 16000 into the fixed 8000.
    /// </summary>
    internal readonly struct BackchannelNegotiation
    {
        public BackchannelNegotiation(
            byte rtpChannel,
            byte payloadType,
            int clockRate,
            int advertisedClockRate,
            string encodingName,
            Uri streamUrl)
        {
            this.RtpChannel = rtpChannel;
            this.PayloadType = payloadType;
            this.ClockRate = clockRate;
            this.AdvertisedClockRate = advertisedClockRate;
            this.EncodingName = encodingName;
            this.StreamUrl = streamUrl;
        }

        public byte RtpChannel { get; }

        public byte PayloadType { get; }

        public int ClockRate { get; }

        public int AdvertisedClockRate { get; }

        public string EncodingName { get; }

        public Uri StreamUrl { get; }
    }

    internal readonly struct BackchannelPayloadSelection
    {
        public BackchannelPayloadSelection(
            byte payloadType,
            string encodingName,
            int advertisedClockRate,
            string rtpMapValue,
            string formatParameters)
        {
            this.PayloadType = payloadType;
            this.EncodingName = encodingName;
            this.AdvertisedClockRate = advertisedClockRate;
            this.RtpMapValue = rtpMapValue;
            this.FormatParameters = formatParameters;
        }

        public byte PayloadType { get; }

        public string EncodingName { get; }

        public int AdvertisedClockRate { get; }

        public string RtpMapValue { get; }

        public string FormatParameters { get; }
    }

    internal readonly struct BackchannelRtpPayload
    {
        /// <summary>
        /// The uint timestamp matches RTP's 32-bit timestamp field, which wraps around rather than
        /// overflowing.
        /// </summary>
        public BackchannelRtpPayload(byte[] data, uint timestampTicks)
        {
            this.Data = data;
            this.TimestampTicks = timestampTicks;
        }

        public byte[] Data { get; }

        public uint TimestampTicks { get; }
    }

    internal abstract class BackchannelAudioFormat
    {
        public abstract string Name { get; }

        public abstract AudioEncoding ExpectedInputEncoding { get; }

        public abstract bool ExpectsPcmuInputCharacteristics { get; }

        /// <summary>
        /// Matching is case-insensitive, so "pcmu" also yields the PCMU format; any other name,
        /// null included, returns null, so callers must check before use.
        /// </summary>
        public static BackchannelAudioFormat Create(string encodingName)
        {
            if (BackchannelPcmuProfile.IsEncoding(encodingName))
            {
                return new PcmuBackchannelAudioFormat();
            }

            return null;
        }

        /// <summary>
        /// Each returned payload carries its own timestamp in clock-rate ticks.
        /// </summary>
        public abstract IEnumerable<BackchannelRtpPayload> CreateRtpPayloads(byte[] normalizedPayload);
    }
}
