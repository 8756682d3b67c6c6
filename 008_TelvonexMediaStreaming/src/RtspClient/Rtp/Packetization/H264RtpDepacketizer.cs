/*
 * Reassembles H.264 access units from RTP packets that carry single NAL units, STAP-A aggregates
 * or FU-A fragments. NAL units collect in a list across packets, while FU-A fragments collect in a
 * separate buffer behind a rebuilt NAL header until the end fragment or a marker arrives. Each
 * added unit updates three flags: picture present, IDR sync point and F-frame SEI. On a marker
 * packet that has a picture, the list is prefixed in the configured format and written as one
 * frame, and then the list and flags are reset. Start must run before Write, because Start creates
 * the NAL unit list.
 */
namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization
{
    using System;
    using System.Collections.Generic;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Extensions;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming.Codecs;
    using Telvonex.MediaStreaming.Codecs.H264;
    using Telvonex.MediaStreaming.MediaExceptions;
    using Telvonex.MediaStreaming.Serialization;

    /// <summary>
    /// All three payload kinds enter through Write and meet in WriteFrameIfComplete, which is the
    /// only place that turns the collected units into a frame.
    /// </summary>
    internal class H264RtpDepacketizer : RtpDepacketizerBase
    {
        /// <summary>
        /// Represents a logger for the <see cref="H264RtpDepacketizer" /> class.
        /// </summary>
        private readonly ILog log = Log.Create();

        /// <summary>
        /// Represents the H.264 NAL unit prefix format to use.
        /// </summary>
        private readonly NalUnitPrefixFormat nalUnitPrefixFormat;

        /// <summary>
        /// Represents the list of NAL units.
        /// </summary>
        private List<DataSpan> nalUnits;

        /// <summary>
        /// Represents the NAL units in the current fragmentation unit.
        /// </summary>
        private List<ByteArraySpan> currentFragmentationNalUnit;

        /// <summary>
        /// Indicates whether a picture is in the current access unit data.
        /// </summary>
        private bool isPictureInCurrentAccessUnitData;

        /// <summary>
        /// Indicates whether a picture is a sync point in the current access unit data.
        /// </summary>
        private bool isCurrentAccessUnitSyncPoint;

        /// <summary>
        /// Indicates whether a picture is a F frame in the current access unit data.
        /// </summary>
        private bool isFFrame;

        /// <summary>
        /// Initializes a new instance of the <see cref="H264RtpDepacketizer"/> class.
        /// </summary>
        /// <param name="timeConverter"> The RTP time converter to be used. </param>
        /// <param name="timeAdjuster"> The time adjuster to be used. </param>
        /// <param name="packetizationMode"> The H.264 packetization mode to be used. </param>
        /// <param name="nalUnitPrefixFormat"> The H.264 NAL unit prefix format to use. </param>
        public H264RtpDepacketizer(
            IRtpTimeConverter timeConverter, 
            ITimeAdjuster timeAdjuster, 
            H264VideoRtpPacketizationMode packetizationMode, 
            NalUnitPrefixFormat nalUnitPrefixFormat) : 
            base(timeConverter, timeAdjuster, MajorFormat.Video)
        {
            // Only single-NAL-unit mode and non-interleaved mode are accepted. This matches Write,
            // which handles no interleaved payload kinds and rejects them as unexpected NAL unit
            // types.
            if (packetizationMode != H264VideoRtpPacketizationMode.SingleNalUnitMode &&
                packetizationMode != H264VideoRtpPacketizationMode.NonInterleavedMode)
            {
                throw new NotSupportedException("Unsupported packetization mode: " + packetizationMode);
            }

            this.nalUnitPrefixFormat = nalUnitPrefixFormat;
            this.log.Debug($"Creating instance using prefix format {nalUnitPrefixFormat}");
        }

        /// <inheritdoc />
        public override void Start()
        {
            base.Start();
            this.nalUnits = new List<DataSpan>();
            this.isPictureInCurrentAccessUnitData = false;
            this.isCurrentAccessUnitSyncPoint = false;
            this.isFFrame = false;
        }

        /// <inheritdoc />
        public override void Write(RtpPacket mediaItem)
        {
            Parameter.RequiresNotNull(mediaItem, nameof(mediaItem));
            this.log.Trace<RtpPacket>("Received {0}", mediaItem);

            if (mediaItem.Data.Length < 1)
            {
                throw new MissingDataMediaException("Not enough RTP payload data.");
            }

            // The first octet is either the NAL unit header itself or, for STAP-A and FU-A, the
            // indicator octet whose type field names the payload kind.
            byte firstOctet = mediaItem.Data[0U];
            // The NRI is taken from the first octet because, in FU-A, the second octet uses those
            // bit positions for the start, end and reserved flags. The rebuilt fragment header
            // therefore needs the NRI from here.
            byte nalUnitNri = BitManipulator.GetBits(
                firstOctet, 
                1, 
                2);
            H264NalUnitType nalUnitType =
                H264NalUnitUtility.GetNalUnitTypeFromNalUnitHeader(firstOctet);

            // Any type not listed falls into the default case and throws ParseMediaException
            // instead of being skipped.
            switch (nalUnitType)
            {
                case H264NalUnitType.CodedSliceNonIdrPicture:
                case H264NalUnitType.CodedSliceIdrPicture:
                case H264NalUnitType.SupplementalEnhancementInformation:
                case H264NalUnitType.SequenceParameterSet:
                case H264NalUnitType.PictureParameterSet:
                case H264NalUnitType.AccessUnitDelimiter:
                    this.DepacketizeSingleNalUnit(mediaItem, nalUnitType);
                    break;
                case H264NalUnitType.StapA:
                    this.DepacketizeSingleTimeAggregationPacketNalUnit(mediaItem);
                    break;
                case H264NalUnitType.FuA:
                    this.DepacketizeFragmentedNalUnit(mediaItem, nalUnitNri);
                    break;
                default:
                    throw new ParseMediaException($"Unexpected NAL unit type: {(byte)nalUnitType}");
            }
        }

        /// <inheritdoc />
        public override FilterInfo GetFilterInfo()
        {
            var parameters = new Dictionary<string, string>
            {
                { nameof(this.MajorFormat), $"{this.MajorFormat}" },
                { nameof(this.nalUnitPrefixFormat), $"{this.nalUnitPrefixFormat}" },
            };
            return new FilterInfo("H264RtpDepacketizer", this.GetHashCode(), parameters, new [] { this.Output.GetFilterInfo() });
        }

        private void DepacketizeSingleNalUnit(RtpPacket rtpPacket, H264NalUnitType nalUnitType)
        {
            this.log.Trace("Depacketizing single NAL Unit RTP packet");
            // The unit is added before the flags are updated, so an SEI is already in nalUnits
            // when IsCurrentFrameFFrame scans the list.
            this.nalUnits.Add(rtpPacket.Data);
            this.UpdateCurrentAccessUnitInformation(nalUnitType);
            this.WriteFrameIfComplete(rtpPacket);
        }

        /// <summary>
        /// After one header byte, each unit is a 16-bit big-endian length followed by that many
        /// bytes. For example, [hdr][00 05][5 bytes][00 03][3 bytes] yields two units of 5 and 3
        /// bytes. Lengths are checked before each read, and a length of zero is rejected because
        /// the unit's header byte at index 0 must be read.
        /// </summary>
        private void DepacketizeSingleTimeAggregationPacketNalUnit(RtpPacket rtpPacket)
        {
            this.log.Trace("Depacketizing Single-Time Aggregation Packet");
            var byteReader = new ByteSequenceReader(rtpPacket.Data);

            // Skip STAP-A NAL header
            byteReader.Read();

            while (byteReader.RemainingBytes > 0)
            {
                byteReader.ThrowIfNotEnoughBytesAvailable(2);
                ushort nalUnitLength =
                    BigEndianDeserializer.DeserializeUInt16(byteReader);

                byteReader.ThrowIfNotEnoughBytesAvailable(nalUnitLength);
                if (nalUnitLength < 1)
                {
                    throw new GeneralMediaException("Not enough RTP packet data.");
                }

                var nalUnit = byteReader.Read(nalUnitLength);
                this.nalUnits.Add(nalUnit);

                H264NalUnitType nalUnitType = H264NalUnitUtility.GetNalUnitTypeFromNalUnitHeader(nalUnit[0U]);

                this.UpdateCurrentAccessUnitInformation(nalUnitType);
            }

            // The marker check runs once all aggregated units are collected, since they belong to
            // the same access unit.
            this.WriteFrameIfComplete(rtpPacket);
        }

        /// <summary>
        /// A start fragment opens a new buffer, later fragments are appended to it, and the end
        /// fragment moves the joined unit into nalUnits and checks the marker. A packet shorter
        /// than the two-byte FU prefix is rejected.
        /// </summary>
        private void DepacketizeFragmentedNalUnit(RtpPacket rtpPacket, byte nalUnitNri)
        {
            this.log.Trace("Depacketizing fragmented NAL Unit RTP packet");
            const int H264FuLength = 2;
            ByteArraySpan rtpData = rtpPacket.Data;
            if (rtpData.Length < H264FuLength)
            {
                throw new GeneralMediaException("Not enough RTP payload data.");
            }

            // decode FU header
            byte secondOctet = rtpData[1U];
            bool startBit = BitManipulator.GetBitField(secondOctet, 0);
            bool endBit = BitManipulator.GetBitField(secondOctet, 1);
            var nalUnitType = H264NalUnitUtility.GetNalUnitTypeFromNalUnitHeader(secondOctet);

            this.log.Trace($"startBit: {startBit}");

            if (startBit)
            {
                // this is the first NALU of the NALU-fragments or so called the FU-A starting NALU
                this.currentFragmentationNalUnit = new List<ByteArraySpan> { new[] { (byte)((nalUnitNri << 5) | (byte)nalUnitType) } };
                
                // The flags are updated at the start fragment. For an SEI sent as FU-A, this
                // fragment is not yet in nalUnits, so the F-frame scan sees only earlier units.
                this.UpdateCurrentAccessUnitInformation(nalUnitType);
                this.AddToCurrentFragmentationNalUnit(rtpData);
            }
            else
            {
                // A middle or end fragment with no open buffer throws. This happens, for example,
                // after the start packet was lost or after a marker packet flushed the buffer.
                if (this.currentFragmentationNalUnit == null)
                {
                    throw new GeneralMediaException("Missing start fragmentation unit.");
                }

                this.AddToCurrentFragmentationNalUnit(rtpData);

                if (endBit)
                {
                    this.nalUnits.Add(new DataSpan(this.currentFragmentationNalUnit));
                    this.currentFragmentationNalUnit = null;
                    this.WriteFrameIfComplete(rtpPacket);
                }
            }
        }

        private void AddToCurrentFragmentationNalUnit(ByteArraySpan rtpData)
        {
            const int H264FuLength = 2;
            // Drops the indicator and FU header bytes, so only the fragment payload follows the
            // rebuilt NAL header in the buffer.
            var rtpDataSlice = rtpData.Slice(H264FuLength, rtpData.Length - H264FuLength);
            this.currentFragmentationNalUnit.Add(rtpDataSlice);
        }

        /// <summary>
        /// The picture and sync-point flags are only ever set here and are cleared only after a
        /// frame is written. One IDR slice anywhere in the unit therefore marks the whole access
        /// unit as a sync point. Other NAL types leave the flags unchanged.
        /// </summary>
        private void UpdateCurrentAccessUnitInformation(H264NalUnitType nalUnitType)
        {
            switch (nalUnitType)
            {
                case H264NalUnitType.CodedSliceIdrPicture:
                    this.isPictureInCurrentAccessUnitData = true;
                    this.isCurrentAccessUnitSyncPoint = true;
                    break;

                case H264NalUnitType.CodedSliceNonIdrPicture:
                    this.isPictureInCurrentAccessUnitData = true;
                    break;

                case H264NalUnitType.SupplementalEnhancementInformation:
                    this.isFFrame = this.IsCurrentFrameFFrame();
                    break;
            }
        }

        /// <summary>
        /// A marker packet flushes any open fragment buffer even when no end fragment arrived.
        /// Without a picture, the units stay in the list and are carried into the next access unit;
        /// for example, an SPS and PPS ending on a marker packet are prepended to the following
        /// picture's slices. The flags are reset only after a frame is written.
        /// </summary>
        private void WriteFrameIfComplete(RtpPacket rtpPacket)
        {
            if (rtpPacket.Marker)
            {
                if (this.currentFragmentationNalUnit != null)
                {
                    this.nalUnits.Add(new DataSpan(this.currentFragmentationNalUnit));
                    this.currentFragmentationNalUnit = null;
                }

                FrameType frameType = FrameTypeService.GetFrameType(this.isCurrentAccessUnitSyncPoint, this.isFFrame);

                if (this.isPictureInCurrentAccessUnitData)
                {
                    this.WriteMediaFrame(
                        NalUnitPrefixService.ToPrefixedData(this.nalUnits, this.nalUnitPrefixFormat),
                        frameType,
                        rtpPacket.Timestamp);
                    this.nalUnits = new List<DataSpan>();
                    this.isPictureInCurrentAccessUnitData = false;
                    this.isCurrentAccessUnitSyncPoint = false;
                    this.isFFrame = false;
                }
            }
        }

        /// <summary>
        /// For every SEI unit in the list, the NAL header byte is skipped and the payload type is
        /// compared with UserDataUnregisteredType. One byte is then skipped as the payload size,
        /// and the next 16 bytes are tested as the F-frame marker. Non-fatal read errors move the
        /// scan on to the next unit, and the method returns false when nothing matches.
        /// </summary>
        private bool IsCurrentFrameFFrame()
        {
            foreach (var nalUnit in this.nalUnits)
            {
                try
                {
                    // Find SEI with F frame marker
                    if (H264NalUnitUtility.GetNalUnitTypeFromNalUnitHeader(nalUnit[0]) != H264NalUnitType.SupplementalEnhancementInformation)
                    {
                        continue;
                    }

                    var reader = new ByteSequenceReader(nalUnit.ToByteArray());

                    // Skip NAL unit header
                    reader.Step(1);

                    // Check for user_data_unregister
                    if (reader.Read() == FrameTypeService.UserDataUnregisteredType)
                    {
                        // Skip payload length
                        reader.Step(1);

                        // Check for the F frame marker UUID
                        if (FrameTypeService.IsFFrameMarker(reader.Read(16)))
                        {
                            return true;
                        }
                    }
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                }
            }

            return false;
        }
    }
}
