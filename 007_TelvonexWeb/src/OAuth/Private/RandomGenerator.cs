/*
 * Draws uniform random integers in [0, maximum) from a cryptographic generator. It rejects raw
 * 32-bit values at or above the largest multiple of the range, so the final modulo carries no
 * bias.
 */
namespace Telvonex.Web.OAuth.Private
{
    using System;
    using System.Security.Cryptography;


    internal class RandomGenerator : IRandomGenerator
    {
        private readonly RandomNumberGenerator random;


        public RandomGenerator()
        {
            random = RandomNumberGenerator.Create();
        }


        public int GetNext(int maximum)
        {
            if (maximum < 0)
                throw new ArgumentOutOfRangeException(nameof(maximum));
            if (maximum <= 1)
                return 0;

            var buffer = new byte[4];
            var range = (uint)maximum;
            // For maximum 10, uint.MaxValue % 10 is 5, so limit is 4294967290, and any draw from
            // that value upward is repeated.
            var limit = uint.MaxValue - (uint.MaxValue % range);
            uint value;
            do
            {
                random.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            }
            while (value >= limit);

            return (int)(value % range);
        }
    }
}
