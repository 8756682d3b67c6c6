/*
 * Describes MPEG-4 elementary audio carried over interleaved RTSP/TCP and creates its
 * depacketizer. Create reads mode, sizeLength, indexLength and indexDeltaLength from the SDP
 * format parameters and defaults any missing width to 0. It accepts only the AAC-hbr mode with its
 * fixed widths. CreateRtpDepacketizer then hands the stored widths to
 * Mpeg4ElementaryRtpDepacketizer.
 */
using System;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.Sdp;
using Telvonex.MediaStreaming.Protocols.Rtsp;

namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

internal class Mpeg4ElementaryRtpPacketizationDescription : RtpPacketizationDescription
{
    private const string ModeParameterName = "mode";
    private const string SizeLengthParameterName = "sizeLength";
    private const string IndexLengthParameterName = "indexLength";
    private const string IndexDeltaLengthParameterName = "indexDeltaLength";
    private const string AacHighBitRateMode = "AAC-hbr";
    /// <summary>
    /// Fixed AU header widths for AAC-hbr; 13 + 3 gives the 16-bit AU header that the depacketizer
    /// requires.
    /// </summary>
    private const int AacHighBitRateSizeLength = 13;
    private const int AacHighBitRateIndexLength = 3;
    private const int AacHighBitRateIndexDeltaLength = 3;
    /// <summary>
    /// Used for any width missing from the format parameters, which then fails the AAC-hbr check.
    /// </summary>
    private const uint DefaultParameterValue = 0;

    private readonly uint sizeLength;
    private readonly uint indexLength;
    private readonly uint indexDeltaLength;

    /// <summary>
    /// For interleaved data over RTSP/TCP
    /// </summary>
    public Mpeg4ElementaryRtpPacketizationDescription(
        MajorFormat majorFormat,
        int rtpRtspChannel,
        int rtcpRtspChannel,
        byte payloadType,
        uint sizeLength,
        uint indexLength,
        uint indexDeltaLength,
        int rtpClockRate)
        : base(RtpPayloadEncoding.Mpeg4Elementary, majorFormat, rtpRtspChannel, rtcpRtspChannel, payloadType, rtpClockRate)
    {
        this.sizeLength = sizeLength;
        this.indexLength = indexLength;
        this.indexDeltaLength = indexDeltaLength;
    }

    public static Mpeg4ElementaryRtpPacketizationDescription Create(
        MajorFormat majorFormat,
        TransportHeader transportHeader,
        byte rtpPayloadType,
        string formatParameters,
        int rtpClockRate)
    {
        ArgumentNullException.ThrowIfNull(transportHeader, nameof(transportHeader));
        ArgumentNullException.ThrowIfNull(formatParameters, nameof(formatParameters));

        var sizeLengthString = SdpAttributeParser.GetInlineUnsignedIntegerParameter(formatParameters, SizeLengthParameterName, false);
        var indexLengthString = SdpAttributeParser.GetInlineUnsignedIntegerParameter(formatParameters, IndexLengthParameterName, false);
        var indexDeltaLengthString = SdpAttributeParser.GetInlineUnsignedIntegerParameter(formatParameters, IndexDeltaLengthParameterName, false);
        // Mode is read as a plain string and compared exactly, so a different spelling or letter
        // case is rejected.
        var mode = SdpAttributeParser.GetInlineParameter(formatParameters, ModeParameterName, false);

        uint sizeLength = sizeLengthString ?? DefaultParameterValue;
        uint indexLength = indexLengthString ?? DefaultParameterValue;
        uint indexDeltaLength = indexDeltaLengthString ?? DefaultParameterValue;

        CheckFormatParameters(mode, sizeLength, indexLength, indexDeltaLength);

        // The transport header must carry both interleaved channels, which become the RTP and RTCP
        // channel numbers.
        return new Mpeg4ElementaryRtpPacketizationDescription(majorFormat, transportHeader.InterleavedFirst!.Value, transportHeader.InterleavedLast!.Value, rtpPayloadType, sizeLength, indexLength, indexDeltaLength, rtpClockRate);
    }

    public override IRtpDepacketizer CreateRtpDepacketizer(IWriteFilter<MediaFrame> targetFilter, IRtpTimeConverter timeConverter, ITimeAdjuster timeAdjuster, RtpSessionConfiguration rtpSessionConfiguration, IWallclockMediaTimeMapping wallclockMediaTimeMapping = null, Action<Resolution> resolutionFoundCallback = null)
    {
        // Session configuration, wallclock mapping and resolution callback are not used; the
        // depacketizer writes straight to targetFilter.
        return new Mpeg4ElementaryRtpDepacketizer(timeConverter, timeAdjuster, sizeLength, indexLength, indexDeltaLength, MajorFormat)
        {
            Output = targetFilter,
        };
    }

    private static void CheckFormatParameters(string mode, uint sizeLength, uint indexLength, uint indexDeltaLength)
    {
        // Checks run in order, so only the first mismatching width is reported; a missing or
        // different mode throws without checking any width.
        if (mode == AacHighBitRateMode)
        {
            if (sizeLength != AacHighBitRateSizeLength)
            {
                throw new GeneralMediaException($"Expected sizeLength = {AacHighBitRateSizeLength}. Found: {sizeLength}");
            }

            if (indexLength != AacHighBitRateIndexLength)
            {
                throw new GeneralMediaException($"Expected indexLength = {AacHighBitRateIndexLength}. Found: {indexLength}");
            }

            if (indexDeltaLength != AacHighBitRateIndexDeltaLength)
            {
                throw new GeneralMediaException($"Expected indexDeltaLength = {AacHighBitRateIndexDeltaLength}. Found: {indexDeltaLength}");
            }
        }
        else
        {
            throw new GeneralMediaException("Expected mode " + AacHighBitRateMode + ". Found: " + mode);
        }
    }
}
