/*
 * Reads a byte array as a bit stream, most significant bit first, and tracks a single bit
 * position. All reads go through ReadBit, and fixed-width reads and skips check the remaining bit
 * count before consuming anything, so a failed fixed-width read leaves the position unchanged.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming
{
    internal class BitSequenceReader
    {
        private readonly byte[] data;
        private int position;

        public BitSequenceReader(byte[] data)
        {
            Parameter.RequiresNotNull(data);

            this.data = data;
            position = 0;
        }

        public int RemainingBits => data.Length * 8 - position;

        public bool ReadBit()
        {
            ThrowIfNotEnoughBits(1);

            const int bitsPerByte = 8;

            // Position 10 gives byte 1, bit 2, and mask 1 << 5 = 0x20.
            var index = position / bitsPerByte;
            var bitPosition = position % bitsPerByte;
            position++;

            var shiftValue = 1 << (bitsPerByte - 1 - bitPosition);
            return (data[index] & shiftValue) != 0;
        }

        public byte ReadByte(int numberBits = 8)
        {
            Parameter.Requires(numberBits <= 8, "bits: {0}", numberBits);
            ThrowIfNotEnoughBits(numberBits);

            byte value = 0;
            // Bits are shifted in most significant first: reading 4 bits 1,0,1,1 yields 0b1011 =
            // 11.
            for (var bitIndex = 0; bitIndex < numberBits; bitIndex++)
            {
                value <<= 1;
                value |= (ReadBit() ? (byte)0b00000001 : (byte)0);
            }

            return value;
        }

        public ulong ReadULong(int numberBits)
        {
            Parameter.Requires(numberBits <= 64, "bits: {0}", numberBits);
            ThrowIfNotEnoughBits(numberBits);

            ulong value = 0;
            for (var bitIndex = 0; bitIndex < numberBits; bitIndex++)
            {
                value <<= 1;
                value |= (ReadBit() ? (byte)0b00000001 : (byte)0);
            }

            return value;
        }

        public ulong ReadUnsignedExpGolomb()
        {
            var leadingZeroBits = 0;
            // The loop also consumes the terminating 1 bit; a stream with no 1 bit left throws
            // from ReadBit.
            while (!ReadBit())
            {
                leadingZeroBits++;
            }

            // For bits 00101 there are two leading zeros, then 01 = 1, so the value is (1 << 2) -
            // 1 + 1 = 4.
            var value = (ulong)(1 << leadingZeroBits) - 1 + ReadULong(leadingZeroBits);
            return value;
        }

        public long ReadSignedExpGolomb()
        {
            var k = ReadUnsignedExpGolomb();
            // Odd codes map to positive values and even codes to negative ones: 1 → 1, 2 → -1, 3 →
            // 2, and 0 → 0.
            var magnitude = (k + 1) / 2;
            if (k % 2 == 0)
            {
                return -(long)magnitude;
            }
            else
            {
                return (long)magnitude;
            }
        }

        public uint ReadUInt(int numberBits)
        {
            Parameter.Requires(numberBits <= 32, "bits: {0}", numberBits);
            // The check above keeps the value within 32 bits, so the cast loses nothing.
            return (uint)ReadULong(numberBits);
        }

        /// <summary>
        /// uvlc() of AV1: count zeros up to the first 1; 32 or more zeros give uint.MaxValue, else
        /// read that many bits and add 2^zeros - 1.
        /// </summary>
        public uint ReadUnsignedVariableLengthCode()
        {
            var leadingZeros = 0;
            while (!ReadBit())
            {
                leadingZeros++;
            }

            // In this case the value bits are not read, so the position stops just after the
            // terminating 1 bit.
            if (leadingZeros >= 32)
            {
                return uint.MaxValue;
            }

            return (uint)ReadULong(leadingZeros) + (uint)((1UL << leadingZeros) - 1);
        }

        public ulong ReadULong(uint numberBits) => ReadULong((int)numberBits);

        public uint ReadUInt(uint numberBits) => ReadUInt((int)numberBits);

        public void Step(uint numberBits) => Step((int)numberBits);

        public void Step(int numberBits)
        {
            ThrowIfNotEnoughBits(numberBits);
            // The check runs first, so a failed skip leaves the position untouched.
            position += numberBits;
        }

        private void ThrowIfNotEnoughBits(int numberBits)
        {
            if (numberBits > RemainingBits)
            {
                throw new MediaException("Not enough bits remaining in sequence. Found {0}. Expected at least {1}.", data.Length * 8 - position, numberBits);
            }
        }
    }
}
