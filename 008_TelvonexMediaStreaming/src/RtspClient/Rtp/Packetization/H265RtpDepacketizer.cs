/*
 * Reassembles H.265 access units from RTP payloads and passes each one on as a prefixed media
 * frame. Write reads the NAL unit type from the payload header and sends single NAL unit packets
 * and fragmentation units down separate paths. Both paths add finished NAL units to nalUnits and
 * update the picture and sync-point flags. WriteFrameIfComplete emits and resets that shared state
 * once a marker packet arrives after a picture slice. Start must run before Write, since nalUnits
 * is only created there.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Codecs;
using Telvonex.MediaStreaming.Codecs.H265;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

internal class H265RtpDepacketizer : RtpDepacketizerBase
{
    private readonly NalUnitPrefixFormat nalUnitPrefixFormat;
    /// <summary>
    /// When above zero, every fragmentation unit carries 2 extra bytes after the FU header, which
    /// AddToCurrentFragmentationNalUnit skips.
    /// </summary>
    private readonly int maxDonDiff;
    /// <summary>
    /// NAL units of the access unit being built; each entry is either a whole single-NAL payload or
    /// a reassembled fragmented unit.
    /// </summary>
    private List<DataSpan> nalUnits;
    /// <summary>
    /// Pieces of the fragmented NAL unit in progress, starting with its rebuilt 2-byte header; null
    /// when no start fragment is pending.
    /// </summary>
    private List<ByteArraySpan>? currentFragmentationNalUnit;
    /// <summary>
    /// Set by UpdateCurrentAccessUnitInformation; a frame is only emitted once a coded slice has
    /// been seen.
    /// </summary>
    private bool isPictureInCurrentAccessUnitData;
    /// <summary>
    /// True when the access unit holds an IDR slice, which makes the emitted frame a sync point.
    /// </summary>
    private bool isCurrentAccessUnitSyncPoint;
    private readonly ILog log = Log.Create();

    public H265RtpDepacketizer(
        IRtpTimeConverter timeConverter,
        ITimeAdjuster timeAdjuster,
        int maxDonDiff,
        NalUnitPrefixFormat nalUnitPrefixFormat)
        : base(timeConverter, timeAdjuster, MajorFormat.Video)
    {
        this.maxDonDiff = maxDonDiff;
        this.nalUnitPrefixFormat = nalUnitPrefixFormat;
        log.Debug($"Creating instance using prefix format {nalUnitPrefixFormat}");
    }

    public override void Start()
    {
        base.Start();
        nalUnits = new List<DataSpan>();
        isPictureInCurrentAccessUnitData = false;
        isCurrentAccessUnitSyncPoint = false;
    }

    public override void Write(RtpPacket mediaItem)
    {
        Parameter.RequiresNotNull(mediaItem, nameof(mediaItem));

        log.Trace($"Received {mediaItem}");

        var data = mediaItem.Data;
        // Two bytes are needed for the payload header that carries the NAL unit type.
        if (data.Length < 2)
        {
            throw new GeneralMediaException("Not enough RTP payload data.");
        }

        var nalUnitType = GetNalUnitTypeFromNalUnitHeader([data[0], data[1]]);
        log.Trace($"nalUnitType: {nalUnitType}");
        // Any type not listed here throws, so unsupported payload kinds stop depacketizing instead
        // of being passed on.
        switch (nalUnitType)
        {
            case H265NalUnitType.CodedSliceNonStsaTrailingPicture0:
            case H265NalUnitType.CodedSliceNonStsaTrailingPicture1:
            case H265NalUnitType.CodedSliceIdrPicture19:
            case H265NalUnitType.CodedSliceIdrPicture20:
            case H265NalUnitType.VideoParameterSet:
            case H265NalUnitType.SequenceParameterSet:
            case H265NalUnitType.PictureParameterSet:
            case H265NalUnitType.AccessUnitDelimiter:
            case H265NalUnitType.PrefixSupplementalEnhancementInformation:
            case H265NalUnitType.SuffixSupplementalEnhancementInformation:
                DepacketizeSingleNalUnit(mediaItem, nalUnitType);
                break;
            case H265NalUnitType.Fu:
                DepacketizeFragmentedNalUnit(mediaItem);
                break;
            default:
                throw new GeneralMediaException($"Unexpected NAL unit type: {nalUnitType}");
        }
    }

    public override FilterInfo GetFilterInfo()
    {
        var parameters = new Dictionary<string, string>
        {
            {nameof(MajorFormat), $"{MajorFormat}"},
            {nameof(nalUnitPrefixFormat), $"{nalUnitPrefixFormat}"},
            {nameof(maxDonDiff), $"{maxDonDiff}"},
        };
        return new FilterInfo(nameof(H265RtpDepacketizer), GetHashCode(), parameters, [Output.GetFilterInfo()]);
    }

    private void DepacketizeFragmentedNalUnit(RtpPacket rtpPacket)
    {
        log.Trace("Depacketizing fragmented NAL Unit RTP packet");

        var data = rtpPacket.Data;
        // Four bytes cover the 2-byte payload header, the 1-byte FU header and at least one
        // payload byte.
        if (data.Length < 4)
        {
            throw new GeneralMediaException("Not enough RTP payload data.");
        }

        var fuByte = data[2];
        // The FU header holds the start and end flags followed by the real NAL unit type in its
        // remaining six bits.
        bool startBit = BitManipulator.GetBitField(fuByte, 0);
        bool endBit = BitManipulator.GetBitField(fuByte, 1);
        byte fuType = BitManipulator.GetBits(fuByte, 2, 6);
        var nalUnitType = GetH265NalUnitType(fuType);
        log.Trace($"startBit: {startBit}, endBit: {endBit}");

        // A start fragment replaces any unfinished fragmented unit, so pieces of an earlier one
        // that never got its end fragment are dropped; completion is only checked on non-start
        // fragments.
        if (startBit)
        {
            currentFragmentationNalUnit = new List<ByteArraySpan>();
            // The rebuilt header must be added before the payload so the joined pieces form the
            // whole NAL unit.
            AddNalUnitHeaderToFragmentationUnit(data, fuType);
            // The access-unit flags come from the real type in the FU header, not from the type of
            // the carrying payload header.
            UpdateCurrentAccessUnitInformation(nalUnitType);
            AddToCurrentFragmentationNalUnit(data);
        }
        else
        {
            if (currentFragmentationNalUnit == null)
            {
                throw new GeneralMediaException("Missing start fragmentation unit.");
            }

            AddToCurrentFragmentationNalUnit(data);

            if (endBit)
            {
                // The finished unit joins nalUnits before the completion check so it is part of
                // any frame that check emits.
                nalUnits.Add(new DataSpan(currentFragmentationNalUnit));
                currentFragmentationNalUnit = null;
                WriteFrameIfComplete(rtpPacket);
            }
        }
    }

    private void AddToCurrentFragmentationNalUnit(ByteArraySpan rtpData)
    {
        // skip: DON (only needed in interleaving mode)
        // skip: DONL (only needed in interleaving mode)
        uint byteOffset = 3;

        if (maxDonDiff > 0)
        {
            byteOffset += 2;
        }

        currentFragmentationNalUnit!.Add(rtpData.Slice(byteOffset, rtpData.Length - byteOffset));
    }

    private void AddNalUnitHeaderToFragmentationUnit(ByteArraySpan rtpData, byte fuType)
    {
        // Keeps the outermost bits of the first payload-header byte and writes fuType into the six
        // type bits between them. Example: first byte 0x62 and fuType 19 give (0x62 & 0x81) | (19
        // << 1) = 0x00 | 0x26 = 0x26.
        byte flippedBit = (byte)((rtpData[0] & 0b_1000_0001) | (fuType << 1));
        currentFragmentationNalUnit!.Add(new byte[] {flippedBit, rtpData[1]});
    }

    private static H265NalUnitType GetH265NalUnitType(byte fuType)
    {
        var nalUnitType = fuType;
        return (H265NalUnitType)nalUnitType;
    }

    private void DepacketizeSingleNalUnit(RtpPacket rtpPacket, H265NalUnitType nalUnitType)
    {
        log.Trace("Depacketizing single NAL Unit RTP packet");
        // The whole payload, header included, is already a complete NAL unit.
        nalUnits.Add(rtpPacket.Data);
        UpdateCurrentAccessUnitInformation(nalUnitType);
        WriteFrameIfComplete(rtpPacket);
    }

    private void WriteFrameIfComplete(RtpPacket rtpPacket)
    {
        // A marker packet without a picture slice, for example one carrying only parameter sets,
        // emits nothing, and its NAL units carry over into the next frame.
        if (rtpPacket.Marker && isPictureInCurrentAccessUnitData)
        {
            log.Trace($"Creating media frame from {nalUnits.Count} NAL units");
            var mediaFrameData = NalUnitPrefixService.ToPrefixedData(nalUnits, nalUnitPrefixFormat);
            var frameType = FrameTypeService.GetFrameType(isCurrentAccessUnitSyncPoint);

            // The frame takes the RTP timestamp of the marker packet that completed it.
            WriteMediaFrame(mediaFrameData, frameType, rtpPacket.Timestamp);

            // A new list is assigned rather than clearing, so the list handed to ToPrefixedData is
            // left alone.
            nalUnits = new List<DataSpan>();
            isPictureInCurrentAccessUnitData = false;
            isCurrentAccessUnitSyncPoint = false;
        }
    }

    private void UpdateCurrentAccessUnitInformation(H265NalUnitType nalUnitType)
    {
        // Other types, such as parameter sets and SEI, leave both flags unchanged.
        switch (nalUnitType)
        {
            case H265NalUnitType.CodedSliceNonStsaTrailingPicture0:
            case H265NalUnitType.CodedSliceNonStsaTrailingPicture1:
            {
                isPictureInCurrentAccessUnitData = true;
            }
            break;

            case H265NalUnitType.CodedSliceIdrPicture19:
            case H265NalUnitType.CodedSliceIdrPicture20:
            {
                isPictureInCurrentAccessUnitData = true;
                isCurrentAccessUnitSyncPoint = true;
            }
            break;
        }
    }

    /// <param name="nalUnitHeader">Two bytes</param>
    /// <returns>NAL Unit Type</returns>
    private static H265NalUnitType GetNalUnitTypeFromNalUnitHeader(byte[] nalUnitHeader)
    {
        // Reads bits 1 to 6 of the first byte, skipping its leading bit; the second header byte is
        // not read.
        return (H265NalUnitType)BitManipulator.GetBits(nalUnitHeader[0], 1, 6);
    }
}
