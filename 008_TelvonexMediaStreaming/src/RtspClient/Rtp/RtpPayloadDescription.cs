/*
 * Builds one payload description per RTSP media stream whose SDP media type is video, unknown or
 * application, so audio streams are left out. The public Create walks the session's SDP media
 * descriptions in order and hands each eligible one to the private Create. Before that loop it
 * finds the first video stream's properties once, so every stream's media type provider gets them.
 * The private Create resolves the stream's control URL and uses it both to fetch the matching
 * SETUP response and to pick the stream's RTP-Info entry from the PLAY response. In careless mode,
 * a missing or unparsable RTP-Info header leaves the RTP timestamp null instead of throwing.
 */
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Protocols;
using Telvonex.MediaStreaming.Protocols.Rtsp;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.Sdp;
using Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    /// <summary>
    /// Stores RTP payload description.
    /// </summary>
    class RtpPayloadDescription
    {
        /// <summary>
        /// Both services are static, so they are fetched once when the type is initialized and
        /// shared by every call.
        /// </summary>
        private static readonly ITelvonexMediaTypeProviderService TelvonexMediaTypeProviderService = ObjectProvider.GetTelvonexMediaTypeProviderService();
        private static readonly ISdpMediaPropertiesService SdpMediaPropertiesService = ObjectProvider.GetSdpMediaPropertiesService();

        /// <summary>
        /// Creates an instance of <see cref="RtpPayloadDescription"/> objects.
        /// </summary>
        /// <returns>List of RTP payload descriptions.</returns>
        public static IEnumerable<RtpPayloadDescription> Create(RtspClientSession rtspClientSession, RtpSessionConfiguration rtpSessionConfiguration)
        {
            // Results go into a list, so the streams are processed right away. The list is empty
            // when the session has no video, unknown or application streams.
            var descriptions = new List<RtpPayloadDescription>();
            // This is null when the session has no video stream. Even then it is still passed to
            // the provider for application and unknown streams.
            SdpMediaProperties? videoSdpMediaProperties = TryGetVideoSdpMediaProperties(rtspClientSession);

            foreach (var sdpMediaDescription in rtspClientSession.SdpMediaDescriptions)
            {
                if (sdpMediaDescription.MediaNameAddress.MediaType is MediaType.Video or MediaType.Unknown or MediaType.Application)
                {
                    var description = Create(rtspClientSession, sdpMediaDescription, rtpSessionConfiguration, videoSdpMediaProperties);
                    descriptions.Add(description);
                }
            }

            return descriptions;
        }

        /// <summary>
        /// Creates an instance of <see cref="RtpPayloadDescription"/> object giving information about an individual RTP stream.
        /// </summary>
        private static RtpPayloadDescription Create(RtspClientSession rtspClientSession, SdpMediaDescription sdpMediaDescription,
            RtpSessionConfiguration rtpSessionConfiguration, SdpMediaProperties? videoSdpMediaProperties)
        {
            var streamMediaProperties = SdpMediaPropertiesService.GetSdpProperties(sdpMediaDescription);
            // The same control URL is rebuilt inside GetUrlRtpInfo to match RTP-Info entries, so
            // both lookups depend on one base URL and control attribute.
            var streamMediaUri = StreamUrlData.GetControlUrl(rtspClientSession.SdpControlBaseUrl, streamMediaProperties.ControlAttributeValue);
            var setupResponse = rtspClientSession.GetSetupResponse(streamMediaUri);
            var packetizationDescription = RtpPacketizationDescription.Create(streamMediaProperties, setupResponse, true);
            // RtpTime is null when careless mode skips a missing or bad header, or when the
            // matched entry has no RTP time. The time mapping then receives null.
            uint? rtpTimeStamp = GetUrlRtpInfo(rtspClientSession.PlayResponse.RtpInfo, rtspClientSession.SdpControlBaseUrl, rtspClientSession.UseCarelessMode, streamMediaProperties.ControlAttributeValue)?.RtpTime;
            var timeMapping = new RtpTimeMapping(packetizationDescription.RtpClockRate, rtpTimeStamp, rtspClientSession.MediaStartTime, rtspClientSession.ReceiverStartTime);
            var telvonexMediaTypeProvider = TelvonexMediaTypeProviderService.GetTelvonexMediaTypeProvider(
                packetizationDescription.PayloadEncoding, streamMediaProperties, rtpSessionConfiguration, videoSdpMediaProperties);

            // SDP bandwidth is cast to uint? and stays null when the media description has no
            // bandwidth line.
            return new RtpPayloadDescription(packetizationDescription, timeMapping, (uint?)sdpMediaDescription.Bandwidth?.Bandwidth, telvonexMediaTypeProvider, streamMediaProperties.TransformationMatrix, streamMediaProperties.SensorTransformationMatrix);
        }

        /// <summary>
        /// Returns only the first video description found, so later video streams never affect the
        /// providers.
        /// </summary>
        private static SdpMediaProperties? TryGetVideoSdpMediaProperties(RtspClientSession rtspClientSession)
        {
            foreach (var sdpMediaDescription in rtspClientSession.SdpMediaDescriptions)
            {
                if (sdpMediaDescription.MediaNameAddress.MediaType is MediaType.Video)
                    return SdpMediaPropertiesService.GetSdpProperties(sdpMediaDescription);
            }

            return null;
        }

        private static UrlRtpInfo? GetUrlRtpInfo(string? rtpInfo, Uri sdpControlBaseUrl, bool useCarelessMode, string? controlAttributeValue)
        {
            // A PLAY response without RTP-Info is tolerated only in careless mode; otherwise the
            // stream cannot be time-mapped and creation fails.
            if (rtpInfo is null)
            {
                if (useCarelessMode)
                {
                    // Some devices send no "RTP-Info:" in "RTSP/1.0 200 OK".
                    return null;
                }

                throw new MediaExceptions.GeneralMediaException("Missing RTP-Info header in RTSP PLAY response.");
            }

            RtpInfoHeader rtpInfoHeader;
            try
            {
                // Only RtspMediaException is caught here, so any other parse failure propagates
                // even in careless mode.
                rtpInfoHeader = RtpInfoHeader.Parse(rtpInfo);
            }
            catch (MediaExceptions.RtspMediaException)
            {
                if (useCarelessMode)
                    return null;

                throw;
            }
            var mediaUrl = StreamUrlData.GetControlUrl(sdpControlBaseUrl, controlAttributeValue);
            var urlRtpInfos = rtpInfoHeader.UrlRtpInformation.Where(info => info.Url == mediaUrl);
            // Zero matches and duplicate matches both throw, and careless mode does not relax
            // this. For example, two entries for the same stream URL give a count of 2 and an
            // exception.
            if (urlRtpInfos.Count() != 1)
                throw new GeneralMediaException($"Media stream URL {mediaUrl} could not be uniquely located in RTP-Info header: {rtpInfo}.");
            var urlRtpInfo = urlRtpInfos.First();
            // A matched entry without an RTP time is only logged and still returned, so the
            // caller's timestamp becomes null.
            if (urlRtpInfo.RtpTime is null)
            {
                Log.Info("Missing RTP time stamp in RTP-Info.");
            }

            return urlRtpInfo;
        }

        public RtpPayloadDescription(RtpPacketizationDescription rtpPacketizationDescription, RtpTimeMapping rtpTimeMapping,
            uint? bandwidth,
            ITelvonexMediaTypeProvider telvonexMediaTypeProvider, TransformationMatrix transformationMatrix, TransformationMatrix sensorTransformationMatrix)
        {
            // The constructor stores its arguments without checks, so callers other than Create
            // must supply consistent packetization and timing data.
            RtpPacketizationDescription = rtpPacketizationDescription;
            RtpTimeMapping = rtpTimeMapping;
            Bandwidth = bandwidth;
            TelvonexMediaTypeProvider = telvonexMediaTypeProvider;
            TransformationMatrix = transformationMatrix;
            VideoSensorTransformationMatrix = sensorTransformationMatrix;
        }

        /// <summary>
        /// RTP packetization description.
        /// </summary>
        public RtpPacketizationDescription RtpPacketizationDescription { get; }

        /// <summary>
        /// Gets the RTP time mapping.
        /// </summary>
        /// <value>
        /// The RTP time mapping.
        /// </value>
        public RtpTimeMapping RtpTimeMapping { get; }

        /// <summary>
        /// Gets the bandwidth in bits per second.
        /// </summary>
        /// <value>
        /// The bandwidth in bits per second.
        /// </value>
        public UInt32? Bandwidth { get; }

        /// <summary>
        /// Gets the Telvonex media type provider.
        /// </summary>
        public ITelvonexMediaTypeProvider TelvonexMediaTypeProvider { get; }

        /// <summary>
        /// Gets the transformation matrix.
        /// </summary>
        public TransformationMatrix TransformationMatrix { get; }

        /// <summary>
        /// Gets the sensor transformation matrix.
        /// </summary>
        public TransformationMatrix VideoSensorTransformationMatrix { get; }
    }
}
