/*
 * Chooses a media type provider for an RTP payload encoding and builds the media type from SDP
 * attributes through the injected media type service. H.264 and H.265 parse fmtp parameter sets.
 * If that raises a MediaException, they fall back to a container with a null media type that still
 * carries the frame rate and FourCC. AV1 always yields that null form. MJPEG returns a lazy
 * provider because its type needs a resolution, which may come from the SDP frame size or later
 * through ProvideVideoResolution. Metadata borrows the transformation matrix of the preceding
 * video stream.
 */
#nullable enable

using System;
using System.Globalization;

using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Codecs;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.Sdp;
using Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    /// <summary>
    /// Defines Telvonex media type providers
    /// </summary>
    internal class TelvonexMediaTypeProviderService : ITelvonexMediaTypeProviderService
    {
        /// <summary>
        /// Bit rates in bits per second, handed to the G.726 media type for the two G.726 RTP
        /// payload variants.
        /// </summary>
        private const int G726Rate24Bitrate = 24000;
        private const int G726Rate32Bitrate = 32000;

        /// <summary>
        /// Builds the concrete media types that the providers returned here wrap.
        /// </summary>
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;

        public TelvonexMediaTypeProviderService(ITelvonexMediaTypeService telvonexMediaTypeService)
        {
            this.telvonexMediaTypeService = telvonexMediaTypeService;
        }

        /// <summary>
        /// Gets an Telvonex media type provider based on the Rtp payload.
        /// </summary>
        /// <param name="rtpPayloadEncoding">Type of the rtp payload.</param>
        /// <param name="sdpMediaProperties">Sdp media properties.</param>
        /// <param name="rtpSessionConfiguration">Rtp session configuration.</param>
        /// <param name="videoSdpMediaProperties">Media properties for the previous video stream.</param>
        /// <returns>Telvonex media type.</returns>
        public ITelvonexMediaTypeProvider GetTelvonexMediaTypeProvider(RtpPayloadEncoding rtpPayloadEncoding,
            SdpMediaProperties sdpMediaProperties, RtpSessionConfiguration? rtpSessionConfiguration,
            SdpMediaProperties? videoSdpMediaProperties)
        {
            // Video cases pass the SDP frame rate when present and otherwise the configured
            // default; for example, no frame rate in the SDP and a default of 25 gives 25. PCMU
            // and PCMA share one G.711 type, and any encoding not listed ends in an assertion
            // failure exception.
            switch (rtpPayloadEncoding)
            {
                case RtpPayloadEncoding.H264Video:
                    return CreateH264VideoTypeProvider(sdpMediaProperties, rtpSessionConfiguration);

                case RtpPayloadEncoding.H265Video:
                    return CreateH265VideoTypeProvider(sdpMediaProperties, rtpSessionConfiguration);

                case RtpPayloadEncoding.Av1:
                    return CreateAv1VideoTypeProvider(sdpMediaProperties, rtpSessionConfiguration);

                case RtpPayloadEncoding.Mpeg4AudioVisual:
                    return CreateMpeg4VideoTypeProvider(sdpMediaProperties, rtpSessionConfiguration.DefaultVideoFrameRate);

                case RtpPayloadEncoding.JpegVideo:
                    return CreateMjpegVideoTypeProvider(sdpMediaProperties, rtpSessionConfiguration.DefaultVideoFrameRate);

                case RtpPayloadEncoding.Pcmu:
                case RtpPayloadEncoding.Pcma:
                    return CreateG711AudioTypeProvider();

                case RtpPayloadEncoding.Mpeg4Elementary:
                    return CreateAacAudioTypeProvider(sdpMediaProperties);

                case RtpPayloadEncoding.G726Rate24:
                    return CreateG726AudioTypeProvider(G726Rate24Bitrate);

                case RtpPayloadEncoding.G726Rate32:
                    return CreateG726AudioTypeProvider(G726Rate32Bitrate);

                case RtpPayloadEncoding.Metadata:
                    // This is null when no video stream came first, and the metadata type then
                    // gets an identity matrix.
                    return CreateApplicationDataTypeProvider(videoSdpMediaProperties?.TransformationMatrix);

                default:
                    throw Asserter.FailException("Invalid payload encoding: {0}", rtpPayloadEncoding);
            }
        }

        /// <summary>
        /// AV1 gets no media type at all, only the frame rate and the AV01 FourCC, so consumers
        /// must cope with a null MediaType.
        /// </summary>
        private static TelvonexMediaTypeContainer CreateAv1VideoTypeProvider(
            SdpMediaProperties sdpMediaProperties,
            RtpSessionConfiguration rtpSessionConfiguration)
        {
            return new TelvonexMediaTypeContainer(null!)
            {
                FrameRate = sdpMediaProperties.FrameRate ?? rtpSessionConfiguration.DefaultVideoFrameRate,
                FourCC = FourCC.AV01,
            };
        }

        /// <summary>
        /// A missing fmtp attribute or a parse failure raises a MediaException, which is caught so
        /// setup continues with a null media type instead of failing. The FourCC comes from the
        /// configured H.265 media subtype on both paths.
        /// </summary>
        private TelvonexMediaTypeContainer CreateH265VideoTypeProvider(SdpMediaProperties sdpMediaProperties, RtpSessionConfiguration? rtpSessionConfiguration)
        {
            try
            {
                ThrowIfAttributeNotAvailable(SdpConstants.FmtpSdpAttributeName, sdpMediaProperties.FormatParameters);

                var parameterSets = H265SdpFmtpService.ParseH265ParameterSets(sdpMediaProperties.FormatParameters);

                return new TelvonexMediaTypeContainer(telvonexMediaTypeService.CreateH265VideoType(parameterSets,
                    sdpMediaProperties.FrameRate ?? rtpSessionConfiguration!.DefaultVideoFrameRate, rtpSessionConfiguration!.H265MediaSubtype))
                {
                    FourCC = rtpSessionConfiguration.H265MediaSubtype.ToFourCC(),
                };
            }
            catch (MediaException)
            {
                // Only this fallback sets FrameRate on the container; the success path passes the
                // rate into the media type instead.
                return new TelvonexMediaTypeContainer(null!)
                {
                    FrameRate = sdpMediaProperties.FrameRate ?? rtpSessionConfiguration!.DefaultVideoFrameRate,
                    FourCC = rtpSessionConfiguration!.H265MediaSubtype.ToFourCC(),
                };
            }
        }

        /// <summary>
        /// Follows the same flow as H.265, using the H.264 parameter sets and media subtype,
        /// including the fallback to a null media type on MediaException.
        /// </summary>
        private TelvonexMediaTypeContainer CreateH264VideoTypeProvider(SdpMediaProperties sdpMediaProperties, RtpSessionConfiguration? rtpSessionConfiguration)
        {
            try
            {
                ThrowIfAttributeNotAvailable(SdpConstants.FmtpSdpAttributeName, sdpMediaProperties.FormatParameters);

                var parameterSets = H264SdpFmtpService.ParseH264ParameterSets(sdpMediaProperties.FormatParameters);

                return new TelvonexMediaTypeContainer(telvonexMediaTypeService.CreateH264VideoType(parameterSets,
                    sdpMediaProperties.FrameRate ?? rtpSessionConfiguration!.DefaultVideoFrameRate,
                    rtpSessionConfiguration!.H264MediaSubtype))
                {
                    FourCC = rtpSessionConfiguration.H264MediaSubtype.ToFourCC(),
                };
            }
            catch (MediaException)
            {
                return new TelvonexMediaTypeContainer(null!)
                {
                    FrameRate = sdpMediaProperties.FrameRate ?? rtpSessionConfiguration!.DefaultVideoFrameRate,
                    FourCC = rtpSessionConfiguration!.H264MediaSubtype.ToFourCC(),
                };
            }
        }

        /// <summary>
        /// Unlike H.264 and H.265, a missing fmtp attribute here throws GeneralMediaException,
        /// which is not caught and reaches the caller.
        /// </summary>
        private TelvonexMediaTypeContainer CreateMpeg4VideoTypeProvider(
            SdpMediaProperties sdpMediaProperties,
            double? defaultFrameRate)
        {
            ThrowIfAttributeNotAvailable(SdpConstants.FmtpSdpAttributeName, sdpMediaProperties.FormatParameters);

            var configurationData = Mpeg4Part2SdpFmtpService.ParseMpeg4ConfigurationData(
                sdpMediaProperties.FormatParameters);

            // Only the configuration bytes and the frame rate are passed on, and no FourCC is set
            // on this container.
            return new TelvonexMediaTypeContainer(telvonexMediaTypeService.CreateMpeg4Part2VideoType(
                (DataSpan)configurationData.Data, sdpMediaProperties.FrameRate ?? defaultFrameRate));
        }

        /// <summary>
        /// The frame rate is fixed when the lambda is created, while the resolution is applied
        /// whenever ProvideVideoResolution runs.
        /// </summary>
        private LazyTelvonexMediaTypeProvider CreateMjpegVideoTypeProvider(SdpMediaProperties sdpMediaProperties,
            double? defaultFrameRate)
        {
            var frameRate = sdpMediaProperties.FrameRate ?? defaultFrameRate;

            var lazyTelvonexMediaTypeProvider = new LazyTelvonexMediaTypeProvider(FourCC.Mjpg,
                resolution => telvonexMediaTypeService.CreateMjpegVideoType(resolution,
                    pixelAspectRatio: null, frameRate));

            // With an SDP frame size the type is built immediately; without one, MediaType stays
            // null until a resolution is provided later.
            if (sdpMediaProperties.FrameSize.HasValue)
            {
                lazyTelvonexMediaTypeProvider.ProvideVideoResolution(sdpMediaProperties.FrameSize.Value);
            }

            return lazyTelvonexMediaTypeProvider;
        }

        private TelvonexMediaTypeContainer CreateG726AudioTypeProvider(uint bitrate)
        {
            return new TelvonexMediaTypeContainer(telvonexMediaTypeService.CreateG726AudioType(bitrate));
        }

        /// <summary>
        /// The rtpmap supplies both the channel count and the clock rate, which is cast to uint and
        /// passed along with the bitrate parsed from fmtp.
        /// </summary>
        private TelvonexMediaTypeContainer CreateAacAudioTypeProvider(SdpMediaProperties sdpMediaProperties)
        {
            var rtpMap = sdpMediaProperties.RtpMap;

            ThrowIfAttributeNotAvailable(SdpConstants.RtpMapSdpAttributeName, rtpMap);

            // Encoding parameters of "2" give two channels, and empty or missing parameters give
            // one.
            var channels = GetNumberAudioChannels(rtpMap.EncodingParameters);

            var configurationData = AacSdpFmtpService.ParseAacConfigurationData(sdpMediaProperties.FormatParameters);

            return new TelvonexMediaTypeContainer(telvonexMediaTypeService.CreateAacAudioType(channels, configurationData.Bitrate,
                (uint)rtpMap.ClockRate));
        }

        private TelvonexMediaTypeContainer CreateG711AudioTypeProvider()
        {
            return new TelvonexMediaTypeContainer(telvonexMediaTypeService.CreateG711AudioType());
        }

        private TelvonexMediaTypeContainer CreateApplicationDataTypeProvider(
            TransformationMatrix transformationMatrix)
        {
            return new TelvonexMediaTypeContainer(telvonexMediaTypeService.CreateOnvifMetadataType(transformationMatrix ?? TransformationMatrix.CreateIdentityMatrix()));
        }

        /// <summary>
        /// Null or empty text defaults to 1. Text that does not parse as a byte, such as "stereo"
        /// or "300", throws GeneralMediaException.
        /// </summary>
        private static byte GetNumberAudioChannels(string? encodingParameter)
        {
            if (string.IsNullOrEmpty(encodingParameter))
            {
                return 1;
            }

            if (!byte.TryParse(encodingParameter, NumberStyles.Number, CultureInfo.InvariantCulture, out byte channels))
            {
                throw new GeneralMediaException("Expected an integer channel count found: " + encodingParameter + ".");
            }

            return channels;
        }

        /// <summary>
        /// Only null counts as unavailable; an empty value passes and is left to the parsers.
        /// </summary>
        private static void ThrowIfAttributeNotAvailable(string name, object? value)
        {
            if (value == null)
            {
                throw new GeneralMediaException("SDP " + name + " attribute is not available.");
            }
        }
    }
}
