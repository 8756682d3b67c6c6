/*
 * Supplies random bytes from a cryptographic generator created once per instance. Each call fills
 * and returns a new array of the requested length.
 */
using System.Security.Cryptography;

namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication.Private
{
    internal class RandomSource : IRandomSource
    {
        private readonly RandomNumberGenerator random;

        public RandomSource()
        {
            this.random = RandomNumberGenerator.Create();
        }

        public byte[] GetBytes(int numberBytes)
        {
            byte[] byteArray = new byte[numberBytes];

            this.random.GetBytes(byteArray);

            return byteArray;
        }
    }
}
