/*
 * Rebuilds AV1 temporal units from RTP packets. Each packet's aggregation header and payload are
 * split into OBU fragments, and the fragments are joined into whole OBU elements even when an OBU
 * spans several packets. On a marker packet the collected OBUs are re-serialized with size fields
 * and written as one media frame. Between packets the code keeps the list of finished OBUs, the
 * buffer of a partly received OBU, and the parsed sequence header, which later frame headers need
 * in order to be decoded. Start must run before Write, because Start creates both lists.
 */
namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Extensions;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming.Codecs;
    using Telvonex.MediaStreaming.Codecs.Av1.Obu;
    using Telvonex.MediaStreaming.MediaExceptions;
    using Telvonex.MediaStreaming.Serialization;

    /// <summary>
    /// The frame type of each written unit comes from its first Frame or FrameHeader OBU, where a
    /// key frame makes it a sync point, and from any metadata OBU that carries an F-frame marker.
    /// </summary>
    internal class Av1RtpDepacketizer : RtpDepacketizerBase
    {
        /// <summary>
        /// Represents a logger for the <see cref="Av1RtpDepacketizer" /> class.
        /// </summary>
        private readonly ILog log = Log.Create();

        /// <summary>
        /// Represents service for obu processing.
        /// </summary>
        private readonly IObuElementService obuElementService;

        /// <summary>
        /// Represents obu elements list used for aggregation.
        /// </summary>
        private List<ObuElement> obuElements;

        /// <summary>
        /// Represents list of av1 obu fragments.
        /// </summary>
        private List<ByteArraySpan> currentObuFragment;

        /// <summary>
        /// Indicates whether the current access unit is a sync point.
        /// </summary>
        private bool isCurrentAccessUnitSyncPoint;

        /// <summary>
        /// Indicates whether the is an F-frame in the current access unit data.
        /// </summary>
        private bool isFFrame;

        /// <summary>
        /// Indicates whether a sequence header was seen.
        /// </summary>
        private bool hasSeenSequenceHeader;

        /// <summary>
        /// Represents av1 sequence header for the av1 stream.
        /// </summary>
        private SequenceHeader sequenceHeader;

        /// <summary>
        /// Initializes a new instance of the <see cref="Av1RtpDepacketizer"/> class.
        /// </summary>
        /// <param name="timeConverter"> The RTP time converter to be used. </param>
        /// <param name="timeAdjuster"> The time adjuster to be used. </param>
        public Av1RtpDepacketizer(IRtpTimeConverter timeConverter, ITimeAdjuster timeAdjuster) : 
            base(timeConverter, timeAdjuster, MajorFormat.Video)
        {
            // The OBU service is resolved once here and is later used both to parse sequence and
            // frame headers and to re-serialize OBUs for output.
            this.obuElementService = TypeResolver.Resolve<IObuElementService>();
            this.log.Debug($"Creating instance");
        }

        /// <inheritdoc />
        public override void Start()
        {
            base.Start();
            // Clearing the sequence header together with hasSeenSequenceHeader makes the next
            // marker packet look for a fresh sequence header before any frame header is parsed.
            this.sequenceHeader = null;
            this.obuElements = new List<ObuElement>();
            this.currentObuFragment = new List<ByteArraySpan>();
            this.isCurrentAccessUnitSyncPoint = false;
            this.isFFrame = false;
            this.hasSeenSequenceHeader = false;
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

            // Parsing runs before the marker check so that OBUs finished by this very packet
            // become part of the frame it completes.
            this.ParseObuElements(mediaItem);
            this.WriteFrameIfComplete(mediaItem);
        }

        /// <inheritdoc />
        public override FilterInfo GetFilterInfo()
        {
            var parameters = new Dictionary<string, string>
            {
                { nameof(this.MajorFormat), $"{this.MajorFormat}" },
            };
            return new FilterInfo("Av1RtpDepacketizer", this.GetHashCode(), parameters, new[] { this.Output.GetFilterInfo() });
        }

        private void ParseObuElements(RtpPacket mediaItem)
        {
            // AV1 aggregation header
            byte aggregationHeader = mediaItem.Data[0];
            // When the first bit field is set, the first fragment continues an OBU begun in an
            // earlier packet, so it is added to the open buffer.
            bool startsWithContinuationObuElement = BitManipulator.GetBits(aggregationHeader, 0, 1) == 1;
            // This value is true when the second bit field is clear, and CreateObuElements
            // receives it as the flag saying the last fragment ends its OBU.
            bool endsWithContinuationObuElement = !(BitManipulator.GetBits(aggregationHeader, 1, 1) == 1);
            // A two-bit count from 0 to 3, where 0 means the count is not given and every fragment
            // carries its own length.
            byte numberOfObuFragments = BitManipulator.GetBits(aggregationHeader, 2, 2);

            // Extract Obu elements
            var avis = mediaItem.Data.Slice(1, mediaItem.Data.Length - 1);
            var obuFragments = ExtractObuFragments(numberOfObuFragments, avis);
            this.CreateObuElements(obuFragments, startsWithContinuationObuElement, endsWithContinuationObuElement);
        }

        /// <summary>
        /// With a count of 0, each fragment is preceded by a LEB128 length, and reading goes on
        /// until no bytes remain. With a count of N, the first N-1 fragments have LEB128 lengths
        /// and the last fragment takes all the remaining bytes. For example, a count of 2 with the
        /// payload [03][a b c][d e] gives the fragments [a b c] and [d e].
        /// </summary>
        private static List<ByteArraySpan> ExtractObuFragments(byte numberOfObuElements, ByteArraySpan mediaFramePayload)
        {
            var byteReader = new ByteSequenceReader(mediaFramePayload);
            var obuFragments = new List<ByteArraySpan>();

            if (numberOfObuElements == 0)
            {
                // Every OBU gets a size
                while (byteReader.RemainingBytes > 0)
                {
                    uint obuSize = byteReader.ReadLeb128();
                    var obuElementData = byteReader.Read(obuSize);

                    obuFragments.Add(obuElementData);
                }
            }
            else
            {
                // All OBUs except last gets a size
                for (int i = 0; i < numberOfObuElements - 1; i++)
                {
                    uint obuSize = byteReader.ReadLeb128();
                    var avi = byteReader.Read(obuSize);
                    obuFragments.Add(avi);
                }

                // Last OBU gets the rest of the data.
                var lastObuFragment = byteReader.Read(byteReader.RemainingBytes);
                obuFragments.Add(lastObuFragment);
            }

            return obuFragments;
        }

        /// <summary>
        /// Each fragment starts a new OBU unless it is the first one and the header says it
        /// continues. Each fragment ends its OBU unless it is the last one and the header says it
        /// is unfinished. For example, with three fragments where the first continues and the last
        /// is unfinished, fragment 0 completes the buffered OBU, fragment 1 is deserialized as a
        /// whole OBU, and fragment 2 opens a new buffer.
        /// </summary>
        private void CreateObuElements(
            List<ByteArraySpan> obuFragments,
            bool firstObuFragmentBelongToPreviousPacket,
            bool isLastObuFragmentFinished)
        {
            for (int i = 0; i < obuFragments.Count; i++)
            {
                bool fragmentStart = i == 0;
                bool fragmentEnd = i == (obuFragments.Count - 1);

                bool isStartOfNewObu = !fragmentStart || (fragmentStart && !firstObuFragmentBelongToPreviousPacket);
                bool isEndOfNewObu = !fragmentEnd || (fragmentEnd && isLastObuFragmentFinished);

                var obuFragment = obuFragments[i];

                if (isStartOfNewObu && isEndOfNewObu)
                {
                    this.obuElements.Add(ObuElement.Deserialize(obuFragment));
                }
                else if (!isStartOfNewObu && isEndOfNewObu)
                {
                    this.currentObuFragment.Add(obuFragment);
                    var obuData = new DataSpan(this.currentObuFragment);
                    this.obuElements.Add(ObuElement.Deserialize(obuData));
                    this.currentObuFragment = new List<ByteArraySpan>();
                }
                else if (!isEndOfNewObu)
                {
                    // A fragment that both continues and stays unfinished, such as the only
                    // fragment of a packet in the middle of a large OBU, skips this reset and is
                    // appended to the existing buffer.
                    if (isStartOfNewObu)
                    {
                        this.currentObuFragment = new List<ByteArraySpan>();
                    }

                    this.currentObuFragment.Add(obuFragment);
                }
            }
        }

        private void WriteFrameIfComplete(RtpPacket rtpPacket)
        {
            // A marker packet with no finished OBUs writes nothing and leaves all state as it is.
            if (rtpPacket.Marker &&
                !this.obuElements.IsEmpty())
            {
                // The sequence header has to be parsed before IsCurrentFrameSyncPoint, because
                // frame header parsing takes it as input. Once one has been found, later sequence
                // headers are not parsed again until Start runs.
                if (!this.hasSeenSequenceHeader)
                {
                    this.WriteMediaType();
                }

                this.isCurrentAccessUnitSyncPoint = this.IsCurrentFrameSyncPoint();
                this.isFFrame = this.IsCurrentFrameFFrame();

                var payload = this.GetObuElementsWithSizeField(this.obuElements);
                var frameType = FrameTypeService.GetFrameType(this.isCurrentAccessUnitSyncPoint, this.isFFrame);
                this.WriteMediaFrame(payload, frameType, rtpPacket.Timestamp);
                // A fresh list is created only after a successful write, so the next temporal unit
                // starts empty.
                this.obuElements = new List<ObuElement>();
            }
        }

        /// <summary>
        /// Throws when the unit holds no Frame or FrameHeader OBU, for example a unit made only of
        /// a sequence header and metadata. Otherwise it returns true only when the parsed frame
        /// type is KeyFrame.
        /// </summary>
        private bool IsCurrentFrameSyncPoint()
        {
            var obuFrame = this.obuElements.FirstOrDefault(e => e.ObuHeader.ObuType == ObuType.Frame || e.ObuHeader.ObuType == ObuType.FrameHeader);
            if (obuFrame == null)
            {
                throw new GeneralMediaException("Unable to retrieve frame type");
            }

            var bitReader = new BitSequenceReader(obuFrame.Payload.ToByteArray());
            if (obuFrame.ObuHeader.ObuType == ObuType.Frame)
            {
                return this.obuElementService.DeserializeFrame(bitReader, this.sequenceHeader).FrameHeader.UncompressedHeader.Av1FrameType == Av1FrameType.KeyFrame;
            }
            else
            {
                return this.obuElementService.DeserializeFrameHeader(bitReader, this.sequenceHeader).UncompressedHeader.Av1FrameType == Av1FrameType.KeyFrame;
            }
        }

        private void WriteMediaType()
        {
            var obuSequenceHeader = this.obuElements.FirstOrDefault(e => e.ObuHeader.ObuType == ObuType.SequenceHeader);

            if (obuSequenceHeader != null)
            {
                var bitReader = new BitSequenceReader(obuSequenceHeader.Payload.ToByteArray());
                this.sequenceHeader = this.obuElementService.DeserializeSequenceHeader(bitReader);
                this.hasSeenSequenceHeader = true;
            }
        }

        /// <summary>
        /// Sets HasSizeField on each element in place before serializing it, so every OBU carries
        /// its own length. The OBUs are then joined in arrival order into one span.
        /// </summary>
        private DataSpan GetObuElementsWithSizeField(IList<ObuElement> elements)
        {
            var payload = new List<DataSpan>();
            foreach (var obuElement in elements)
            {
                obuElement.ObuHeader.HasSizeField = true;
                payload.Add(this.obuElementService.SerializeObuElement(obuElement));
            }

            return new DataSpan(payload);
        }

        /// <summary>
        /// For each metadata OBU, the first byte is compared with UnregisteredUserPrivate, one byte
        /// is skipped, and the next 16 bytes are tested as the F-frame marker. Any non-fatal error
        /// while reading one OBU is ignored and the next OBU is checked. Returns false when no OBU
        /// matches.
        /// </summary>
        private bool IsCurrentFrameFFrame()
        {
            var metadata = this.obuElements.Where(obu => obu.ObuHeader.ObuType == ObuType.MetaData).ToList();

            foreach (var md in metadata)
            {
                try
                {
                    var reader = new ByteSequenceReader(md.Payload.ToByteArraySpan());

                    // Check for user_data_unregister
                    if (reader.Read() == FrameTypeService.UnregisteredUserPrivate)
                    {
                        // Skip one additional byte.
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
