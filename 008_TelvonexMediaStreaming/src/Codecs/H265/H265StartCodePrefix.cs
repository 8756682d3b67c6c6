namespace Telvonex.MediaStreaming.Codecs.H265
{
    using System.Collections.Generic;

    /// <summary>
    /// The byte stream NAL unit: a NAL unit preceded by a start code prefix and optionally a trailing zero bit.
    /// </summary>
    internal class H265StartCodePrefix
    {
        /// <summary>
        /// The shared instances are built once, and the private constructor means only these two
        /// prefixes exist.
        /// </summary>
        private static readonly H265StartCodePrefix ThreeByteStartCodePrefix =
            new H265StartCodePrefix(new byte[] { 0, 0, 1 });

        private static readonly H265StartCodePrefix FourByteStartCodePrefix =
            new H265StartCodePrefix(new byte[] { 0, 0, 0, 1 });

        private H265StartCodePrefix(IReadOnlyList<byte> data)
        {
            this.Data = data;
        }

        /// <summary>
        /// Both NAL units and parameter sets may be preceded by either the three-byte or the
        /// four-byte form.
        /// </summary>
        public static H265StartCodePrefix ThreeByte { get; } = ThreeByteStartCodePrefix;

        public static H265StartCodePrefix FourByte { get; } = FourByteStartCodePrefix;

        /// <summary>
        /// The bytes of the start code prefix, e.g. 0x000001.
        /// </summary>
        public IReadOnlyList<byte> Data { get; }
    }
}
