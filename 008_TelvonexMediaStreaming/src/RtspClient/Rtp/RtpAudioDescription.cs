/*
 * Turns an SDP media section for an RTP audio stream into the audio parameters used downstream:
 * encoding, channel count, bitrate, clock rate and bandwidth. The static Create picks a path by
 * payload encoding. PCMU uses fixed G.711 values and reads only the SDP bandwidth. AAC and G.726
 * read the rtpmap attribute for clock rate and channels, the fmtp bitrate parameter and the SDP
 * bandwidth, and use defaults for whatever is absent. The resolved values are fixed at
 * construction and later feed a TelvonexMediaType that is built on first read.
 */
namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    using System.Globalization;

    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.Protocols.Sdp;
    using Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

    using AudioEncodingDefinition = Telvonex.MediaStreaming.AudioEncoding;

    /// <summary>
    /// Audio subclass of RtpMediaDescription; it has no picture geometry, so its
    /// VideoTransformationMatrix is null.
    /// </summary>
    internal class RtpAudioDescription : RtpMediaDescription
    {
        /// <summary>
        /// Becomes RtpClockRate for PCMU streams, so RTP timestamps advance 8000 per second of
        /// audio.
        /// </summary>
        private const int PcmuRtpClockRate = 8000;

        // Used for reference.
        private const int PcmuBitsPerSample = 8;

        // 8000 Hz * 8 bits/sample.
        private const int PcmuBitrate = 64000;

        /// <summary>
        /// Fallback bitrate, used only when the fmtp attribute gives no bitrate parameter.
        /// </summary>
        private const int G726Rate24Bitrate = 24000;

        /// <summary>
        /// Fallback for G726Rate32, and also for Mpeg4Elementary, when fmtp gives no bitrate.
        /// </summary>
        private const int G726Rate32Bitrate = 32000;

        // Our default.
        private const int G711NumberChannels = 1;

        private readonly AudioEncoding audioEncoding;
        private readonly int numberChannels;

        /// <summary>
        /// Built on first read of TelvonexMediaType and cached after that, so later reads return the
        /// same instance.
        /// </summary>
        private TelvonexMediaType telvonexMediaType;

        /// <summary>
        /// Stores values already resolved by the Create path as given; bandwidth arrives in the
        /// units produced by GetBandwidth.
        /// </summary>
        public RtpAudioDescription(
            AudioEncoding audioEncoding,
            int bandwidth,
            int bitrate,
            int rtpClockRate,
            int numberChannels)
            : base(bandwidth, rtpClockRate)
        {
            this.Bitrate = bitrate;
            this.audioEncoding = audioEncoding;
            this.numberChannels = numberChannels;
        }

        public AudioEncoding AudioEncoding
        {
            get
            {
                return this.audioEncoding;
            }
        }

        public int NumberChannels
        {
            get
            {
                return this.numberChannels;
            }
        }

        public int Bitrate { get; private set; }

        public override TelvonexMediaType TelvonexMediaType
        {
            get
            {
                if (this.telvonexMediaType == null)
                {
                    this.telvonexMediaType = this.CreateTelvonexMediaType();
                }

                return this.telvonexMediaType;
            }
        }

        public override VideoTransformationMatrix VideoTransformationMatrix
        {
            get
            {
                // Callers reading this through the base type must handle null for audio.
                return null;
            }
        }

        public static RtpAudioDescription Create(
            RtpPayloadEncoding payloadEncoding, 
            SdpMediaDescription sdpMediaDescription)
        {
            // Only the SDP section is checked here; payloadEncoding is an enum and is validated by
            // the switch.
            Parameter.RequiresNotNull(sdpMediaDescription);

            switch (payloadEncoding)
            {
                case RtpPayloadEncoding.Pcmu:
                    // PCMU skips rtpmap and fmtp entirely, so it needs no rtpmap attribute in the
                    // SDP.
                    return CreateG711Description(sdpMediaDescription);

                case RtpPayloadEncoding.Mpeg4Elementary:
                case RtpPayloadEncoding.G726Rate24:
                case RtpPayloadEncoding.G726Rate32:
                    // These three read clock rate and channels from rtpmap, which must be present
                    // or GetSdpAttributeValue throws MediaException.
                    return CreateDynamic(payloadEncoding, sdpMediaDescription);

                default:
                    // Any other payload encoding is rejected instead of being given defaults.
                    throw Asserter.FailException(
                        "Invalid payload encoding: {0}", 
                        payloadEncoding);
            }
        }

        /// <summary>
        /// Gets a human-readable string representation of this object.
        /// </summary>
        /// <returns>A human-readable string object.</returns>
        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture, 
                "{0} audio", 
                AudioEncodingConverter.ToText(this.audioEncoding));
        }

        private static RtpAudioDescription CreateG711Description(
            SdpMediaDescription sdpMediaDescription)
        {
            // Bandwidth is the SDP value if present, otherwise 64000 / 1000 = 64.
            var bandwidth = GetBandwidth(
                GetBandwidthFromSdpAttribute(sdpMediaDescription), 
                PcmuBitrate);

            return new RtpAudioDescription(
                AudioEncodingDefinition.G711,
                bandwidth,
                PcmuBitrate,
                PcmuRtpClockRate,
                G711NumberChannels);
        }

        private static RtpAudioDescription CreateDynamic(
            RtpPayloadEncoding payloadEncoding, 
            SdpMediaDescription sdpMediaDescription)
        {
            // The parsed rtpmap supplies ClockRate and EncodingParameters, which holds the channel
            // count.
            var rtpMapValue = SdpRtpMap.ParseValue(
                GetSdpAttributeValue(
                    sdpMediaDescription, 
                    SdpConstants.RtpMapSdpAttributeName));

            var sdpBitrate = GetBitrateFromSdpAttribute(sdpMediaDescription);
            var sdpBandwidth = GetBandwidthFromSdpAttribute(sdpMediaDescription);

            // Bitrate is resolved before bandwidth because bandwidth defaults from it. Example:
            // G726Rate24 with no fmtp bitrate and no SDP bandwidth gives bitrate 24000 and
            // bandwidth 24; a bitrate parameter of 48000 gives 48000 and 48.
            var bitrate = GetBitrate(sdpBitrate, payloadEncoding);
            var bandwidth = GetBandwidth(sdpBandwidth, bitrate);

            var numberChannels = GetNumberAudioChannels(
                rtpMapValue.EncodingParameters);

            return new RtpAudioDescription(
                GetAudioEncoding(payloadEncoding),
                bandwidth,
                bitrate,
                rtpMapValue.ClockRate,
                numberChannels);
        }

        /// <summary>
        /// Both G.726 rates map to the same encoding, so the rate difference survives only in
        /// Bitrate.
        /// </summary>
        private static AudioEncoding GetAudioEncoding(RtpPayloadEncoding payloadEncoding)
        {
            switch (payloadEncoding)
            {
                case RtpPayloadEncoding.Pcmu:
                    return AudioEncodingDefinition.G711;

                case RtpPayloadEncoding.G726Rate24:
                    return AudioEncodingDefinition.G726;

                case RtpPayloadEncoding.G726Rate32:
                    return AudioEncodingDefinition.G726;

                case RtpPayloadEncoding.Mpeg4Elementary:
                    return AudioEncodingDefinition.Aac;

                default:
                    throw Asserter.FailException(
                        "Invalid payload encoding: {0}", 
                        payloadEncoding);
            }
        }

        private static int GetNumberAudioChannels(string encodingParameter)
        {
            // An rtpmap with no channel field defaults to one channel.
            if (string.IsNullOrEmpty(encodingParameter))
            {
                return G711NumberChannels;
            }
            
            int numberChannels;
            // Text that is not an integer under invariant culture aborts with MediaException
            // instead of defaulting.
            if (!int.TryParse(
                encodingParameter,
                NumberStyles.Number,
                CultureInfo.InvariantCulture,
                out numberChannels))
            {
                throw new MediaException(
                    "Expected an integer channel count found: {0}.",
                    encodingParameter);
            }

            return numberChannels;
        }

        private static int? GetBitrateFromSdpAttribute(SdpMediaDescription sdpMediaDescription)
        {
            SdpValueAttributeItem rtpMap;
            // TryGetValue leaves rtpMap null when there is no fmtp attribute, so such a stream
            // yields a null bitrate.
            sdpMediaDescription.AttributeCollection.ValueAttributes.TryGetValue("fmtp", out rtpMap);

            // Passes the whole fmtp value and looks for an inline parameter named bitrate.
            return rtpMap == null ? null : SdpAttributeParser.GetInlineIntegerParameter(rtpMap.Value, "bitrate", false);
        }

        private static int? GetBandwidthFromSdpAttribute(SdpMediaDescription sdpMediaDescription)
        {
            // Null when the SDP media section carries no bandwidth, so GetBandwidth derives one
            // from the bitrate.
            return sdpMediaDescription.Bandwidth != null
                ? sdpMediaDescription.Bandwidth.Bandwidth
                : (int?)null;
        }

        private static int GetBitrate(
            int? sdpBitrate, 
            RtpPayloadEncoding payloadEncoding)
        {
            // A bitrate from fmtp always takes precedence over the per-encoding defaults below.
            if (sdpBitrate.HasValue)
            {
                return sdpBitrate.Value;
            }

            switch (payloadEncoding)
            {
                case RtpPayloadEncoding.G726Rate24:
                    return G726Rate24Bitrate;

                case RtpPayloadEncoding.G726Rate32:
                    return G726Rate32Bitrate;

                case RtpPayloadEncoding.Pcmu:
                    return PcmuBitrate;

                case RtpPayloadEncoding.Mpeg4Elementary:
                    // AAC without an fmtp bitrate gets the same 32000 used for G.726 at the higher
                    // rate.
                    return G726Rate32Bitrate;

                default:
                    throw new MediaException("Unexpected RTP payload encoding: {0}", payloadEncoding);
            }
        }

        private static int GetBandwidth(int? sdpBandwidth, int bitrate)
        {
            // Integer division truncates, so a bitrate of 24500 yields 24. An SDP value, even 0,
            // is used as is.
            return sdpBandwidth == null ? bitrate / 1000 : sdpBandwidth.Value;
        }

        /// <summary>
        /// Reads the constructor's fields plus the base RtpClockRate; only the cached
        /// TelvonexMediaType getter calls it.
        /// </summary>
        private TelvonexMediaType CreateTelvonexMediaType()
        {
            var mediaType = new TelvonexMediaType();
            mediaType.SetAudioInfo(
                this.audioEncoding,
                this.numberChannels,
                this.Bitrate,
                this.RtpClockRate);

            return mediaType;
        }
    }
}
