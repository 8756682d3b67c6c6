/*
 * Builds MPEG-4 visual frames from RTP video payloads. Write appends each payload and, on a marker
 * packet, joins the buffered payloads into one frame. A frame that is exactly the visual object
 * sequence end code is logged and dropped. Any other frame is written with a frame type taken from
 * IsSyncPoint. Start must run before Write, since it creates the buffer.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Codecs;

namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

internal class Mpeg4AudioVisualRtpDepacketizer : RtpDepacketizerBase
{
    private static readonly byte[] Mpeg4VisualObjectSequenceEndCode = { 0x00, 0x00, 0x01, 0xB1 };
    private static readonly byte[] Mpeg4VopStartCode = { 0x00, 0x00, 0x01, 0xB6 };

    private List<ByteArraySpan> mediaFrameData;

    public Mpeg4AudioVisualRtpDepacketizer(IRtpTimeConverter timeConverter, ITimeAdjuster timeAdjuster, MajorFormat majorFormat)
        : base(timeConverter, timeAdjuster, majorFormat)
    {
        // Only video is accepted; any other major format throws at construction.
        if (majorFormat != MajorFormat.Video)
        {
            throw new NotSupportedException("This implementation only supports video as major media format.");
        }
    }

    public override void Start()
    {
        base.Start();
        mediaFrameData = new List<ByteArraySpan>();
    }

    public override void Write(RtpPacket mediaItem)
    {
        mediaFrameData.Add(mediaItem.Data);
        if (mediaItem.Marker)
        {
            var frameData = new DataSpan(mediaFrameData);

            // The end code must match the whole frame, so a longer frame that merely starts with
            // it is still written.
            if (IsMpeg4VisualObjectSequenceEndCode(frameData))
            {
                Log.Debug("End of visual session");
            }
            else
            {
                WriteMediaFrame(frameData, FrameTypeService.GetFrameType(IsSyncPoint(frameData)), mediaItem.Timestamp);
            }

            // The buffer is renewed after every marker packet, whether the frame was written or
            // dropped.
            mediaFrameData = new List<ByteArraySpan>();
        }
    }

    public override FilterInfo GetFilterInfo()
    {
        var parameters = new Dictionary<string, string>
        {
            {nameof(MajorFormat), $"{MajorFormat}"},
        };
        return new FilterInfo(nameof(Mpeg4AudioVisualRtpDepacketizer), GetHashCode(), parameters, [Output.GetFilterInfo()]);
    }

    private static bool IsMpeg4VisualObjectSequenceEndCode(DataSpan data)
    {
        return data.Length == Mpeg4VisualObjectSequenceEndCode.Length &&
               DoesArrayStartWith(data, 0, Mpeg4VisualObjectSequenceEndCode);
    }

    /// <summary>
    /// Compares dataToCompareWith byte by byte against data from dataStartIndex and returns false
    /// at the first difference.
    /// </summary>
    private static bool DoesArrayStartWith(DataSpan data, uint dataStartIndex, byte[] dataToCompareWith)
    {
        if (data.Length + dataStartIndex < dataToCompareWith.Length)
        {
            return false;
        }

        for (uint i = 0; i < dataToCompareWith.Length; i++)
        {
            if (data[dataStartIndex + i] != dataToCompareWith[i])
            {
                return false;
            }
        }

        return true;
    }

    private static bool IsSyncPoint(DataSpan frameData)
    {
        // Scans for the first VOP start code; with a 10-byte frame, positions 0 to 5 are tried, so
        // the byte at i + 4 stays inside the frame.
        for (uint i = 0; i < frameData.Length - 4; i++)
        {
            if (DoesArrayStartWith(frameData, i, Mpeg4VopStartCode))
            {
                int vop = frameData[i + 4];
                // The frame counts as a sync point when the two top bits of the byte after the
                // start code are both zero; only the first VOP is checked, and a frame with no VOP
                // gives false.
                return (vop >> 6) == 0;
            }
        }

        return false;
    }
}
