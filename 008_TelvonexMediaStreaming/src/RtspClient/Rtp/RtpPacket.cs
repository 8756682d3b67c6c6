using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;
using System;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    /// <summary>
    /// Holds one received RTP packet as parsed header fields plus the payload bytes. All properties
    /// are read-only and set once in the constructor.
    /// </summary>
    class RtpPacket
    {
        /// <summary>
        /// Values are stored as given; no range checks are made here, so a caller must pass fields
        /// already taken from a valid RTP header.
        /// </summary>
        public RtpPacket(byte version, bool padding, bool extension, byte csrcCount, bool marker, byte payloadType, ushort sequenceNumber,
            uint timestamp, uint sourceIdentifier, DateTime receiveTime,RtpExtensionHeader extensionHeader , ByteArraySpan data)
        {
            Version = version;
            Padding = padding;
            Extension = extension;
            CsrcCount = csrcCount;
            Marker = marker;
            PayloadType = payloadType;
            SequenceNumber = sequenceNumber;
            Timestamp = timestamp;
            SourceIdentifier = sourceIdentifier;
            ReceiveTime = receiveTime;
            ExtensionHeader = extensionHeader;
            Data = data;
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public Byte Version { get; }

        /// <summary>
        /// Gets a value indicating whether the packet has padding octets at the end.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the packet has padding octets at the end; otherwise, <c>false</c>.
        /// </value>
        public Boolean Padding { get; }

        /// <summary>
        /// Gets a value indicating whether the packet has a header extension.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the packet has a header extension; otherwise, <c>false</c>.
        /// </value>
        public Boolean Extension { get; }

        /// <summary>
        /// Gets the number of CSRC identifiers.
        /// </summary>
        /// <value>
        /// The number of CSRC identifiers.
        /// </value>
        public Byte CsrcCount { get; }

        /// <summary>
        /// Gets a value indicating whether the packet has a marker.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the packet has a marker; otherwise, <c>false</c>.
        /// </value>
        public Boolean Marker { get; }

        /// <summary>
        /// Gets the payload type.
        /// </summary>
        /// <value>
        /// The payload type.
        /// </value>
        public Byte PayloadType { get; }

        /// <summary>
        /// Gets the sequence number.
        /// </summary>
        /// <value>
        /// The sequence number.
        /// </value>
        public UInt16 SequenceNumber { get; }

        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        /// <value>
        /// The timestamp.
        /// </value>
        public UInt32 Timestamp { get; }

        /// <summary>
        /// Gets the synchronization source identifier (SSRC).
        /// </summary>
        /// <value>
        /// The synchronization source identifier (SSRC).
        /// </value>
        public UInt32 SourceIdentifier { get; }

        /// <summary>
        /// Gets the time, on the receiving machine, that the packet was received.
        /// </summary>
        /// <value>
        /// The time, on the receiving machine, that the packet was received.
        /// </value>
         public DateTime ReceiveTime { get; }

        /// <summary>
        /// Only meaningful when Extension is true; the constructor does not check that the two
        /// agree.
        /// </summary>
        public RtpExtensionHeader ExtensionHeader { get; }

        /// <summary>
        /// The payload bytes, held as a span over a byte array; Data.Length is what ToString
        /// reports as the data size.
        /// </summary>
        public ByteArraySpan Data { get; }

        /// <summary>
        /// Makes a shallow copy: the new packet shares the same ExtensionHeader and Data objects as
        /// the source, so payload bytes are not duplicated.
        /// </summary>
        public static RtpPacket Clone(RtpPacket sourcePacket)
        {
            // A null source is rejected up front rather than failing inside MemberwiseClone.
            Parameter.RequiresNotNull(sourcePacket, nameof(sourcePacket));
            return (RtpPacket)sourcePacket.MemberwiseClone();
        }

        public override string ToString()
        {
            // Marker, Padding and Extension each add a "Name, " fragment only when set, so flags
            // that are off leave no text.
            const string format = "RtpPacket version: {0}, sequenceNumber: {1}, timestamp: {2}, SSRC: {3}, payload: {4}, {5}{6}{7}data size: {8}, csrcCount: {9}";
            // Invariant culture keeps the numbers formatted the same on every machine, which keeps
            // log output comparable.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, format, Version, SequenceNumber, Timestamp, SourceIdentifier,
                PayloadType, Marker ? "Marker, " : String.Empty, Padding ? "Padding, " : String.Empty, Extension ? "Extension, " : String.Empty, Data.Length, CsrcCount);
        }
    }
}
