/*
 * Describes an interleaved H.265 RTP stream and builds its depacketizer. Create takes the RTP and
 * RTCP channels from the transport header and sprop-max-don-diff from the format parameters.
 * CreateRtpDepacketizer passes that value, with a NAL unit prefix format chosen from the session's
 * H.265 media subtype, to an H265RtpDepacketizer that writes to the target filter.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Protocols.Rtsp;

namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

/// <summary>
/// An H.265 video RTP packetization description.
/// </summary>
class H265VideoRtpPacketizationDescription : RtpPacketizationDescription
{
  /// <summary>
  /// Zero when the format parameters are null or omit sprop-max-don-diff.
  /// </summary>
  private readonly int maxDonDiff;

  public H265VideoRtpPacketizationDescription(int rtpRtspChannel, int rtcpRtspChannel, byte payloadType, int maxDonDiff, int rtpClockRate)
    : base(RtpPayloadEncoding.H265Video, MajorFormat.Video, rtpRtspChannel, rtcpRtspChannel, payloadType, rtpClockRate)
  {
    this.maxDonDiff = maxDonDiff;
  }

  public static H265VideoRtpPacketizationDescription Create(TransportHeader transportHeader, byte rtpPayloadType, string formatParameters, int rtpClockRate)
  {
    var maxDonDiff = GetMaxDonDiff(formatParameters);
    // Both interleaved channel numbers must be set in the transport header, because reading Value
    // on a missing one throws.
    return new H265VideoRtpPacketizationDescription(transportHeader.InterleavedFirst.Value, transportHeader.InterleavedLast.Value, rtpPayloadType, maxDonDiff, rtpClockRate);
  }

  public override IRtpDepacketizer CreateRtpDepacketizer(
    IWriteFilter<MediaFrame> targetFilter,
    IRtpTimeConverter timeConverter,
    ITimeAdjuster timeAdjuster,
    RtpSessionConfiguration rtpSessionConfiguration,
    IWallclockMediaTimeMapping wallclockMediaTimeMapping = null,
    Action<Resolution> resolutionFoundCallback = null)
  {
    Log.Debug("Create H.265 RTP depacketizer using DirectShow subtype {0}", DirectShowMediaSubtypeConverter.ToText(rtpSessionConfiguration.H265MediaSubtype));
    var nalUnitPrefixFormat = NalUnitPrefixService.GetNalUnitPrefixFormat(DirectShowMediaSubtypeConverter.ToFourCC(rtpSessionConfiguration.H265MediaSubtype));
    return new H265RtpDepacketizer(timeConverter, timeAdjuster, maxDonDiff, nalUnitPrefixFormat) { Output = targetFilter };
  }

  private static int GetMaxDonDiff(string formatParameters)
  {
    if (formatParameters == null)
      return 0;
    // The parameter is read as hexadecimal, and a missing one yields 0 through GetValueOrDefault.
    return SdpAttributeParser.GetInlineIntegerParameter(formatParameters, "sprop-max-don-diff", isHexadecimal: true).GetValueOrDefault();
  }
}
