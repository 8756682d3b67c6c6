/*
 * Parses the fixed-length start of a JFIF header from a byte array into its units byte and its X
 * and Y density values, rejecting data whose identifier bytes or version do not match. Parsing is
 * all-or-nothing: each failed check returns false with a null result.
 */
using Telvonex.Core.Contracts;

using System.Collections.Generic;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Specifics of the JFIF format.
    /// </summary>
    internal class JfifData
    {
        public static readonly byte UnitsAspectRatio = 0;

        private const int VersionSize = 2;
        private const int UnitsSize = 1;
        private const int XDensitySize = 2;
        private readonly byte units;
        private readonly ushort xDensity;
        private readonly ushort yDensity;
        private static readonly byte[] Identifier = { (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0 };
        private static readonly System.Version ExpectedVersion = new System.Version(1, 2);

        public JfifData(byte units, ushort xDensity, ushort yDensity)
        {
            this.units = units;
            this.yDensity = yDensity;
            this.xDensity = xDensity;
        }

        public byte Units
        {
            get { return this.units; }
        }

        public ushort XDensity
        {
            get { return this.xDensity; }
        }

        public ushort YDensity
        {
            get { return this.yDensity; }
        }

        public static bool TryParse(byte[] data, out JfifData result)
        {
            return TryParse(data, 0, out result);
        }

        /// <summary>
        /// Needs offset plus 12 bytes: 5 identifier, 2 version, 1 units and 2 for each density. The
        /// Requires check keeps offset + 12 from overflowing int before the length comparison
        /// below. Example: offset 3 needs a data.Length of at least 15.
        /// </summary>
        public static bool TryParse(byte[] data, int offset, out JfifData result)
        {
            Parameter.Requires(offset <= int.MaxValue - Identifier.Length - VersionSize - UnitsSize - XDensitySize - XDensitySize);

            if (data.Length < offset + Identifier.Length + VersionSize + UnitsSize + XDensitySize + XDensitySize)
            {
                result = null;
                return false;
            }

            if (!IsByteArrayEqual(data, offset, Identifier))
            {
                result = null;
                return false;
            }

            int dataOffset = offset + Identifier.Length;
            // Only version 1.2 is accepted: the major byte must be 1 and the minor byte 2, and any
            // other version fails the parse.
            if (data[dataOffset] != ExpectedVersion.Major || data[dataOffset + 1] != ExpectedVersion.Minor)
            {
                result = null;
                return false;
            }

            // Layout after the identifier: version at +0, units at +2, X density at +3 and Y
            // density at +5.
            int unitsOffset = dataOffset + VersionSize;
            int xDensityOffset = unitsOffset + UnitsSize;
            int yDensityOffset = xDensityOffset + XDensitySize;

            result = new JfifData(data[unitsOffset],
                GetBigEndianWord(data, xDensityOffset),
                GetBigEndianWord(data, yDensityOffset));
            return true;
        }

        /// <summary>
        /// Combines two bytes with the high byte first, so 0x01 followed by 0x2C gives 300.
        /// </summary>
        private static ushort GetBigEndianWord(byte[] data, int offset)
        {
            return (ushort)((data[offset] << 8) + data[offset + 1]);
        }

        /// <summary>
        /// Compares array.Count bytes starting at offset, and returns false instead of indexing
        /// past the end when data is too short.
        /// </summary>
        private static bool IsByteArrayEqual(byte[] data, int offset, IList<byte> array)
        {
            if (data.Length < offset + array.Count)
            {
                return false;
            }

            for (int i = 0; i < array.Count; i++)
            {
                if (data[offset + i] != array[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
