/*
 * Reassembles MPEG-4 elementary audio from RTP payloads laid out in the high bit-rate AAC format
 * of RFC 3640. The constructor checks the bit widths and the audio format. Write strips the AU
 * header section from each payload and buffers the rest in fragments. On a marker packet the
 * buffered pieces are joined and written as one key frame with that packet's timestamp. Start must
 * run before Write, since it creates the buffer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

internal class Mpeg4ElementaryRtpDepacketizer : RtpDepacketizerBase
{
    private readonly bool areAuHeadersExpected;
    private readonly uint sizeLength;
    private readonly uint indexLength;

    private List<ByteArraySpan> fragments;

    public Mpeg4ElementaryRtpDepacketizer(
        IRtpTimeConverter timeConverter,
        ITimeAdjuster timeAdjuster,
        uint sizeLength,
        uint indexLength,
        uint indexDeltaLength,
        MajorFormat majorFormat)
        : base(timeConverter, timeAdjuster, majorFormat)
    {
        // Each width must fit in 32 bits, because the fields are read into a uint with
        // BigEndianToUInt32.
        if (sizeLength > BitManipulator.BitsInUInt32)
        {
            string message = string.Format(CultureInfo.InvariantCulture, "sizeLength {0} exceeds the max value {1}", sizeLength, BitManipulator.BitsInUInt32);
            throw new ArgumentOutOfRangeException(nameof(sizeLength), message);
        }

        if (indexLength > BitManipulator.BitsInUInt32)
        {
            string message = string.Format(CultureInfo.InvariantCulture, "indexLength {0} exceeds the max value {1}", indexLength, BitManipulator.BitsInUInt32);
            throw new ArgumentOutOfRangeException(nameof(indexLength), message);
        }

        // indexDeltaLength is only range-checked here; it is not kept.
        if (indexDeltaLength > BitManipulator.BitsInUInt32)
        {
            string message = string.Format(CultureInfo.InvariantCulture, "indexDeltaLength {0} exceeds the max value {1}", indexDeltaLength, BitManipulator.BitsInUInt32);
            throw new ArgumentOutOfRangeException(nameof(indexDeltaLength), message);
        }

        if (majorFormat != MajorFormat.Audio)
        {
            throw new NotSupportedException("This implementation only supports audio as major media type.");
        }

        // AAC-hbr
        areAuHeadersExpected = true;
        this.sizeLength = sizeLength;
        this.indexLength = indexLength;
    }

    public override void Start()
    {
        base.Start();
        fragments = new List<ByteArraySpan>();
    }

    public override void Write(RtpPacket mediaItem)
    {
        Parameter.RequiresNotNull(mediaItem, nameof(mediaItem));

        // AAC-hbr
        if (areAuHeadersExpected)
        {
            ExtractAccessUnitHeaderPayload(mediaItem.Data);
        }
        else
        {
            ExtractAccessUnitPayload(mediaItem.Data);
        }

        // Fragments are collected until the marker packet, so an access unit split over several
        // packets becomes one frame.
        if (mediaItem.Marker)
        {
            WriteMediaFrame(new DataSpan(fragments), FrameType.KeyFrame, mediaItem.Timestamp);
            fragments = new List<ByteArraySpan>();
        }
    }

    public override FilterInfo GetFilterInfo()
    {
        var parameters = new Dictionary<string, string>
        {
            {nameof(MajorFormat), $"{MajorFormat}"},
            {nameof(sizeLength), $"{sizeLength}"},
            {nameof(indexLength), $"{indexLength}"},
        };

        return new FilterInfo(nameof(Mpeg4ElementaryRtpDepacketizer), GetHashCode(), parameters, [Output.GetFilterInfo()]);
    }

    /// <summary>
    /// 3.3.5.  Low Bit-rate AAC, See rfc3640
    /// </summary>
    private void ExtractAccessUnitPayload(ByteArraySpan rtpPayload)
    {
        fragments.Add(rtpPayload);
    }

    /// <summary>
    /// 3.3.6.  High Bit-rate AAC,See rfc3640
    /// </summary>
    private void ExtractAccessUnitHeaderPayload(ByteArraySpan rtpPayload)
    {
        var reader = new ByteSequenceReader(rtpPayload);
        reader.ThrowIfNotEnoughBytesAvailable(2);
        // The first two bytes give the total bit length of the AU headers that follow.
        var headerLength = BigEndianDeserializer.DeserializeUInt16(reader);

        // AU-size-length and AU-Index(-delta)-length can be signaled different in SDP
        //
        // We are only supporting the same length
        if (headerLength != sizeLength + indexLength)
        {
            // The equality allows exactly one AU header per packet; with the AAC-hbr widths 13 and
            // 3, the header length must be 16.
            throw new GeneralMediaException($"The AU-headers-length ({headerLength}) is not supported by this implementation.");
        }

        // The header bits are rounded up to whole bytes: 13 + 3 = 16 bits reads 2 bytes, while 13
        // + 4 = 17 bits would read 3.
        var headerBytes = reader.Read((sizeLength + indexLength + 7) / 8).ToByteArray();
        // AU-size is taken from the first sizeLength bits and AU-Index from the next indexLength
        // bits.
        uint accessUnitLength = BitManipulator.BigEndianToUInt32(headerBytes, 0, sizeLength);
        uint accessUnitIndex = BitManipulator.BigEndianToUInt32(headerBytes, sizeLength, indexLength);

        if (accessUnitIndex != 0)
        {
            throw new GeneralMediaException($"This implementation only supports AU-Index 0. Found: {accessUnitIndex}");
        }

        // With a 16-bit header section the AU data starts after 2 + 2 = 4 bytes, so a 100-byte
        // payload carries 96 bytes of access unit data.
        uint accessUnitHeaderDataBytes = (uint)((headerLength + 7) / 8);
        uint auHeaderLength = 2 + accessUnitHeaderDataBytes;
        uint accessUnitDataLength = rtpPayload.Length - auHeaderLength;

        // AU-size may exceed the data in this packet when the access unit is fragmented, but it
        // may never be smaller.
        if (accessUnitLength < accessUnitDataLength)
        {
            throw new GeneralMediaException("AU-size cannot be less than access unit length.");
        }

        fragments.Add(rtpPayload.Slice(auHeaderLength, rtpPayload.Length - auHeaderLength));
    }
}
